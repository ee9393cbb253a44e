/*
 * Serialize takes no arguments: Element and Writer must be set before it writes.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF {
	
	
	public interface IRtfElementSerializer<T> {
		
		
		T Element { get; set; }
		
		
		RtfWriter Writer { get; set; }
		
		
		void Serialize();
		
		
	}
	
	
}
