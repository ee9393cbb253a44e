/*
 * Turns a report result column into a warehouse storage place by reading the column as a string
 * key and looking it up in the data collection's WarehouseStoragePlaces.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class WarehouseStoragePlaceResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public WarehouseStoragePlaceResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.WarehouseStoragePlaces[reader.GetString(columnIndex)];
        }
    }
}
