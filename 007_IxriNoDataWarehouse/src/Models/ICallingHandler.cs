/*
 * Shows UI for CallingPerson; Owner is a WPF Window, and Show takes no arguments.
 */
using System.Windows;

using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Models {
	public interface ICallingHandler {

		Person CallingPerson { get; set; }
		Window Owner { get; set; }
		void Show();

	}
	
	
	
}
