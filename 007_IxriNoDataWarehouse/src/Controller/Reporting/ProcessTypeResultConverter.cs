/*
 * Reads a report column as an integer and finds the ProcessType with that value in its static
 * collection. It returns that type's translated display name rather than the enum object.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ProcessTypeResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public ProcessTypeResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            var x = StaticTranslatableEnumCollection<ProcessType>.GetObject(reader.GetInt32(columnIndex));

            return x.DisplayNameTranslated;
        }
    }
}
