/*
 * Holds a list of PropertyValue objects, which the indexer reaches by a hashcode string. It also
 * has calls to load those values and to save them in bulk.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable.Generic {
    
    
    public interface IPropertyValueHolder {
        
        
        object this[string hashcode] { get; set; }
        
        
        string Hashcode { get; set; }
        
        
        List<PropertyValue> PropertyValues { get; set; }
        
        
        void BulkSavePropertyValues();
        
        
        void LoadPropertyValues();
        
        
    }
}
