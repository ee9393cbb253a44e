/*
 * Stores a down payment on a process in "downpayments": name, amount, due date and child copies of
 * the account and tax it is booked against. SetAccount and SetTax copy a live Account or Tax into
 * copy objects and record the origin in SourceHashcode, so the down payment holds its own values.
 * Invoice and credit links are kept as process and position hashcodes. Two computed properties
 * build transient positions from these fields, a positive one for invoicing and a negated one for
 * crediting. GetProperty serves export lookups by key.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "downpayments")]

    public class DownPayment : StorableBase, IExportable
    {
        #region Properties
        private string _name;
        [StorableProperty]
        public string Name { get => _name; set => SetPropertyField(ref _name, value); }

        private decimal _value;
        [StorableProperty]
        public decimal Value { get => _value; set => SetPropertyField(ref _value, value); }

        /// <summary>
        /// Uses "N2": two decimals with group separators in the current culture. For example,
        /// 1234.5 becomes "1,234.50" under an English culture.
        /// </summary>
        public string ValueColumn { get => Value.ToString("N2"); }

        private DownPaymentAccountCopy _account;
        /// <summary>
        /// Stored as a child object whose key goes in the AccountCopyHashcode column.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Child, ColumnOverrideName = "AccountCopyHashcode")]
        public DownPaymentAccountCopy Account
        {
            get => _account; set => SetPropertyField(ref _account, value);
        }

        /// <summary>
        /// Null clears the copy. Otherwise an existing copy is reused (or one created), the
        /// account's fields are cloned into it, and its origin is recorded.
        /// </summary>
        public void SetAccount(Account account)
        {
            if (account != null)
            {
                if (Account == null)
                    Account = new DownPaymentAccountCopy();

                // A property cannot be passed by ref, so the current copy goes through a local.
                var tempAccount = this.Account;
                account.Clone(ref tempAccount);
                Account.SetTax(tempAccount.Tax);
                // If the given account is itself an archive copy, its SourceHashcode is carried
                // over. This makes the new copy point at the original source rather than at the
                // intermediate copy.
                if (account is IArchiveCopy archivedAccount)
                    this.Account.SourceHashcode = archivedAccount.SourceHashcode;
                else if (account != null)
                    this.Account.SourceHashcode = account.Hashcode;
            }
            else
                this.Account = null;
        }

        private DownPaymentTaxCopy _tax;
        [StorableProperty(Type = StorableProperty.StorableType.Child, ColumnOverrideName = "TaxCopyHashcode")]
        public DownPaymentTaxCopy Tax
        {
            get => _tax; set => SetPropertyField(ref _tax, value);
        }
        /// <summary>
        /// Same pattern as SetAccount. Null clears the copy, an existing copy is reused, and
        /// SourceHashcode follows the archive chain back to the original tax.
        /// </summary>
        public void SetTax(Tax tax)
        {
            if (tax != null)
            {
                if (Tax == null)
                    Tax = new DownPaymentTaxCopy();
                var tempTax = this.Tax;
                tax.Copy(ref tempTax, false);
                if (tax is IArchiveCopy archivedTax)
                    this.Tax.SourceHashcode = archivedTax.SourceHashcode;
                else
                    this.Tax.SourceHashcode = tax.Hashcode;
            }
            else
                this.Tax = null;
        }

        private Process _process;
        [StorableProperty]
        public Process Process { get => _process; set => SetPropertyField(ref _process, value); }

        private string _invoiceProcessHashcode;
        [StorableProperty]
        public string InvoiceProcessHashcode { get => _invoiceProcessHashcode; set => SetPropertyField(ref _invoiceProcessHashcode, value); }

        private string _invoicePositionHashcode;
        [StorableProperty]
        public string InvoicePositionHashcode { get => _invoicePositionHashcode; set => SetPropertyField(ref _invoicePositionHashcode, value); }

        private string _creditedInvoiceProcessHashcode;
        /// <summary>
        /// Owner Hashcode to the process that credits this down payment.
        /// </summary>
        [StorableProperty]
        public string CreditedInvoiceProcessHashcode { get => _creditedInvoiceProcessHashcode; set => SetPropertyField(ref _creditedInvoiceProcessHashcode, value); }

        private string _creditedInvoicePositionHashcode;
        /// <summary>
        /// Owner Hashcode of the position to the that credits this down payment.
        /// </summary>
        [StorableProperty]
        public string CreditedInvoicePositionHashcode { get => _creditedInvoicePositionHashcode; set => SetPropertyField(ref _creditedInvoicePositionHashcode, value); }

        private DateTime? _dueDate;
        [StorableProperty()]
        public DateTime? DueDate { get => _dueDate; set => SetPropertyField(ref _dueDate, value); }

        private bool _autoGenerateInvoice;
        [StorableProperty()]
        public bool AutoGenerateInvoice { get => _autoGenerateInvoice; set => SetPropertyField(ref _autoGenerateInvoice, value); }


        /// <summary>
        /// Not storable, so these flags exist only on the in-memory object.
        /// </summary>
        public bool IsInvoiced { get; set; }
        public bool IsCredited { get; set; }
        /// <summary>
        /// Derived ids for the virtual positions. A down payment with Hashcode "abc" gives "abcI"
        /// here and "abcC" for the credited one, so both are distinct and fixed for that down
        /// payment.
        /// </summary>
        private string VirtualInvoiceRootPositionHashcode => $"{Hashcode}I";
        private string VirtualCreditedInvoiceRootPositionHashcode => $"{Hashcode}C";
        /// <summary>
        /// Each read builds a new Position. It is never cached, so two reads return two different
        /// objects. The price is gross, equal to Value, with a day factor of 1.
        /// </summary>
        public Position VirtualInvoiceRootPosition { get {

                Position position = new Position()
                {
                    Hashcode = VirtualInvoiceRootPositionHashcode,
                    Process = Process,
                    PositionType = PositionType.DownPayment,
                    Name = Name,
                    PricePresentation = PricePresentation.Gross,
                    SinglePrice = Value,
                    DayFactor = 1
                };
                position.SetAccount(Account);
                position.SetTax(Tax, false);
                return position;
            }
        }

        /// <summary>
        /// The crediting counterpart. A Value of 150.5 gives a SinglePrice of -150.5, and the name
        /// is the "GridDeducted" translation, a space, then Name.
        /// </summary>
        public Position VirtualCreditedInvoiceRootPosition { get {

                Position position = new Position()
                {
                    Hashcode = VirtualCreditedInvoiceRootPositionHashcode,
                    Process = Process,
                    PositionType = PositionType.DownPayment,
                    Name = DataCollection.CurrentInstance.GetTranslation("GridDeducted") + " " + Name,
                    PricePresentation = PricePresentation.Gross,
                    SinglePrice = Value * -1,
                    DayFactor = 1
                };
                position.SetAccount(Account);
                position.SetTax(Tax, false);
                return position;
            }
        }
        #endregion Properties
        #region Controller

        /// <summary>
        /// Copies data fields only. Hashcode, IsInvoiced and IsCredited are left untouched. Going
        /// through SetAccount and SetTax gives the clone its own copy objects instead of sharing
        /// this one's.
        /// </summary>
        public void Clone(ref DownPayment clonedDownPayment)
        {
            clonedDownPayment.Name = Name;
            clonedDownPayment.Value = Value;
            clonedDownPayment.SetAccount(Account);
            clonedDownPayment.SetTax(Tax);
            clonedDownPayment.Process = Process;
            clonedDownPayment.AutoGenerateInvoice = AutoGenerateInvoice;
            clonedDownPayment.DueDate = DueDate;
            clonedDownPayment.InvoiceProcessHashcode = InvoiceProcessHashcode;
            clonedDownPayment.InvoicePositionHashcode = InvoicePositionHashcode;
            clonedDownPayment.CreditedInvoiceProcessHashcode = CreditedInvoiceProcessHashcode;
            clonedDownPayment.CreditedInvoicePositionHashcode = CreditedInvoicePositionHashcode;
        }

        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DownPayment");

        /// <summary>
        /// "DueDate" is formatted with the configured short date format and stays null when unset.
        /// "Value" uses "N2". Any other key is resolved by GetPropertyByPath.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                if (string.Equals(key, "DueDate"))
                {
                    result = DueDate?.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
                }
                else if (string.Equals(key, "Value"))
                {
                    result = Value.ToString("N2");
                }
                else
                {
                    result = this.GetPropertyByPath(key);
                }
            }
            catch (Exception e)
            {

                // The exception text is logged with the requested key appended. The bare throw
                // then rethrows the original exception with its stack trace.
                new ExceptionLog(e.ToString()+ " "+ key, DataCollection.CurrentInstance.Configuration.LogPath, this);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Always returns an empty string, whatever key or list is passed.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds a new sample on every call: value 150.5, an account named "Account" with number
        /// "123", and the tax from Tax.GetDummyTax.
        /// </summary>
        public static DownPayment GetDummyDownPayment()
        {
            DownPayment downPayment = new DownPayment()
            {
                Name= "Down payment",
                 Value = 150.5m
            };
            downPayment.SetAccount(new Account { Name = "Account", Number = "123" });
            downPayment.SetTax(Storable.Tax.GetDummyTax());

            return downPayment;
        }
        #endregion Controller
        #region Default
        #endregion Default
    }
}
