/*
 * Links an object to a translation collection through that collection's string hashcode.
 */
namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IObjectTranslation {
		
		
		string TranslationCollectionHashcode { get; set; }
		
		
	}
	
	
}
