/*
 * Models a row of the terms table that holds a named block of terms text. Creation, change and
 * deletion map to DateCreated, DateChanged and Deleted through `new` properties that forward to
 * the base. TermsText translations are child rows linked by OwnerHashcode; they are removed with
 * the parent or when dropped from the list. Terms display, convert to string and sort by Name.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "terms", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Terms : TransferStorableBase, System.IComparable
    {
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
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
        /// SourceHashcode has no StorableProperty attribute, so it is not a column of the terms
        /// table.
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

        private string _text;
        [StorableProperty]
        public string Text
        {
            get { return _text; }
            set { SetPropertyField(ref _text, value); }
        }

        /// <summary>
        /// Copies Name and Text only; the target's identity, dates and Translations stay as they
        /// were.
        /// </summary>
        public void Copy(ref Terms terms)
        {
            terms.Name = this.Name;
            terms.Text = this.Text;
        }

        public string CustomNameAddition { get; set; }

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<TermsText> Translations { get; set; } = new List<TermsText>();

        public string DisplayNameNonTranslated => Name;

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(object obj)
        {
            // Compares this Name, through ToString, with the other object's ToString text, using
            // culture-sensitive string order.
            return this.ToString().CompareTo(obj.ToString());
        }
    }
}
