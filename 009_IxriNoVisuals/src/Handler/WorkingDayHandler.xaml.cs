/*
 * Shows a WPF window where the user picks working days on a month calendar, sets a start and end
 * time, and gets back a list of timed working days through WorkingDays and Saved. The constructor
 * translates the controls, fills the month and year combo boxes, passes the person's and client's
 * county and country to the calendar, removes duplicates from the incoming days, sorts them and
 * shows them with their times. The navigation buttons only change the combo box selections, and
 * the SelectionChanged handlers then rebuild the calendar. Saving turns the calendar selection
 * into new WorkingDay objects, can offer default days, gives each day a time span, and validates
 * the result. Closing without saving can ask whether to save first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using WorkingDay = Ralterex.Calendar.Day;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Models.Enum;


namespace IxriNo.Visuals.Handler;

/// <summary>
/// Interaction logic for WorkingDayHandler.xaml
/// </summary>
public partial class WorkingDayHandler : Window
{
    #region Properties

    /// <summary>
    /// Holds the settings, translations, zip codes, current client and current user. It is assigned
    /// only after TranslateControls, which is why that method takes the collection as a parameter.
    /// </summary>
    private DataCollection _dataCollection;

    /// <summary>
    /// After construction this holds the sorted, de-duplicated input days. A successful or failed
    /// ValidateAndSave replaces it with days built from the calendar selection, so callers should
    /// read it together with Saved.
    /// </summary>
    private List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> _workingDays;
    public List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> WorkingDays
    {
        get { return _workingDays; }
    }

    /// <summary>
    /// Set to true only in ValidateAndSave when validation passes, and nothing shown here sets it
    /// back to false.
    /// </summary>
    private bool _saved;
    public bool Saved
    {
        get { return _saved; }
    }

    /// <summary>
    /// Set to the current year and month at construction.
    /// </summary>
    private int _year;
    private int _month;

    /// <summary>
    /// Default day counts per WorkingDayType. They hold a Picking entry only when enableDefaultDays
    /// is true. If they are empty, the check in ValidateAndSave is false and no default days are
    /// offered.
    /// </summary>
    private Dictionary<WorkingDayType, int> _defaultStartWorkingDays;
    private Dictionary<WorkingDayType, int> _defaultEndWorkingDays;

    /// <summary>
    /// Public command fields, wired to buttons and key gestures in HandleCommandBindings.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandReset = new RoutedCommand();
    public RoutedCommand CommandAddWorkingDays = new RoutedCommand();
    /// <summary>
    /// Appended to the reset log message so the entry can be traced to the calling process. The
    /// constructor overwrites it with the identifier argument, which may be null.
    /// </summary>
    private string _processIdentifier = "Unknown process";
    #endregion

    #region Constructor

    public WorkingDayHandler(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Client client, IxriNo.DataWarehouse.Models.Storable.Person person, List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> workingDays, bool enableDefaultDays = true, string identifier = null)
    {
        _year = DateTime.Now.Year;
        _month = DateTime.Now.Month;

        // Stores the caller's identifier for the reset log entry.
        _processIdentifier = identifier;


        
        // Creates the XAML controls. Every control access below depends on this running first.
        InitializeComponent();

        TranslateControls(dataCollection);

        _dataCollection = dataCollection;

        _defaultStartWorkingDays = new Dictionary<WorkingDayType, int>();
        _defaultEndWorkingDays = new Dictionary<WorkingDayType, int>();

        // Only the Picking type gets default start and end counts, and they come from the
        // settings.
        if (enableDefaultDays)
        {
            _defaultStartWorkingDays.Add(WorkingDayType.Picking, _dataCollection.IxriNoSettings.WorkingDaysDefaultStartPackingDays);
            _defaultEndWorkingDays.Add(WorkingDayType.Picking, _dataCollection.IxriNoSettings.WorkingDaysDefaultEndPackingDays);
        }

        // Index 0 is January. RefreshCalendar and the navigation handlers rely on SelectedIndex +
        // 1 being the month number.
        List<string> months = GetMonths(dataCollection);
        ComboBoxMonth.ItemsSource = months;
        Calendar.DayNames = GetDayNames(dataCollection);



        // Finds the person's zip entry by code and country and requires a county. If none matches,
        // the county stays null but the country is still passed to the calendar.
        if (person!=null)
        {
            ZipCode person_zip = dataCollection.ZipCodes.FirstOrDefault(z => z.Code == person.Zipcode && z.County != null && z.County.Country == person.Country);
            Calendar.CustomerCounty = person_zip?.County;
            Calendar.CustomerCountry = person.Country;
        }

        // A client with a zip code uses its own location. A client with an empty zip code leaves
        // the company county and country unset. A null client falls back to the current client
        // below.
        if (client != null && !string.IsNullOrEmpty(client.ZipCode))
        {
            ZipCode client_zip = dataCollection.ZipCodes.FirstOrDefault(z => z.Code == client.ZipCode && z.County != null && z.County.Country == client.Country);
            Calendar.CompanyCounty = client_zip?.County;
            Calendar.CompanyCountry = client.Country;
        }
        else if(client == null) // Dann den aktuellen Client nehmen
        {
            ZipCode client_zip = dataCollection.ZipCodes.FirstOrDefault(z => z.Code == dataCollection.CurrentClient.ZipCode && z.County != null && z.County.Country == dataCollection.CurrentClient.Country);
            Calendar.CompanyCounty = client_zip?.County;
            Calendar.CompanyCountry = dataCollection.CurrentClient.Country;
        }

        // These are static names on the calendar's day type, so they apply to every day instance.
        Ralterex.Calendar.Day.IsNotCheckedName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsNotSelected");
        Ralterex.Calendar.Day.EventDayName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsEventDay");
        Ralterex.Calendar.Day.IsRollDayName = dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsRollDay");

        // Adds the years from ten before to 49 after the current one, 60 entries in all. The year
        // navigation buttons stop at these ends, and a working day outside this range cannot be
        // selected in the year box.
        for (int i = -10; i < 50; i++)
        {
            ComboBoxYear.Items.Add(DateTime.Today.AddYears(i).Year);
        }

        // These selections happen before the SelectionChanged handlers are attached, so they do
        // not rebuild the calendar. The RefreshCalendar call at the end does that once.
        ComboBoxMonth.SelectedIndex = (DateTime.Now.Month - 1);
        ComboBoxYear.SelectedItem = DateTime.Today.Year;

        // From here on every selection change rebuilds the calendar, including the programmatic
        // changes made by the navigation buttons, SetCalendarDates and RefreshCalendar(DateTime).
        ComboBoxMonth.SelectionChanged += delegate (object o, SelectionChangedEventArgs e) { RefreshCalendar(); };
        ComboBoxYear.SelectionChanged += delegate (object o, SelectionChangedEventArgs e) { RefreshCalendar(); };

        // GetUniqueWorkingDays fills the new list from the caller's list. The list is then sorted
        // by date and filtered with WorkingDayComparer, and Distinct keeps the first of each group
        // in that sorted order.
        List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> uniqueWorkingDays = new List<IxriNo.DataWarehouse.Models.Storable.WorkingDay>();
        IxriNo.DataWarehouse.Models.Storable.WorkingDay.GetUniqueWorkingDays(uniqueWorkingDays, workingDays);

        uniqueWorkingDays.Sort((a, b) => a.Date.CompareTo(b.Date));

        uniqueWorkingDays = uniqueWorkingDays.Distinct(new WorkingDayComparer()).Cast<IxriNo.DataWarehouse.Models.Storable.WorkingDay>().ToList();
        _workingDays = uniqueWorkingDays;

        // Restores the last saved weekend-as-roll-day preference from the configuration.
        CheckBoxWeekendIsRollDay.IsChecked = _dataCollection.Configuration.WorkingDaysCalendarWeekendIsRollDay;

        // Must run before SetComboBoxesTime, because SetComboBoxValue only selects a value once
        // the combo box has an ItemsSource.
        InitializeTimes();
        // Shows the stored days and moves the month and year boxes to the first day.
        // SetCalendarDates also sorts _workingDays in place.
        SetCalendarDates(_workingDays);
        SetComboBoxesTime(_workingDays);

        HandleCommandBindings();
        // Builds the calendar for whatever month and year are now selected, which is the first
        // working day's month if any days were passed in.
        RefreshCalendar();
    }
    #endregion
    /// <summary>
    /// Calling this a second time would add a second set of bindings and key gestures.
    /// </summary>
    public void HandleCommandBindings()
    {
        CommandBinding cmb_save = new CommandBinding(CommandSave, SaveButton_Click);
        CommandBindings.Add(cmb_save);
        SaveButton.Command = this.CommandSave;

        CommandBinding cmb_reset = new CommandBinding(CommandReset, CommandReset_Executed);
        CommandBindings.Add(cmb_reset);
        ResetButton.Command = this.CommandReset;

        CommandBinding cmb_cancel = new CommandBinding(CommandCancel, CancelButton_Click);
        CommandBindings.Add(cmb_cancel);
        CancelButton.Command = this.CommandCancel;

        // The third argument makes the Add button enable itself only while CanAddWorkingDays
        // allows it.
        CommandBinding cmb_add_working_days = new CommandBinding(CommandAddWorkingDays, CommandAddWorkingDays_Execute, CanAddWorkingDays);
        CommandBindings.Add(cmb_add_working_days);
        ButtonAddWorkingDays.Command = this.CommandAddWorkingDays;


        // Ctrl+S and Ctrl+Return both save and Escape cancels. Return inside the number box adds
        // days without touching the window's other gestures.
        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        Auxiliaries.AddKeyGesture(NumericUpDownAddWorkingDays, Key.Return, ModifierKeys.None, CommandAddWorkingDays);

    }

    /// <summary>
    /// Clears the calendar selection and jumps to the current month. _workingDays stays unchanged
    /// until the next save rebuilds it.
    /// </summary>
    private void CommandReset_Executed(object sender, ExecutedRoutedEventArgs e)
    {

        try
        {
            // Constructing the ExceptionLog writes the log entry, so the instance itself is
            // discarded.
            _ = new ExceptionLog(string.Format("Benutzer {0} hat den Zurücksetzenbutton im Einsatztagskalender gedrückt. {1}",_dataCollection.CurrentUser,_processIdentifier), _dataCollection.Configuration.LogPath, null);
            Calendar.SelectedDays.Clear();
            RefreshCalendar(DateTime.Now);
        }
        catch (Exception ex)
        {
            ex.Log();
        }


    }

    #region Times

    private void InitializeTimes()
    {
        // Each combo box gets its own list instance.
        ComboBoxDateStartHours.ItemsSource = GetHours();
        ComboBoxDateStartMinutes.ItemsSource = GetMinutes();

        ComboBoxDateEndHours.ItemsSource = GetHours();
        ComboBoxDateEndMinutes.ItemsSource = GetMinutes();
    }

    /// <summary>
    /// Returns the strings "00" to "23". SetComboBoxValue matches on these two-digit strings, and
    /// ValidateAndSave turns them back into numbers with Convert.ToInt32.
    /// </summary>
    private List<string> GetHours()
    {
        List<string> hours = new List<string>();
        for (int i = 0; i < 24; i++)
        {
            hours.Add(i.ToString("00"));
        }

        return hours;
    }

    private List<string> GetMinutes()
    {
        List<string> minutes = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            minutes.Add(i.ToString("00"));
        }

        return minutes;
    }

    /// <summary>
    /// Does nothing for null or empty lists. Otherwise it sorts the caller's list in place,
    /// replaces the calendar selection, and navigates to the earliest day.
    /// </summary>
    private void SetCalendarDates(List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> workingDays)
    {
        if (workingDays != null && workingDays.Count > 0)
        {
            Calendar.SelectedDays.Clear();
            workingDays.Sort((a, b) => a.Date.CompareTo(b.Date));

            for (int i = 0; i < workingDays.Count; i++)
            {
                WorkingDay day = new WorkingDay();
                day.Date = workingDays[i].Date;
                // Days without a type become Charged and keep the calendar day's default
                // DayFactor. Typed days copy both their type and their factor.
                if (workingDays[i].WorkingDayType != null)
                {
                    day.WorkingDayType = workingDays[i].WorkingDayType;
                    day.DayFactor = workingDays[i].DayFactor;
                }
                else
                {
                    day.WorkingDayType = WorkingDayType.Charged;
                }


                Calendar.SelectedDays.Add(day);
            }

            // Setting the month and then the year each fires SelectionChanged, which may rebuild
            // the calendar more than once before the explicit build below.
            ComboBoxMonth.SelectedIndex = workingDays[0].Date.Month - 1;

            // The year is found by scanning the items. If the first day's year is not in the
            // 60-year range, the year box keeps its previous selection.
            for (int i = 0; i < ComboBoxYear.Items.Count; i++)
            {
                if ((int)ComboBoxYear.Items[i] == workingDays[0].Date.Year)
                {
                    ComboBoxYear.SelectedIndex = i;
                    break;
                }
            }

            Calendar.BuildCalendar(workingDays[0].Date);
        }
    }

    /// <summary>
    /// Prefills the time boxes from the stored days, or from the settings' default times if there
    /// are none. For example, a first day starting at 08:30 and a last day ending at 17:00 select
    /// "08", "30", "17" and "00".
    /// </summary>
    private void SetComboBoxesTime(List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> workingDays)
    {
        string startHour = _dataCollection.IxriNoSettings.WorkingDaysDefaultStartTime.Hour.ToString("00");
        if (GetFirstDate(workingDays).HasValue)
        {
            startHour = GetFirstDate(workingDays).Value.Hour.ToString("00");
        }

        string startMinute = _dataCollection.IxriNoSettings.WorkingDaysDefaultStartTime.Minute.ToString("00");
        if (GetFirstDate(workingDays).HasValue)
        {
            startMinute = GetFirstDate(workingDays).Value.Minute.ToString("00");
        }

        string endHour = _dataCollection.IxriNoSettings.WorkingDaysDefaultEndTime.Hour.ToString("00");
        if (GetLastDate(workingDays).HasValue)
        {
            endHour = GetLastDate(workingDays).Value.Hour.ToString("00");
        }

        string endMinute = _dataCollection.IxriNoSettings.WorkingDaysDefaultEndTime.Minute.ToString("00");
        if (GetLastDate(workingDays).HasValue)
        {
            endMinute = GetLastDate(workingDays).Value.Minute.ToString("00");
        }

        SetComboBoxValue(ComboBoxDateStartHours, startHour);
        SetComboBoxValue(ComboBoxDateStartMinutes, startMinute);
        SetComboBoxValue(ComboBoxDateEndHours, endHour);
        SetComboBoxValue(ComboBoxDateEndMinutes, endMinute);
    }

    /// <summary>
    /// Sorts a copy, so the caller's list order is left unchanged. Returns null for null or empty
    /// input.
    /// </summary>
    private DateTime? GetFirstDate(List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> workingDays)
    {
        DateTime? firstDate = null;
        if (workingDays != null && workingDays.Count > 0)
        {
            workingDays = workingDays.OrderBy(x => x.Date).ToList();
            firstDate = workingDays[0].Date;
        }

        return firstDate;
    }

    /// <summary>
    /// Returns the EndDate of the day with the latest start, which is where the end time boxes get
    /// their values.
    /// </summary>
    private DateTime? GetLastDate(List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> workingDays)
    {
        DateTime? lastDate = null;
        if (workingDays != null && workingDays.Count > 0)
        {
            workingDays = workingDays.OrderBy(x => x.Date).ToList();
            lastDate = workingDays[workingDays.Count - 1].EndDate;
        }

        return lastDate;
    }

    /// <summary>
    /// A value that is not among the items is ignored, and the combo box keeps its previous
    /// selection, if any.
    /// </summary>
    private void SetComboBoxValue(ComboBox comboBox, string value)
    {
        if (comboBox != null && comboBox.ItemsSource != null && comboBox.Items.Contains(value))
        {
            comboBox.SelectedItem = value;
        }
    }
    #endregion

    #region Texts & Controls

    private void TranslateControls(DataCollection dataCollection)
    {
        // The culture is set up before any text is translated.
        CultureControls.InitializeCulture(dataCollection);

        var ct = ControlTranslator.Instance(dataCollection);

        ct.TranslateWindow(this, "TitleWorkingDayHandler");

        ButtonYearPrev.ToolTip = ct.TranslateCode("ToolTipPreviousYear");
        ButtonYearNext.ToolTip = ct.TranslateCode("ToolTipNextYear");
        ButtonMonthPrev.ToolTip = ct.TranslateCode("ToolTipPreviousMonth");
        ButtonMonthNext.ToolTip = ct.TranslateCode("ToolTipNextMonth");
        ComboBoxMonth.ToolTip = ct.TranslateCode("ToolTipSelectMonth");
        ComboBoxYear.ToolTip = ct.TranslateCode("ToolTipSelectYear");

        ButtonAddWorkingDays.Content = ct.TranslateCode("ButtonAddWorkingdays");

        ct.TranslateButton(ResetButton, "ButtonReset");

        ct.TranslateLabel(LabelTimeStart, "FormTimeStart");
        ct.TranslateLabel(LabelTimeEnd, "LabelTimeEnd");

        ct.TranslateTextBlock(TextBlockPickingDay, "InfoNoticeDayIsPickingDay");
        ct.TranslateTextBlock(TextBlockShippingDay, "InfoNoticeDayIsShippingDay");
        ct.TranslateTextBlock(TextBlockOffDay, "InfoNoticeDayIsOffDay");
        ct.TranslateTextBlock(TextBlockEventDay, "InfoNoticeDayIsEventDay");
        ct.TranslateTextBlock(TextBlockConfigurableDay, "InfoNoticeDayIsConfigurableDay");
        ct.TranslateLabel(LabelInfoNoticeDayIsHoliday, "InfoNoticeDayIsHoliday");

        ct.TranslateCheckbox(CheckBoxWeekendIsRollDay, "CheckBoxAutoFillUpWeekendisRollDay", "ToolTipAutoFillUpWeekendisRollDay");

        ct.TranslateButton(SaveButton, "ButtonSave");
        ct.TranslateButton(CancelButton, "ButtonCancel");
    }

    /// <summary>
    /// Starts with Monday, in the order the calendar's DayNames expects.
    /// </summary>
    private static ObservableCollection<string> GetDayNames(DataCollection dataCollection)
    {
        return new ObservableCollection<string>
        {
            dataCollection.Configuration.TranslationCollection.GetTranslation("Monday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Tuesday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Wednesday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Thursday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Friday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Saturday"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("Sunday")
        };
    }

    private static List<string> GetMonths(DataCollection dataCollection)
    {
        return new List<string>
        {
            dataCollection.Configuration.TranslationCollection.GetTranslation("January"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("February"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("March"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("April"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("May"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("June"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("July"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("August"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("September"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("October"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("November"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("December")
        };
    }
    #endregion

    /// <summary>
    /// Returns without building if either box has no selection. Otherwise it builds the first day
    /// of the selected month, for example year 2025 and index 2 give 1 March 2025.
    /// </summary>
    private void RefreshCalendar()
    {
        if (ComboBoxYear.SelectedItem == null)
        {
            return;
        }
        if (ComboBoxMonth.SelectedItem == null)
        {
            return;
        }

        int year = (int)ComboBoxYear.SelectedItem;

        int month = ComboBoxMonth.SelectedIndex + 1;

        DateTime date = new DateTime(year, month, 1);

        Calendar.BuildCalendar(date);
    }

    #region Click Events

    /// <summary>
    /// At January it moves to December of the previous year. Example: month index 0 and year index
    /// 5 become year index 4 and month index 11. At January of the first listed year nothing
    /// happens.
    /// </summary>
    private void ButtonMonthPrev_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ComboBoxMonth.SelectedIndex > 0)
            {
                ComboBoxMonth.SelectedIndex = ComboBoxMonth.SelectedIndex - 1;
            }
            else if (ComboBoxMonth.SelectedIndex == 0)
            {
                if (ComboBoxYear.SelectedIndex > 0)
                {
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex - 1;
                    ComboBoxMonth.SelectedIndex = 11;
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Builds the month directly and then syncs the combo boxes. Their SelectionChanged handlers
    /// may rebuild the same month again.
    /// </summary>
    private void RefreshCalendar(DateTime date)
    {
        Calendar.BuildCalendar(date);
        ComboBoxMonth.SelectedIndex = date.Month - 1;
        ComboBoxYear.SelectedItem = date.Year;
    }

    /// <summary>
    /// The first branch covers month indexes 0 to 10. Only December falls through to the year
    /// rollover, which stops at the last listed year.
    /// </summary>
    private void ButtonMonthNext_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ComboBoxMonth.Items.Count > ComboBoxMonth.SelectedIndex + 1)
            {
                ComboBoxMonth.SelectedIndex = ComboBoxMonth.SelectedIndex + 1;
            }
            else if (ComboBoxMonth.SelectedIndex == 11)
            {
                if (ComboBoxYear.Items.Count > ComboBoxYear.SelectedIndex + 1)
                {
                    ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex + 1;
                    ComboBoxMonth.SelectedIndex = 0;
                }
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ButtonYearPrev_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ComboBoxYear.SelectedIndex > 0)
            {
                ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex - 1;
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ButtonYearNext_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ComboBoxYear.Items.Count > ComboBoxYear.SelectedIndex + 1)
            {
                ComboBoxYear.SelectedIndex = ComboBoxYear.SelectedIndex + 1;
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Close();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Closes only after a successful save. Saved is then true, so Window_Closing shows no save
    /// question.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            bool success = ValidateAndSave();

            if (success)
            {
                Close();
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    #endregion

    /// <summary>
    /// Adds the given number of days to the calendar selection, resets the input to 0, and shows
    /// the month of the latest selected date.
    /// </summary>
    private void CommandAddWorkingDays_Execute(object sender, RoutedEventArgs e)
    {
        try
        {
            Calendar.AddDays(NumericUpDownAddWorkingDays.NumValue);
            NumericUpDownAddWorkingDays.NumValue = 0;

            RefreshCalendar(Calendar.SelectedDays.Max(d => d.Date));
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Needs at least one selected day and an input text that is neither empty nor exactly "0".
    /// </summary>
    private void CanAddWorkingDays(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = Calendar.SelectedDays != null && Calendar.SelectedDays.Count > 0 && !string.IsNullOrEmpty(NumericUpDownAddWorkingDays.TextBoxValue.Text) && NumericUpDownAddWorkingDays.TextBoxValue.Text != "0";
    }

    /// <summary>
    /// Adds every failed check's translated message to errorMessage, so several errors can be shown
    /// together. With a single day, a start at or after the end, such as 17:00 to 08:00, is
    /// invalid. Unless RentalWithoutWorkingDays is set, at least one day is required.
    /// </summary>
    private bool FormIsValid(ref string errorMessage)
    {
        StringBuilder message = new StringBuilder(errorMessage);
        bool formIsValid = true;

        if (_workingDays != null && _workingDays.Count == 1)
        {
            if (_workingDays[0].Date >= _workingDays[0].EndDate)
            {
                formIsValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTimes"));
            }
        }

        if (_workingDays != null)
        {
            // Any non-null list, including an empty one, is passed to both period checks.
            if (!IxriNo.DataWarehouse.Models.Storable.WorkingDay.PeriodIsContinuous(_workingDays) || !IxriNo.DataWarehouse.Models.Storable.WorkingDay.PeriodPrioritiesAreMeaningful(_workingDays))
            {
                formIsValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWorkingDayPeriod"));
            }
        }

        if (!_dataCollection.IxriNoSettings.RentalWithoutWorkingDays)
        {
            if (_workingDays == null || WorkingDays.Count == 0)
            {
                formIsValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWorkingDays"));
            }
        }

        errorMessage = message.ToString();
        return formIsValid;
    }

    /// <summary>
    /// Rebuilds _workingDays from the calendar selection, optionally asks to add default days,
    /// gives every day a time span, and then validates. It returns _saved.
    /// </summary>
    private bool ValidateAndSave()
    {
        // Replaces the list instead of changing it, so the input objects are not reused. Each new
        // day is marked as loaded.
        _workingDays = new List<IxriNo.DataWarehouse.Models.Storable.WorkingDay>();
        for (int i = 0; i < Calendar.SelectedDays.Count; i++)
        {
            _workingDays.Add(new IxriNo.DataWarehouse.Models.Storable.WorkingDay
            {
                Date = Calendar.SelectedDays[i].Date,
                DayFactor = Calendar.SelectedDays[i].DayFactor,
                WorkingDayType = Calendar.SelectedDays[i].WorkingDayType,
                IsLoaded = true
            });
        }

        // The default-day question is asked only if a default count is positive and
        // WorkingDayController reports the defaults are not already present.
        if (_defaultStartWorkingDays.Any(d => d.Value > 0) || _defaultEndWorkingDays.Any(d => d.Value > 0))
        {
            if (!WorkingDayController.CheckDefaultDaysAlreadyExists(_workingDays, _defaultStartWorkingDays, _defaultEndWorkingDays, Calendar.Holidays, Calendar.CompanyCountry, Calendar.CompanyCounty))
            {
                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAddDefaultWorkingDays"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAddDefaultWorkingDaysHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                {
                    // The return value is discarded. The list passed in is what the code below
                    // works with.
                    _ = WorkingDayController.SetDefaultDays(_dataCollection.Configuration, _dataCollection.Client, _workingDays, _defaultStartWorkingDays, _defaultEndWorkingDays, Calendar.Holidays, Calendar.CompanyCountry, Calendar.CompanyCounty);
                }
            }
        }

        // Sorting makes index 0 the earliest day and the last index the latest, which the time
        // rules below depend on.
        _workingDays = _workingDays.OrderBy(wd => wd.Date).ToList();
        // Example with the 5th, 6th and 7th and times 08:00 to 17:00: the 5th runs 08:00 to
        // 23:59:59, the 6th runs 00:00 to 23:59:59, and the 7th runs 00:00 to 17:00. A single day
        // gets 08:00 to 17:00.
        for (int i = 0; i < _workingDays.Count; i++)
        {
            int year = _workingDays[i].Date.Date.Year;
            int month = _workingDays[i].Date.Date.Month;
            int day = _workingDays[i].Date.Date.Day;

            // Wenn es nur einen Arbeitstag gibt, die Einstellungen aus den Controls nehmen.
            if (_workingDays.Count == 1)
            {
                _workingDays[i].Date = new DateTime(year, month, day, Convert.ToInt32(ComboBoxDateStartHours.SelectedItem), Convert.ToInt32(ComboBoxDateStartMinutes.SelectedItem), 0);
                _workingDays[i].EndDate = new DateTime(year, month, day, Convert.ToInt32(ComboBoxDateEndHours.SelectedItem), Convert.ToInt32(ComboBoxDateEndMinutes.SelectedItem), 0);
            }
            // ansonsten erster Tag von Anfang bis 23:59:59
            else if (i == 0)
            {
                _workingDays[i].Date = new DateTime(year, month, day, Convert.ToInt32(ComboBoxDateStartHours.SelectedItem), Convert.ToInt32(ComboBoxDateStartMinutes.SelectedItem), 0);
                _workingDays[i].EndDate = new DateTime(year, month, day, 23, 59, 59);
            }
            // letzter Tag von 0 bis Ende
            else if (i == _workingDays.Count - 1)
            {
                _workingDays[i].Date = new DateTime(year, month, day, 0, 0, 0);
                _workingDays[i].EndDate = new DateTime(year, month, day, Convert.ToInt32(ComboBoxDateEndHours.SelectedItem), Convert.ToInt32(ComboBoxDateEndMinutes.SelectedItem), 0);
            }
            // andere Tage den kompletten Tag
            else
            {
                _workingDays[i].Date = new DateTime(year, month, day, 0, 0, 0);
                _workingDays[i].EndDate = new DateTime(year, month, day, 23, 59, 59);
            }
        }

        string errorMessage = string.Empty;
        // On failure the user sees the collected messages, and the window stays open because the
        // callers only close on true.
        if (FormIsValid(ref errorMessage))
        {
            _saved = true;
        }
        else
        {
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
        }

        return _saved;
    }

    /// <summary>
    /// Writes the preference to the configuration right away and tells the calendar to fill
    /// weekends as roll days.
    /// </summary>
    private void CheckBoxWeekendIsRollDay_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            _dataCollection.Configuration.WorkingDaysCalendarWeekendIsRollDay = true;
            Calendar.AutoFillUpWeekendAsRollDay = true;
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Clears the same preference and calendar setting that the Checked handler sets.
    /// </summary>
    private void CheckBoxWeekendIsRollDay_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            _dataCollection.Configuration.WorkingDaysCalendarWeekendIsRollDay = false;
            Calendar.AutoFillUpWeekendAsRollDay = false;
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The splash screen is force-stopped so the window is not hidden behind it, and then
            // the window is brought to the front.
            SplashScreenFactory.StopSplashScreen(force: true);

            Activate();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        try
        {
            // Gives focus back to the owner window, if there is one, after this window closes.
            if (Owner != null) Owner.Activate();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Asks only when the user can save, has the save question turned on, and has not saved yet.
    /// Yes validates and saves, and a failed save cancels the close. Cancel keeps the window open.
    /// No closes without saving. The user setting is read from DataCollection.CurrentInstance, not
    /// from _dataCollection.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e) 
	{
        try
        {
            if (this.SaveButton.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved) //Hat der Benutzer Rechte zum Speichern den Dialog einblenden
            {
                var res = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                if (res == MessageBoxResult.Yes)
                {
                    if (!ValidateAndSave())
                    {
                        e.Cancel = true;
                    }
                }
                else if (res == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }
        catch(Exception ex)
        {
            ex.Log();
        }
    }
}
