/*
 * Callback interface with one OnScheduled hook, which takes and returns nothing.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IScheduledTaskCallbacks {
		
		
		void OnScheduled();
		
		
	}
	
	
}
