/*
 * Shows one dashboard as a grid of widget cells and lets the user edit its name, size, refresh
 * interval and widget layout. The constructor calls Initialize, which finds widget implementations
 * by reflection and fills the palette; once initial loading completes, AugmentForm copies the
 * dashboard into working fields and RefreshWidgetDataGrid builds one WidgetUserControl per cell.
 * Widget events and changes to height or width edit the working _widgets list, ask before dropping
 * overlapped widgets, and then rebuild the whole grid. Save writes the working state back to the
 * dashboard and storage, while a DispatcherTimer refreshes every cell at the configured interval
 * between Opening and Closing. Initialize must run before AugmentForm, because it creates the
 * _widgets list that AugmentForm clears.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources.DashboardWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für WidgetDashboardUserControl.xaml
    /// </summary>
    public partial class WidgetDashboardUserControl : UserControl
    {
        /// <summary>
        /// One instance per concrete widget type, keyed by the type's full name;
        /// DashboardWidget.ControlType stores the same key.
        /// </summary>
        private Dictionary<string, IDashboardWidgetUserControl> _registeredWidgetUserControls { get; set; }

        /// <summary>
        /// Combined with the dashboard's Hashcode in GetTabName to form the tab key used for
        /// renaming and closing.
        /// </summary>
        private string _tabPrefix;
        private Dashboard _dashboard;
        /// <summary>
        /// Working copy of the widget list; edits land here and are merged into _dashboard.Widgets
        /// only by Save, but the DashboardWidget objects themselves are shared with the dashboard.
        /// </summary>
        private List<DashboardWidget> _widgets;
        /// <summary>
        /// Grid size in cells: _width is the column count and _height the row count; both size
        /// _widgetUserControls.
        /// </summary>
        private int _width;
        private int _height;
        /// <summary>
        /// Indexed [row, column]; the array and every cell control are replaced on each
        /// RefreshWidgetDataGrid.
        /// </summary>
        private WidgetUserControl[,] _widgetUserControls;
        private bool _editModeEnabled;
        /// <summary>
        /// Together with _isAugmented, keeps the height and width handlers inert until the form has
        /// been set up and filled.
        /// </summary>
        private bool _isInitialized;
        private bool _isAugmented;
        private Window _owner;        
        private DataCollection _dataCollection;
        private Models.ITabManager _tabManager;
        private DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// Cleared when edit mode is entered and set by Save; decides whether leaving edit mode
        /// asks to save.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="threadUtilities"></param>
        /// <param name="identification"></param>
        /// <param name="tabManager"></param>
        /// <param name="tabPrefix"></param> 
        /// <param name="dashboard"></param>
        public WidgetDashboardUserControl(
            Window owner,
            DataCollection dataCollection,
            ThreadUtilities threadUtilities,
            string identification,
            Models.ITabManager tabManager,
            string tabPrefix,
            Dashboard dashboard)
        {
            // Must run before Initialize, which uses the named XAML controls.
            InitializeComponent();

            // Creates _widgets and the widget registry, which AugmentForm and
            // RefreshWidgetDataGrid depend on.
            Initialize(owner, dataCollection, tabManager, tabPrefix);
            // Defers filling the form until InitialLoading.AllLoaded holds; the loading spinner
            // stays visible until then.
            InitialLoading.CheckLoaded(
                null,
                () => InitialLoading.AllLoaded,
                () =>
                {
                    // Invoke runs the callback on the control's UI thread, because it touches WPF
                    // elements.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.AugmentForm(dashboard);
                        this.InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                    });
                });
        }

        public void Initialize(Window owner, DataCollection dataCollection, Models.ITabManager tabManager, string tabPrefix)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            _tabPrefix = tabPrefix;

            // The reflection scan runs only once per instance; a later Initialize call reuses the
            // registered instances but still refills the list and resets _widgets.
            if (_registeredWidgetUserControls == null)
            {
                _registeredWidgetUserControls = new Dictionary<string, IDashboardWidgetUserControl>();

                var widgetControlInterfaceType = typeof(IDashboardWidgetUserControl);
                // Scans types from every loaded assembly; the interface itself also matches
                // IsAssignableFrom and is filtered out below.
                var types = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(s => s.GetLoadableTypes())
                    .Where(p => widgetControlInterfaceType.IsAssignableFrom(p));

                foreach (var widgetType in types)
                {
                    if (widgetType != null)
                    {
                        // Interfaces and abstract types cannot be created by Activator, so they
                        // are skipped.
                        if (!widgetType.IsInterface && !widgetType.IsAbstract)
                        {
                            try
                            {
                                // Needs a public parameterless constructor; a type that fails to
                                // construct is logged and skipped, and the scan continues with the
                                // next type.
                                if (Activator.CreateInstance(widgetType) is IDashboardWidgetUserControl iDashboardWidgetUserControl)
                                {
                                    // Add throws on a duplicate full name, and the catch logs it;
                                    // the first instance with that name stays registered.
                                    _registeredWidgetUserControls.Add(widgetType.FullName, iDashboardWidgetUserControl);
                                }
                            }
                            catch (Exception ex)
                            {
                                ex.Log();
                            }
                        }
                    }
                }
            }

            // Cleared first so repeated calls do not duplicate entries; items are ordered by
            // WidgetName.
            ListViewPossibleWidgets.Items.Clear();
            foreach (var registeredWidget in _registeredWidgetUserControls.OrderBy(kvp => kvp.Value.WidgetName))
            {
                ListViewPossibleWidgets.Items.Add(registeredWidget.Value);
            }

            // Starts an empty working list; it stays empty until AugmentForm copies in the
            // dashboard's widgets.
            _widgets = new List<DashboardWidget>();

            TranslateControls();

            _isInitialized = true;
        }

        public void TranslateControls()
        {
            // Each call passes a control and a translation key; the third argument for the refresh
            // interval label is a tooltip key.
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelHeight, "FormHeight");
            translator.TranslateLabel(LabelWidth, "FormWidth");
            translator.TranslateLabel(LabelRefreshInterval, "FormDashboardRefreshInterval", "ToolTipDashboardRefreshInterval");
            translator.TranslateLabel(LabelWidgets, "FormWidgets");

            translator.TranslateExpanderButton(ExpanderButtonEditMode, "ExpanderButtonEdit");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        public void AugmentForm(Dashboard dashboard)
        {
            _dashboard = dashboard;

            TextBoxName.Text = dashboard.Name;

            // Copies references only: moving or resizing a widget also changes the object inside
            // dashboard.Widgets, which is why Cancel and No call ResetChanges.
            _widgets.Clear();
            _widgets.AddRange(dashboard.Widgets);

            // The fields are set before the numeric controls, so if their ValueChanged handlers
            // fire, they find no difference and do nothing.
            _height = dashboard.Height;
            _width = _dashboard.Width;

            NumericUpDownHeight.Value = _height;
            NumericUpDownWidth.Value = _width;

            // Rebuilds the grid from the new size and widgets before the timer starts refreshing
            // the cells.
            RefreshWidgetDataGrid();

            // StartDispatcherTimer reads the interval from this control, so the value must be set
            // first.
            NumericUpDownRefreshInterval.Value = dashboard.RefreshInterval;
            StartDispatcherTimer();

            _isAugmented = true;
        }

        private void StartDispatcherTimer()
        {
            // An interval of zero or less stops any running timer instead of starting one.
            if (NumericUpDownRefreshInterval.Value > 0)
            {
                var refreshInterval = NumericUpDownRefreshInterval.Value;
                // The Tick handler is attached only when the timer is created, so later restarts
                // do not stack handlers.
                if (_dispatcherTimer == null)
                {
                    _dispatcherTimer = new DispatcherTimer();
                    _dispatcherTimer.Tick += DispatcherTimer_Tick;
                    // The interval is in whole seconds; TimeSpan normalizes larger values, so 90
                    // gives 1 minute 30 seconds.
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, refreshInterval);
                    _dispatcherTimer.Start();
                }
                else
                {
                    // Stopping and restarting applies the new interval and restarts the countdown
                    // from zero.
                    _dispatcherTimer.Stop();
                    _dispatcherTimer.Interval = new TimeSpan(0, 0, refreshInterval);
                    _dispatcherTimer.Start();
                }
            }
            else
            {
                StopDispatcherTimer();
            }
        }

        private void StopDispatcherTimer()
        {
            _dispatcherTimer?.Stop();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Null until the first grid build.
                if (_widgetUserControls != null)
                {
                    foreach (var item in _widgetUserControls)
                    {
                        // Every cell is refreshed, including collapsed ones; the first exception
                        // ends this tick's pass and is logged.
                        item.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void RefreshWidgetDataGrid()
        {
            try
            {
                // The splash screen is stopped in the finally block, so it closes even when the
                // rebuild fails.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                // Tears the grid down completely; the old cell controls are dropped and new ones
                // are created below.
                GridWidgets.RowDefinitions.Clear();
                GridWidgets.ColumnDefinitions.Clear();
                GridWidgets.Children.Clear();

                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                var rowCount = _height;
                var columnCount = _width;
                // For example, _height 3 and _width 4 give a 3×4 array holding 12 cells.
                _widgetUserControls = new WidgetUserControl[rowCount, columnCount];

                for (int i = 0; i < rowCount; i++)
                {
                    var row = new RowDefinition();
                    // Star sizing gives every row, and likewise every column, an equal share of
                    // the space.
                    row.Height = (GridLength)gridLengthConverter.ConvertFromString("*");
                    GridWidgets.RowDefinitions.Add(row);
                }
                for (int i = 0; i < columnCount; i++)
                {
                    var column = new ColumnDefinition();
                    column.Width = (GridLength)gridLengthConverter.ConvertFromString("*");
                    GridWidgets.ColumnDefinitions.Add(column);
                }


                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        // Each cell receives the grid size and the shared registry, so it can
                        // resolve widget types and knows the grid bounds.
                        var widgetControl = new WidgetUserControl(_owner, _dataCollection, _tabManager, _registeredWidgetUserControls, _dashboard, rowCount, columnCount);

                        // Each event is forwarded to the matching handler here; every handler that
                        // changes the layout ends by rebuilding the grid.
                        widgetControl.PropertyChanged += (sender, e) => WidgetControl_PropertyChanged(sender, e);
                        widgetControl.WidgetPositionChanged += (sender, e) => WidgetPositionChanged(sender, e);
                        widgetControl.WidgetSizeChanged += (sender, e) => WidgetControl_WidgetSizeChanged(sender, e);
                        widgetControl.WidgetCreated += (sender, e) => WidgetControl_WidgetCreated(sender, e);
                        widgetControl.WidgetDeleted += (sender, e) => WidgetControl_WidgetDeleted(sender, e);

                        _widgetUserControls[i, j] = widgetControl;
                        GridWidgets.Children.Add(widgetControl);
                        Grid.SetRow(widgetControl, i);
                        Grid.SetColumn(widgetControl, j);
                    }
                }

                // A widget whose anchor lies outside the grid gets no cell, but any of its covered
                // cells that fall inside the grid are still collapsed.
                foreach (var widget in _widgets)
                {
                    var widgetUserControl = GetWidgetUserContol(widget.Row, widget.Column);
                    if (widgetUserControl != null)
                    {
                        widgetUserControl.AugmentForm(widget);
                        Grid.SetRowSpan(widgetUserControl, widget.RowSpan);
                        Grid.SetColumnSpan(widgetUserControl, widget.ColumnSpan);
                    }
                    // For example, a widget at (1,2) with RowSpan 2 and ColumnSpan 3 collapses
                    // (1,3), (1,4), (2,2), (2,3) and (2,4), leaving only its anchor visible and
                    // spanning.
                    for (int i = 0; i < widget.RowSpan; i++)
                    {
                        for (int j = 0; j < widget.ColumnSpan; j++)
                        {
                            if (!(i == 0 && j == 0))
                            {
                                var overlappedWidgetControl = GetWidgetUserContol(widget.Row + i, widget.Column + j);
                                if (overlappedWidgetControl != null)
                                {
                                    overlappedWidgetControl.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }
                // The cells are new, so the current edit mode must be applied to them again.
                EnableEditMode(_editModeEnabled);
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

        private void WidgetControl_PropertyChanged(object sender, IDashboardWidgetUserControl e)
        {
            // Passes the changed widget control to every cell's Update.
            foreach (var controlHit in _widgetUserControls)
            {
                if (controlHit != null)
                {
                    controlHit.Update(e);
                }
            }
        }

        private void WidgetControl_WidgetCreated(object sender, DashboardWidgetChangedEventArgs e)
        {
            try
            {
                // Events without a widget are ignored.
                if (e.Widget != null)
                {
                    var newWidgetUserControl = GetWidgetUserContol(e.NewRow, e.NewColumn);
                    var oldWidgetUserControl = GetWidgetUserContol(e.OldRow, e.OldColumn);
                    // Both the source and the target anchor must lie inside the grid; otherwise
                    // the event is dropped.
                    if (newWidgetUserControl != null && oldWidgetUserControl != null)
                    {
                        // Finds every cell whose area intersects the rectangle the widget would
                        // occupy.
                        var overlappedWidgetControls = GetWidgetUserControlsAtPosition(e.NewRow, e.NewRowSpan, e.NewColumn, e.NewColumnSpan);
                        // Takes the source cell out of the overlap list so the widget is not
                        // counted as overlapping itself.
                        if (newWidgetUserControl == oldWidgetUserControl)
                        {
                            overlappedWidgetControls.Remove(newWidgetUserControl);
                        }
                        else
                        {
                            overlappedWidgetControls.Remove(oldWidgetUserControl);
                        }

                        var result = MessageBoxResult.OK;
                        // Only cells that hold a widget trigger the question; overlapping empty
                        // cells do not.
                        if (overlappedWidgetControls.Any(oc => oc.Widget != null))
                        {
                            result = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgets"), _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgetsHeadline"));
                        }

                        if (result == MessageBoxResult.OK)
                        {
                            // On OK, the widgets in the overlapped cells are dropped from the
                            // working list, the new widget takes its target rectangle, and it
                            // joins the list; on Cancel, nothing changes.
                            _widgets.RemoveAll(w => overlappedWidgetControls.Any(oc => oc.Widget == w));
                            e.Widget.Row = e.NewRow;
                            e.Widget.RowSpan = e.NewRowSpan;
                            e.Widget.Column = e.NewColumn;
                            e.Widget.ColumnSpan = e.NewColumnSpan;
                            _widgets.Add(e.Widget);

                            RefreshWidgetDataGrid();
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
        /// Works like the created handler but does not add the widget, so it must already be in
        /// _widgets to appear after the rebuild.
        /// </summary>
        private void WidgetPositionChanged(object sender, DashboardWidgetChangedEventArgs e)
        {
            try
            {
                if (e.Widget != null)
                {
                    var newWidgetUserControl = GetWidgetUserContol(e.NewRow, e.NewColumn);
                    var oldWidgetUserControl = GetWidgetUserContol(e.OldRow, e.OldColumn);
                    if (newWidgetUserControl != null && oldWidgetUserControl != null)
                    {
                        var overlappedWidgetControls = GetWidgetUserControlsAtPosition(e.NewRow, e.NewRowSpan, e.NewColumn, e.NewColumnSpan);
                        if (newWidgetUserControl == oldWidgetUserControl)
                        {
                            overlappedWidgetControls.Remove(newWidgetUserControl);
                        }
                        else
                        {
                            overlappedWidgetControls.Remove(oldWidgetUserControl);
                        }

                        var result = MessageBoxResult.OK;
                        if (overlappedWidgetControls.Any(oc => oc.Widget != null))
                        {
                            result = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgets"), _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgetsHeadline"));
                        }

                        if (result == MessageBoxResult.OK)
                        {
                            _widgets.RemoveAll(w => overlappedWidgetControls.Any(oc => oc.Widget == w));
                            e.Widget.Row = e.NewRow;
                            e.Widget.RowSpan = e.NewRowSpan;
                            e.Widget.Column = e.NewColumn;
                            e.Widget.ColumnSpan = e.NewColumnSpan;

                            RefreshWidgetDataGrid();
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
        /// Uses the same overlap check and confirmation as a move; the event carries the new spans.
        /// </summary>
        private void WidgetControl_WidgetSizeChanged(object sender, DashboardWidgetChangedEventArgs e)
        {
            try
            {
                if (e.Widget != null)
                {
                    var newWidgetUserControl = GetWidgetUserContol(e.NewRow, e.NewColumn);
                    var oldWidgetUserControl = GetWidgetUserContol(e.OldRow, e.OldColumn);
                    if (newWidgetUserControl != null && oldWidgetUserControl != null)
                    {
                        var overlappedWidgetControls = GetWidgetUserControlsAtPosition(e.NewRow, e.NewRowSpan, e.NewColumn, e.NewColumnSpan);
                        if (newWidgetUserControl == oldWidgetUserControl)
                        {
                            overlappedWidgetControls.Remove(newWidgetUserControl);
                        }
                        else
                        {
                            overlappedWidgetControls.Remove(oldWidgetUserControl);
                        }

                        var result = MessageBoxResult.OK;
                        if (overlappedWidgetControls.Any(oc => oc.Widget != null))
                        {
                            result = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgets"), _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgetsHeadline"));
                        }

                        if (result == MessageBoxResult.OK)
                        {
                            _widgets.RemoveAll(w => overlappedWidgetControls.Any(oc => oc.Widget == w));
                            e.Widget.Row = e.NewRow;
                            e.Widget.RowSpan = e.NewRowSpan;
                            e.Widget.Column = e.NewColumn;
                            e.Widget.ColumnSpan = e.NewColumnSpan;
                            RefreshWidgetDataGrid();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private List<WidgetUserControl> GetWidgetUserControlsAtPosition(int row, int rowSpan, int column, int columnSpan)
        {
            var overlappedWidgetControls = new List<WidgetUserControl>();
            foreach (var controlHit in _widgetUserControls)
            {
                if (controlHit != null)
                {
                    // Two rectangles overlap when they share at least one row and one column; for
                    // example, rows 1–2 by column 0 overlaps a cell at row 2, column 0, while a
                    // negative span makes Enumerable.Range throw, which the calling handler logs.
                    var rowRangeSelf = Enumerable.Range(row, rowSpan);
                    var columnRangeSelf = Enumerable.Range(column, columnSpan);
                    var rowRange = Enumerable.Range(controlHit.Row, controlHit.RowSpan);
                    var columnRange = Enumerable.Range(controlHit.Column, controlHit.ColumnSpan);

                    if (rowRangeSelf.Any(r => rowRange.Contains(r)) && columnRangeSelf.Any(c => columnRange.Contains(c)))
                    {
                        overlappedWidgetControls.Add(controlHit);
                    }
                }
            }

            return overlappedWidgetControls;
        }

        private void ResetWidgetUserControl(WidgetUserControl control, bool isVisible)
        {
            // Returns a cell to an empty, non-editing, single-cell state, with visibility chosen
            // by the caller.
            control.Clear();
            control.EnableEditMode(false);
            control.RowSpan = 1;
            control.ColumnSpan = 1;
            control.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void WidgetControl_WidgetDeleted(object sender, DashboardWidgetChangedEventArgs e)
        {
            try
            {
                // Removing the widget from the working list is what Save later detects when it
                // deletes the widget from storage; a null widget throws and is logged.
                e.Widget.IsDeleted = true;
                _widgets.Remove(e.Widget);

                RefreshWidgetDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private WidgetUserControl GetWidgetUserContol(int row, int col)
        {
            // The bounds check lets callers pass coordinates outside the grid and get null instead
            // of an exception.
            var rowMin = _widgetUserControls.GetLowerBound(0);
            var rowMax = _widgetUserControls.GetUpperBound(0);
            var colMin = _widgetUserControls.GetLowerBound(1);
            var colMax = _widgetUserControls.GetUpperBound(1);

            if (row >= rowMin && row <= rowMax && col >= colMin && col <= colMax)
            {
                return _widgetUserControls[row, col];
            }

            return null;
        }

        private void SetWidgetUserContol(int row, int col, WidgetUserControl control)
        {
            var rowMin = _widgetUserControls.GetLowerBound(0);
            var rowMax = _widgetUserControls.GetUpperBound(0);
            var colMin = _widgetUserControls.GetLowerBound(1);
            var colMax = _widgetUserControls.GetUpperBound(1);

            // Coordinates outside the grid are ignored without error.
            if (row >= rowMin && row <= rowMax && col >= colMin && col <= colMax)
            {
                _widgetUserControls[row, col] = control;
            }
        }

        private void Save()
        {
            // Copies the form values and the working grid size onto the dashboard.
            _dashboard.Name = TextBoxName.Text;
            _dashboard.Width = _width;
            _dashboard.Height = _height;
            _dashboard.RefreshInterval = NumericUpDownRefreshInterval.Value;

            // Matches on Hashcode: if the dashboard holds A, B and C and the working list holds A
            // and C, then B is flagged deleted, removed and stored; ToList materializes the result
            // before the list is modified.
            var widgetsForRemoval = _dashboard.Widgets.Where(w => !_widgets.Any(w2 => w2.Hashcode == w.Hashcode)).ToList();
            foreach (var item in widgetsForRemoval)
            {
                item.IsDeleted = true;
                _dashboard.Widgets.Remove(item);
            }
            StoringProcessor.HandleStorable(widgetsForRemoval);

            // Adds the working widgets, including ones created during editing, back into the
            // dashboard's collection.
            _dashboard.Widgets.AddUniqueRange(_widgets);

            foreach (var widget in _dashboard.Widgets)
            {
                // Every widget gets its back-reference to the dashboard, including newly added
                // ones.
                widget.Dashboard = this._dashboard;
            }
            // The dashboard is flagged as changed before it is handed to StoringProcessor.
            _dashboard.HasChanged = true;
            StoringProcessor.HandleStorable(_dashboard);

            // Uses the same tab key as the delete path; the new title combines the translated
            // "Dashboard" label with the dashboard's name.
            _tabManager.RenameLayoutDocument(GetTabName(), $"{_dataCollection.GetTranslation("Dashboard")} | {_dashboard.Name}", true);
            _tabManager.RerenderMainMenuItems();

            // Leaving edit mode after this point does not ask to save.
            _saved = true;
        }

        private string GetTabName()
        {
            return _tabPrefix + _dashboard.Hashcode;
        }

        private void EnableEditMode(bool enabled)
        {
            // Keeps the toggle button in step when edit mode is changed from code, as Save and
            // Cancel do.
            ExpanderButtonEditMode.IsActive = enabled;

            _editModeEnabled = enabled;
            GridEditMode.Visibility = enabled ? Visibility.Visible : Visibility.Collapsed;

            foreach (var widgetControl in _widgetUserControls)
            {
                if (widgetControl != null)
                {
                    widgetControl.EnableEditMode(enabled);
                }
            }
        }

        private void ExpanderButtonEditMode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit mode follows the button's IsActive state as read here.
                EnableEditMode(ExpanderButtonEditMode.IsActive);
                if (ExpanderButtonEditMode.IsActive)
                {
                    // Entering edit mode marks the session as unsaved, so leaving it later asks
                    // whether to save.
                    _saved = false;
                }
                else if (!ExpanderButtonEditMode.IsActive && !_saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        Save();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        // Choosing No discards edits by resetting the widgets and rebuilding the
                        // grid from the stored dashboard, which also restarts the refresh timer.
                        foreach (var widget in _dashboard.Widgets)
                        {
                            widget.ResetChanges();
                        }
                        this.AugmentForm(_dashboard);
                    }
                    else
                    {
                        // Cancel, or any result other than Yes or No, keeps the user in edit mode.
                        ExpanderButtonEditMode.IsActive = true;
                        EnableEditMode(true);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ListViewPossibleWidgetItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The drag payload is a new widget whose ControlType is the full type name of the
                // palette entry, which matches the registry key.
                var newWidget = new DashboardWidget();
                newWidget.IsLoaded = true;
                // The list item's DataContext is the registered widget instance that Initialize
                // added to the palette.
                var dashboardWidgetUserControl = (sender as FrameworkElement).DataContext as IDashboardWidgetUserControl;
                newWidget.ControlType = dashboardWidgetUserControl.GetType().FullName;
                Console.WriteLine("Drag");
                DataObject dataObj = new DataObject(typeof(DashboardWidget), newWidget);
                // DoDragDrop blocks until the drop completes or is cancelled; drop targets
                // retrieve the payload by its DashboardWidget type.
                DragDrop.DoDragDrop(this, dataObj, DragDropEffects.Move);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDownHeight_ValueChanged(object sender, int e)
        {
            try
            {
                // Ignores changes made while the form is still being set up.
                if (_isInitialized && _isAugmented)
                {
                    var newHeight = NumericUpDownHeight.Value;
                    if (_height != newHeight)
                    {
                        // Only shrinking can remove rows: going from 5 to 3 removes rows 3 and 4,
                        // so a widget anchored at row 3 triggers the question.
                        if (_height > newHeight && _widgets.Any(w => w.Row > newHeight - 1))
                        {
                            if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgets"), _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgetsHeadline")) == MessageBoxResult.OK)
                            {
                                _widgets.RemoveAll(w => w.Row > newHeight - 1);
                            }
                            else
                            {
                                // Restoring the old value fires this handler again, but _height
                                // then equals the value, so it does nothing.
                                NumericUpDownHeight.Value = _height;
                                return;
                            }
                        }
                        // The new row count takes effect only after the check passes, and the grid
                        // is rebuilt at that size.
                        _height = NumericUpDownHeight.Value;
                        this.RefreshWidgetDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDownWidth_ValueChanged(object sender, int e)
        {
            try
            {
                if (_isInitialized && _isAugmented)
                {
                    var newWidth = NumericUpDownWidth.Value;
                    if (_width != newWidth)
                    {

                        // Same rule for columns: widgets anchored at a column index of newWidth or
                        // higher would be lost.
                        if (_width > newWidth && _widgets.Any(w => w.Column > newWidth - 1))
                        {
                            if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgets"), _dataCollection.GetTranslation("QuestionDashboardRemoveOverlappingWidgetsHeadline")) == MessageBoxResult.OK)
                            {
                                _widgets.RemoveAll(w => w.Column > newWidth - 1);
                            }
                            else
                            {
                                // Restores the previous width; the re-entrant call finds no change
                                // and returns.
                                NumericUpDownWidth.Value = _width;
                                return;
                            }
                        }
                        _width = NumericUpDownWidth.Value;
                        this.RefreshWidgetDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ResetChanges undoes edits made to the shared widget objects, and AugmentForm
                // then reloads the working list from the dashboard, which drops widgets created
                // during editing.
                foreach (var widget in _dashboard.Widgets)
                {
                    widget.ResetChanges();
                }
                this.AugmentForm(_dashboard);
                EnableEditMode(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Save();
                // Restarts the timer so a changed refresh interval applies at once; if Save
                // throws, the timer and edit mode are left as they were.
                StartDispatcherTimer();
                EnableEditMode(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After confirmation, the dashboard is flagged deleted, removed from the
                // collection and stored, and then its tab is closed using the key from GetTabName.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Dashboard") == MessageBoxResult.OK)
                {
                    _dashboard.IsDeleted = true;
                    _dataCollection.Dashboards.Remove(_dashboard);
                    StoringProcessor.HandleStorable(_dashboard);
                    _tabManager.CloseLayoutDocument(GetTabName());
                    _tabManager.RerenderMainMenuItems();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void Opening()
        {
            try
            {
                // Reads the interval from the control, so it uses the value currently shown, even
                // if it has not been saved.
                StartDispatcherTimer();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void Closing()
        {
            try
            {
                // Stop is skipped when no timer has been created yet.
                StopDispatcherTimer();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
