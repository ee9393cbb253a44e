/*
 * Turns a text report cell into an article group object by passing the column text to
 * GetArticleGroup on the DataCollection given at construction; the column is expected to hold
 * non-null text.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ArticleGroupResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public ArticleGroupResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            return _dataCollection.GetArticleGroup(reader.GetString(columnIndex));
        }
    }
}
