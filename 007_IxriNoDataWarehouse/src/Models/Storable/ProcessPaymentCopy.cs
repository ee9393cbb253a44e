/*
 * Keeps an archive copy of a payment under the table "process_paymentcopies", with the class
 * attribute set to the Marked property mode. Each persisted base member is redeclared with new and
 * StorableProperty and forwarded to the Payment base. SourceHashcode is the only value held in a
 * field of this class. Translations are stored as owned child rows, and every Hashcode read first
 * runs a debug check.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using Attributes = IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Attributes.StorableClass(TableName = "process_paymentcopies",
        PropertyMode = Attributes.StorableClass.GetPropertyMode.Marked)]
    public class ProcessPaymentCopy : Payment, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// Backing field for SourceHashcode. It belongs to this class rather than to the Payment
        /// base.
        /// </summary>
        private string _sourceHashcode;

        /// <summary>
        /// Child PaymentText rows are matched to this copy through the OwnerHashcode column on both
        /// sides. They are deleted with the copy, and also when they are removed from the list.
        /// </summary>
        [Attributes.StorableProperty(
            CollectionType = Attributes.StorableProperty.CollectionDataType.Automatic,
            ColumnOverrideName = "OwnerHashcode",
            ChildColumnOverrideName = "OwnerHashcode",
            DeleteChildren = true,
            DeleteRemovedChildren = true)]
        public new List<PaymentText> Translations
        {
            get { return base.Translations; }
            set { base.Translations = value; }
        }

        [Attributes.StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode;
            // Uses SetPropertyField, while the forwarding members below hand assignments straight
            // to the base setters.
            set => SetPropertyField(ref _sourceHashcode, value);
        }
        
        [Attributes.StorableProperty]
        public new string GenericNumberPrefix
        {
            get { return base.GenericNumberPrefix; }
            set { base.GenericNumberPrefix = value; }
        }

        /// <summary>
        /// Value and DiscountValue are redeclared with type int and Discount with type decimal,
        /// each matching the type of the base member it forwards to.
        /// </summary>
        [Attributes.StorableProperty]
        public new int Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        [Attributes.StorableProperty]
        public new decimal Discount
        {
            get { return base.Discount; }
            set { base.Discount = value; }
        }

        [Attributes.StorableProperty]
        public new int DiscountValue
        {
            get { return base.DiscountValue; }
            set { base.DiscountValue = value; }
        }

        [Attributes.StorableProperty]
        public new bool DirectDebit
        {
            get { return base.DirectDebit; }
            set { base.DirectDebit = value; }
        }

        [Attributes.StorableProperty]
        public new bool IsCash
        {
            get { return base.IsCash; }
            set { base.IsCash = value; }
        }

        /// <summary>
        /// This is an override, so reads through a Payment reference also reach the debug check,
        /// not only reads through this copy's type.
        /// </summary>
        [Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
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
