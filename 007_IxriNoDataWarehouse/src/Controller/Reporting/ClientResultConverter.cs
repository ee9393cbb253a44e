/*
 * Turns a report result column into a client object by reading the column as a string key and
 * looking that key up in the data collection's Clients.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ClientResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public ClientResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.Clients[reader.GetString(columnIndex)];
        }
    }
}
