/*
 * Border line styles for RTF output, numbered 0 to 4; None (0) is the default value.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF {
	
	
	public enum RtfBorderStyle {
		
		
		None = 0,
		
		
		Single = 1,
		
		
		Double = 2,
		
		
		Dashed = 3,
		
		
		Dotted = 4,
		
		
	}
	
	
}
