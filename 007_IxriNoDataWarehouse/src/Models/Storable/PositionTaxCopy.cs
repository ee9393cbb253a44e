/*
 * Keeps an archive copy of a tax under the table "position_taxcopies", with the class attribute
 * set to the Marked property mode. Each base member that the copy persists is redeclared with new,
 * tagged with StorableProperty and forwarded to the Tax base, so the value lives in one place.
 * Translations are written as child rows, and every Hashcode read first runs a debug check.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using Attributes = IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Attributes.StorableClass(TableName = "position_taxcopies",
        PropertyMode = Attributes.StorableClass.GetPropertyMode.Marked)]
    public class PositionTaxCopy : Tax, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Child TaxText rows are matched to this copy through the OwnerHashcode column on both
        /// sides. They are deleted along with the copy, and also when they are dropped from the
        /// list before the next store.
        /// </summary>
        [Attributes.StorableProperty(
            CollectionType = Attributes.StorableProperty.CollectionDataType.Automatic,
            ColumnOverrideName = "OwnerHashcode",
            ChildColumnOverrideName = "OwnerHashcode",
            DeleteChildren = true,
            DeleteRemovedChildren = true)]
        public new List<TaxText> Translations
        {
            get { return base.Translations; }
            set { base.Translations = value; }
        }
        
        [Attributes.StorableProperty]
        public new string SourceHashcode
        {
            get { return base.SourceHashcode; }
            set { base.SourceHashcode = value; }
        }
        
        [Attributes.StorableProperty]
        public new string TaxKey
        {
            get { return base.TaxKey; }
            set { base.TaxKey = value; }
        }

        [Attributes.StorableProperty]
        public new decimal Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        [Attributes.StorableProperty]
        public new decimal? InternalValue
        {
            get { return base.InternalValue; }
            set { base.InternalValue = value; }
        }

        /// <summary>
        /// This is an override rather than new, so reads made through a Tax reference also reach
        /// this getter. The redeclared members above are seen only through a PositionTaxCopy-typed
        /// reference.
        /// </summary>
        [Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
                // Runs on every read, before the base value is returned, so it adds its cost to
                // each hashcode lookup.
                DebugController.CheckSourceHashcodesForProcessV132();
                
                return base.Hashcode;
            }
            set { base.Hashcode = value; }
        }

        [Attributes.StorableProperty]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [Attributes.StorableProperty]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }
        
        [Attributes.StorableProperty]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
    }
}
