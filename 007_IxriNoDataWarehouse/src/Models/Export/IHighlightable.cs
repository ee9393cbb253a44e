namespace IxriNo.DataWarehouse.Models.Export {
	
	
	/// <summary>
	/// Marks exportables whose content can be highlighted on export; IFieldHighlightable adds the
	/// check per field.
	/// </summary>
	public interface IHighlightable {
		
	}
	
	
}
