/*
 * Resolves a text column to a Project through the supplied DataCollection. A database NULL skips
 * the lookup and returns null, so an empty project cell never reaches GetString.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ProjectResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public ProjectResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            Project projectContent = null;
            if (!reader.IsDBNull(columnIndex))
            {
                projectContent = _dataCollection.GetProject(reader.GetString(columnIndex));
            }
            return projectContent;
        }
    }
}
