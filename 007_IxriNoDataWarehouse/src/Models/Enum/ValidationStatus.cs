/*
 * 0 means not yet validated; after validation the values rise from NoErrors (1) through SoftErrors
 * (2) to Errors (3).
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum ValidationStatus {
		
		
		NotValidated = 0,
		
		
		NoErrors = 1,
		
		
		SoftErrors = 2,
		
		
		Errors = 3,
		
		
	}
	
	
}
