/*
 * Receives imported values one property at a time, each under a string key.
 */
namespace IxriNo.DataWarehouse.Models.Import {
    public interface IImportable {
        
        
        void SetProperty(string key, object value);
        
    }
    
    
}
