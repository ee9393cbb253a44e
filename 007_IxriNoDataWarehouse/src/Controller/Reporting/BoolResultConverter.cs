/*
 * Reads the column as a boolean and returns the boxed value without any lookup.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class BoolResultConverter : IReportResultConverter
    {
        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return reader.GetBoolean(columnIndex);
        }
    }
}
