/*
 * Formats a bound DateTime as display text, using the pattern passed to the constructor or, when
 * none was given, the default ToString format. The parameterless constructor leaves the pattern
 * null, which takes the default path. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxriNo.Visuals.Controller.Converter
{
    public class DataGridDateTimeConverter : IValueConverter
    {
        private string _datePattern;

        public DataGridDateTimeConverter() {}

        public DataGridDateTimeConverter(string datePattern)
        {
            _datePattern = datePattern;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String dateResult = String.Empty;
            // A null value or any value that is not a DateTime makes this nullable null, so the
            // result stays an empty string.
            DateTime? dateForConvert = value as DateTime?;
            if (dateForConvert.HasValue)
            {
                // A null or empty pattern uses DateTime.ToString(), which formats with the current
                // culture, not with the culture argument.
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
