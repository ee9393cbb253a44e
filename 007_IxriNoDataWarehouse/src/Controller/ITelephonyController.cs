/*
 * Places and ends phone calls on behalf of a sender; only CallNumber returns a result.
 */
namespace IxriNo.DataWarehouse.Controller {
	
	
	public interface ITelephonyController {
		
		
		bool CallNumber(object sender, string phoneNumber);
		
		
		void HangUp(object sender);
		
		
	}
	
	
}
