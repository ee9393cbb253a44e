/*
 * Maps booleans to Visibility for data grid cell elements, and back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxriNo.Visuals.Controller.Converter
{
    /// <summary>
    /// true shows the cell element, anything else collapses it.
    /// </summary>
    public class DataGridBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, a non-bool value and false all give Collapsed.
            return value is bool b && b ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map back to false, so Hidden does not survive a round
            // trip.
            return value is Visibility v && v == Visibility.Visible;
        }
    }
}
