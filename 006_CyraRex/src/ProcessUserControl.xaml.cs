/*
 * Builds the process overview tab: a WPF user control with a main process data grid, a ribbon of
 * search and filter controls, a sidebar, and two embedded grids for connected processes and linked
 * orders. The constructor wires these parts in a fixed order. It creates the XAML components
 * first, then registers a deferred hook that finishes the ribbon and the empty-grid label once the
 * required data sets have loaded. After that it runs the control's own initializers, copies ribbon
 * state from the configuration and sets up the main grid. The identification string selects which
 * column configuration each embedded grid receives, so one class serves the primary, secondary and
 * tertiary overview tabs. Selection changes in both embedded grids and the ribbon's key, click and
 * value events are routed to handlers of this control, and the static Instance property is set
 * only as the last step of construction.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Ribbon;
using IxriNo.Visuals.Sidebar;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Set once from the constructor argument and compared below against TabManagerTabs values
        /// to pick column sets. The setter is public, but changing the value later does not rerun
        /// that choice.
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// Reference to a Singleton of this class
        /// </summary>
        public static ProcessUserControl Instance { get; private set; }

        /// <summary>
        /// Raised only from the GroupProcesses setter in the code shown, with the property name
        /// passed as a literal string.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Properties
        public bool GroupProcesses
        {
            get { return false; }
            // Writes the grouping choice to the shared configuration, then notifies bindings,
            // rebuilds the group style and sorts by the ProjectPrecalculated column ascending. The
            // grid is re-rendered last, so it reflects both the new style and the new sort.
            set
            {
                _dataCollection.Configuration.GroupProcessesByProject = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("GroupProcesses"));
                InitializeGroupStyle();
                DataGridFactory.SortDataGrid(DataGridProcesses, "ProjectPrecalculated", ListSortDirection.Ascending);
                ReRenderDataGrid();
            }
        }

        // Variables
        private Window _owner;
        /// <summary>
        /// Shared data and configuration object passed in by the caller. The constructor reads
        /// filter flags and column sets from its Configuration.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private bool _lockFilter;
        /// <summary>
        /// Starts ascending, the same direction the GroupProcesses setter uses when it sorts by
        /// project.
        /// </summary>
        private ListSortDirection _projectSortDirection = ListSortDirection.Ascending;
        private Border _currentContent;
        private ExpanderButton _currentExpanderButton;
        private bool _expanderIsBusy;
        private ProcessContextMenu _contextMenu;

        private bool IsRestrictedSelectedOutstandingDemands;
        private bool IsRestrictedSelectedPaid;
        private bool IsRestrictedNotInvoicedNet;
        private object _selectedMainGridProcess;
        private object _rootProcessForConnectedProcesses;

        /// <summary>
        /// A constant whose value is the same text as its name, so it can be used as a string key.
        /// </summary>
        private const string OPEN_PROCESS_COLLSION = "OPEN_PROCESS_COLLSION";
        private object _selectedItem;
        /// <summary>
        /// Declared as a non-generic IList but filled in the constructor with a
        /// List&lt;Process&gt;. Adding an item that is not a Process through this IList therefore
        /// throws an ArgumentException.
        /// </summary>
        private IList _selectedItems;
        private bool _skipSelectionChanged;

        #region Commands

        /// <summary>
        /// Each command is an instance field, so every ProcessUserControl that is created owns
        /// separate RoutedCommand objects. A CommandBinding matches a RoutedCommand by reference,
        /// so bindings made for one control do not respond to another control's commands.
        /// </summary>
        public RoutedCommand CommandNewQuickRentalInvoice = new RoutedCommand();
        public RoutedCommand CommandNewQuickSellingInvoice = new RoutedCommand();
        public RoutedCommand CommandNewQuickServiceInvoice = new RoutedCommand();
        public RoutedCommand CommandNewQuickRentIncomingInvoice = new RoutedCommand();
        public RoutedCommand CommandNewQuickPurchaseIncomingInvoice = new RoutedCommand();
        public RoutedCommand CommandNewQuickServiceIncomingInvoice = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandConnectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcessAlternateHandler = new RoutedCommand();
        public RoutedCommand CommandEditProcessPositions = new RoutedCommand();
        public RoutedCommand CommandSlipRuntime = new RoutedCommand();
        public RoutedCommand CommandDeleteProcess = new RoutedCommand();
        public RoutedCommand CommandCopyProcess = new RoutedCommand();
        public RoutedCommand CommandShowEmployment = new RoutedCommand();
        public RoutedCommand CommandShowCrewEmployment = new RoutedCommand();
        public RoutedCommand CommandFinishProcess = new RoutedCommand();
        public RoutedCommand CommandUnfinishProcess = new RoutedCommand();
        public RoutedCommand CommandProcessAuthorizeForEditing = new RoutedCommand();
        public RoutedCommand CommandCancelProcess = new RoutedCommand();
        public RoutedCommand CommandPaymentProcess = new RoutedCommand();
        public RoutedCommand CommandOutgoingPaymentProcess = new RoutedCommand();
        public RoutedCommand CommandPaymentProcessRibbon = new RoutedCommand();
        public RoutedCommand CommandExchangeRateProcess = new RoutedCommand();
        public RoutedCommand CommandSyncPricesProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfGroupedByTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfNonGroupedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailGroupedByTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailNonGroupedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiGroupedByTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiNonGroupedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfDeviceChecks = new RoutedCommand();
        public RoutedCommand CommandExportPrintProcess = new RoutedCommand();
        public RoutedCommand CommandExportPrintProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPrintProcessShort = new RoutedCommand();
        public RoutedCommand CommandExportPrintPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedByTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintNonGroupedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintNonGroupedPackingListShort = new RoutedCommand();
        public RoutedCommand CommandExportPrintPackingListShort = new RoutedCommand();
        public RoutedCommand CommandExportPrintRapport = new RoutedCommand();
        public RoutedCommand CommandExportPrintRapportShort = new RoutedCommand();
        public RoutedCommand CommandExportPrintDeviceChecks = new RoutedCommand();
        public RoutedCommand CommandExportOutgoingInvoiceBookPdf = new RoutedCommand();
        public RoutedCommand CommandExportOutgoingInvoiceBookPerBranchPdf = new RoutedCommand();
        public RoutedCommand CommandExportOpenEquipmentPdf = new RoutedCommand();
        public RoutedCommand CommandExportCsvProcess = new RoutedCommand();
        public RoutedCommand CommandExportExcelProcess = new RoutedCommand();
        public RoutedCommand CommandOpenCaseConfigurator = new RoutedCommand();
        public RoutedCommand CommandImportRealizzerFile = new RoutedCommand();
        public RoutedCommand CommandImportPythaFile = new RoutedCommand();
        public RoutedCommand CommandImportEasyRaumFile = new RoutedCommand();
        public RoutedCommand CommandImportLiNearFile = new RoutedCommand();
        public RoutedCommand CommandImportSketchUpFile = new RoutedCommand();
        public RoutedCommand CommandCallTel1 = new RoutedCommand();
        public RoutedCommand CommandCallTel2 = new RoutedCommand();
        public RoutedCommand CommandCallMobile = new RoutedCommand();
        public RoutedCommand CommandWriteEmail = new RoutedCommand();
        public RoutedCommand CommandShowProcessStatus = new RoutedCommand();
        public RoutedCommand CommandEditInstances = new RoutedCommand();
        public RoutedCommand CommandEditRentalInstances = new RoutedCommand();
        public RoutedCommand CommandEditCrewInstances = new RoutedCommand();
        public RoutedCommand CommandEditTransportInstances = new RoutedCommand();
        public RoutedCommand CommandCheckAllProcesses = new RoutedCommand();
        public RoutedCommand CommandExpandAllGroups = new RoutedCommand();
        public RoutedCommand CommandCollapseAllGroups = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandTransferProcessArticles = new RoutedCommand();
        public RoutedCommand CommandUpdateStatus = new RoutedCommand();
        public RoutedCommand CommandCopyProcessIdentifier = new RoutedCommand();
        public RoutedCommand CommandShowOrderProposals = new RoutedCommand();
        public RoutedCommand CommandCreateWarrantyServiceForSupplier = new RoutedCommand();
        public RoutedCommand CommandSelectProcessInMainGrid = new RoutedCommand();
        public RoutedCommand CommandEditProcessInMainGrid = new RoutedCommand();
        public RoutedCommand CommandShowHideHighlighting = new RoutedCommand();
        public RoutedCommand CommandSelectProcessInChildrenGrid = new RoutedCommand();
        public RoutedCommand CommandEditProcessInChildrenGrid = new RoutedCommand();
        public RoutedCommand CommandShowUnplannedPositionsForTransport = new RoutedCommand();
        public RoutedCommand CommandCashDiscountCalculator = new RoutedCommand();
        public RoutedCommand CommandSetReleasedForFAExport = new RoutedCommand();
        public RoutedCommand CommandCollectivePaymentProcess = new RoutedCommand();
        public RoutedCommand CommandShowEmploymentForProcess = new RoutedCommand();
        public RoutedCommand CommandExportOpenPaymentPdf = new RoutedCommand();
        public RoutedCommand CommandExportOpenPaymentCSV = new RoutedCommand();
        public RoutedCommand CommandExportOpenPaymentXLSX = new RoutedCommand();
        public RoutedCommand ExportTechnicianDeploymentReportsXLSX = new RoutedCommand();
        public RoutedCommand ExportTechnicianArticleDeploymentReportsXLSX = new RoutedCommand();
        public RoutedCommand ExportTimeTrackingsPdf = new RoutedCommand();
        public RoutedCommand ExportUploadedDocument = new RoutedCommand();
        public RoutedCommand CommandDunningBlock = new RoutedCommand();
        public RoutedCommand CommandEditCancellationDetails = new RoutedCommand();
        public RoutedCommand CommandResetFlagDATEV2 = new RoutedCommand();
        public RoutedCommand CommandCreateProcessReminder = new RoutedCommand();

        #endregion

        // Fields
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();
        /// <summary>
        /// A public, mutable list that starts empty, so code outside the control can add or read
        /// context menus directly.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="threadUtilities"></param>
        /// <param name="identification"></param>
        public ProcessUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run first, because it creates the named XAML elements, such as
            // NoDataLabelProcesses, Ribbon and the two embedded grids, that every following line
            // uses.
            InitializeComponent();

            // Kept hidden until loading finishes, so the no-data label does not appear over the
            // spinner while the grid is empty only because data has not arrived yet.
            this.NoDataLabelProcesses.Visibility = Visibility.Collapsed;
            // Reads from the parameter, because the _dataCollection field is assigned only a
            // couple of lines further down.
            this.InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForBillings");

            _dataCollection = dataCollection;
            _owner = owner;
            _threadUtilities = threadUtilities;
            _selectedItems = new List<Process>();
            Identification = identification;
            // Registers a readiness check with InitialLoading. The first lambda returns true only
            // when clients, billings, summaries, production types and warehouse have all loaded,
            // and the second lambda runs the deferred setup. Whether that setup runs at once or
            // later is decided by InitialLoading; the constructor continues with the steps below
            // in either case.
            InitialLoading.CheckLoaded(this,
                () => InitialLoading.ClientsLoaded && InitialLoading.BillingsLoaded && InitialLoading.SummariesLoaded &&
                      InitialLoading.ProductionTypesLoaded && InitialLoading.WarehouseLoaded,
                () =>
                {
                    // Dispatcher.Invoke runs the block synchronously on the thread that owns this
                    // control. Ribbon and binding changes may only be made on that thread,
                    // whichever thread triggers the callback.
                    Dispatcher.Invoke(() =>
                    {
                        InitializeRibbon();
                        InitialLoadingSpinner.Visibility = Visibility.Collapsed;

                        // Binds the label's Visibility to DataGridProcesses.Items.IsEmpty by
                        // element name. An empty grid gives true, which the converter maps to
                        // Visible; a grid with any items gives false, which maps to Collapsed.
                        Binding binding = new Binding("Items.IsEmpty");
                        binding.ElementName = "DataGridProcesses";
                        binding.Converter = new BooleanToVisibilityConverter();
                        // If the binding path cannot be resolved, the label is shown instead of
                        // staying hidden.
                        binding.FallbackValue = Visibility.Visible;
                        NoDataLabelProcesses.SetBinding(VisibilityProperty, binding);
                    });
                }
            );

            // These setup steps run in sequence before the ribbon checkboxes are read back from
            // the configuration and before the main grid is initialized.
            Initialize();
            InitializeExpanderButtons();
            TranslateControls();
            EnableRestrictionChecks();
            InitializeSidebar();

            // Checkbox states are copied from the configuration before the Click handlers are
            // attached further down. Setting IsChecked in code does not raise Click, so this
            // start-up sync does not call Ribbon_CheckBoxChanged. CheckBoxFilterOnlyComingEvents
            // is not set here and keeps its XAML state.
            Ribbon.CheckBoxFilterHideClosed.IsChecked = _dataCollection.Configuration.HideArchivedProcesses;
            Ribbon.CheckBoxFilterHideCancelled.IsChecked = _dataCollection.Configuration.HideCancelledProcesses;
            Ribbon.CheckBoxFilterHideExported.IsChecked = _dataCollection.Configuration.HideExportedProcesses;
            Ribbon.CheckBoxAutoSearch.IsChecked = _dataCollection.Configuration.AutoSearchProcesses;

            // Sets up the main grid only after the ribbon filter states are in place.
            InitializeDatagridProcesses();

            // ProcessChildren aka ConnectedProcessesUserControl
            if (Identification == TabManagerTabs.Process)
            {
                // The column set for the connected-processes grid depends on the tab:
                // ProcessColumnsConnected for the main process tab, and the Secondary or Tertiary
                // variant for the other two overviews. If the identification matches none of the
                // three, Initialize is not called, yet the lines after this block still hide its
                // areas and attach the handler.
                ConnectedProcessesUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.ProcessColumnsConnected);
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview)
            {
                ConnectedProcessesUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.SecondaryProcessColumnsConnected);
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
            {
                ConnectedProcessesUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.TertiaryProcessColumnsConnected);
            }


            // Hides these four areas of the embedded connected-processes control, whichever branch
            // ran above.
            ConnectedProcessesUserControl.GridProcessTypes.Visibility = Visibility.Collapsed;
            ConnectedProcessesUserControl.GridProcessVariations.Visibility = Visibility.Collapsed;
            ConnectedProcessesUserControl.GridHideArchivedProcesses.Visibility = Visibility.Collapsed;
            ConnectedProcessesUserControl.GridExportButtons.Visibility = Visibility.Collapsed;
            // Selection in the embedded connected-processes grid is reported to this control
            // through DataGridProcessChildren_SelectionChanged.
            ConnectedProcessesUserControl.DataGridProcesses.SelectionChanged +=
                DataGridProcessChildren_SelectionChanged;

            // ProcessLinked/ConnectedOrder aka ConnectedProcessesTabUserControl
            if (Identification == TabManagerTabs.Process)
            {
                // The same three-way choice as above, but using the Orders column sets for the
                // linked-order grid.
                ConnectedProcessesTabUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.ProcessColumnsOrders);
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview)
            {
                ConnectedProcessesTabUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.SecondaryProcessColumnsOrders);
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
            {
                ConnectedProcessesTabUserControl.Initialize(owner, _dataCollection,
                    TabManager.GetInstantiatedTabManager(), identification, true,
                    dataCollection.Configuration.TertiaryProcessColumnsOrders);
            }

            // Only the archive filter and export areas are hidden here, so this grid's process
            // type and variation areas keep their XAML visibility.
            ConnectedProcessesTabUserControl.GridHideArchivedProcesses.Visibility = Visibility.Collapsed;
            ConnectedProcessesTabUserControl.GridExportButtons.Visibility = Visibility.Collapsed;
            // Linked-order selection goes to its own handler,
            // DataGridProcessLinked_SelectionChanged, separate from the connected-processes
            // handler, so the two grids are handled apart.
            ConnectedProcessesTabUserControl.DataGridProcesses.SelectionChanged +=
                DataGridProcessLinked_SelectionChanged;

            // ProcessRibbon
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            // The main search box, the project search box and the customer name box share one
            // KeyDown handler, so all three fields get the same key handling.
            Ribbon.AdditionalFilter.TextBoxSearchForProjectUserControl.KeyDown += TextBoxSearch_KeyDown;
            Ribbon.AdditionalFilter.TextBoxCustomerName.KeyDown += TextBoxSearch_KeyDown;

            // All five ribbon checkboxes, including auto search, report to the single
            // Ribbon_CheckBoxChanged handler.
            Ribbon.CheckBoxFilterHideClosed.Click += Ribbon_CheckBoxChanged;
            Ribbon.CheckBoxFilterHideExported.Click += Ribbon_CheckBoxChanged;
            Ribbon.CheckBoxFilterHideCancelled.Click += Ribbon_CheckBoxChanged;
            Ribbon.CheckBoxFilterOnlyComingEvents.Click += Ribbon_CheckBoxChanged;
            Ribbon.CheckBoxAutoSearch.Click += Ribbon_CheckBoxChanged;
            // This is a plain assignment rather than +=, so it replaces any handler the reset
            // button already held instead of adding another one.
            Ribbon.ResetButton.Click = Ribbon_ClickReset;
            // The probability filter's ValueChanged is attached with +=, like the other ribbon
            // events.
            Ribbon.AdditionalFilter.ProcessProbability.ValueChanged += ProcessProbability_ValueChanged;

            // Runs after all grids and ribbon events are wired, just before Instance is set.
            HandleCommandBindings();

            // Set last, so this constructor never exposes a partly built control through Instance.
            // Each newly constructed control replaces the previous reference, so Instance always
            // points to the most recent one.
            Instance = this;
        }
    }
}
