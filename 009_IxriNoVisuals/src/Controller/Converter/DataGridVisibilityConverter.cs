/*
 * Makes an element visible only when a bound list holds more entries than the integer level given
 * as the converter parameter. Because it derives from MarkupExtension, it can be written inline in
 * XAML without declaring a resource.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace IxriNo.Visuals.Controller.Converter
{
    public class DataGridVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Each markup use gets a fresh instance; the converter keeps no state, so instances are
        /// interchangeable.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new DataGridVisibilityConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;

            // A missing value or parameter stays Collapsed. A value that is not an IList, or a
            // parameter that does not parse as an integer, throws; the empty catch swallows it and
            // the result stays Collapsed. Example: parameter "1" with a two-entry list gives
            // Visible, and with a one-entry list gives Collapsed.
            if (value != null && parameter != null)
            {
                try
                {
                    IList list = (IList)value;
                    int visibilityLevel = Int32.Parse(parameter.ToString());
                    if (list.Count > visibilityLevel)
                    {
                        visibility = Visibility.Visible;
                    }
                }
                catch { }
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
