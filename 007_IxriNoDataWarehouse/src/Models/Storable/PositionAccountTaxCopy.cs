/*
 * Stores an archive copy of a tax in "positionaccount_taxcopies", with the same shape as
 * DownPaymentAccountTaxCopy. The class derives from Tax and redeclares Translations,
 * SourceHashcode, TaxKey, Value, InternalValue and the date and delete flags only to attach
 * storage attributes. Every getter and setter forwards to the base, so the values live in Tax.
 * Hashcode is overridden so that each read runs the same debug check before returning the base
 * value.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "positionaccount_taxcopies", PropertyMode = StorableClass.GetPropertyMode.Both)]
    public class PositionAccountTaxCopy : Tax, ISyncable, IArchiveCopy
    {
        #region Prop
        #region Base prop overwrite

        /// <summary>
        /// TaxText children join on OwnerHashcode on both sides of the relation.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.StorableCollection, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<TaxText> Translations { get => base.Translations; set => base.Translations = value; }
        [StorableProperty()]
        public new string SourceHashcode { get => base.SourceHashcode; set => base.SourceHashcode = value; }
        [StorableProperty()]
        public new string TaxKey { get => base.TaxKey; set => base.TaxKey = value; }
        [StorableProperty]
        public new decimal Value { get => base.Value; set => base.Value = value; }

        [StorableProperty]
        public new decimal? InternalValue { get => base.InternalValue; set => base.InternalValue = value; }
        [StorableProperty]
        public override string Hashcode { get
            {
                // Called before every Hashcode read, so any caller that reads the key triggers
                // this check.
                Controller.DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            set => base.Hashcode = value; }

        [StorableProperty]
        public new DateTime Created
        { get => base.Created; set => base.Created = value; }
        [StorableProperty]
        public new DateTime Changed
        { get => base.Changed; set => base.Changed = value; }
        [StorableProperty]
        public new bool IsDeleted
        { get => base.IsDeleted; set => base.IsDeleted = value; }

        #endregion Base prop overwrite
        #endregion Prop
    }
}
