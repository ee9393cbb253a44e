/*
 * Shows the processes connected to one selected process or position in a filterable data grid,
 * with commands to open them, show or edit their agent, and export them. Initialize must run
 * first: it stores the data collection, owner window and tab manager, builds the grid columns,
 * translates labels and registers the command bindings and sidebar context menu. After that, each
 * AugmentForm call stores the current process or position and rebuilds the grid rows through
 * ReRenderDataGrid. The filter controls call ReRenderDataGrid again. A newer AugmentForm call
 * cancels the token of the previous one. Changing the row selection updates the count and money
 * totals below the grid, and CleanUpGarbage releases the command references held by the context
 * menus and export buttons.
 */
namespace IxriNo.Visuals.Resources
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.ContextMenu;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Models;

    public partial class ConnectedOrdersTabUserControl : UserControl
    {
        /// <summary>
        /// Shared source of configuration, current user and translations; every CanExecute handler
        /// and the grid reload read it, so it must be set by Initialize before any command can be
        /// queried.
        /// </summary>
        private DataCollection _dataCollection;
        private List<Process> _processes;
        private bool _hideArchivedProcesses;
        private Window _owner;
        private ITabManager _tabManager;
        /// <summary>
        /// Handed on unchanged to the export controller together with the tab manager.
        /// </summary>
        private string _tabIdToRefresh;
        /// <summary>
        /// Passed through to the export controller on every PDF, print and e-mail export;
        /// Initialize defaults it to true.
        /// </summary>
        private bool _enablePrintOverride;
        /// <summary>
        /// Set by the process overload of AugmentForm; while it is non-null ReRenderDataGrid uses
        /// the process branch and ignores _position.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Set by the position overload of AugmentForm; it is used only while _process is still
        /// null.
        /// </summary>
        private Position _position;
        /// <summary>
        /// Kept false while Initialize sets up the controls so that the filter change handlers
        /// return early instead of reloading or writing back the configuration.
        /// </summary>
        private bool _isInitialized = false;
        private ProcessContextMenu _contextMenu;

        /// <summary>
        /// Maps each command's field name to its RoutedCommand; HandleCommandBindings rebuilds it
        /// and passes it to ProcessContextMenu so the sidebar menu can use the same commands.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection;

        public const string DATAGRID_TEMPLATE_COLUMN_ARCHIVED_STYLE = "DataGridTemplateColumnArchived";
        public const string DATAGRID_TEMPLATE_COLUMN_CANCELLED_STYLE = "DataGridTemplateColumnCancelled";
        /// <summary>
        /// Belongs to the most recent AugmentForm call; the previous source is cancelled before a
        /// new one replaces it.
        /// </summary>
        private CancellationTokenSource _reRenderCancellationTokenSource;

        public bool HideArchivedProcesses { get => _hideArchivedProcesses; set => _hideArchivedProcesses = value; }

        /// <summary>
        /// Binds each routed command to its execute and can-execute handlers on this control, so
        /// the commands work from the grid's context menu and the export buttons. It needs
        /// _dataCollection, because the context menu is built from it. Initialize calls it as the
        /// last step before the control counts as initialized.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Recreated on each call, so a second Initialize does not fail on duplicate keys.
            _commandCollection = new Dictionary<string, RoutedCommand>();

            CommandBinding _showCommandBinding = new CommandBinding(this.CommandShowProcess, this.SelectProcess, this.CanReadProcess);
            this.CommandBindings.Add(_showCommandBinding);
            _commandCollection.Add("CommandShowProcess", this.CommandShowProcess);

            CommandBinding _editCommandBinding = new CommandBinding(this.CommandOpenProcess, this.OpenProcess, this.CanEditProcess);
            this.CommandBindings.Add(_editCommandBinding);
            _commandCollection.Add("CommandOpenProcess", this.CommandOpenProcess);

            CommandBinding _showPersonCommandBinding = new CommandBinding(this.CommandShowAgent, this.SelectAgent, this.CanReadPersonUser);
            this.CommandBindings.Add(_showPersonCommandBinding);
            _commandCollection.Add("CommandShowAgent", this.CommandShowAgent);

            CommandBinding _editPersonCommandBinding = new CommandBinding(this.CommandOpenAgent, this.OpenAgent, this.CanEditPersonUser);
            this.CommandBindings.Add(_editPersonCommandBinding);
            _commandCollection.Add("CommandOpenAgent", this.CommandOpenAgent);

            CommandBinding _exportPdfCommandBinding = new CommandBinding(this.CommandExportPdf, this.ExportPdf_Executed, this.CanExport);
            this.CommandBindings.Add(_exportPdfCommandBinding);
            // Assigning the command lets the button's enabled state follow CanExport.
            this.ButtonExportPdf.Command = this.CommandExportPdf;
            _commandCollection.Add("CommandExportPdf", this.CommandExportPdf);

            CommandBinding _exportPrintCommandBinding = new CommandBinding(this.CommandExportPrint, this.ExportPrint_Executed, this.CanExport);
            this.CommandBindings.Add(_exportPrintCommandBinding);
            this.ButtonExportPrint.Command = this.CommandExportPrint;
            _commandCollection.Add("CommandExportPrint", this.CommandExportPrint);

            CommandBinding _exportEmailCommandBinding = new CommandBinding(this.CommandExportMail, this.ExportMail_Executed, this.CanExportEmail);
            this.CommandBindings.Add(_exportEmailCommandBinding);
            this.ButtonExportEmail.Command = this.CommandExportMail;
            _commandCollection.Add("CommandExportMail", this.CommandExportMail);

            // add contextMenu to sidebar
            _contextMenu = new ProcessContextMenu(this._dataCollection, this._commandCollection, null);

            // The menu is also stored in _contextMenus so CleanUpGarbage can later clear its
            // commands.
            ContextMenu proccessSidebar = _contextMenu.GetContextMenuProcessSidebar(this);
            this._contextMenus.Add(proccessSidebar);

            DataGridProcesses.ContextMenu = proccessSidebar;
        }

        /// <summary>
        /// Field initializers run before the constructor, so the command objects exist when
        /// HandleCommandBindings wires them up.
        /// </summary>
        public RoutedCommand CommandShowProcess = new RoutedCommand();
        private void SelectProcess(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a tab manager the command does nothing; the selected row is cast to Process
            // and handed to the tab manager.
            if (_tabManager != null)
            {
                _tabManager.SelectObject(this._owner, this._dataCollection, (Process)this.DataGridProcesses.SelectedItem);
            }
        }

        public RoutedCommand CommandOpenProcess = new RoutedCommand();
        private void OpenProcess(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.EditObject(this._owner, this._dataCollection, (Process)this.DataGridProcesses.SelectedItem);
            }
        }

        private void DataGridProcesses_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var uiElement = e.MouseDevice.DirectlyOver;
                if (uiElement != null && uiElement is FrameworkElement)
                {
                    if (((FrameworkElement)uiElement).FindAncestor<ListViewItem>() is ListViewItem)
                    {
                        this.OpenProcess(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public RoutedCommand CommandShowAgent = new RoutedCommand();
        private void SelectAgent(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                // The agent comes from the currently selected row; CanReadPersonUser only allows
                // this when at least one row is selected.
                _tabManager.SelectObject(this._owner, this._dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
            }
        }

        public RoutedCommand CommandOpenAgent = new RoutedCommand();
        private void OpenAgent(object sender, ExecutedRoutedEventArgs e)
        {
            if (_tabManager != null)
            {
                _tabManager.EditObject(this._owner, this._dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
            }
        }

        public RoutedCommand CommandExportPdf = new RoutedCommand();
        /// <summary>
        /// Copies every selected row into a list and passes it to the export controller. Nothing is
        /// exported when no row is selected.
        /// </summary>
        private void ExportPdf_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItems.Count > 0)
                {
                    List<Process> processes = new List<Process>();
                    foreach(Process process in DataGridProcesses.SelectedItems)
                    {
                        processes.Add(process);
                    }
                    ExportHandlerController.ExportPdfPrint(this._owner, this._dataCollection, processes, 0, this._enablePrintOverride, this._tabManager, this._tabIdToRefresh);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets all three export buttons together; their command state still decides whether they
        /// are enabled.
        /// </summary>
        public void SetExportButtonVisibility(Visibility visibility)
        {
            this.ButtonExportEmail.Visibility = visibility;
            this.ButtonExportPrint.Visibility = visibility;
            this.ButtonExportPdf.Visibility = visibility;
        }

        public RoutedCommand CommandExportPrint = new RoutedCommand();
        /// <summary>
        /// Same as the PDF export handler except that it passes 1 instead of 0 as the fourth
        /// argument to ExportPdfPrint.
        /// </summary>
        private void ExportPrint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItems.Count > 0)
                {
                    List<Process> processes = new List<Process>();
                    foreach (Process process in DataGridProcesses.SelectedItems)
                    {
                        processes.Add(process);
                    }
                    ExportHandlerController.ExportPdfPrint(this._owner, this._dataCollection, processes, 1, this._enablePrintOverride, this._tabManager, this._tabIdToRefresh);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public RoutedCommand CommandExportMail = new RoutedCommand();
        /// <summary>
        /// Exports only the single selected process and uses its person's e-mail address as the
        /// recipient. CanExportEmail requires exactly one selected row, which matches this use of
        /// SelectedItem.
        /// </summary>
        private void ExportMail_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridProcesses.SelectedItem != null)
                {
                    Process process = (Process)DataGridProcesses.SelectedItem;
                    ExportHandlerController.ExportEmail(_owner, _dataCollection, process, process.Person.Email, 0, this._enablePrintOverride, this._tabManager, this._tabIdToRefresh);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a selection and the PROCESS/READ right, checked against the current user's
            // combined rights bit mask; the other CanExecute handlers follow the same pattern with
            // other area and right names.
            e.CanExecute = DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanReadPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "READ");
        }

        private void CanEditPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcesses.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
        }

        private void CanExportEmail(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike CanExport, this needs exactly one selected row: with three rows selected, PDF
            // and print stay enabled but e-mail is disabled.
            e.CanExecute = DataGridProcesses.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
        }

        /// <summary>
        /// Holds every context menu created by HandleCommandBindings until CleanUpGarbage clears
        /// their commands and empties the list.
        /// </summary>
        public List<ContextMenu> _contextMenus = new List<ContextMenu>();

        public ConnectedOrdersTabUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize everything which must not be called by every AugmentForm() funtion call.
        /// </summary>
        /// <param name="dataCollection"></param>
        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager, string tabIdToRefresh, bool enablePrintOverride = true, List<GridColumnRepresentative> gridColumns = null)
        {
            // Resetting the flag first lets Initialize be called again without the filter handlers
            // reacting to the control changes it makes.
            this._isInitialized = false;
            this._dataCollection = dataCollection;
            this._owner = owner;
            _tabManager = tabManager;
            _tabIdToRefresh = tabIdToRefresh;
            this._enablePrintOverride = enablePrintOverride;

            // This runs while _isInitialized is false, so the checkbox handler does not write the
            // value back or reload the grid.
            this.CheckBoxHideArchivedProcesses.IsChecked = this._dataCollection.Configuration.HideArchivedProcesses;

            // fill process type combobox
            this.ComboBoxProcessTypes.ItemsSource = new List<ProcessType>()
            {
                ProcessType.CharterProcess,
                ProcessType.PurchaseProcess,
            };

            // fill process variation combobox
            this.ComboBoxProcessVariations.ItemsSource = new List<ProcessVariation>()
            {
                ProcessVariation.Inquiry,
                ProcessVariation.Order,
                ProcessVariation.IncomingInvoice,
            };

            // Clearing the columns first keeps them from piling up when Initialize runs more than
            // once. Caller-supplied columns replace the configured process columns.
            this.DataGridProcesses.Columns.Clear();

            if (gridColumns == null)
            {
                DataGridControls.RenderDataGridColumns(this.DataGridProcesses, this._dataCollection.Configuration.ProcessColumns);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(this.DataGridProcesses, gridColumns);
            }
            this.TranslateControls();
            this.HandleCommandBindings();
            this._isInitialized = true;
        }

        /// <summary>
        /// Translates the filter labels and the empty-grid message, and fills the summary line with
        /// its zero state, such as the selected count 0 and each sum formatted with N2.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(this._dataCollection);
            translator.TranslateLabel(LabelHideArchivedProcesses, "FormHideArchivedProcesses");
            translator.TranslateLabel(LabelHideCancelledProcesses, "FormHideCancelledProcesses");
            translator.TranslateLabel(LabelProcessVariations, "FormProcessVariation");
            translator.TranslateLabel(LabelProcessTypes, "FormProcessType");
            translator.TranslateLabel(NoDataLabel, "NoDataFound");
            this.TextBlockSelectedAmount.Text = translator.TranslateCode("FormSelected") + " " + 0;
            this.TextBlockSelectedNetSum.Text = translator.TranslateCode("FormNet") + " " + decimal.Zero.ToString("N2");
            this.TextBlockSelectedTaxSum.Text = translator.TranslateCode("FormTaxSumValue") + " " + decimal.Zero.ToString("N2");
            this.TextBlockSelectedInvoicedSum.Text = translator.TranslateCode("FormTotalInvoicedNetPrecalculated") + " " + decimal.Zero.ToString("N2");
            this.TextBlockSelectedNotInvoicedSum.Text = translator.TranslateCode("FormTotalNotInvoicedNetPrecalculated") + " " + decimal.Zero.ToString("N2");
        }

        /// <summary>
        /// Augment form must be called everytime the data is changed.
        /// </summary>
        /// <param name="process"></param>
        /// <param name="hideArchived"></param>
        public void AugmentForm(Process process, bool? hideArchived = null)
        {
            // Each call cancels the previous token and starts a reload with a new one. The reload
            // is not awaited, so this method returns as soon as ReRenderDataGrid yields or
            // finishes.
            this._process = process;
            // cancel current "ReRenderDataGrid" call if one is pending
            if (this._reRenderCancellationTokenSource != null)
            {
                this._reRenderCancellationTokenSource.Cancel();
            }

            // create new reRenderCancellationTokenSource and call "ReRenderDataGrid"
            this._reRenderCancellationTokenSource = new CancellationTokenSource();
            this.ReRenderDataGrid(hideArchived, this._reRenderCancellationTokenSource.Token);
        }

        /// <summary>
        /// Augment form must be called everytime the data is changed.
        /// </summary>
        /// <param name="position"></param>
        public void AugmentForm(Position position)
        {
            this._position = position;
            // cancel current "ReRenderDataGrid" call if one is pending
            if (this._reRenderCancellationTokenSource != null)
            {
                this._reRenderCancellationTokenSource.Cancel();
            }

            // create new reRenderCancellationTokenSource and call "ReRenderDataGrid"
            this._reRenderCancellationTokenSource = new CancellationTokenSource();
            this.ReRenderDataGrid(null, this._reRenderCancellationTokenSource.Token);
        }

        /// <summary>
        /// Reloads the grid rows from _process if it is set, otherwise from _position, and does
        /// nothing when both are null. In the process branch, the connected processes are loaded by
        /// the Order and ConnectedByUser connection types, filtered, de-duplicated and sorted. In
        /// the position branch, connected order positions are loaded and mapped to their processes.
        /// The grid is updated only while the token is absent or not cancelled.
        /// </summary>
        public async Task ReRenderDataGrid(bool? hideArchived = null, CancellationToken? ct = null)
        {
            // if "form"(datagrid) is with process
            if (_process != null)
            {
                if (hideArchived == null)
                {
                    // Without an explicit value, the checkbox decides whether archived processes
                    // are loaded.
                    hideArchived = this.CheckBoxHideArchivedProcesses.IsChecked.Value;
                }
                List<Process> processes = ProcessController.GetAllConnected(this._dataCollection, this._process, hideArchived.Value, new List<ProcessNodeConnectionType>()
                {
                    ProcessNodeConnectionType.Order,
                    ProcessNodeConnectionType.ConnectedByUser,
                });

                // apply filters
                if (this.CheckBoxHideCancelledProcesses.IsChecked == true)
                {
                    // Each filter is applied only when its control is set, and each one narrows
                    // the list produced by the one before.
                    processes = processes.Where(p => p.IsCancelled == false).ToList();
                }

                if (this.ComboBoxProcessTypes.SelectedItem != null)
                {
                    processes = processes.Where(p => p.ProcessType == this.ComboBoxProcessTypes.SelectedItem).ToList();
                }

                if (this.ComboBoxProcessVariations.SelectedItem != null)
                {
                    processes = processes.Where(p => p.ProcessVariation == this.ComboBoxProcessVariations.SelectedItem).ToList();
                }

                // This filter depends on the current user's setting, not on a control on this tab.
                if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    processes = processes.Where(p => ProcessController.IsUserAssignedInProcess(this._dataCollection.CurrentUser, p)).ToList();
                }

                // reverse the list and order by first description
                if (processes != null)
                {
                    // Sorting is newest first by FirstWorkingDay, then by Date. For two processes
                    // with the same FirstWorkingDay, the one with the later Date comes first.
                    processes = processes.Distinct().OrderByDescending(p => p.FirstWorkingDay).ThenByDescending(p => p.Date).ToList();
                }

                // An AugmentForm call made later cancels this token, so its result is not
                // overwritten here by an older one.
                if (ct == null || ct.Value.IsCancellationRequested == false)
                {
                    // Clearing ItemsSource before assigning the new list makes the grid drop its
                    // old rows and bind the new list from scratch.
                    this.DataGridProcesses.ItemsSource = null;
                    this.DataGridProcesses.ItemsSource = processes;
                }
            }
            else if (_position != null)
            {
                // Here the cancelled-process, type and variation filters are not applied; only the
                // archived checkbox and the assigned-user setting narrow the result.
                List<Position> positions = ProcessController.GetAllConnectedOrders(this._dataCollection, this._position, this.CheckBoxHideArchivedProcesses.IsChecked.Value);

                // apply filters
                if (this._dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    positions = positions.Where(p => ProcessController.IsUserAssignedInProcess(this._dataCollection.CurrentUser, p.Process)).ToList();
                }

                // Positions are ordered by their own FirstWorkingDay and then mapped to their
                // processes without Distinct, so a process appears once for each returned
                // position.
                List<Process> processes =
                    positions.OrderByDescending(p => p.FirstWorkingDay)
                    .Select(pos => pos.Process)
                    .ToList();

                if (ct == null || ct.Value.IsCancellationRequested == false)
                {
                    this.DataGridProcesses.ItemsSource = null;
                    this.DataGridProcesses.ItemsSource = processes;
                }
            }
        }

        /// <summary>
        /// This function filters out all processes connected to the "current selected" processe by given options.
        /// </summary>
        /// <param name="hideArchived"></param>
        /// <param name="hideCancelled"></param>
        /// <param name="processType"></param>
        /// <param name="processVariation"></param>
        /// <param name="showOnlyAssignedProcesses"></param>
        /// <returns></returns>
        private async Task<List<Process>> GetFilteredProcesses(bool hideArchived, bool hideCancelled, ProcessType processType, ProcessVariation processVariation, bool showOnlyAssignedProcesses)
        {
            List<Process> allProcesses = await Task.Run(() =>
            {
                return ProcessController.GetAllConnectedOrders(this._dataCollection, this._process, hideArchived);
            });

            // filter
            List<Process> filteredAllProcesses = new List<Process>();
            foreach (Process process in allProcesses)
            {
                if (hideCancelled == true && process.IsCancelled == true)
                {
                    continue;
                }

                if (processType != null && process.ProcessType != processType)
                {
                    continue;
                }

                if (processVariation != null && process.ProcessVariation != processVariation)
                {
                    continue;
                }

                if (showOnlyAssignedProcesses == true && ProcessController.IsUserAssignedInProcess(this._dataCollection.CurrentUser, process) == false)
                {
                    continue;
                }

                filteredAllProcesses.Add(process);
            }
            return filteredAllProcesses;
        }

        /// <summary>
        /// Both combo box handlers reload the grid with the current filter values once Initialize
        /// has finished; errors are logged rather than thrown.
        /// </summary>
        private void ComboBoxProcessVariations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized == false)
                {
                    return;
                }

                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxProcessTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized == false)
                {
                    return;
                }

                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores the new checkbox state in the shared configuration, which Initialize reads for
        /// this checkbox the next time it runs, and then reloads the grid.
        /// </summary>
        private void CheckBoxHideArchivedProcesses_Checked(object sender, RoutedEventArgs e)
        {
            if (_isInitialized == false)
            {
                return;
            }

            this._dataCollection.Configuration.HideArchivedProcesses = this.CheckBoxHideArchivedProcesses.IsChecked.Value;
            this.ReRenderDataGrid();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Only records the flag in IsReadOnly; nothing in this control reads it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Clears the commands of every stored context menu and then of the three export buttons,
        /// and empties the list, so calling it a second time finds no menus left to clear.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (ContextMenu contextMenu in this._contextMenus)
            {
                contextMenu.Items.ClearCommandsForItemCollectionRecursive();
            }
            this._contextMenus.Clear();

            this.CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            this.ButtonExportPdf.ClearCommandsForButton();
            this.ButtonExportPrint.ClearCommandsForButton();
            this.ButtonExportEmail.ClearCommandsForButton();
        }

        /// <summary>
        /// Sums the stored precalculated amounts of all selected rows and shows them with the
        /// selection count. Null invoiced or not-invoiced totals count as zero. For example, two
        /// rows with net 100 and 50.5, tax 19 and 9.6, and invoiced totals null and 30 give a count
        /// of 2, net 150.50, tax 28.60 and invoiced 30.00.
        /// </summary>
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<Process> selectedProcesses = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
                decimal nettoSum = 0;
                decimal taxSum = 0;
                decimal invoicedSum = 0;
                decimal notInvoicedSum = 0;

                foreach (Process selectedProcess in selectedProcesses)
                {
                    nettoSum += selectedProcess.SubtotalDiscountedPrecalculated;
                    taxSum += selectedProcess.TaxValuePrecalculated;
                    invoicedSum += selectedProcess.TotalInvoicedNetPrecalculated ?? decimal.Zero;
                    notInvoicedSum += selectedProcess.TotalNotInvoicedNetPrecalculated ?? decimal.Zero;
                }

                // These labels are looked up through the data collection, while TranslateControls
                // uses the control translator for the zero state.
                this.TextBlockSelectedAmount.Text = $"{_dataCollection.GetTranslation("FormSelected")} {DataGridProcesses.SelectedItems.Count}";
                this.TextBlockSelectedNetSum.Text = $"{_dataCollection.GetTranslation("FormNet")} {nettoSum.ToString("N2")}";
                this.TextBlockSelectedTaxSum.Text = $"{_dataCollection.GetTranslation("FormTaxSumValue")} {taxSum.ToString("N2")}";
                this.TextBlockSelectedInvoicedSum.Text = $"{_dataCollection.GetTranslation("FormTotalInvoicedNetPrecalculated")} {invoicedSum.ToString("N2")}";
                this.TextBlockSelectedNotInvoicedSum.Text = $"{_dataCollection.GetTranslation("FormTotalNotInvoicedNetPrecalculated")} {notInvoicedSum.ToString("N2")}";
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

    }
}
