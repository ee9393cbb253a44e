/*
 * Returns the column's raw text without a lookup; ReportController picks out cells from this
 * converter type and replaces the text with the matching Process after the query.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ProcessResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public ProcessResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            return reader.GetString(columnIndex);
        }
    }
}
