/*
 * Tax subclass stored in the "downpayment_taxcopies" table that keeps a snapshot of a tax, marked
 * as an archive copy through SourceHashcode. As in the account copies, inherited members are
 * redeclared with new and tagged StorableProperty, and each one forwards to the base value.
 * Translations are stored as child rows that point back to this record through their OwnerHashcode
 * column. Reading Hashcode runs a debug check first.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Collections.Generic;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(TableName = "downpayment_taxcopies",
        PropertyMode = StorableClass.GetPropertyMode.ByStorableProperty)]
    public class DownPaymentTaxCopy : Tax, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// One-to-many child list joined on OwnerHashcode. Given DeleteChildren and
        /// DeleteRemovedChildren, deleting this copy deletes its TaxText rows, and entries dropped
        /// from the list are also deleted on save.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(
            CollectionType = StorableProperty.CollectionDataType.OneToMany,
            ChildColumnOverrideName = "OwnerHashcode",
            ColumnOverrideName = "OwnerHashcode",
            DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<TaxText> Translations { get => base.Translations; set => base.Translations = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string SourceHashcode { get => base.SourceHashcode; set => base.SourceHashcode = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string TaxKey { get => base.TaxKey; set => base.TaxKey = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new decimal Value { get => base.Value; set => base.Value = value; }
        /// <summary>
        /// Nullable, unlike Value, so a stored null stays distinct from zero.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new decimal? InternalValue { get => base.InternalValue; set => base.InternalValue = value; }

        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
                // Runs each time Hashcode is read, before the base value is returned.
                DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            set => base.Hashcode = value;
        }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new DateTime Created { get => base.Created; set => base.Created = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
