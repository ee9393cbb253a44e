/*
 * Stores a snapshot of a payment, taken from Payment, in the "process_paymentcopies" table with
 * the ForceAll property mode. SourceHashcode is its own field. Every other member re-declares an
 * inherited property with new, or with override for Hashcode, and only forwards to the base so it
 * can carry a storable attribute. The translations are the one child collection, loaded on demand.
 */
using IxriNo.Core.Storing.Attributes;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_paymentcopies", PropertyMode = StorableClass.GetPropertyMode.ForceAll)]
    public class ProcessPaymentCopy : Payment
    {
        private string _sourceHashcode;
        /// <summary>
        /// The translations are linked through an OwnerHashcode column on both sides.
        /// DeleteChildren and DeleteRemovedChildren are set, so the attribute asks for child rows
        /// to be deleted with the copy and when removed from the list. The getter and setter
        /// forward to Payment's list, so this property shares that list rather than holding one of
        /// its own.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OnDemand, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<PaymentText> Translations { get => base.Translations; set => base.Translations = value; }

        [StorableProperty]
        public string SourceHashcode { get => _sourceHashcode; set => SetPropertyField(ref _sourceHashcode, value); }

        [StorableProperty]
        public new string Name { get => base.Name; set => base.Name = value; }

        [StorableProperty]
        public new string GenericNumberPrefix { get => base.GenericNumberPrefix; set => base.GenericNumberPrefix = value; }

        [StorableProperty]
        public new string Description { get => base.Description; set => base.Description = value; }

        /// <summary>
        /// Value and DiscountValue are ints, while Discount is a decimal; each forwards unchanged
        /// to the matching Payment property.
        /// </summary>
        [StorableProperty]
        public new int Value { get => base.Value; set => base.Value = value; }

        [StorableProperty]
        public new decimal Discount { get => base.Discount; set => base.Discount = value; }

        [StorableProperty]
        public new int DiscountValue { get => base.DiscountValue; set => base.DiscountValue = value; }

        [StorableProperty]
        public new bool DirectDebit { get => base.DirectDebit; set => base.DirectDebit = value; }

        /// <summary>
        /// Hashcode is the only member overridden rather than hidden, so calls made through a
        /// Payment reference also reach it.
        /// </summary>
        [StorableProperty]
        public override string Hashcode { get => base.Hashcode; set => base.Hashcode = value; }

        [StorableProperty]
        public new System.DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty]
        public new System.DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
