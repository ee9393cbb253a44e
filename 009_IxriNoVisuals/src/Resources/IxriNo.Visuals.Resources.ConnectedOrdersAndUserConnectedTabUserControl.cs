/*
 * Shows, in a WPF data grid, the processes linked to one process through order and user-made
 * connections, or the orders linked to one position. Initialize must run first: it stores the
 * shared data collection and tab manager, fills the filter combo boxes, renders the grid columns,
 * translates the labels and binds the routed commands used by the export buttons and the grid's
 * context menu. AugmentForm then sets the source object, and ReRenderDataGrid rebuilds the list,
 * running again whenever a filter changes. Selection changes drive the summed totals in the footer
 * and the can-execute checks, which combine the selection count with the current user's rights.
 */
using AutoMapper;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ConnectedOrdersAndUserConnectedTabUserControl.xaml
    /// </summary>
    public partial class ConnectedOrdersAndUserConnectedTabUserControl : UserControl
    {
        /// <summary>
        /// Shared data source for configuration, the current user and translations; every handler
        /// reads it, so it must be set by Initialize before anything else runs.
        /// </summary>
        private DataCollection _dataCollection;

        private List<Process> _processes;

        private bool _hideArchivedProcesses;

        public bool HideArchivedProcesses
        {
            get { return _hideArchivedProcesses; }
            set { _hideArchivedProcesses = value; }
        }

        private Window _owner;
        private ITabManager _tabManager;

        /// <summary>
        /// Tab id handed unchanged to each export call.
        /// </summary>
        private string _tabIdToRefresh;

        /// <summary>
        /// Forwarded unchanged to every export call in this control.
        /// </summary>
        private bool _enablePrintOverride;

        /// <summary>
        /// Source object for the grid; ReRenderDataGrid checks this first, so once a process is set
        /// the position branch is not reached.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Used by ReRenderDataGrid only while no process has been set.
        /// </summary>
        private Position _position;
        /// <summary>
        /// Stays false while Initialize sets the check box and combo boxes, so the selection and
        /// checked handlers neither re-render nor write the archived flag back into the
        /// configuration before setup has finished.
        /// </summary>
        private bool _isInitialized;
        private ProcessContextMenu _contextMenu;

        /// <summary>
        /// Maps command names to the routed commands so that ProcessContextMenu can attach menu
        /// items to the same commands bound on this control.
        /// </summary>
        public Dictionary<string, System.Windows.Input.RoutedCommand> _commandCollection;
        public RoutedCommand CommandShowProcess = new RoutedCommand();
        public RoutedCommand CommandOpenProcess = new RoutedCommand();
        public RoutedCommand CommandShowAgent = new RoutedCommand();
        public RoutedCommand CommandOpenAgent = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportMail = new RoutedCommand();

        /// <summary>
        /// Menus built for this control, kept so that CleanUpGarbage can clear the commands on
        /// their items.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        /// <summary>
        /// The CheckBox of the gridColum DataGridTemplateColumnArchived
        /// </summary>
        public const string DATAGRID_TEMPLATE_COLUMN_ARCHIVED_STYLE = "DataGridTemplateColumnArchived";

        /// <summary>
        /// The CheckBox of the gridColum DataGridTemplateColumnCancelled
        /// </summary>
        public const string DATAGRID_TEMPLATE_COLUMN_CANCELLED_STYLE = "DataGridTemplateColumnCancelled";

        public ConnectedOrdersAndUserConnectedTabUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the control in a fixed order: it stores the arguments, copies the archived flag
        /// from the configuration into the check box, fills the type and variation combo boxes
        /// sorted by display name, rebuilds the grid columns, translates the labels and binds the
        /// commands. When gridColumns is null, the column layout comes from the configuration's
        /// process columns; otherwise the supplied list is used.
        /// </summary>
        public void Initialize(
            Window owner,
            DataCollection dataCollection,
            ITabManager tabManager,
            string tabIdToRefresh,
            bool enablePrintOverride,
            List<GridColumnRepresentative> gridColumns = null)

        {
            // Cleared at the start so that events raised by the control changes below are ignored
            // until the last step.
            _isInitialized = false;
            _dataCollection = dataCollection;
            _owner = owner;
            _tabManager = tabManager;
            _tabIdToRefresh = tabIdToRefresh;
            _enablePrintOverride = enablePrintOverride;

            this.CheckBoxHideArchivedProcesses.IsChecked = _dataCollection.Configuration.HideArchivedProcesses;


            this.ComboBoxProcessTypes.SetItems(StaticTranslatableEnumCollection<ProcessType>.GetObjects().OrderBy(pt => pt.DisplayName).ToList());

            this.ComboBoxProcessVariations.SetItems(
                ProcessVariation.GetObjectsUserSelectable().OrderBy(pv => pv.DisplayName).ToList());

            // Existing columns are removed first so that the render below does not add a second
            // set on top of them.
            DataGridProcesses.Columns.Clear();

            if (gridColumns == null)
            {
                DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridProcesses, gridColumns);
            }

            TranslateControls();
            HandleCommandBindings();

            _isInitialized = true;
        }

        /// <summary>
        /// Sets the translated label texts and resets the five footer totals to a count of 0 and
        /// sums of 0.00, the same strings that DataGridProcesses_SelectionChanged later fills with
        /// real values.
        /// </summary>
        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateLabel(this.LabelHideArchivedProcesses, "FormHideArchivedProcesses");
            controlTranslator.TranslateLabel(this.LabelHideCancelledProcesses, "FormHideCancelledProcesses");
            controlTranslator.TranslateLabel(this.LabelProcessVariations, "FormProcessVariation");
            controlTranslator.TranslateLabel(this.LabelProcessTypes, "FormProcessType");
            controlTranslator.TranslateLabel(this.NoDataLabel, "NoDataFound");
            TextBlockSelectedAmount.Text = $"{controlTranslator.TranslateCode("FormSelected")} 0";
            TextBlockSelectedNetSum.Text = $"{controlTranslator.TranslateCode("FormNet")} {0m:N2}";
            TextBlockSelectedTaxSum.Text = $"{controlTranslator.TranslateCode("FormTaxSumValue")} {0m:N2}";
            TextBlockSelectedInvoicedSum.Text = $"{controlTranslator.TranslateCode("FormTotalInvoicedNetPrecalculated")} {0m:N2}";
            TextBlockSelectedNotInvoicedSum.Text = $"{controlTranslator.TranslateCode("FormTotalNotInvoicedNetPrecalculated")} {0m:N2}";
        }

        /// <summary>
        /// Stores the process and rebuilds the grid; a hideArchived value given here overrides the
        /// check box for this render only.
        /// </summary>
        public void AugmentForm(Process process, bool? hideArchived = null)
        {
            _process = process;
            this.ReRenderDataGrid(hideArchived);
        }

        public void AugmentForm(Position position)
        {
            _position = position;
            ReRenderDataGrid();
        }

        /// <summary>
        /// For a process, it loads the connections of type Order and ConnectedByUser, then filters
        /// in turn by cancelled state, selected type, selected variation and, if the user sees only
        /// assigned processes, by assignment. The result is deduplicated and sorted. For a
        /// position, only the archived flag and the assignment filter apply, and the grid shows the
        /// Process of each connected order.
        /// </summary>
        public void ReRenderDataGrid(bool? hideArchived = null)
        {
            if (_process != null)
            {
                // With no explicit value, the archived flag is read from the check box.
                if (!hideArchived.HasValue)
                {
                    hideArchived = this.CheckBoxHideArchivedProcesses.IsChecked.Value;
                }


                var connectedProcesses = ProcessController.GetAllConnected(_dataCollection, _process, hideArchived.Value, new List<ProcessNodeConnectionType> { ProcessNodeConnectionType.Order, ProcessNodeConnectionType.ConnectedByUser });

                if (this.CheckBoxHideCancelledProcesses.IsChecked.GetValueOrDefault())
                {
                    connectedProcesses = connectedProcesses.Where(p => !p.IsCancelled).ToList();
                }

                // SelectedItem is typed object, so the == below compares references: a process
                // matches only when it holds the same ProcessType instance that was put into the
                // combo box.
                if (this.ComboBoxProcessTypes.SelectedItem is ProcessType)
                {
                    connectedProcesses =
                         connectedProcesses.Where(p => p.ProcessType == this.ComboBoxProcessTypes.SelectedItem)
                                             .ToList();
                }

                if (this.ComboBoxProcessVariations.SelectedItem is ProcessVariation)
                {
                    connectedProcesses = connectedProcesses.Where(p => p.ProcessVariation == this.ComboBoxProcessVariations.SelectedItem).ToList();
                }

                if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    connectedProcesses = connectedProcesses.Where(
                        p => ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p)).ToList();
                }


                if (connectedProcesses != null)
                {
                    // Newest first: for example, two processes with the same FirstWorkingDay are
                    // ordered by Date, so the one dated later comes first.
                    connectedProcesses =
                        connectedProcesses.Distinct()
                                          .OrderByDescending(p => p.FirstWorkingDay)
                                          .ThenByDescending(p => p.Date)
                                          .ToList();
                }

                // The old source is detached before the new list is assigned, so the grid rebuilds
                // its rows from the new one.
                DataGridProcesses.ItemsSource = null;
                DataGridProcesses.ItemsSource = connectedProcesses;
            }
            else if (_position != null)
            {
                // The archived flag always comes from the check box here; the cancelled, type and
                // variation filters are not applied in this branch.
                var connectedOrders = ProcessController.GetAllConnectedOrders(_dataCollection, _position, CheckBoxHideArchivedProcesses.IsChecked.Value);

                if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    connectedOrders = connectedOrders.Where(
                        p => ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p.Process)).ToList();
                }

                if (connectedOrders != null)
                {
                    // Sorted by the order's FirstWorkingDay only, newest first.
                    connectedOrders =
                        connectedOrders.OrderByDescending(p => p.FirstWorkingDay)
                                       .ToList();
                }

                DataGridProcesses.ItemsSource = null;
                DataGridProcesses.ItemsSource = connectedOrders.Select(pos => pos.Process);
            }
        }

        /// <summary>
        /// Re-filters the grid when the variation filter changes; exceptions are logged instead of
        /// being thrown to the UI.
        /// </summary>
        private void ComboBoxProcessVariations_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same as the variation handler, for the process type filter.
        /// </summary>
        private void ComboBoxProcessTypes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Writes the new check box state back into the shared configuration, so it becomes the
        /// default that Initialize reads next time, and then re-renders.
        /// </summary>
        private void CheckBoxHideArchivedProcesses_Checked(object sender, RoutedEventArgs e)
        {
            if (_isInitialized)
            {
                _dataCollection.Configuration.HideArchivedProcesses = CheckBoxHideArchivedProcesses.IsChecked.Value;
                ReRenderDataGrid();
            }
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Clears the commands on all stored context menu items and on the export buttons; call it
        /// when the control is discarded.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var menu in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(menu.Items);
            }

            _contextMenus.Clear();

            this.CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPdf);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPrint);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportEmail);
        }

        /// <summary>
        /// Each of the seven commands is added to this control's CommandBindings with an execute
        /// and a can-execute handler and stored in the dictionary under its name. The three export
        /// commands are also set on their buttons. The process context menu is built from the
        /// dictionary last, so every command it refers to already exists.
        /// </summary>
        private void HandleCommandBindings()
        {

            _commandCollection = new Dictionary<string, RoutedCommand>();
            var bindCommandProcessSelect = new CommandBinding(CommandShowProcess, this.SelectProcess, this.CanReadProcess);
            this.CommandBindings.Add(bindCommandProcessSelect);
            _commandCollection.Add("CommandShowProcess", CommandShowProcess);

            var bindCommandProcessOpen = new CommandBinding(CommandOpenProcess, this.OpenProcess, this.CanEditProcess);
            this.CommandBindings.Add(bindCommandProcessOpen);
            _commandCollection.Add("CommandOpenProcess", CommandOpenProcess);
            var bindCommandPersonUserSelect = new CommandBinding(CommandShowAgent, this.SelectAgent, this.CanReadPersonUser);
            this.CommandBindings.Add(bindCommandPersonUserSelect);
            _commandCollection.Add("CommandShowAgent", CommandShowAgent);

            var bindCommandPersonUserOpen = new CommandBinding(CommandOpenAgent, this.OpenAgent, this.CanEditPersonUser);
            this.CommandBindings.Add(bindCommandPersonUserOpen);
            _commandCollection.Add("CommandOpenAgent", CommandOpenAgent);

            var bindCommandExportPdf = new CommandBinding(CommandExportPdf, this.ExportPdf_Executed, this.CanExport);
            this.CommandBindings.Add(bindCommandExportPdf);
            this.ButtonExportPdf.Command = CommandExportPdf;
            _commandCollection.Add("CommandExportPdf", CommandExportPdf);

            var bindCommandExportPrint = new CommandBinding(CommandExportPrint, this.ExportPrint_Executed, this.CanExport);
            this.CommandBindings.Add(bindCommandExportPrint);
            this.ButtonExportPrint.Command = CommandExportPrint;
            _commandCollection.Add("CommandExportPrint", CommandExportPrint);
            var bindCommandExportMail = new CommandBinding(CommandExportMail, this.ExportMail_Executed, this.CanExportEmail);
            this.CommandBindings.Add(bindCommandExportMail);
            this.ButtonExportEmail.Command = CommandExportMail;
            _commandCollection.Add("CommandExportMail", CommandExportMail);

            _contextMenu = new ProcessContextMenu(_dataCollection, _commandCollection, null);
            System.Windows.Controls.ContextMenu menu = _contextMenu.GetContextMenuProcessSidebar(this);
            _contextMenus.Add(menu);
            DataGridProcesses.ContextMenu = menu;
        }

        /// <summary>
        /// Casts the first selected grid item to Process; CanReadProcess keeps the command disabled
        /// while nothing is selected.
        /// </summary>
        private void SelectProcess(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.SelectObject(_owner, _dataCollection, (Process)this.DataGridProcesses.SelectedItem);
            }
        }

        private void OpenProcess(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.EditObject(_owner, _dataCollection, (Process)this.DataGridProcesses.SelectedItem);
            }
        }

        /// <summary>
        /// Opens the selected process only when the element under the mouse has a ListViewItem
        /// ancestor, so a double-click that is not on a row does nothing. The handler is called
        /// directly with null arguments, which bypasses the EDIT right check in CanEditProcess.
        /// </summary>
        private void DataGridProcesses_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.MouseDevice.DirectlyOver;
                if ((dependencyObject != null) && (dependencyObject is FrameworkElement && ((FrameworkElement)dependencyObject).FindAncestor<ListViewItem>() != null))
                {
                    this.OpenProcess(null, null);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Opens the selected process's Agent instead of the process itself; the AGENT READ right
        /// is checked in CanReadPersonUser.
        /// </summary>
        private void SelectAgent(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.SelectObject(_owner, _dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
            }
        }

        private void OpenAgent(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.EditObject(_owner, _dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
            }
        }

        /// <summary>
        /// Collects every selected process in selection order and exports them in one call. PDF and
        /// print reach the same ExportPdfPrint method and differ only in the integer argument, 0
        /// here and 1 in ExportPrint_Executed.
        /// </summary>
        private void ExportPdf_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridProcesses.SelectedItems.Count > 0)
                {
                    var processes = new List<Process>();

                    foreach (Process selectedProcess in this.DataGridProcesses.SelectedItems)
                    {
                        processes.Add(selectedProcess);
                    }


                    ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, processes, 0, _enablePrintOverride, _tabManager, _tabIdToRefresh);

                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Applies the same visibility to all three export buttons at once.
        /// </summary>
        public void SetExportButtonVisibility(Visibility visibility)
        {
            this.ButtonExportEmail.Visibility = visibility;
            this.ButtonExportPrint.Visibility = visibility;
            this.ButtonExportPdf.Visibility = visibility;
        }

        private void ExportPrint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridProcesses.SelectedItems.Count > 0)
                {
                    var processes = new List<Process>();

                    foreach (Process selectedProcess in this.DataGridProcesses.SelectedItems)
                    {
                        processes.Add(selectedProcess);
                    }


                    ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, processes, 1, _enablePrintOverride, _tabManager, _tabIdToRefresh);

                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Mails only the first selected process to the email address of its Person; CanExportEmail
        /// enables this only when exactly one row is selected.
        /// </summary>
        private void ExportMail_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridProcesses.SelectedItem != null)
                {
                    var process = (Process)this.DataGridProcesses.SelectedItem;
                    ExportHandlerController.ExportEmail(_owner, _dataCollection, process,
                                                        process.Person.Email, 0, _enablePrintOverride, _tabManager, _tabIdToRefresh);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Each can-execute check requires a selection and the right named by the two strings,
        /// tested against the current user's combined rights bit mask.
        /// </summary>
        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanReadPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "READ");
        }

        private void CanEditPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
        }

        /// <summary>
        /// Unlike CanExport, this needs exactly one selected row: with two selected, the PDF and
        /// print buttons are enabled but the email button is not.
        /// </summary>
        private void CanExportEmail(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
        }

        /// <summary>
        /// Recomputes the footer totals over all selected rows. For example, two rows with net
        /// 100.00 and 50.50, where one has no invoiced sum and the other has 20, show a count of 2,
        /// a net sum of 150.50 and an invoiced sum of 20.00.
        /// </summary>
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Cast throws if a selected item is not a Process; the catch below logs it, and
                // the footer keeps its previous text.
                List<Process> selectedProcesses = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
                decimal subtotalDiscountedSum = 0;
                decimal taxSum = 0;
                decimal invoicedSum = 0;
                decimal notInvoicedSum = 0;

                foreach (Process selectedProcess in selectedProcesses)
                {
                    subtotalDiscountedSum += selectedProcess.SubtotalDiscountedPrecalculated;
                    taxSum += selectedProcess.TaxValuePrecalculated;
                    // GetValueOrDefault counts a process with no invoiced or not-invoiced value as
                    // 0.
                    invoicedSum += selectedProcess.TotalInvoicedNetPrecalculated.GetValueOrDefault();
                    notInvoicedSum += selectedProcess.TotalNotInvoicedNetPrecalculated.GetValueOrDefault();
                }

                // Uses the same translation keys as TranslateControls, but reads them through the
                // data collection rather than the control translator.
                TextBlockSelectedAmount.Text = $"{_dataCollection.GetTranslation("FormSelected")} {DataGridProcesses.SelectedItems.Count}";
                TextBlockSelectedNetSum.Text = $"{_dataCollection.GetTranslation("FormNet")} {subtotalDiscountedSum:N2}";
                TextBlockSelectedTaxSum.Text = $"{_dataCollection.GetTranslation("FormTaxSumValue")} {taxSum:N2}";
                TextBlockSelectedInvoicedSum.Text = $"{_dataCollection.GetTranslation("FormTotalInvoicedNetPrecalculated")} {invoicedSum:N2}";
                TextBlockSelectedNotInvoicedSum.Text = $"{_dataCollection.GetTranslation("FormTotalNotInvoicedNetPrecalculated")} {notInvoicedSum:N2}";
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
