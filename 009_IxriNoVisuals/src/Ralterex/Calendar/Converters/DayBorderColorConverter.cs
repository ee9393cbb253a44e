/*
 * Turns a boolean binding value into a top-to-bottom red gradient brush when it is true and into
 * null when it is false, so only true values draw a colour; converting back is not supported.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;

namespace Ralterex.Calendar.Converters
{
    public class DayBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if the bound value is null or not a bool.
            if ((bool)value)
            {
                return new LinearGradientBrush(Color.FromRgb(220, 74, 56), Color.FromRgb(198, 56, 40), new Point(0.5, 0), new Point(0.5, 1));
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
