/*
 * Describes a payment-term row of the payments table: name, number prefix, integer value,
 * discount, direct-debit flag and a child list of PaymentText translations. Created, Changed and
 * IsDeleted are remapped to DateCreated, DateChanged and Deleted. Copy transfers the scalar fields
 * onto another instance. DisplayNameNonTranslated builds a label from Name, Value and Discount.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static IxriNo.Core.Storing.Attributes.StorableProperty;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "payments", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class Payment : TransferStorableBase
	{
        private string _name;
        private string _genericNumberPrefix;
        private string _description;
        private int _value;
        private decimal _discount;
        private int _discountValue;
        private bool _directDebit;

        /// <summary>
        /// Child rows are linked through OwnerHashcode. The attribute asks the storage layer to
        /// delete children along with the payment and to delete entries removed from the list. The
        /// list starts empty rather than null.
        /// </summary>
        [StorableProperty(CollectionType = CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<PaymentText> Translations { get; set; } = new List<PaymentText>();

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        [StorableProperty]
        public string Name
        {
            get => _name;

            set => SetPropertyField(ref _name, value);
        }

        [StorableProperty]
        public string GenericNumberPrefix
        {
            get => _genericNumberPrefix;
            set => SetPropertyField(ref _genericNumberPrefix, value);
        }

        [StorableProperty]
        public string Description
        {
            get => _description;
            set => SetPropertyField(ref _description, value);
        }

        [StorableProperty]
        public int Value
        {
            get => _value;
            set => SetPropertyField(ref _value, value);
        }

        /// <summary>
        /// A Value of exactly 0 counts as an advance payment; negative values do not.
        /// </summary>
        public bool IsAdvancePayment => Value == 0;

        [StorableProperty]
        public decimal Discount { get => _discount; set => SetPropertyField(ref _discount, value); }

        [StorableProperty]
        public int DiscountValue
        {
            get => _discountValue;
            set => SetPropertyField(ref _discountValue, value);
        }

        [StorableProperty]
        public bool DirectDebit
        {
            get => _directDebit;
            set => SetPropertyField(ref _directDebit, value);
        }

        /// <summary>
        /// Copies only the seven scalar fields; Translations, Hashcode, timestamps and
        /// CustomNameAddition stay as they are on the target.
        /// </summary>
        public void Copy(ref Payment payment)
        {
            payment.Name = Name;
            payment.Description = Description;
            payment.Value = Value;
            payment.Discount = Discount;
            payment.DiscountValue = DiscountValue;
            payment.GenericNumberPrefix = GenericNumberPrefix;
            payment.DirectDebit = DirectDebit;
        }

        public string CustomNameAddition { get; set; }

        public string DisplayNameNonTranslated
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();

                // Needs a non-empty Name and a non-negative Value. For example, Name "Net", Value
                // 30 and Discount 2 give "Net (30, 2.00%)" with the current culture's separators,
                // and Discount 0 gives "Net (30)". An empty Name or a negative Value gives an
                // empty string.
                if (!string.IsNullOrEmpty(Name) && Value >= 0 && Discount > decimal.Zero)
                {
                    stringBuilder.Append($@"{Name} ({Value}, {Discount:N2}%)");
                }
                else if (!string.IsNullOrEmpty(Name) && Value >= 0)
                {
                    stringBuilder.Append($@"{Name} ({Value})");
                }

                return stringBuilder.ToString();
            }
        }
    }
}
