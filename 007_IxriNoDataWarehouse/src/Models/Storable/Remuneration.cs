using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A named remuneration; user groups are authorized for remunerations
    /// (PersonUserGroup.AuthorizedRemunerations).
    /// </summary>
    [StorableClass(TableName = "remunerations")]
    public class Remuneration : StorableBaseNamed
    {
    }
}
