/*
 * Gives a child a settable link to its parent of type T.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface IContentChild<T> {
		
		
		T Parent { get; set; }
		
		
	}
	
	
}
