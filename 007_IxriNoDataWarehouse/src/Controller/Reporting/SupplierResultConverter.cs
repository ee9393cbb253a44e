/*
 * Turns a text report cell into the object that GetSupplier returns for it on the DataCollection
 * given at construction; the column is expected to hold non-null text.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class SupplierResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public SupplierResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.GetSupplier(reader.GetString(columnIndex));
        }
    }
}
