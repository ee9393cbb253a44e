/*
 * A named storable turnover group under the table turnovergroups.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "turnovergroups")]
    public class TurnoverGroup : StorableBaseNamed, ICloneable<TurnoverGroup>
    {
        /// <summary>
        /// Copies only Name into the caller's object, which must be non-null; the ref itself is
        /// never reassigned.
        /// </summary>
        public void Clone(ref TurnoverGroup clonedObject)
        {
            clonedObject.Name = Name;
        }
    }
}
