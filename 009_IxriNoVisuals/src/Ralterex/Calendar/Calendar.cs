/*
 * Lays out a month as a six-week grid of Day objects, marks holidays and utilization periods on
 * them, and keeps a separate SelectedDays list in step with the working day types the user
 * assigns. BuildCalendar rebuilds the 42 visible days and copies each selected entry's type and
 * factor back onto the grid day of the same date. The routed commands only set a day's
 * WorkingDayType. The resulting PropertyChanged events reach Day_Changed, which adds, updates or
 * removes the matching entry in SelectedDays. Adding a new entry also fills every missing date
 * between the earliest and latest selected dates. The _isInitialized flag keeps the writes made
 * during a rebuild from feeding back into the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace Ralterex.Calendar
{
    public class Calendar : Control
    {
        /// <summary>
        /// When true, a date that would get the Charged type from gap filling in SelectDay, or the
        /// date appended by AddDays, becomes Uncharged if it is a Saturday or Sunday.
        /// </summary>
        public bool AutoFillUpWeekendAsRollDay { get; set; } = false;
        /// <summary>
        /// Entries are separate Day instances from those in Days and are matched to grid days by
        /// calendar date only, so they persist when another month is built.
        /// </summary>
        public ObservableCollection<Day> SelectedDays { get; set; }
        /// <summary>
        /// Holds 42 days after BuildCalendar: six rows of seven, starting on the Monday on or
        /// before the 1st of the target month.
        /// </summary>
        public ObservableCollection<Day> Days { get; set; }
        /// <summary>
        /// One label per grid row; BuildCalendar overwrites each with the week number of that row's
        /// seventh day, which is a Sunday.
        /// </summary>
        public ObservableCollection<string> CalendarWeeks { get; set; }
        public ObservableCollection<string> DayNames { get; set; }
        /// <summary>
        /// A grid day counts as a holiday when either the customer location or the company location
        /// has a holiday on it; these values are passed to HolidayController as they stand.
        /// </summary>
        public County CustomerCounty { get; set; }
        public Country CustomerCountry { get; set; }
        public County CompanyCounty { get; set; }
        public Country CompanyCountry { get; set; }
        /// <summary>
        /// Snapshot taken in the constructor; stays null when there is no current DataCollection
        /// instance.
        /// </summary>
        public List<Holiday> Holidays { get; set; }

        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(Calendar));
        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set { SetValue(CurrentDateProperty, value); }
        }

        /// <summary>
        /// Each command expects the target Day as its parameter; the handlers ignore any other
        /// parameter, including null.
        /// </summary>
        public RoutedCommand SetWorkingDayTypeUndefined { get; set; }
        public RoutedCommand SetWorkingDayTypePicking { get; set; }
        public RoutedCommand SetWorkingDayTypeShipping { get; set; }
        public RoutedCommand SetWorkingDayTypeUncharged { get; set; }
        public RoutedCommand SetWorkingDayTypeCharged { get; set; }
        public RoutedCommand SetWorkingDayTypeConfigurable { get; set; }

        /// <summary>
        /// Creates the six commands and binds each one to this control, so an invocation routed to
        /// it runs the matching handler.
        /// </summary>
        private void HandleCommandBindings()
        {
            SetWorkingDayTypeUndefined = new RoutedCommand();
            SetWorkingDayTypePicking = new RoutedCommand();
            SetWorkingDayTypeShipping = new RoutedCommand();
            SetWorkingDayTypeUncharged = new RoutedCommand();
            SetWorkingDayTypeCharged = new RoutedCommand();
            SetWorkingDayTypeConfigurable = new RoutedCommand();

            var undefinedCommandBinding = new CommandBinding(SetWorkingDayTypeUndefined, SetWorkingDayTypeUndefinedExecuted);
            this.CommandBindings.Add(undefinedCommandBinding);
            var pickingCommandBinding = new CommandBinding(SetWorkingDayTypePicking, SetWorkingDayTypePickingExecuted);
            this.CommandBindings.Add(pickingCommandBinding);
            var shippingCommandBinding = new CommandBinding(SetWorkingDayTypeShipping, SetWorkingDayTypeShippingExecuted);
            this.CommandBindings.Add(shippingCommandBinding);
            var unchargedCommandBinding = new CommandBinding(SetWorkingDayTypeUncharged, SetWorkingDayTypeUnchargedExecuted);
            this.CommandBindings.Add(unchargedCommandBinding);
            var chargedCommandBinding = new CommandBinding(SetWorkingDayTypeCharged, SetWorkingDayTypeChargedExecuted);
            this.CommandBindings.Add(chargedCommandBinding);
            var configurableCommandBinding = new CommandBinding(SetWorkingDayTypeConfigurable, SetWorkingDayTypeConfigurableExecuted);
            this.CommandBindings.Add(configurableCommandBinding);
        }
        /// <summary>
        /// Makes the control look up the default style keyed by its own type instead of the style
        /// of Control.
        /// </summary>
        static Calendar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Calendar), new FrameworkPropertyMetadata(typeof(Calendar)));
        }

        public Calendar()
        {
            // Template bindings resolve against this control's own properties.
            this.DataContext = this;
            CurrentDate = DateTime.Today;

            // Monday-first order matches the grid start that BuildCalendar computes.
            DayNames = new ObservableCollection<string> { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
            CalendarWeeks = new ObservableCollection<string> { "1", "2", "3", "4", "5", "6" };

            SelectedDays = new ObservableCollection<Day>();
            Days = new ObservableCollection<Day>();

            if (DataCollection.CurrentInstance != null)
            {
                Holidays = DataCollection.CurrentInstance.Holidays.ToList();
            }

            HandleCommandBindings();
            BuildCalendar(DateTime.Today);
        }

        /// <summary>
        /// Setting the type raises PropertyChanged on the day, which Day_Changed turns into a
        /// selection change.
        /// </summary>
        private void SetWorkingDayTypeUndefinedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Undefined;
            }
        }

        private void SetWorkingDayTypePickingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Picking;
            }
        }

        private void SetWorkingDayTypeShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Shipping;
            }
        }

        private void SetWorkingDayTypeUnchargedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Uncharged;
            }
        }

        private void SetWorkingDayTypeChargedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Charged;
            }
        }

        /// <summary>
        /// The factor is assigned after the type, so a selection entry created by the type change
        /// first copies the day's previous factor.
        /// </summary>
        private void SetWorkingDayTypeConfigurableExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Day day = e.Parameter as Day;
            if (day != null)
            {
                day.WorkingDayType = WorkingDayType.Configurable;
                day.DayFactor = DataCollection.CurrentInstance.IxriNoSettings.DefaultConfigurablePositionDayFactor;
            }
        }

        /// <summary>
        /// Any type other than Undefined selects the date, or updates its existing entry; Undefined
        /// removes the entry. During BuildCalendar the flag is false, so the writes from
        /// MarkSelectedDays and SetUtilizationDates are not treated as user changes.
        /// </summary>
        private void Day_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (_isInitialized)
            {
                Day day = (Day)sender;

                if (day.WorkingDayType != WorkingDayType.Undefined)
                {
                    if (!DayIsSelected(SelectedDays, day))
                    {
                        SelectDay(SelectedDays, day);
                    }
                    else
                    {
                        AugmentDay(SelectedDays, day);
                    }
                }
                else
                {
                    if (DayIsSelected(SelectedDays, day))
                    {
                        UnselectDay(SelectedDays, day);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the current culture's week rule and first day of week, so the same date can get a
        /// different number under another culture.
        /// </summary>
        public static int KW(DateTime Datum)
        {
            CultureInfo myCI = CultureInfo.CurrentCulture;
            return myCI.Calendar.GetWeekOfYear(Datum, myCI.DateTimeFormat.CalendarWeekRule, myCI.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// False while BuildCalendar populates Days.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Example: for March 2024 the 1st is a Friday, so num is 5 and the grid starts four days
        /// earlier on Monday 26 February; the 42 days end on Sunday 7 April.
        /// </summary>
        public void BuildCalendar(DateTime targetDate)
        {
            _isInitialized = false;

            Days.Clear();

            DateTime time = new DateTime(targetDate.Year, targetDate.Month, 1);
            // DayOfWeek numbers Sunday as 0, so it is remapped to 7, giving Monday 1 through
            // Sunday 7.
            int num = DayOfWeekNumber(time.DayOfWeek);
            if (num == 0)
            {
                num = 7;
            }
            // Stepping back num - 1 days reaches the Monday; a month that starts on a Monday keeps
            // the 1st as the first cell.
            if (num != 1)
            {
                time = time.AddDays(-(num - 1));
            }
            for (int i = 1; i <= 42; ++i)
            {
                // The counter i is 1-based, so every seventh cell closes a row and i / 7 - 1 gives
                // the row index 0 to 5.
                if (i % 7 == 0)
                {
                    CalendarWeeks[i / 7 - 1] = KW(time).ToString();
                }

                var day = new Day { Date = time, Enabled = true, IsTargetMonth = (targetDate.Month == time.Month), IsHoliday = HolidayController.GetHolidaysAtDate(time, CustomerCountry, CustomerCounty, Holidays, false).Count > 0 || HolidayController.GetHolidaysAtDate(time, CompanyCountry, CompanyCounty, Holidays, false).Count > 0 };
                // Sets the default factor first; MarkSelectedDays then overwrites it for selected
                // dates.
                if (DataCollection.CurrentInstance != null)
                {
                    day.DayFactor = DataCollection.CurrentInstance.IxriNoSettings.DefaultConfigurablePositionDayFactor;
                }
                day.PropertyChanged += Day_Changed;

                day.IsToday = time == DateTime.Today;
                Days.Add(day);
                time = time.AddDays(1);
            }
            // Marking runs while the flag is still false, so copying selected types onto the fresh
            // days does not re-enter the selection logic.
            MarkSelectedDays();
            SetUtilizationDates();

            _isInitialized = true;
        }

        /// <summary>
        /// Dates are compared as yyyy-MM-dd strings, so time of day is ignored; selected entries
        /// whose dates are outside the grid are skipped.
        /// </summary>
        public void MarkSelectedDays()
        {
            for (int i = 0; i < SelectedDays.Count; i++)
            {
                for (int j = 0; j < Days.Count; j++)
                {
                    if (SelectedDays[i].Date.ToString("yyyy-MM-dd") == Days[j].Date.ToString("yyyy-MM-dd"))
                    {
                        // Writing the type can fire Day_Changed, whose AugmentDay copies the grid
                        // day's still-old factor onto this same selected entry; reading the factor
                        // first keeps the selected value.
                        var dayFactor = SelectedDays[i].DayFactor;
                        Days[j].WorkingDayType = SelectedDays[i].WorkingDayType;
                        Days[j].DayFactor = dayFactor;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the utilizations that overlap the visible range, with both ends inclusive. For
        /// each day they cover it sets IsUtilization, blends the colour and appends the name to the
        /// tooltip.
        /// </summary>
        private void SetUtilizationDates()
        {
            DateTime firstVisibleDay = Days.Min(d => d.Date);
            DateTime lastVisibleDay = Days.Max(d => d.Date);

            // Without a data collection the days keep their utilization defaults.
            if (DataCollection.CurrentInstance == null)
            {
                return;
            }

            List<Utilization> utilizations = DataCollection.CurrentInstance.Utilizations.Where(u => u.Start <= lastVisibleDay && u.End >= firstVisibleDay).ToList();

            foreach (Day day in Days)
            {
                foreach (Utilization utilization in utilizations)
                {
                    if (utilization.Start <= day.Date && utilization.End >= day.Date)
                    {
                        day.IsUtilization = true;
                        // The first covering utilization sets the colour; each later one averages
                        // all four components with the colour stored so far. With three overlaps
                        // the first contributes a quarter and the last a half.
                        if (string.IsNullOrEmpty(day.UtilizationColor))
                        {
                            day.UtilizationColor = utilization.ColorCode;
                        }
                        else
                        {
                            Color dayProductiveColor = ColorTranslator.FromHtml(day.UtilizationColor);
                            Color conveyorBeltColor = ColorTranslator.FromHtml(utilization.ColorCode);

                            float newRed = (dayProductiveColor.R + conveyorBeltColor.R) / 2f;
                            float newGreen = (dayProductiveColor.G + conveyorBeltColor.G) / 2f;
                            float newBlue = (dayProductiveColor.B + conveyorBeltColor.B) / 2f;
                            float newAlpha = (dayProductiveColor.A + conveyorBeltColor.A) / 2f;

                            Color newTransportColor = Color.FromArgb(Convert.ToInt32(newRed), Convert.ToInt32(newGreen), Convert.ToInt32(newBlue), Convert.ToInt32(newAlpha));

                            day.UtilizationColor = newTransportColor.ToHexString();
                        }
                        // Names of overlapping utilizations are listed one per line.
                        if (!string.IsNullOrEmpty(day.UtilizationToolTip))
                        {
                            day.UtilizationToolTip += "\n";
                        }
                        day.UtilizationToolTip += utilization.Name;
                    }
                }
            }
        }

        private bool DayIsSelected(ObservableCollection<Day> selectedDays, Day day)
        {
            bool result = false;

            Day selectedDay = GetSelectedDay(selectedDays, day);

            if (selectedDay != null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The grid day most recently passed to SelectDay; its type drives gap filling.
        /// </summary>
        private Day _lastSelectedDay;
        /// <summary>
        /// Adds a copy of the day (date, type, factor), then fills every missing date between the
        /// earliest and latest selected dates with a new entry. Each new entry gets the triggering
        /// day's type and factor. Example: with the 3rd selected, choosing the 6th as Picking also
        /// adds the 4th and 5th as Picking. A null day does nothing.
        /// </summary>
        private void SelectDay(ObservableCollection<Day> selectedDays, Day day)
        {
            if (day != null)
            {
                Day selectedDay = new Day();
                selectedDay.Date = day.Date;
                selectedDay.WorkingDayType = day.WorkingDayType;
                selectedDay.DayFactor = day.DayFactor;

                _lastSelectedDay = day;

                selectedDays.Add(selectedDay);

                List<Day> sortedDays = selectedDays.OrderBy(sd => sd.Date).ToList();
                var firstDay = sortedDays.First();
                var lastDay = sortedDays.Last();
                // The upper bound is exclusive because the latest date is already selected; dates
                // are compared by their short date string, so time of day is ignored.
                for (DateTime filleddate = firstDay.Date; filleddate < lastDay.Date; filleddate = filleddate.AddDays(1))
                {
                    string filleddateString = filleddate.ToShortDateString();
                    if (sortedDays.Count(item => item.Date.ToShortDateString() == filleddateString) == 0)
                    {
                        Day filledDay = new Day();
                        filledDay.Date = filleddate;
                        WorkingDayType workingDayType = _lastSelectedDay.WorkingDayType;
                        if (AutoFillUpWeekendAsRollDay && workingDayType == WorkingDayType.Charged)
                        {
                            if (filleddate.DayOfWeek == DayOfWeek.Saturday || filleddate.DayOfWeek == DayOfWeek.Sunday)
                            {
                                workingDayType = WorkingDayType.Uncharged;
                            }
                        }
                        filledDay.WorkingDayType = workingDayType;
                        filledDay.DayFactor = day.DayFactor;

                        selectedDays.Add(filledDay);
                    }
                }

                // Pushes every entry, including the filled ones, back onto matching grid days.
                MarkSelectedDays();
            }
        }

        /// <summary>
        /// Removes only this date's entry; gap-filled neighbours stay selected.
        /// </summary>
        private void UnselectDay(ObservableCollection<Day> selectedDays, Day day)
        {
            Day selectedDay = GetSelectedDay(selectedDays, day);

            if (selectedDay != null)
            {
                selectedDays.Remove(selectedDay);
            }
        }

        /// <summary>
        /// Returns the first entry with the same calendar date, or null if there is none.
        /// </summary>
        private Day GetSelectedDay(ObservableCollection<Day> selectedDays, Day day)
        {
            Day result = null;

            for (int i = 0; i < selectedDays.Count; i++)
            {
                if (selectedDays[i].Date.ToString("yyyy-MM-dd") == day.Date.ToString("yyyy-MM-dd"))
                {
                    result = selectedDays[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Updates the existing entry in place, so the list keeps one entry per date.
        /// </summary>
        private void AugmentDay(ObservableCollection<Day> selectedDays, Day day)
        {
            Day selectedDay = GetSelectedDay(selectedDays, day);

            if (selectedDay != null)
            {
                selectedDay.WorkingDayType = day.WorkingDayType;
                selectedDay.DayFactor = day.DayFactor;
            }
        }

        /// <summary>
        /// The "D" format yields the enum's numeric value, 0 for Sunday to 6 for Saturday.
        /// </summary>
        private static int DayOfWeekNumber(DayOfWeek dow)
        {
            return Convert.ToInt32(dow.ToString("D"));
        }

        /// <summary>
        /// Requires at least one selected day, since Max throws on an empty sequence. Only the date
        /// numericValue days after the latest selected date goes to SelectDay, and gap filling
        /// creates the dates in between. Example: latest 10th and numericValue 3 select the 13th as
        /// Charged and fill the 11th and 12th. A value of zero or less leaves dray null, so nothing
        /// is selected.
        /// </summary>
        public void AddDays(int numericValue)
        {
            DateTime highestDay = SelectedDays.Max(d => d.Date).Date;
            Day dray = null;
            for (int i = 1; i <= numericValue ; i++)
            {
                DateTime date = highestDay.Date.AddDays(i);
                if (SelectedDays.Any(w => w.Date.Date != date))
                {
                    dray = new Day { Date = date, WorkingDayType = WorkingDayType.Charged };
                }
            }

            SelectDay(SelectedDays, dray);

            if (AutoFillUpWeekendAsRollDay && dray != null && dray.WorkingDayType == WorkingDayType.Charged)
            {
                if (dray.Date.DayOfWeek == DayOfWeek.Saturday || dray.Date.DayOfWeek == DayOfWeek.Sunday)
                {
                    // The entry found is the copy that SelectDay stored, not dray itself, so it is
                    // changed and then re-marked onto the grid.
                    Day weekendDay = GetSelectedDay(SelectedDays, dray);
                    if (weekendDay != null)
                    {
                        weekendDay.WorkingDayType = WorkingDayType.Uncharged;
                        MarkSelectedDays();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Event data carrying the Day it was created for.
    /// </summary>
    public class DayChangedEventArgs : EventArgs
    {
        public Day Day { get; private set; }

        public DayChangedEventArgs(Day day)
        {
            this.Day = day;
        }
    }
}
