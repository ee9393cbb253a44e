/*
 * Shows a paged production monitor grid of processes that refreshes on a timer, filtered by
 * period, presentation mode and article groups, and lets a double-click move a process to its next
 * packing status. The constructor fills the three filter boxes from the saved configuration; the
 * article groups are filled later, once initial loading reports them ready. The first Loaded event
 * creates a DispatcherTimer. While the control is visible and no process edit window is open, each
 * tick advances the page index and calls Filter. Filter writes the chosen filters back to the
 * configuration, rebuilds the grid's columns when the mode changes and shows one page of results;
 * the total count it records feeds the next tick's page calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessScreenProductionUserControl.xaml
    /// </summary>
    public partial class ProcessScreenProductionUserControl : UserControl, ITabUserControl
    {
        #region Constructor\Destructor

        /// <summary>
        /// Passed by reference to TabManager.CalculateIndex on every tick, so that call may change
        /// it; it starts true for the first page calculation.
        /// </summary>
        private bool _isFirstRun = true;
        /// <summary>
        /// Null until the first Loaded event runs Window_Loaded, which is why the Loaded and
        /// Unloaded lambdas use null-conditional calls.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        public ProcessScreenProductionUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            // Subscribed before Window_Loaded, so on the first load this runs while the timer is
            // still null and does nothing. On later loads it restarts the timer that Unloaded
            // stopped, so ticks happen only while the control is loaded.
            Loaded += (s, e) => _dispatcherTimer?.Start();
            Unloaded += (s, e) => _dispatcherTimer?.Stop();

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();
            // The saved period is matched by NumericValue. With no match the selection is null,
            // and Filter then does nothing until a period is chosen.
            ComboBoxPeriod.SelectedItem =
                SpecialDateRelativeToToday.GetSpecialDates().FirstOrDefault(s => s.NumericValue == dataCollection.Configuration.ProductionMonitorSpecialDateNumericValue);

            ComboBoxPresentation.ItemsSource = StaticTranslatableEnumCollection<ProductionMonitorPresentation>.GetObjects();
            ComboBoxPresentation.SelectedItem =
                StaticTranslatableEnumCollection<ProductionMonitorPresentation>.GetObject(dataCollection.Configuration.ProductionMonitorPresentationNumericValue);

            // Article groups may not be loaded yet, so the box is filled in a callback once
            // InitialLoading reports them; Dispatcher.Invoke runs that filling on the control's UI
            // thread.
            InitialLoading.CheckLoaded(null, () => InitialLoading.ArticleGroupsLoaded, () =>
            {
                Dispatcher.Invoke(() =>
                {
                    var cbx = new ComboBox();
                    // The hierarchy helper works on a ComboBox, so a throwaway one is filled with
                    // the name-sorted groups and only its Items collection becomes the
                    // multi-select box's source.
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(cbx, _dataCollection.ArticleGroups.OrderBy(o => o.Name).ToList<BaseArticleGroup>(), false, false);
                    ComboBoxArticleGroups.ItemsSource = cbx.Items;

                    // Saved group hashcodes are resolved through the ArticleGroups indexer. With
                    // none saved, the empty selection makes Filter skip its work until the user
                    // picks a group.
                    if (_dataCollection.Configuration.ProductionMonitorArticleGroups != null)
                    {
                        ComboBoxArticleGroups.SelectedItems = _dataCollection.ArticleGroups[_dataCollection.Configuration.ProductionMonitorArticleGroups];
                    }
                    else
                    {
                        ComboBoxArticleGroups.SelectedItems = new List<ArticleGroup>();
                    }
                });
            });

            // Added after the Loaded lambda, so on the first load that lambda finds no timer and
            // this handler creates and starts it.
            Loaded += Window_Loaded;
        }

        #endregion

        #region ipMembers

        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;

        public string Identification { get; set; }

        #endregion

        #region HandlesDispatcher

        /// <summary>
        /// Start position of the page of results that Filter shows; each tick recomputes it from
        /// its own value, _entryCounter and the configured page size.
        /// </summary>
        private int _showIndex;
        /// <summary>
        /// Total number of results from the last Filter, counted before paging; the next tick uses
        /// it to compute _showIndex.
        /// </summary>
        private int _entryCounter;
        /// <summary>
        /// Null at first, so the first Filter with complete selections always builds the grid's
        /// columns; after that, columns are rebuilt only when the mode changes.
        /// </summary>
        private ProductionMonitorPresentation _lastUsedProductionMonitorPresentation;

        /// <summary>
        /// Creates the refresh timer once. Removing itself from Loaded keeps reloads from stacking
        /// extra timers; later loads reuse the same timer through the constructor's Loaded lambda.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer = dispatcherTimer;
                dispatcherTimer.Tick += DispatcherTimer_Tick;
                // The configured value is whole seconds; for example, 30 gives one tick every 30
                // seconds.
                dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenProductionTimerTickSeconds);
                dispatcherTimer.Start();
                Loaded -= Window_Loaded;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (IsVisible)
                {
                    // The flag ends true only when no open window implements
                    // IStorableHandler<Process>. While such a window is open, the tick neither
                    // pages nor refreshes.
                    var editWindowFound = true;

                    // The application's window collection is enumerated under its SyncRoot lock.
                    lock (Application.Current.Windows.SyncRoot)
                    {
                        foreach (var wnd in Application.Current.Windows.Cast<Window>().Where(wnd => wnd is IStorableHandler<Process>))
                        {
                            editWindowFound = false;
                            break;
                        }
                    }

                    if (editWindowFound)
                    {
                        // The page index must be updated before Filter, which reads _showIndex to
                        // slice the results. The count used here comes from the previous Filter.
                        _showIndex = TabManager.CalculateIndex(_showIndex, _entryCounter, _dataCollection.Configuration.ProcessScreenProductionItemsToShow, ref _isFirstRun);
                        Filter();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion

        #region Filter

        /// <summary>
        /// Does nothing unless a period, a mode and at least one article group are selected; in
        /// that case the grid keeps its previous contents.
        /// </summary>
        public void Filter()
        {
            if (_dataCollection != null)
            {
                var selectedPresentationMode = ComboBoxPresentation.SelectedItem as ProductionMonitorPresentation;
                var selectedSpecialDatePeriod = ComboBoxPeriod.SelectedItem as SpecialDateRelativeToToday;
                var selectedArticleGroupHashcodes = BaseArticleGroupController.GetSelectedGroupHashcodesFromMultiComboBox(ComboBoxArticleGroups.SelectedItems);

                if (selectedSpecialDatePeriod != null && selectedPresentationMode != null && selectedArticleGroupHashcodes != null && selectedArticleGroupHashcodes.Count > 0)
                {
                    // Complete selections are written to the configuration on every call, which is
                    // where the constructor reads them back.
                    _dataCollection.Configuration.ProductionMonitorPresentationNumericValue = selectedPresentationMode.NumericValue;
                    _dataCollection.Configuration.ProductionMonitorSpecialDateNumericValue = selectedSpecialDatePeriod.NumericValue;
                    _dataCollection.Configuration.ProductionMonitorArticleGroups = selectedArticleGroupHashcodes;

                    var selectedArticleGroups = _dataCollection.ArticleGroups[selectedArticleGroupHashcodes];

                    if (selectedPresentationMode != _lastUsedProductionMonitorPresentation)
                    {
                        // Any mode other than Detailed, DetailedOpen or Grouped leaves the grid
                        // with no columns.
                        DataGrid.Columns.Clear();

                        if (selectedPresentationMode.In(ProductionMonitorPresentation.Detailed, ProductionMonitorPresentation.DetailedOpen))
                        {
                            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProductionMonitorDetailedColumns);
                        }
                        else if (selectedPresentationMode == ProductionMonitorPresentation.Grouped)
                        {
                            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProductionMonitorGroupedColumns);
                        }

                        _lastUsedProductionMonitorPresentation = selectedPresentationMode;
                    }
                    var items = ProductionMonitorHelper.ProductionMonitorController.GetProductionMonitorHelper(_dataCollection, selectedPresentationMode, 
                        selectedSpecialDatePeriod, selectedArticleGroups);
                    // Counted before paging, so it is the total across all pages.
                    _entryCounter = items.Count;

                    // TabManager takes the page that starts at _showIndex, using the configured
                    // page size.
                    var showItems = TabManager.GetItemsToShow(items, _showIndex, _dataCollection.Configuration.ProcessScreenProductionItemsToShow).Cast<ProductionMonitorHelper>().ToList();
                    DataGrid.ItemsSource = showItems;
                    DataGrid.Items.Refresh();
                }
            }
        }


        #endregion

        /// <summary>
        /// A double-click on a row cycles its process from Open to PartialPacked, from
        /// PartialPacked to Packed, and from Packed back to Open, storing each change. Any other
        /// status is left unchanged and nothing is stored.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicks whose source lies inside a ScrollBar are ignored, so double-clicking the
                // scroll bar does not change the selected row's process.
                if ((e.OriginalSource as FrameworkElement)?.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>() == null)
                {
                    if (sender is System.Windows.Controls.DataGrid dataGrid)
                    {
                        if (dataGrid.SelectedItem is ProductionMonitorHelper productionMonitorHelper)
                        {
                            if (productionMonitorHelper.Process != null)
                            {
                                // Either the user's combined rights include EDIT on processes, or
                                // ProcessController grants EDIT for this particular process.
                                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT") || 
                                    ProcessController.AuthorisedForProcess(_dataCollection, productionMonitorHelper.Process, "EDIT"))
                                {
                                    if (productionMonitorHelper.Process.ProcessStatus == ProcessStatus.Open)
                                    {
                                        productionMonitorHelper.Process.ProcessStatus = ProcessStatus.PartialPacked;
                                        StoringProcessor.HandleStorable(productionMonitorHelper.Process);
                                    }
                                    else if (productionMonitorHelper.Process.ProcessStatus == ProcessStatus.PartialPacked)
                                    {
                                        productionMonitorHelper.Process.ProcessStatus = ProcessStatus.Packed;
                                        StoringProcessor.HandleStorable(productionMonitorHelper.Process);
                                    }
                                    else if (productionMonitorHelper.Process.ProcessStatus == ProcessStatus.Packed)
                                    {
                                        productionMonitorHelper.Process.ProcessStatus = ProcessStatus.Open;
                                        StoringProcessor.HandleStorable(productionMonitorHelper.Process);
                                    }

                                    // Redraws the rows so the new status appears; this also runs
                                    // when the status was not changed.
                                    DataGrid.Items.Refresh();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
