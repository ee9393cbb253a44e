/*
 * Stores a tax snapshot in process_taxcopies by deriving from Tax and redeclaring its members with
 * StorableProperty, each hidden property forwarding to the base. Value is a required decimal and
 * InternalValue an optional one. They are stored alongside TaxText translations linked by
 * OwnerHashcode.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_taxcopies", PropertyMode = StorableClass.GetPropertyMode.Overridden)]
    public class ProcessTaxCopy : Tax
    {
        /// <summary>
        /// Uses the same child-collection wiring as the shipping and terms copies, with TaxText
        /// rows tied to their owner through OwnerHashcode.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Storable, ChildColumnOverrideName = "OwnerHashcode", DeleteRemovedChildren = true, DeleteChildren = true, ColumnOverrideName = "OwnerHashcode")]
        public new List<TaxText> Translations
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
        public new String TaxKey
        {
            get => base.TaxKey;
            set => base.TaxKey = value;
        }

        [StorableProperty]
        public new String Description
        {
            get => base.Description;
            set => base.Description = value;
        }

        /// <summary>
        /// Non-nullable, so an unset copy stores 0 rather than no value.
        /// </summary>
        [StorableProperty]
        public new decimal Value
        {
            get => base.Value;
            set => base.Value = value;
        }

        /// <summary>
        /// Nullable, so null stays distinct from 0. Unlike with Value, code reading it must handle
        /// the missing case.
        /// </summary>
        [StorableProperty]
        public new decimal? InternalValue
        {
            get => base.InternalValue;
            set => base.InternalValue = value;
        }

        /// <summary>
        /// Overridden rather than hidden, so calls through a Tax reference dispatch here as well.
        /// </summary>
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
