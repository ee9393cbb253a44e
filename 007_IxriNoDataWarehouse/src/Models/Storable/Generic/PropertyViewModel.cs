/*
 * Pairs a Property with a selection flag for list display; ToString shows the property's own text,
 * or an empty string when no Property is set.
 */
namespace IxriNo.DataWarehouse.Models.Storable.Generic
{    
    public class PropertyViewModel
    {

        public bool IsSelected { get; set; }

        public Property Property { get; set; }

        public override string ToString()
        {
            if (Property == null)
                return string.Empty;
            return Property.ToString();
        }

    }
}
