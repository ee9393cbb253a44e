/*
 * Shows a person's unpaid invoices and open credit notes in a grid and lets the user open a
 * selected one for editing. Initialize must run first: it lays out the columns from configuration,
 * translates the labels and wires the edit command to the button. AugmentForm then sets the
 * person, applies the configured hide-archived default and fills the grid through RefreshDataGrid,
 * which the checkbox handler reruns. The edit button and a double-click on a row both go through
 * the same routed command, which is enabled only when a row is selected and the user holds the
 * EDIT right for processes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    public partial class PersonHandlerClaimsTabUserControl : UserControl, IComponentConnector
    {
        #region Members

        /// <summary>
        /// Window that becomes the owner of each process editor opened from this tab.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Command shared by the edit button and row double-clicks; HandleCommandBindings binds it
        /// to this control's CommandBindings.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        /// <summary>
        /// Person whose processes are listed; it stays null until AugmentForm, so RefreshDataGrid
        /// must not run before that call.
        /// </summary>
        private Person _person;
        /// <summary>
        /// Guards the checkbox handler so that a change made before a person is set does not start
        /// a refresh.
        /// </summary>
        private bool _initialized;

        #endregion

        #region Constructors

        public PersonHandlerClaimsTabUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // Reset on each Initialize so that checkbox changes are ignored until AugmentForm
            // supplies a person.
            _initialized = false;
            _owner = owner;
            _dataCollection = dataCollection;

            DataGridControls.RenderDataGridColumns(DataGridClaims, _dataCollection.Configuration.ProcessChildrenColumns, true);

            Translate(dataCollection);
            HandleCommandBindings();
        }

        private void Translate(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateLabel(LabelClaims, "FormOpenClaims");
            controlTranslator.TranslateLabel(LabelCreditNotes, "FormOpenCreditNotes");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateLabel(LabelHideArchivedProcesses, "FormHideArchivedProcesses");

        }

        #region Commands

        private void HandleCommandBindings()
        {
            // Ties execution and enablement of the command to this control, so the button's
            // enabled state follows the grid selection and the user's rights.
            var cbEditPerson = new CommandBinding(CommandEditProcess, CommandEditProcessExecuted, CanCanEditProcess);
            CommandBindings.Add(cbEditPerson);
            ButtonEdit.Command = CommandEditProcess;
        }

        private void CanCanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The EDIT right for processes is checked against the current user's combined rights
            // bit mask and the configuration, and a selected row is also required.
            e.CanExecute = DataGridClaims.SelectedItem != null
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        private void CommandEditProcessExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridClaims.SelectedItem != null)
                {
                    // Grid items come from RefreshDataGrid as Process objects, so the cast holds;
                    // the editor opens non-modally and is owned by the host window.
                    new ProcessHandler(_dataCollection, (Process)DataGridClaims.SelectedItem)
                    {
                        Owner = _owner
                    }.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridClaims_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var src = e.MouseDevice.DirectlyOver;
                if (src != null && src is FrameworkElement)
                {
                    // Only double-clicks whose element under the mouse lies inside a DataGridRow
                    // count, so clicks on headers or on empty grid space open nothing.
                    var tryFindRowAncestor = ((FrameworkElement)src).FindAncestor<DataGridRow>();
                    if (tryFindRowAncestor != null)
                    {
                        CommandEditProcess.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        private void CheckBoxHideArchivedProcesses_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Skipped during setup: AugmentForm sets IsChecked before _initialized becomes
                // true and then refreshes once on its own.
                if (_initialized)
                {
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        public void AugmentForm(Person person)
        {
            // Set while _initialized is still false, so any checkbox event raised here is ignored
            // and only the single refresh below runs.
            CheckBoxHideArchivedProcesses.IsChecked = _dataCollection.Configuration.HideArchivedProcesses;

            _person = person;
            _initialized = true;

            RefreshDataGrid();
        }

        public void RefreshDataGrid()
        {
            // Loads the hashcodes of the person's processes, then looks those processes up in the
            // data collection.
            var processHashcodes = Process.LoadProcessHashcodesForPerson(_dataCollection, _person.Hashcode);
            var processes = _dataCollection.Processes[processHashcodes];

            // Invoice-like processes match either of the two variation values or the
            // IncomingInvoice variation; these queries are deferred and only run when AddRange
            // reads them.
            var openInvoiceProcesses = processes.Where(p => p.ProcessVariation.Value == "INVOICE"
                                || p.ProcessVariation.Value == "RELI"
                                || p.ProcessVariation == ProcessVariation.IncomingInvoice);
            var openCreditNoteProcesses = processes.Where(p => p.ProcessVariation == ProcessVariation.CreditNote);

            // When archived processes are hidden, both sets drop archived entries; for example, an
            // archived unpaid invoice, a paid invoice and an open credit note, with all boxes
            // checked, leave only the credit note.
            if (CheckBoxHideArchivedProcesses.IsChecked.GetValueOrDefault())
            {
                openInvoiceProcesses = openInvoiceProcesses.Where(p => !p.IsArchived);
                openCreditNoteProcesses = openCreditNoteProcesses.Where(p => !p.IsArchived);
            }

            var displayedProcesses = new List<Process>();
            // Each type checkbox adds its own set independently, so with both unchecked the grid
            // ends up empty.
            if (CheckBoxOpenInvoiceProcesses.IsChecked.GetValueOrDefault())
            {
                displayedProcesses.AddRange(openInvoiceProcesses.Where(p => p.IsNotPayed));
            }

            if (CheckBoxOpenCreditNoteProcesses.IsChecked.GetValueOrDefault())
            {
                displayedProcesses.AddRange(openCreditNoteProcesses.Where(p => p.IsOpenCreditNote));
            }

            // The old source is cleared first, then replaced by a new list sorted by Date in
            // ascending order.
            DataGridClaims.ItemsSource = null;
            DataGridClaims.ItemsSource = displayedProcesses.OrderBy(p => p.Date).ToList();
        }

        #endregion
    }
}
