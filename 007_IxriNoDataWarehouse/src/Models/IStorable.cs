/*
 * Adds persistence operations and a read-only Identification to IStorableBase.
 */
namespace IxriNo.DataWarehouse.Models {
	public interface IStorable : IStorableBase {
		
		
		string Identification { get; }
		
		
		void Load();
		
		
		void Store();
		
		
		void Update();
		
		
		void Delete();
		
		
	}
	
	
}
