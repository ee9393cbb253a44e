/*
 * Holds a Person in its Company property together with a ProcessVariation value.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class PersonAddressDefaultImportHelper
    {
        public Person Company { get; set; }
        public ProcessVariation ProcessVariation { get; set; }
    }
}
