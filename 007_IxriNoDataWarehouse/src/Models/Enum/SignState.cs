/*
 * Signature state, where the default value 0 is SignNotRequired.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum SignState {
		
		
		SignNotRequired = 0,
		
		
		WaitingToSign = 1,
		
		
		Signed = 2,
		
		
		Declined = 3,
		
		
	}
	
	
}
