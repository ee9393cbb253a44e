using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Controls
{
    /// <summary>
    /// Derives from ButtonBase, so it can raise Click, and adds only a default style keyed to its
    /// type.
    /// </summary>
    public class CalendarTimeslotItem : ButtonBase
    {
        static CalendarTimeslotItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CalendarTimeslotItem), new FrameworkPropertyMetadata(typeof(CalendarTimeslotItem)));
        }
    }
}
