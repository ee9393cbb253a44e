/*
 * Resolves a driver licence key string to that licence's Name by asking the DataCollection
 * supplied at construction. It binds in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Controller.Converter
{
    public class DriverLicenceHashcodeConverter : IValueConverter
    {
        private DataCollection _dataCollection;

        public DriverLicenceHashcodeConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String resultName = String.Empty;
            // The value is cast to string, so a bound value of another type throws
            // InvalidCastException. When the lookup returns null, the result stays an empty
            // string.
            DataWarehouse.Models.Storable.DriverLicence licence = _dataCollection.GetDriverLicence((string)value);
            if (licence != null)
                resultName = licence.Name;
            return resultName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
