/*
 * PDF output, or mail sent directly or through MAPI; Pdf (0) is the default.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum ExportType {
		
		
		Pdf = 0,
		
		
		Mail_Direct = 1,
		
		
		Mail_Mapi = 2,
		
		
	}
	
	
}
