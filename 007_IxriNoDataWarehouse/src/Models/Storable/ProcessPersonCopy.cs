/*
 * Gives a customer person record a storable copy form. The class inherits its data from Person and
 * re-declares the properties with new, tagging each with StorableProperty for the generic storing
 * layer and the process_personcopies table. Nearly every re-declared property forwards get and set
 * to the base member, so the copy and the inherited Person view share one set of values. Load,
 * Store and Update hand the object to the generic storable controller of the current data
 * collection. Only two members add logic: the title is stored as a plain name string through
 * CachedTitle and kept in step with the Title object, and reading Hashcode runs a debug check on
 * source hashcodes first.
 */
using System;
using System.CodeDom;
using System.Linq;

using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;

using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Binds instances to the process_personcopies table. The StorableProperty attributes in this
    /// class sit on the hiding declarations below, not on Person's own members.
    /// </summary>
    [StorableClass(TableName = "process_personcopies", PropertyMode = StorableClass.GetPropertyMode.Category)]
    public class ProcessPersonCopy : Person, ISyncable, IArchiveCopy
    {
        /// <summary>
        /// New copies start as customers. Assigning Title here goes through this class's Title
        /// setter, which also sets CachedTitle, so a fresh copy already holds a Title object for
        /// later name writes.
        /// </summary>
        public ProcessPersonCopy() { PersonType = PersonType.Customer; this.Title = new Title(); }
        /// <summary>
        /// Load, Store and Update all pass this object to the same generic controller reached
        /// through DataCollection.CurrentInstance, so a current data collection must be available
        /// before any of them is called.
        /// </summary>
        public override void Load() { DataCollection.CurrentInstance.GenericStorableController.Load(this); }
        /// <summary>
        /// Store and Update differ only in which controller method they call; choosing between them
        /// is left to the caller.
        /// </summary>
        public override void Store() { DataCollection.CurrentInstance.GenericStorableController.Store(this); }
        public override void Update() { DataCollection.CurrentInstance.GenericStorableController.Update(this); }

        /// <summary>
        /// Backing field for SourceHashcode; this value is held in this class's own field rather
        /// than forwarded to Person.
        /// </summary>
        string _sourceHashcode;
        [StorableProperty]
        public string SourceHashcode
        {
            get => _sourceHashcode;
            // The field is passed by reference to the shared SetPropertyField helper instead of
            // being assigned directly.
            set => SetPropertyField(ref _sourceHashcode, value);
        }

        #region Overriden data from Person
        /// <summary>
        /// Each property in this region hides the Person member of the same name with new and
        /// forwards both get and set to base. No value is duplicated, so reading through a
        /// ProcessPersonCopy or through a Person reference returns the same data; only the
        /// declaration here carries StorableProperty.
        /// </summary>
        [StorableProperty]
        public new string CustomerNumber { get => base.CustomerNumber; set => base.CustomerNumber = value; }
        [StorableProperty]
        public new string Company { get => base.Company; set => base.Company = value; }
        [StorableProperty]
        public new string Name2 { get => base.Name2; set => base.Name2 = value; }
        [StorableProperty]
        public new string Street { get => base.Street; set => base.Street = value; }
        [StorableProperty]
        public new string Zipcode { get => base.Zipcode; set => base.Zipcode = value; }
        [StorableProperty]
        public new string City { get => base.City; set => base.City = value; }
        /// <summary>
        /// ColumnOverrideName gives this property a column name that differs from the property
        /// name; the value itself is still the Country object from Person.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CountryISOCode")]
        public new Country Country { get => base.Country; set => base.Country = value; }

        [StorableProperty]
        public new string AddressAddition { get => base.AddressAddition; set => base.AddressAddition = value; }
        [StorableProperty]
        public new string AddressAddition2 { get => base.AddressAddition2; set => base.AddressAddition2 = value; }
        [StorableProperty]
        public new string AddressAddition3 { get => base.AddressAddition3; set => base.AddressAddition3 = value; }
        [StorableProperty]
        public new string WebAddress { get => base.WebAddress; set => base.WebAddress = value; }

        /// <summary>
        /// The property is named Gender but typed Salutation. Unlike Country, no column override
        /// name is given here.
        /// </summary>
        [StorableProperty]
        public new Salutation Gender { get => base.Gender; set => base.Gender = value; }

        /// <summary>
        /// Field written by the CachedTitle setter. The getter does not read it and derives the
        /// name from the live Title object instead.
        /// </summary>
        string _cachedTitle;
        /// <summary>
        /// The title reaches storage as its name string under the Title column; the Title property
        /// below carries no StorableProperty attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Title")]
        public string CachedTitle
        {
            // Reading from Title rather than _cachedTitle keeps the result current even when the
            // title was changed through a Person reference, which skips the hiding setter. With no
            // Title the result is null.
            get => Title?.Name;
            set
            {
                // Creates the Title first so the name can be written without a null reference.
                // This assignment runs the Title setter, which calls back into this setter once
                // with the new object's name; that inner call finds a Title and does not recurse,
                // and then the outer call continues with the given value.
                if (Title == null) Title = new Title();
                SetPropertyField(ref _cachedTitle, value);
                // Pushes the name into the Title object, so a name assigned through this property,
                // for example during a load, ends up in Title.Name.
                Title.Name = value;
            }
        }
        /// <summary>
        /// Hides Person.Title so that assignments made through this type also refresh CachedTitle;
        /// assignments through a Person reference skip that step.
        /// </summary>
        public new Title Title
        {
            get => base.Title;
            set
            {
                base.Title = value;
                // For a null value, when base.Title then reads as null, the CachedTitle setter
                // creates a new Title, so assigning null here ends with a fresh Title object
                // rather than null.
                CachedTitle = value?.Name;
            }
        }

        [StorableProperty]
        public new string Firstname { get => base.Firstname; set => base.Firstname = value; }
        [StorableProperty]
        public new string Lastname { get => base.Lastname; set => base.Lastname = value; }
        [StorableProperty]
        public new string Tel { get => base.Tel; set => base.Tel = value; }
        [StorableProperty]
        public new string Tel2 { get => base.Tel2; set => base.Tel2 = value; }
        [StorableProperty]
        public new string Mobile { get => base.Mobile; set => base.Mobile = value; }
        [StorableProperty]
        public new string Fax { get => base.Fax; set => base.Fax = value; }
        [StorableProperty]
        public new string Email { get => base.Email; set => base.Email = value; }
        [StorableProperty]
        public new bool PhoneIsBlocked { get => base.PhoneIsBlocked; set => base.PhoneIsBlocked = value; }

        /// <summary>
        /// This hashcode and the tax, shipping, payment, terms and accounting hashcodes below are
        /// copied as plain strings through the forwarding properties.
        /// </summary>
        [StorableProperty]
        public new string PersonGroupHashcode { get => base.PersonGroupHashcode; set => base.PersonGroupHashcode = value; }
        [StorableProperty]
        public new string Addition { get => base.Addition; set => base.Addition = value; }
        [StorableProperty]
        public new string Addition2 { get => base.Addition2; set => base.Addition2 = value; }
        [StorableProperty]
        public new string Addition3 { get => base.Addition3; set => base.Addition3 = value; }
        [StorableProperty]
        public new DateTime? CustomerSince { get => base.CustomerSince; set => base.CustomerSince = value; }
        [StorableProperty]
        public new DateTime? Birthday { get => base.Birthday; set => base.Birthday = value; }
        [StorableProperty]
        public new string VAT { get => base.VAT; set => base.VAT = value; }
        [StorableProperty]
        public new bool AdvertisingAllowed { get => base.AdvertisingAllowed; set => base.AdvertisingAllowed = value; }
        [StorableProperty]
        public new string Details { get => base.Details; set => base.Details = value; }
        [StorableProperty]
        public new bool Block { get => base.Block; set => base.Block = value; }

        /// <summary>
        /// The tax and price groups have a default member plus Installation, Manufacturing,
        /// Selling, Service, Charter and Purchase variants. Shipping, payment, terms and valuta add
        /// a Reminder variant, and the shipping-return group has no Selling or Purchase variant, so
        /// check the list before assuming that a variant exists.
        /// </summary>
        [StorableProperty]
        public new string TaxHashcode { get => base.TaxHashcode; set => base.TaxHashcode = value; }
        [StorableProperty]
        public new string InstallationTaxHashcode { get => base.InstallationTaxHashcode; set => base.InstallationTaxHashcode = value; }
        [StorableProperty]
        public new string ManufacturingTaxHashcode { get => base.ManufacturingTaxHashcode; set => base.ManufacturingTaxHashcode = value; }
        [StorableProperty]
        public new string SellingTaxHashcode { get => base.SellingTaxHashcode; set => base.SellingTaxHashcode = value; }
        [StorableProperty]
        public new string ServiceTaxHashcode { get => base.ServiceTaxHashcode; set => base.ServiceTaxHashcode = value; }
        [StorableProperty]
        public new string CharterTaxHashcode { get => base.CharterTaxHashcode; set => base.CharterTaxHashcode = value; }
        [StorableProperty]
        public new string PurchaseTaxHashcode { get => base.PurchaseTaxHashcode; set => base.PurchaseTaxHashcode = value; }

        /// <summary>
        /// Object-typed members such as the price groups, the valuta values, Currency, LoadingType
        /// and TruckApproachType name their column explicitly, and each name equals the property
        /// name. Turning the object into a column value is left to the storing layer.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PriceGroup")]
        public new PriceGroup PriceGroup { get => base.PriceGroup; set => base.PriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "InstallationPriceGroup")]
        public new PriceGroup InstallationPriceGroup { get => base.InstallationPriceGroup; set => base.InstallationPriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "ManufacturingPriceGroup")]
        public new PriceGroup ManufacturingPriceGroup { get => base.ManufacturingPriceGroup; set => base.ManufacturingPriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "SellingPriceGroup")]
        public new PriceGroup SellingPriceGroup { get => base.SellingPriceGroup; set => base.SellingPriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "ServicePriceGroup")]
        public new PriceGroup ServicePriceGroup { get => base.ServicePriceGroup; set => base.ServicePriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "CharterPriceGroup")]
        public new PriceGroup CharterPriceGroup { get => base.CharterPriceGroup; set => base.CharterPriceGroup = value; }
        [StorableProperty(ColumnOverrideName = "PurchasePriceGroup")]
        public new PriceGroup PurchasePriceGroup { get => base.PurchasePriceGroup; set => base.PurchasePriceGroup = value; }

        [StorableProperty]
        public new string ShippingHashcode { get => base.ShippingHashcode; set => base.ShippingHashcode = value; }
        [StorableProperty]
        public new string InstallationShippingHashcode { get => base.InstallationShippingHashcode; set => base.InstallationShippingHashcode = value; }
        [StorableProperty]
        public new string ManufacturingShippingHashcode { get => base.ManufacturingShippingHashcode; set => base.ManufacturingShippingHashcode = value; }
        [StorableProperty]
        public new string SellingShippingHashcode { get => base.SellingShippingHashcode; set => base.SellingShippingHashcode = value; }
        [StorableProperty]
        public new string ServiceShippingHashcode { get => base.ServiceShippingHashcode; set => base.ServiceShippingHashcode = value; }
        [StorableProperty]
        public new string CharterShippingHashcode { get => base.CharterShippingHashcode; set => base.CharterShippingHashcode = value; }
        [StorableProperty]
        public new string PurchaseShippingHashcode { get => base.PurchaseShippingHashcode; set => base.PurchaseShippingHashcode = value; }
        [StorableProperty]
        public new string ReminderShippingHashcode { get => base.ReminderShippingHashcode; set => base.ReminderShippingHashcode = value; }
        [StorableProperty]
        public new string ShippingReturnHashcode { get => base.ShippingReturnHashcode; set => base.ShippingReturnHashcode = value; }
        [StorableProperty]
        public new string InstallationShippingReturnHashcode { get => base.InstallationShippingReturnHashcode; set => base.InstallationShippingReturnHashcode = value; }
        [StorableProperty]
        public new string ManufacturingShippingReturnHashcode { get => base.ManufacturingShippingReturnHashcode; set => base.ManufacturingShippingReturnHashcode = value; }
        [StorableProperty]
        public new string ServiceShippingReturnHashcode { get => base.ServiceShippingReturnHashcode; set => base.ServiceShippingReturnHashcode = value; }
        [StorableProperty]
        public new string CharterShippingReturnHashcode { get => base.CharterShippingReturnHashcode; set => base.CharterShippingReturnHashcode = value; }
        [StorableProperty]
        public new string ReminderShippingReturnHashcode
        { get => base.ReminderShippingReturnHashcode; set => base.ReminderShippingReturnHashcode = value; }

        [StorableProperty]
        public new string PaymentHashcode { get => base.PaymentHashcode; set => base.PaymentHashcode = value; }
        [StorableProperty]
        public new string InstallationPaymentHashcode { get => base.InstallationPaymentHashcode; set => base.InstallationPaymentHashcode = value; }
        [StorableProperty]
        public new string ManufacturingPaymentHashcode { get => base.ManufacturingPaymentHashcode; set => base.ManufacturingPaymentHashcode = value; }
        [StorableProperty]
        public new string SellingPaymentHashcode { get => base.SellingPaymentHashcode; set => base.SellingPaymentHashcode = value; }
        [StorableProperty]
        public new string ServicePaymentHashcode { get => base.ServicePaymentHashcode; set => base.ServicePaymentHashcode = value; }
        [StorableProperty]
        public new string CharterPaymentHashcode { get => base.CharterPaymentHashcode; set => base.CharterPaymentHashcode = value; }
        [StorableProperty]
        public new string PurchasePaymentHashcode { get => base.PurchasePaymentHashcode; set => base.PurchasePaymentHashcode = value; }
        [StorableProperty]
        public new string ReminderPaymentHashcode { get => base.ReminderPaymentHashcode; set => base.ReminderPaymentHashcode = value; }

        [StorableProperty(ColumnOverrideName = "Valuta")]
        public new SpecialDateRelativeDayOfMonth Valuta { get => base.Valuta; set => base.Valuta = value; }
        [StorableProperty(ColumnOverrideName = "InstallationValuta")]
        public new SpecialDateRelativeDayOfMonth InstallationValuta { get => base.InstallationValuta; set => base.InstallationValuta = value; }
        [StorableProperty(ColumnOverrideName = "ManufacturingValuta")]
        public new SpecialDateRelativeDayOfMonth ManufacturingValuta { get => base.ManufacturingValuta; set => base.ManufacturingValuta = value; }
        [StorableProperty(ColumnOverrideName = "SellingValuta")]
        public new SpecialDateRelativeDayOfMonth SellingValuta { get => base.SellingValuta; set => base.SellingValuta = value; }
        [StorableProperty(ColumnOverrideName = "ServiceValuta")]
        public new SpecialDateRelativeDayOfMonth ServiceValuta { get => base.ServiceValuta; set => base.ServiceValuta = value; }
        [StorableProperty(ColumnOverrideName = "CharterValuta")]
        public new SpecialDateRelativeDayOfMonth CharterValuta { get => base.CharterValuta; set => base.CharterValuta = value; }
        [StorableProperty(ColumnOverrideName = "PurchaseValuta")]
        public new SpecialDateRelativeDayOfMonth PurchaseValuta { get => base.PurchaseValuta; set => base.PurchaseValuta = value; }
        [StorableProperty(ColumnOverrideName = "ReminderValuta")]
        public new SpecialDateRelativeDayOfMonth ReminderValuta { get => base.ReminderValuta; set => base.ReminderValuta = value; }

        [StorableProperty]
        public new string TermsHashcode { get => base.TermsHashcode; set => base.TermsHashcode = value; }
        [StorableProperty]
        public new string InstallationTermsHashcode { get => base.InstallationTermsHashcode; set => base.InstallationTermsHashcode = value; }
        [StorableProperty]
        public new string ManufacturingTermsHashcode { get => base.ManufacturingTermsHashcode; set => base.ManufacturingTermsHashcode = value; }
        [StorableProperty]
        public new string SellingTermsHashcode { get => base.SellingTermsHashcode; set => base.SellingTermsHashcode = value; }
        [StorableProperty]
        public new string ServiceTermsHashcode { get => base.ServiceTermsHashcode; set => base.ServiceTermsHashcode = value; }
        [StorableProperty]
        public new string CharterTermsHashcode { get => base.CharterTermsHashcode; set => base.CharterTermsHashcode = value; }
        [StorableProperty]
        public new string PurchaseTermsHashcode { get => base.PurchaseTermsHashcode; set => base.PurchaseTermsHashcode = value; }
        [StorableProperty]
        public new string ReminderTermsHashcode { get => base.ReminderTermsHashcode; set => base.ReminderTermsHashcode = value; }

        [StorableProperty]
        public new string AccountingHashcode { get => base.AccountingHashcode; set => base.AccountingHashcode = value; }
        [StorableProperty]
        public new string RentalScaleHashcode { get => base.RentalScaleHashcode; set => base.RentalScaleHashcode = value; }
        [StorableProperty]
        public new string AccountNumber { get => base.AccountNumber; set => base.AccountNumber = value; }
        [StorableProperty(ColumnOverrideName = "Currency")]
        public new Currency Currency { get => base.Currency; set => base.Currency = value; }

        /// <summary>
        /// Two bank connections are kept side by side. The second set mirrors the first with a 2
        /// suffix, except that its validity flags are named BankIban2Valid and BankData2Valid
        /// instead of ending in 2.
        /// </summary>
        [StorableProperty]
        public new string BankCode { get => base.BankCode; set => base.BankCode = value; }
        [StorableProperty]
        public new string BankName { get => base.BankName; set => base.BankName = value; }
        [StorableProperty]
        public new string BankAccountNumber { get => base.BankAccountNumber; set => base.BankAccountNumber = value; }
        [StorableProperty]
        public new string BankIBAN { get => base.BankIBAN; set => base.BankIBAN = value; }
        [StorableProperty]
        public new string BankBIC { get => base.BankBIC; set => base.BankBIC = value; }
        [StorableProperty]
        public new string BankAccountHolder { get => base.BankAccountHolder; set => base.BankAccountHolder = value; }
        [StorableProperty]
        public new string BankPayPal { get => base.BankPayPal; set => base.BankPayPal = value; }
        [StorableProperty]
        public new string BankSEPAMandateNumber { get => base.BankSEPAMandateNumber; set => base.BankSEPAMandateNumber = value; }
        [StorableProperty]
        public new DateTime? BankSEPAMandateDate { get => base.BankSEPAMandateDate; set => base.BankSEPAMandateDate = value; }
        /// <summary>
        /// The validity flags are copied as plain values; nothing here recomputes them from the
        /// IBAN or account data.
        /// </summary>
        [StorableProperty]
        public new bool BankIbanValid { get => base.BankIbanValid; set => base.BankIbanValid = value; }
        [StorableProperty]
        public new bool BankDataValid { get => base.BankDataValid; set => base.BankDataValid = value; }
        [StorableProperty]
        public new string BankStreet { get => base.BankStreet; set => base.BankStreet = value; }
        [StorableProperty]
        public new string BankCity { get => base.BankCity; set => base.BankCity = value; }
        [StorableProperty]
        public new string BankZipcode { get => base.BankZipcode; set => base.BankZipcode = value; }
        [StorableProperty]
        public new string BankCode2 { get => base.BankCode2; set => base.BankCode2 = value; }
        [StorableProperty]
        public new string BankName2 { get => base.BankName2; set => base.BankName2 = value; }
        [StorableProperty]
        public new string BankAccountNumber2 { get => base.BankAccountNumber2; set => base.BankAccountNumber2 = value; }
        [StorableProperty]
        public new string BankIBAN2 { get => base.BankIBAN2; set => base.BankIBAN2 = value; }
        [StorableProperty]
        public new string BankBIC2 { get => base.BankBIC2; set => base.BankBIC2 = value; }
        [StorableProperty]
        public new string BankAccountHolder2 { get => base.BankAccountHolder2; set => base.BankAccountHolder2 = value; }
        [StorableProperty]
        public new string BankPayPal2 { get => base.BankPayPal2; set => base.BankPayPal2 = value; }
        [StorableProperty]
        public new string BankSEPAMandateNumber2 { get => base.BankSEPAMandateNumber2; set => base.BankSEPAMandateNumber2 = value; }
        [StorableProperty]
        public new DateTime? BankSEPAMandateDate2 { get => base.BankSEPAMandateDate2; set => base.BankSEPAMandateDate2 = value; }
        [StorableProperty]
        public new string BankStreet2 { get => base.BankStreet2; set => base.BankStreet2 = value; }
        [StorableProperty]
        public new string BankCity2 { get => base.BankCity2; set => base.BankCity2 = value; }
        [StorableProperty]
        public new string BankZipcode2 { get => base.BankZipcode2; set => base.BankZipcode2 = value; }
        [StorableProperty]
        public new bool BankIban2Valid { get => base.BankIban2Valid; set => base.BankIban2Valid = value; }
        [StorableProperty]
        public new bool BankData2Valid { get => base.BankData2Valid; set => base.BankData2Valid = value; }

        /// <summary>
        /// Discounts and the credit limit are decimal, so their values are held in decimal form
        /// with no binary floating-point rounding.
        /// </summary>
        [StorableProperty]
        public new decimal DiscountRentalMaterial { get => base.DiscountRentalMaterial; set => base.DiscountRentalMaterial = value; }
        [StorableProperty]
        public new decimal DiscountSaleMaterial { get => base.DiscountSaleMaterial; set => base.DiscountSaleMaterial = value; }
        [StorableProperty]
        public new decimal DiscountConsumables { get => base.DiscountConsumables; set => base.DiscountConsumables = value; }
        [StorableProperty]
        public new decimal DiscountStaff { get => base.DiscountStaff; set => base.DiscountStaff = value; }
        [StorableProperty]
        public new decimal DiscountTransport { get => base.DiscountTransport; set => base.DiscountTransport = value; }
        [StorableProperty]
        public new decimal DiscountService { get => base.DiscountService; set => base.DiscountService = value; }
        [StorableProperty]
        public new decimal CreditLimit { get => base.CreditLimit; set => base.CreditLimit = value; }

        [StorableProperty(ColumnOverrideName = "LoadingType")]
        public new LoadingType LoadingType { get => base.LoadingType; set => base.LoadingType = value; }
        [StorableProperty]
        public new DateTime? LoadingDateTime { get => base.LoadingDateTime; set => base.LoadingDateTime = value; }
        [StorableProperty(ColumnOverrideName = "TruckApproachType")]
        public new TruckApproachType TruckApproachType { get => base.TruckApproachType; set => base.TruckApproachType = value; }
        [StorableProperty]
        public new string DeliveryInformation { get => base.DeliveryInformation; set => base.DeliveryInformation = value; }
        #endregion




        /// <summary>
        /// Hashcode overrides rather than hides, so the debug check runs on every read, including
        /// reads made through a Person reference.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get
            {
                // The check runs before the value is returned and leaves the value untouched. Any
                // exception it throws reaches the code that read the property.
                DebugController.CheckSourceHashcodesForProcessV132();
                return base.Hashcode;
            }
            // Setting the hash does not run the check; the value is only forwarded to base.
            set => base.Hashcode = value;
        }

        /// <summary>
        /// Created, Changed and IsDeleted are re-declared in the same way as the region above, so
        /// these bookkeeping fields carry StorableProperty too. They forward to Person and add no
        /// logic.
        /// </summary>
        [StorableProperty]
        public new DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
        /// <summary>
        /// The flag is a plain forwarded value; setting it removes nothing by itself.
        /// </summary>
        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
