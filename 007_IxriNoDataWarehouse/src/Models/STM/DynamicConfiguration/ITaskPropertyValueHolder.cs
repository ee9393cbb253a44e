/*
 * Holds a task property value, which GetValue returns untyped.
 */
namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration {
    public interface ITaskPropertyValueHolder {
        
        
        object GetValue();
        
        
    }
    
    
}
