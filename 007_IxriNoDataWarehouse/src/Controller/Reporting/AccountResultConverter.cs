/*
 * Turns a report result column into an account object by reading the column as a string key and
 * looking that key up in the data collection's Accounts.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class AccountResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;
        public AccountResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.Accounts[reader.GetString(columnIndex)];
        }
    }
}
