/*
 * Defines a stored bank account on the bankaccounts table; it inherits its name from
 * StorableBaseNamed and adds a cash flag and an accounting account number, each set through
 * SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A bank account (like a sales channel)
    /// </summary>
    [StorableClass(TableName = "bankaccounts", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class BankAccount : StorableBaseNamed
    {
        private bool _IsCash;
        [StorableProperty]
        public bool IsCash
        {
            get { return _IsCash; }
            set { SetPropertyField(ref _IsCash, value, "IsCash"); }
        }


        private string _accountingAccountNumber;

        /// <summary>
        /// Holds the designated accounting account.
        /// </summary>
        [StorableProperty]
        public string AccountingAccountNumber
        {
            get { return _accountingAccountNumber; }
            set { SetPropertyField(ref _accountingAccountNumber, value, "AccountingAccountNumber"); }
        }

        #region Flags

        /// <summary>
        /// The inherited flags are redeclared with new so the attribute can map them to the
        /// DateCreated, DateChanged and Deleted columns; values pass straight through to base.
        /// </summary>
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
        public new Boolean IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Copies only Name into an existing account, which must not be null; IsCash and
        /// AccountingAccountNumber are left as they are on the target.
        /// </summary>
        public void Clone(ref BankAccount clonedAccount)
        {
            clonedAccount.Name = Name;
        }
        #endregion
    }
}
