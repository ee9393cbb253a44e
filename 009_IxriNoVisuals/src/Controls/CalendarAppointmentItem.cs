/*
 * Container control that CalendarDay wraps around each of its items; it shares its start and end
 * time properties with TimeslotPanel and takes its look from a default style keyed to its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controls
{
    public class CalendarAppointmentItem : ContentControl
    {
        /// <summary>
        /// AddOwner reuses the TimeslotPanel registration, so both types read and write one
        /// property identity.
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty = TimeslotPanel.StartTimeProperty.AddOwner(typeof(CalendarAppointmentItem));

        public static readonly DependencyProperty EndTimeProperty = TimeslotPanel.EndTimeProperty.AddOwner(typeof(CalendarAppointmentItem));

        static CalendarAppointmentItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarAppointmentItem), new FrameworkPropertyMetadata(typeof(CalendarAppointmentItem)));
        }

        public bool StartTime
        {
            get { return (bool)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        public bool EndTime
        {
            get { return (bool)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }
    }
}
