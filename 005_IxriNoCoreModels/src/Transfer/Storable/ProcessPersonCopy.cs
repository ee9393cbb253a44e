/*
 * Holds a flat, storable snapshot of a person's contact, address and bank details. Each value sits
 * in its own backing field and is written through the base class's SetPropertyField helper. Unlike
 * the project manager copy, it does not derive from Person, so every stored value is declared
 * here. SourceHashcode ties the snapshot to the record it came from. The attribute-marked
 * properties form the stored set, while PersonType and PersonGroupName sit outside it. There are
 * two parallel bank blocks, and only the first has SEPA mandate fields.
 */
using System;
using Newtonsoft.Json;
using NJsonSchema.Annotations;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    /// <summary>
    /// Maps the class to the process_personcopies table. JsonSchemaFlatten makes NJsonSchema inline
    /// the inherited TransferStorableBase members into this type's schema instead of referencing a
    /// separate base schema.
    /// </summary>
    [StorableClass(TableName = "process_personcopies")]
    [JsonSchemaFlatten]
    public class ProcessPersonCopy : TransferStorableBase
    {
        /// <summary>
        /// Leaves every field at its default: strings are null, the mandate date is null and
        /// AdvertisingAllowed is false.
        /// </summary>
        public ProcessPersonCopy()
        {
        }

        /// <summary>
        /// Hashcode of the record this copy was taken from, set by the caller; nothing in the class
        /// fills it in.
        /// </summary>
        private string _sourceHashcode;

        [StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode;
            // Every setter in the class passes a ref to its own field into SetPropertyField, so
            // whatever change handling the base helper does applies to all of them. Assigning a
            // backing field directly would skip that helper.
            set => SetPropertyField(ref _sourceHashcode, value);
        }

        private string _lastname;
        private string _firstname;

        [StorableProperty]
        public string Firstname
        {
            get => _firstname;
            set => SetPropertyField(ref _firstname, value);

        }

        [StorableProperty]
        public string Lastname
        {
            get => _lastname;
            set => SetPropertyField(ref _lastname, value);

        }

        private string _tel;

        [StorableProperty]
        public string Tel
        {
            get => _tel;
            set => SetPropertyField(ref _tel, value);
        }

        private string _tel2;

        [StorableProperty]
        public string Tel2
        {
            get => _tel2;
            set => SetPropertyField(ref _tel2, value);
        }

        private string _email;

        [StorableProperty]
        public string Email
        {
            get => _email;
            set => SetPropertyField(ref _email, value);
        }

        private string _customerNumber;

        [StorableProperty]
        public string CustomerNumber
        {
            get => _customerNumber;
            set => SetPropertyField(ref _customerNumber, value);
        }

        /// <summary>
        /// Fixed at 1, with no setter and no StorableProperty attribute, so it cannot differ per
        /// instance and is not among the marked stored properties.
        /// </summary>
        public int PersonType { get => 1; }

        /// <summary>
        /// A plain auto-property that neither goes through SetPropertyField nor carries
        /// StorableProperty, so setting it bypasses the base helper and it is not among the marked
        /// columns.
        /// </summary>
        public string PersonGroupName { get; set; }

        private string _city;

        [StorableProperty]
        public string City
        {
            get => _city;
            set => SetPropertyField(ref _city, value);
        }

        private string _street;

        [StorableProperty]
        public string Street
        {
            get => _street;
            set => SetPropertyField(ref _street, value);
        }

        private string _company;

        [StorableProperty]
        public string Company
        {
            get => _company;
            set => SetPropertyField(ref _company, value);
        }

        private string _zipcode;

        [StorableProperty]
        public string Zipcode
        {
            get => _zipcode;
            set => SetPropertyField(ref _zipcode, value);
        }

        /// <summary>
        /// AccountNumber is separate from BankAccountNumber in the bank block below, so the two can
        /// hold different values.
        /// </summary>
        private string _accountNumber;

        [StorableProperty]
        public string AccountNumber
        {
            get => _accountNumber;
            set => SetPropertyField(ref _accountNumber, value);
        }

        /// <summary>
        /// The first bank block holds code, name, account number, IBAN, BIC, holder, address and
        /// PayPal, followed by a SEPA mandate number and date that only this block has.
        /// </summary>
        private string _bankCode;

        [StorableProperty]
        public string BankCode
        {
            get => _bankCode;
            set => SetPropertyField(ref _bankCode, value);
        }

        private string _bankName;

        [StorableProperty]
        public string BankName
        {
            get => _bankName;
            set => SetPropertyField(ref _bankName, value);
        }

        private string _bankAccountNumber;

        [StorableProperty]
        public string BankAccountNumber
        {
            get => _bankAccountNumber;
            set => SetPropertyField(ref _bankAccountNumber, value);
        }

        private string _bankIban;

        [StorableProperty]
        public string BankIban
        {
            get => _bankIban;
            set => SetPropertyField(ref _bankIban, value);
        }

        private string _bankBic;

        [StorableProperty]
        public string BankBic
        {
            get => _bankBic;
            set => SetPropertyField(ref _bankBic, value);
        }

        private string _bankAccountHolder;

        [StorableProperty]
        public string BankAccountHolder
        {
            get => _bankAccountHolder;
            set => SetPropertyField(ref _bankAccountHolder, value);
        }

        private string _bankStreet;

        [StorableProperty]
        public string BankStreet
        {
            get => _bankStreet;
            set => SetPropertyField(ref _bankStreet, value);
        }

        private string _bankZipcode;

        [StorableProperty]
        public string BankZipcode
        {
            get => _bankZipcode;
            set => SetPropertyField(ref _bankZipcode, value);
        }

        private string _bankCity;

        [StorableProperty]
        public string BankCity
        {
            get => _bankCity;
            set => SetPropertyField(ref _bankCity, value);
        }

        private string _bankPayPal;

        [StorableProperty]
        public string BankPayPal
        {
            get => _bankPayPal;
            set => SetPropertyField(ref _bankPayPal, value);
        }

        private string _bankSepaMandateNumber;

        [StorableProperty]
        public string BankSEPAMandateNumber
        {
            get => _bankSepaMandateNumber;
            set => SetPropertyField(ref _bankSepaMandateNumber, value);
        }

        /// <summary>
        /// Nullable, so a missing mandate date stays null instead of defaulting to
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _bankSepaMandateDate;

        [StorableProperty]
        public DateTime? BankSEPAMandateDate
        {
            get => _bankSepaMandateDate;
            set => SetPropertyField(ref _bankSepaMandateDate, value);
        }

        /// <summary>
        /// The second bank block mirrors the first field for field with a 2 suffix, minus the SEPA
        /// mandate pair. Nothing links the two blocks, so filling one never copies into the other.
        /// </summary>
        private string _bankCode2;

        [StorableProperty]
        public string BankCode2
        {
            get => _bankCode2;
            set => SetPropertyField(ref _bankCode2, value);
        }

        private string _bankName2;

        [StorableProperty]
        public string BankName2
        {
            get => _bankName2;
            set => SetPropertyField(ref _bankName2, value);
        }

        private string _bankAccountNumber2;

        [StorableProperty]
        public string BankAccountNumber2
        {
            get => _bankAccountNumber2;
            set => SetPropertyField(ref _bankAccountNumber2, value);
        }

        private string _bankIban2;

        [StorableProperty]
        public string BankIban2
        {
            get => _bankIban2;
            set => SetPropertyField(ref _bankIban2, value);
        }

        private string _bankBic2;

        [StorableProperty]
        public string BankBic2
        {
            get => _bankBic2;
            set => SetPropertyField(ref _bankBic2, value);
        }

        private string _bankAccountHolder2;

        [StorableProperty]
        public string BankAccountHolder2
        {
            get => _bankAccountHolder2;
            set => SetPropertyField(ref _bankAccountHolder2, value);
        }

        private string _bankStreet2;

        [StorableProperty]
        public string BankStreet2
        {
            get => _bankStreet2;
            set => SetPropertyField(ref _bankStreet2, value);
        }

        private string _bankZipcode2;

        [StorableProperty]
        public string BankZipcode2
        {
            get => _bankZipcode2;
            set => SetPropertyField(ref _bankZipcode2, value);
        }

        private string _bankCity2;

        [StorableProperty]
        public string BankCity2
        {
            get => _bankCity2;
            set => SetPropertyField(ref _bankCity2, value);
        }

        private string _bankPayPal2;

        [StorableProperty]
        public string BankPayPal2
        {
            get => _bankPayPal2;
            set => SetPropertyField(ref _bankPayPal2, value);
        }

        private string _vat;

        [StorableProperty]
        public string Vat
        {
            get => _vat;
            set => SetPropertyField(ref _vat, value);
        }

        private string _addressAddition3;

        [StorableProperty]
        public string AddressAddition3
        {
            get => _addressAddition3;
            set => SetPropertyField(ref _addressAddition3, value);
        }

        /// <summary>
        /// A plain bool, so a new copy reads as not allowed until it is set to true; there is no
        /// separate state for unknown.
        /// </summary>
        private bool _advertisingAllowed;

        [StorableProperty]
        public bool AdvertisingAllowed
        {
            get => _advertisingAllowed;
            set => SetPropertyField(ref _advertisingAllowed, value);
        }
    }
}
