/*
 * Shows a date range as one column per day, each holding the appointments that fall on that day.
 * Setting DateTimeStart or DateTimeEnd rebuilds the period label (CurrentPeriod) and the
 * VisibleDays collection. ReRenderDays walks every date in the range, and GetSplitAppointments
 * cuts each appointment into one piece per calendar day it spans, keeps the pieces on the current
 * date, sorts them by start and numbers them through Offset. Appointments is a plain property, so
 * after replacing it ReRenderDays has to be called for the days to update.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Controls
{
    public class VariableDayCalendar : Control
    {
        private DateTime _dateTimeStart;
        private DateTime _dateTimeEnd;

        /// <summary>
        /// Label and days are rebuilt only when the value actually changes; an end earlier than the
        /// start makes ReRenderDays produce no days.
        /// </summary>
        public DateTime DateTimeStart
        {
            get => _dateTimeStart;
            set
            {
                if(_dateTimeStart != value)
                {
                    _dateTimeStart = value;
                    RenderPeriod();
                    ReRenderDays();
                }
            }
        }

        public DateTime DateTimeEnd
        {
            get => _dateTimeEnd;
            set
            {
                if (_dateTimeEnd != value)
                {
                    _dateTimeEnd = value;
                    RenderPeriod();
                    ReRenderDays();
                }
            }
        }

        /// <summary>
        /// Read by ReRenderDays; while it is null no days are built at all, and assigning it does
        /// not refresh the view by itself.
        /// </summary>
        public List<Appointment> Appointments { get; set; }

        public RoutedCommand SelectAppointment { get; set; }
        public RoutedCommand OpenAppointment { get; set; }

        /// <summary>
        /// The default collection in the metadata is a single instance shared by every control of
        /// this type, which is why the constructor assigns each calendar its own collection.
        /// </summary>
        public static readonly DependencyProperty VisibleDaysProperty =
            DependencyProperty.Register(
                nameof(VisibleDays),
                typeof(System.Collections.ObjectModel.ObservableCollection<DayAppointmentCollection>),
                typeof(VariableDayCalendar),
                new FrameworkPropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<DayAppointmentCollection>(),
                    new PropertyChangedCallback(OnVisibleDaysChanged)));

        public System.Collections.ObjectModel.ObservableCollection<DayAppointmentCollection> VisibleDays
        {
            get => (System.Collections.ObjectModel.ObservableCollection<DayAppointmentCollection>)
                GetValue(VisibleDaysProperty);
            set => SetValue(VisibleDaysProperty, value);
        }

        private static void OnVisibleDaysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VariableDayCalendar)d).OnVisibleDaysChanged(e);
        }

        protected virtual void OnVisibleDaysChanged(DependencyPropertyChangedEventArgs e)
        {

        }


        public static readonly DependencyProperty CurrentPeriodProperty =
            DependencyProperty.Register(
                nameof(CurrentPeriod),
                typeof(string),
                typeof(VariableDayCalendar),
                new FrameworkPropertyMetadata(string.Empty,
                    new PropertyChangedCallback(OnCurrentPeriodChanged)));

        public string CurrentPeriod
        {
            get => (string)GetValue(CurrentPeriodProperty);
            set => SetValue(CurrentPeriodProperty, value);
        }

        private static void OnCurrentPeriodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VariableDayCalendar)d).OnCurrentPeriodChanged(e);
        }

        protected virtual void OnCurrentPeriodChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        static VariableDayCalendar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(VariableDayCalendar),
                new FrameworkPropertyMetadata(typeof(VariableDayCalendar)));
        }

        public VariableDayCalendar()
        {
            VisibleDays = new System.Collections.ObjectModel.ObservableCollection<DayAppointmentCollection>();
            // Appointments is still null here, so this only clears VisibleDays.
            ReRenderDays();
        }

        private void RenderPeriod()
        {
            // Only the date parts are shown, in the current culture's short date pattern; the
            // times are dropped.
            CurrentPeriod = $"{DateTimeStart.ToShortDateString()} - {DateTimeEnd.ToShortDateString()}";
        }

        public void ReRenderDays()
        {
            // The collection is cleared in place, so anything bound to VisibleDays sees removals
            // and additions on the same instance.
            VisibleDays.Clear();
            if (Appointments != null)
            {
                // Both ends are truncated to midnight and the end is inclusive, so a range from
                // day 1 18:00 to day 3 08:00 yields days 1, 2 and 3.
                for (DateTime day = _dateTimeStart.Date; day <= _dateTimeEnd.Date; day = day.AddDays(1))
                {
                    VisibleDays.Add(new DayAppointmentCollection()
                    {
                        Day = day.Date,
                        Appointments = new System.Collections.ObjectModel.ObservableCollection<Appointment>(GetSplitAppointments(day.Date))
                    });
                }
            }
        }

        private IEnumerable<Appointment> GetSplitAppointments(DateTime date)
        {
            // The day window runs from midnight to 23:59:59; this first filter picks the whole
            // appointments touching that window before they are split.
            var dateAppointments = Appointments.Where(ap =>
                WorkingDayController.DateRangeOverlap(ap.StartTime, ap.EndTime, date, date.AddHours(23).AddMinutes(59).AddSeconds(59)));
            var splitAppointments = new List<Appointment>();
            foreach (var appointment in dateAppointments)
            {
                splitAppointments.AddRange(GetSplitAppointment(appointment));
            }

            // Splitting yields pieces for other days too, so the same window is applied again to
            // keep only the pieces on this date.
            var ordered = splitAppointments.Where(ap => 
                WorkingDayController.DateRangeOverlap(ap.StartTime, ap.EndTime, date, date.AddHours(23).AddMinutes(59).AddSeconds(59))
            ).OrderBy(ap => ap.StartTime);

            // Offset is the zero-based position in the day's start-time order, e.g. pieces
            // starting 08:00, 09:30 and 12:00 get 0, 1 and 2. The returned query sorts the same
            // piece objects again, so the offsets match the order the caller sees.
            var index = 0;
            foreach (var appointment in ordered)
            {                
                appointment.Offset = index++;
            }
           
            return ordered;
        }

        /// <summary>
        /// Builds one new Appointment per calendar date from the start date to the end date
        /// inclusive, copying only the times, Subject, Body and DataContext. Example: 10:00 on day
        /// 1 to 14:00 on day 3 gives day 1 10:00–23:59:59, day 2 00:00–23:59:59 and day 3
        /// 00:00–14:00. An end date before the start date gives no pieces.
        /// </summary>
        private IEnumerable<Appointment> GetSplitAppointment(Appointment appointment)
        {
           var appointments = new List<Appointment>();
            var first = true;

            var range = new List<DateTime>();
            for (var dt = appointment.StartTime.Date; dt <= appointment.EndTime.Date; dt = dt.AddDays(1))
            {
                range.Add(dt);
            }
            foreach (var item in range)
            {
                var subApp = new Appointment();
                // Only the first piece keeps the real start time; every later piece starts at
                // midnight of its date.
                if (first)
                {
                    subApp.StartTime = appointment.StartTime;
                    // A piece ends at 23:59:59 of its date unless the appointment ends earlier
                    // that day.
                    subApp.EndTime =
                        appointment.EndTime >
                        item.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
                        ? item.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
                        : appointment.EndTime;
                }
                else
                {
                    subApp.StartTime = item.Date;
                    subApp.EndTime =
                        appointment.EndTime >
                        item.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
                        ? item.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
                        : appointment.EndTime;
                }

                subApp.Subject = appointment.Subject;
                subApp.Body = appointment.Body;
                subApp.DataContext = appointment.DataContext;
                appointments.Add(subApp);

                first = false;
            }

            return appointments;
        }
    }
}
