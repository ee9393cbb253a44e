/*
 * Connection quality in three steps, from GOOD (0) to BAD (2).
 */
namespace IxriNo.DataWarehouse.Models.Synchronizing {
	
	
	public enum ConnectionStatus {
		
		
		GOOD = 0,
		
		
		MEDIUM = 1,
		
		
		BAD = 2,
		
		
	}
	
	
}
