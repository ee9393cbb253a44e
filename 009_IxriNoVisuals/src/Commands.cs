/*
 * Declares two routed UI commands, ValueUp and ValueDown, with Commands as their owner type, for
 * controls to bind to or raise.
 */
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public static class Commands
    {
        public static RoutedUICommand ValueUp = new RoutedUICommand("increase the value", "ValueUp", typeof(Commands));
        public static RoutedUICommand ValueDown = new RoutedUICommand("decrease the value", "ValueDown", typeof(Commands));
    }
}
