/*
 * Snapshot of an account, stored in the "downpayment_accountcopies" table, that owns its own copy
 * of the account's tax. The class uses the ByStorableProperty mode and redeclares inherited
 * members with new so that they can carry StorableProperty. Each redeclared member reads and
 * writes the base value. SetTax fills TaxCopy from a given Tax, and the copy is then stored by
 * reference in the TaxCopyHashcode column.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(TableName = "downpayment_accountcopies",
        PropertyMode = StorableClass.GetPropertyMode.ByStorableProperty)]
    public class DownPaymentAccountCopy : Account, ISyncable, IArchiveCopy
    {
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string SourceHashcode { get => base.SourceHashcode; set => base.SourceHashcode = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string Name { get => base.Name; set => base.Name = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string Number { get => base.Number; set => base.Number = value; }

        /// <summary>
        /// Typed view over the inherited Tax, so TaxCopy and Tax share one value. The getter yields
        /// null when Tax holds any type other than DownPaymentAccountTaxCopy.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(
            ColumnOverrideName = "TaxCopyHashcode",
            Type = IxriNo.Core.Storing.Attributes.StorableProperty.StorableType.ByMember)]
        public DownPaymentAccountTaxCopy TaxCopy { get => Tax as DownPaymentAccountTaxCopy; set => Tax = value; }

        /// <summary>
        /// Because this hides the base method with new, a call made through an Account-typed
        /// reference runs the base SetTax, not this one.
        /// </summary>
        public new void SetTax(Tax tax)
        {
            if (tax != null)
            {
                // An existing copy is reused and overwritten in place. A new one is created only
                // when TaxCopy reads null, which also happens when Tax holds a different Tax type.
                if (TaxCopy == null)
                {
                    TaxCopy = new DownPaymentAccountTaxCopy();
                }
                // Copied to a local first because a property cannot be passed by ref.
                DownPaymentAccountTaxCopy taxCopy = this.TaxCopy;
                tax.Copy(ref taxCopy);
                // When the source is itself an archive copy, its SourceHashcode is carried over,
                // so this copy points at the same origin rather than at the intermediate copy.
                if (tax is IArchiveCopy copy)
                {
                    this.TaxCopy.SourceHashcode = copy.SourceHashcode;
                }
                else if(tax != null)
                {
                    this.TaxCopy.SourceHashcode = tax.Hashcode;
                }
            }
            else
            {
                // Also clears the inherited Tax, since TaxCopy writes through to it.
                TaxCopy = null;
            }
        }

        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
                // Runs on every read of Hashcode, including reads made by the storing layer.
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
