namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum EditMode {
		
		
		/// <summary>
		/// None is zero, so an unset mode means no editing.
		/// </summary>
		None = 0,
		
		
		New = 1,
		
		
		Edit = 2,
		
		
		MultiEdit = 3,
		
		
		AugmentedNew = 4,
		
		
	}
	
	
}
