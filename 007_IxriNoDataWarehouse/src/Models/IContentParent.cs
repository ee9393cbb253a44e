/*
 * A parent whose children are exposed as a settable IEnumerable of T.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models {
    
    
    public interface IContentParent<T> {
        
        
        IEnumerable<T> Children { get; set; }
        
        
    }
    
    
}
