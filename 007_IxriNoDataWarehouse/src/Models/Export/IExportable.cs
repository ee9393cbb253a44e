/*
 * Gives an exporter a name and property values by string key; the list method also receives all
 * the other exportables.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Export {
    public interface IExportable {
        
        string ExportName { get; }
        
        
        object GetProperty(string key);
        
        
        string GetUniqueListStringProperty(string key, List<IExportable> exportables);
        
    }
    
    
}
