/*
 * A WPF dialog that lists processes for SEPA export, checks each one for export eligibility and
 * writes a direct debit or credit transfer file for the rows left checked. The constructor first
 * builds the window (components, grid columns, translations, command bindings) and then wraps the
 * given processes into selectable grid rows. Each row starts checked, and a series of checks
 * unchecks it, sometimes also locking it, while collecting translated reasons into Content2. Saved
 * becomes true only when the export returns without throwing and the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export.SEPA;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Text;
using IxriNo.DataWarehouse.Models;
using System.Diagnostics.CodeAnalysis;

namespace IxriNo.Visuals.Handler
{
    public partial class SEPAExportHandler : Window, IComponentConnector
    {
        DataCollection _dataCollection;
        ControlTranslator _controlTranslator;
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public FlagCollection FlagCollection;
        private List<SelectionHelper<Process, string>> _selectables;
        public bool Saved { get; set; }

        public SEPAExportHandler(DataCollection dataCollection, FlagCollection flagCollection, IEnumerable<Process> processes)
        {
            // Initialize must come first because AugmentForm fills DataGrid, which
            // InitializeComponent creates, and FlagCollection must be assigned before AugmentForm
            // reads it.
            Initialize(dataCollection);
            FlagCollection = flagCollection;
            AugmentForm(processes);
        }

        public void AugmentForm(IEnumerable<Process> processes)
        {
            _selectables = processes.CreateSelectableObjectList<Process, string>(null);

            foreach (SelectionHelper<Process, string> selectable in _selectables)
            {
                StringBuilder sb = new StringBuilder();
                // Every row begins checked; the checks below only ever clear the check or lock the
                // row.
                selectable.IsSelected = true;
                Process process = selectable.Content;
                // The person is looked up again by its source hashcode, and the SEPA and blocking
                // checks use this looked-up instance.
                Person person = DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true);

                // Missing SEPA data for the process or person locks the row as unselectable and
                // unchecked, so the user cannot include it.
                if (SEPAController.HasSEPAData(process, person))
                {
                    selectable.IsSelectable = true;
                }
                else
                {
                    sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoSEPAData"));
                    selectable.IsSelectable = false;
                    selectable.IsSelected = false;
                }
                // This check runs even if the previous one failed, so a row can carry both
                // messages, one per line.
                if (!SEPAController.UserHasSEPAData(selectable.Content.Client))
                {
                    sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoClientSEPAData"));
                    selectable.IsSelectable = false;
                    selectable.IsSelected = false;
                }
                // When block warnings are enabled, a blocked person or an impossible dunning only
                // unchecks the row but leaves it selectable, so the user may still check it by
                // hand.
                if (DataCollection.CurrentInstance.IxriNoSettings.SEPABlockWarnings)
                {
                    if (SEPAController.IsPersonBlocked(person))
                    {
                        sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSEPAPersonBlocked"));
                        selectable.IsSelected = false;
                    }
                    if (!SEPAController.IsDunningPossible(process))
                    {
                        // Append followed by AppendLine keeps the dunning message and the
                        // process's block info on one line, separated by a space.
                        sb.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSEPADunningBlocked"));
                        sb.AppendLine(" " + process.DunningBlockInfo);
                        selectable.IsSelected = false;
                    }
                }
                // Rows already flagged as exported stay selectable but start unchecked.
                if (FlagCollection.IsSet(selectable.Content))
                {
                    sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSEPAExported"));
                    selectable.IsSelected = false;
                }
                // Trim drops the final line break, so a row that passed every check gets an empty
                // message.
                selectable.Content2 = sb.ToString().Trim();
            }
            DataGrid.ItemsSource = _selectables;
        }

        public void HandleCommandBindings()
        {
            // save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // cancel
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Enter triggers save and Escape triggers cancel, in addition to the buttons.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        public bool IsReadOnly { get; private set; }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Complex Object")]
        void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            InitializeDataGrid();
            TranslateControls();
            HandleCommandBindings();
        }

        void InitializeDataGrid()
        {
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SelectableProcessColumns, true);
        }

        void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("SEPAExport");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        void Save()
        {
            // The query is deferred and is evaluated again by each Any and First below, reading
            // the rows' current IsSelected values.
            IEnumerable<Process> selectedProcesses = _selectables.Where(s => s.IsSelected).Select(s => s.Content);

            if (selectedProcesses.Any())
            {
                // The export type is decided by the first selected process alone, and the whole
                // selection is handed to that export; if its variation is neither Invoice nor
                // IncomingInvoice, nothing is written.
                if (selectedProcesses.First().ProcessVariation == ProcessVariation.Invoice)
                {
                    ProcessCommands.ExportSEPADirectDebitFile(selectedProcesses);
                }
            }

            // Since the first process has a single variation, at most one of the two exports runs.
            if (selectedProcesses.Any())
            {
                if (selectedProcesses.First().ProcessVariation == ProcessVariation.IncomingInvoice)
                {
                    ProcessCommands.ExportSEPACreditTransferFile(selectedProcesses);
                }
            }
        }


        /// <summary>
        /// If Save throws, the exception is logged, Saved stays false and the window stays open for
        /// another attempt.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
                Saved = true;
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the dialog has loaded so that the dialog can
                // take focus.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus goes back to the owning window when one was set; a dialog without an owner
                // skips this.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
