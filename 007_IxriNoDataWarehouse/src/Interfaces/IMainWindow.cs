/*
 * Lets other code force the main window to end the session through ForceSessionEnd.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IMainWindow {
		
		
		void ForceSessionEnd();
		
		
	}
	
	
}
