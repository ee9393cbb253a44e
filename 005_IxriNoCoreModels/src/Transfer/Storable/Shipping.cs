/*
 * Models a row of the shipping table whose creation time, change time and deletion flag live in
 * the DateCreated, DateChanged and Deleted columns. The `new` properties hide the base Created,
 * Changed and IsDeleted so they can carry those column names, and they read and write the base
 * values. Translations holds ShippingText children linked by OwnerHashcode. Its attribute marks
 * them for deletion both with the parent and when they are removed from the list. Shipping objects
 * display and sort by Name.
 */
using IxriNo.Core.Storing.Attributes;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "shipping", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Shipping : TransferStorableBase, System.IComparable
    {
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new System.DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new System.DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        private string _sourceHashcode;
        /// <summary>
        /// SourceHashcode has no StorableProperty attribute, so it is not a column of this table.
        /// </summary>
        public string SourceHashcode
        {
            get { return _sourceHashcode; }
            set { SetPropertyField(ref _sourceHashcode, value); }
        }

        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        private bool _checkMeansOfTransportInProcess;
        [StorableProperty]
        public bool CheckMeansOfTransportInProcess
        {
            get { return _checkMeansOfTransportInProcess; }
            set { SetPropertyField(ref _checkMeansOfTransportInProcess, value); }
        }

        private string _text;
        [StorableProperty]
        public string Text
        {
            get { return _text; }
            set { SetPropertyField(ref _text, value); }
        }

        private bool _isPickup;
        [StorableProperty]
        public bool IsPickup
        {
            get { return _isPickup; }
            set { SetPropertyField(ref _isPickup, value); }
        }

        /// <summary>
        /// Copies only the four data fields onto the target. The target's hashcode, dates,
        /// SourceHashcode and Translations stay as they were. The target is only modified and never
        /// reassigned, so the ref has no further effect.
        /// </summary>
        public void Copy(ref Shipping shipping)
        {
            shipping.Name = Name;
            shipping.Text = Text;
            shipping.IsPickup = IsPickup;
            shipping.CheckMeansOfTransportInProcess = CheckMeansOfTransportInProcess;
        }

        /// <summary>
        /// Not storable; it exists only on the in-memory object.
        /// </summary>
        public string CustomNameAddition { get; set; }

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ShippingText> Translations { get; set; } = new List<ShippingText>();

        /// <summary>
        /// Returns the raw Name, the same value that ToString gives.
        /// </summary>
        public string DisplayNameNonTranslated => Name;

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(object obj)
        {
            // Orders by comparing the ToString texts, which here are the Names, using
            // culture-sensitive string comparison. Any object is accepted and is compared through
            // its own ToString.
            return this.ToString().CompareTo(obj.ToString());
        }
    }
}
