/*
 * Kind of position subgroup; Standard (0) is the default.
 */
namespace IxriNo.DataWarehouse.Models.Storable {
	
	
	public enum PositionSubGroupType {
		
		
		Standard = 0,
		
		
		DownPayment = 1,
		
		
		AdditionalBooking = 2,
		
		
	}
	
	
}
