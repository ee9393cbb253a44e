/*
 * Objects with a string Name that can be read and set.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface INamedObject {
		
		
		string Name { get; set; }
		
		
	}
	
	
}
