/*
 * Holds one stored record of the person table: name, address, contact, tax, shipping, bank,
 * discount and related-record data for a person or company. The StorableClass attribute names the
 * table and the columns used as the deleted flag and the created and changed dates. Each
 * StorableProperty attribute marks a property for storage, and some also name their column. Every
 * setter here passes its value to SetPropertyField. The setters of Gender, Title, PersonGroup,
 * Tax, Shipping and ShippingReturn then copy the assigned object's Hashcode into a paired string
 * property, so the stored key follows the object. Two read-only Column properties build display
 * values from stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Storable {
    [StorableClass (TableName = "person", DeletedFlag = "Deleted", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged")]
        public partial class Person : StorableBase, IPopupStorable, IExportable, IImportable, IComparable, IxriNo.DataWarehouse.Interfaces.IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener {

        /// <summary>
        /// PersonType and PersonVariation give their column name through ColumnOverrideName, as
        /// several other typed properties below do. Plain string properties pass an empty
        /// StorableProperty attribute and take the attribute's default mapping.
        /// </summary>
        private PersonType _personType;
        [StorableProperty (ColumnOverrideName = "PersonType")]
        public PersonType PersonType
        { get => _personType;
            // Like every setter in this class, this hands the value to SetPropertyField instead of
            // writing the field directly, so all properties share one assignment path. A direct
            // write to the backing field would bypass whatever that helper does on change.
            set => SetPropertyField(ref _personType, value);
        }

        private PersonVariation _personVariation;
        [StorableProperty (ColumnOverrideName = "PersonVariation")]
        public PersonVariation PersonVariation
        { get => _personVariation;
            set => SetPropertyField(ref _personVariation, value);
        }

        private string _company;
        [StorableProperty ()]
        public string Company
        { get => _company;
            set => SetPropertyField(ref _company, value);
        }

        private string _name2;
        [StorableProperty ()]
        public string Name2
        { get => _name2;
            set => SetPropertyField(ref _name2, value);
        }

        /// <summary>
        /// The address parts are separate nullable strings; nothing here trims, validates or joins
        /// them, so empty and null values are both kept exactly as assigned.
        /// </summary>
        private string _street;
        [StorableProperty ()]
        public string Street
        { get => _street;
            set => SetPropertyField(ref _street, value);
        }

        private string _zipcode;
        [StorableProperty ()]
        public string Zipcode
        { get => _zipcode;
            set => SetPropertyField(ref _zipcode, value);
        }

        private string _city;
        [StorableProperty ()]
        public string City
        { get => _city;
            set => SetPropertyField(ref _city, value);
        }

        private Country _country;
        [StorableProperty (ColumnOverrideName = "Country")]
        public Country Country
        { get => _country;
            set => SetPropertyField(ref _country, value);
        }

        private string _addressAddition;
        [StorableProperty ()]
        public string AddressAddition
        { get => _addressAddition;
            set => SetPropertyField(ref _addressAddition, value);
        }

        private string _addressAddition2;
        [StorableProperty ()]
        public string AddressAddition2
        { get => _addressAddition2;
            set => SetPropertyField(ref _addressAddition2, value);
        }

        private string _addressAddition3;
        [StorableProperty ()]
        public string AddressAddition3
        { get => _addressAddition3;
            set => SetPropertyField(ref _addressAddition3, value);
        }
        /// <summary>
        /// Holds the Salutation key that the Gender setter writes. Assigning this property directly
        /// only changes the string and never updates Gender, so code that sets it alone leaves the
        /// two out of step. It uses the same column override, Gender, as the Gender property.
        /// </summary>
        private string _genderHashcode;
        [StorableProperty (ColumnOverrideName = "Gender")]
        public string GenderHashcode
        { get => _genderHashcode;
            set => SetPropertyField(ref _genderHashcode, value);
        }
        private Salutation _gender;
        [StorableProperty (ColumnOverrideName = "Gender")]
        public Salutation Gender { get => _gender;
            // Stores the Salutation first, then derives GenderHashcode from it. Unlike the Title,
            // PersonGroup, Tax and Shipping setters, there is no IsNullOrEmpty test here: a
            // Salutation with an empty Hashcode copies that empty value, while a null Salutation
            // clears the hashcode to null.
            set {
                SetPropertyField(ref _gender, value);
                // Reads the backing field after SetPropertyField has run, so the hashcode follows
                // the value the field now holds rather than the raw argument.
                if (_gender != null) {
                    GenderHashcode = _gender.Hashcode;
                } else {
                    GenderHashcode = null;
                }
            }
        }

        private PersonSex _sex;
        [StorableProperty (ColumnOverrideName = "Sex")]
        public PersonSex Sex
        { get => _sex;
            set => SetPropertyField(ref _sex, value);
        }
        /// <summary>
        /// Written by the Title setter; setting TitleHashcode directly does not load or change
        /// Title.
        /// </summary>
        private string _titleHashcode;
        [StorableProperty ()]
        public string TitleHashcode
        { get => _titleHashcode;
            set => SetPropertyField(ref _titleHashcode, value);
        }
        private Title _title;
        [StorableProperty ()]
        public Title Title { get => _title;
            // A non-null Title with a non-empty Hashcode copies that Hashcode into TitleHashcode.
            // A null Title and a Title whose Hashcode is empty both store null, so this setter
            // never leaves an empty string in TitleHashcode.
            set {
                SetPropertyField(ref _title, value);
                if (_title != null && !string.IsNullOrEmpty(_title.Hashcode)) {
                    TitleHashcode = _title.Hashcode;
                } else {
                    TitleHashcode = null;
                }
            }
        }

        private string _firstname;
        [StorableProperty ()]
        public string Firstname
        { get => _firstname;
            set => SetPropertyField(ref _firstname, value);
        }

        private string _lastname;
        [StorableProperty ()]
        public string Lastname
        { get => _lastname;
            set => SetPropertyField(ref _lastname, value);
        }
        /// <summary>
        /// Joins title name, first name and last name with single spaces and skips null or empty
        /// parts, so no double spaces appear. Example: no Title, Firstname "Anna", Lastname "Berg"
        /// gives "Anna Berg". If all three are empty, the result is an empty string. The list is
        /// rebuilt on every read.
        /// </summary>
        public string TitleFirstnameLastnameColumn => string.Join(" ", new List<string> { Title?.Name, Firstname, Lastname }.Where(s => !string.IsNullOrEmpty(s)));

        private string _tel;
        [StorableProperty ()]
        public string Tel
        { get => _tel;
            set => SetPropertyField(ref _tel, value);
        }

        private string _tel2;
        [StorableProperty ()]
        public string Tel2
        { get => _tel2;
            set => SetPropertyField(ref _tel2, value);
        }

        private string _mobile;
        [StorableProperty ()]
        public string Mobile
        { get => _mobile;
            set => SetPropertyField(ref _mobile, value);
        }

        /// <summary>
        /// A stored bool that defaults to false; it sits beside the phone numbers but is not
        /// checked by any setter here.
        /// </summary>
        private bool _phoneIsBlocked;
        [StorableProperty ()]
        public bool PhoneIsBlocked
        { get => _phoneIsBlocked;
            set => SetPropertyField(ref _phoneIsBlocked, value);
        }

        private string _position;
        [StorableProperty ()]
        public string Position
        { get => _position;
            set => SetPropertyField(ref _position, value);
        }

        /// <summary>
        /// One of the typed properties with a ColumnOverrideName. Its value is a
        /// TranslationCollection reference held as assigned.
        /// </summary>
        private TranslationCollection _defaultUILanguage;
        [StorableProperty (ColumnOverrideName = "DefaultUILanguage")]
        public TranslationCollection DefaultUILanguage
        { get => _defaultUILanguage;
            set => SetPropertyField(ref _defaultUILanguage, value);
        }

        private string _fax;
        [StorableProperty ()]
        public string Fax
        { get => _fax;
            set => SetPropertyField(ref _fax, value);
        }

        /// <summary>
        /// Email is a separate column from the invoice e-mail field further down; nothing here
        /// copies one into the other.
        /// </summary>
        private string _email;
        [StorableProperty ()]
        public string Email
        { get => _email;
            set => SetPropertyField(ref _email, value);
        }

        private string _webAddress;
        [StorableProperty ()]
        public string WebAddress
        { get => _webAddress;
            set => SetPropertyField(ref _webAddress, value);
        }

        private string _customerNumber;
        [StorableProperty ()]
        public string CustomerNumber
        { get => _customerNumber;
            set => SetPropertyField(ref _customerNumber, value);
        }

        private string _accountNumber;
        [StorableProperty ()]
        public string AccountNumber
        { get => _accountNumber;
            set => SetPropertyField(ref _accountNumber, value);
        }

        private bool _isMasterAccount;
        [StorableProperty ()]
        public bool IsMasterAccount
        { get => _isMasterAccount;
            set => SetPropertyField(ref _isMasterAccount, value);
        }

        private string _leitwegId;
        [StorableProperty ()]
        public string LeitwegId
        { get => _leitwegId;
            set => SetPropertyField(ref _leitwegId, value);
        }
        /// <summary>
        /// The load time is nullable, so a record with no recorded load keeps null rather than
        /// DateTime.MinValue.
        /// </summary>
        private LoadingType _loadingType;

        private DateTime? _loadingDateTime;

        /// <summary>
        /// Written by the PersonGroup setter. Assigning this string directly leaves PersonGroup
        /// unchanged.
        /// </summary>
        private string _personGroupHashcode;
        [StorableProperty ()]
        public string PersonGroupHashcode
        { get => _personGroupHashcode;
            set => SetPropertyField(ref _personGroupHashcode, value);
        }
        private PersonGroup _personGroup;
        [StorableProperty ()]
        public PersonGroup PersonGroup { get => _personGroup;
            // Same rule as Title: the group's Hashcode is copied only when the group is non-null
            // and the Hashcode is non-empty; otherwise PersonGroupHashcode becomes null.
            set {
                SetPropertyField(ref _personGroup, value);
                if (_personGroup != null && !string.IsNullOrEmpty(_personGroup.Hashcode)) {
                    PersonGroupHashcode = _personGroup.Hashcode;
                } else {
                    PersonGroupHashcode = null;
                }
            }
        }

        private DataWarehouseCustClass _dataWarehouseCustClass;
        [StorableProperty (ColumnOverrideName = "DataWarehouseCustClass")]
        public DataWarehouseCustClass DataWarehouseCustClass
        { get => _dataWarehouseCustClass;
            set => SetPropertyField(ref _dataWarehouseCustClass, value);
        }

        private string _addition;
        [StorableProperty ()]
        public string Addition
        { get => _addition;
            set => SetPropertyField(ref _addition, value);
        }

        private string _addition2;
        [StorableProperty ()]
        public string Addition2
        { get => _addition2;
            set => SetPropertyField(ref _addition2, value);
        }

        private string _addition3;
        [StorableProperty ()]
        public string Addition3
        { get => _addition3;
            set => SetPropertyField(ref _addition3, value);
        }
        private string _doaRule;
        private string _cancellationRule;
        private string _warrantyRule;
        /// <summary>
        /// CustomerSince is nullable, so an unknown start date is stored as null and not as a
        /// default date.
        /// </summary>
        private DateTime? _customerSince;
        [StorableProperty ()]
        public DateTime? CustomerSince
        { get => _customerSince;
            set => SetPropertyField(ref _customerSince, value);
        }

        /// <summary>
        /// Birthday goes through SetPropertyField like the others but carries no StorableProperty
        /// attribute, so the attribute-driven mapping does not mark it for storage.
        /// </summary>
        private DateTime? _birthday;
        public DateTime? Birthday
        { get => _birthday;
            set => SetPropertyField(ref _birthday, value);
        }

        private string _VAT;
        [StorableProperty ()]
        public string VAT
        { get => _VAT;
            set => SetPropertyField(ref _VAT, value);
        }

        /// <summary>
        /// The raw check date may hold DateTime.MinValue as well as null;
        /// LastPositiveVatCheckColumn below hides that value for display.
        /// </summary>
        private DateTime? _lastPositiveVatCheck;
        [StorableProperty ()]
        public DateTime? LastPositiveVatCheck { get => _lastPositiveVatCheck;
            set => SetPropertyField(ref _lastPositiveVatCheck, value);
        }
        /// <summary>
        /// Turns the raw check date into a display value in which DateTime.MinValue counts as no
        /// check. Null in gives null; DateTime.MinValue in gives null; any other date comes back
        /// unchanged.
        /// </summary>
        public DateTime? LastPositiveVatCheckColumn {
            get {
                DateTime? lastPositiveVatCheckColumn = LastPositiveVatCheck;
                // The comparison is lifted over Nullable: when the value is null it compares false
                // to DateTime.MinValue, so null falls through to the next return, which yields
                // null anyway.
                if (lastPositiveVatCheckColumn == DateTime.MinValue) return null;
                // Reads the property again instead of returning the local, which gives the same
                // value unless another thread changes it between the two reads.
                return LastPositiveVatCheck;
            }
        }
        /// <summary>
        /// These timestamps are nullable, so each one stays null until its event is recorded.
        /// </summary>
        private DateTime? _LastSolvencyCheck;
        private DateTime? _LastBalanceUpdate;
        private DateTime? _DateHistoryApproved;
        private DateTime? _DateHistoryRevoked;
        private bool _historyEnabled;
        private DateTime? _AutomationPausedUntil;
        private bool _advertisingAllowed;
        [StorableProperty ()]
        public bool AdvertisingAllowed
        { get => _advertisingAllowed;
            set => SetPropertyField(ref _advertisingAllowed, value);
        }

        private bool _newsletterAdvertisingAllowed;
        [StorableProperty ()]
        public bool NewsletterAdvertisingAllowed
        { get => _newsletterAdvertisingAllowed;
            set => SetPropertyField(ref _newsletterAdvertisingAllowed, value);
        }

        /// <summary>
        /// The three newsletter dates map to shorter column names than their property names:
        /// NewsletterOptInSentDate, NewsletterOptInConfirmedDate and NewsletterOptOutDate. Queries
        /// against the table must use those names.
        /// </summary>
        private DateTime? _NewsletterAdvertisingAllowedOptInSent;
        [StorableProperty (ColumnOverrideName = "NewsletterOptInSentDate")]
        public DateTime? NewsletterAdvertisingAllowedOptInSent
        { get => _NewsletterAdvertisingAllowedOptInSent;
            set => SetPropertyField(ref _NewsletterAdvertisingAllowedOptInSent, value);
        }

        private DateTime? _NewsletterAdvertisingAllowedOptInConfirmed;
        [StorableProperty (ColumnOverrideName = "NewsletterOptInConfirmedDate")]
        public DateTime? NewsletterAdvertisingAllowedOptInConfirmed
        { get => _NewsletterAdvertisingAllowedOptInConfirmed;
            set => SetPropertyField(ref _NewsletterAdvertisingAllowedOptInConfirmed, value);
        }

        private DateTime? _NewsletterAdvertisingAllowedOptOut;
        [StorableProperty (ColumnOverrideName = "NewsletterOptOutDate")]
        public DateTime? NewsletterAdvertisingAllowedOptOut
        { get => _NewsletterAdvertisingAllowedOptOut;
            set => SetPropertyField(ref _NewsletterAdvertisingAllowedOptOut, value);
        }

        private bool _block;
        [StorableProperty ()]
        public bool Block
        { get => _block;
            set => SetPropertyField(ref _block, value);
        }

        /// <summary>
        /// Currency, PriceGroup and the other typed references hold the assigned object as is; none
        /// of them gets a paired hashcode the way Tax does.
        /// </summary>
        private Currency _currency;
        [StorableProperty (ColumnOverrideName = "Currency")]
        public Currency Currency
        { get => _currency;
            set => SetPropertyField(ref _currency, value);
        }

        private string _identityCardNumber;
        [StorableProperty ()]
        public string IdentityCardNumber
        { get => _identityCardNumber;
            set => SetPropertyField(ref _identityCardNumber, value);
        }

        private string _registerNumber;
        [StorableProperty ()]
        public string RegisterNumber
        { get => _registerNumber;
            set => SetPropertyField(ref _registerNumber, value);
        }

        private string _localCourt;
        [StorableProperty ()]
        public string LocalCourt
        { get => _localCourt;
            set => SetPropertyField(ref _localCourt, value);
        }

        private string _taxNumber;
        [StorableProperty ()]
        public string TaxNumber
        { get => _taxNumber;
            set => SetPropertyField(ref _taxNumber, value);
        }

        /// <summary>
        /// VAT, TaxNumber and VATIDNumber are independent columns, and no setter keeps them
        /// consistent with each other.
        /// </summary>
        private string _vATIDNumber;
        [StorableProperty ()]
        public string VATIDNumber
        { get => _vATIDNumber;
            set => SetPropertyField(ref _vATIDNumber, value);
        }

        private bool _isPersonallyLiablePartner;
        [StorableProperty ()]
        public bool IsPersonallyLiablePartner
        { get => _isPersonallyLiablePartner;
            set => SetPropertyField(ref _isPersonallyLiablePartner, value);
        }

        private PriceGroup _priceGroup;
        [StorableProperty (ColumnOverrideName = "PriceGroup")]
        public PriceGroup PriceGroup
        { get => _priceGroup;
            set => SetPropertyField(ref _priceGroup, value);
        }

        /// <summary>
        /// Written by the Tax setter; a direct assignment changes only the string and leaves Tax
        /// untouched.
        /// </summary>
        private string _taxHashcode;
        [StorableProperty ()]
        public string TaxHashcode
        { get => _taxHashcode;
            set => SetPropertyField(ref _taxHashcode, value);
        }
        private Tax _tax;
        [StorableProperty ()]
        public Tax Tax { get => _tax;
            // A non-null Tax with a non-empty Hashcode sets TaxHashcode to it; a null Tax or an
            // empty Hashcode clears TaxHashcode to null.
            set {
                SetPropertyField(ref _tax, value);
                if (_tax != null && !string.IsNullOrEmpty(_tax.Hashcode)) {
                    TaxHashcode = _tax.Hashcode;
                } else {
                    TaxHashcode = null;
                }
            }
        }

        private string _shippingHashcode;
        [StorableProperty ()]
        public string ShippingHashcode
        { get => _shippingHashcode;
            set => SetPropertyField(ref _shippingHashcode, value);
        }
        private Shipping _shipping;
        [StorableProperty ()]
        public Shipping Shipping { get => _shipping;
            // Shipping and ShippingReturn share the Shipping type but keep separate hashcode
            // properties, so assigning one never changes the other's key. Both use the
            // null-or-empty rule described for Tax.
            set {
                SetPropertyField(ref _shipping, value);
                if (_shipping != null && !string.IsNullOrEmpty(_shipping.Hashcode)) {
                    ShippingHashcode = _shipping.Hashcode;
                } else {
                    ShippingHashcode = null;
                }
            }
        }

        private string _shippingReturnHashcode;
        [StorableProperty ()]
        public string ShippingReturnHashcode
        { get => _shippingReturnHashcode;
            set => SetPropertyField(ref _shippingReturnHashcode, value);
        }
        private Shipping _shippingReturn;
        [StorableProperty ()]
        public Shipping ShippingReturn { get => _shippingReturn;
            set {
                SetPropertyField(ref _shippingReturn, value);
                if (_shippingReturn != null && !string.IsNullOrEmpty(_shippingReturn.Hashcode)) {
                    ShippingReturnHashcode = _shippingReturn.Hashcode;
                } else {
                    ShippingReturnHashcode = null;
                }
            }
        }

        /// <summary>
        /// Unlike TaxHashcode, no object setter in this class body writes this key, so it has to be
        /// assigned on its own.
        /// </summary>
        private string _paymentHashcode;
        [StorableProperty ()]
        public string PaymentHashcode
        { get => _paymentHashcode;
            set => SetPropertyField(ref _paymentHashcode, value);
        }
        private Payment _payment;

        /// <summary>
        /// The payment date is kept as a SpecialDateRelativeDayOfMonth value rather than as a
        /// DateTime.
        /// </summary>
        private SpecialDateRelativeDayOfMonth _valuta;

        private string _termsHashcode;
        private Terms _terms;

        /// <summary>
        /// From here on, the installation, manufacturing, selling, charter, purchase and service
        /// areas each keep their own price group, tax, shipping, payment, valuta and terms. Each
        /// object sits beside a string hashcode field named after it.
        /// </summary>
        private PriceGroup _installationPriceGroup;

        private string _installationTaxHashcode;
        private Tax _installationTax;

        private string _installationShippingHashcode;
        private Shipping _installationShipping;

        private string _installationShippingReturnHashcode;
        private Shipping _installationShippingReturn;

        private string _installationPaymentHashcode;
        private Payment _installationPayment;

        private SpecialDateRelativeDayOfMonth _installationValuta;

        private string _installationTermsHashcode;
        private Terms _installationTerms;

        private PriceGroup _manufacturingPriceGroup;

        private string _manufacturingTaxHashcode;
        private Tax _manufacturingTax;

        private string _manufacturingShippingHashcode;
        private Shipping _manufacturingShipping;

        private string _manufacturingShippingReturnHashcode;
        private Shipping _manufacturingShippingReturn;

        private string _manufacturingPaymentHashcode;
        private Payment _manufacturingPayment;

        private SpecialDateRelativeDayOfMonth _manufacturingValuta;

        private string _manufacturingTermsHashcode;
        private Terms _manufacturingTerms;

        /// <summary>
        /// The selling set has no shipping-return pair, and the purchase set below has none either.
        /// Code that loops over areas cannot assume every area has a return shipping.
        /// </summary>
        private PriceGroup _sellingPriceGroup;

        private string _sellingTaxHashcode;
        private Tax _sellingTax;

        private string _sellingShippingHashcode;
        private Shipping _sellingShipping;

        private string _sellingPaymentHashcode;
        private Payment _sellingPayment;

        private SpecialDateRelativeDayOfMonth _sellingValuta;

        private string _sellingTermsHashcode;
        private Terms _sellingTerms;

        private PriceGroup _charterPriceGroup;

        private string _charterTaxHashcode;
        private Tax _charterTax;

        private string _charterShippingHashcode;
        private Shipping _charterShipping;

        private string _charterShippingReturnHashcode;
        private Shipping _charterShippingReturn;

        private string _charterPaymentHashcode;
        private Payment _charterPayment;

        private SpecialDateRelativeDayOfMonth _charterValuta;

        private string _charterTermsHashcode;
        private Terms _charterTerms;

        private PriceGroup _purchasePriceGroup;

        private string _purchaseTaxHashcode;
        private Tax _purchaseTax;

        private string _purchaseShippingHashcode;
        private Shipping _purchaseShipping;

        private string _purchasePaymentHashcode;
        private Payment _purchasePayment;

        private SpecialDateRelativeDayOfMonth _purchaseValuta;

        private string _purchaseTermsHashcode;
        private Terms _purchaseTerms;

        private PriceGroup _servicePriceGroup;

        private string _serviceTaxHashcode;
        private Tax _serviceTax;

        private string _serviceShippingHashcode;
        private Shipping _serviceShipping;

        private string _serviceShippingReturnHashcode;
        private Shipping _serviceShippingReturn;

        private string _servicePaymentHashcode;
        private Payment _servicePayment;

        private SpecialDateRelativeDayOfMonth _serviceValuta;

        private string _serviceTermsHashcode;
        private Terms _serviceTerms;

        /// <summary>
        /// The reminder set keeps only shipping, return shipping, payment and terms pairs. It has
        /// no price group, tax or valuta of its own.
        /// </summary>
        private string _reminderShippingHashcode;
        private Shipping _reminderShipping;

        private string _reminderShippingReturnHashcode;
        private Shipping _reminderShippingReturn;

        private string _reminderPaymentHashcode;
        private Payment _reminderPayment;

        private string _reminderTermsHashcode;
        private Terms _reminderTerms;

        /// <summary>
        /// The credit limit, discount and margin fields are decimals that start at 0. A value that
        /// was never assigned therefore reads as 0, not as missing.
        /// </summary>
        private decimal _creditLimit;

        private decimal _creditLimitProposal;

        private decimal _discountRentalMaterial;

        private decimal _discountSaleMaterial;

        private decimal _discountConsumables;

        private decimal _discountStaff;

        private decimal _discountTransport;

        private decimal _discountService;

        private decimal _targetMargin;

        private decimal _delcredere;

        private decimal _centralRegulationDiscount;

        /// <summary>
        /// The accounting link follows the same pattern: a string hashcode beside the Account
        /// object.
        /// </summary>
        private string _accountingHashcode;
        private Account _accounting;

        /// <summary>
        /// The first bank connection holds the code and account number, IBAN, BIC, holder, postal
        /// address, PayPal, SEPA mandate number and date, and two validity flags.
        /// </summary>
        private string _bankCode;

        private string _bankName;

        private string _bankAccountNumber;

        private string _bankIBAN;

        private string _bankBIC;

        private string _bankAccountHolder;

        private string _bankStreet;

        private string _bankZipcode;

        private string _bankCity;

        private string _bankPayPal;

        private string _bankSEPAMandateNumber;

        private DateTime? _bankSEPAMandateDate;

        /// <summary>
        /// Both validity flags are bool fields separate from the values they describe. Nothing in
        /// this class body resets them when an IBAN or another bank field changes, so they have to
        /// be updated together with those fields.
        /// </summary>
        private bool _bankIbanValid;

        private bool _bankDataValid;

        /// <summary>
        /// The second bank connection mirrors the first, field for field, under names ending in 2,
        /// and has its own pair of validity flags.
        /// </summary>
        private string _bankCode2;

        private string _bankName2;

        private string _bankAccountNumber2;

        private string _bankIBAN2;

        private string _bankBIC2;

        private string _bankAccountHolder2;

        private string _bankPayPal2;

        private string _bankSEPAMandateNumber2;

        private DateTime? _bankSEPAMandateDate2;

        private string _bankStreet2;

        private string _bankZipcode2;

        private string _bankCity2;

        private bool _bankIban2Valid;

        private bool _bankData2Valid;

        private string _AddressParentHashcode;
        /// <summary>
        /// The only protected field here, so derived types can reach the DatabaseApi database
        /// adapter through it.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;

        /// <summary>
        /// The contact parent and the address parent are both Person references, so a person can
        /// link to other person records. The address parent's hashcode is declared apart from its
        /// object, above the database field.
        /// </summary>
        private string _contactParentHashcode;
        private Person _contactParent;

        private Person _addressParent;

        private string _directoryDocumentPath;

        /// <summary>
        /// The register extract, the tax ID certificate and the identification certificate each
        /// keep a hashcode, the current Document and a separate Document field for a removed one.
        /// </summary>
        private string _registerExtractHashcode;
        private Document _registerExtract;

        private string _taxIDCertificateHashcode;
        private Document _removedRegisterExtract;

        private Document _taxIDCertificate;

        private Document _removedTaxIDCertificate;

        private string _identificationCertificateHashcode;
        private Document _identificationCertificate;

        private Document _removedIdentificationCertificate;

        private string _assignmentHashcode;
        private Assignment _assignment;

        /// <summary>
        /// The preferred contact is held only as an object, with no hashcode field beside it.
        /// </summary>
        private Contact _preferredContact;

        private bool _intrastat;

        private bool _maintenanceContract;

        /// <summary>
        /// The key account managers per area are Person references, each paired with a hashcode.
        /// The indoor-service pair is split: its hashcode comes before the installation pair and
        /// its object comes after manufacturing.
        /// </summary>
        private string _keyAccountManagerRentalHashcode;
        private Person _keyAccountManagerRental;

        private string _keyAccountManagerSellingHashcode;
        private Person _keyAccountManagerSelling;

        private string _keyAccountManagerServiceHashcode;
        private Person _keyAccountManagerService;

        private string _keyAccountManagerIndoorServiceHashcode;

        private string _keyAccountManagerInstallationHashcode;
        private Person _keyAccountManagerInstallation;

        private string _keyAccountManagerManufacturingHashcode;
        private Person _keyAccountManagerManufacturing;

        private Person _keyAccountManagerIndoorService;

        private string _keyAccountManagerFieldServiceHashcode;
        private Person _keyAccountManagerFieldService;

        /// <summary>
        /// The alternative invoice recipient and both kickback partners are further Person
        /// references, each with its own hashcode field.
        /// </summary>
        private string _alternativeInvoiceRecipientHashcode;
        private Person _alternativeInvoiceRecipient;

        private string _kickbackPartnerHashcode;
        private Person _kickbackPartner;

        private string _kickback2PartnerHashcode;
        private Person _kickback2Partner;

        /// <summary>
        /// The invoice e-mail is kept apart from Email, so invoices can be sent to a different
        /// address from the main contact address.
        /// </summary>
        private string _invoiceEmail;

        private bool _onlyPrintedInvoice;

        private string _solvencyIndex;

        private string _insuranceHashcode;
        private Insurance _insurance;

        private bool _transportationSelfInsured;

        private string _rentalScaleHashcode;
        private RentalScale _rentalScale;

        private string _customerNumberForSupplier;

        private DateTime? _CustomerSinceForSupplier;

        private bool _isFiscalUnity;

        /// <summary>
        /// Kickback margins for seven article kinds: undefined, rental, selling, crew, transport,
        /// consumable and stockless. Each one starts at 0.
        /// </summary>
        private decimal _undefinedArticleKickbackMarge;

        private decimal _rentalArticleKickbackMarge;

        private decimal _sellingArticleKickbackMarge;

        private decimal _crewArticleKickbackMarge;

        private decimal _transportArticleKickbackMarge;

        private decimal _consumableArticleKickbackMarge;

        private decimal _stocklessArticleKickbackMarge;

        /// <summary>
        /// One bool per article kind, matching the margin fields above one to one. All of them
        /// default to false.
        /// </summary>
        private bool _undefinedArticleKickbackBaseIsTurnover;

        private bool _rentalArticleKickbackBaseIsTurnover;

        private bool _sellingArticleKickbackBaseIsTurnover;

        private bool _crewArticleKickbackBaseIsTurnover;

        private bool _transportArticleKickbackBaseIsTurnover;

        private bool _consumableArticleKickbackBaseIsTurnover;

        private bool _stocklessArticleKickbackBaseIsTurnover;

        /// <summary>
        /// The default client, legal form and department each pair a hashcode string with the
        /// referenced object.
        /// </summary>
        private string _defaultClientHashcode;
        private Client _defaultClient;
        private string _legalFormHashcode;
        private LegalForm _legalForm;
        private string _departmentHashcode;
        private Department _department;
        /// <summary>
        /// The archived flag and the archive date are separate fields, so nothing here makes them
        /// agree with each other.
        /// </summary>
        private bool _isArchived;

        private DateTime? _dateArchived;
        /// <summary>
        /// As a reference field, the list of required document definition groups is null until it
        /// is assigned; code reading it must handle null as well as empty.
        /// </summary>
        private IList<PersonRequiredDocumentDefinitionGroup> _personRequiredDocumentDefinitionGroups;

        private string _details;

        private string _popup;

        private bool _loadDocumentsWhenNeeded;

        /// <summary>
        /// The truck approach type and the customer type are held as values of their own types,
        /// next to plain delivery and direction text.
        /// </summary>
        private TruckApproachType _truckApproachType;

        private string _deliveryInformation;

        private CustomerType _customerType;

        private bool _forkLifterAvailable;

        private bool _paysRelease;

        private bool _monthlyInvoice;

        private string _directions;

        private const int CHUNK_SIZE = 499;

        /// <summary>
        /// The import flag is an instance bool that defaults to false for each new Person.
        /// </summary>
        private bool _IsImportFlagged;
        /// <summary>
        /// Static, so one list is shared by every Person instance. It is null until something
        /// assigns it.
        /// </summary>
        private static List<ImportableProperty> _importableProperties;
    }
}
