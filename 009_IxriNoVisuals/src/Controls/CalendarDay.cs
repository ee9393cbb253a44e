/*
 * Items control for one calendar day whose item containers are CalendarAppointmentItem controls,
 * styled by a default style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controls
{
    public class CalendarDay : ItemsControl
    {
        static CalendarDay()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarDay), new FrameworkPropertyMetadata(typeof(CalendarDay)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CalendarAppointmentItem();
        }

        /// <summary>
        /// An item that is already a CalendarAppointmentItem is shown as it is, with no second
        /// container around it.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CalendarAppointmentItem;
        }
    }
}
