/*
 * Fills an existing Person object from the current row of an IDataReader by reading each column by
 * name and assigning it to a property. Plain text, number, date and flag columns are copied
 * through ReaderConversion helpers. Integer or string codes are turned into shared lookup objects
 * such as country, currency, price group and the translatable enum collections. References to
 * other records stay as hashcode strings and are not looked up here. The caller creates the Person
 * and moves the reader onto a row first, because the method itself never calls Read.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Runtime.CompilerServices;

namespace IxriNo.DataWarehouse.Models.Storable
{
    #region Definition

    public partial class Person :
        StorableBase,
        IStorable,
        IStorableBase,
        IPopupStorable,
        IExportable,
        IImportable,
        IComparable,
        IPostalAddress,
        IProcessTemplateList,
        IPropertyValueHolder,
        IxriNo.Core.Storing.Interfaces.IStoringEventListener
    {
        /// <summary>
        /// Static rather than an instance method, so the caller passes in the Person to fill. It
        /// returns nothing and overwrites every property it assigns, so values set on the object
        /// before the call do not survive. Columns are fetched by name, so the column order in the
        /// query's result set does not matter. Rows flagged as deleted or archived are loaded like
        /// any other; the method applies no filtering.
        /// </summary>
        public static void DefinitionReadDataReader(Models.Config.Configuration configuration, Database client, Person person, IDataReader reader)
        {
            // The record's own key is read as a plain string. The many ...Hashcode properties
            // below hold string keys of related records in the same way, and this method stores
            // them without loading those records.
            person.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            // PersonType.GetType here is a static lookup on PersonType that takes the stored
            // integer code. It is not object.GetType. The result is a shared type object, not the
            // raw number.
            person.PersonType = PersonType.GetType(ReaderConversion.ToInt32(reader, "PersonType"));
            // The variation lookup takes Configuration as well as the integer code, so it depends
            // on that member being available when a row is read.
            person.PersonVariation = PersonVariation.GetVariation(Configuration, ReaderConversion.ToInt32(reader, "PersonVariation"));
            person.Company = ReaderConversion.ToString(reader, "Company");
            person.Name2 = ReaderConversion.ToString(reader, "Name2");
            person.Street = ReaderConversion.ToString(reader, "Street");
            person.City = ReaderConversion.ToString(reader, "City");
            person.Zipcode = ReaderConversion.ToString(reader, "Zipcode");
            person.AssignmentHashcode = ReaderConversion.ToString(reader, "AssignmentHashcode");
            // Country is the only lookup in this method keyed by a string column rather than an
            // integer code.
            person.Country = Country.GetCountry(ReaderConversion.ToString(reader, "Country"));
            person.AddressAddition = ReaderConversion.ToString(reader, "AddressAddition");
            person.AddressAddition2 = ReaderConversion.ToString(reader, "AddressAddition2");
            person.AddressAddition3 = ReaderConversion.ToString(reader, "AddressAddition3");
            person.ContactParentHashcode = ReaderConversion.ToString(reader, "ContactParentHashcode");
            person.AddressParentHashcode = ReaderConversion.ToString(reader, "AddressParentHashcode");
            // The column is named "Gender" while the property is GenderHashcode. Renaming either
            // side means editing this string literal, since nothing ties the two names together.
            person.GenderHashcode = ReaderConversion.ToString(reader, "Gender");
            person.TitleHashcode = ReaderConversion.ToString(reader, "TitleHashcode");
            person.Firstname = ReaderConversion.ToString(reader, "Firstname");
            person.Lastname = ReaderConversion.ToString(reader, "Lastname");
            // Sex is resolved from an integer code through PersonSex.GetType together with
            // Configuration. It exists alongside the string key GenderHashcode read above, and
            // each is filled from its own column.
            person.Sex = Models.Enum.PersonSex.GetType(Configuration, ReaderConversion.ToInt32(reader, "Sex"));
            person.Tel = ReaderConversion.ToString(reader, "Tel");
            person.Tel2 = ReaderConversion.ToString(reader, "Tel2");
            person.Mobile = ReaderConversion.ToString(reader, "Mobile");
            person.PhoneIsBlocked = ReaderConversion.ToBool(reader, "PhoneIsBlocked");
            person.Position = ReaderConversion.ToString(reader, "Position");
            person.Popup = ReaderConversion.ToString(reader, "Popup");
            // The UI language is resolved through the shared DataCollection.CurrentInstance. That
            // instance must already be set up and hold the language list before a person is read.
            person.DefaultUILanguage = DataCollection.CurrentInstance.GetLanguage(ReaderConversion.ToInt32(reader, "DefaultUILanguage"));
            person.Fax = ReaderConversion.ToString(reader, "Fax");
            person.Email = ReaderConversion.ToString(reader, "Email");
            person.WebAddress = ReaderConversion.ToString(reader, "WebAddress");
            person.CustomerNumber = ReaderConversion.ToString(reader, "CustomerNumber");
            person.PersonGroupHashcode = ReaderConversion.ToString(reader, "PersonGroupHashcode");
            // This is the only enum column read as nullable. A NULL in the database leaves
            // DataWarehouseCustClass null. The enum lookups further down, such as Valuta and
            // LoadingType, always pass a value to GetObject and have no null path.
            int? dataWarehouseCustClass = ReaderConversion.ToNullableInt32(reader, "DataWarehouseCustClass");
            if (dataWarehouseCustClass != null)
                person.DataWarehouseCustClass = StaticTranslatableEnumCollection<Models.Enum.DataWarehouseCustClass>.GetObject(dataWarehouseCustClass.Value);
            else
                person.DataWarehouseCustClass = null;
            // The three Addition fields are free text, kept separate from the three
            // AddressAddition fields read earlier.
            person.Addition = ReaderConversion.ToString(reader, "Addition");
            person.Addition2 = ReaderConversion.ToString(reader, "Addition2");
            person.Addition3 = ReaderConversion.ToString(reader, "Addition3");
            // Customer-since, birthday and VAT-check dates are nullable, so a missing value stays
            // null instead of becoming a default date.
            person.CustomerSince = ReaderConversion.ToNullableDateTime(reader, "CustomerSince");
            person.Birthday = ReaderConversion.ToNullableDateTime(reader, "Birthday");
            person.VAT = ReaderConversion.ToString(reader, "VAT");
            person.LastPositiveVatCheck = ReaderConversion.ToNullableDateTime(reader, "LastPositiveVatCheck");
            // The flag is stored as an integer and counts as true only when it equals 1. For
            // example, a stored 2 or -1 gives false. Other flags further down use ToBool, so how a
            // flag column is read depends on its storage.
            person.AdvertisingAllowed = ReaderConversion.ToInt32(reader, "AdvertisingAllowed") == 1;
            person.NewsletterAdvertisingAllowed = ReaderConversion.ToInt32(reader, "NewsletterAdvertisingAllowed") == 1;
            // The three newsletter consent columns end in "Date" while the properties do not. For
            // example, NewsletterOptInSentDate fills NewsletterAdvertisingAllowedOptInSent.
            person.NewsletterAdvertisingAllowedOptInSent = ReaderConversion.ToNullableDateTime(reader, "NewsletterOptInSentDate");
            person.NewsletterAdvertisingAllowedOptInConfirmed = ReaderConversion.ToNullableDateTime(reader, "NewsletterOptInConfirmedDate");
            person.NewsletterAdvertisingAllowedOptOut = ReaderConversion.ToNullableDateTime(reader, "NewsletterOptOutDate");
            person.Details = ReaderConversion.ToString(reader, "Details");
            // Block uses the same integer == 1 rule as the advertising flags.
            person.Block = ReaderConversion.ToInt32(reader, "Block") == 1;
            // Currency and the price groups below are looked up from integer codes and stored as
            // objects, unlike the tax, shipping and payment settings, which stay as hashcode
            // strings.
            person.Currency = Currency.GetCurrency(ReaderConversion.ToInt32(reader, "Currency"));
            person.PriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "PriceGroup"));
            person.TaxHashcode = ReaderConversion.ToString(reader, "TaxHashcode");
            person.ShippingHashcode = ReaderConversion.ToString(reader, "ShippingHashcode");
            person.ShippingReturnHashcode = ReaderConversion.ToString(reader, "ShippingReturnHashcode");
            person.PaymentHashcode = ReaderConversion.ToString(reader, "PaymentHashcode");
            // Valuta is mapped through the SpecialDateRelativeDayOfMonth collection from its
            // integer code. The same seven-part pattern of price group, tax, shipping, shipping
            // return, payment, valuta and terms repeats for each business area below.
            person.Valuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "Valuta"));
            person.TermsHashcode = ReaderConversion.ToString(reader, "TermsHashcode");
            // The Installation block mirrors the default block above with its own prefixed
            // columns.
            person.InstallationPriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "InstallationPriceGroup"));
            person.InstallationTaxHashcode = ReaderConversion.ToString(reader, "InstallationTaxHashcode");
            person.InstallationShippingHashcode = ReaderConversion.ToString(reader, "InstallationShippingHashcode");
            person.InstallationShippingReturnHashcode = ReaderConversion.ToString(reader, "InstallationShippingReturnHashcode");
            person.InstallationPaymentHashcode = ReaderConversion.ToString(reader, "InstallationPaymentHashcode");
            person.InstallationValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "InstallationValuta"));
            person.InstallationTermsHashcode = ReaderConversion.ToString(reader, "InstallationTermsHashcode");
            // The Manufacturing block has the same full set of seven settings as Installation.
            person.ManufacturingPriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "ManufacturingPriceGroup"));
            person.ManufacturingTaxHashcode = ReaderConversion.ToString(reader, "ManufacturingTaxHashcode");
            person.ManufacturingShippingHashcode = ReaderConversion.ToString(reader, "ManufacturingShippingHashcode");
            person.ManufacturingShippingReturnHashcode = ReaderConversion.ToString(reader, "ManufacturingShippingReturnHashcode");
            person.ManufacturingPaymentHashcode = ReaderConversion.ToString(reader, "ManufacturingPaymentHashcode");
            person.ManufacturingValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "ManufacturingValuta"));
            person.ManufacturingTermsHashcode = ReaderConversion.ToString(reader, "ManufacturingTermsHashcode");
            // The Selling block reads no shipping-return column, unlike Installation,
            // Manufacturing, Charter and Service.
            person.SellingPriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "SellingPriceGroup"));
            person.SellingTaxHashcode = ReaderConversion.ToString(reader, "SellingTaxHashcode");
            person.SellingShippingHashcode = ReaderConversion.ToString(reader, "SellingShippingHashcode");
            person.SellingPaymentHashcode = ReaderConversion.ToString(reader, "SellingPaymentHashcode");
            person.SellingValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "SellingValuta"));
            person.SellingTermsHashcode = ReaderConversion.ToString(reader, "SellingTermsHashcode");
            // The Charter block again includes a shipping-return column.
            person.CharterPriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "CharterPriceGroup"));
            person.CharterTaxHashcode = ReaderConversion.ToString(reader, "CharterTaxHashcode");
            person.CharterShippingHashcode = ReaderConversion.ToString(reader, "CharterShippingHashcode");
            person.CharterShippingReturnHashcode = ReaderConversion.ToString(reader, "CharterShippingReturnHashcode");
            person.CharterPaymentHashcode = ReaderConversion.ToString(reader, "CharterPaymentHashcode");
            person.CharterValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "CharterValuta"));
            person.CharterTermsHashcode = ReaderConversion.ToString(reader, "CharterTermsHashcode");
            // Like Selling, the Purchase block reads no shipping-return column.
            person.PurchasePriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "PurchasePriceGroup"));
            person.PurchaseTaxHashcode = ReaderConversion.ToString(reader, "PurchaseTaxHashcode");
            person.PurchaseShippingHashcode = ReaderConversion.ToString(reader, "PurchaseShippingHashcode");
            person.PurchasePaymentHashcode = ReaderConversion.ToString(reader, "PurchasePaymentHashcode");
            person.PurchaseValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "PurchaseValuta"));
            person.PurchaseTermsHashcode = ReaderConversion.ToString(reader, "PurchaseTermsHashcode");
            // The Service block has the full set of seven settings.
            person.ServicePriceGroup = PriceGroup.GetGroup(ReaderConversion.ToInt32(reader, "ServicePriceGroup"));
            person.ServiceTaxHashcode = ReaderConversion.ToString(reader, "ServiceTaxHashcode");
            person.ServiceShippingHashcode = ReaderConversion.ToString(reader, "ServiceShippingHashcode");
            person.ServiceShippingReturnHashcode = ReaderConversion.ToString(reader, "ServiceShippingReturnHashcode");
            person.ServicePaymentHashcode = ReaderConversion.ToString(reader, "ServicePaymentHashcode");
            person.ServiceValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "ServiceValuta"));
            person.ServiceTermsHashcode = ReaderConversion.ToString(reader, "ServiceTermsHashcode");
            // The Reminder block starts at shipping and reads no price group or tax hashcode.
            person.ReminderShippingHashcode = ReaderConversion.ToString(reader, "ReminderShippingHashcode");
            person.ReminderShippingReturnHashcode = ReaderConversion.ToString(reader, "ReminderShippingReturnHashcode");
            person.ReminderPaymentHashcode = ReaderConversion.ToString(reader, "ReminderPaymentHashcode");
            person.ReminderValuta = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "ReminderValuta"));
            person.ReminderTermsHashcode = ReaderConversion.ToString(reader, "ReminderTermsHashcode");
            // Credit limit and the discount values are read as decimal so amounts and rates keep
            // exact precision.
            person.CreditLimit = ReaderConversion.ToDecimal(reader, "CreditLimit");
            person.CreditLimitProposal = ReaderConversion.ToDecimal(reader, "CreditLimitProposal");
            person.DiscountRentalMaterial = ReaderConversion.ToDecimal(reader, "DiscountRentalMaterial");
            person.DiscountSaleMaterial = ReaderConversion.ToDecimal(reader, "DiscountSaleMaterial");
            person.DiscountConsumables = ReaderConversion.ToDecimal(reader, "DiscountConsumables");
            person.DiscountStaff = ReaderConversion.ToDecimal(reader, "DiscountStaff");
            person.DiscountTransport = ReaderConversion.ToDecimal(reader, "DiscountTransport");
            // The column is named "Accounting" while the property is AccountingHashcode, another
            // spot where the column and property names differ.
            person.AccountingHashcode = ReaderConversion.ToString(reader, "Accounting");
            person.RentalScaleHashcode = ReaderConversion.ToString(reader, "RentalScaleHashcode");
            person.AccountNumber = ReaderConversion.ToString(reader, "AccountNumber");
            // This flag is read with ToBool rather than compared to 1.
            person.IsMasterAccount = ReaderConversion.ToBool(reader, "IsMasterAccount");
            person.BankCode = ReaderConversion.ToString(reader, "BankCode");
            person.BankName = ReaderConversion.ToString(reader, "BankName");
            person.BankAccountNumber = ReaderConversion.ToString(reader, "BankAccountNumber");
            person.BankIBAN = ReaderConversion.ToString(reader, "BankIBAN");
            person.BankBIC = ReaderConversion.ToString(reader, "BankBIC");
            person.BankAccountHolder = ReaderConversion.ToString(reader, "BankAccountHolder");
            person.BankStreet = ReaderConversion.ToString(reader, "BankStreet");
            person.BankZipcode = ReaderConversion.ToString(reader, "BankZipcode");
            person.BankCity = ReaderConversion.ToString(reader, "BankCity");
            person.BankPayPal = ReaderConversion.ToString(reader, "BankPayPal");
            person.BankSEPAMandateNumber = ReaderConversion.ToString(reader, "BankSEPAMandateNumber");
            // The SEPA mandate date is nullable, so a mandate number can exist without a date.
            person.BankSEPAMandateDate = ReaderConversion.ToNullableDateTime(reader, "BankSEPAMandateDate");
            person.BankIbanValid = ReaderConversion.ToBool(reader, "BankIbanValid");
            person.BankDataValid = ReaderConversion.ToBool(reader, "BankDataValid");
            // A second, parallel set of bank fields follows. Most columns add a trailing "2", but
            // the validity flags put it in the middle, as in BankIban2Valid and BankData2Valid.
            person.BankCode2 = ReaderConversion.ToString(reader, "BankCode2");
            person.BankName2 = ReaderConversion.ToString(reader, "BankName2");
            person.BankAccountNumber2 = ReaderConversion.ToString(reader, "BankAccountNumber2");
            person.BankIBAN2 = ReaderConversion.ToString(reader, "BankIBAN2");
            person.BankBIC2 = ReaderConversion.ToString(reader, "BankBIC2");
            person.BankAccountHolder2 = ReaderConversion.ToString(reader, "BankAccountHolder2");
            person.BankStreet2 = ReaderConversion.ToString(reader, "BankStreet2");
            person.BankZipcode2 = ReaderConversion.ToString(reader, "BankZipcode2");
            person.BankCity2 = ReaderConversion.ToString(reader, "BankCity2");
            person.BankPayPal2 = ReaderConversion.ToString(reader, "BankPayPal2");
            person.BankSEPAMandateNumber2 = ReaderConversion.ToString(reader, "BankSEPAMandateNumber2");
            person.BankSEPAMandateDate2 = ReaderConversion.ToNullableDateTime(reader, "BankSEPAMandateDate2");
            person.BankIban2Valid = ReaderConversion.ToBool(reader, "BankIban2Valid");
            person.BankData2Valid = ReaderConversion.ToBool(reader, "BankData2Valid");
            // The register extract and the two certificates are kept as hashcode strings, not
            // loaded here.
            person.RegisterExtractHashcode = ReaderConversion.ToString(reader, "RegisterExtractHashcode");
            person.TaxIDCertificateHashcode = ReaderConversion.ToString(reader, "TaxIDCertificateHashcode");
            person.IdentificationCertificateHashcode = ReaderConversion.ToString(reader, "IdentificationCertificateHashcode");
            person.DirectoryDocumentPath = ReaderConversion.ToString(reader, "DirectoryDocumentPath");
            person.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            person.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            // Creation and change timestamps are read with the non-nullable ToDateTime from
            // DateCreated and DateChanged. Every other date in this method is nullable.
            person.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            person.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            // More decimal rates are read here. DiscountService belongs with the discount group
            // above but is read at this later point.
            person.DiscountService = ReaderConversion.ToDecimal(reader, "DiscountService");
            person.TargetMargin = ReaderConversion.ToDecimal(reader, "TargetMargin");
            person.Delcredere = ReaderConversion.ToDecimal(reader, "Delcredere");
            person.CentralRegulationDiscount = ReaderConversion.ToDecimal(reader, "CentralRegulationDiscount");
            // The preferred contact is resolved from an integer code through Contact.GetContact.
            person.PreferredContact = Contact.GetContact(ReaderConversion.ToInt32(reader, "PreferredContact"));
            // Intrastat and MaintenanceContract use the integer == 1 rule, so any other stored
            // number reads as false.
            person.Intrastat = ReaderConversion.ToInt32(reader, "Intrastat") == 1;
            person.MaintenanceContract = ReaderConversion.ToInt32(reader, "MaintenanceContract") == 1;
            // Seven key account manager references, one per business area, are stored as hashcode
            // strings.
            person.KeyAccountManagerRentalHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerRentalHashcode");
            person.KeyAccountManagerSellingHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerSellingHashcode");
            person.KeyAccountManagerServiceHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerServiceHashcode");
            person.KeyAccountManagerManufacturingHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerManufacturingHashcode");
            person.KeyAccountManagerInstallationHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerInstallationHashcode");
            person.KeyAccountManagerIndoorServiceHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerIndoorServiceHashcode");
            person.KeyAccountManagerFieldServiceHashcode = ReaderConversion.ToString(reader, "KeyAccountManagerFieldServiceHashcode");
            person.AlternativeInvoiceRecipientHashcode = ReaderConversion.ToString(reader, "AlternativeInvoiceRecipientHashcode");
            person.AlternativeInvoiceRecipientHashcode = ReaderConversion.ToString(reader, "AlternativeInvoiceRecipientHashcode");
            // The two kickback partners are separate references, and each has its own column.
            person.KickbackPartnerHashcode = ReaderConversion.ToString(reader, "KickbackPartnerHashcode");
            person.Kickback2PartnerHashcode = ReaderConversion.ToString(reader, "Kickback2PartnerHashcode");
            person.InvoiceEmail = ReaderConversion.ToString(reader, "InvoiceEmail");
            // OnlyPrintedInvoice is an integer flag that is true only for the value 1.
            person.OnlyPrintedInvoice = ReaderConversion.ToInt32(reader, "OnlyPrintedInvoice") == 1;
            person.SolvencyIndex = ReaderConversion.ToString(reader, "SolvencyIndex");
            person.LastSolvencyCheck = ReaderConversion.ToNullableDateTime(reader, "LastSolvencyCheck");
            // TransportationSelfInsured follows the same integer == 1 rule.
            person.TransportationSelfInsured = ReaderConversion.ToInt32(reader, "TransportationSelfInsured") == 1;
            person.CustomerNumberForSupplier = ReaderConversion.ToString(reader, "CustomerNumberForSupplier");
            // The supplier-side customer number and date are separate from CustomerNumber and
            // CustomerSince read above.
            person.CustomerSinceForSupplier = ReaderConversion.ToNullableDateTime(reader, "CustomerSinceForSupplier");
            person.DoaRule = ReaderConversion.ToString(reader, "DoaRule");
            person.CancellationRule = ReaderConversion.ToString(reader, "CancellationRule");
            person.WarrantyRule = ReaderConversion.ToString(reader, "WarrantyRule");
            person.LastBalanceUpdate = ReaderConversion.ToNullableDateTime(reader, "LastBalanceUpdate");
            // The "Deleted" column fills IsDeleted. A deleted row is still mapped in full.
            person.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
            person.DateHistoryApproved = ReaderConversion.ToNullableDateTime(reader, "DateHistoryApproved");
            person.DateHistoryRevoked = ReaderConversion.ToNullableDateTime(reader, "DateHistoryRevoked");
            // History approval and revocation dates are nullable and read independently of the
            // HistoryEnabled flag. This method does not check whether they agree.
            person.HistoryEnabled = ReaderConversion.ToBool(reader, "HistoryEnabled");
            // A null AutomationPausedUntil means no pause date is stored.
            person.AutomationPausedUntil = ReaderConversion.ToNullableDateTime(reader, "AutomationPausedUntil");
            person.IsFiscalUnity = ReaderConversion.ToBool(reader, "IsFiscalUnity");
            // Kickback settings cover seven article categories: Undefined, Rental, Selling, Crew,
            // Transport, Consumable and Stockless. Each category has a ToBool flag, a decimal
            // margin and a ToBool flag choosing turnover as the base.
            person.UndefinedArticleIsKickbackable = ReaderConversion.ToBool(reader, "UndefinedArticleIsKickbackable");
            person.RentalArticleIsKickbackable = ReaderConversion.ToBool(reader, "RentalArticleIsKickbackable");
            person.SellingArticleIsKickbackable = ReaderConversion.ToBool(reader, "SellingArticleIsKickbackable");
            person.CrewArticleIsKickbackable = ReaderConversion.ToBool(reader, "CrewArticleIsKickbackable");
            person.TransportArticleIsKickbackable = ReaderConversion.ToBool(reader, "TransportArticleIsKickbackable");
            person.ConsumableArticleIsKickbackable = ReaderConversion.ToBool(reader, "ConsumableArticleIsKickbackable");
            person.StocklessArticleIsKickbackable = ReaderConversion.ToBool(reader, "StocklessArticleIsKickbackable");
            // The margins are read as decimals, one per category, in the same category order as
            // the flags above.
            person.UndefinedArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "UndefinedArticleKickbackMarge");
            person.RentalArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "RentalArticleKickbackMarge");
            person.SellingArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "SellingArticleKickbackMarge");
            person.CrewArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "CrewArticleKickbackMarge");
            person.TransportArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "TransportArticleKickbackMarge");
            person.ConsumableArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "ConsumableArticleKickbackMarge");
            person.StocklessArticleKickbackMarge = ReaderConversion.ToDecimal(reader, "StocklessArticleKickbackMarge");
            // The third setting for each category is read with ToBool, in the same category order.
            person.UndefinedArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "UndefinedArticleKickbackBaseIsTurnover");
            person.RentalArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "RentalArticleKickbackBaseIsTurnover");
            person.SellingArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "SellingArticleKickbackBaseIsTurnover");
            person.CrewArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "CrewArticleKickbackBaseIsTurnover");
            person.TransportArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "TransportArticleKickbackBaseIsTurnover");
            person.ConsumableArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "ConsumableArticleKickbackBaseIsTurnover");
            person.StocklessArticleKickbackBaseIsTurnover = ReaderConversion.ToBool(reader, "StocklessArticleKickbackBaseIsTurnover");
            // The loading date is nullable. LoadingType, TruckApproachType and CustomerType are
            // mapped from integer codes through their enum collections.
            person.LoadingDateTime = ReaderConversion.ToNullableDateTime(reader, "LoadingDateTime");
            person.LoadingType = StaticTranslatableEnumCollection<LoadingType>.GetObject(ReaderConversion.ToInt32(reader, "LoadingType"));
            person.TruckApproachType = StaticTranslatableEnumCollection<TruckApproachType>.GetObject(ReaderConversion.ToInt32(reader, "TruckApproachType"));
            person.CustomerType = StaticTranslatableEnumCollection<CustomerType>.GetObject(ReaderConversion.ToInt32(reader, "CustomerType"));
            // ForkLifterAvailable, PaysRelease and MonthlyInvoice use ToBool, not the integer == 1
            // rule.
            person.ForkLifterAvailable = ReaderConversion.ToBool(reader, "ForkLifterAvailable");
            person.PaysRelease = ReaderConversion.ToBool(reader, "PaysRelease");
            person.MonthlyInvoice = ReaderConversion.ToBool(reader, "MonthlyInvoice");
            person.Directions = ReaderConversion.ToString(reader, "Directions");
            person.DeliveryInformation = ReaderConversion.ToString(reader, "DeliveryInformation");
            // Legal form and default client stay as hashcode strings.
            person.LegalFormHashcode = ReaderConversion.ToString(reader, "LegalFormHashcode");
            person.DefaultClientHashcode = ReaderConversion.ToString(reader, "DefaultClientHashcode");
            // The identity, register, court and tax identifiers are copied as plain strings with
            // no validation in this method.
            person.IdentityCardNumber = ReaderConversion.ToString(reader, "IdentityCardNumber");
            person.RegisterNumber = ReaderConversion.ToString(reader, "RegisterNumber");
            person.LocalCourt = ReaderConversion.ToString(reader, "LocalCourt");
            person.TaxNumber = ReaderConversion.ToString(reader, "TaxNumber");
            person.VATIDNumber = ReaderConversion.ToString(reader, "VATIDNumber");
            person.LeitwegId = ReaderConversion.ToString(reader, "LeitwegId");
            person.IsPersonallyLiablePartner = ReaderConversion.ToBool(reader, "IsPersonallyLiablePartner");
            // Department and insurance are stored as hashcode references.
            person.DepartmentHashcode = ReaderConversion.ToString(reader, "DepartmentHashcode");
            person.InsuranceHashcode = ReaderConversion.ToString(reader, "InsuranceHashcode");
            // The archive flag and its nullable date are read independently, so a row can carry a
            // date while IsArchived is false.
            person.IsArchived = ReaderConversion.ToBool(reader, "IsArchived");
            person.DateArchived = ReaderConversion.ToNullableDateTime(reader, "DateArchived");
        }
    }
}
#endregion Definition
