/*
 * Shows timetable entries as a Gantt chart inside a WPF user control, with filter controls for a
 * date range, categories, not-needed entries and, in Multi mode, process variations. Initialize
 * must run first: it sets up the chart, fills and restores the filters, builds the context menu
 * and only then sets _isInitialized, so filter events before that do nothing. AugmentForm supplies
 * entries in Single mode, or just triggers a load in Multi mode, and then calls Filter. Filter
 * collects and filters the entries, and the Render methods draw them as one group or one group per
 * process. Context menu actions and double-clicks raise events for the host to handle, and in
 * Multi mode a DispatcherTimer can rerun Filter periodically.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using nGantt;
using nGantt.GanttChart;
using nGantt.PeriodSplitter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
  /// Interaction logic for ProcessTimeTableGanttUserControl.xaml
  /// </summary>
  public partial class ProcessTimeTableGanttUserControl : UserControl
  {
    /// <summary>
    /// Single shows only the entries handed to AugmentForm, in one chart group; Multi loads the
    /// entries of the filtered processes itself, draws one group per process and enables the
    /// process variation filter and auto-refresh.
    /// </summary>
    public enum TimeTableMode
    {
      Single,
      Multi
    }

    /// <summary>
    /// Tasks whose Item is not a TimetableEntry are skipped, so the result can be shorter than the
    /// Gantt selection.
    /// </summary>
    public List<TimetableEntry> SelectedTimeTableEntries =>
      GanttControl.SelectedItems.Select(s => s.Item)
      .OfType<TimetableEntry>()
      .ToList();

    private DataCollection _dataCollection;
    private TimeTableMode _timeTableMode;
    /// <summary>
    /// In Single mode this is the only source of entries for Filter and reset; Multi mode reloads
    /// entries on every Filter call instead.
    /// </summary>
    private List<TimetableEntry> _timeTableEntries = new List<TimetableEntry>();
    /// <summary>
    /// Created on the first StartAutoRefresh call and reused afterwards; stays null until
    /// auto-refresh is first switched on.
    /// </summary>
    private DispatcherTimer _dispatcherTimer;

    private ObservableCollection<ContextMenuItem> _ganttTaskContextMenuItems = new ObservableCollection<ContextMenuItem>();
    private ObservableCollection<SelectionContextMenuItem> _selectionContextMenuItems = new ObservableCollection<SelectionContextMenuItem>();

    /// <summary>
    /// False while Initialize sets up the filter controls, so the change events it causes do not
    /// start a Filter run on a half-built control.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// True while the period combo box writes both date pickers, so the date-changed handler does
    /// not filter once per picker; the period handler filters once itself.
    /// </summary>
    private bool _isFiltering;

    /// <summary>
    /// Holds only Confirmation and Offer; it is the list offered in the variation filter and the
    /// fallback when nothing is selected there.
    /// </summary>
    private List<ProcessVariation> _allowedProcessVariations;

    public ProcessTimeTableGanttUserControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Initialize does not call Filter, so the chart stays empty until AugmentForm is called.
    /// </summary>
    public void Initialize(DataCollection dataCollection, TimeTableMode timeTableMode)
    {
      _isInitialized = false;
      _dataCollection = dataCollection;
      _timeTableMode = timeTableMode;
      TranslateControls();
      InitializeGanttControl();
      ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDatesWithEmptyEntry();
      // Selecting a period raises the period handler, which fills both date pickers from it;
      // Filter is not run because _isInitialized is still false.
      ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus3Plus30;

      FilterMultiSelectComboBoxTimeTableCategory.ItemsSource = _dataCollection.TimeTableCategories.OrderBy(ttc => ttc.SortOrder).ThenBy(ttc => ttc.Name).ToList();

      _allowedProcessVariations = new List<ProcessVariation>();
      _allowedProcessVariations.Add(ProcessVariation.Confirmation);
      _allowedProcessVariations.Add(ProcessVariation.Offer);

      // Saved variation, category and not-needed choices are restored only in Multi mode; Single
      // mode hides the variation filter because its entries come from the caller.
      if (_timeTableMode == TimeTableMode.Single)
      {
        FilterMultiSelectComboBoxProcessVariation.Visibility = Visibility.Collapsed;
      }
      else
      {
        FilterMultiSelectComboBoxProcessVariation.ItemsSource = _allowedProcessVariations;

        if (_dataCollection.Configuration.ProcessScreenTimetableProcessVariations != null)
        {
          // Only allowed variations whose numeric value is in the saved list are selected, so
          // saved values other than Offer or Confirmation are dropped.
          FilterMultiSelectComboBoxProcessVariation.SelectedItems = _allowedProcessVariations.Where(p => p.NumericValue.In(_dataCollection.Configuration.ProcessScreenTimetableProcessVariations.ToArray()));
        }

        if (_dataCollection.Configuration.ProcessScreenTimetableCategoryHashcodes != null)
        {
          FilterMultiSelectComboBoxTimeTableCategory.SelectedItems = _dataCollection.TimeTableCategories.Where(c => c.Hashcode.In(_dataCollection.Configuration.ProcessScreenTimetableCategoryHashcodes.ToArray()));
        }

        FilterCheckBoxShowNotRequired.IsChecked = _dataCollection.Configuration.ProcessScreenTimetableShowNotRequired;
      }

      GridAutoRefresh.Visibility = _timeTableMode == TimeTableMode.Multi ? Visibility.Visible : Visibility.Collapsed;

      // Stored values below 1 show 60 seconds instead; for example a stored 0 shows 60, while a
      // stored 5 is shown as is.
      if (_dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds < 1)
      {
        NumericUpDownAutoRefreshInterval.Value = 60;
      }
      else
      {
        NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds;
      }

      CheckBoxAutoRefresh.IsChecked = _dataCollection.Configuration.ProcessScreenTimetableAutoRefresh;

      SetContextMenu();
      // From here on, changes to the filter controls rerun Filter.
      _isInitialized = true;
    }

    private void TranslateControls()
    {
      ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

      translator.TranslateLabel(LabelFilterStart, "FormStart");
      translator.TranslateLabel(LabelFilterEnd, "FormEnd");

      translator.TranslateCheckbox(FilterCheckBoxShowNotRequired, "ShowNotNeeded");
    }

    /// <summary>
    /// A null list is treated as empty. The date range is only widened, never narrowed: the start
    /// moves back to the earliest entry's start day and the end moves to the day after the latest
    /// end day. For example, entries from 5 Mar 14:00 to 9 Mar 10:00 with pickers 7–8 Mar give 5–10
    /// Mar. An empty picker stays empty, because a lifted comparison with null is false.
    /// </summary>
    public void AugmentForm(List<TimetableEntry> timetableEntries)
    {
      if (timetableEntries == null)
      {
        timetableEntries = new List<TimetableEntry>();
      }

      _timeTableEntries = timetableEntries;

      if (timetableEntries.Count > 0)
      {
        DateTime minStart = timetableEntries.Min(t => t.Start).Date;

        if (FilterDatePickerStart.SelectedDate > minStart)
        {
          FilterDatePickerStart.SelectedDate = minStart;
          // The period is cleared because the range no longer matches a preset; the period handler
          // ignores a null selection, so the dates just set are kept.
          ComboBoxPeriod.SelectedItem = null;
        }

        DateTime maxEnd = timetableEntries.Max(t => t.End).Date;
        // Using midnight after the last end date makes the range cover that whole final day.
        maxEnd = maxEnd.AddDays(1);

        if (FilterDatePickerEnd.SelectedDate < maxEnd)
        {
          FilterDatePickerEnd.SelectedDate = maxEnd;
          ComboBoxPeriod.SelectedItem = null;
        }
      }

      Filter();
    }

    /// <summary>
    /// Reruns the current filters; in Multi mode this reloads processes and their entries.
    /// </summary>
    public void AugmentForm()
    {
      Filter();
    }

    /// <summary>
    /// Every run rebuilds the chart from scratch. The splash screen is closed in the finally block
    /// even when a step throws, and the exception then reaches the calling handler, which logs it.
    /// </summary>
    private void Filter()
    {
      try
      {
        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

        // If a picker is empty, the start falls back to today and the end falls back to the end
        // of the Next14Days period.
        DateTime startDate = FilterDatePickerStart.SelectedDate ?? DateTime.Now.Date;
        DateTime endDate = FilterDatePickerEnd.SelectedDate ?? SpecialDateRelativeToToday.Next14Days.GetEnd();
        // IsChecked is a nullable bool, so an indeterminate state counts as unchecked.
        bool showNotRequired = FilterCheckBoxShowNotRequired.IsChecked == true;
        List<TimeTableCategory> categories = FilterMultiSelectComboBoxTimeTableCategory.SelectedItems.OfType<TimeTableCategory>().ToList();
        List<TimetableEntry> filteredTimeTableEntries = new List<TimetableEntry>();

        if (_timeTableMode == TimeTableMode.Single)
        {
          // A copy of the caller's list is made, so the filtering below never changes
          // _timeTableEntries.
          filteredTimeTableEntries = _timeTableEntries.ToList();
        }
        else
        {
          List<ProcessVariation> processVariations = FilterMultiSelectComboBoxProcessVariation.SelectedItems.OfType<ProcessVariation>().ToList();

          if (processVariations.Count == 0)
          {
            // An empty selection means both allowed variations; this fallback list is also what
            // gets saved to the configuration below.
            processVariations = _allowedProcessVariations;
          }

          // The current filter choices are written to the configuration so the next Initialize in
          // Multi mode restores them.
          _dataCollection.Configuration.ProcessScreenTimetableProcessVariations = processVariations.Select(pv => pv.NumericValue).ToList();
          _dataCollection.Configuration.ProcessScreenTimetableShowNotRequired = showNotRequired;
          _dataCollection.Configuration.ProcessScreenTimetableCategoryHashcodes = categories.Select(c => c.Hashcode).ToList();

          int processCount;
          ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, true, false, false, null, null, null, processVariations, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out processCount, null);
          // Processes are then taken from _dataCollection.Processes in memory, keeping only those
          // that are neither archived nor cancelled and whose variation is among the chosen ones.
          List<Process> processes = _dataCollection.Processes.Where(p => !p.IsArchived && !p.IsCancelled && processVariations.Contains(p.ProcessVariation)).ToList();
          TimetableEntry.LoadTimetableEntriesForProcesses(_dataCollection, processes);
          // Each process's Timetable, loaded on the previous line, is flattened into one list.
          filteredTimeTableEntries = processes.SelectMany(p => p.Timetable).ToList();
        }

        // An entry is kept when not-needed entries are shown or it is needed, when no category is
        // chosen or its category's hashcode is among the chosen ones, and when its span overlaps
        // the picker range; the result is sorted by start.
        filteredTimeTableEntries = filteredTimeTableEntries.Where(te => (showNotRequired || !te.NotNeeded) && (categories.Count == 0 || categories.Any(c => c.Hashcode == te.TimeTableCategory?.Hashcode)) && WorkingDayController.DateRangeOverlap(startDate, endDate, te.Start, te.End)).OrderBy(te => te.Start).ToList();
        
        RenderScheduleForTimeTableEntries(startDate, endDate, filteredTimeTableEntries);
      }
      finally
      {
        SplashScreenFactory.StopSplashScreen();
      }
    }

    private void Filter_DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // Skipped while the period handler is writing both pickers, which then runs Filter once
        // itself.
        if (_isInitialized && !_isFiltering)
        {
          Filter();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void Filter_ComboBoxPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // A null selection, as set by AugmentForm or reset, leaves the current dates untouched.
        if (ComboBoxPeriod.SelectedItem != null)
        {
          _isFiltering = true;
          SetStartEndDateByPeriod(ComboBoxPeriod.SelectedItem as SpecialDateRelativeToToday);

          if (_isInitialized)
          {
            Filter();
          }

          _isFiltering = false;
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Checking and unchecking both rerun Filter, so the chart follows the checkbox either way.
    /// </summary>
    private void FilterCheckBoxShowNotRequired_Checked(object sender, RoutedEventArgs e)
    {
      try
      {
        if (_isInitialized)
        {
          Filter();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void FilterCheckBoxShowNotRequired_Unchecked(object sender, RoutedEventArgs e)
    {
      try
      {
        if (_isInitialized)
        {
          Filter();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void FilterMultiSelectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        if (_isInitialized)
        {
          Filter();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonSearch_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (_isInitialized)
        {
          Filter();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// In Single mode with entries, the range is set to span exactly those entries, so unlike
    /// AugmentForm it can also narrow. Otherwise the dates come from the selected period, and a
    /// null period clears both pickers, so Filter falls back to today and the end of Next14Days.
    /// All other filters are cleared afterwards.
    /// </summary>
    private void ButtonResetFilter_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (_timeTableMode == TimeTableMode.Single && _timeTableEntries != null && _timeTableEntries.Count > 0)
        {
          FilterDatePickerStart.SelectedDate = _timeTableEntries.Min(te => te.Start).Date;
          FilterDatePickerEnd.SelectedDate = _timeTableEntries.Max(te => te.End).Date.AddDays(1);
          ComboBoxPeriod.SelectedItem = null;
        }
        else
        {
          SetStartEndDateByPeriod(ComboBoxPeriod.SelectedItem as SpecialDateRelativeToToday);
        }

        ComboBoxPeriod.SelectedItem = null;
        FilterCheckBoxShowNotRequired.IsChecked = false;
        // A cleared variation selection makes Filter use both allowed variations.
        FilterMultiSelectComboBoxProcessVariation.SelectedItems = null;
        FilterMultiSelectComboBoxTimeTableCategory.SelectedItems = null;
        Filter();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// A null period, or a missing GetStart or GetEnd delegate, clears the matching picker; Filter
    /// then uses its fallback date for it.
    /// </summary>
    private void SetStartEndDateByPeriod(SpecialDateRelativeToToday period)
    {
      if (period == null || period.GetStart == null)
      {
        FilterDatePickerStart.SelectedDate = null;
      }
      else
      {
        FilterDatePickerStart.SelectedDate = period.GetStart();
      }

      if (period == null || period.GetEnd == null)
      {
        FilterDatePickerEnd.SelectedDate = null;
      }
      else
      {
        FilterDatePickerEnd.SelectedDate = period.GetEnd();
      }
    }

    #region ContextMenuControll und Events

    /// <summary>
    /// Raised for the entry to edit; the host performs the edit, and the control only redraws on
    /// its next Filter call.
    /// </summary>
    public event GenericEventHandler<TimetableEntry> OnEditTimeTableEntry;

    public event GenericEventHandler<List<TimetableEntry>> OnDeleteTimeTableEntries;

    public event GenericEventHandler<Period> OnNewTimeTableEntry;

    /// <summary>
    /// Appends the menu items to the collections on each call: two items act on selected Gantt
    /// tasks, and one acts on a time period marked in the chart.
    /// </summary>
    public void SetContextMenu()
    {
      _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditTimeTableEntry_Executed, EditTimeTableEntry_CanExecute, _dataCollection.GetTranslation("ContextMenuEditTimeTableEntry")));
      _ganttTaskContextMenuItems.Add(new ContextMenuItem(DeleteTimeTableEntries_Executed, DeleteTimeTableEntries_CanExecute, _dataCollection.GetTranslation("ContextMenuDeleteTimeTableEntry")));
      _selectionContextMenuItems.Add(new SelectionContextMenuItem(NewTimeTableEntry_Executed, NewTimeTableEntry_CanExecute, _dataCollection.GetTranslation("ContextMenuNewTimeTableEntry")));

      GanttControl.GanttTaskContextMenuItems = _ganttTaskContextMenuItems;
      GanttControl.SelectionContextMenuItems = _selectionContextMenuItems;
    }

    private bool NewTimeTableEntry_CanExecute(Period obj)
    {
      // Enabled only when a host handler is attached, a period was marked and the current user
      // holds the EDIT right on processes.
      return OnNewTimeTableEntry != null && obj != null && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
    }

    private bool EditTimeTableEntry_CanExecute(List<GanttTask> obj)
    {
      // The argument is not used; the check reads the chart's current selection, which must be
      // exactly one TimetableEntry.
      List<GanttTask> selectedItems = GanttControl.SelectedItems;

      if (OnEditTimeTableEntry != null && selectedItems.Count == 1)
      {
        object ganttTaskItem = selectedItems.FirstOrDefault()?.Item;

        if (ganttTaskItem is TimetableEntry)
        {
          return UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }
      }
      return false;
    }

    private bool DeleteTimeTableEntries_CanExecute(List<GanttTask> obj)
    {
      List<GanttTask> selectedItems = GanttControl.SelectedItems;

      if (OnDeleteTimeTableEntries != null && selectedItems.Count > 0)
      {
        // A single selected task that is not a TimetableEntry disables delete for the whole
        // selection.
        if (selectedItems.All(o => o.Item is TimetableEntry))
        {
          return UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }
      }
      return false;
    }

    private void NewTimeTableEntry_Executed(Period selectedPeriod)
    {
      try
      {
        if (selectedPeriod != null)
        {
          OnNewTimeTableEntry?.Invoke(this, selectedPeriod);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void EditTimeTableEntry_Executed(List<GanttTask> ganttTasks)
    {
      try
      {
        // Nothing happens unless exactly one task is passed and it carries a TimetableEntry.
        if (ganttTasks.Count == 1)
        {
          if (ganttTasks[0].Item is TimetableEntry entry)
          {
            OnEditTimeTableEntry?.Invoke(this, entry);
          }
        }

      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void DeleteTimeTableEntries_Executed(List<GanttTask> ganttTasks)
    {
      try
      {
        // Tasks without a TimetableEntry are dropped, and no event is raised when none are left.
        List<TimetableEntry> entries = ganttTasks.Select(t => t.Item).OfType<TimetableEntry>().ToList();

        if (entries.Count > 0)
        {
          OnDeleteTimeTableEntries?.Invoke(this, entries);
        }

      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion ContextMenuControll und Events

    #region GanttControl

    private BrushConverter _brushConverter;

    private Brush _greenBrush;

    /// <summary>
    /// Must run after _dataCollection is set, because it reads translations and the row font size
    /// from the configuration.
    /// </summary>
    private void InitializeGanttControl()
    {
      GanttControl.TaskSelectionMode = GanttControl.SelectionMode.Single;
      GanttControl.AllowUserSelection = true;
      GanttControl.ZoomTranslation = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridZoom");
      GanttControl.RowFontSize = _dataCollection.Configuration.RowFontSize;

      _brushConverter = new BrushConverter();
      // Default task color for entries whose category has no color code.
      _greenBrush = (Brush)_brushConverter.ConvertFromString("#FF96E39B");

      // Months are keyed 0 for January through 11 for December.
      Dictionary<int, string> monthNames = new Dictionary<int, string>();
      monthNames.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("January"));
      monthNames.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("February"));
      monthNames.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("March"));
      monthNames.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("April"));
      monthNames.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("May"));
      monthNames.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("June"));
      monthNames.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("July"));
      monthNames.Add(7, _dataCollection.Configuration.TranslationCollection.GetTranslation("August"));
      monthNames.Add(8, _dataCollection.Configuration.TranslationCollection.GetTranslation("September"));
      monthNames.Add(9, _dataCollection.Configuration.TranslationCollection.GetTranslation("October"));
      monthNames.Add(10, _dataCollection.Configuration.TranslationCollection.GetTranslation("November"));
      monthNames.Add(11, _dataCollection.Configuration.TranslationCollection.GetTranslation("December"));

      Dictionary<int, string> dayNames = new Dictionary<int, string>();
      // Day keys follow DayOfWeek numbering, where 0 is Sunday.
      dayNames.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("SundayShort"));
      dayNames.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("MondayShort"));
      dayNames.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("TuesdayShort"));
      dayNames.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("WednesdayShort"));
      dayNames.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("ThursdayShort"));
      dayNames.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("FridayShort"));
      dayNames.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("SaturdayShort"));

      // The names are assigned on nGanttGeneralController, not on this GanttControl instance.
      nGanttGeneralController.MonthNames = monthNames;
      nGanttGeneralController.DayNames = dayNames;

      GanttControl.GanttRowAreaSelected += GanttControl_GanttRowAreaSelected1;

    }

    private void GanttControl_GanttRowAreaSelected1(object sender, PeriodEventArgs e)
    {
    }

    /// <summary>
    /// The row height is set to twice the font size; a font size of 12 gives rows 24 high.
    /// </summary>
    private void RenderGeneral(DateTime start, DateTime end)
    {
      GanttControl.ClearGantt();
      GanttControl.RowFontSize = _dataCollection.Configuration.RowFontSize;
      GanttControl.Initialize(start, end);
      GanttControl.RowHeightSlider.Value = GanttControl.RowFontSize * 2;
    }

    private void RenderScheduleForTimeTableEntries(DateTime startDate, DateTime endDate, List<TimetableEntry> timetableEntries)
    {
      RenderGeneral(startDate, endDate);
      RenderTimeTableEntries(timetableEntries);
    }

    private void RenderTimeTableEntries(List<TimetableEntry> timetableEntries)
    {
      if (timetableEntries != null && timetableEntries.Count > 0)
      {
        // Sorted by start, then by category sort order (entries without a category give a null
        // key), then by name, so rows fill in time order.
        timetableEntries = timetableEntries.OrderBy(t => t.Start).ThenBy(t => t.TimeTableCategory?.SortOrder).ThenBy(t => t.Name).ToList();

        if (_timeTableMode == TimeTableMode.Single)
        {
          ExpandableGanttRowGroup ganttRowGroup = GanttControl.CreateGanttRowGroup(_dataCollection.GetTranslation("Timetable"));

          RenderTimeTableEntriesForGroup(timetableEntries, ganttRowGroup);
        }
        else
        {
          // One group is drawn per process hashcode, labelled "Identifier | EventName"; when the
          // process lookup gives null, that group's entries are not drawn.
          foreach (var entryGroup in timetableEntries.GroupBy(e => e.ProcessHashcode))
          {
            Process process = _dataCollection.Processes[entryGroup.Key];

            if (process != null)
            {
              ExpandableGanttRowGroup ganttRowGroup = GanttControl.CreateGanttRowGroup(string.Empty);
              ganttRowGroup.Name = $"{process.Identifier} | {process.EventName}";
              ganttRowGroup.Item = process;
              RenderTimeTableEntriesForGroup(entryGroup.ToList(), ganttRowGroup);
            }
          }
        }
      }
    }

    /// <summary>
    /// Rows are packed greedily. Each entry goes into the first row already made in this group for
    /// which IsDateRangeOverlapping reports no overlap at the entry's start time; otherwise a new
    /// row is added. For example, with row 1 holding 08:00–10:00, an entry starting at 09:00 opens
    /// row 2, while one starting at 11:00 can reuse row 1 if it is reported free at 11:00.
    /// </summary>
    private void RenderTimeTableEntriesForGroup(List<TimetableEntry> timetableEntries, GanttRowGroup ganttRowGroup)
    {
      List<GanttRow> renderedGanttRows = new List<GanttRow>();

      foreach (TimetableEntry item in timetableEntries)
      {
        GanttRow ganttRow = renderedGanttRows.FirstOrDefault(row => !row.IsDateRangeOverlapping(item.Start, item.Start));

        if (ganttRow == null)
        {
          ganttRow = GanttControl.CreateGanttRow(ganttRowGroup, string.Empty, string.Empty);
          // Each row carries the group's Item: the process in Multi mode, and in Single mode
          // whatever the group holds, since none is assigned there.
          ganttRow.Item = ganttRowGroup.Item;
          renderedGanttRows.Add(ganttRow);
        }

        RenderTimeTableEntry(ganttRow, item);
      }
    }

    /// <summary>
    /// The task keeps the entry as Item, so selection and context menu code can get the
    /// TimetableEntry back.
    /// </summary>
    private void RenderTimeTableEntry(GanttRow processRow, TimetableEntry item)
    {
      GanttTask ganttTask = new GanttTask();
      ganttTask.Name = item.Name;
      ganttTask.Item = item;
      ganttTask.ProcessHashcode = item.ProcessHashcode;
      Brush brush = _greenBrush;

      if (!string.IsNullOrEmpty(item.TimeTableCategory?.ColorCode))
      {
        // The category's color code is parsed by BrushConverter, which accepts strings such as
        // "#RRGGBB" or named colors.
        brush = (Brush)_brushConverter.ConvertFromString(item.TimeTableCategory.ColorCode);
      }

      // The tooltip is the name, then a blank line and the details when there are any.
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(item.Name);

      if (!string.IsNullOrEmpty(item.Details))
      {
        sb.AppendLine();
        sb.Append(item.Details);
      }

      ganttTask.OverrideToolTip = sb.ToString();

      ganttTask.BackgroundBrush = brush;
      ganttTask.Start = item.Start;
      ganttTask.End = item.End;
      GanttControl.AddGanttTask(processRow, ganttTask);
    }

    #endregion GanttControl

    #region Autorefresh

    private void CheckBoxAutoRefresh_Checked(object sender, RoutedEventArgs e)
    {
      try
      {
        // Auto-refresh runs only in Multi mode; in Single mode the checkbox has no effect.
        if (_timeTableMode == TimeTableMode.Multi)
        {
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
      if (_timeTableMode == TimeTableMode.Multi && _dispatcherTimer != null)
      {
        _dispatcherTimer.Stop();
      }
    }

    private void NumericUpDownAutoRefreshInterval_ValueChanged(object sender, int e)
    {
      try
      {
        // The new interval is saved to the configuration and applied to a running timer at once;
        // TimeSpan(0, 0, 90) gives 1 min 30 s.
        _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds = NumericUpDownAutoRefreshInterval.Value;

        if (_dispatcherTimer != null)
        {
          _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// An existing timer is restarted with its current interval. On first creation, a stored
    /// interval of 1 second or less is replaced by 60, which is stricter than the below-1 check in
    /// Initialize, so a stored 1 also becomes 60 here.
    /// </summary>
    private void StartAutoRefresh()
    {
      if (_dispatcherTimer != null)
      {
        _dispatcherTimer.Start();
        return;
      }

      _dispatcherTimer = new DispatcherTimer();

      if (_dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds <= 1)
      {
        _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds = 60;
        NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds;
      }

      _dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
      _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenTimetableTimerTickSeconds);
      _dispatcherTimer.Start();
    }

    private void DispatcherTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // Each tick runs a full Filter, which in Multi mode reloads processes and entries and
        // redraws the chart.
        Filter();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion Autorefresh

    private void GanttControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Passes the first selected task's entry, or null when nothing is selected or the item is
        // not a TimetableEntry.
        OnEditTimeTableEntry?.Invoke(this, (sender as GanttControl).SelectedItems.FirstOrDefault()?.Item as TimetableEntry);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
  }
}
