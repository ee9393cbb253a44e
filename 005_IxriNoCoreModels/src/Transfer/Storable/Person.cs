/*
 * Holds one person record as a flat set of properties; the class and most of its properties carry
 * StorableClass and StorableProperty attributes that name the person table and its columns. Every
 * stored property backed by a private field here passes the new value, together with a reference
 * to that field, to the base class's SetPropertyField instead of assigning the field itself.
 * Created, Changed and IsDeleted are re-declared only to tag the inherited values with column
 * names that match the class-level flags. Three lists link the person to address, default-address
 * and contact relation objects, and the constructor gives each new instance its own Hashcode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
	/// <summary>
	/// The attribute names the table and the three columns for the deleted flag and the created and
	/// changed dates. The Created, Changed and IsDeleted members further down repeat the same names
	/// in their ColumnOverrideName, so renaming a column means editing both places to keep them
	/// matching.
	/// </summary>
	[StorableClass(TableName="person", DeletedFlag="Deleted", CreatedDateFlag="DateCreated", ChangedDateFlag="DateChanged")]
	[JsonSchemaFlatten]
    public class Person: TransferStorableBase
    {
	    /// <summary>
	    /// Backing field. Like the other private fields below, it is only read by its getter and
	    /// written through SetPropertyField in its setter, so code inside the class that assigns it
	    /// directly skips whatever that base method does with the change.
	    /// </summary>
	    private string _firstname;

	    [StorableProperty]
	    public  string Firstname
	    {
		    get
			{
				return _firstname;
			}
		    set
			{
				// Passing the field by ref lets the base method write the stored value itself
				// rather than the setter doing it. The same call shape is repeated for each stored
				// property that follows.
				SetPropertyField(ref _firstname, value);
			}
	    }


	    private string _lastname;

	    [StorableProperty]
	    public string Lastname
	    {
		    get
			{
				return _lastname;
			}
		    set
			{
				SetPropertyField(ref _lastname, value);
			}
	    }


	    private string _customerNumber;

	    [StorableProperty]
	    public string CustomerNumber
	    {
		    get
			{
				return _customerNumber;
			}

		    set
			{
				SetPropertyField(ref _customerNumber, value);
			}
	    }


	    /// <summary>
	    /// Stored as a plain int rather than an enum, so this class accepts any integer and checks
	    /// no range; the same holds for PersonVariation below.
	    /// </summary>
	    private int _personType;

	    [StorableProperty]
	    public int PersonType
	    {
		    get
			{
				return _personType;
			}
		    set
			{
				SetPropertyField(ref _personType, value);
			}
	    }


	    private int _personVariation;

	    [StorableProperty]
	    public int PersonVariation
	    {
		    get
			{
				return _personVariation;
			}

		    set
			{
				SetPropertyField(ref _personVariation, value);
			}
	    }






	    private string _personGroupName;

	    /// <summary>
	    /// Unlike its neighbours, this property has no StorableProperty attribute and its setter
	    /// writes the field directly without SetPropertyField. It is therefore a value carried on
	    /// the object only, not one of the columns declared for the person table here.
	    /// </summary>
	    public string PersonGroupName
	    {
		    get
			{
				return _personGroupName;
			}
		    set
			{
				_personGroupName = value;
			}
	    }


	    private string _company;

	    [StorableProperty]
	    public string Company
	    {
		    get
			{
				return _company;
			}
		    set
			{
				SetPropertyField(ref _company, value);
			}
	    }


	    private string _zipcode;

	    [StorableProperty]
	    public string Zipcode
	    {
		    get
			{
				return _zipcode;
			}

		    set
			{
				SetPropertyField(ref _zipcode, value);
			}
	    }


	    private string _city;

	    [StorableProperty]
	    public string City
	    {
		    get
			{
				return _city;
			}
		    set
			{
				SetPropertyField(ref _city, value);
			}
	    }

	    
	    private string _street;

	    [StorableProperty]
	    public string Street
	    {
		    get
			{
				return _street;
			}
		    set
			{
				SetPropertyField(ref _street, value);
			}
	    }


	    private string _country;

	    [StorableProperty]
	    public string Country
	    {
		    get
			{
				return _country;
			}
		    set
			{
				SetPropertyField(ref _country, value);
			}
	    }


	    /// <summary>
	    /// Nullable, so a missing archive date is held as null rather than as a default DateTime.
	    /// </summary>
	    private DateTime? _dateArchived;

	    [StorableProperty]
	    public DateTime? DateArchived
	    {
		    get
			{
				return _dateArchived;
			}
		    set
			{
				SetPropertyField(ref _dateArchived, value);
			}
	    }


	    private string _accountNumber;

	    [StorableProperty]
	    public string AccountNumber
	    {
		    get
			{
				return _accountNumber;
			}
		    set
			{
				SetPropertyField(ref _accountNumber, value);
			}
	    }


	    /// <summary>
	    /// The Bank group starting here appears twice. The second copy has a 2 suffix on each name,
	    /// from BankCode2 through BankPayPal2. BankSEPAMandateNumber and BankSEPAMandateDate exist
	    /// only in this first group and have no 2-suffixed counterpart. AccountNumber above is
	    /// separate from both groups.
	    /// </summary>
	    private string _bankCode;

	    [StorableProperty]
	    public string BankCode
	    {
		    get
			{
				return _bankCode;
			}
		    set
			{
				SetPropertyField(ref _bankCode, value);
			}
	    }


	    private string _bankName;

	    [StorableProperty]
	    public string BankName
	    {
		    get
			{
				return _bankName;
			}
		    set
			{
		        SetPropertyField(ref _bankName, value);
			}
	    }


	    private string _bankAccountNumber;

	    [StorableProperty]
	    public string BankAccountNumber
	    {
		    get
			{
				return _bankAccountNumber;
			}
		    set
			{
				SetPropertyField(ref _bankAccountNumber, value);
			}
	    }


	    private string _bankIban;

	    [StorableProperty]
	    public string BankIban
	    {
		    get
			{
				return _bankIban;
			}
		    set
			{
				SetPropertyField(ref _bankIban, value);
			}
	    }


	    private string _bankBic;

	    [StorableProperty]
	    public string BankBic
	    {
		    get
			{
				return _bankBic;
			}
		    set
			{
				SetPropertyField(ref _bankBic, value);
			}
	    }


	    private string _bankAccountHolder;

	    [StorableProperty]
	    public string BankAccountHolder
	    {
		    get
			{
				return _bankAccountHolder;
			}
		    set
			{
				SetPropertyField(ref _bankAccountHolder, value);
			}
	    }


	    private string _bankStreet;

	    [StorableProperty]
	    public string BankStreet
	    {
		    get
			{
				return _bankStreet;
			}
		    set
			{
				SetPropertyField(ref _bankStreet, value);
			}
	    }


	    private string _bankZipcode;

	    [StorableProperty]
	    public string BankZipcode
	    {
		    get
			{
				return _bankZipcode;
			}
		    set
			{
				SetPropertyField(ref _bankZipcode, value);
			}
	    }


	    private string _bankCity;

	    [StorableProperty]
	    public string BankCity
	    {
		    get
			{
				return _bankCity;
			}
		    set
			{
				SetPropertyField(ref _bankCity, value);
			}
	    }


	    private string _bankPayPal;

	    [StorableProperty]
	    public string BankPayPal
	    {
		    get
			{
				return _bankPayPal;
			}
		    set
			{
				SetPropertyField(ref _bankPayPal, value);
			}
	    }


	    private string _bankSepaMandateNumber;

	    [StorableProperty]
	    public string BankSEPAMandateNumber
	    {
		    get
			{
				return _bankSepaMandateNumber;
			}
		    set
			{
				SetPropertyField(ref _bankSepaMandateNumber, value);
			}
	    }


	    private DateTime? _bankSepaMandateDate;

	    [StorableProperty]
	    public DateTime? BankSEPAMandateDate
	    {
		    get
			{
				return _bankSepaMandateDate;
			}
		    set
			{
				SetPropertyField(ref _bankSepaMandateDate, value);
			}
	    }


	    private string _bankCode2;

	    [StorableProperty]
	    public string BankCode2
	    {
		    get
			{
				return _bankCode2;
			}
		    set
			{
				SetPropertyField(ref _bankCode2, value);
			}
	    }


	    private string _bankName2;

	    [StorableProperty]
	    public string BankName2
	    {
		    get
			{
				return _bankName2;
			}
		    set
			{
				SetPropertyField(ref _bankName2, value);
			}
	    }


	    private string _bankAccountNumber2;

	    [StorableProperty]
	    public string BankAccountNumber2
	    {
		    get
			{
				return _bankAccountNumber2;
			}
		    set
			{
				SetPropertyField(ref _bankAccountNumber2, value);
			}
	    }


	    private string _bankIban2;

	    [StorableProperty]
	    public string BankIban2
	    {
		    get
			{
				return _bankIban2;
			}
		    set
			{
				SetPropertyField(ref _bankIban2, value);
			}
	    }


	    private string _bankBic2;

	    [StorableProperty]
	    public string BankBic2
	    {
		    get
			{
				return _bankBic2;
			}
		    set
			{
				SetPropertyField(ref _bankBic2, value);
			}
	    }


	    private string _bankAccountHolder2;

	    [StorableProperty]
	    public string BankAccountHolder2
	    {
		    get
			{
				return _bankAccountHolder2;
			}
		    set
			{
				SetPropertyField(ref _bankAccountHolder2, value);
			}
	    }


	    private string _bankStreet2;

	    [StorableProperty]
	    public string BankStreet2
	    {
		    get
			{
				return _bankStreet2;
			}
		    set
			{
				SetPropertyField(ref _bankStreet2, value);
			}
	    }


	    private string _bankZipcode2;

	    [StorableProperty]
	    public string BankZipcode2
	    {
		    get
			{
				return _bankZipcode2;
			}
		    set
			{
				SetPropertyField(ref _bankZipcode2, value);
			}
	    }


	    private string _bankCity2;

	    [StorableProperty]
	    public string BankCity2
	    {
		    get
			{
				return _bankCity2;
			}
		    set
			{
				SetPropertyField(ref _bankCity2, value);
			}
	    }


	    private string _bankPayPal2;

	    [StorableProperty]
	    public string BankPayPal2
	    {
		    get
			{
				return _bankPayPal2;
			}
		    set
			{
				SetPropertyField(ref _bankPayPal2, value);
			}
	    }


	    private string _email;

	    [StorableProperty]
	    public string Email
	    {
		    get
			{
				return _email;
			}
		    set
			{
				SetPropertyField(ref _email, value);
			}
	    }


	    private string _tel;

	    [StorableProperty]
	    public string Tel
	    {
		    get
			{
				return _tel;
			}
		    set
			{
				SetPropertyField(ref _tel, value);
			}
	    }


	    private string _tel2;

	    [StorableProperty]
	    public string Tel2
	    {
		    get
			{
				return _tel2;
			}
		    set
			{
				SetPropertyField(ref _tel2, value);
			}
	    }


	    private string _invoiceEmail;

	    [StorableProperty]
	    public string InvoiceEmail
	    {
		    get
			{
				return _invoiceEmail;
			}
		    set
			{
				SetPropertyField(ref _invoiceEmail, value);
			}
	    }


	    private string _vat;

	    [StorableProperty]
	    public string Vat
	    {
		    get
			{
				return _vat;
			}
		    set
			{
				SetPropertyField(ref _vat, value);
			}
	    }


	    private string _addressAddition3;

	    [StorableProperty]
	    public string AddressAddition3
	    {
		    get
			{
				return _addressAddition3;
			}
		    set
			{
				SetPropertyField(ref _addressAddition3, value);
			}
	    }


	    private DateTime? _customerSince;

	    [StorableProperty]
	    public DateTime? CustomerSince
	    {
		    get
			{
				return _customerSince;
			}
		    set
			{
				SetPropertyField(ref _customerSince, value);
			}
	    }


	    /// <summary>
	    /// The bool fields default to false, so on a new Person AdvertisingAllowed,
	    /// NewsletterAdvertisingAllowed and OnlyPrintedInvoice are all false until they are set.
	    /// </summary>
	    private bool _advertisingAllowed;

	    [StorableProperty]
	    public bool AdvertisingAllowed
	    {
		    get
			{
				return _advertisingAllowed;
			}
		    set
			{
				SetPropertyField(ref _advertisingAllowed, value);
			}
	    }


	    private bool _newsletterAdvertisingAllowed;

	    [StorableProperty]
	    public bool NewsletterAdvertisingAllowed
	    {
		    get
			{
				return _newsletterAdvertisingAllowed;
			}
		    set
			{
				SetPropertyField(ref _newsletterAdvertisingAllowed, value);
			}
	    }


	    private DateTime? _NewsletterAdvertisingAllowedOptInSent;

	    /// <summary>
	    /// The column name differs from the property name here, so ColumnOverrideName supplies
	    /// NewsletterOptInSentDate. The next two newsletter dates do the same with their own column
	    /// names.
	    /// </summary>
	    [StorableProperty(ColumnOverrideName = "NewsletterOptInSentDate")]
	    public DateTime? NewsletterAdvertisingAllowedOptInSent
	    {
		    get
			{
				return _NewsletterAdvertisingAllowedOptInSent;
			}
		    set
			{
				SetPropertyField(ref _NewsletterAdvertisingAllowedOptInSent, value);
			}
	    }


	    private DateTime? _NewsletterAdvertisingAllowedOptInConfirmed;

	    [StorableProperty(ColumnOverrideName = "NewsletterOptInConfirmedDate")]
	    public DateTime? NewsletterAdvertisingAllowedOptInConfirmed
	    {
		    get
			{
				return _NewsletterAdvertisingAllowedOptInConfirmed;
			}
		    set
			{
				SetPropertyField(ref _NewsletterAdvertisingAllowedOptInConfirmed, value);
			}
	    }


	    private DateTime? _NewsletterAdvertisingAllowedOptOut;

	    [StorableProperty(ColumnOverrideName = "NewsletterOptOutDate")]
	    public DateTime? NewsletterAdvertisingAllowedOptOut
	    {
		    get
			{
				return _NewsletterAdvertisingAllowedOptOut;
			}
		    set
			{
				SetPropertyField(ref _NewsletterAdvertisingAllowedOptOut, value);
			}
	    }


	    private bool _onlyPrintedInvoice;

	    [StorableProperty]
	    public bool OnlyPrintedInvoice
	    {
		    get
			{
				return _onlyPrintedInvoice;
			}
		    set
			{
				SetPropertyField(ref _onlyPrintedInvoice, value);
			}
	    }

	    /// <summary>
	    /// Re-declared with new only to put a StorableProperty attribute with the DateCreated
	    /// column name on the inherited value. The getter and setter forward straight to
	    /// base.Created, so both members read and write the same storage. Because new hides rather
	    /// than overrides, code that holds the object as TransferStorableBase reaches the base
	    /// member, not this one, though the value is shared.
	    /// </summary>
	    [StorableProperty(ColumnOverrideName = "DateCreated")]
	    public new DateTime Created
	    {
		    get
			{
				return base.Created;
			}
		    set
			{
				base.Created = value;
			}
	    }

	    [StorableProperty(ColumnOverrideName = "DateChanged")]
	    public new DateTime Changed
	    {
		    get
			{
				return base.Changed;
			}
		    set
			{
				base.Changed = value;
			}
	    }

	    /// <summary>
	    /// Deleted matches the DeletedFlag given on the class attribute; Changed above likewise
	    /// matches ChangedDateFlag.
	    /// </summary>
	    [StorableProperty(ColumnOverrideName = "Deleted")]
	    public new Boolean IsDeleted
	    {
		    get
			{
				return base.IsDeleted;
			}
		    set
			{
				base.IsDeleted = value;
			}
	    }


		
	    

		private Currency _currency;

		/// <summary>
		/// ColumnOverrideName equals the property name, so the column stays Currency even if the
		/// property is renamed.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Currency")]
		public Currency Currency {
			get {
				return _currency;
			}
			set {
				SetPropertyField(ref _currency, value);
			}
		}
		
		
        /// <summary>
        /// The three relation lists start empty rather than null, so callers can add to or
        /// enumerate them on a new Person without a null check, unless a caller assigns null
        /// through the public setter. They carry no StorableProperty attribute, and nothing in this
        /// class fills them.
        /// </summary>
        public List<PersonAddressRelation> PersonAddressRelations { get; set; } = new List<PersonAddressRelation>();
	    public List<PersonDefaultAddress> PersonDefaultAddresses { get; set; } = new List<PersonDefaultAddress>();
        public List<PersonContactRelation> PersonContactRelations { get; set; } = new List<PersonContactRelation>();


        /// <summary>
        /// base() runs the TransferStorableBase constructor first. Hashcode is then set to a new
        /// GUID in the N format, 32 hex digits with no hyphens. Because PersonCrew and PersonUser
        /// inherit this constructor, every constructed instance of those types also starts with its
        /// own fresh value.
        /// </summary>
        public Person() : base()
	    {
			Hashcode = Guid.NewGuid().ToString("N");
	    }
	}
}
