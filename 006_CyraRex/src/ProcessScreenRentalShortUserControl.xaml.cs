/*
 * Shows open rental, installation, manufacturing and charter processes in a data grid, one slice
 * at a time, filtered by warehouse, production type and an article-type status combo box. The
 * constructor sets the translated legend texts and the grid columns, then waits through
 * InitialLoading until warehouses and production types are loaded before it fills the filter combo
 * boxes and starts a DispatcherTimer. On each tick the timer advances _processIndex through
 * TabManager and calls Filter. Filter writes the current selections back to the configuration,
 * narrows and sorts _dataCollection.Processes, and shows the slice for the index. A double-click
 * on a row opens that process for users with edit rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessScreenRentalShortUserControl.xaml
    /// </summary>
    public partial class ProcessScreenRentalShortUserControl : UserControl, ITabUserControl
    {
        #region Fields

        public string Identification { get; set; }
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Full filtered and sorted list from the last Filter run; the tick handler passes its
        /// Count to CalculateIndex, so each new index is worked out against the previous tick's
        /// list.
        /// </summary>
        private List<Process> _processes = new List<Process>();
        /// <summary>
        /// Both _processIndex and _isFirstRun persist between ticks; _isFirstRun is passed by ref
        /// so TabManager can change it.
        /// </summary>
        private int _processIndex;
        private bool _isFirstRun = true;
        /// <summary>
        /// Stays null until the loading callback creates the timer, which is why the Loaded and
        /// Unloaded handlers use the null-conditional operator.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        #endregion

        #region Constructor

        public ProcessScreenRentalShortUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            #region Fields

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            // Stops ticking while the control is off screen and resumes when it is shown again;
            // before the timer exists, both handlers do nothing.
            Loaded += (s, e) => _dispatcherTimer?.Start();
            Unloaded += (s, e) => _dispatcherTimer?.Stop();

            #endregion

            #region GUI

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            TextBlockBlue.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleBlue");
            TextBlockRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleRed");
            TextBlockYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleYellow");
            TextBlockOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleOrange");
            TextBlockWhite.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleWhite");
            TextBlockInfo.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleInfo");

            // Uses the shared helper of the full rental screen but preselects the saved selection
            // that belongs to this short view.
            ProcessScreenRentalUserControl.InitializeProcessContainsArticleTypeStatusComboBox(ComboBoxFilterProcessContainsArticleTypeStatus, _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterProcessContainsArticleTypeStatusSelected);

            // The callback runs once both warehouses and production types are loaded; its UI work
            // goes through Dispatcher.Invoke so it runs on this control's thread whichever thread
            // calls back.
            InitialLoading.CheckLoaded(null, () => InitialLoading.WarehouseLoaded && InitialLoading.ProductionTypesLoaded, () =>
            {
                Dispatcher.Invoke(() =>
                {
                    ComboBoxFilterWarehouse.ItemsSource = _dataCollection.Warehouse.OrderBy(w => w.Name).ToList();
                    // Saved selections are hashcodes; each is looked up, unknown ones (null) are
                    // dropped and duplicates removed; if nothing was saved, SelectedItems is set
                    // to null.
                    ComboBoxFilterWarehouse.SelectedItems = _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterWarehouses?.Select(wh => _dataCollection.Warehouse[wh]).Where(w => w != null).Distinct().ToList();

                    ComboBoxFilterProductionType.ItemsSource = _dataCollection.ProductionTypeCollection.OrderBy(w => w.Name).ToList();
                    ComboBoxFilterProductionType.SelectedItems = _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterProductionTypes?.Select(wh => _dataCollection.ProductionTypeCollection[wh]).Where(w => w != null).Distinct().ToList();

                    #region Projects

                    var dispatcherTimer = new DispatcherTimer();
                    _dispatcherTimer = dispatcherTimer;
                    dispatcherTimer.Tick += dispatcherTimer_Tick;
                    // Interval is whole seconds from the configuration, e.g. 30 gives a tick every
                    // 30 seconds; the timer is created here so no tick can filter before the combo
                    // boxes are filled.
                    dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenRentalTimerTickSeconds);
                    // Started directly because Loaded may already have fired before this callback
                    // ran.
                    dispatcherTimer.Start();

                    #endregion
                });
            });

            InitializeDataGrid();

            #endregion
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The index is advanced before Filter, so it is based on the list count from the
            // previous run.
            _processIndex = TabManager.CalculateIndex(_processIndex, _processes.Count, _dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref _isFirstRun);
            Filter();
        }

        #endregion

        #region Methods

        private void InitializeDataGrid()
        {
            try
            {
                DataGrid.Columns.Clear();
                // Any exception while rendering is ignored, which can leave the grid with no
                // columns.
                DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessScreenRentalColumns, true, 0);
            }
            catch { }
        }

        public void Filter()
        {
            if (_dataCollection != null)
            {
                // Selections are stored back as hashcodes on every call, so the saved
                // configuration follows the combo boxes as of the latest tick.
                var selectedWarehouses = ComboBoxFilterWarehouse.SelectedItems.OfType<Warehouse>().ToList();
                _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterWarehouses = selectedWarehouses.Select(w => w.Hashcode).ToList();
                var selectedProductionTypes = ComboBoxFilterProductionType.SelectedItems.OfType<ProductionType>().ToList();
                _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterProductionTypes = selectedProductionTypes.Select(w => w.Hashcode).ToList();

                // Called with the same four process types and two variations that the in-memory
                // query below checks again.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, true, false, false, null, null,
                    new List<ProcessType>() { ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess },
                    new List<ProcessVariation>() { ProcessVariation.Confirmation, ProcessVariation.Order },
                    null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out _, null);
                // Keeps processes that are not deleted or archived, have one of the four types,
                // variation CONFIRMATION or ORDER, and no status or a status other than FINISHED,
                // RETRIEVED, SENT and DIRECT_DELIVERY; an empty warehouse or production type
                // selection means no restriction; billing projects are excluded, and if the
                // project uses the release workflow the process must be released.
                var processes = _dataCollection.Processes.Where(p =>
                !p.IsDeleted && !p.IsArchived
                && (p.ProcessType == ProcessType.RentalProcess || p.ProcessType == ProcessType.InstallationProcess || p.ProcessType == ProcessType.ManufacturingProcess || p.ProcessType == ProcessType.CharterProcess)
                && (p.ProcessVariation.Value == "CONFIRMATION" || p.ProcessVariation.Value == "ORDER")
                && (p.ProcessStatus == null || (p.ProcessStatus != null && p.ProcessStatus.Value != "FINISHED" && p.ProcessStatus.Value != "RETRIEVED" && p.ProcessStatus.Value != "SENT" && p.ProcessStatus.Value != "DIRECT_DELIVERY"))
                && (selectedWarehouses.Count == 0 || selectedWarehouses.Contains(p.SourceWarehouse))
                && (selectedProductionTypes.Count == 0 || selectedProductionTypes.Contains(p.EventProductionType))
                && (p.Project == null || p.Project.ProjectType != ProjectType.Billing)
                && (p.Project == null || !p.Project.ActivateReleaseWorkflowForStorageMonitors || p.ReleasedForStorageMonitors)
                ).ToList();

                var selectedProcessContainsArticleTypeStatus = _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterProcessContainsArticleTypeStatusSelected;
                // Reads the combo box, returns the status to filter by and updates the selection
                // through ref; that selection is saved to the configuration only after filtering.
                var processContainsArticleTypeStatus = ProcessScreenRentalUserControl.SaveAndReturnSelectedProcessContainsArticleTypeStatus(ComboBoxFilterProcessContainsArticleTypeStatus, ref selectedProcessContainsArticleTypeStatus);
                processes = ProcessScreenRentalUserControl.FilterForProcessContainsArticleTypeStatus(processes, processContainsArticleTypeStatus);
                _dataCollection.Configuration.ProcessScreenRentalShortUserControlFilterProcessContainsArticleTypeStatusSelected = selectedProcessContainsArticleTypeStatus;

                processes = processes.Where(p => p.HighlightingIsShown).ToList();
                // Ascending priority first, then earlier first working day; e.g. priorities 2, 1,
                // 1 show the two priority-1 processes first, ordered by date.
                processes = processes.OrderBy(p => p.HighlightingPriority).ThenBy(p => p.FirstWorkingDay).ToList();
                _processes = processes;
                // Only the slice that starts at _processIndex and holds at most the configured
                // item count is bound to the grid.
                var processesToShow = TabManager.GetItemsToShow(_processes, _processIndex, _dataCollection.Configuration.ProcessScreenRentalItemsToShow).Cast<Process>().ToList();

                DataGrid.ItemsSource = processesToShow;
                DataGrid.Items.Refresh();
            }
        }

        #endregion

        #region Event Handlers

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var item = e.OriginalSource as FrameworkElement;
                // Double-clicks on the grid's scrollbar are ignored so scrolling does not open a
                // process.
                if (item?.FindAncestor<ScrollBar>() == null)
                {
                    var dataGrid = sender as DataGrid;
                    if (dataGrid != null)
                    {
                        var process = dataGrid.SelectedItem as Process;
                        // Either the general edit right on processes or an edit authorisation for
                        // this particular process is enough to open it.
                        if (process != null
                        && (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT")
                        || ProcessController.AuthorisedForProcess(_dataCollection, process, "EDIT")))
                        {
                            Handler.ProcessHandlerManager.Instance.OpenProcess(_owner, _dataCollection, process, false, false, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed open leaves the screen running.
                ex.Log();
            }
        }

        #endregion
    }
}
