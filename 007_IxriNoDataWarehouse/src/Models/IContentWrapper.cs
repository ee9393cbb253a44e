/*
 * Two wrappers around one Content value: an untyped one holding an object and a generic one typed
 * as T. The generic form does not extend the untyped one.
 */
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models {
    
    
    public interface IContentWrapper {
        
        
        object Content { get; set; }
        
        
    }
    
    
    public interface IContentWrapper<T> {
        
        
        T Content { get; set; }
        
        
    }
    
    
}
