/*
 * Objects with a settable integer Order that places them in a sequence.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface IOrderable {
		
		
		int Order { get; set; }
		
		
	}
	
	
}
