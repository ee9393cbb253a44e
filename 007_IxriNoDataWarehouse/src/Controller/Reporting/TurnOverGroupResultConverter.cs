/*
 * Turns a report result column into a turnover group object by reading the column as a string key
 * and looking it up in the data collection's TurnoverGroups.
 */
using System.Data;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class TurnOverGroupResultConverter : IReportResultConverter
    {
        private readonly DataCollection _dataCollection;

        public TurnOverGroupResultConverter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        public object ConvertDatabaseReader(IDataReader reader, int columnIndex)
        {
            return _dataCollection.TurnoverGroups[reader.GetString(columnIndex)];
        }
    }
}
