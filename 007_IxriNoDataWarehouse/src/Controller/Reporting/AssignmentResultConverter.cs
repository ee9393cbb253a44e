/*
 * Turns a text report cell into the object returned by GetAssignment on the DataCollection given
 * at construction; the column is expected to hold non-null text.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class AssignmentResultConverter : IReportResultConverter
    {
        private DataCollection _dataCollection;
        public AssignmentResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.GetAssignment(reader.GetString(columnIndex));
        }
    }
}
