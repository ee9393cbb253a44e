/*
 * Styles an RtfTable passed in; it returns nothing, so any change lands on that table.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes {
	
	
	public interface ITableBorderStyle {
		
		
		void StyleTable(RtfTable table);
		
		
	}
	
	
}
