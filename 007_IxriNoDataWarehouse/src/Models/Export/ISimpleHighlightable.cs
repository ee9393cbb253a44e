/*
 * A single settable highlight flag for the whole object, unlike the per-field check of
 * IFieldHighlightable.
 */
namespace IxriNo.DataWarehouse.Models.Export {
    public interface ISimpleHighlightable {
        
        
        bool IsHighlighted { get; set; }
        
        
    }
    
    
}
