/*
 * Generic WPF routed event arguments that carry a new Value and its OldValue of type T, with the
 * RoutedEvent passed to the base.
 */
using System.Windows;


namespace IxriNo.DataWarehouse.Models
{
    public class RoutedEventArgs<T> : RoutedEventArgs
    {
        public RoutedEventArgs(RoutedEvent routedEvent, T value, T oldValue)
            : base(routedEvent)
        {
            this.Value = value;
            this.OldValue = oldValue;
        }

        public T Value { get; set; }
        public T OldValue { get; set; }
    }
}
