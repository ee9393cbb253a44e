/*
 * Shows a rental process dashboard with five grids: processes going out today, going out the next
 * day, coming in today, coming in the next day, and coming in late. The constructor translates
 * labels, restores saved filter selections and builds the grid columns. Once warehouses and
 * production types are loaded, it starts a timer. Each tick advances the paging index of every
 * grid and calls Filter. Filter saves the current combo box selections back into the shared
 * configuration, narrows the process collection, sorts it into the five buckets and binds one page
 * of each bucket to its grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using MultiSelectComboBox = IxriNo.Visuals.Resources.MultiSelectComboBox;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Threading;

namespace CyraRex
{
    public partial class ProcessScreenRentalUserControl : UserControl, ITabUserControl
    {
        /// <summary>
        /// Window passed to the process editor as its owner when a row is double clicked.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Paging position within _processesOutToday. The timer advances it and Filter passes it to
        /// TabManager.GetItemsToShow to pick the visible page. The four index and list pairs below
        /// work the same way for their own grids.
        /// </summary>
        private int _processOutTodayIndex;
        /// <summary>
        /// The whole bucket of matching processes, rebuilt on every Filter call. Its Count drives
        /// the index calculation on the next tick.
        /// </summary>
        private List<Process> _processesOutToday = new List<Process>();
        private int _processOutNextBusinessDayIndex;
        private List<Process> _processesOutNextBusinessDay = new List<Process>();
        private int _processInTodayIndex;
        private List<Process> _processesInToday = new List<Process>();
        private int _processInNextBusinessDayIndex;
        private List<Process> _processesInNextBusinessDay = new List<Process>();
        private int _processInLateIndex;
        private List<Process> _processesInLate = new List<Process>();
        /// <summary>
        /// Passed by ref to every TabManager.CalculateIndex call in a tick, so a change made by the
        /// first call is seen by the four calls after it.
        /// </summary>
        private bool _isFirstRun = true;
        /// <summary>
        /// Stays null until the loading callback in the constructor creates it. The Loaded and
        /// Unloaded handlers therefore use null-conditional calls.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Stored only, to satisfy ITabUserControl; nothing in this class reads it.
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessScreenRentalUserControl"/> class.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="threadUtilities"></param>
        /// <param name="identification">Not used in this class but mandatory to be consistent with other classes implementing the ITabUserControl</param>
        public ProcessScreenRentalUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;
            // Restarting on Loaded and stopping on Unloaded means the rotation pauses while the
            // control is out of the visual tree. If the timer does not exist yet, both handlers do
            // nothing.
            this.Loaded += (s, e) => this._dispatcherTimer?.Start();
            this.Unloaded += (s, e) => this._dispatcherTimer?.Stop();

            // Labels are set before any data arrives, so headlines and "no data" texts show even
            // while the grids are empty.
            this.TranslateControls();
            InitializeProcessContainsArticleTypeStatusComboBox(this.ComboBoxFilterProcessContainsArticleTypeStatus, this._dataCollection.Configuration.ProcessScreenRentalUserControlFilterProcessContainsArticleTypeStatusSelected);


            // Waits until warehouses and production types are loaded, then runs the second
            // delegate. The warehouse and production type combo boxes depend on those collections,
            // so they are filled only at that point.
            InitialLoading.CheckLoaded(null, () =>
            {
                return InitialLoading.WarehouseLoaded && InitialLoading.ProductionTypesLoaded;
            },
            () =>
            {
                // Dispatcher.Invoke marshals the work onto the UI thread, because the combo boxes
                // and the DispatcherTimer must be touched there.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ComboBoxFilterWarehouse.ItemsSource = dataCollection.Warehouse.OrderBy(w => w.Name).ToList();
                    // Saved selections are stored as hashcodes and looked up through the
                    // collection indexer. Entries that resolve to null, for example a warehouse
                    // that no longer exists, are dropped, and duplicates are removed. A null saved
                    // list leaves SelectedItems null.
                    this.ComboBoxFilterWarehouse.SelectedItems = _dataCollection.Configuration.ProcessScreenRentalUserControlFilterWarehouses?.Select(wh => dataCollection.Warehouse[wh]).Where(w => w != null).Distinct().ToList();

                    this.ComboBoxFilterProductionType.ItemsSource = dataCollection.ProductionTypeCollection.OrderBy(w => w.Name).ToList();
                    this.ComboBoxFilterProductionType.SelectedItems = _dataCollection.Configuration.ProcessScreenRentalUserControlFilterProductionTypes?.Select(wh => dataCollection.ProductionTypeCollection[wh]).Where(w => w != null).Distinct().ToList();

                    var dispatcherTimer = new DispatcherTimer();
                    this._dispatcherTimer = dispatcherTimer;
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    // TimeSpan(0, 0, n) means n seconds, so a configured value of 30 gives one
                    // tick every 30 seconds.
                    dispatcherTimer.Interval = new TimeSpan(0, 0, this._dataCollection.Configuration.ProcessScreenRentalTimerTickSeconds);
                    // Started here as well as on Loaded, because Loaded may already have fired
                    // while the timer was still null.
                    dispatcherTimer.Start();
                }));
            });

            // Runs synchronously in the constructor, so columns exist before the loading callback
            // or the first timer tick.
            this.InitializeDataGrid();
        }

        /// <summary>
        /// Timer connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Every grid moves its own index based on its own bucket size and the shared page
            // size. Filter runs afterwards so the new indexes are applied to freshly rebuilt
            // buckets. On the first tick the buckets are still the empty lists from the field
            // initialisers.
            this._processOutTodayIndex = TabManager.CalculateIndex(this._processOutTodayIndex, this._processesOutToday.Count, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref this._isFirstRun);
            this._processOutNextBusinessDayIndex = TabManager.CalculateIndex(this._processOutNextBusinessDayIndex, this._processesOutNextBusinessDay.Count, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref this._isFirstRun);
            this._processInTodayIndex = TabManager.CalculateIndex(this._processInTodayIndex, this._processesInToday.Count, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref this._isFirstRun);
            this._processInNextBusinessDayIndex = TabManager.CalculateIndex(this._processInNextBusinessDayIndex, this._processesInNextBusinessDay.Count, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref this._isFirstRun);
            this._processInLateIndex = TabManager.CalculateIndex(this._processInLateIndex, this._processesInLate.Count, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow, ref this._isFirstRun);

            this.Filter();
        }

        private void TranslateControls()
        {
            this.HeadlineOutToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOutToday");
            
            // The headline keys follow the same setting Filter uses to choose between the next
            // business day and the next calendar day, so the labels match the dates shown.
            if (_dataCollection.Configuration.ProcessScreensDisplayNextWorkingDay)
            {
                this.HeadlineOutNextDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOutNextBusinessDay");
                this.HeadlineInNextBusinessDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInNextBusinessDay");
            }
            else
            {
                this.HeadlineOutNextDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOutNextDay");
                this.HeadlineInNextBusinessDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInNextDay");
            }
            
            
            this.HeadlineInToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInToday");
            this.HeadlineInLate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInLate");
            // All five grids share one "no data" text.
            this.NoDataLabelOutToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelOutNextDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelInToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelInNextBusinessDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelInLate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            
            // Legend texts for the colour scale used to highlight rows.
            this.TextBlockBlue.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleBlue");
            this.TextBlockRed.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleRed");
            this.TextBlockYellow.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleYellow");
            this.TextBlockOrange.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleOrange");
            this.TextBlockWhite.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleWhite");
            this.TextBlockInfo.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleInfo");
        }

        private void InitializeDataGrid()
        {
            try
            {
                // Columns are cleared before rendering so that calling this again does not add a
                // second set.
                this.DataGridOutToday.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridOutToday, this._dataCollection.Configuration.ProcessScreenRentalOutTodayColumns);

                this.DataGridOutNextDay.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridOutNextDay, this._dataCollection.Configuration.ProcessScreenRentalOutTomorrowColumns);

                this.DataGridInToday.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridInToday, this._dataCollection.Configuration.ProcessScreenRentalInTodayColumns);

                this.DataGridInNextBusinessDay.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridInNextBusinessDay, this._dataCollection.Configuration.ProcessScreenRentalInTomorrowColumns);

                this.DataGridInLate.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridInLate, this._dataCollection.Configuration.ProcessScreenRentalInLateColumns);
            }
            catch { }
        }

        /// <summary>
        /// Filtering
        /// </summary>
        public void Filter()
        {
            // Guards against a missing data collection; otherwise the grids are left unchanged.
            if (this._dataCollection != null)
            {
                List<Warehouse> selectedWarehouses = this.ComboBoxFilterWarehouse.SelectedItems.OfType<Warehouse>().ToList();
                // Writing the hashcodes back to the configuration each time keeps the user's
                // choice for the next start. The list built here is also reused below for
                // filtering.
                this._dataCollection.Configuration.ProcessScreenRentalUserControlFilterWarehouses = selectedWarehouses.Select(w => w.Hashcode).ToList();

                List<ProductionType> selectedProductionTypes = this.ComboBoxFilterProductionType.SelectedItems.OfType<ProductionType>().ToList();
                this._dataCollection.Configuration.ProcessScreenRentalUserControlFilterProductionTypes = selectedProductionTypes.Select(w => w.Hashcode).ToList();

                // Runs the database-side process query with this fixed set of process types and
                // variations. Its count result is discarded. The in-memory query below applies the
                // same type and variation conditions again.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, false, false, false, null, null, new List<ProcessType>(){ ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess},
                                                      new List<ProcessVariation>(){ ProcessVariation.Confirmation, ProcessVariation.Order}, null, null, null, null, null, null, null,
                                                      null, null, null, null, null, 0, null, null, null, null, null, null,
                                                      null, null, out int _);

                // In-memory narrowing. It keeps processes that are not deleted or archived, have
                // one of four types, and are a confirmation or order. Their status must be null or
                // not one of the four listed end states. An empty warehouse or production type
                // selection means no restriction. Billing projects are excluded. When the project
                // uses the storage monitor release workflow, the process must be released.
                List<Process> comingProcesses = _dataCollection.Processes.Where(p => !p.IsDeleted && !p.IsArchived && (p.ProcessType == ProcessType.RentalProcess ||
                                                                         p.ProcessType == ProcessType.InstallationProcess || p.ProcessType == ProcessType.ManufacturingProcess
                                                                         || p.ProcessType == ProcessType.CharterProcess) && (p.ProcessVariation == ProcessVariation.Confirmation ||
                                                                         p.ProcessVariation == ProcessVariation.Order)
                                                                         && (p.ProcessStatus == null
                                                                         || (p.ProcessStatus.Value != "FINISHED" && p.ProcessStatus.Value != "RETRIEVED" && p.ProcessStatus.Value != "SENT"
                                                                         && p.ProcessStatus.Value != "DIRECT_DELIVERY"))
                                                                         && (selectedWarehouses.Count == 0 || selectedWarehouses.Contains(p.SourceWarehouse))
                                                                         && (selectedProductionTypes.Count == 0 || selectedProductionTypes.Contains(p.EventProductionType))
                                                                         && (p.Project == null || p.Project.ProjectType != ProjectType.Billing)
                                                                         && (p.Project == null || !p.Project.ActivateReleaseWorkflowForStorageMonitors || p.ReleasedForStorageMonitors))
                                                                         .ToList();

                List<int> selectedProcessContainsArticleTypeStatus = this._dataCollection.Configuration.ProcessScreenRentalUserControlFilterProcessContainsArticleTypeStatusSelected;
                List<ProcessContainsArticleTypeStatus> selectedItems = SaveAndReturnSelectedProcessContainsArticleTypeStatus(this.ComboBoxFilterProcessContainsArticleTypeStatus, ref selectedProcessContainsArticleTypeStatus);
                // With no status ticked, this returns an empty list, so every grid shows no
                // processes.
                comingProcesses = FilterForProcessContainsArticleTypeStatus(comingProcesses, selectedItems);
                this._dataCollection.Configuration.ProcessScreenRentalUserControlFilterProcessContainsArticleTypeStatusSelected = selectedProcessContainsArticleTypeStatus;

                comingProcesses = comingProcesses.Where(p => p.HighlightingIsShown).ToList();
                // Highest priority first, ties broken by the earliest first working day. Every
                // bucket below keeps this order.
                comingProcesses = comingProcesses.OrderBy(p => p.HighlightingPriority).ThenBy(p => p.FirstWorkingDay).ToList();

                DateTime today = SpecialDateRelativeToToday.Today.GetStart(null).Date;
                DateTime nextDay = DateTime.MinValue;
                // Chooses what "next day" means, matching the headlines set in TranslateControls.
                // With the setting off and today being the 10th, nextDay becomes the 11th.
                if (_dataCollection.Configuration.ProcessScreensDisplayNextWorkingDay)
                {
                    nextDay = SpecialDateRelativeToToday.NextBusinessDay.GetStart(null).Date;
                }
                else
                {
                    nextDay = today.AddDays(1);
                }


                // A process can fall into several buckets. If its first and last working day are
                // both today, it appears in both the out-today and in-today grids. DeliveryDate
                // counts as an alternative only when RentalWithoutWorkingDays is set.
                this._processesOutToday = comingProcesses.Where(p => p.FirstWorkingDay?.Date == today || (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays && p.DeliveryDate == today)).ToList();
                this._processesOutNextBusinessDay = comingProcesses.Where(p => p.FirstWorkingDay?.Date == nextDay || (_dataCollection.IxriNoSettings.RentalWithoutWorkingDays && p.DeliveryDate == nextDay)).ToList();
                this._processesInToday = comingProcesses.Where(p => p.LastWorkingDay.HasValue && p.LastWorkingDay.Value.Date == today).ToList();
                this._processesInNextBusinessDay = comingProcesses.Where(p => p.LastWorkingDay.HasValue && p.LastWorkingDay.Value.Date == nextDay).ToList();
                // Late means the last working day is before midnight at the start of today.
                // Processes already in an end state were removed above.
                this._processesInLate = comingProcesses.Where(p => p.LastWorkingDay.HasValue && p.LastWorkingDay.Value < today).ToList();

                // Only the page chosen by the current index and page size is bound. Items.Refresh
                // makes the grid re-read its items after the source is replaced.
                this.DataGridOutToday.ItemsSource = TabManager.GetItemsToShow(this._processesOutToday, this._processOutTodayIndex, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow);
                this.DataGridOutToday.Items.Refresh();
                this.DataGridOutNextDay.ItemsSource = TabManager.GetItemsToShow(this._processesOutNextBusinessDay, this._processOutNextBusinessDayIndex, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow);
                this.DataGridOutNextDay.Items.Refresh();
                this.DataGridInToday.ItemsSource = TabManager.GetItemsToShow(this._processesInToday, this._processInTodayIndex, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow);
                this.DataGridInToday.Items.Refresh();
                this.DataGridInNextBusinessDay.ItemsSource = TabManager.GetItemsToShow(this._processesInNextBusinessDay, this._processInNextBusinessDayIndex, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow);
                this.DataGridInNextBusinessDay.Items.Refresh();
                this.DataGridInLate.ItemsSource = TabManager.GetItemsToShow(this._processesInLate, this._processInLateIndex, this._dataCollection.Configuration.ProcessScreenRentalItemsToShow);
                this.DataGridInLate.Items.Refresh();
            }
        }

        /// <summary>
        /// This method sets the interaction for DataGrids (opening a process by double clicking). Double clicks on a scroll bar are ignored.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If the double click came from a scroll bar or anything inside one, such as the
                // thumb or arrow buttons, the ancestor lookup finds it and the click is ignored.
                FrameworkElement originalElement = e.OriginalSource as FrameworkElement;
                ScrollBar scrollBar = originalElement?.FindAncestor<ScrollBar>();

                if (scrollBar == null)
                {
                    DataGrid dataGrid = sender as DataGrid;

                    if (dataGrid != null)
                    {
                        // The row that was double clicked is already the selected item. Clicks on
                        // headers or empty space leave no Process selected, so nothing opens.
                        Process selectedProcess = dataGrid.SelectedItem as Process;

                        if (selectedProcess != null)
                        {
                            // Opening needs either the general EDIT right on processes or an EDIT
                            // authorisation for this particular process.
                            if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT") ||
                                ProcessController.AuthorisedForProcess(this._dataCollection, selectedProcess, "EDIT"))
                            {
                                ProcessHandlerManager.Instance.OpenProcess(this._owner, this._dataCollection, selectedProcess, false, false, false);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure while checking rights or opening the process is logged, not thrown,
                // so the screen keeps running.
                exception.Log();
            }
        }


        /// <summary>
        /// Filters the processes for the selected article type statuses (material, crew, transport).
        /// A process is kept if its device assignment status for a selected article type is zero, partial or full.
        /// The results for all selected statuses are combined without duplicates.
        /// </summary>
        /// <param name="comingProcesses">all processes before filtering</param>
        /// <param name="selectedProcessContainsArticleTypeStatus">the values selected in the combobox</param>
        /// <returns>The processes matching at least one of the selected article type statuses</returns>
        public static List<Process> FilterForProcessContainsArticleTypeStatus(List<Process> comingProcesses, List<ProcessContainsArticleTypeStatus> selectedProcessContainsArticleTypeStatus)
        {
            // Returned as is when the selection is null or holds only null entries, giving an
            // empty result.
            List<Process> filteredProcesses = new List<Process>();
            if (selectedProcessContainsArticleTypeStatus != null)
            {
                if (selectedProcessContainsArticleTypeStatus.Count(t => t != null) > 0)
                {
                    // Works as a union over the ticked statuses. Each status adds the processes
                    // whose matching assignment status is Zero, Partial or Full; any other status
                    // value does not qualify. For example, with material and transport ticked, a
                    // process with material Partial and transport Full is added once, on the
                    // material pass.
                    for (int i = 0; i < selectedProcessContainsArticleTypeStatus.Count; i++)
                    {
                        if (selectedProcessContainsArticleTypeStatus[i] != null)
                        {
                            if (selectedProcessContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainsMaterial)
                            {
                                foreach (Process process in comingProcesses.Where(p => p.RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero || p.RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial || p.RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full).ToList())
                                {
                                    // The Contains check keeps each process only once when it
                                    // qualifies under more than one ticked status. The result
                                    // order follows the order of the selection, then the input
                                    // order, and Filter sorts it again afterwards.
                                    if (!filteredProcesses.Contains(process))
                                    {
                                        filteredProcesses.Add(process);
                                    }                                  
                                }
                            }
                            // Each ticked status is compared against all three kinds in turn. Only
                            // the matching branch runs, because a single entry equals at most one
                            // status.
                            if (selectedProcessContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainerCrew)
                            {
                                foreach (Process process in comingProcesses.Where(p => p.CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero || p.CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial || p.CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full).ToList())
                                {
                                    if (!filteredProcesses.Contains(process))
                                    {
                                        filteredProcesses.Add(process);
                                    }
                                }
                            }
                            if (selectedProcessContainsArticleTypeStatus[i] == ProcessContainsArticleTypeStatus.ContainsTransport)
                            {
                                foreach (Process process in comingProcesses.Where(p => p.TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero || p.TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial || p.TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full).ToList())
                                {
                                    if (!filteredProcesses.Contains(process))
                                    {
                                        filteredProcesses.Add(process);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return filteredProcesses;
        }

        /// <summary>
        /// Initializes the ComboBox with the right names and checks for preselected values (savings by user for next start)
        /// </summary>
        /// <param name="comboBox">ComboBox from User Control</param>
        /// <param name="preselectedValues">numeric values from the configuration for the preselected entries</param>
        public static void InitializeProcessContainsArticleTypeStatusComboBox(MultiSelectComboBox comboBox, List<int> preselectedValues)
        {
            List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatuses = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus();
            // Undefined is removed so the user cannot tick it. Preselected values are restored
            // through the overload that maps numeric values back to statuses.
            processContainsArticleTypeStatuses.Remove(ProcessContainsArticleTypeStatus.Undefined);

            comboBox.ItemsSource = processContainsArticleTypeStatuses;

            // With no saved values, the combo box starts with nothing selected, and Filter then
            // shows an empty screen until a status is ticked.
            if (preselectedValues != null)
            {
                comboBox.SelectedItems = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus(preselectedValues);
            }
        }


        /// <summary>
        ///  This is used to save and return selected values for the process contains article type.
        /// </summary>
        /// <param name="comboBox">ComboBox from User Control</param>
        /// <param name="preselectedValues">receives the numeric values of the selected entries</param>
        /// <returns>List of all statuses whose checkboxes are ticked</returns>
        public static List<ProcessContainsArticleTypeStatus> SaveAndReturnSelectedProcessContainsArticleTypeStatus(MultiSelectComboBox comboBox, ref List<int> preselectedValues)
        {
            // Both results are built from SelectedItems. When SelectedItems is null, both the ref
            // list and the returned list become null, and Filter saves a null selection. Cast
            // throws if an item is not a ProcessContainsArticleTypeStatus.
            preselectedValues = comboBox.SelectedItems?.Cast<ProcessContainsArticleTypeStatus>().Select(pt => pt.NumericValue).ToList();
            return comboBox.SelectedItems?.Cast<ProcessContainsArticleTypeStatus>().ToList();
        }

    }
}
