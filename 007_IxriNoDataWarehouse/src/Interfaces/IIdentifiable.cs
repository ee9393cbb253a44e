/*
 * Marks objects that carry a string Identifier which can be read and set.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IIdentifiable {
		
		
		string Identifier { get; set; }
		
		
	}
	
	
}
