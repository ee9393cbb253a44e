/*
 * Models a tax rate row in the taxes table. It maps the base creation, change and deletion values
 * to DateCreated, DateChanged and Deleted through `new` properties that forward to the base. A tax
 * has a name, a key, a description, a percentage Value and an optional InternalValue. Its TaxText
 * translations are linked by OwnerHashcode and deleted with the tax. DisplayNameNonTranslated and
 * ToString both render the name followed by the value as a percentage, and CompareTo orders by
 * Name, then by Value.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "taxes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Tax : TransferStorableBase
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
        /// SourceHashcode has no StorableProperty attribute, so it is not stored in the taxes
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

        private string _taxKey;
        [StorableProperty]
        public string TaxKey
        {
            get { return _taxKey; }
            set { SetPropertyField(ref _taxKey, value); }
        }

        private string _description;
        [StorableProperty]
        public string Description
        {
            get { return _description; }
            set { SetPropertyField(ref _description, value); }
        }

        private decimal _value;
        [StorableProperty]
        public decimal Value
        {
            get { return _value; }
            set { SetPropertyField(ref _value, value); }
        }

        /// <summary>
        /// Nullable, so a tax may carry no internal value at all, as the sample from GetDummyTax
        /// does.
        /// </summary>
        private decimal? _internalValue;
        [StorableProperty]
        public decimal? InternalValue
        {
            get { return _internalValue; }
            set { SetPropertyField(ref _internalValue, value); }
        }

        /// <summary>
        /// Copies the five data fields onto the target; the target's hashcode, dates,
        /// SourceHashcode and Translations stay as they were.
        /// </summary>
        public void Copy(ref Tax tax, bool suppressTranslationCopy = false)
        {
            tax.Name = this.Name;
            tax.Description = this.Description;
            tax.Value = this.Value;
            tax.TaxKey = this.TaxKey;
            tax.InternalValue = this.InternalValue;
        }

        public string CustomNameAddition { get; set; }

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<TaxText> Translations { get; set; } = new List<TaxText>();

        public string DisplayNameNonTranslated
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The decimal keeps the scale it was set with, so the text follows it: Name
                // "Lorem" with Value 16.5m gives "Lorem (16.5%)", while 16.50m would show "16.50".
                stringBuilder.Append(Name + " (" + Value.ToString() + "%)");
                return stringBuilder.ToString();
            }
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Name);
            stringBuilder.Append(" (");
            // Appending the decimal yields the same text as DisplayNameNonTranslated above.
            stringBuilder.Append(Value);
            stringBuilder.Append("%)");
            return stringBuilder.ToString();
        }

        public static Tax GetDummyTax()
        {
            // Returns a new, unsaved sample tax with placeholder text and a value of 16.5. Dates,
            // translations and description are left at their defaults.
            return new Tax
            {
                Name = "Lorem",
                Value = 16.5m,
                TaxKey = "Ipsum",
                InternalValue = null
            };
        }

        public int CompareTo(object obj)
        {
            var tax = obj as Tax;
            // The argument must be a Tax, since the `as` cast gives null for anything else. A tie
            // on Name falls through to Value: two taxes named "Lorem" with values 7 and 16.5 put
            // the 7 first.
            int i = Name.CompareTo(tax.Name);
            if (i != 0) { return i; }
            return Value.CompareTo(tax.Value);
        }
    }
}
