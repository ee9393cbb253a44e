/*
 * Supplies one DateTime; the recurring, monthly and yearly providers build on this.
 */
using System;

namespace IxriNo.DataWarehouse.Interfaces.Date {
    
    
    public interface IDateProvider {
        
        
        DateTime GetDate();
        
        
    }
    
    
}
