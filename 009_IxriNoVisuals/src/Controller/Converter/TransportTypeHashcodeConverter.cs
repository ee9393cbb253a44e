/*
 * Resolves a transport type key string to that type's Name through the DataCollection given at
 * construction. The class has no access modifier, so it is internal to its assembly, and it
 * converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Controller.Converter
{
    class TransportTypeHashcodeConverter : IValueConverter
    {
        private DataCollection _dataCollection;

        public TransportTypeHashcodeConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String result = String.Empty;
            // The value is cast to string, so other value types throw. A lookup that returns null
            // leaves the result as an empty string.
            var transportType = _dataCollection.GetTransportType((string)value);
            if (transportType != null)
                result = transportType.Name;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
