/*
 * Resolves a text report cell to an entry of the DataCollection's ArticleSummaries, indexed by the
 * column text; the column is expected to hold non-null text for GetString to read.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ArticleSummaryResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public ArticleSummaryResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            return _dataCollection.ArticleSummaries[reader.GetString(columnIndex)];
        }
    }
}
