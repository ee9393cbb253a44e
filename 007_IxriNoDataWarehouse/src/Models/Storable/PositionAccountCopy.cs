/*
 * Account snapshot stored in "position_accountcopies" that holds a private copy of its tax as a
 * PositionAccountTaxCopy. Inherited name, number, timestamps and deletion flag are redeclared with
 * new and StorableProperty, and each one reads and writes the base. SetTax copies an incoming Tax
 * into that object and records where it came from in SourceHashcode. The copy itself is stored by
 * hashcode in the TaxCopyHashcode column.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(TableName = "position_accountcopies",
         PropertyMode = StorableClass.GetPropertyMode.ByStorableProperty)]
    public class PositionAccountCopy : Account, ISyncable, IArchiveCopy
    {
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string SourceHashcode { get => base.SourceHashcode; set => base.SourceHashcode = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string Name { get => base.Name; set => base.Name = value; }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public new string Number { get => base.Number; set => base.Number = value; }

        /// <summary>
        /// Shares storage with the inherited Tax: it writes Tax directly and reads it back only
        /// when Tax is a PositionAccountTaxCopy, otherwise null.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(
            ColumnOverrideName = "TaxCopyHashcode",
            Type = IxriNo.Core.Storing.Attributes.StorableProperty.StorableType.ByMember)]
        public PositionAccountTaxCopy TaxCopy { get => Tax as PositionAccountTaxCopy; set => Tax = value; }

        /// <summary>
        /// Hides rather than overrides the base SetTax, so only callers holding a
        /// PositionAccountCopy reference reach this version.
        /// </summary>
        public new void SetTax(Tax tax)
        {
            if (tax != null)
            {
                // Creates the copy target once; later calls overwrite the same instance through
                // tax.Copy.
                if (TaxCopy == null)
                {
                    TaxCopy = new PositionAccountTaxCopy();
                }

                // tax.Copy takes a ref argument, and a property cannot be passed by ref, hence the
                // local.
                PositionAccountTaxCopy taxCopy = this.TaxCopy;
                tax.Copy(ref taxCopy);
                // Chained copies keep pointing at the first source: an archive copy passes on its
                // own SourceHashcode, and any other tax supplies its Hashcode.
                if (tax is IArchiveCopy copy)
                {
                    this.TaxCopy.SourceHashcode = copy.SourceHashcode;
                }
                else if (tax != null)
                {
                    this.TaxCopy.SourceHashcode = tax.Hashcode;
                }
            }
            else
            {
                // Setting TaxCopy to null clears Tax as well.
                TaxCopy = null;
            }
        }

        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public override string Hashcode
        {
            get
            {
                // The check runs before every Hashcode read.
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
