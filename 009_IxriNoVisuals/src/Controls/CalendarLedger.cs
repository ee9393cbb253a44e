/*
 * Control with no logic of its own; its look comes from the default style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controls
{
    public class CalendarLedger : Control
    {
        static CalendarLedger()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarLedger), new FrameworkPropertyMetadata(typeof(CalendarLedger)));
        }

        public CalendarLedger() { }
    }
}
