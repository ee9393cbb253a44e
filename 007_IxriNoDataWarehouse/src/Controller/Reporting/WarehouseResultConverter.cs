/*
 * Turns a report result column into a warehouse object by reading the column as a string key and
 * looking that key up in the data collection's Warehouse.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class WarehouseResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public WarehouseResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.Warehouse[reader.GetString(columnIndex)];
        }
    }
}
