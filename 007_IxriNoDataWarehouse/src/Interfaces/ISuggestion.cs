/*
 * Visible only inside this assembly: a display name plus a separate name used for sorting.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	internal interface ISuggestion {
		
		
		string SuggestionName { get; }
		
		
		string SuggestionSortName { get; }
		
		
	}
	
	
}
