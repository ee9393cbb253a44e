/*
 * Turns a bound DateTime into text, using the pattern supplied to the constructor or the default
 * ToString format when the pattern is null or empty. A null or non-DateTime value becomes an empty
 * string. Only the forward direction is implemented.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxriNo.Visuals.Controller.Converter
{
    public class DateTimeConverter : IValueConverter
    {
        private string _datePattern;

        public DateTimeConverter() { }

        public DateTimeConverter(string datePattern)
        {
            _datePattern = datePattern;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String dateResult = String.Empty;
            DateTime? dateForConvert = value as DateTime?;
            if (dateForConvert.HasValue)
            {
                // The fallback ToString() uses the thread's current culture; the culture argument
                // passed to Convert is never consulted.
                if (!string.IsNullOrEmpty(_datePattern))
                    dateResult = dateForConvert.Value.ToString(_datePattern);
                else
                    dateResult = dateForConvert.Value.ToString();
            }
            return dateResult;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
