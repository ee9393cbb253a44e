/*
 * Converts one column of the reader's current row, chosen by index, into an object.
 */
using System.Data;


namespace IxriNo.DataWarehouse.Models.Reporting {
	
	
	public interface IReportResultConverter {
		
		
		object ConvertDatabaseReader(IDataReader reader, int columnIndex);
		
		
	}
	
	
}
