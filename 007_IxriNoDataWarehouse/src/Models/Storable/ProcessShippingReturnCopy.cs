/*
 * Archive copy of a shipping return entry, stored in process_shippingreturncopies and marked
 * ISyncable and IArchiveCopy. The class is set to DeclaredPropertiesOnly. Every inherited value
 * kept here is redeclared with new, tagged StorableProperty and forwarded to the Shipping base,
 * which holds the actual data. The translations travel with it as a tagged child list.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.Core.Synchronization.Models;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "process_shippingreturncopies", PropertyMode = StorableClass.GetPropertyMode.DeclaredPropertiesOnly)]
    public class ProcessShippingReturnCopy : Shipping, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Child translation rows point back to this copy through OwnerHashcode. The list has both
        /// DeleteChildren and DeleteRemovedChildren set.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<ShippingText> Translations
        {
            get => base.Translations;
            set => base.Translations = value;
        }
        /// <summary>
        /// SourceHashcode is inherited from Shipping and redeclared here only to carry the storage
        /// tag.
        /// </summary>
        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }
        [StorableProperty]
        public new bool IsPickup
        {
            get => base.IsPickup;
            set => base.IsPickup = value;
        }
        [StorableProperty]
        public new bool CheckMeansOfTransportInProcess
        {
            get => base.CheckMeansOfTransportInProcess;
            set => base.CheckMeansOfTransportInProcess = value;
        }

        /// <summary>
        /// Reading Hashcode always calls DebugController.CheckSourceHashcodesForProcessV132 before
        /// returning the base value; setting it only writes the base.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get
            {
                DataWarehouse.Controller.DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            set
            {
                base.Hashcode = value;
            }
        }
        /// <summary>
        /// Created, Changed and IsDeleted forward to the base and are redeclared so the tag sits on
        /// this class.
        /// </summary>
        [StorableProperty]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }
        [StorableProperty]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }
        [StorableProperty]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
    }
}
