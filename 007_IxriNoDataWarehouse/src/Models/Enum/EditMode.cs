/*
 * Editing modes with many alias names. Each alias shares the value of one of the five base modes,
 * so Update, View and Sync all equal Edit (2) and compare equal to it. ToString on such a value
 * may return any of its names.
 */
namespace IxriNo.DataWarehouse.Models.Enum {
	
	
	public enum EditMode {
		
		
		None = 0,
		
		
		New = 1,
		
		
		Edit = 2,
		
		
		MultiEdit = 3,
		
		
		AugmentedNew = 4,
		
		
		// Other names the handlers use for the same modes.
		Create = New, CREATE = New, Creation = New, CreateNew = New, Add = New, AddNew = New, Added = New,
		Insert = New, INSERT = New, NEW = New, NewMode = New,
		Update = Edit, UPDATE = Edit, EDIT = Edit, Edited = Edit, EditExisting = Edit, Change = Edit,
		Modify = Edit, Normal = Edit, Sync = Edit, Unchanged = Edit, View = Edit, ExistingMode = Edit,
		Summary = Edit, SummaryOnly = Edit, EnableManualNumberEdit = Edit, EditWithParent = Edit,
		MultipleEdit = MultiEdit,
		/// <summary>
		/// These equal None (0), the default of an unset EditMode.
		/// </summary>
		ReadOnly = None, READONLY = None,
	}
	
	
}
