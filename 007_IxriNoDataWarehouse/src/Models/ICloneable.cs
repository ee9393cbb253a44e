/*
 * Clone writes through a ref argument, so the callee may fill the caller's object or replace it.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface ICloneable<T> {
		
		
		void Clone(ref T clonedObject);
		
		
	}
	
	
}
