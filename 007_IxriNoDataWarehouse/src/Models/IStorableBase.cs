/*
 * Base state of persisted models: a string Hashcode, flags for stored, loaded, changed and
 * deleted, and creation and change times with the hashcodes of the creator and the last modifier.
 */
using System;


namespace IxriNo.DataWarehouse.Models {
	public interface IStorableBase {
		
		
		string Hashcode { get; set; }

		bool IsStored { get; set; }	
		
		bool IsLoaded { get; set; }
		
		bool HasChanged { get; set; }
		
		bool IsDeleted { get; set; }
		
		DateTime Created { get; set; }
		
		DateTime Changed { get; set; }
		
		string CreatedByHashcode { get; set; }
		
		string LastModifiedByHashcode { get; set; }
	}
	
	
}
