using System;
using System.Globalization;
using System.Windows.Data;

namespace Ralterex.Calendar.Converters
{
    /// <summary>
    /// Binding converter that pulls one part out of a DateTime.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        /// <summary>
        /// Gets a date.
        /// </summary>
        /// <param name="value">The binding value.</param>
        /// <param name="targetType">Requested value type.</param>
        /// <param name="parameter">Requested information. [MONTH, YEAR, DAY].</param>
        /// <param name="culture"></param>
        /// <returns>Specific date information for a specific DateTime.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed DateTime and the parameter a string. A null or different
            // type makes these casts throw.
            DateTime date = (DateTime)value;

            // The parameter is upper-cased with the current culture, so "month" and "Month" both
            // match. Any other text returns the full date string.
            switch (((string)parameter).ToUpper())
            {
                case "MONTH":
                    // Returns an int, not formatted text.
                    return date.Month;
                case "YEAR":
                    return date.Year;
                case "DAY":
                    return date.Day;
                default:
                    return date.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
