/*
 * Stores a shipping snapshot in process_shippingcopies by deriving from Shipping and redeclaring
 * the base members so they can be marked for storage, each forwarding to the base property.
 * Translations is stored as a child collection of ShippingText rows linked through OwnerHashcode.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_shippingcopies", PropertyMode = StorableClass.GetPropertyMode.Overridden)]
    public class ProcessShippingCopy : Shipping
    {
        /// <summary>
        /// Both the owner column and the child column are overridden to OwnerHashcode, and both
        /// deletion flags are set. The tax and terms copies carry the same attribute, so changes to
        /// this wiring are best kept in step across all three.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Storable, ChildColumnOverrideName = "OwnerHashcode", DeleteRemovedChildren = true, DeleteChildren = true, ColumnOverrideName = "OwnerHashcode")]
        public new List<ShippingText> Translations
        {
            get => base.Translations;
            set => base.Translations = value;
        }

        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }

        [StorableProperty]
        public new String Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        [StorableProperty]
        public new String Text
        {
            get => base.Text;
            set => base.Text = value;
        }

        /// <summary>
        /// IsPickup and CheckMeansOfTransportInProcess are plain bools, so an unset copy stores
        /// false.
        /// </summary>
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

        [StorableProperty]
        public override string Hashcode
        {
            get => base.Hashcode;
            set => base.Hashcode = value;
        }

        [StorableProperty]
        public new System.DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty]
        public new System.DateTime Changed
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
