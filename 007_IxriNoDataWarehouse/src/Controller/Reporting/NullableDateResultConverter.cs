/*
 * Reads a report column as a date and returns null when it equals DateTime.MinValue. Any other
 * value is returned as the date itself.
 */
using System;
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class NullableDateResultConverter : IReportResultConverter
    {
        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            var x = reader.GetDateTime(columnIndex);
            if (x == DateTime.MinValue)
            {
                return null;
            }
            else
            {
                return x;
            }
        }
    }
}
