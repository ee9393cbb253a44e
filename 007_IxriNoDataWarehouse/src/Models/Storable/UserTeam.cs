/*
 * Named entity stored in "userteams" that adds nothing beyond StorableBaseNamed.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "userteams")]
    public class UserTeam : StorableBaseNamed
    {
    }
}
