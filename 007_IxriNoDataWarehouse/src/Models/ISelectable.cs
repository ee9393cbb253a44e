/*
 * Selection state, together with a flag saying whether the object may be selected.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface ISelectable {
		
		
		bool IsSelected { get; set; }
		
		
		bool IsSelectable { get; set; }
		
		
	}
	
	
}
