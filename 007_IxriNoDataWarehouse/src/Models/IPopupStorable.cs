/*
 * Two settable text fields on an object: Details and Popup.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface IPopupStorable {
		
		
		string Details { get; set; }
		
		
		string Popup { get; set; }
		
		
	}
	
	
}
