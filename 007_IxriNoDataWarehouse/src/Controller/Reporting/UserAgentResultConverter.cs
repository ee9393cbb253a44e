/*
 * Turns a text report cell into the object that GetPersonUser returns for it on the DataCollection
 * given at construction; the column is expected to hold non-null text.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class UserAgentResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public UserAgentResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.GetPersonUser(reader.GetString(columnIndex));
        }
    }    
}
