/*
 * Named record stored in "noticecategories". Clone copies only Name into an instance the caller
 * supplies.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(
        TableName = "noticecategories")]
    public class NoticeCategory : StorableBaseNamed, ICloneable<NoticeCategory>
    {
        /// <summary>
        /// clonedObject must already be non-null; the ref is never reassigned.
        /// </summary>
        public void Clone(ref NoticeCategory clonedObject)
        {
            clonedObject.Name = Name;
        }
    }
}
