/*
 * Kinds of RTF token: keywords, control symbols, text, group braces and end of input, with None
 * (0) as the default.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF {
	
	
	public enum RtfTokenType {
		
		
		None = 0,
		
		
		Keyword = 1,
		
		
		CommentKeyword = 2,
		
		
		Control = 3,
		
		
		Text = 4,
		
		
		Eof = 5,
		
		
		GroupStart = 6,
		
		
		GroupEnd = 7,
		
		
	}
	
	
}
