/*
 * Shows article availability per warehouse and day as a Gantt chart, together with the offers,
 * orders and project reservations that use that availability. Initialize sets up translations,
 * commands, brushes and the saved filter settings. RenderData then saves the current filters. When
 * both dates are set, CreateData clears the chart and RenderDataForProcesses queries availability,
 * position and reservation helpers for the chosen article summaries. It lays them out as one row
 * group per summary, one row per warehouse and, optionally, one row per article instance. The
 * _filtering and _isInitialized flags gate every render, and _resetting stops the period combo
 * from rendering during bulk filter changes. Context menu actions, dropping a position task onto
 * an instance row, and the optional refresh timer all end in another RenderData call.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using nGantt;
using nGantt.GanttChart;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for AvailabilityOverviewUserControl.xaml
    /// </summary>
    public partial class AvailabilityOverviewUserControl : UserControl
    {
        #region Member

        /// <summary>
        /// Creates the article chooser dialog opened by ButtonFilterArticleSummary_Click.
        /// </summary>
        private IArticleChooseManager _articleChooseManager;
        private DataCollection _dataCollection;

        private Window _owner;
        /// <summary>
        /// Opens the edit tabs for processes, process projects, articles and summaries from the
        /// context menu handlers.
        /// </summary>
        private ITabManager _tabManager;

        /// <summary>
        /// While true, ComboBoxPeriod_SelectionChanged ignores selection changes. This stops a
        /// reset or a group-combo refill from recomputing dates and rendering midway. Every setter
        /// clears it again, including the catch blocks.
        /// </summary>
        private bool _resetting = false;
        /// <summary>
        /// Re-entry guard for RenderData. It is true only while one render is running and is
        /// cleared in its finally block, so a render triggered from inside a render is dropped.
        /// </summary>
        private bool _filtering = false;

        /// <summary>
        /// The article summaries to chart. It is null after a reset with the chooser enabled, and
        /// an empty list after SetArticleSummaryFilter(null). In both cases RenderDataForProcesses
        /// adds no rows.
        /// </summary>
        private List<ArticleSummary> _articleSummaries;

        /// <summary>
        /// Rental article types followed by selling article types. Used to limit the article-group
        /// combo, the summary SQL filter and the instance choose dialog.
        /// </summary>
        private List<ArticleType> _allowedArticleTypes;

        private List<string> _fontSizes;

        /// <summary>
        /// Per-warehouse day amounts for each summary, refilled on every render by
        /// CalculateAvailabilitiesForArticle through its out parameters.
        /// </summary>
        private List<ArticleWarehouseDayAmountHelperParent> _warehouseHelperParents;
        /// <summary>
        /// Process position helpers from the last render. CreateGanttTaskForHelper may set their
        /// Process to null to hide them.
        /// </summary>
        private List<ArticlePositionHelper> _articlePositionHelper;
        /// <summary>
        /// Project reservation helpers from the last render. This list is empty when process
        /// projects are hidden.
        /// </summary>
        private List<ArticleReservationHelper> _articleReservationHelper;
        /// <summary>
        /// Hashcode of the placeholder warehouse entry that requests the all-warehouses totals row.
        /// It is listed first in the warehouse combo and is never a real warehouse.
        /// </summary>
        private const string ID_DUMMY_WAREHOUSE_ALL = "DUMMY_WAREHOUSE_ALL";
        /// <summary>
        /// Hashcode of the placeholder warehouse entry that, when selected, lets rows for stock
        /// with no known warehouse be shown.
        /// </summary>
        private const string ID_DUMMY_WAREHOUSE_UNKNOWN = "DUMMY_WAREHOUSE_UNKNOWN";


        /// <summary>
        /// False until Initialize finishes. RenderData and the auto-refresh and merge/cache
        /// checkbox handlers do nothing while it is false. Code that sets CheckBoxAutoRefresh
        /// briefly turns it off so the handlers skip their configuration writes.
        /// </summary>
        private bool _isInitialized = false;

        /// <summary>
        /// Kept as a field because CreateGanttTaskForHelper also uses it to turn a warehouse
        /// ColorCode string into a brush at render time.
        /// </summary>
        private BrushConverter _brushConverter;
        /// <summary>
        /// Fill brushes built once in InitializeGanttControl. The name of each field is the only
        /// colour information used here.
        /// </summary>
        private Brush _orangeBrush;
        private Brush _blueBrush;
        private Brush _darkBlueBrush;
        private Brush _grayBrush;
        private Brush _greenBrush;
        private Brush _yellowBrush;
        private Brush _redBrush;
        private Brush _purpleblueBrush;

        /// <summary>
        /// Bound to CommandSearchExecuted and assigned to ButtonSearch in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSearch = new RoutedCommand();
        /// <summary>
        /// Bound to CommandResetExecuted and assigned to ButtonReset in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandReset = new RoutedCommand();


        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// A single collection reused across renders. SetGanttTaskContextMenu clears and refills it
        /// before handing it to the Gantt control again.
        /// </summary>
        private ObservableCollection<ContextMenuItem> _ganttTaskContextMenuItems = new ObservableCollection<ContextMenuItem>();

        /// <summary>
        /// Mirrors DatePickerStart.SelectedDate, updated by its change handler.
        /// </summary>
        private DateTime? _currentStartDateTime = null;
        /// <summary>
        /// Mirrors DatePickerEnd.SelectedDate, updated by its change handler.
        /// </summary>
        private DateTime? _currentEndDateTime = null;

        /// <summary>
        /// Set by EmploymentUserControl_IsVisibleChanged. DispatcherTimer_Tick only refreshes while
        /// it is true, so a hidden control does not re-render.
        /// </summary>
        private bool? _isVisible = false;
        /// <summary>
        /// Created lazily by the first StartAutoRefresh call and then only started and stopped, so
        /// Tick is subscribed a single time.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        #endregion

        /// <summary>
        /// Method to set start and end date of auto generated filter.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        internal void SetStartEndFilter(DateTime? start, DateTime? end)
        {
            // Setting SelectedDate raises the date pickers' change handlers, which copy the new
            // values into _currentStartDateTime and _currentEndDateTime.
            this.DatePickerStart.SelectedDate = start;
            this.DatePickerEnd.SelectedDate = end;
        }

        public AvailabilityOverviewUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any render, because it stores the collaborators that every other method
        /// reads and then sets _isInitialized at the very end.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, IArticleChooseManager articleChooseManager, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _articleChooseManager = articleChooseManager;
            _tabManager = tabManager;

            // Three fixed font size labels, only stored here.
            this._fontSizes = new List<string>() { "Default", "Small", "Bigger" };
            // GetRentalArticleTypes returns a list that is then extended in place, so
            // _allowedArticleTypes holds the rental types followed by the selling types.
            _allowedArticleTypes = DeviceAssignmentStatus.GetRentalArticleTypes(); ;
            _allowedArticleTypes.AddRange(DeviceAssignmentStatus.GetSellingArticleTypes());

            // Translations come first because CommandResetExecuted and SetArticleSummaryFilter
            // later overwrite the same texts.
            this.TranslateControls();

            this.HandleCommandBindings();

            // Must run before any render, because it creates the brushes that every task uses.
            this.InitializeGanttControl();
            this.ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDatesWithEmptyEntry();
            // Selecting the default period raises ComboBoxPeriod_SelectionChanged, which fills
            // both date pickers. Its RenderData call does nothing yet because _isInitialized is
            // still false.
            this.ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus3Plus30;

            AddEventsToDataCollection();

            if (_dataCollection.Configuration.AvailabilityOverviewUserControlFilterAvailabilityGroupsSelected != null)
            {
                // The availability group combo is restored from the hashcodes saved by the
                // previous RenderData.
                this.ComboBoxFilterAvailabilityGroup.SelectedItems = this._dataCollection.AvailabilityGroups[this._dataCollection.Configuration.AvailabilityOverviewUserControlFilterAvailabilityGroupsSelected];
            }

            // Raising Checked here only recolours an empty chart and writes back the same
            // configuration value.
            CheckBoxColorNonAvailableArticles.IsChecked = DataCollection.CurrentInstance.Configuration.ColorForUnavailableArticles;

            // The warehouse list is the all-warehouses placeholder, then the unknown-warehouse
            // placeholder, then the real warehouses sorted by name.
            var warehouses = new List<Warehouse>();
            warehouses.Add(Warehouse.GetDummyWarehouse(ID_DUMMY_WAREHOUSE_ALL));
            warehouses.Add(Warehouse.GetDummyWarehouse(ID_DUMMY_WAREHOUSE_UNKNOWN));
            warehouses.AddRange(this._dataCollection.Warehouse.OrderBy(w => w.Name).ToList());
            ComboBoxFilterWarehouse.ItemsSource = warehouses;

            if (_dataCollection.Configuration.AvailabilityOverviewUserControlFilterWarehousesSelected != null)
            {
                // The saved hashcodes are resolved to warehouses. The two placeholder entries are
                // added explicitly when their ids are in the saved list, so the combo re-checks
                // them as well.
                var selectedWarehouses = this._dataCollection.GetWarehouses(_dataCollection.Configuration.AvailabilityOverviewUserControlFilterWarehousesSelected);
                if (_dataCollection.Configuration.AvailabilityOverviewUserControlFilterWarehousesSelected.Contains(ID_DUMMY_WAREHOUSE_ALL))
                {
                    selectedWarehouses.Add(Warehouse.GetDummyWarehouse(ID_DUMMY_WAREHOUSE_ALL));
                }
                if (_dataCollection.Configuration.AvailabilityOverviewUserControlFilterWarehousesSelected.Contains(ID_DUMMY_WAREHOUSE_UNKNOWN))
                {
                    selectedWarehouses.Add(Warehouse.GetDummyWarehouse(ID_DUMMY_WAREHOUSE_UNKNOWN));
                }
                ComboBoxFilterWarehouse.SelectedItems = selectedWarehouses;
            }

            // The interval is restored before the auto refresh flag. StartAutoRefresh reads the
            // interval from the configuration when it creates the timer.
            NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds;
            // The nullable setting works both ways: a stored value drives the checkbox, and when
            // nothing is stored the checkbox default is written back. The timer itself is not
            // started here, because _isInitialized is still false and the Checked handler skips
            // its work.
            if (_dataCollection.Configuration.AvailabilityOverviewAutoRefresh != null)
            {
                CheckBoxAutoRefresh.IsChecked = _dataCollection.Configuration.AvailabilityOverviewAutoRefresh;
            }
            else
            {
                _dataCollection.Configuration.AvailabilityOverviewAutoRefresh = CheckBoxAutoRefresh.IsChecked;
            }

            // Same two-way rule as auto refresh. The merge flag is later read directly from the
            // checkbox at render time.
            if (_dataCollection.Configuration.AvailabilityOverviewMergeSameAmounts != null)
            {
                CheckBoxMergeSameAmounts.IsChecked = _dataCollection.Configuration.AvailabilityOverviewMergeSameAmounts;
            }
            else
            {
                _dataCollection.Configuration.AvailabilityOverviewMergeSameAmounts = CheckBoxMergeSameAmounts.IsChecked;
            }

            // Cached values can only be chosen when an earlier availability calculation exists.
            // Without one, the label shows a dash and the checkbox is cleared.
            var lastCalculation = TemporaryWarehouseAvailabilityController.GetDateLastAvailabilitiesCalculated();
            if (lastCalculation == null)
            {
                LabelCachedValuesDate.Content = "-";
                CheckBoxUseCachedValues.IsChecked = false;
            }
            else
            {
                LabelCachedValuesDate.Content = lastCalculation.Value.ToString(_dataCollection.Configuration.DateFormat.DateFormat);
                CheckBoxUseCachedValues.IsChecked = _dataCollection.Configuration.UseCachedAvailabilityValues;
            }

            ExpanderFilter.IsExpanded = true;
            // The filter expander starts open, so its height is set to the expanded constant.
            ExpanderFilter.Height = ExpanderFilter.IsExpanded ? EXPANDER_FILTER_EXPANDED : EXPANDER_FILTER_COLLAPSED;

            _isInitialized = true;
        }

        /// <summary>
        /// Subscribes to changes in the availability and article group collections and fills both
        /// group combos once. The callback passed to InitialLoading.CheckLoaded, paired with the
        /// ArticleGroupsLoaded check, does the work on the control's dispatcher. CleanUpGarbage
        /// removes the same two handlers.
        /// </summary>
        public void AddEventsToDataCollection()
        {
            InitialLoading.CheckLoaded(null,
                () => InitialLoading.ArticleGroupsLoaded,
                () =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this._dataCollection.AvailabilityGroups.CollectionChanged += RefreshAvailabilityGroups;
                        this._dataCollection.ArticleGroups.CollectionChanged += RefreshArticleGroups;

                        // Called with null arguments to fill the combos right after subscribing.
                        // The handlers do not read their arguments.
                        RefreshAvailabilityGroups(null,null);
                        RefreshArticleGroups(null, null);
                    });
                });
        }

        /// <summary>
        /// Turns the control into a single-article view. The period and group filters are hidden,
        /// all process kinds and instances are shown, every warehouse entry including both
        /// placeholders is selected, and auto refresh is turned off and disabled. Only the dates
        /// and Search stay usable.
        /// </summary>
        public void SingleArticleMode()
        {
            ComboBoxPeriod.Visibility = Visibility.Collapsed;
            ComboBoxFilterAvailabilityGroup.Visibility = Visibility.Collapsed;
            ComboBoxFilterArticleGroup.Visibility = Visibility.Collapsed;
            CheckBoxShowOffers.IsChecked = true;
            CheckBoxShowConfirmations.IsChecked = true;
            CheckBoxShowProcessProjects.IsChecked = true;
            CheckBoxShowArticleInstances.IsChecked = true;
            // Selecting the whole ItemsSource also selects both placeholder entries, so the
            // all-warehouses row and unknown-warehouse rows can appear.
            ComboBoxFilterWarehouse.SelectedItems = ComboBoxFilterWarehouse.ItemsSource.Cast<object>();
            // _isInitialized is turned off around the uncheck so CheckBoxAutoRefresh_Unchecked
            // skips both the configuration write and the timer stop.
            _isInitialized = false;
            CheckBoxAutoRefresh.IsChecked = false;
            _isInitialized = true;
            CheckBoxAutoRefresh.IsEnabled = false;
            ButtonFilterArticleSummary.IsEnabled = false;
            NumericUpDownAutoRefreshInterval.IsEnabled = false;
            DatePickerStart.IsEnabled = true;
            DatePickerEnd.IsEnabled = true;
            ButtonSearch.IsEnabled = true;
        }

        /// <summary>
        /// Rebuilds the availability group combo from the current collection sorted by name. The
        /// helper fills a throwaway ComboBox, and its Items then become the ItemsSource of the
        /// multi-select filter combo.
        /// </summary>
        private void RefreshAvailabilityGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                this.CheckUIThread(this.Dispatcher, () =>
                 {
                     _resetting = true;
                     var cb = new ComboBox();
                     BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(cb, 
                         this._dataCollection.AvailabilityGroups.OrderBy(o => o.Name).ToList<BaseArticleGroup>());
                     ComboBoxFilterAvailabilityGroup.ItemsSource = cb.Items;
                     _resetting = false;
                 });
            }
            catch (Exception ex)
            {
                _resetting = false;

                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the article group combo directly, using only groups whose ArticleType is in
        /// _allowedArticleTypes, sorted by name.
        /// </summary>
        private void RefreshArticleGroups(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                this.CheckUIThread(this.Dispatcher, () =>
                {
                    _resetting = true;
                    BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(
                        ComboBoxFilterArticleGroup,
                        this._dataCollection.ArticleGroups.
                            Where(a => this._allowedArticleTypes.Contains(a.ArticleType)).
                            OrderBy(o => o.Name).ToList<BaseArticleGroup>());
                    _resetting = false;

                });
            }
            catch (Exception ex)
            {
                _resetting = false;
                ex.Log();
            }
        }

        /// <summary>
        /// Empties the chart and clears both dates and the article summary filter. A following
        /// RenderData then draws nothing, because it needs both dates.
        /// </summary>
        public void Clear()
        {
            GanttControl.ClearGantt();
            SetStartEndFilter(null, null);
            SetArticleSummaryFilter(null);
        }

        /// <summary>
        /// Enables or disables the filter and command controls together. Auto refresh is always
        /// unchecked at the end, whatever the argument.
        /// </summary>
        public void EnableUserControls(bool isEnabled)
        {
            this.ComboBoxPeriod.IsEnabled = isEnabled;
            this.DatePickerStart.IsEnabled = isEnabled;
            this.DatePickerEnd.IsEnabled = isEnabled;
            this.CheckBoxShowOffers.IsEnabled = isEnabled;
            this.CheckBoxShowConfirmations.IsEnabled = isEnabled;
            this.CheckBoxShowProcessProjects.IsEnabled = isEnabled;
            this.CheckBoxShowArchived.IsEnabled = isEnabled;
            this.CheckBoxShowArticleInstances.IsEnabled = isEnabled;
            this.ButtonFilterArticleSummary.IsEnabled = isEnabled;
            this.ComboBoxFilterAvailabilityGroup.IsEnabled = isEnabled;
            this.ComboBoxFilterArticleGroup.IsEnabled = isEnabled;
            this.ButtonReset.IsEnabled = isEnabled;
            this.ButtonSearch.IsEnabled = isEnabled;
            this.NumericUpDownAutoRefreshInterval.IsEnabled = isEnabled;
            this.CheckBoxMergeSameAmounts.IsEnabled = isEnabled;
            this.CheckBoxAutoRefresh.IsEnabled = isEnabled;

            // With _isInitialized off, the Unchecked handler neither saves false to the
            // configuration nor stops a running timer.
            _isInitialized = false;
            CheckBoxAutoRefresh.IsChecked = false;
            _isInitialized = true;
        }

        /// <summary>
        /// Fills every visible label, tooltip and default text from the translation collection by
        /// key.
        /// </summary>
        private void TranslateControls()
        {
            this.GanttControl.SliderToolTipImage.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGanttZoomInfo");
            this.LabelFirstDay.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormFirstDay");
            this.LabelLastDay.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormLastDay");
            this.CheckBoxShowOffers.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ShowOffers");
            this.CheckBoxShowConfirmations.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ShowConfirmations");
            this.CheckBoxShowProcessProjects.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ShowProcessProjects");
            this.CheckBoxShowArchived.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ShowArchived");
            this.CheckBoxShowArchived.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowArchivedEmploymentProcesses");
            this.CheckBoxShowArticleInstances.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ShowArticleInstances");
            this.CheckBoxShowArticleInstances.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowArticleInstances");
            this.ComboBoxFilterWarehouse.DefaultText = this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridWarehouse")+"...";
            this.ComboBoxFilterAvailabilityGroup.DefaultText = this._dataCollection.Configuration.TranslationCollection.GetTranslation("AvailabilityGroup") + "...";
            this.ComboBoxFilterAvailabilityGroup.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ComboBoxFilterArticlesByArticleGroup");
            this.TextBoxArticleSummary.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ChooseArticle");
            this.CheckBoxColorNonAvailableArticles.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormChangeColorForUnvailableArticles");
            this.CheckBoxColorNonAvailableArticles.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipHighlightNullArticles");
            this.LabelBlueprintWarning.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("WarningBlueprint");
            this.CheckBoxAutoRefresh.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxAutoRefresh");
            this.CheckBoxAutoRefresh.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefresh");
            this.CheckBoxMergeSameAmounts.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxMergeSameAmounts");
            this.CheckBoxMergeSameAmounts.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxMergeSameAmountsToolTip");
            this.NumericUpDownAutoRefreshInterval.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefreshInterval");
            this.CheckBoxUseCachedValues.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("PrecalculatedAvailabilities");
            this.ImageInfoCachedValues.ToolTip = this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoPrecalculatedAvailabilities");
            this.LabelCachedValuesLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormAvailabilitiesCalculatedLast");
        }

        /// <summary>
        /// Sets the dates and one article summary, then renders immediately. Unlike
        /// ButtonFilterArticleSummary_Click, callers get a chart without pressing Search.
        /// </summary>
        public void AugmentForm(ArticleSummary summary, DateTime? start, DateTime? end)
        {
            SetStartEndFilter(start, end);
            SetArticleSummaryFilter(summary);
            RenderData();
        }

        /// <summary>
        /// Binds the two routed commands to their handlers on this control and assigns them to the
        /// Search and Reset buttons, so the buttons run them through the command system.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandSearch, CommandSearchExecuted);
            this.CommandBindings.Add(commandBinding);
            this.ButtonSearch.Command = CommandSearch;

            CommandBinding commandBindingReset = new CommandBinding(CommandReset, CommandResetExecuted);
            this.CommandBindings.Add(commandBindingReset);
            this.ButtonReset.Command = CommandReset;
        }

        private void CommandSearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RenderData();
        }

        /// <summary>
        /// Restores the default filters. _resetting keeps the period handler quiet while fields
        /// change. Setting the period to null first guarantees that the final assignment is a real
        /// change, so that selection then fills the dates and renders.
        /// </summary>
        private void CommandResetExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _resetting = true;

            this.ComboBoxPeriod.SelectedItem = null;
            this.CheckBoxShowOffers.IsChecked = false;
            this.CheckBoxShowConfirmations.IsChecked = true;
            this.CheckBoxShowArchived.IsChecked = false;
            this.CheckBoxShowArticleInstances.IsChecked = false;
            this.ComboBoxFilterWarehouse.SelectedItems = new List<Warehouse>();
            // The article selection is cleared only when the chooser button is enabled. In the
            // modes that disable it, the externally supplied summary survives a reset.
            if (ButtonFilterArticleSummary.IsEnabled)
            {
                this.TextBoxArticleSummary.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ChooseArticle");
                this.LabelBlueprintWarning.Visibility = Visibility.Collapsed;
                this._articleSummaries = null;
            }
            
            this.ComboBoxFilterAvailabilityGroup.SelectedItems = new List<AvailabilityGroup>();
            this.ComboBoxFilterArticleGroup.SelectedItem = null;
            _resetting = false;

            // Runs after _resetting is cleared, so ComboBoxPeriod_SelectionChanged handles it
            // normally and triggers RenderData.
            this.ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus3Plus30;
        }

        /// <summary>
        /// Configures selection and zoom text on the Gantt control, builds the fixed fill brushes
        /// from hex strings, and passes translated month and weekday names to
        /// nGanttGeneralController.
        /// </summary>
        private void InitializeGanttControl()
        {
            this.GanttControl.TaskSelectionMode = nGantt.GanttControl.SelectionMode.CommandVisible;
            this.GanttControl.AllowUserSelection = true;
            this.GanttControl.ZoomTranslation = this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridZoom");
            // The row font size is saved back to the configuration on each render and on Unloaded,
            // so it carries over between sessions.
            this.GanttControl.RowFontSize = this._dataCollection.Configuration.RowFontSize;

            this._brushConverter = new BrushConverter();
            this._orangeBrush = (Brush)_brushConverter.ConvertFromString("#FFFFC900");
            this._blueBrush = (Brush)_brushConverter.ConvertFromString("#FF83D0E4");
            this._darkBlueBrush = (Brush)_brushConverter.ConvertFromString("#FFD283C6");
            this._grayBrush = (Brush)_brushConverter.ConvertFromString("#77CCCCCC");
            this._greenBrush = (Brush)_brushConverter.ConvertFromString("#FF96E39B");
            this._yellowBrush = (Brush)_brushConverter.ConvertFromString("#FFFAF09B");
            this._redBrush = (Brush)_brushConverter.ConvertFromString("#FFFA9B9D");
            this._purpleblueBrush = (Brush)_brushConverter.ConvertFromString("#FF9698E3");

            // Month keys run from 0 to 11 for January to December, one less than DateTime.Month.
            var monthNames = new Dictionary<int, string>
            {
                { 0, _dataCollection.Configuration.TranslationCollection.GetTranslation("January") },
                { 1, _dataCollection.Configuration.TranslationCollection.GetTranslation("February") },
                { 2, _dataCollection.Configuration.TranslationCollection.GetTranslation("March") },
                { 3, _dataCollection.Configuration.TranslationCollection.GetTranslation("April") },
                { 4, _dataCollection.Configuration.TranslationCollection.GetTranslation("May") },
                { 5, _dataCollection.Configuration.TranslationCollection.GetTranslation("June") },
                { 6, _dataCollection.Configuration.TranslationCollection.GetTranslation("July") },
                { 7, _dataCollection.Configuration.TranslationCollection.GetTranslation("August") },
                { 8, _dataCollection.Configuration.TranslationCollection.GetTranslation("September") },
                { 9, _dataCollection.Configuration.TranslationCollection.GetTranslation("October") },
                { 10, _dataCollection.Configuration.TranslationCollection.GetTranslation("November") },
                { 11, _dataCollection.Configuration.TranslationCollection.GetTranslation("December") },
            };

            // Weekday keys run from 0 for Sunday to 6 for Saturday, the same numbering as
            // System.DayOfWeek.
            Dictionary<int, string> dayNames = new Dictionary<int, string>
            {
                { 0, _dataCollection.Configuration.TranslationCollection.GetTranslation("SundayShort") },
                { 1, _dataCollection.Configuration.TranslationCollection.GetTranslation("MondayShort") },
                { 2, _dataCollection.Configuration.TranslationCollection.GetTranslation("TuesdayShort") },
                { 3, _dataCollection.Configuration.TranslationCollection.GetTranslation("WednesdayShort") },
                { 4, _dataCollection.Configuration.TranslationCollection.GetTranslation("ThursdayShort") },
                { 5, _dataCollection.Configuration.TranslationCollection.GetTranslation("FridayShort") },
                { 6, _dataCollection.Configuration.TranslationCollection.GetTranslation("SaturdayShort") },
            };

            nGanttGeneralController.MonthNames = monthNames;
            nGanttGeneralController.DayNames = dayNames;

        }

        /// <summary>
        /// Rebuilds the four context menu entries. Each pairs a click action with a predicate that
        /// decides whether it applies to the current selection.
        /// </summary>
        private void SetGanttTaskContextMenu(bool showArticleInstances)
        {
            _ganttTaskContextMenuItems.Clear();
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditArticleClicked, CanEditArticle, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditArticle")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditProcessClicked, CanEditProcess, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProcess")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditProcessProjectClicked, CanEditProcessProject, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditProcessProject")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(ProcessAssignInstancesClicked, CanAssignInstances, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditRentalInstances")));
            GanttControl.GanttTaskContextMenuItems = _ganttTaskContextMenuItems;

        }

        /// <summary>
        /// Each Can* predicate ignores its argument and reads GanttControl.SelectedItems itself. It
        /// is true only for exactly one selected task.
        /// </summary>
        private bool CanEditProcessProject(List<GanttTask> selectedTasks)
        {
            selectedTasks = GanttControl.SelectedItems;

            if (selectedTasks != null && selectedTasks.Count == 1)
            {
                // Only reservation tasks carry a ProcessProject, and only a user with the
                // PROCESSPROJECT/EDIT right may open it.
                if (selectedTasks.FirstOrDefault().Item is ArticleReservationHelper helper
                    && helper.ProcessProject != null)
                {
                    return UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                        _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSPROJECT",
                        "EDIT");
                }
            }

            return false;
        }
            /// <summary>
            /// True for one selected task that has a process hashcode, when the process is not an
            /// inventory process and the user holds PROCESS/EDIT.
            /// </summary>
            private bool CanEditProcess(List<GanttTask> selectedTasks)
        {
            selectedTasks = GanttControl.SelectedItems;

            if (selectedTasks != null && selectedTasks.Count == 1)
            {
                if (!string.IsNullOrEmpty(selectedTasks.First().ProcessHashcode))
                {
                    var process = _dataCollection.Processes[selectedTasks.First().ProcessHashcode];
                    // If the lookup returns null, the comparison is still true, so the result
                    // falls through to the rights check.
                    if (process?.ProcessType != ProcessType.InventoryProcess)
                    {
                        return UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                            _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS",
                            "EDIT");
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The article edit right is checked before the selection is looked at. Position helpers
        /// qualify when they carry an instance or a summary, and summary or instance items always
        /// qualify.
        /// </summary>
        private bool CanEditArticle(List<GanttTask> selectedTasks)
        {
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "EDIT"))

            {
                return false;
            }

            selectedTasks = GanttControl.SelectedItems;

            if (selectedTasks != null && selectedTasks.Count == 1)
            {
                if (selectedTasks.First().Item is ArticlePositionHelper helper)
                {
                    return helper.Article != null || helper.ArticleSummary != null;
                }
                else if (selectedTasks.First().Item is ArticleSummary || selectedTasks.First().Item is ArticleInstance)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Instance assignment needs PROCESS/EDIT and one selected task whose process exists and is
        /// not archived. When release-for-dispo is on, the process must also be released. It must
        /// be an offer or a confirmation and neither an absence nor an inventory process.
        /// </summary>
        private bool CanAssignInstances(List<GanttTask> selectedTasks)
        {
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"))
            {
                return false;
            }

            selectedTasks = GanttControl.SelectedItems;

            if (selectedTasks != null && selectedTasks.Count == 1)
            {
                if (!string.IsNullOrEmpty(selectedTasks[0].ProcessHashcode))
                {
                    var processHashcode = selectedTasks[0].ProcessHashcode;

                    var process = _dataCollection.GetProcess(processHashcode);
                    if (process != null)
                    {
                        if (!process.IsArchived)
                        {
                            if (!_dataCollection.IxriNoSettings.UseReleaseProcessForDispo || process.ReleasedForDispo)
                            {
                                if (process.ProcessVariation == ProcessVariation.Offer || process.ProcessVariation == ProcessVariation.Confirmation)
                                {
                                    if (process.ProcessType != ProcessType.AbsenceProcess)
                                    {
                                        return process.ProcessType != ProcessType.InventoryProcess;
                                    }
                                }
                            }
                        }
                        // The process exists but failed one of the nested conditions above.
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the process project of the first selected reservation task in an editor tab and
        /// then re-renders, so changes made there are reflected.
        /// </summary>
        private void EditProcessProjectClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    
                    if (ganttTask[0].Item is ArticleReservationHelper helper
                        && helper.ProcessProject != null)
                    {
                        _tabManager.EditObject(_owner, this._dataCollection, helper.ProcessProject);
                        RenderData();
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resolves the first task's process hashcode to a process and opens it for editing, then
        /// re-renders. Tasks without a resolvable process do nothing.
        /// </summary>
        private void EditProcessClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    var processHashcode = ganttTask[0].ProcessHashcode;

                    var process = _dataCollection.GetProcess(processHashcode);
                    if (process != null)
                    {
                        _tabManager.EditObject(_owner, this._dataCollection, process);
                        RenderData();
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Picks what to edit from a single selected task. When a position helper carries both an
        /// instance and a summary, the instance wins, because it is checked first below.
        /// </summary>
        private void EditArticleClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count == 1)
                {
                    ArticleInstance article = null;
                    ArticleSummary articleSummary = null;

                    if (ganttTask.First().Item is ArticlePositionHelper helper)
                    {
                        if (helper.Article != null)
                        {
                            article = helper.Article;
                        }
                        if (helper.ArticleSummary != null)
                        {
                            articleSummary = helper.ArticleSummary;
                        }
                    }
                    else if (ganttTask.First().Item is ArticleSummary)
                    {
                        articleSummary = ganttTask.First().Item as ArticleSummary;
                    }
                    else if (ganttTask.First().Item is ArticleInstance)
                    {
                        article = ganttTask.First().Item as ArticleInstance;
                    }

                    if (article != null)
                    {
                        _tabManager.EditObject(_owner, this._dataCollection, article);
                        RenderData();
                    }
                    else if (articleSummary != null)
                    {
                        _tabManager.EditObject(_owner, this._dataCollection, articleSummary);
                        RenderData();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the instance choose dialog for the first task's process without preselecting a
        /// position.
        /// </summary>
        private void ChangeArticleAssignmentClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    var processHashcode = ganttTask[0].ProcessHashcode;

                    var selectedProcess = _dataCollection.GetProcess(processHashcode);
                    if (selectedProcess != null)
                    {
                        OpenInstanceChooseHandler(selectedProcess);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Like ChangeArticleAssignmentClicked, but when the task comes from a position helper, its
        /// position hashcode is passed so the dialog preselects that position.
        /// </summary>
        private void ProcessAssignInstancesClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    var processHashcode = ganttTask[0].ProcessHashcode;

                    var selectedProcess = _dataCollection.GetProcess(processHashcode);

                    string positionHashcode = null;
                    if (ganttTask[0].Item is ArticlePositionHelper articlePositionHelper)
                    {
                        positionHashcode = articlePositionHelper.PositionHashcode;
                    }

                    if (selectedProcess != null)
                    {
                        OpenInstanceChooseHandler(selectedProcess, positionHashcode);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Loads the process with the given flags, opens the injected instance choose dialog
        /// modally with _allowedArticleTypes, and re-renders only if the dialog reports Saved.
        /// </summary>
        private void OpenInstanceChooseHandler(Process selectedProcess, string positionHashcode = null)
        {
            selectedProcess.Load(false, true, false, false, false, false, false, false, false, false, true);
            DeviceAssignmentStatus.GetRentalArticleTypes().AddRange(DeviceAssignmentStatus.GetSellingArticleTypes());

            var instanceChooseHandler = Di.Get<IInstanceChooseHandler>();
            instanceChooseHandler.Initialize(_owner, DataCollection.CurrentInstance);
            instanceChooseHandler.Owner = _owner;
            instanceChooseHandler.AugmentForm(selectedProcess, _allowedArticleTypes);

            if (!string.IsNullOrEmpty(positionHashcode))
            {
                instanceChooseHandler.PreselectPosition(positionHashcode);
            }

            instanceChooseHandler.ShowDialog();

            if (instanceChooseHandler.Saved)
            {
                RenderData();
            }
        }

        /// <summary>
        /// The single entry point for drawing. It does nothing while another render runs or before
        /// Initialize is done. Otherwise it refreshes the cache state, saves the filter settings
        /// and rebuilds the chart when both dates are set. The splash screen can be turned off for
        /// the silent timer refresh.
        /// </summary>
        public void RenderData(bool showSplashscreen = true)
        {
            if (!_filtering && _isInitialized)
            {
                if (showSplashscreen)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                }

                try
                {
                    _filtering = true;

                    //check if availabilities are available and update user control if necessary
                    var dateLastAvailabilitiesCalculated = TemporaryWarehouseAvailabilityController.GetDateLastAvailabilitiesCalculated();
                    // If no cached availabilities exist, the cached-values option is forced off
                    // and locked, both in the UI and in the configuration, before any data is
                    // read.
                    if (dateLastAvailabilitiesCalculated == null)
                    {
                        LabelCachedValuesDate.Content = "-";
                        CheckBoxUseCachedValues.IsChecked = false;
                        CheckBoxUseCachedValues.IsEnabled = false;
                        _dataCollection.Configuration.UseCachedAvailabilityValues = false;
                    }
                    else
                    {
                        LabelCachedValuesDate.Content =
                            dateLastAvailabilitiesCalculated.Value.ToString(_dataCollection.Configuration
                                .DateFormat.DateFormat);
                        CheckBoxUseCachedValues.IsEnabled = true;
                    }

                    //Save settings
                    this._dataCollection.Configuration.AvailabilityOverviewUserControlFilterWarehousesSelected =
                        this.ComboBoxFilterWarehouse.SelectedItems != null
                            ? this.ComboBoxFilterWarehouse.SelectedItems.Cast<Warehouse>().Select(s => s.Hashcode)
                                .ToList()
                            : null;
                    // The selections are saved on every render, so Initialize can restore them the
                    // next time the control is created.
                    this._dataCollection.Configuration
                            .AvailabilityOverviewUserControlFilterAvailabilityGroupsSelected =
                        BaseArticleGroupController.GetSelectedGroupHashcodesFromMultiComboBox(
                            this.ComboBoxFilterAvailabilityGroup.SelectedItems);
                    _dataCollection.Configuration.RowFontSize = this.GanttControl.RowFontSize;

                    //Generate Data for Gantt
                    if (DatePickerStart.SelectedDate != null)
                    {
                        if (DatePickerEnd.SelectedDate != null)
                        {
                            // The checkboxes are read with .Value, so each must hold true or false
                            // here and not the indeterminate state.
                            var showArchived = CheckBoxShowArchived.IsChecked.Value;
                            var showArticleInstances = CheckBoxShowArticleInstances.IsChecked.Value;
                            var showOffers = CheckBoxShowOffers.IsChecked.Value;
                            var showConfirmations = CheckBoxShowConfirmations.IsChecked.Value;
                            var showProcessProjects = CheckBoxShowProcessProjects.IsChecked.Value;
                            var colorNonAvailableArticles = CheckBoxColorNonAvailableArticles.IsChecked.Value;
                            var mergeSameAmounts = CheckBoxMergeSameAmounts.IsChecked.Value;

                            var date = DatePickerEnd.SelectedDate.Value;
                            // The end is moved to 23:59:59 of the chosen day so tasks on the last
                            // selected day fall inside the range. An end date of the 10th becomes
                            // the 10th at 23:59:59.
                            var endTime = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);

                            CreateData(DatePickerStart.SelectedDate.Value, endTime, showArchived, showOffers, showConfirmations, showProcessProjects, colorNonAvailableArticles, showArticleInstances, mergeSameAmounts);
                            
                        }
                    }

                    // Runs even when a date is missing, so the colour of zero-amount tasks always
                    // follows the checkbox.
                    this.ChangeGanttTaskBackground();
                    
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    _filtering = false;
                    if (showSplashscreen)
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the Gantt control to the new range, reapplies row size and context menu, turns
        /// the chosen checkboxes into a list of process variations, and hands everything to
        /// RenderDataForProcesses.
        /// </summary>
        private void CreateData(DateTime startTime, DateTime endTime, bool showArchived, bool showOffers, bool showConfirmations, bool showProcessProjects, bool colorNonAvailableArticles, bool showArticleInstances, bool mergeSameAmounts)
        {
            GanttControl.ClearGantt();

            //set row height and font size on reloading
            GanttControl.RowFontSize = _dataCollection.Configuration.RowFontSize;

            GanttControl.Initialize(startTime, endTime);
            // Row height is twice the font size, for example 24 for a font size of 12.
            GanttControl.RowHeightSlider.Value = GanttControl.RowFontSize * 2;
            SetGanttTaskContextMenu(showArticleInstances);

            if (showArticleInstances)
            {
                GanttControl.ActivateGanttTaskDrag = true;
            }

            // Offers bring in inquiries too, and confirmations bring in orders.
            // CreateGanttTaskForHelper drops every position whose process variation is not in this
            // list.
            var processVariations = new List<ProcessVariation>();
            if (showOffers)
            {
                processVariations.Add(ProcessVariation.Offer);
                processVariations.Add(ProcessVariation.Inquiry);
            }
            if (showConfirmations)
            {
                processVariations.Add(ProcessVariation.Confirmation);
                processVariations.Add(ProcessVariation.Order);
            }

            // With neither box checked, the list holds only Undefined, so positions of the listed
            // variations above are all hidden while the availability rows still render.
            if (processVariations.Count == 0)
            {
                processVariations.Add(ProcessVariation.Undefined);
            }

            RenderDataForProcesses(startTime, endTime, processVariations, showProcessProjects, showArchived,
                colorNonAvailableArticles, showArticleInstances, mergeSameAmounts);
        }

        /// <summary>
        /// Builds the chart for _articleSummaries. The summaries are re-read by hashcode, then
        /// helpers are calculated. Warehouse entries are filtered by the warehouse combo and
        /// grouped per summary. Each summary gets a row group with warehouse day-amount rows,
        /// summary-level reservation and position tasks, and optionally one subgroup per warehouse
        /// with a row per article instance.
        /// </summary>
        private void RenderDataForProcesses(DateTime startTime, DateTime endTime, List<ProcessVariation> processVariations, bool showProcessProjects, bool showArchived, bool colorNonAvailableArticles, bool showArticleInstances, bool mergeSameAmounts)
        {
            if (this._articleSummaries != null && this._articleSummaries.Count > 0)
            {
                List<ArticleSummary> summaries = new List<ArticleSummary>();
                foreach (var summary in this._articleSummaries)
                {
                    // Each summary is replaced by the current instance from the data collection.
                    // Hashcodes that no longer resolve are dropped, so deleted summaries disappear
                    // from the filter.
                    var loadedSummary = _dataCollection.ArticleSummaries[summary.Hashcode];
                    if(loadedSummary!=null)
                        summaries.Add(loadedSummary);
                }
                this._articleSummaries = summaries;

                this.CalculateAvailabilitiesForArticle(this._articleSummaries, startTime, endTime, showProcessProjects, showArticleInstances, 
                    CheckBoxUseCachedValues.IsChecked ?? false,
                    out _warehouseHelperParents, out _articlePositionHelper, out _articleReservationHelper);

                // Group WarehouseHelperParents by ArticleSummary

                var selectedWarehouses = ComboBoxFilterWarehouse.SelectedItems?.Cast<Warehouse>().ToList();

                // Entries are kept when they have no warehouse, when no warehouse is selected, or
                // when their warehouse is selected. The all-warehouses entry sorts first and
                // unknown-warehouse entries sort last. GroupBy keeps the order in which each
                // summary hashcode first appears.
                var warehouseParentGroups = _warehouseHelperParents
                    .Where(h=>h.Warehouse==null || selectedWarehouses.Count==0 || selectedWarehouses.Contains(h.Warehouse))
                    .OrderByDescending(p => p.IsAllWarehousesEntry).ThenBy(g => g.IsUnknownWarehouse).ThenBy(g=>g.Warehouse?.Name).ThenBy(g=>g.ArticleSummary.Name).ThenBy(w=>w.ArticleSummary.Hashcode).GroupBy(w=>w.ArticleSummary.Hashcode);

                // Lookups return an empty sequence for a summary without helpers, so the indexing
                // below never fails for a missing key.
                var positionHelperGroups = _articlePositionHelper.ToLookup(w=>w.ArticleSummary.Hashcode);
                var reservationsHelperGroups = _articleReservationHelper.ToLookup(w => w.ArticleSummary.Hashcode);
                
                foreach (var articleSummaryHashcode in warehouseParentGroups)
                {
                    var articleSummary = _dataCollection.GetArticleSummary(articleSummaryHashcode.Key);
                    if (articleSummary != null)
                    {
                        // The header is the availability groups column, or a translated "no group"
                        // text, followed by " | " and the summary name. Groups "A" and name "B"
                        // give "A | B".
                        var groupName = new StringBuilder();
                        if (articleSummary.AvailabilityGroups == null || articleSummary.AvailabilityGroups.Count == 0)
                        {
                            groupName.Append(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridNoAvailabilityGroup"));
                        }
                        else
                        {
                            groupName.Append(articleSummary.AvailabilityGroupsColumn);
                        }
                        groupName.Append(" | ");
                        groupName.Append(articleSummary.Name);
                        var rowGroupHeader = groupName.ToString();
                        var ganttAvailabilityGroupRowGroup = this.GanttControl.CreateGanttRowGroup(rowGroupHeader);


                        // The unknown-warehouse rows are shown only when the placeholder for the
                        // unknown warehouse is among the selected warehouse entries.
                        var needUnknownWarehouse = ComboBoxFilterWarehouse.SelectedItems.Cast<Warehouse>().Select(s=>s.Hashcode)
                            .Any(s => s == ID_DUMMY_WAREHOUSE_UNKNOWN);

                        foreach (var helperParent in articleSummaryHashcode.OrderByDescending(p => p.IsAllWarehousesEntry).ThenBy(g => g.IsUnknownWarehouse).ThenBy(g=>g.Warehouse))
                        {
                            // skip this warehouse in case it's unknown and a warehouse filter is chosen, but
                            // the unknown warehouse is no longer checked
                            if (helperParent.IsUnknownWarehouse && !needUnknownWarehouse)
                                continue;

                            //don't show warehouses with only amount 0
                            if(helperParent.IsUnknownWarehouse && helperParent.ArticleSummaryWarehouseDayAmountHelpers.All(asda=>asda.Amount==0))
                                continue;

                            // Each warehouse entry becomes one row in the summary's group. The
                            // warehouse is stored as the row item.
                            var warehouseName = this.GetWarehouseName(helperParent);
                            var ganttWarehouseRow = this.GanttControl.CreateGanttRow(ganttAvailabilityGroupRowGroup, warehouseName, string.Empty, helperParent.Warehouse);



                            this.RenderArticleSummaryRow(colorNonAvailableArticles, helperParent, warehouseName, ganttWarehouseRow, mergeSameAmounts);
                        }
                        //Render Mobile orders and projects
                        var articleReservation = reservationsHelperGroups[articleSummaryHashcode.Key].Where(h=>h.Article==null).ToList();
                        CreateGanttTaskForHelperNonConcurrent(processVariations, showArchived, articleReservation, ganttAvailabilityGroupRowGroup);

                        //Render offers and orders
                        var articlePositionHelper = positionHelperGroups[articleSummaryHashcode.Key].Where(h=>h.Article == null).ToList();
                        this.CreateGanttTaskForHelperNonConcurrent(processVariations, showArchived, articlePositionHelper, ganttAvailabilityGroupRowGroup);

                        //Render availabilities per article instances
                        if (showArticleInstances)
                        {
                            foreach (var helperParent in articleSummaryHashcode.OrderByDescending(p => p.IsAllWarehousesEntry).ThenBy(g => g.IsUnknownWarehouse).ThenBy(g=>g.Warehouse))
                            {
                                // Warehouse entries whose instance amounts are all zero get no
                                // instance subgroup.
                                if(helperParent.ArticleInstanceWarehouseDayAmountHelpers.All(hp=>hp.Amount==0))
                                    continue;

                                // Same naming rule as GetWarehouseName: all-warehouses text,
                                // unknown-warehouse text for an unknown or missing warehouse,
                                // otherwise the warehouse name.
                                var warehouseName = helperParent.IsAllWarehousesEntry
                                    ? this._dataCollection.GetTranslation("GridAll")
                                    : helperParent.IsUnknownWarehouse || helperParent.Warehouse == null ? this._dataCollection.GetTranslation("UnknownWarehouseName") : helperParent.Warehouse.Name;

                                var articleRowGroup = new ExpandableGanttRowGroup
                                {
                                    Name = warehouseName,
                                    IsExpanded = true,
                                    Item = helperParent.Warehouse
                                };
                                ganttAvailabilityGroupRowGroup.RowGroups.Add(articleRowGroup);

                                // Group ArticleInstancePositionHelper by ArticleInstance
                                foreach (var articleGroup in helperParent.ArticleInstanceWarehouseDayAmountHelpers.GroupBy(a => a.Article).OrderBy(g => g.Key?.NameAndNumber))
                                {
                                    // Outside the all-warehouses entry, an instance whose amounts
                                    // are zero on every day is skipped. In the totals entry, every
                                    // instance is listed.
                                    if (!helperParent.IsAllWarehousesEntry)
                                    {
                                        // Check result, is unavailable under all circumstance?
                                        if (articleGroup.All(h => h.Amount == 0))
                                            continue;
                                    }

                                    // Offset parts and archived instances never get a row,
                                    // although they still count in the grouping.
                                    if (!articleGroup.Key.IsOffsetPart && !articleGroup.Key.IsArchived)
                                    {
                                        var articleRow = this.RenderArticleInstances(colorNonAvailableArticles, warehouseName, articleRowGroup, articleGroup, mergeSameAmounts);

                                        //Render Mobile orders and projects
                                        var articleInstanceReservation = reservationsHelperGroups[articleSummaryHashcode.Key].Where(h => h.Article != null && h.Article.Hashcode == articleGroup.Key.Hashcode 
                                        && (h.ProcessProject?.SourceWarehouse?.Hashcode == helperParent.Warehouse?.Hashcode 
                                            || h.ProcessProject?.TargetWarehouse?.Hashcode == helperParent.Warehouse?.Hashcode)).ToList();
                                        this.CreateGanttTaskForHelperNonConcurrent(processVariations, showArchived, articleInstanceReservation, articleRowGroup, articleRow);

                                        //Render offers and orders
                                        var articleInstancePositionHelper = positionHelperGroups[articleSummaryHashcode.Key].Where(h=>h.Article!=null && h.Article.Hashcode == articleGroup.Key.Hashcode 
                                            && (h.Process?.SourceWarehouse?.Hashcode == helperParent.Warehouse?.Hashcode 
                                                || h.Process?.TargetWarehouse?.Hashcode == helperParent.Warehouse?.Hashcode)).ToList();
                                        // Position tasks are drawn on the instance row first, and
                                        // overflow into new rows of the subgroup only when they
                                        // overlap.
                                        this.CreateGanttTaskForHelperNonConcurrent(processVariations, showArchived, articleInstancePositionHelper, articleRowGroup, articleRow);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Applied after all tasks are added, including when no summaries were selected.
            GanttControl.UpdateTaskFontSize();
        }

        /// <summary>
        /// Gives the display name for a warehouse entry. The all-warehouses flag is checked before
        /// the unknown flag, so an entry with both gets the "all" label.
        /// </summary>
        private string GetWarehouseName(ArticleWarehouseDayAmountHelperParent helperParent)
        {
            if (helperParent.IsAllWarehousesEntry)
            {
                return this._dataCollection.GetTranslation("GridAll");
            }

            if (helperParent.IsUnknownWarehouse || helperParent.Warehouse == null)
            {
                return this._dataCollection.GetTranslation("UnknownWarehouseName");
            }

            return helperParent.Warehouse.Name;
        }

        /// <summary>
        /// Draws one task per day from the amounts sorted by date, or one task per run of equal
        /// amounts when merging. A day bar spans 01:00 to 23:00, so a merged bar runs from 01:00 on
        /// its first day to 23:00 on its last.
        /// </summary>
        private void RenderArticleSummaryRow(bool colorNonAvailableArticles,
            ArticleWarehouseDayAmountHelperParent helperParent, string warehouseName,
            GanttRow ganttWarehouseRow, bool mergeSameAmounts)
        {
            GanttTask lastTask = null;
            ArticleWarehouseDayAmountHelper lastHelper = null;
            foreach (var helper in helperParent.ArticleSummaryWarehouseDayAmountHelpers.OrderBy(h => h.Date))
            {
                var startTime = new DateTime(helper.Date.Year, helper.Date.Month, helper.Date.Day, 1, 0, 0);
                var endTime = new DateTime(helper.Date.Year, helper.Date.Month, helper.Date.Day, 23, 0, 0);

                // Merging extends the previous task instead of adding one. Amounts 5, 5, 3 on
                // three days give a "5" bar over days one and two and a "3" bar on day three.
                if (mergeSameAmounts && lastTask != null && lastHelper != null && lastHelper.Amount == helper.Amount)
                {
                    lastTask.End = endTime;
                }
                else
                {
                    // The period tooltip is a fixed text that ends with the warehouse name.
                    var periodToolTip = $"Entspricht der Verfügbarkeit am Standort {warehouseName}";
                    Brush helperBrush;
                    // Negative amounts are always red. Zero is red only when non-available
                    // articles are to be coloured, and green otherwise. ChangeGanttTaskBackground
                    // later recolours only tasks named "0".
                    if (helper.Amount < 0 || (helper.Amount == 0 && colorNonAvailableArticles))
                    {
                        helperBrush = this._redBrush;
                    }
                    else
                    {
                        helperBrush = this._greenBrush;
                    }

                    lastTask = new GanttTask
                    {
                        Start = startTime,
                        End = endTime,
                        Name = helper.Amount.ToString(),
                        BackgroundBrush = helperBrush,
                        OverridePeriodToolTip = periodToolTip,
                        Item = helperParent.ArticleSummary
                    };

                    this.GanttControl.AddGanttTask(ganttWarehouseRow, lastTask);
                }

                // lastHelper is updated after every helper, merged or not, so the comparison is
                // always with the previous day.
                lastHelper = helper;
            }
        }

        /// <summary>
        /// Creates the row for one instance, labelled with its name, serial number and broken
        /// state, with the instance as the row item. Its tasks are added afterwards by
        /// CreateGanttTaskForHelperNonConcurrent.
        /// </summary>
        private GanttRow RenderArticleInstances(bool colorNonAvailableArticles, string warehouseName, ExpandableGanttRowGroup ganttWarehouseRowGroup, IGrouping<ArticleInstance, ArticleInstanceWarehouseDayAmountHelper> articleGroup, bool mergeSameAmounts)
        {
            var ganttArticleRow = this.GanttControl.CreateGanttRow(ganttWarehouseRowGroup, articleGroup.Key.NameAndSerialNumberAndIsBroken, string.Empty, articleGroup.Key);

            return ganttArticleRow;
        }

        /// <summary>
        /// Packs helpers into rows so no row holds overlapping tasks. Each helper goes into the
        /// first existing row that reports no overlap, and a new unnamed row is created otherwise.
        /// Helpers A over days 1 to 5, B over days 3 to 8 and C over days 6 to 9 give A and C in
        /// row one and B in row two.
        /// </summary>
        private void CreateGanttTaskForHelperNonConcurrent(List<ProcessVariation> processVariations, bool showArchived, IEnumerable<ArticleAvailabilityHelperBase> helpers, ExpandableGanttRowGroup ganttRowGroup, GanttRow articleRow = null)
        {
            List<GanttRow> rows = new List<GanttRow>();
            // A given instance row is the first candidate, so instance tasks stay on the
            // instance's own row unless they collide.
            if (articleRow != null)
            {
                rows.Add(articleRow);
            }

            foreach (var helper in helpers)
            {
                // Helpers without both dates cannot be placed and are skipped.
                if (helper.FirstWorkingDay == null)
                {
                    continue;
                }
                if (helper.LastWorkingDay == null)
                {
                    continue;
                }

                GanttRow row = null;
                foreach (var r in rows)
                {
                    var result = r.IsDateRangeOverlapping(helper.FirstWorkingDay.Value, helper.LastWorkingDay.Value);
                    if (!result)
                    {
                        row = r;
                        break;
                    }
                }
                if (row == null)
                {
                    row = this.GanttControl.CreateGanttRow(ganttRowGroup, string.Empty, string.Empty);
                    rows.Add(row);
                }

                // The matching overload decides whether the helper becomes a process task or a
                // project task.
                if (helper is ArticlePositionHelper h)
                {
                    this.CreateGanttTaskForHelper(row, h, processVariations, showArchived);
                }
                else if(helper is ArticleReservationHelper hr)
                {
                    this.CreateGanttTaskForHelper(row, hr, processVariations, showArchived);
                }
            }
        }
        /// <summary>
        /// Draws one process position task, or nothing when the process is archived and archived
        /// items are hidden, or when its variation is not in the list. Exclusion works by setting
        /// helper.Process to null on the shared helper object.
        /// </summary>
        private void CreateGanttTaskForHelper(GanttRow ganttRow, ArticlePositionHelper helper, List<ProcessVariation> processVariations, bool showArchived)
        {
            if (helper.Process?.IsArchived == true && showArchived == false)
            {
                helper.Process = null;
            }

            if (processVariations.Contains(helper.Process?.ProcessVariation) == false)
            {
                helper.Process = null;
            }

            if (helper.Process != null)
            {
                // Confirmations and orders use the blue brush and other variations the orange one.
                // Inventory processes override this with yellow, and otherwise archived processes
                // or broken instances override it with gray.
                var helperBrush = (helper.Process.ProcessVariation == ProcessVariation.Confirmation || helper.Process.ProcessVariation == ProcessVariation.Order ? _blueBrush : _orangeBrush);
                Brush borderBrush = null;
                if (helper.Process.ProcessType == ProcessType.InventoryProcess)
                {
                    helperBrush = this._yellowBrush;
                }
                else if (helper.Process.IsArchived || (helper.Article!=null && helper.Article.IsBroken))
                {
                    helperBrush = this._grayBrush;
                }
            
                // A warehouse colour code takes the fill, and the colour chosen above becomes the
                // border. The source warehouse's ColorCode must be a string that BrushConverter
                // accepts.
                if (!string.IsNullOrEmpty(helper.Process.SourceWarehouse?.ColorCode))
                {
                    borderBrush = helperBrush;
                    helperBrush = (Brush)_brushConverter.ConvertFromString(helper.Process.SourceWarehouse.ColorCode);
                }

                string taskName, toolTipText;
                // Inventory tasks show the amount, event, a translated inventory label and the
                // target warehouse. Other tasks show the amount, event, identifier, source ->
                // target, type and variation, and their tooltip appends the timetable after a
                // blank line.
                if (helper.Process.ProcessType == ProcessType.InventoryProcess)
                {
                    taskName = $"{helper.ChargedAmount} | {helper.Process.EventName} | {_dataCollection.GetTranslation("Inventory")} | {helper.Process.TargetWarehouse?.Name}";
                    var periodToolTip = taskName;
                    toolTipText = periodToolTip;
                    }
                else
                {
                    taskName = $"{helper.ChargedAmount} | {helper.Process.EventName} | {helper.Process.Identifier} | {helper.Process.SourceWarehouse?.Name} -> {helper.Process.TargetWarehouse?.Name} | {helper.Process.ProcessType.ShortDisplayName} {helper.Process.ProcessVariation.DisplayShortName}";
                    var periodToolTip = taskName;
                    toolTipText = $"{periodToolTip}{Environment.NewLine}{Environment.NewLine}{TimetableController.TimetableToText(helper.Process.Timetable)}";
                }

                // ProcessHashcode on the task is what CanEditProcess, CanAssignInstances and the
                // click handlers use to find the process. The helper item is what dragging and the
                // article actions read.
                this.GanttControl.AddGanttTask(ganttRow, new GanttTask()
                {
                    Start = helper.FirstWorkingDay.Value,
                    End = helper.LastWorkingDay.Value,
                    ProcessHashcode = helper.Process.Hashcode,
                    Item = helper,
                    Name = taskName,
                    BackgroundBrush = helperBrush,
                    BorderBrush = borderBrush,
                    OverrideToolTip = toolTipText
                });
            }
        }
        /// <summary>
        /// Draws one project reservation task when the project exists and is either not archived or
        /// archived items are shown. It uses the dark blue brush, or gray when archived, with the
        /// same warehouse colour-and-border swap as position tasks.
        /// </summary>
        private void CreateGanttTaskForHelper(GanttRow ganttRow, ArticleReservationHelper helper, List<ProcessVariation> processVariations, bool showArchived)
        {

            if (helper.ProcessProject != null && (helper.ProcessProject.IsArchived == false | showArchived))
            {
                var helperBrush = _darkBlueBrush;
                Brush borderBrush = null;
                if (helper.ProcessProject.IsArchived)
                {
                    helperBrush = this._grayBrush;
                }

                if (!string.IsNullOrEmpty(helper.ProcessProject.SourceWarehouse?.ColorCode))
                {
                    borderBrush = helperBrush;
                    helperBrush = (Brush)_brushConverter.ConvertFromString(helper.ProcessProject.SourceWarehouse.ColorCode);
                }

                var taskName = $"{helper.ChargedAmount} | {helper.ProcessProject.Name} | {helper.ProcessProject.Number} | {helper.ProcessProject.SourceWarehouse?.Name} -> {helper.ProcessProject.TargetWarehouse?.Name} | {helper.ProcessProject.ProcessProjectStatus}";
                var periodToolTip = taskName;
                var toolTipText = $"{periodToolTip}{Environment.NewLine}{Environment.NewLine}{TimetableController.TimetableToText(helper.ProcessProject.TimeTableEntries)}";

                this.GanttControl.AddGanttTask(ganttRow, new GanttTask()
                {
                    Start = helper.FirstWorkingDay.Value,
                    End = helper.LastWorkingDay.Value,
                    Item = helper,
                    Name = taskName,
                    BackgroundBrush = helperBrush,
                    BorderBrush = borderBrush,
                    OverrideToolTip = toolTipText
                });
            }
        }

        /// <summary>
        /// Fills the three helper lists for a render. It first computes the temporary warehouse
        /// availabilities up to the end time, then reads per-warehouse day amounts for the range,
        /// then positions, and reservations only when process projects are shown.
        /// </summary>
        private void CalculateAvailabilitiesForArticle(List<ArticleSummary> articleSummaries, DateTime startTime, DateTime endTime, bool showProcessProjects, bool loadArticleInstances, bool useCachedValues, out List<ArticleWarehouseDayAmountHelperParent> warehouseHelperParents, out List<ArticlePositionHelper> articlePositionHelper, out List<ArticleReservationHelper> articleReservationHelper)
        {
            //reset
            warehouseHelperParents = new List<ArticleWarehouseDayAmountHelperParent>();

            // Totals across warehouses are requested only when the all-warehouses placeholder is
            // selected.
            var showAllWarehousesData = ComboBoxFilterWarehouse.SelectedItems.Cast<Warehouse>().Select(s=>s.Hashcode)
                .Any(s => s == ID_DUMMY_WAREHOUSE_ALL);

            TemporaryWarehouseAvailabilityController.CalculateTemporaryWarehouseAvailabilities(_dataCollection, articleSummaries,
                endTime, _dataCollection.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability,
                loadArticleInstances, useCachedValues);

            warehouseHelperParents = TemporaryWarehouseAvailabilityController.GetWarehouseDayAmountHelperParents(_dataCollection,
                articleSummaries, startTime, endTime, loadArticleInstances, useCachedValues, false, showAllWarehousesData);

            articlePositionHelper = this.GetArticlePositionHelper(articleSummaries, startTime, endTime, loadArticleInstances, useCachedValues);
            if (showProcessProjects)
            {
                articleReservationHelper = this.GetArticleReservationHelper(articleSummaries, startTime, endTime, loadArticleInstances);
            }
            else
            {
                articleReservationHelper = new List<ArticleReservationHelper>();
            }
        }

        /// <summary>
        /// Reads process positions for the summaries from a stored procedure and, with instances
        /// on, the positions per assigned instance from a second one. It keeps rows whose process
        /// and summary resolve and whose two working-day dates are set, then loads timetables and
        /// sorts.
        /// </summary>
        private List<ArticlePositionHelper> GetArticlePositionHelper(List<ArticleSummary> articleSummaries, DateTime startTime, DateTime endTime, bool loadArticleInstances, bool useCachedValues)
        {
            var helpers = new List<ArticlePositionHelper>();
            // The summary hashcodes are put into the command text as a quoted, comma-separated
            // list, with each embedded single quote doubled. Hashcodes ab and c'd become 'ab',
            // 'c''d'. With no summaries, a single empty literal '' is used.
            string articleSummaryHashcodes = "''";
            if (articleSummaries != null && articleSummaries.Count > 0)
            {
                articleSummaryHashcodes = string.Join(", ", articleSummaries.Select(a => "'" + (a.Hashcode ?? string.Empty).Replace("'", "''") + "'"));
            }

            this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_GET_POSITIONS", (command) =>
            {
                command.Parameters.Add(this._dataCollection.Client.CreateParameter("@start", startTime));
                command.Parameters.Add(this._dataCollection.Client.CreateParameter("@end", endTime));
                // The placeholder @articleSummaryHashcodes is a text substitution in the command,
                // unlike @start and @end, which are real parameters.
                command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
                
                // The temp table name in the command is adjusted for the cached-values choice
                // before the command runs.
                command.CommandText = TemporaryWarehouseAvailabilityController.PersonalizeTempTableForCommand(command.CommandText, useCachedValues, false);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticlePositionHelper();
                        helper.Process = this._dataCollection.Processes[ReaderConversion.ToString(reader, "ProcessHashcode")];
                        helper.PositionHashcode = ReaderConversion.ToString(reader, "PositionHashcode");
                        helper.PositionName = ReaderConversion.ToString(reader, "PositionName");
                        helper.ArticleSummary = this._dataCollection.GetArticleSummary(ReaderConversion.ToString(reader, "ArticleSummaryHashcode"));
                        helper.FirstWorkingDay = ReaderConversion.ToNullableDateTime(reader, "FirstWorkingDay");
                        helper.LastWorkingDay = ReaderConversion.ToNullableDateTime(reader, "LastWorkingDay");
                        helper.ChargedAmount = ReaderConversion.ToDecimal(reader, "ChargedAmount");
                        helper.Name = ReaderConversion.ToString(reader, "EventName");
                        // Rows whose process or summary is not in the data collection, or whose
                        // dates are missing, are dropped.
                        if (helper.Process != null && helper.ArticleSummary != null)
                        {
                            if (helper.FirstWorkingDay != null)
                            {
                                if (helper.LastWorkingDay != null)
                                {
                                    helpers.Add(helper);
                                }
                            }
                        }

                    }
                }
            });

            if (loadArticleInstances)
            {
                this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_GET_POSITIONS_FOR_INSTANCES", (command) =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@start", startTime));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@end", endTime));
                    command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);

                    command.CommandText = TemporaryWarehouseAvailabilityController.PersonalizeTempTableForCommand(command.CommandText, useCachedValues, false);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var helper = new ArticlePositionHelper();
                            helper.Process = this._dataCollection.Processes[ReaderConversion.ToString(reader, "ProcessHashcode")];
                            helper.PositionHashcode = ReaderConversion.ToString(reader, "PositionHashcode");
                            helper.PositionName = ReaderConversion.ToString(reader, "PositionName");
                            helper.ArticleSummary = this._dataCollection.GetArticleSummary(ReaderConversion.ToString(reader, "ArticleSummaryHashcode"));
                            helper.Article = this._dataCollection.ArticleInstances[ReaderConversion.ToString(reader, "ArticleHashcode")];
                            helper.FirstWorkingDay = ReaderConversion.ToNullableDateTime(reader, "FirstWorkingDay");
                            helper.LastWorkingDay = ReaderConversion.ToNullableDateTime(reader, "LastWorkingDay");
                            helper.ChargedAmount = ReaderConversion.ToDecimal(reader, "ChargedAmount");
                            helper.Name = ReaderConversion.ToString(reader, "EventName");
                            // Instance rows also need the instance to resolve, and offset parts
                            // are left out.
                            if (helper.Process != null && helper.ArticleSummary != null && helper.Article != null)
                            {
                                if (helper.FirstWorkingDay != null)
                                {
                                    if (helper.LastWorkingDay != null && !helper.Article.IsOffsetPart)
                                    {
                                        helpers.Add(helper);
                                    }
                                }
                            }
                        }
                    }
                });
            }

            // The timetables are loaded for the gathered processes, because the task tooltips
            // built in CreateGanttTaskForHelper contain each process timetable as text.
            TimetableEntry.LoadTimetableEntriesForProcesses(_dataCollection, helpers.Select(h => h.Process).ToList());

            // The order is by first working day, then process type, then variation, which is the
            // order CreateGanttTaskForHelperNonConcurrent packs them in.
            return helpers = helpers.OrderBy(h => h.FirstWorkingDay) // Dispo begins
                .ThenBy(h => h.Process.ProcessType)
                .ThenBy(h => h.Process.ProcessVariation)
                .ToList();
        }

        /// <summary>
        /// Builds reservation helpers from the data collection's reserved articles instead of
        /// querying the database. For each summary, it takes reservations whose project has working
        /// days overlapping the range. It adds one summary-level helper and, when instances are
        /// loaded, one helper per reserved instance.
        /// </summary>
        private List<ArticleReservationHelper> GetArticleReservationHelper(List<ArticleSummary> articleSummaries, DateTime startTime, DateTime endTime, bool loadArticleInstances)
        {
            var helpers = new List<ArticleReservationHelper>();
            // Grouped by summary hashcode. A reservation without a summary falls under a null key,
            // which no summary below asks for unless a summary is itself null.
            var articleSummariesLookup = DataCollection.CurrentInstance.ReservedArticles.ToLookup(ra=>ra.ArticleSummary?.Hashcode);
            foreach (var asm in articleSummaries)
            {
                // WorkingDays?.Count > 0 is false for a null list, so projects without working
                // days are skipped before their first and last days are read.
                foreach (var ra in articleSummariesLookup[asm?.Hashcode].Where(ra =>
                    ra.ProcessProject?.WorkingDays?.Count > 0 && WorkingDayController.DateRangeOverlap(ra.ProcessProject.FirstWorkingDay.Value,
                        ra.ProcessProject.LastWorkingDay.Value, startTime, endTime)))
                {
                    var helper = new ArticleReservationHelper();
                    helper.ProcessProject = ra.ProcessProject;
                    helper.Name = ra.ProcessProject.NameAndNumber;
                    helper.FirstWorkingDay = ra.ProcessProject.FirstWorkingDay;
                    helper.LastWorkingDay = ra.ProcessProject.LastWorkingDay;
                    helper.ChargedAmount = ra.Quantity;
                    helper.ArticleSummary = asm;

                    if (helper.ProcessProject != null && helper.ArticleSummary != null)
                    {
                        if (helper.FirstWorkingDay != null)
                        {
                            if (helper.LastWorkingDay != null)
                            {
                                helpers.Add(helper);
                            }
                        }
                    }

                    //Load work instances
                    if (loadArticleInstances)
                    {
                        // Each reserved instance gets its own helper with the full reservation
                        // quantity. The instance rows match them by article hashcode.
                        foreach (var instance in ra.Articles)
                        {
                            var helperInstance = new ArticleReservationHelper();
                            helperInstance.ProcessProject = ra.ProcessProject;
                            helperInstance.Name = ra.ProcessProject.NameAndNumber;
                            helperInstance.FirstWorkingDay = ra.ProcessProject.FirstWorkingDay;
                            helperInstance.LastWorkingDay = ra.ProcessProject.LastWorkingDay;
                            helperInstance.ChargedAmount = ra.Quantity;
                            helperInstance.ArticleSummary = asm;
                            helperInstance.Article = instance;

                            if (helperInstance.ProcessProject != null && helperInstance.ArticleSummary != null && helperInstance.Article != null)
                            {
                                if (helperInstance.FirstWorkingDay != null)
                                {
                                    if (helperInstance.LastWorkingDay != null)
                                    {
                                        helpers.Add(helperInstance);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The project timetables are loaded so the reservation tooltips can list them.
            TimetableEntry.LoadTimetableEntriesForProcessProjects(_dataCollection, helpers.Select(h => h.ProcessProject).ToList());

            return helpers = helpers.OrderBy(h => h.FirstWorkingDay).ToList();
        }

        #region Eventhandling

        private void DatePickerStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _currentStartDateTime = this.DatePickerStart.SelectedDate;
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        private void DatePickerEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _currentEndDateTime = this.DatePickerEnd.SelectedDate;
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Turns the chosen relative period into start and end dates, each computed by its delegate
        /// with a null argument. A missing delegate leaves that date empty, and RenderData then
        /// skips the chart. It renders itself only when sender is non-null, so the timer can reuse
        /// it to roll the dates forward.
        /// </summary>
        private void ComboBoxPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_resetting && this.ComboBoxPeriod.SelectedItem != null)
                {
                    var selectedSpecialDate =
                        (SpecialDateRelativeToToday)this.ComboBoxPeriod.SelectedItem;

                    DateTime? selectedDateStart = null;
                    if (selectedSpecialDate.GetStart != null)
                    {
                        selectedDateStart = selectedSpecialDate.GetStart(null);
                    }

                    DateTime? selectedDateEnd = null;
                    if (selectedSpecialDate.GetEnd != null)
                    {
                        selectedDateEnd = selectedSpecialDate.GetEnd(null);
                    }

                    this.SetStartEndFilter(selectedDateStart, selectedDateEnd);

                    if (sender != null)
                    {
                        this.RenderData();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user pick one rental summary. The result replaces the summary filter, but no
        /// render happens until Search is pressed.
        /// </summary>
        private void ButtonFilterArticleSummary_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var chooseHandler = this._articleChooseManager.CreateNewArticleChooseHandler(this._dataCollection, new List<ArticleType> { ArticleType.Rental }, true);
                chooseHandler.Owner = this._owner;
                chooseHandler.ShowDialog();

                if (chooseHandler.Saved)
                {
                    this.SetArticleSummaryFilter(chooseHandler.CurrentSummary);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void ComboBoxFilterAvailabilityGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.FilterArticleSummaries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterArticleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.FilterArticleSummaries();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Replaces _articleSummaries with the SQL filter result when an article group or any
        /// availability group is selected, and clears the chooser text. With neither selected, the
        /// previous summaries stay as they were.
        /// </summary>
        private void FilterArticleSummaries()
        {
            var articleGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(ComboBoxFilterArticleGroup);

            var availabilityGroups = BaseArticleGroupController.GetSelectedGroupsFromMultiComboBox(ComboBoxFilterAvailabilityGroup.SelectedItems).ToList();

            if (articleGroup != null || availabilityGroups.Count > 0)
            {
                this._articleSummaries = ArticleSummarySqlFilter.Filter(this._dataCollection, null, articleGroup, availabilityGroups, _allowedArticleTypes, null, null, null, false, null, null, 0);
                this.TextBoxArticleSummary.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ChooseArticle");
                this.LabelBlueprintWarning.Visibility = Visibility.Collapsed;
            }


        }

        /// <summary>
        /// Always starts a fresh list, so a single chosen summary replaces a group-filter result. A
        /// null summary leaves the list empty and clears the text. The blueprint warning is shown
        /// only for blueprint containers.
        /// </summary>
        public void SetArticleSummaryFilter(ArticleSummary summary)
        {
            this._articleSummaries = new List<ArticleSummary>();

            if (summary != null)
            {
                this.TextBoxArticleSummary.Text =  summary.ToString();
                this._articleSummaries.Add(summary);

                if (summary?.IsBlueprintContainer == true)
                {
                    this.LabelBlueprintWarning.Visibility = Visibility.Visible;
                }
                else
                {
                    this.LabelBlueprintWarning.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.TextBoxArticleSummary.Text = string.Empty;
                this.LabelBlueprintWarning.Visibility = Visibility.Collapsed;
            }

            
        }

        /// <summary>
        /// Drag handlers are attached on Loaded and detached on Unloaded, so they are active only
        /// while the control is in the visual tree.
        /// </summary>
        private void EmploymentUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.GanttControl.OnGanttRow_DragEnter += GanttControl_OnGanttRow_DragEnter;
                this.GanttControl.OnGanttRow_Drop += GanttControl_OnGanttRow_Drop; ;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EmploymentUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The zoomed font size is saved before unloading, so the next session starts with
                // it.
                this._dataCollection.Configuration.RowFontSize = GanttControl.RowFontSize;

                this.GanttControl.OnGanttRow_DragEnter -= GanttControl_OnGanttRow_DragEnter;
                this.GanttControl.OnGanttRow_Drop -= GanttControl_OnGanttRow_Drop; ;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Gantt UI updates

        /// <summary>
        /// Saves the checkbox into the shared configuration and recolours every task named "0" in
        /// all row groups, without rebuilding the chart.
        /// </summary>
        private void ChangeGanttTaskBackground()
        {
            if (this.GanttControl != null)
            {
                DataCollection.CurrentInstance.Configuration.ColorForUnavailableArticles = CheckBoxColorNonAvailableArticles.IsChecked.Value;
                foreach (var group in this.GanttControl.GanttData.RowGroups)
                {
                    this.ChangeGanttTaskBackgroundRecursive(group);
                }
            }
        }

        /// <summary>
        /// Recurses depth-first through nested row groups, so instance subgroups are recoloured
        /// too. Only tasks whose name is exactly "0" change, which excludes negative amounts and
        /// process tasks.
        /// </summary>
        private void ChangeGanttTaskBackgroundRecursive(GanttRowGroup group)
        {
            foreach (var row in group.Rows)
            {
                foreach (var task in row.Tasks.Where(t => t.Name == "0"))
                {
                    if (DataCollection.CurrentInstance.Configuration.ColorForUnavailableArticles)
                    {
                        task.BackgroundBrush = _redBrush;
                    }
                    else
                    {
                        task.BackgroundBrush = _greenBrush;
                    }
                }
            }

            foreach (var childGroup in group.RowGroups)
            {
                this.ChangeGanttTaskBackgroundRecursive(childGroup);
            }
        }

        #endregion Gantt UI updates

        private void CheckBoxColorNonAvailableArticles_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ChangeGanttTaskBackground();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ignored before Initialize completes. Afterwards, checking the box saves the setting and
        /// starts or resumes the timer.
        /// </summary>
        private void CheckBoxAutoRefresh_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.AvailabilityOverviewAutoRefresh = true;
                    StartAutoRefresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxAutoRefresh_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.AvailabilityOverviewAutoRefresh = false;
                    if (_dispatcherTimer != null)
                    {
                        _dispatcherTimer.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the new interval and applies it to an existing timer. A timer created later reads
        /// it from the configuration in StartAutoRefresh.
        /// </summary>
        private void NumericUpDownAutoRefreshInterval_ValueChanged(object sender, int e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    _dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds = this.NumericUpDownAutoRefreshInterval.Value;
                    if (_dispatcherTimer != null)
                    {
                        // TimeSpan(0, 0, s) takes seconds, so 90 gives a 90-second tick.
                        _dispatcherTimer.Interval = new TimeSpan(0, 0, this._dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs on layout passes until the control has a non-zero size. It then detaches itself, so
        /// it acts once, and starts the timer if auto refresh is checked.
        /// </summary>
        private void OnLayoutUpdated(object o, object e)
        {
            try
            {
                if (this.ActualHeight > 0 && this.ActualWidth > 0)
                {
                    this.LayoutUpdated -= OnLayoutUpdated;

                    if (CheckBoxAutoRefresh.IsChecked.Value)
                    {
                        StartAutoRefresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Re-renders when the control becomes visible and pauses the timer when it is hidden. All
        /// of this is skipped while the auto refresh checkbox is disabled, as in single-article
        /// mode and after EnableUserControls(false).
        /// </summary>
        private void EmploymentUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (this.CheckBoxAutoRefresh.IsEnabled)
                {
                    if ((bool)e.NewValue == true)
                    {
                        _isVisible = true;
                        this.RenderData();
                        if (CheckBoxAutoRefresh.IsChecked.Value)
                        {
                            StartAutoRefresh();
                        }
                    }
                    else
                    {
                        _isVisible = false;
                        _dispatcherTimer?.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resumes the existing timer, or creates one on first use. An interval of 1 second or less
        /// is replaced by 60, and that value is also shown in the interval box.
        /// </summary>
        private void StartAutoRefresh()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Start();
            }
            else
            {
                _dispatcherTimer = new DispatcherTimer();
                if (_dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds <= 1)
                {
                    _dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds = 60;
                    NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds;
                }

                _dispatcherTimer.Tick += DispatcherTimer_Tick;
                _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.AvailabilityOverviewTimerTickSeconds);

                _dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// The period handler is called with a null sender, which only recomputes the relative
        /// dates. The render then runs without a splash screen, and only while the control is
        /// visible.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_isVisible == true)
                {
                    this.ComboBoxPeriod_SelectionChanged(null, null);
                    RenderData(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Allows a Move only when the dragged task carries a position helper and the target row
        /// holds an instance of the same summary. The summary is taken from the helper's instance
        /// or from the helper's summary. Every other drag shows no effect.
        /// </summary>
        private void GanttControl_OnGanttRow_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(GanttTask)))
                {
                    if (e.Data.GetData(typeof(GanttTask)) is GanttTask task)
                    {
                        if (task.Item is ArticlePositionHelper helper)
                        {
                            if (sender is FrameworkElement fr)
                            {
                                if (fr.DataContext is GanttRow row)
                                {
                                    if (row.Item is ArticleInstance articleInstance)
                                    {
                                        if ((helper.Article != null && helper.Article.SummaryHashcode == articleInstance.SummaryHashcode) 
                                            || helper.ArticleSummary != null && helper.ArticleSummary.Hashcode == articleInstance.SummaryHashcode)
                                        {
                                            e.Effects = DragDropEffects.Move;
                                            e.Handled = true;

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Moves or assigns an instance to a process position after the user confirms. The position
        /// is located, the instance choose handler is prepared and locked, availability is checked,
        /// the new instance is added, any previous instance is removed, and the result is saved and
        /// re-rendered. The splash screen covers the whole drop and is stopped in finally.
        /// </summary>
        private void GanttControl_OnGanttRow_Drop(object sender, DragEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (e.Data.GetDataPresent(typeof(GanttTask)))
                {
                    if (e.Data.GetData(typeof(GanttTask)) is GanttTask task)
                    {
                        if (task.Item is ArticlePositionHelper helper)
                        {
                            if (sender is FrameworkElement fr)
                            {
                                if (fr.DataContext is GanttRow row)
                                {
                                    if (row.Item is ArticleInstance articleInstance && helper.Process != null)
                                    {
                                        var result = MessageBoxResult.No;

                                        // An existing instance of the same summary means
                                        // reassignment. A position with only a matching summary
                                        // means a first assignment. Any other case leaves the
                                        // result at No.
                                        if (helper.Article != null && helper.Article.SummaryHashcode == articleInstance.SummaryHashcode)
                                        {
                                            result = PopupControls.YesNoDialogue(_owner, this._dataCollection.Configuration,
                                                    string.Format(this._dataCollection.GetTranslation("QuestionChangeArticleAssignment"), helper.Article.NameAndSerialNumber,articleInstance.NameAndSerialNumber),
                                                    this._dataCollection.GetTranslation("QuestionChangeArticleAssignmentHeadline"));
                                        }
                                        else if (helper.ArticleSummary != null && helper.ArticleSummary.Hashcode == articleInstance.SummaryHashcode)
                                        {
                                            result = PopupControls.YesNoDialogue(_owner, this._dataCollection.Configuration,
                                                string.Format(this._dataCollection.GetTranslation("QuestionAssignArticle"), articleInstance.NameAndSerialNumber),
                                                this._dataCollection.GetTranslation("QuestionAssignArticleHeadline"));
                                        }

                                        if (result == MessageBoxResult.Yes)
                                        {
                                            var article = articleInstance;

                                            // The process is loaded with its positions before the
                                            // position is looked up by the helper's position
                                            // hashcode.
                                            helper.Process.Load(true, true, true, false, false, false, false, false, false, false, false);
                                            var position = helper.Process.Positions[helper.PositionHashcode];
                                            if (position != null)
                                            {
                                                var allowedArticleTypes = DeviceAssignmentStatus.GetRentalArticleTypes();
                                                allowedArticleTypes.AddRange(DeviceAssignmentStatus.GetSellingArticleTypes());

                                                var instanceChooseHandler = Di.Get<IInstanceChooseHandler>();
                                                instanceChooseHandler.Initialize(_owner, DataCollection.CurrentInstance);
                                                instanceChooseHandler.Owner = _owner;
                                                instanceChooseHandler.AugmentForm(helper.Process, allowedArticleTypes);

                                                // Work continues only when LockWindow returns false,
                                                // and ReleaseWindow is called only on that path.
                                                var locked = instanceChooseHandler.LockWindow();
                                                if (!locked)
                                                {
                                                    var articleIsAvailable = DisposalController.ArticleIsAvailable(_dataCollection,
                                                    helper.Process, position, article, false);

                                                    if (articleIsAvailable)
                                                    {
                                                        // The old instance is removed only after the new one
                                                        // was added successfully, so a failed add leaves the
                                                        // assignment as it was.
                                                        var success = instanceChooseHandler.AddArticleToPositionRecursive(_owner, position, article);
                                                        if (success)
                                                        {
                                                            if (helper.Article != null)
                                                            {
                                                                instanceChooseHandler.RemoveFromPositionRecursive(position, helper.Article);
                                                            }
                                                            instanceChooseHandler.Save();
                                                            RenderData();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PopupControls.ErrorDialogue(_owner, this._dataCollection.Configuration, string.Format(this._dataCollection.GetTranslation("ErrorMessageArticleIsNotAvailable"), articleInstance.NameAndSerialNumber), "");
                                                    }

                                                    instanceChooseHandler.ReleaseWindow();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                return;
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
        /// Merging is read from the checkbox at render time, so toggling saves the flag and
        /// re-renders right away.
        /// </summary>
        private void CheckBoxMergeSameAmounts_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.AvailabilityOverviewMergeSameAmounts = true;
                    this.RenderData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxMergeSameAmounts_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.AvailabilityOverviewMergeSameAmounts = false;
                    this.RenderData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the cached-values choice and re-renders with it. RenderData may force it off again
        /// when no cached calculation exists.
        /// </summary>
        private void CheckBoxUseCachedValues_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.UseCachedAvailabilityValues = CheckBoxUseCachedValues.IsChecked.Value;
                    this.RenderData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Method to prepare this user control 
        /// to be used with availability overview for article assignment on resolution handler
        /// </summary>
        public void PrepareAvailabilityOverviewForArticleHandler()
        {
            try
            {
                // Disabling auto refresh also stops EmploymentUserControl_IsVisibleChanged from
                // rendering or starting the timer.
                if (CheckBoxAutoRefresh.IsEnabled)
                {
                    CheckBoxAutoRefresh.IsEnabled = false;
                }

                if (GridAutoRefresh.Visibility == Visibility.Visible)
                {
                    GridAutoRefresh.Visibility = Visibility.Collapsed;
                }

                if (ButtonFilterArticleSummary.IsEnabled)
                {
                    ButtonFilterArticleSummary.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Method to prepare this user control 
        /// to be used with availability overview for instance assignment on resolution handler
        /// </summary>
        public void ShowArticleInstances()
        {
            try
            {
                // Only checks the box. The instance rows appear with the next render.
                CheckBoxShowArticleInstances.IsChecked = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Detaches the collection handlers attached in AddEventsToDataCollection. It has an effect
        /// only after that callback has subscribed them.
        /// </summary>
        public void CleanUpGarbage()
        {
            this._dataCollection.AvailabilityGroups.CollectionChanged -= RefreshAvailabilityGroups;
            this._dataCollection.ArticleGroups.CollectionChanged -= RefreshArticleGroups;
        }

        /// <summary>
        /// The expander heights for the open and closed states, applied in Initialize and in
        /// ExpanderFilter_Expanded.
        /// </summary>
        private const Int32 EXPANDER_FILTER_EXPANDED = 110;
        private const Int32 EXPANDER_FILTER_COLLAPSED = 27;
      
        /// <summary>
        /// Sets the height from the current IsExpanded state, so the same handler works for opening
        /// and closing.
        /// </summary>
        private void ExpanderFilter_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set expander height so that it is a little bigger than the filter.
                if (ExpanderFilter.IsExpanded)
                {
                    ExpanderFilter.Height = EXPANDER_FILTER_EXPANDED;
                }
                else
                {
                    ExpanderFilter.Height = EXPANDER_FILTER_COLLAPSED;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
