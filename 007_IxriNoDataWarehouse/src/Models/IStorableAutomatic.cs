/*
 * A storable that reads its definition from an ADO.NET IDataReader.
 */
using System.Data;


namespace IxriNo.DataWarehouse.Models {
	public interface IStorableAutomatic<T> : IStorable where T : IStorable {
		
		
		void DefinitionReadDataReader(IDataReader reader);
		
		
	}
	
	
}
