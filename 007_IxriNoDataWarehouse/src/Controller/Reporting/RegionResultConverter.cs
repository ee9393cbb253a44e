/*
 * Resolves a text column to an Assignment through GetAssignment on the supplied DataCollection. A
 * database NULL skips the lookup and returns null, so an empty cell never reaches GetString.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class RegionResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public RegionResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            Assignment regionContent = null;
            if (!reader.IsDBNull(columnIndex))
            {
                regionContent = _dataCollection.GetAssignment(reader.GetString(columnIndex));
            }
            return regionContent;
        }
    }
}
