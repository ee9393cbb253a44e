/*
 * Reads the column as a DateTime and returns it boxed, with no lookup or conversion.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class DateResultConverter : IReportResultConverter
    {
        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return reader.GetDateTime(columnIndex);
        }
    }
}
