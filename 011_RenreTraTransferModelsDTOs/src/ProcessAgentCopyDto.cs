using System;
using System.Collections.Generic;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Copy of a partner's data kept on a process, so later edits to the person leave the process
	/// unchanged.
	/// </summary>
	public class ProcessAgentCopyDto : EntityDto
    {
        /// <summary>
        /// Hashcode of the entity this copy was taken from.
        /// </summary>
        [Import]
        [Export]
        public string SourceHashcode { get; set; }

        /// <summary>
        /// Hashcode of the copied person.
        /// </summary>
        [Import]
        [Export]
        public string PersonHashcode { get; set; }

        /// <summary>
        /// First name of the right parter
        /// </summary>
        [Import]
        [Export]
        public string Firstname { get; set; }

        /// <summary>
        /// Last name of the rigth parter
        /// </summary>
        [Import]
        [Export]
        public string Lastname { get; set; }

        /// <summary>
        /// The customer number of the right parter, ideally used for datev export
        /// </summary>
        [Import]
        [Export]
        public string CustomerNumber { get; set; }

        /// <summary>
        /// Type of rigth parter (customer, supplier, artist..)
        /// </summary>
        [Import]
        [Export]
        public int PersonType { get; set; }

        /// <summary>
        /// Define the type of right parter (private/company)
        /// </summary>
        [Import]
        [Export]
        public int PersonVariation { get; set; }

        /// <summary>
        /// The company name of a person with the type "company"
        /// </summary>
        [Import]
        [Export]
        public string Company { get; set; }

        /// <summary>
        /// Zip code of the right parter
        /// </summary>
        [Import]
        [Export]
        public string Zipcode { get; set; }

        /// <summary>
        /// City of the right parter
        /// </summary>
        [Import]
        [Export]
        public string City { get; set; }

        /// <summary>
        /// Street of the right parter
        /// </summary>
        [Import]
        [Export]
        public string Street { get; set; }

        /// <summary>
        /// country
        /// </summary>
        [Import]
        [Export]
        public string Country { get; set; }

        /// <summary>
        /// Null while the partner is not archived.
        /// </summary>
        [Import]
        [Export]
        public DateTime? DateArchived { get; set; }

        /// <summary>
        /// bank account numberof the right parter
        /// </summary>
        [Import]
        [Export]
        public string AccountNumber { get; set; }

        /// <summary>
        /// bank code of the right parter
        /// </summary>
        [Import]
        [Export]
        public string BankCode { get; set; }

        /// <summary>
        /// bank name of the right parter
        /// </summary>
        [Import]
        [Export]
        public string BankName { get; set; }

        /// <summary>
        /// First bank account. The fields ending in 2 hold a second account with the same layout.
        /// </summary>
        [Import]
        [Export]
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// IBAN of the first account.
        /// </summary>
        [Import]
        [Export]
        public string BankIban { get; set; }

        /// <summary>
        /// BIC of the first account.
        /// </summary>
        [Import]
        [Export]
        public string BankBic { get; set; }

        /// <summary>
        /// Holder of the first account.
        /// </summary>
        [Import]
        [Export]
        public string BankAccountHolder { get; set; }

        /// <summary>
        /// Address line of the first account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankStreet { get; set; }

        /// <summary>
        /// Postal code of the first account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankZipcode { get; set; }

        /// <summary>
        /// City of the first account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankCity { get; set; }

        /// <summary>
        /// PayPal entry of the first account.
        /// </summary>
        [Import]
        [Export]
        public string BankPayPal { get; set; }

        /// <summary>
        /// SEPA mandate reference for the first account.
        /// </summary>
        [Import]
        [Export]
        public string BankSEPAMandateNumber { get; set; }

        /// <summary>
        /// Date the SEPA mandate was granted; null when none exists.
        /// </summary>
        [Import]
        [Export]
        public DateTime? BankSEPAMandateDate { get; set; }

        /// <summary>
        /// Second account; fields mirror the first account's fields.
        /// </summary>
        [Import]
        [Export]
        public string BankCode2 { get; set; }

        /// <summary>
        /// Bank name of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankName2 { get; set; }

        /// <summary>
        /// Account number of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankAccountNumber2 { get; set; }

        /// <summary>
        /// IBAN of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankIban2 { get; set; }

        /// <summary>
        /// BIC of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankBic2 { get; set; }

        /// <summary>
        /// Holder of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankAccountHolder2 { get; set; }

        /// <summary>
        /// Address line of the second account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankStreet2 { get; set; }

        /// <summary>
        /// Postal code of the second account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankZipcode2 { get; set; }

        /// <summary>
        /// City of the second account's bank.
        /// </summary>
        [Import]
        [Export]
        public string BankCity2 { get; set; }

        /// <summary>
        /// PayPal entry of the second account.
        /// </summary>
        [Import]
        [Export]
        public string BankPayPal2 { get; set; }

        /// <summary>
        /// email adress of the right parter
        /// </summary>
        [Import]
        [Export]
        public string Email { get; set; }

        /// <summary>
        /// phone number of the right parter
        /// </summary>
        [Import]
        [Export]
        public string Tel { get; set; }

        /// <summary>
        /// An invoice e-mail address saved only for the process
        /// </summary>
        [Import]
        [Export]
        public string InvoiceEmail { get; set; }

        /// <summary>
        /// Vattin number of the right parter on the current process
        /// </summary>
        [Import]
        [Export]
        public string Vat { get; set; }

        /// <summary>
        /// special address of the right parter on the current process
        /// </summary>
        [Import]
        [Export]
        public string AddressAddition3 { get; set; }

        /// <summary>
        /// Date since when the right parter is a customer
        /// </summary>
        [Import]
        [Export]
        public DateTime? CustomerSince { get; set; }

        /// <summary>
        /// Defines whether the right parter permits the use of his data for advertising purposes or not
        /// </summary>
        [Import]
        [Export]
        public bool AdvertisingAllowed { get; set; }

        /// <summary>
        /// Starts as an empty list, so readers need no null check unless null is assigned.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<string> WarehouseHashcodes { get; set; } = new List<string>();
    }
}
