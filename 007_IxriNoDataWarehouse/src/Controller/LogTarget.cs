using System;


namespace IxriNo.DataWarehouse.Controller {
	
	
	/// <summary>
	/// Powers of two so targets combine, e.g. User | Admin equals 6.
	/// </summary>
	[Flags()]
	public enum LogTarget {
		
		None = 0,
		
		Log = 1,
		
		User = 2,
		
		Admin = 4,
		
	}
	
	
	public enum StoringAction {
		
		
		Store = 0,
		
		
		Update = 1,
		
		
		Delete = 2,
		
		
	}
	
	
	public enum WorkingDayDeleteType {
		
		
		None = 0,
		
		
		ProcessProject = 1,
		
		
		Process = 2,
		
		
		SubGroup = 3,
		
		
		Position = 4,
		
		
		/// <summary>
		/// Any: the days are deleted whatever they belong to. DontDelete: nothing is deleted.
		/// </summary>
		Any = 5,
		
		
		DontDelete = 6,
		
		
	}
	
	
}
