/*
 * Turns a text report cell into the object that GetPersonCustomer returns for it on the
 * DataCollection given at construction; the column is expected to hold non-null text.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class CustomerResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public CustomerResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.GetPersonCustomer(reader.GetString(columnIndex));
        }
    }    
}
