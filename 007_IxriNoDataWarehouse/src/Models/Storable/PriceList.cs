using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A named price list; user groups are authorized for price lists
    /// (PersonUserGroup.AuthorizedPriceLists).
    /// </summary>
    [StorableClass(TableName = "pricelists")]
    public class PriceList : StorableBaseNamed
    {
    }
}
