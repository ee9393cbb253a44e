using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace IxriNo.Visuals.Controller.Converter
{
    /// <summary>
    /// Checks a row's box when its Hashcode (the value) is in the list of selected hashcodes (the
    /// parameter).
    /// </summary>
    public class DataGridCheckBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string hashcode && parameter is ICollection<string> selected && selected.Contains(hashcode);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
