/*
 * Shows open selling confirmations in two paged grids, one for those due today or earlier and one
 * for those due later or undated, and moves through their pages on a timer. The constructor
 * translates the labels, renders the columns and runs Filter once. The first Loaded event creates
 * a DispatcherTimer, and each tick advances both page indexes through TabManager and calls Filter
 * again. Filter rebuilds both lists on every call, and the tick handler and Filter share the
 * indexes and lists. Double-clicking a row opens that process when the user has edit rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using CyraRex.Handler;

namespace CyraRex
{
    public partial class ProcessScreenSellingUserControl : UserControl, ITabUserControl
    {
        #region Fields

        private readonly Window _owner;

        private readonly DataCollection _dataCollection;

        private readonly ThreadUtilities _threadUtilities;

        /// <summary>
        /// Position within _processes that is passed to TabManager to pick the current page of
        /// DataGrid; starts at 0 and is kept between ticks.
        /// </summary>
        private int _processIndex;

        /// <summary>
        /// Position within _processesToday that picks the current page of DataGridDeliveryToday;
        /// starts at 0.
        /// </summary>
        private int _processTodayIndex;

        /// <summary>
        /// Processes with no delivery date or one after today, rebuilt by each Filter call.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.Process> _processes;

        /// <summary>
        /// Processes due today or earlier, rebuilt by each Filter call.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.Process> _processesToday;

        /// <summary>
        /// Stays null until the first Loaded event creates it.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        #endregion

        #region Public/Private methods

        public ProcessScreenSellingUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            _owner = owner;

            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            // On the first load _dispatcherTimer is still null here, so this does nothing. Later
            // loads and unloads restart and pause the same timer.
            Loaded += (s, e) => _dispatcherTimer?.Start();
            Unloaded += (s, e) => _dispatcherTimer?.Stop();

            LabelDataGridDeliveryToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOutToday");
            LabelDataGridDelivery.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOutRemaing");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelDeliveryToday.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            // Runs Filter once, so the grids have data and _processes exists before the first tick
            // reads its Count.
            InitializeDataGrid();

            // Subscribed after the lambda above, so the timer is only created once that lambda has
            // found it null.
            Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var dispatcherTimer = new DispatcherTimer();
            _dispatcherTimer = dispatcherTimer;
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenSellingTimerTickSeconds);
            dispatcherTimer.Start();
            // Unsubscribing stops later Loaded events from creating extra timers; after this, they
            // only restart this one.
            Loaded -= Window_Loaded;
        }

        /// <summary>
        /// Both CalculateIndex calls take this flag by ref, so any change made by the first call is
        /// seen by the second.
        /// </summary>
        private bool _isFirstRun = true;

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Both indexes advance from the list counts of the previous Filter call; Filter then
            // rebuilds the lists and shows the pages at the new indexes.
            _processIndex = TabManager.CalculateIndex(_processIndex, _processes.Count, _dataCollection.Configuration.ProcessScreenSellingItemsToShow, ref _isFirstRun);
            _processTodayIndex = TabManager.CalculateIndex(_processTodayIndex, _processesToday.Count, _dataCollection.Configuration.ProcessScreenSellingItemsToShow, ref _isFirstRun);

            Filter();
        }

        private void InitializeDataGrid()
        {
            // Any exception from rendering or Filter is discarded, so construction still
            // completes.
            try
            {
                // Only DataGrid's columns are cleared before the two grids are rendered.
                DataGrid.Columns.Clear();
                DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessScreenSellingTodayColumns, true);
                DataGridControls.RenderDataGridColumns(DataGridDeliveryToday, _dataCollection.Configuration.ProcessScreenSellingRemainingColumns, true);
                Filter();
            }
            catch
            {
            }
        }

        public void Filter()
        {
            if (_dataCollection != null)
            {
                int totalCount;
                // Runs with the selling type and confirmation variation before the in-memory query
                // below reads _dataCollection.Processes.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, new List<IxriNo.DataWarehouse.Models.Enum.ProcessType>(new[] { IxriNo.DataWarehouse.Models.Enum.ProcessType.SellingProcess }),
                    new List<IxriNo.DataWarehouse.Models.Enum.ProcessVariation>(new[] { IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation }), null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out totalCount);

                // Keeps selling confirmations that are neither deleted nor archived and whose
                // status is empty or not one of the seven listed. Their project must not be a
                // billing project, and if the project turns on the storage monitor release
                // workflow, the process must already be released.
                var processes = _dataCollection.Processes.Where(p =>
                    p.IsDeleted == false && p.IsArchived == false &&
                    p.ProcessType.Value == "SELLINGPROCESS" &&
                    p.ProcessVariation.Value == "CONFIRMATION" &&
                    (p.ProcessStatus == null || (p.ProcessStatus != null && p.ProcessStatus.Value != "DELIVERED" && p.ProcessStatus.Value != "SENT" && p.ProcessStatus.Value != "FINISHED" && p.ProcessStatus.Value != "RETRIEVED" && p.ProcessStatus.Value != "DIRECT_DELIVERY" && p.ProcessStatus.Value != "REMINDED" && p.ProcessStatus.Value != "BLOCKED")) &&
                    (p.Project == null || p.Project.ProjectType != IxriNo.DataWarehouse.Models.Enum.ProjectType.Billing)
                    && (p.Project == null || !p.Project.ActivateReleaseWorkflowForStorageMonitors || p.ReleasedForStorageMonitors)
                    ).ToList();

                // Sorting happens before the split, so both lists keep priority order first and
                // delivery date order second.
                processes = processes.OrderBy(p => p.HighlightingPriority).ThenBy(p => p.DeliveryDate).ToList();
                processes.ForEach(p => { p.CalculateProcessScreenVisibility(); });

                // The split is by calendar day: a delivery date of tomorrow or no date lands here,
                // and one of today or yesterday goes to _processesToday, so each process is in
                // exactly one list.
                _processes = processes.Where(p => !p.DeliveryDate.HasValue || p.DeliveryDate.Value.Date > DateTime.Today.Date).ToList();
                _processesToday = processes.Where(p => p.DeliveryDate.HasValue && p.DeliveryDate.Value.Date <= DateTime.Today.Date).ToList();

                // Only the configured number of items, starting from the stored index, reach each
                // grid; Refresh redraws the rows after the source is replaced.
                var itemsToGridToday = TabManager.GetItemsToShow(_processes, _processIndex, _dataCollection.Configuration.ProcessScreenSellingItemsToShow).Cast<IxriNo.DataWarehouse.Models.Storable.Process>().ToList();
                DataGrid.ItemsSource = itemsToGridToday;
                DataGrid.Items.Refresh();

                var itemsToGridDeliveryToday = TabManager.GetItemsToShow(_processesToday, _processTodayIndex, _dataCollection.Configuration.ProcessScreenSellingItemsToShow).Cast<IxriNo.DataWarehouse.Models.Storable.Process>().ToList();
                DataGridDeliveryToday.ItemsSource = itemsToGridDeliveryToday;
                DataGridDeliveryToday.Items.Refresh();
            }
        }

        private void DataGridProcesses_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicks that start on a scroll bar are ignored, so scrolling does not open
                // the selected row.
                if ((e.OriginalSource as System.Windows.FrameworkElement)?.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>() == null)
                {
                    // Uses whichever grid raised the event, so one handler can serve both grids.
                    var sendingDataGrid = sender as DataGrid;
                    if (sendingDataGrid != null)
                    {
                        var process = sendingDataGrid.SelectedItem as IxriNo.DataWarehouse.Models.Storable.Process;
                        if (process != null)
                        {
                            // Opens the process when the user has the general edit right on
                            // processes or is authorised to edit this process in particular.
                            if (IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT") || ProcessController.AuthorisedForProcess(_dataCollection, process, "EDIT"))
                                ProcessHandlerManager.Instance.OpenProcess(_owner, _dataCollection, process, false, false, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged instead of propagating out of the event handler.
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Set from the constructor argument.
        /// </summary>
        public string Identification { get; set; }
    }
}
