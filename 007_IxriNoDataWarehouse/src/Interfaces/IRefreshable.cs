/*
 * Objects that can be told to refresh; Refresh takes nothing and returns nothing.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IRefreshable {
		
		
		void Refresh();
		
		
	}
	
	
}
