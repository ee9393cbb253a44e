/*
 * A storable base object that carries a settable Name.
 */
namespace IxriNo.DataWarehouse.Models {
	
	
	public interface ISkill : IStorableBase {
		
		string Name { get; set; }

	}
	
	
}
