/*
 * Drives the order tab: a left grid lists selling confirmations found by ProcessSqlFilter from the
 * ribbon's search text, date range, client and checkbox filters. Selecting one of them fills the
 * right grid with its connected orders, which are filtered further in memory and grouped by person
 * name and variation. The constructor builds styles, columns and command bindings, wires ribbon
 * events and loads the left grid once. ReRenderDataGrid is the shared reload path that most filter
 * changes, searches and finished actions end in, and it writes the current filter choices back
 * into _dataCollection.Configuration. Ribbon buttons act through RoutedCommands whose can-execute
 * handlers check the selection and the user's rights, and the right-grid actions delete, archive,
 * unarchive, export, mail or open processes.
 */
using CyraRex.Ribbon;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für OrderUserControl.xaml
    /// </summary>
    public partial class OrderUserControl : UserControl, ITabUserControl, IRefreshable
    {
        /// <summary>
        /// Parent of the dialogs and windows opened from this control.
        /// </summary>
        Window _owner;
        /// <summary>
        /// Shared data and configuration store that filters, rights checks, translations and the
        /// saved filter state all go through.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// Only handed on to TabManager.Instance when the dashboard is refreshed after a delete.
        /// </summary>
        ThreadUtilities _threadUtilities;

        #region Properties

        /// <summary>
        /// Gets or sets the control identification.
        /// </summary>
        /// <value>
        /// The identification.
        /// </value>
        public string Identification { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// The command to show the order proposals
        /// </summary>
        public RoutedCommand CommandShowOrderProposals = new RoutedCommand();

        /// <summary>
        /// The command new Miet process
        /// </summary>
        public RoutedCommand CommandLackQuantitiesCreateNewRentalProcess = new RoutedCommand();

        /// <summary>
        /// The command new sell process
        /// </summary>
        public RoutedCommand CommandLackQuantitiesCreateNewSellingProcess = new RoutedCommand();

        /// <summary>
        /// The command Lieferantenauswahl
        /// </summary>
        public RoutedCommand CommandStartSupplierSelection = new RoutedCommand();

        /// <summary>
        /// The command Warenkorb optimieren
        /// </summary>
        public RoutedCommand CommandStartOrderOptimization = new RoutedCommand();

        /// <summary>
        /// The command bearbeiten
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();

        /// <summary>
        /// The command Disposition
        /// </summary>
        public RoutedCommand CommandEditProcessPlanning = new RoutedCommand();

        /// <summary>
        /// The command Auftrag löschen
        /// </summary>
        public RoutedCommand CommandDeleteProcess = new RoutedCommand();

        /// <summary>
        /// The command Auftrag archivieren
        /// </summary>
        public RoutedCommand CommandFinishProcess = new RoutedCommand();

        /// <summary>
        /// The command Auftrag aus dem Archiv holen
        /// </summary>
        public RoutedCommand CommandUnfinishProcess = new RoutedCommand();

        /// <summary>
        /// The command Auftrag stornieren
        /// </summary>
        public RoutedCommand CommandCancelProcess = new RoutedCommand();

        /// <summary>
        /// The command export pdf dokument create
        /// </summary>
        public RoutedCommand CommandExportPdfProcess = new RoutedCommand();

        /// <summary>
        /// The command export pdf drucken
        /// </summary>
        public RoutedCommand CommandExportPrintProcess = new RoutedCommand();

        /// <summary>
        /// The command export pdf in Email
        /// </summary>
        public RoutedCommand CommandExportMail = new RoutedCommand();

        /// <summary>
        /// The command to start searching
        /// </summary>
        public RoutedCommand CommandSearchLeft = new RoutedCommand();

        /// <summary>
        /// The command to start searching
        /// </summary>
        public RoutedCommand CommandSearchRight = new RoutedCommand();

        /// <summary>
        /// The command Auftrag Disposition
        /// </summary>
        public RoutedCommand CommandShowOrderPlanning = new RoutedCommand();

        /// <summary>
        /// The list of available commands in this context.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// The binding collection
        /// </summary>
        private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderUserControl"/> class.
        /// </summary>
        /// <param name="owner">Das Standartfenster, welches für das Program verwendet wird.</param>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="threadUtilities">The thread utilities.</param>
        /// <param name="identification">The identification.</param>
        public OrderUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // InitializeComponent must run first, because every later step reaches named XAML
            // elements such as the grids, the ribbon and the spinner.
            InitializeComponent();
            // The tooltip text is looked up by key in the configuration's translation collection,
            // the same way all visible texts in this control are obtained.
            this.InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            this.Identification = identification;

            // Initialize fills ComboBoxFilterVariation and ComboBoxFilterReports, whose
            // SelectedIndex ReRenderDataGrid copies back to the configuration, so it has to run
            // before the first reload at the end of the constructor.
            this.Initialize();
            // Binds the ribbon buttons to their routed commands; see HandleCommandBindings for the
            // can-execute rules.
            this.HandleCommandBindings();
            this.InitializeDataGrids();
            this.TranslateControls();
            // Both search boxes share one key handler. Return in either box calls
            // ReRenderDataGrid, which reloads the left grid and clears the right one.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += this.TextBoxSearch_KeyDown;
            this.Ribbon.TextBoxOrderSearchUserControl.TextBoxSearch.KeyDown += this.TextBoxSearch_KeyDown;
            // Both checkboxes route to Ribbon_CheckBoxChanged, which stores the clicked box's
            // state in HideArchivedProcesses and then reloads.
            this.Ribbon.CheckBoxFilterHideClosed.Click += this.Ribbon_CheckBoxChanged;
            this.Ribbon.CheckBoxFilterOnlyComingEvents.Click += this.Ribbon_CheckBoxChanged;
            // Any date change, including a date cleared to null by ResetFilter, triggers a reload
            // of the left grid.
            this.Ribbon.DatePickerStartDate.SelectedDateChanged += this.DatePickerDate_SelectedDateChanged;
            this.Ribbon.DatePickerEndDate.SelectedDateChanged += this.DatePickerDate_SelectedDateChanged;
            this.Ribbon.MultiComboBoxProcessesClientFilter.SelectionChanged += this.Ribbon_FilterChanged;
            this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.SelectionChanged += this.Ribbon_FilterChanged;
            // The right-hand hide-closed box rebuilds only the connected grid, not the left one.
            this.Ribbon.CheckBoxFilterHideClosedRight.Click += this.Ribbon_CheckBoxChangedRight;
            // Click is assigned rather than subscribed, so each reset button carries this
            // control's handler as its only one.
            this.Ribbon.ResetButton.Click = this.Ribbon_ClickReset;
            this.Ribbon.ResetButtonRight.Click = this.Ribbon_ClickRightReset;
            // First load of the left grid, done synchronously in the constructor with whatever
            // filter values the ribbon holds at this point.
            this.ReRenderDataGrid();

            // InitialLoading.CheckLoaded receives a readiness condition and a callback. Filling
            // the client filter boxes happens in the callback rather than in the constructor body,
            // so it waits for the same readiness as hiding the spinner.
            InitialLoading.CheckLoaded(this, () =>
            {
                return InitialLoading.AllLoaded;
            }, () =>
            {
                // Dispatcher.Invoke runs the body on this control's dispatcher thread, which WPF
                // requires for touching the combo boxes and the spinner, whatever thread the
                // callback arrives on.
                this.Dispatcher.Invoke(() =>
                {
                    this.FillClientFilterMultiComboBoxes();
                    InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                });
            });
        }

        /// <summary>
        /// Initializes the data grids.
        /// </summary>
        private void InitializeDataGrids()
        {
            // Columns are cleared before rendering so a repeated call does not append a second
            // set. The layouts come from two configuration lists, one for each grid.
            DataGridProcesses.Columns.Clear();

            DataGridControls.RenderDataGridColumns(this.DataGridProcesses, _dataCollection.Configuration.OrderUserControlProcessColumns, true);

            DataGridConnectedProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridConnectedProcesses, _dataCollection.Configuration.OrderUserControlConnectedProcessesColumns, true);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Builds one row style that both grids share, before the group style is added and the
            // chart is prepared.
            this.InitializeRowStyle();
            // Only the connected grid gets a group style. It displays the two grouping levels,
            // person name and then variation, that DataGridProcesses_SelectionChanged adds to its
            // view.
            DataGridConnectedProcesses.GroupStyle.Add((GroupStyle)this.FindResource("DataGridProcessesGroupStyle"));

            this.HighlightingChartUserControl.Initialize(_dataCollection);
            this.HighlightingChartUserControl.ShowChart(false, false, true);
            // Both ribbon combo boxes are filled here, before the first ReRenderDataGrid reads
            // their SelectedIndex.
            this.FillVariationComboBox();
            this.FillFilterComboBox();
        }

        /// <summary>
        /// Initializes the row style.
        /// </summary>
        private void InitializeRowStyle()
        {
            this.DataGridProcesses.RowStyle = null;

            // The new style is based on the shared DataGridRowStyle resource, so the trigger below
            // only adds to it. FindResource throws if the key cannot be found.
            Style dataGridRowStyle = new Style(typeof(DataGridRow), (Style)this.FindResource("DataGridRowStyle"));

            // When a row item's HighlightingBackGroundIsShown is true, the row background is bound
            // to the item's HighlightingBackColor; when it is false, the base style's background
            // applies. Both bindings resolve against the row's data item.
            DataTrigger highlightingBackGroundTrigger = new DataTrigger();
            highlightingBackGroundTrigger.Value = true;
            highlightingBackGroundTrigger.Binding = new Binding("HighlightingBackGroundIsShown");
            highlightingBackGroundTrigger.Setters.Add(new Setter(Control.BackgroundProperty, new Binding("HighlightingBackColor")));
            dataGridRowStyle.Triggers.Add(highlightingBackGroundTrigger);

            // The same Style instance is shared by both grids, and WPF seals a style once it is in
            // use, so it cannot be changed afterwards through either grid.
            this.DataGridProcesses.RowStyle = dataGridRowStyle;
            this.DataGridConnectedProcesses.RowStyle = dataGridRowStyle;
        }

        /// <summary>
        /// Fill variation combo box.
        /// </summary>
        private void FillVariationComboBox()
        {
            // Each entry pairs display text with the variation it filters on. The first entry has
            // empty text and a null variation and means no variation filter, which
            // DataGridProcesses_SelectionChanged detects by testing Item2 for null.
            List<Tuple<string, ProcessVariation>> filterSource = new List<Tuple<string, ProcessVariation>>();
            filterSource.Add(new Tuple<string, ProcessVariation>(string.Empty, null));
            filterSource.Add(new Tuple<string, ProcessVariation>(ProcessVariation.Inquiry.ToString(), ProcessVariation.Inquiry));
            filterSource.Add(new Tuple<string, ProcessVariation>(ProcessVariation.Order.ToString(), ProcessVariation.Order));

            this.Ribbon.ComboBoxFilterVariation.ItemsSource = filterSource;
            // The index is restored from configuration and written back on every ReRenderDataGrid;
            // index 0 is the empty entry, 1 is Inquiry and 2 is Order.
            this.Ribbon.ComboBoxFilterVariation.SelectedIndex = _dataCollection.Configuration.OrderUserControlFilterVariationSelectedIndex;
        }

        /// <summary>
        /// Fill client filter multi combo box.
        /// </summary>
        private void FillClientFilterMultiComboBoxes()
        {
            // Only clients linked to the current user are offered, sorted by company name, and
            // both filter boxes share the same list instance.
            List<Client> clients = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();

            this.Ribbon.MultiComboBoxProcessesClientFilter.ItemsSource = clients;
            this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.ItemsSource = clients;
            // Saved selections are lists of client hash codes, written by ReRenderDataGrid and
            // DataGridProcesses_SelectionChanged. They are turned back into items through the
            // _dataCollection.Clients indexer, and a null saved value leaves the box unselected.
            if (_dataCollection.Configuration.OrderUserControlFilterProcessesClientSelected != null)
            {
                this.Ribbon.MultiComboBoxProcessesClientFilter.SelectedItems = _dataCollection.Clients[_dataCollection.Configuration.OrderUserControlFilterProcessesClientSelected];
            }

            if (_dataCollection.Configuration.OrderUserControlFilterConnectedProcessesClientSelected != null)
            {
                this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.SelectedItems = _dataCollection.Clients[_dataCollection.Configuration.OrderUserControlFilterConnectedProcessesClientSelected];
            }
        }

        /// <summary>
        /// Fill filter combo box.
        /// </summary>
        private void FillFilterComboBox()
        {
            // Report filters pair a translated caption with a fixed key. The empty first entry
            // means no report filter, and the key string must match the comparison in
            // DataGridProcesses_SelectionChanged exactly.
            List<Tuple<string, string>> filterSource = new List<Tuple<string, string>>();
            filterSource.Add(new Tuple<string, string>(string.Empty, null));
            filterSource.Add(new Tuple<string, string>(_dataCollection.Configuration.TranslationCollection.GetTranslation("OrdersWithoutOrderConfirmation"), "ORDERS_WITHOUT_ORDER_CONFIRMATION"));

            this.Ribbon.ComboBoxFilterReports.ItemsSource = filterSource;
            // Restored from configuration here and saved again by ReRenderDataGrid.
            this.Ribbon.ComboBoxFilterReports.SelectedIndex = _dataCollection.Configuration.OrderUserControlFilterReportsSelectedIndex;
        }

        /// <summary>
        /// Only the Return key triggers a reload, and only while the data collection is set; other
        /// keys just edit the text. As in the other handlers here, exceptions are logged rather
        /// than passed on.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reloads the left grid while the data collection is set and logs any failure.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region ITabUserControl


        /// <summary>
        /// Gets the list of command bindings for this context.
        /// </summary>
        /// <returns>
        /// The command bindings.
        /// </returns>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            // Returns the live dictionary that HandleCommandBindings fills under string keys, so
            // callers see the same instance this control holds.
            get { return _commandCollection; }
        }

        /// <summary>
        /// Gets the list of command bindings for this context.
        /// </summary>
        /// <returns>
        /// The command bindings.
        /// </returns>
        public Dictionary<string, Binding> BindingCollection
        {
            // Returns the live binding dictionary held by this control.
            get { return _bindingCollection; }
        }

        #endregion

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each block follows the same steps. It creates a CommandBinding with executed and
            // can-execute handlers, adds it to this control's CommandBindings so the command is
            // handled here, and assigns the command to a ribbon button so the button's enabled
            // state follows the can-execute result. Some commands are also registered in
            // _commandCollection under a string key. Dictionary.Add throws on a repeated key, so
            // this method must run only once per instance.
            CommandBinding ShowOrderProposalBinding = new CommandBinding(this.CommandShowOrderProposals, this.CommandShowOrderProposalsExecuted, this.CanShowOrderProposals);
            this.CommandBindings.Add(ShowOrderProposalBinding);
            this.Ribbon.ButtonOrderProposals.Command = this.CommandShowOrderProposals;
            _commandCollection.Add("ShowOrderProposalBinding", this.CommandShowOrderProposals);

            CommandBinding supplierBinding = new CommandBinding(this.CommandStartSupplierSelection, this.CommandStartSupplierSelectionExecuted, this.CanUseSupplierSelection);
            this.CommandBindings.Add(supplierBinding);
            this.Ribbon.ButtonSupplierSelection.Command = this.CommandStartSupplierSelection;
            _commandCollection.Add("CommandStartSupplierSelection", this.CommandStartSupplierSelection);

            // EditProcessButton opens the read-only planning view of the left grid's selection,
            // while EditButton below edits the right grid's selection. Neither of the two is
            // registered in _commandCollection.
            CommandBinding EditProcessPlanningBinding = new CommandBinding(this.CommandEditProcessPlanning, this.CommandEditProcessPlanningExecuted, this.CanShowPlanning);
            this.CommandBindings.Add(EditProcessPlanningBinding);
            this.Ribbon.EditProcessButton.Command = this.CommandEditProcessPlanning;

            CommandBinding editProcessBinding = new CommandBinding(this.CommandEditProcess, this.CommandEditProcessExecuted, this.CanEditProcess);
            this.CommandBindings.Add(editProcessBinding);
            this.Ribbon.EditButton.Command = this.CommandEditProcess;

            CommandBinding exportPdfBinding = new CommandBinding(this.CommandExportPdfProcess, this.PdfExportProcessExecuted, this.CanExportProcess);
            this.CommandBindings.Add(exportPdfBinding);
            this.Ribbon.PdfButton.Command = this.CommandExportPdfProcess;
            _commandCollection.Add("CommandExportPdfProcess", this.CommandExportPdfProcess);

            CommandBinding exportMailBinding = new CommandBinding(this.CommandExportMail, this.CommandExportMail_Executed, this.CanExportProcess);
            this.CommandBindings.Add(exportMailBinding);
            this.Ribbon.EmailButton.Command = this.CommandExportMail;

            CommandBinding exportPrintBinding = new CommandBinding(this.CommandExportPrintProcess, this.ExportPrintProcessExecuted, this.CanExportProcess);
            this.CommandBindings.Add(exportPrintBinding);
            this.Ribbon.PrintButton.Command = this.CommandExportPrintProcess;
            _commandCollection.Add("CommandExportPrintProcess", this.CommandExportPrintProcess);

            CommandBinding deleteBinding = new CommandBinding(this.CommandDeleteProcess, this.CommandDeleteProcessExecuted, this.CanDeleteProcess);
            this.CommandBindings.Add(deleteBinding);
            this.Ribbon.DeleteButton.Command = this.CommandDeleteProcess;
            _commandCollection.Add("CommandDeleteProcess", this.CommandDeleteProcess);
            // Pressing Delete in the connected grid raises the same delete command as the button.
            // The executed handler checks DeleteButton.IsEnabled before it acts.
            DataGridConnectedProcesses.AddKeyGesture(Key.Delete, ModifierKeys.None, this.CommandDeleteProcess);

            CommandBinding finishBinding = new CommandBinding(this.CommandFinishProcess, this.CommandFinishProcessExecuted, this.CanFinishProcess);
            this.CommandBindings.Add(finishBinding);
            this.Ribbon.ArchiveButton.Command = this.CommandFinishProcess;
            _commandCollection.Add("CommandFinishProcess", this.CommandFinishProcess);

            CommandBinding unfinishBinding = new CommandBinding(this.CommandUnfinishProcess, this.CommandUnfinishProcessExecuted, this.CanUnfinishProcess);
            this.CommandBindings.Add(unfinishBinding);
            this.Ribbon.UnarchiveButton.Command = this.CommandUnfinishProcess;
            _commandCollection.Add("CommandUnfinishProcess", this.CommandUnfinishProcess);

            // The two search commands have no can-execute handler, so WPF treats them as always
            // executable. Left search reloads the left grid; right search only rebuilds the
            // connected grid from the current left selection.
            CommandBinding searchBindingLeft = new CommandBinding(this.CommandSearchLeft, this.CommandSearchLeft_Executed);
            this.CommandBindings.Add(searchBindingLeft);
            this.Ribbon.SearchButton.Command = this.CommandSearchLeft;

            CommandBinding searchBindingRight = new CommandBinding(this.CommandSearchRight, this.CommandSearchRight_Executed);
            this.CommandBindings.Add(searchBindingRight);
            this.Ribbon.SearchButtonRight.Command = this.CommandSearchRight;

            CommandBinding showOrderPlanningBinding = new CommandBinding(this.CommandShowOrderPlanning, this.CommandShowOrderPlanningExecuted);
            this.CommandBindings.Add(showOrderPlanningBinding);
            this.Ribbon.ButtonOrderPlanning.Command = this.CommandShowOrderPlanning;
        }

        private void CanShowPlanning(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when exactly one row is selected in the left grid, so the planning view
            // always has a single process to open.
            e.CanExecute = (this.DataGridProcesses.SelectedItems != null && DataGridProcesses.SelectedItems.Count == 1) && this.DataGridProcesses.SelectedItem != null;
        }

        /// <summary>
        /// Opens the order status window modally for the left-grid process. The window receives
        /// _owner both in its constructor and as Owner, and nothing is reloaded after it closes.
        /// </summary>
        private void CommandShowOrderPlanningExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Process process = this.DataGridProcesses.SelectedItem as Process;
                if (process != null)
                {
                    var win = new Handler.ProcessOrderStatusHandler(_owner, _dataCollection, process);
                    win.Owner = _owner;
                    win.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Calls the selection handler with null arguments, which it does not read, to rebuild the
        /// connected grid with the current right-hand filters.
        /// </summary>
        private void CommandSearchRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.DataGridProcesses_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSearchLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edit needs exactly one selected connected process and the PROCESS/EDIT right. The right
        /// is checked last, so it is evaluated only when the selection test passes.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.DataGridConnectedProcesses.SelectedItems != null && DataGridConnectedProcesses.SelectedItems.Count == 1) &&
                this.DataGridConnectedProcesses.SelectedItem != null &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Supplier selection needs one selected left-grid process that is a Confirmation, plus the
        /// PROCESS/EDIT right. The variation test reads the Process items that ProcessSqlFilter
        /// supplies to the left grid.
        /// </summary>
        private void CanUseSupplierSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.DataGridProcesses.SelectedItems != null && this.DataGridProcesses.SelectedItems.Count == 1) &&
                this.DataGridProcesses.SelectedItem != null &&
                ((this.DataGridProcesses.SelectedItem as Process).ProcessVariation == ProcessVariation.Confirmation) &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Applies the same test as CanUseSupplierSelection: one selected Confirmation in the left
        /// grid plus PROCESS/EDIT.
        /// </summary>
        private void CanUseOrderOptimization(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.DataGridProcesses.SelectedItems != null && this.DataGridProcesses.SelectedItems.Count == 1) &&
                this.DataGridProcesses.SelectedItem != null &&
                ((this.DataGridProcesses.SelectedItem as Process).ProcessVariation == ProcessVariation.Confirmation) &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// The PROCESS/CREATE right is checked first; then at least one row must be selected, and
        /// all selected rows must be Confirmations. For example, two selected confirmations enable
        /// the command.
        /// </summary>
        private void CanShowOrderProposals(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                this.DataGridProcesses.SelectedItems.Count >= 1 &&
                this.DataGridProcesses.SelectedItems.Cast<Process>().All(p => p.ProcessVariation == ProcessVariation.Confirmation);
        }

        /// <summary>
        /// Needs PROCESS/CREATE and exactly one selected left-grid process that is both a
        /// RentalProcess and a Confirmation.
        /// </summary>
        private void CanCreateNewRentalProcessForLackQuantities(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                this.DataGridProcesses.SelectedItems.Count == 1 &&
                ((Process)this.DataGridProcesses.SelectedItem).ProcessType == ProcessType.RentalProcess &&
                ((Process)this.DataGridProcesses.SelectedItem).ProcessVariation == ProcessVariation.Confirmation;
        }

        /// <summary>
        /// Uses the same conditions as the rental variant, including the RentalProcess type test.
        /// </summary>
        private void CanCreateNewSellingProcessForLackQuantities(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                this.DataGridProcesses.SelectedItems.Count == 1 &&
                ((Process)this.DataGridProcesses.SelectedItem).ProcessType == ProcessType.RentalProcess &&
                ((Process)this.DataGridProcesses.SelectedItem).ProcessVariation == ProcessVariation.Confirmation;
        }

        /// <summary>
        /// Shared by PDF, print and mail: at least one connected process must be selected and the
        /// user needs PROCESS/EXPORT. The export handlers act on SelectedItem only, so with several
        /// rows selected only that one row is exported.
        /// </summary>
        private void CanExportProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0) &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
        }

        /// <summary>
        /// Deletion starts as allowed and is turned off by any selected process that fails a check.
        /// A process fails if its variation is outside Confirmation, Offer, Inquiry, Order and
        /// Letter, or if it is an exported Confirmation while the LockDeleteExportedConfirmations
        /// setting is on. That setting is read from DataCollection.CurrentInstance. Example: an
        /// Offer plus an exported Confirmation gives false with the lock on and true with it off.
        /// An empty selection also gives false, and PROCESS/DELETE is always required.
        /// </summary>
        private void CanDeleteProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canDelete = true;

            if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
            {
                foreach (Process process in this.DataGridConnectedProcesses.SelectedItems)
                {
                    if (process.ProcessVariation != ProcessVariation.Confirmation &&
                        process.ProcessVariation != ProcessVariation.Offer &&
                        process.ProcessVariation != ProcessVariation.Inquiry &&
                        process.ProcessVariation != ProcessVariation.Order &&
                        process.ProcessVariation != ProcessVariation.Letter)
                    {
                        canDelete = false;
                    }

                    if (DataCollection.CurrentInstance.IxriNoSettings.LockDeleteExportedConfirmations && process.ProcessVariation == ProcessVariation.Confirmation
                        && process.IsExported)
                    {
                        canDelete = false;
                    }
                }
            }

            e.CanExecute = (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0) && canDelete &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "DELETE");
        }

        /// <summary>
        /// Archiving is blocked as soon as one selected process is already archived, so the whole
        /// selection must be unarchived; the loop stops at the first archived process.
        /// PROCESS/ARCHIVE is also required.
        /// </summary>
        private void CanFinishProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            bool isAlreadyArchived = false;

            if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
            {
                for (int i = 0; i < this.DataGridConnectedProcesses.SelectedItems.Count; i++)
                {
                    if (((Process)this.DataGridConnectedProcesses.SelectedItems[i]).IsArchived)
                    {
                        isAlreadyArchived = true;
                        break;
                    }
                }
            }

            e.CanExecute = (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0) && (isAlreadyArchived == false) &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE");
        }

        /// <summary>
        /// Mirror of CanFinishProcess: every selected process must already be archived, and a
        /// single unarchived one disables the command. Example: an archived and an unarchived
        /// process selected together disable both archive and unarchive.
        /// </summary>
        private void CanUnfinishProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            bool isNotArchived = false;

            if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
            {
                for (int i = 0; i < this.DataGridConnectedProcesses.SelectedItems.Count; i++)
                {
                    if (((Process)this.DataGridConnectedProcesses.SelectedItems[i]).IsArchived == false)
                    {
                        isNotArchived = true;
                        break;
                    }
                }
            }

            e.CanExecute = (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0) &&
                (isNotArchived == false) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "UNARCHIVE");
        }

        /// <summary>
        /// The ribbon translates its own controls. The empty-grid labels start with the
        /// SearchForData text, and ReRenderDataGrid, which the constructor calls later, switches
        /// them to NoDataFound.
        /// </summary>
        private void TranslateControls()
        {
            this.Ribbon.TranslateControls(_dataCollection);

            this.NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            this.NoDataLabelConnectedProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
        }

        /// <summary>
        /// Shows the order proposals for the selected processes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandShowOrderProposalsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The proposals window gets all selected left-grid processes, which
            // CanShowOrderProposals limits to Confirmations, and runs modally and maximised. After
            // it closes, only the connected grid is rebuilt and the left list stays as it was.
            try
            {
                List<Process> selectedProcesses = this.DataGridProcesses.SelectedItems.Cast<Process>().ToList();

                Handler.OrderProcessHandler orderProcessHandler = new Handler.OrderProcessHandler(_dataCollection, selectedProcesses, TabManager.GetInstantiatedTabManager()); 
                orderProcessHandler.Owner = _owner;
                orderProcessHandler.WindowState = WindowState.Maximized;
                orderProcessHandler.ShowDialog();
                this.DataGridProcesses_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Starts the supplier selection for the selected process.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandStartSupplierSelectionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Nothing happens without a selection. Otherwise the window is filled from the
            // selected process, shown modally, and followed by a full reload of the left grid.
            try
            {
                if (this.DataGridProcesses.SelectedItem != null)
                {
                    var win = new SupplierSelectionHandler(_dataCollection, TabManager.GetInstantiatedTabManager());
                    win.AugmentForm((Process)this.DataGridProcesses.SelectedItem);
                    win.Owner = _owner;
                    win.ShowDialog();
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Starts the order optimization for the selected process.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandStartOrderOptimizationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes the left-grid selection to an OrderModificationHandler, shows it modally and
            // reloads the left grid after it closes.
            try
            {
                Process selectedProcess = this.DataGridProcesses.SelectedItem as Process;
                OrderModificationHandler modificationHandler = new OrderModificationHandler(_dataCollection, TabManager.GetInstantiatedTabManager());
                modificationHandler.AugmentForm(selectedProcess);
                modificationHandler.Owner = _owner;
                modificationHandler.ShowDialog();
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selected connected process for editing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash is shown while the editing window is constructed and stopped before Show,
            // since Show is non-modal and returns at once. The finally block stops it again, so an
            // exception during construction does not leave it open. No reload follows, because the
            // window stays open alongside this tab.
            try
            {
                Process selectedProcess = this.DataGridConnectedProcesses.SelectedItem as Process;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);

                Handler.OrderPlanningProcessHandler handler = new Handler.OrderPlanningProcessHandler(_dataCollection, selectedProcess);
                handler.Owner = _owner;

                SplashScreenFactory.StopSplashScreen();
                handler.Show();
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

        /// <summary>
        /// Opens the planning of the selected process read-only.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandEditProcessPlanningExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens a PlanningProcessHandler for the left-grid process and switches it to
            // read-only before showing it non-modally. The splash handling matches
            // CommandEditProcessExecuted.
            try
            {
                Process selectedProcess = this.DataGridProcesses.SelectedItem as Process;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);

                Handler.PlanningProcessHandler handler = new Handler.PlanningProcessHandler(_dataCollection, selectedProcess, true);
                handler.EnableReadOnlyForm(true);
                handler.Owner = _owner;

                SplashScreenFactory.StopSplashScreen();
                handler.Show();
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

        /// <summary>
        /// ExportPrintProcessExecuted event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void ExportPrintProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Index 1 selects printing in the shared export routine, while
            // PdfExportProcessExecuted passes 0 for a PDF file.
            this.ExportPdfPrintExecuted(1, true);
        }

        /// <summary>
        /// PdfExportProcessExecuted event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void PdfExportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExportPdfPrintExecuted(0, true);
        }

        /// <summary>
        /// ExportPdfPrintExecuted.
        /// </summary>
        /// <param name="pdfPrintSelectorSelectedIndex">The index of the pdf/print selection.</param>
        /// <param name="showOptions">Whether the export options are shown.</param>
        private void ExportPdfPrintExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            // PDF and print both check PrintButton.IsEnabled, which follows CanExportProcess
            // because the print command uses that can-execute handler. Only SelectedItem is
            // exported, passed as a list through ToList, and the fifth argument is false here; the
            // mail export passes true and uses the returned path.
            try
            {
                if (this.Ribbon.PrintButton.IsEnabled)
                {
                    if (this.DataGridConnectedProcesses.SelectedItem != null)
                    {
                        ProcessUserControl.ExportPdfPrint(_owner, _dataCollection, ((Process)this.DataGridConnectedProcesses.SelectedItem).ToList(), pdfPrintSelectorSelectedIndex, false, showOptions);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Kommandos the delete executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandDeleteProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // After the confirmation dialogue, each selected connected process is removed in a
            // fixed order. Then the remaining processes of each affected root are reloaded and
            // their progress is recomputed, and finally the dashboard tab and the left grid are
            // refreshed. The DeleteButton check repeats the can-execute result for callers such as
            // the Delete key gesture.
            try
            {
                if (this.Ribbon.DeleteButton.IsEnabled)
                {
                    if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
                    {
                        if (IxriNo.Visuals.Controller.PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Process.DisplayName) == MessageBoxResult.OK)
                        {
                            // Root hash codes are collected for the second pass, and the process
                            // hash codes go to AppendProcesses. A root shared by several selected
                            // processes is added once per process, so the second pass repeats its
                            // work for each of them.
                            List<string> rootProcessHashcodeList = new List<string>();
                            List<string> processesToRerenderGanttList = new List<string>();

                            foreach (Process process in this.DataGridConnectedProcesses.SelectedItems)
                            {
                                rootProcessHashcodeList.Add(process.RootProcessHashcode);
                                processesToRerenderGanttList.Add(process.Hashcode);

                                // The history entry is written first, while the process still
                                // holds its full data and before it is flagged as deleted.
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Process, process);

                                // all articles must be deleted
                                process.Load(false, true);
                                // Loading and augmenting the process gives the steps below access
                                // to its articles and related data.
                                process.AugmentAll(_dataCollection);

                                // Only Orders have their temporary articles removed; other
                                // variations skip this step.
                                if (process.ProcessVariation == ProcessVariation.Order)
                                {
                                    ProcessController.DeleteTemporaryArticlesForProcess(_dataCollection, process);
                                }

                                // Delivery status helpers are cleaned up before the process is
                                // stored as deleted. Article helpers are stored right away, while
                                // serial helpers are queued on _dataCollection.Storables.
                                this.RemoveArticleDeliveryStatusHelperForProcess(process);
                                this.RemoveSerialDeliveryStatusHelperForProcess(process);
                                // The process leaves the in-memory list before it is stored with
                                // IsDeleted set, so the search by root below looks only at
                                // processes still present.
                                _dataCollection.Processes.Remove(process);

                                process.IsDeleted = true;
                                StoringProcessor.HandleStorable(process);

                                // Calendar entries of the process are removed last, after it has
                                // been stored as deleted.
                                ProcessUIController.DeleteProcessFromCalendars(_owner, _dataCollection, process);
                            }

                            foreach (string rootProcessHashcode in rootProcessHashcodeList)
                            {
                                // Null roots are skipped. For each root, the hash code is placed
                                // in a quoted SQL literal with backslashes doubled and then single
                                // quotes doubled; for example a'b becomes a''b and a\b becomes
                                // a\\b.
                                if (rootProcessHashcode != null)
                                {
                                    string escapedRootProcessHashcode = rootProcessHashcode.Replace("\\", "\\\\").Replace("'", "''");
                                    // AppendProcesses loads the undeleted processes that share
                                    // this root, with the collected process hash codes passed
                                    // alongside.
                                    _dataCollection.AppendProcesses(" `RootProcessHashcode`='" + escapedRootProcessHashcode + "' AND `Deleted`='0'", processesToRerenderGanttList);

                                    // The empty-string test is stricter than the null check above,
                                    // so the filter with this single root in its root list runs
                                    // only for a non-empty root.
                                    if (!String.IsNullOrEmpty(rootProcessHashcode))
                                    {
                                        int count;
                                        ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string>() { rootProcessHashcode }, null, null, null, out count);
                                    }

                                    // The first remaining process with this root, or null if none
                                    // is found, is handed to ResetProcessProgressPrecalculated.
                                    Process firstProcess = _dataCollection.Processes.FirstOrDefault(pr => pr.RootProcessHashcode == rootProcessHashcode);
                                    StoringProcessor.ResetProcessProgressPrecalculated(_dataCollection, firstProcess);
                                }
                            }

                            // The dashboard tab is refreshed through the TabManager instance, and
                            // then this tab reloads.
                            TabManager.Instance(owner: _owner, threadUtilities: _threadUtilities, dataCollection: _dataCollection).RefreshDataGrid(TabManagerTabs.Dashboard);
                            this.ReRenderDataGrid();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Each helper with a delivered quantity above zero gives that quantity back to the
        /// matching storage place of its article summary. Example: 5 delivered to a place holding
        /// 10 leaves it at 15, and both the place and the summary are marked changed before the
        /// summary is stored. Helpers with nothing delivered, no summary or no matching place
        /// restore nothing. Every helper is then flagged deleted and stored.
        /// </summary>
        private void RemoveArticleDeliveryStatusHelperForProcess(Process process)
        {
            foreach (ArticleDeliveryStatusHelper currentHelper in ArticleDeliveryStatusHelper.LoadHelperForProcess(_dataCollection.Configuration, _dataCollection.Client, process.Hashcode))
            {
                if (currentHelper.DeliveredQuantity > 0)
                {
                    ArticleSummary summary = currentHelper.Summary;
                    if (summary != null)
                    {
                        WarehouseStoragePlaceArticle warehouseStoragePlaceArticle = summary.WarehouseStoragePlaces.FirstOrDefault(wspa => wspa.WarehouseStoragePlaceHashcode == currentHelper.WarehouseStoragePlaceHashcode);
                        if (warehouseStoragePlaceArticle != null && currentHelper.DeliveredQuantity > 0)
                        {
                            warehouseStoragePlaceArticle.Amount += currentHelper.DeliveredQuantity;
                            warehouseStoragePlaceArticle.HasChanged = true;
                            summary.HasChanged = true;

                            StoringProcessor.HandleStorable(summary);
                        }
                    }
                }

                currentHelper.IsDeleted = true;
                StoringProcessor.HandleStorable(currentHelper);
            }
        }

        /// <summary>
        /// Serial helpers are flagged deleted and queued on _dataCollection.Storables instead of
        /// being stored directly; whoever consumes that queue stores them later.
        /// </summary>
        private void RemoveSerialDeliveryStatusHelperForProcess(Process process)
        {
            foreach (SerialDeliveryStatusHelper currentHelper in SerialDeliveryStatusHelper.LoadHelperForProcess(_dataCollection.Configuration, _dataCollection.Client, process))
            {
                currentHelper.IsDeleted = true;
                _dataCollection.Storables.Enqueue(currentHelper);
            }
        }

        /// <summary>
        /// Archives the selected processes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandFinishProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // allArchived and the message are declared outside the try so the summary dialogue
            // after the finally block can read them. That dialogue appears after the splash has
            // stopped, and only if at least one process was refused.
            bool allArchived = true;
            string notAllArchivedMessage = string.Empty;

            try
            {
                if (this.Ribbon.ArchiveButton.IsEnabled)
                {
                    if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
                    {
                        if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                        {
                            List<Process> selectedProcesses = this.DataGridConnectedProcesses.SelectedItems.Cast<Process>().ToList();

                            // When the selection holds an Order or a Confirmation, the user is
                            // asked whether to include connected processes. On yes, every
                            // unarchived process with the same non-empty root hash code is added.
                            // Example: selecting Order O1 with root R adds the unarchived
                            // Confirmation and Offer with root R, while O1 stays in the list once.
                            if (selectedProcesses.Any(p => p.ProcessVariation == ProcessVariation.Order || p.ProcessVariation == ProcessVariation.Confirmation))
                            {
                                List<Process> finalProcessList = this.DataGridConnectedProcesses.SelectedItems.Cast<Process>().ToList();

                                if ((IxriNo.Visuals.Controller.PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveConnectedProcessesAppendix"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.Yes))
                                {
                                    foreach (Process process in selectedProcesses)
                                    {
                                        if (process.ProcessVariation == ProcessVariation.Order || process.ProcessVariation == ProcessVariation.Confirmation)
                                        {
                                            if (!String.IsNullOrEmpty(process.RootProcessHashcode))
                                            {
                                                int count;
                                                // The filter runs with only this root in its
                                                // root-hash-code list before
                                                // _dataCollection.Processes is searched below.
                                                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string>() { process.RootProcessHashcode }, null, null, null, out count);
                                            }

                                            foreach (Process processToAddForProcess in _dataCollection.Processes.Where(p => !p.IsArchived && !String.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList())
                                            {
                                                // The Count test compares hash codes, not object
                                                // references, so a process whose hash code is
                                                // already listed is not added a second time.
                                                if (finalProcessList.Count(ap => ap.Hashcode == processToAddForProcess.Hashcode) == 0)
                                                {
                                                    finalProcessList.Add(processToAddForProcess);
                                                }
                                            }
                                        }
                                    }
                                    // The selection is replaced by the expanded list only on yes.
                                    // On no, or when no Order or Confirmation is selected, the
                                    // original selection is archived.
                                    selectedProcesses.Clear();
                                    selectedProcesses.AddRange(finalProcessList);
                                }
                            }

                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);
                            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArchive"));

                            foreach (Process process in selectedProcesses)
                            {
                                bool forceArchive = false;

                                // The FORCE_ARCHIVE right is tested first. When the user has it,
                                // ArchiveOfProcessIsPossible is not called, forceArchive stays
                                // false, and the process is archived without the check. Otherwise
                                // the check decides, may set forceArchive, and appends reasons to
                                // notAllArchivedMessage through ref. A refused process is skipped
                                // and marks the run as incomplete.
                                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE") || ProcessController.ArchiveOfProcessIsPossible(_dataCollection, process, ref notAllArchivedMessage, out forceArchive))
                                {
                                    ProcessController.ArchiveProcess(_dataCollection, process, forceArchive);
                                }
                                else
                                {
                                    allArchived = false;
                                }
                            }

                            // The reload also happens when some processes were refused.
                            this.ReRenderDataGrid();
                        }
                    }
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

            if (allArchived == false)
            {
                IxriNo.Visuals.Controller.PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, notAllArchivedMessage, 
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotAllProcessesArchivedHeadline"));
            }
        }

        /// <summary>
        /// Kommandos the return from archive executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandUnfinishProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // After confirmation, each selected connected process that is archived is unarchived
            // and the others are skipped, then the left grid is reloaded. The splash stays up for
            // the whole loop and is stopped in finally.
            try
            {
                if (this.Ribbon.UnarchiveButton.IsEnabled)
                {
                    if (this.DataGridConnectedProcesses.SelectedItems != null && this.DataGridConnectedProcesses.SelectedItems.Count > 0)
                    {
                        if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchive"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);
                            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUnarchive"));

                            foreach (Process process in this.DataGridConnectedProcesses.SelectedItems)
                            {
                                if (process.IsArchived)
                                {
                                    ProcessController.UnarchiveProcess(_dataCollection, process);
                                }
                            }

                            this.ReRenderDataGrid();
                        }
                    }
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

        /// <summary>
        /// Handles the reset click of the Ribbon control.
        /// </summary>
        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the right reset click of the Ribbon control.
        /// </summary>
        private void Ribbon_ClickRightReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetRightFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resets the filter.
        /// </summary>
        private void ResetFilter()
        {
            // Clears the left-side search text, the dates, the upcoming-events box and the client
            // filter, leaves the hide-closed box as it is, and then reloads.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            this.Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked = false;
            this.Ribbon.DatePickerStartDate.SelectedDate = null;
            this.Ribbon.DatePickerEndDate.SelectedDate = null;
            this.Ribbon.MultiComboBoxProcessesClientFilter.SelectedItems = new List<Client>();

            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Resets the right filter.
        /// </summary>
        private void ResetRightFilter()
        {
            // Clears the right-side search text and the report, variation and client filters, then
            // calls ReRenderDataGrid, which reloads the left grid and clears the connected grid.
            this.Ribbon.TextBoxOrderSearchUserControl.TextBoxSearch.Text = string.Empty;
            this.Ribbon.ComboBoxFilterReports.SelectedItem = null;
            this.Ribbon.ComboBoxFilterVariation.SelectedItem = null;
            this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.SelectedItems = new List<Client>();

            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Handles the CheckBoxChanged event of the Ribbon_ control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Ribbon_CheckBoxChanged(object sender, EventArgs e)
        {
            // The splash covers the reload, and the clicked box's state is stored in
            // Configuration.HideArchivedProcesses before the grid is rebuilt.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                _dataCollection.Configuration.HideArchivedProcesses = ((CheckBox)sender).IsChecked.Value;
                this.ReRenderDataGrid();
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

        /// <summary>
        /// Handles the CheckBoxChanged event of the Ribbon_ control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Ribbon_CheckBoxChangedRight(object sender, EventArgs e)
        {
            // Only the connected grid is rebuilt, under a splash; the left grid and its selection
            // stay as they are.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingAnimation);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                this.DataGridProcesses_SelectionChanged(null, null);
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

        /// <summary>
        /// Handles the FilterChanged event of the Ribbon_ control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Ribbon_FilterChanged(object sender, EventArgs e)
        {
            // A client selection change in either multi-combo box reloads the left grid, which
            // also clears the connected grid.
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the SelectedDateChanged event of the DatePickerDate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DatePickerDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the TypeChanged event of the Ribbon_ control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Ribbon_FilterTypeChanged(object sender, EventArgs e)
        {
            // Reloads the left grid and logs any failure.
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reload the the data grid.
        /// </summary>
        private void ReRenderDataGrid()
        {
            // The empty-grid labels switch to NoDataFound here, so they show SearchForData only
            // until the first reload.
            this.NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelConnectedProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            // The selection is saved before ItemsSource is cleared, because clearing the source
            // also clears the selection.
            Process selectedProcess = this.DataGridProcesses.SelectedItem as Process;

            // The connected grid is emptied too, and only DataGridProcesses_SelectionChanged fills
            // it again.
            DataGridProcesses.ItemsSource = null;
            DataGridConnectedProcesses.ItemsSource = null;

            // A null SelectedItems passes null clients to the filter and stores null in
            // configuration.
            List<Client> selectedClients = this.Ribbon.MultiComboBoxProcessesClientFilter.SelectedItems != null ? this.Ribbon.MultiComboBoxProcessesClientFilter.SelectedItems.Cast<Client>().ToList() : null;
            int outTotalCount;
            // The left grid is always restricted to the SellingProcess type and the Confirmation
            // variation. The ribbon supplies the search text, hide-closed, upcoming-only, the
            // start and end dates searched with ProcessFilterDateSearchMode.All, and the selected
            // clients.
            List<Process> outProcesses = ProcessSqlFilter.Filter(_dataCollection, this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text, this.Ribbon.CheckBoxFilterHideClosed.IsChecked.Value,
                false, false, this.Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked.Value, null, null, new List<ProcessType>() { ProcessType.SellingProcess }, new List<ProcessVariation>() { ProcessVariation.Confirmation },
                null, this.Ribbon.DatePickerStartDate.SelectedDate, this.Ribbon.DatePickerEndDate.SelectedDate, ProcessFilterDateSearchMode.All,
                null, null, null, null, null, null, selectedClients, null, 0, null, null, null, null, null, null, null, null, out outTotalCount);

            DataGridProcesses.ItemsSource = outProcesses;
            // Items.Refresh makes the grid re-read the newly assigned list.
            DataGridProcesses.Items.Refresh();

            // The saved process is selected again, which takes effect when the new list contains
            // it.
            if (selectedProcess != null)
            {
                //select the original selected process again
                this.DataGridProcesses.SelectedItem = selectedProcess;
            }

            // The current filter choices are written back to configuration on every reload, so
            // FillVariationComboBox, FillFilterComboBox and FillClientFilterMultiComboBoxes
            // restore them for the next instance. Clients are stored as hash codes.
            _dataCollection.Configuration.OrderUserControlFilterVariationSelectedIndex = this.Ribbon.ComboBoxFilterVariation.SelectedIndex;
            _dataCollection.Configuration.OrderUserControlFilterReportsSelectedIndex = this.Ribbon.ComboBoxFilterReports.SelectedIndex;
            _dataCollection.Configuration.OrderUserControlFilterProcessesClientSelected = selectedClients != null ? selectedClients.Select(c => c.Hashcode).ToList() : null;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the DataGridProcesses control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Builds the connected grid from the left selection in a fixed chain: connected orders
            // with hide-closed taken from the right checkbox, duplicates removed, USEORDERTAB
            // authorisation, the optional not-exported filter, variation, report, client, and then
            // text search. With no left selection nothing changes.
            try
            {
                Process process = this.DataGridProcesses.SelectedItem as Process;

                if (process != null)
                {
                    List<Process> processes = ProcessController.GetAllConnectedOrders(_dataCollection, process, this.Ribbon.CheckBoxFilterHideClosedRight.IsChecked.Value);
                    DataGridConnectedProcesses.ItemsSource = null;

                    // Distinct relies on Process equality. The authorisation test drops processes
                    // the user may not use on the order tab.
                    processes = processes.Distinct().Where(p => ProcessController.AuthorisedForProcess(_dataCollection, p, "USEORDERTAB")).ToList();

                    if (this.Ribbon.CheckBoxFilterOnlyNotExported.IsChecked.Value)
                    {
                        processes = processes.Where(p => !p.IsExported).ToList();
                    }

                    // The null Item2 of the empty variation entry means no filter; otherwise only
                    // processes of the chosen variation are kept.
                    if (this.Ribbon.ComboBoxFilterVariation.SelectedItem != null && (this.Ribbon.ComboBoxFilterVariation.SelectedItem as Tuple<string, ProcessVariation>).Item2 != null)
                    {
                        processes = processes.Where(p => p.ProcessVariation == (this.Ribbon.ComboBoxFilterVariation.SelectedItem as Tuple<string, ProcessVariation>).Item2).ToList();
                    }

                    if (this.Ribbon.ComboBoxFilterReports.SelectedItem != null && (this.Ribbon.ComboBoxFilterReports.SelectedItem as Tuple<string, string>).Item2 == "ORDERS_WITHOUT_ORDER_CONFIRMATION")
                    {
                        // The report keeps Orders, compared by their Value string ORDER, that have
                        // no order confirmation hash code. Example: an Order with an empty
                        // OrderConfirmationHashcode stays, while one with a hash code is dropped.
                        processes = processes.Where(p => p.ProcessVariation.Value == "ORDER" && String.IsNullOrEmpty(p.OrderConfirmationHashcode)).ToList();
                    }

                    List<Client> selectedClients = this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.SelectedItems != null ? this.Ribbon.MultiComboBoxConnectedProcessesClientFilter.SelectedItems.Cast<Client>().ToList() : null;
                    // An empty client selection means no client filter; otherwise a process stays
                    // only if its Client equals one of the selected clients by ==.
                    if (selectedClients != null && selectedClients.Count > 0)
                    {
                        processes = processes.Where(p => selectedClients.Any(c => c == p.Client)).ToList();
                    }

                    // The right-side client choice is saved as hash codes here, not in
                    // ReRenderDataGrid.
                    _dataCollection.Configuration.OrderUserControlFilterConnectedProcessesClientSelected = selectedClients != null ? selectedClients.Select(c => c.Hashcode).ToList() : null;

                    // Text search runs last, through FilterProcessesByTextAction with the
                    // right-side search box's text, and its ResultSet replaces the list.
                    processes = ControllerActionExecuter.Execute<FilterProcessesByTextAction, Process>(processes, action =>
                    {
                        action.SearchText = this.Ribbon.TextBoxOrderSearchUserControl.TextBoxSearch.Text;
                    }).ResultSet.ToList();

                    // Grouping by Person.Name and then ProcessVariation produces the two levels
                    // that the DataGridProcessesGroupStyle added in Initialize displays.
                    ListCollectionView lcv = new ListCollectionView(processes);
                    lcv.GroupDescriptions.Add(new PropertyGroupDescription("Person.Name"));
                    lcv.GroupDescriptions.Add(new PropertyGroupDescription("ProcessVariation"));

                    DataGridConnectedProcesses.ItemsSource = lcv;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Reloads the left grid through ReRenderDataGrid and logs a failure instead of
            // throwing it to the caller.
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region EventHandlers

        /// <summary>
        /// Only a double click whose hit element lies inside a DataGridRow opens the order
        /// proposals, so clicks on headers or empty space do nothing. The command is raised on this
        /// control, where its binding lives.
        /// </summary>
        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement ele = e.MouseDevice.DirectlyOver;

                if (ele != null && ele is FrameworkElement)
                {
                    if (((FrameworkElement)ele).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
                    {
                        this.CommandShowOrderProposals.Execute(null, this);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same hit test as the left grid, but a double click on a row here raises the edit command
        /// for the connected process.
        /// </summary>
        private void DataGridConnectedProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement ele = e.MouseDevice.DirectlyOver;

                if (ele != null && ele is FrameworkElement)
                {
                    if (((FrameworkElement)ele).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
                    {
                        this.CommandEditProcess.Execute(null, this);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The archive and unarchive buttons are toggled by the archive state of SelectedItem, and
        /// Hidden keeps their layout space. With several rows selected only SelectedItem decides
        /// this, while the can-execute handlers still check the whole selection.
        /// </summary>
        private void DataGridConnectedProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Process process = (Process)this.DataGridConnectedProcesses.SelectedItem;

                if (process != null)
                {
                    this.Ribbon.UnarchiveButton.Visibility = (process.IsArchived) ? Visibility.Visible : Visibility.Hidden;
                    this.Ribbon.ArchiveButton.Visibility = (process.IsArchived == false) ? Visibility.Visible : Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion EventHandlers

        /// <summary>
        /// Mails the SelectedItem of the connected grid. Without an email address on its Person, a
        /// validation popup appears; otherwise the PDF is exported, attached and addressed through
        /// MAPI.
        /// </summary>
        private void CommandExportMail_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Process selectedProcess = this.DataGridConnectedProcesses.SelectedItem as Process;

                if (selectedProcess != null)
                {
                    string recipient = selectedProcess.Person.Email;

                    if (String.IsNullOrEmpty(recipient))
                    {
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"), false, 0, 0);
                    }
                    else if (!String.IsNullOrEmpty(recipient))
                    {
                        // This export call returns the path of the created PDF; a null or empty
                        // path leaves nothing to attach and is only logged.
                        string pdfPath = ProcessUserControl.ExportPdfPrint(_owner, _dataCollection, selectedProcess.ToList(), 0, true, true, false);

                        if (!String.IsNullOrEmpty(pdfPath))
                        {
                            MAPI mapi = new MAPI();
                            mapi.AddAttachment(pdfPath);
                            mapi.AddRecipientTo(recipient);

                            // The email text block is chosen by process type, variation, the email
                            // text type and the client.
                            var mailTexts = _dataCollection.GetTextBlock(selectedProcess.ProcessType, selectedProcess.ProcessVariation, ProcessTextBlockType.EmailText, selectedProcess.Client);

                            // The subject is the text block's subject resolved for this process
                            // when it has one, otherwise the process Identifier. The body is the
                            // text block's plain text, or empty when no text block exists. A
                            // non-zero MAPI result is logged as a notice and not shown to the
                            // user.
                            var result = mapi.SendMailPopup(mailTexts != null && !String.IsNullOrEmpty(mailTexts.Subject) ? ProcessController.GetSubjectFromTextBlock(_dataCollection, mailTexts, selectedProcess) : selectedProcess.Identifier,
                                mailTexts != null ? ProcessController.GetPlainTextFromTextBlock(_dataCollection, mailTexts, selectedProcess) : string.Empty);
                            if (result != 0)
                            {
                                new ExceptionLog($"Notice: MAPI result code is not 0. MAPI result: {result}. Process: {selectedProcess.Hashcode} | {selectedProcess.Identifier}.", _dataCollection.Configuration.LogPath);
                            }
                        }
                        else
                        {
                            new ExceptionLog($"Notice: Unable to send file via MAPI because the path is null oder empty. Process: {selectedProcess.Hashcode} | {selectedProcess.Identifier}.", _dataCollection.Configuration.LogPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
