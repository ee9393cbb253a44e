/*
 * Lets a caller switch a user control between editable and read-only.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IReadOnlyUserControl {
		
		
		bool IsReadOnly { get; set; }
		
		
	}
	
	
}
