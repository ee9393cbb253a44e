/*
 * A boolean negation converter that XAML can use both as a converter and directly as a markup
 * extension. Convert and ConvertBack apply the same rule.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace IxriNo.Visuals.Controller.Converter
{
    //just inverts the value and if not it returns true.
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class BoolInvertConverter : MarkupExtension, System.Windows.Data.IValueConverter
    {
        public BoolInvertConverter() { }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each XAML use gets its own new instance.
            return new BoolInvertConverter();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is Boolean)
            {
                return !(Boolean)value;
            }
            // Null and non-boolean values, such as a string "false", give true.
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Negation is its own inverse, so the back conversion reuses Convert.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
