/*
 * Turns a report result column into a country object by reading the column as a string and passing
 * it to Country.GetCountry.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class CountryResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public CountryResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }
        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return Country.GetCountry(reader.GetString(columnIndex));
        }
    }
}
