/*
 * Extends IHighlightable with a check of whether a named field is highlighted.
 */
namespace IxriNo.DataWarehouse.Models.Export {
	public interface IFieldHighlightable : IHighlightable{
		
		
		bool FieldIsHighlighted(string name);
		
	}
	
	
}
