/*
 * Builds the import column catalogue for Person. Each ImportableProperty pairs a Person property
 * name with a display name looked up in the configured translations, plus a conversion-type tag
 * for incoming values. Text, number and bool fields also get a generic PropertyType. The
 * Accounting, Tax and Payment entries come in name/value pairs that share a PropertyGroup.
 * Lookup-style fields, such as price groups and payment, tax, terms and shipping settings for each
 * business area, get dedicated conversion types instead of a generic PropertyType. The whole list
 * is rebuilt every time ImportableProperties is read, so its display names follow whatever
 * translation collection the configuration holds at that moment.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, System.IComparable,
        IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
    {
        /// <summary>
        /// Expression-bodied, so it reads Configuration.Instance.TranslationCollection again on
        /// every use rather than holding one reference. Each GetTranslation call in the getter
        /// below therefore uses the collection that is current while the list is being built.
        /// Because the list is rebuilt on each read, a later read picks up a changed collection.
        /// </summary>
        private static Models.Translation.TranslationCollection TranslationCollection => Models.Config.Configuration.Instance.TranslationCollection;

        /// <summary>
        /// Static and shared by all Person instances. It describes which Person properties an
        /// import can target, not any one person's values. Entries appear in the order they are
        /// written here, because List keeps insertion order. Each entry's Property string must
        /// match a Person member name exactly as spelled. The Name string is only the translated
        /// label built from a translation key.
        /// </summary>
        public static List<ImportableProperty> ImportableProperties
        {
            // The getter does no cache check. Every read creates a new list, new entry objects and
            // new translation lookups. Most entries make one GetTranslation call. The grouped
            // Accounting, Tax and Payment entries make two, for example "GridTaxName" and
            // "ImportGroupTax". Reading the property inside a loop repeats all of this work on
            // each pass.
            get
            {
                // The entries follow a fixed pairing. ImportConversionType.String goes with
                // PropertyType.Text, Number with Decimal, Bool with Bool, Country with
                // PersonCountry, PriceGroup with PersonPriceGroup, and TranslatableEnum with
                // Integer. Only entries with IsConvertableToGenericProperty set also set a
                // PropertyType. The remaining entries leave both unset: Gender, Sex, Title,
                // Language, the grouped pairs, the *FullText conversions, the matching and
                // variation entries, Notice and Currency. PersonGroup alone names a
                // GenericProperty, "PersonGroupHashcode", which differs from its Property name.
                // Grouped entries format their label as "{0} ({1})". If the two keys translate to
                // "Tax name" and "Tax", the label becomes "Tax name (Tax)".
                _importableProperties = new List<ImportableProperty>
                {
                    new ImportableProperty
                    {
                        // Hashcode is the only entry marked IsIdentifier, and it is read with the
                        // plain String conversion. It is also the only entry without a
                        // translation-independent PropertyType that still sits outside every
                        // group. CustomerNumber, further down, is the only entry that sets
                        // IsRequired to true. Lastname and VAT set it explicitly to false, and
                        // every other entry leaves it at its default.
                        IsIdentifier = true,
                        Property = "Hashcode",
                        Name = TranslationCollection.GetTranslation("Hashcode"),
                        ConversionType = ImportConversionType.String,
                    },
                    new ImportableProperty
                    {
                        Property = "Company",
                        Name = TranslationCollection.GetTranslation("Company"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Name2",
                        Name = TranslationCollection.GetTranslation("Name2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Street",
                        Name = TranslationCollection.GetTranslation("Street"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Zipcode",
                        Name = TranslationCollection.GetTranslation("Zipcode"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "City",
                        Name = TranslationCollection.GetTranslation("City"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Country",
                        Name = TranslationCollection.GetTranslation("Country"),
                        ConversionType = ImportConversionType.Country,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonCountry
                    },
                    new ImportableProperty
                    {
                        Property = "AddressAddition",
                        Name = TranslationCollection.GetTranslation("AddressAddition"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "AddressAddition2",
                        Name = TranslationCollection.GetTranslation("AddressAddition2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "AddressAddition3",
                        Name = TranslationCollection.GetTranslation("AddressAddition3"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Gender",
                        Name = TranslationCollection.GetTranslation("Gender"),
                        ConversionType = ImportConversionType.Gender,
                    },
                    new ImportableProperty
                    {
                        Property = "Sex",
                        Name = TranslationCollection.GetTranslation("GridSex"),
                        ConversionType = ImportConversionType.String,
                    },
                    new ImportableProperty
                    {
                        Property = "Title",
                        Name = TranslationCollection.GetTranslation("Title"),
                        ConversionType = ImportConversionType.Title,
                    },
                    new ImportableProperty
                    {
                        Property = "Firstname",
                        Name = TranslationCollection.GetTranslation("Firstname"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        IsRequired = false,
                        Property = "Lastname",
                        Name = TranslationCollection.GetTranslation("Lastname"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Tel",
                        Name = TranslationCollection.GetTranslation("Tel"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Tel2",
                        Name = TranslationCollection.GetTranslation("Tel2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Mobile",
                        Name = TranslationCollection.GetTranslation("Mobile"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                     new ImportableProperty
                    {
                        Property = "PhoneIsBlocked",
                        Name = TranslationCollection.GetTranslation("GridPhoneIsBlocked"),
                        ConversionType = ImportConversionType.Bool,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Bool
                    },
                    new ImportableProperty
                    {
                        Property = "Position",
                        Name = TranslationCollection.GetTranslation("GridPosition"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Fax",
                        Name = TranslationCollection.GetTranslation("Fax"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Email",
                        Name = TranslationCollection.GetTranslation("Email"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "WebAddress",
                        Name = TranslationCollection.GetTranslation("WebAddress"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "CustomerNumber",
                        Name = TranslationCollection.GetTranslation("CustomerNumber"),
                        ConversionType = ImportConversionType.String,
                        IsRequired = true,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "PersonGroup",
                        Name = TranslationCollection.GetTranslation("PersonGroup"),
                        ConversionType = ImportConversionType.PersonGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPersonGroup,
                        GenericProperty = "PersonGroupHashcode"
                    },
                    new ImportableProperty
                    {
                        Property = "DataWarehouseCustClass",
                        Name = TranslationCollection.GetTranslation("DataWarehouseCustClass"),
                        ConversionType = ImportConversionType.TranslatableEnum,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Integer
                    },
                    new ImportableProperty
                    {
                        Property = "Addition",
                        Name = TranslationCollection.GetTranslation("Addition"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Addition2",
                        Name = TranslationCollection.GetTranslation("Addition2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Addition3",
                        Name = TranslationCollection.GetTranslation("Addition3"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "CustomerSince",
                        Name = TranslationCollection.GetTranslation("CustomerSince"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Birthday",
                        Name = TranslationCollection.GetTranslation("Birthday"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "AdvertisingAllowed",
                        Name = TranslationCollection.GetTranslation("AdvertisingAllowed"),
                        ConversionType = ImportConversionType.Bool,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Bool
                    },
                    new ImportableProperty
                    {
                        Property = "Details",
                        Name = TranslationCollection.GetTranslation("Details"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Block",
                        Name = TranslationCollection.GetTranslation("Block"),
                        ConversionType = ImportConversionType.Bool,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Bool
                    },
                    new ImportableProperty
                    {
                        Property = "CreditLimit",
                        Name = TranslationCollection.GetTranslation("CreditLimit"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountRentalMaterial",
                        Name = TranslationCollection.GetTranslation("DiscountRentalMaterial"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountSaleMaterial",
                        Name = TranslationCollection.GetTranslation("DiscountSaleMaterial"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountConsumables",
                        Name = TranslationCollection.GetTranslation("DiscountConsumables"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountStaff",
                        Name = TranslationCollection.GetTranslation("DiscountStaff"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountTransport",
                        Name = TranslationCollection.GetTranslation("DiscountTransport"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "DiscountService",
                        Name = TranslationCollection.GetTranslation("DiscountService"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "TargetMargin",
                        Name = TranslationCollection.GetTranslation("TargetMargin"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "Delcredere",
                        Name = TranslationCollection.GetTranslation("Delcredere"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "CentralRegulationDiscount",
                        Name = TranslationCollection.GetTranslation("CentralRegulationDiscount"),
                        ConversionType = ImportConversionType.Number,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Decimal
                    },
                    new ImportableProperty
                    {
                        Property = "AccountingName",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridAccountingName"), TranslationCollection.GetTranslation("ImportGroupAccounting")),
                        PropertyGroup = "Accounting",
                        ConversionType = ImportConversionType.Accounting
                    },
                    new ImportableProperty
                    {
                        Property = "AccountingNumber",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridAccountingNumber"), TranslationCollection.GetTranslation("ImportGroupAccounting")),
                        PropertyGroup = "Accounting",
                        ConversionType = ImportConversionType.Accounting
                    },
                    new ImportableProperty
                    {
                        Property = "BankCode",
                        Name = TranslationCollection.GetTranslation("BankCode"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankName",
                        Name = TranslationCollection.GetTranslation("BankName"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankAccountNumber",
                        Name = TranslationCollection.GetTranslation("BankAccountNumber"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankIBAN",
                        Name = TranslationCollection.GetTranslation("BankIBAN"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankBIC",
                        Name = TranslationCollection.GetTranslation("BankBIC"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankAccountHolder",
                        Name = TranslationCollection.GetTranslation("BankAccountHolder"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankPayPal",
                        Name = TranslationCollection.GetTranslation("BankPayPal"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankCode2",
                        Name = TranslationCollection.GetTranslation("BankCode2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankName2",
                        Name = TranslationCollection.GetTranslation("BankName2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankAccountNumber2",
                        Name = TranslationCollection.GetTranslation("BankAccountNumber2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankIBAN2",
                        Name = TranslationCollection.GetTranslation("BankIBAN2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankBIC2",
                        Name = TranslationCollection.GetTranslation("BankBIC2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankAccountHolder2",
                        Name = TranslationCollection.GetTranslation("BankAccountHolder2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "BankPayPal2",
                        Name = TranslationCollection.GetTranslation("BankPayPal2"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        IsRequired = false,
                        Property = "VAT",
                        Name = TranslationCollection.GetTranslation("VAT"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "TaxName",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridTaxName"), TranslationCollection.GetTranslation("ImportGroupTax")),
                        PropertyGroup = "Tax",
                        ConversionType = ImportConversionType.Tax
                    },
                    new ImportableProperty
                    {
                        Property = "TaxValue",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridTaxValue"), TranslationCollection.GetTranslation("ImportGroupTax")),
                        PropertyGroup = "Tax",
                        ConversionType = ImportConversionType.Tax
                    },
                    new ImportableProperty
                    {
                        Property = "PaymentName",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridPaymentName"), TranslationCollection.GetTranslation("ImportGroupPayment")),
                        PropertyGroup = "Payment",
                        ConversionType = ImportConversionType.Payment
                    },
                    new ImportableProperty
                    {
                        Property = "PaymentValue",
                        Name = string.Format("{0} ({1})", TranslationCollection.GetTranslation("GridPaymentValue"), TranslationCollection.GetTranslation("ImportGroupPayment")),
                        PropertyGroup = "Payment",
                        ConversionType = ImportConversionType.Payment
                    },
                    new ImportableProperty
                    {
                        Property = "AccountNumber",
                        Name = TranslationCollection.GetTranslation("GridAccountNumber"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Block",
                        Name = TranslationCollection.GetTranslation("GridPersonIsBlocked"),
                        ConversionType = ImportConversionType.Bool,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Bool
                    },
                    new ImportableProperty
                    {
                        Property = "IsFiscalUnity",
                        Name = TranslationCollection.GetTranslation("GridFiscalUnity"),
                        ConversionType = ImportConversionType.Bool,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Bool
                    },
                    new ImportableProperty
                    {
                        Property = "Language",
                        Name = TranslationCollection.GetTranslation("GridLanguage"),
                        ConversionType = ImportConversionType.Language,
                    },
                    new ImportableProperty
                    {
                        Property = "PriceGroup",
                        Name = TranslationCollection.GetTranslation("GridRentalPriceGroup"),
                        ConversionType = ImportConversionType.PriceGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPriceGroup
                    },
                    new ImportableProperty
                    {
                        Property = "SellingPriceGroup",
                        Name = TranslationCollection.GetTranslation("GridSellingPriceGroup"),
                        ConversionType = ImportConversionType.PriceGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPriceGroup
                    },
                    new ImportableProperty
                    {
                        Property = "CharterPriceGroup",
                        Name = TranslationCollection.GetTranslation("GridCharterPriceGroup"),
                        ConversionType = ImportConversionType.PriceGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPriceGroup
                    },
                    new ImportableProperty
                    {
                        Property = "PurchasePriceGroup",
                        Name = TranslationCollection.GetTranslation("GridPurchasePriceGroup"),
                        ConversionType = ImportConversionType.PriceGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPriceGroup
                    },
                    new ImportableProperty
                    {
                        Property = "ServicePriceGroup",
                        Name = TranslationCollection.GetTranslation("GridServicePriceGroup"),
                        ConversionType = ImportConversionType.PriceGroup,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.PersonPriceGroup
                    },
                    new ImportableProperty
                    {
                        Property = "PersonVariation",
                        Name = TranslationCollection.GetTranslation("GridPersonVariation"),
                        ConversionType = ImportConversionType.PersonVariation
                    },
                    new ImportableProperty
                    {
                        Property = "Payment",
                        Name = TranslationCollection.GetTranslation("GridRentalPayment"),
                        ConversionType = ImportConversionType.PaymentFullText
                    },
                    new ImportableProperty
                    {
                        Property = "SellingPayment",
                        Name = TranslationCollection.GetTranslation("GridSellingPayment"),
                        ConversionType = ImportConversionType.PaymentFullText
                    },
                    new ImportableProperty
                    {
                        Property = "CharterPayment",
                        Name = TranslationCollection.GetTranslation("GridCharterPayment"),
                        ConversionType = ImportConversionType.PaymentFullText
                    },
                    new ImportableProperty
                    {
                        Property = "PurchasePayment",
                        Name = TranslationCollection.GetTranslation("GridPurchasePayment"),
                        ConversionType = ImportConversionType.PaymentFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ServicePayment",
                        Name = TranslationCollection.GetTranslation("GridServicePayment"),
                        ConversionType = ImportConversionType.PaymentFullText
                    },
                    new ImportableProperty
                    {
                        Property = "Tax",
                        Name = TranslationCollection.GetTranslation("GridRentalTax"),
                        ConversionType = ImportConversionType.TaxFullText
                    },
                    new ImportableProperty
                    {
                        Property = "SellingTax",
                        Name = TranslationCollection.GetTranslation("GridSellingTax"),
                        ConversionType = ImportConversionType.TaxFullText
                    },
                    new ImportableProperty
                    {
                        Property = "CharterTax",
                        Name = TranslationCollection.GetTranslation("GridCharterTax"),
                        ConversionType = ImportConversionType.TaxFullText
                    },
                    new ImportableProperty
                    {
                        Property = "PurchaseTax",
                        Name = TranslationCollection.GetTranslation("GridPurchaseTax"),
                        ConversionType = ImportConversionType.TaxFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ServiceTax",
                        Name = TranslationCollection.GetTranslation("GridServiceTax"),
                        ConversionType = ImportConversionType.TaxFullText
                    },
                    new ImportableProperty
                    {
                        Property = "Terms",
                        Name = TranslationCollection.GetTranslation("GridRentalTerms"),
                        ConversionType = ImportConversionType.TermsFullText
                    },
                    new ImportableProperty
                    {
                        Property = "SellingTerms",
                        Name = TranslationCollection.GetTranslation("GridSellingTerms"),
                        ConversionType = ImportConversionType.TermsFullText
                    },
                    new ImportableProperty
                    {
                        Property = "CharterTerms",
                        Name = TranslationCollection.GetTranslation("GridCharterTerms"),
                        ConversionType = ImportConversionType.TermsFullText
                    },
                    new ImportableProperty
                    {
                        Property = "PurchaseTerms",
                        Name = TranslationCollection.GetTranslation("GridPurchaseTerms"),
                        ConversionType = ImportConversionType.TermsFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ServiceTerms",
                        Name = TranslationCollection.GetTranslation("GridServiceTerms"),
                        ConversionType = ImportConversionType.TermsFullText
                    },
                    new ImportableProperty
                    {
                        Property = "Shipping",
                        Name = TranslationCollection.GetTranslation("GridRentalShipping"),
                        ConversionType = ImportConversionType.ShippingFullText
                    },
                    new ImportableProperty
                    {
                        Property = "SellingShipping",
                        Name = TranslationCollection.GetTranslation("GridSellingShipping"),
                        ConversionType = ImportConversionType.ShippingFullText
                    },
                    new ImportableProperty
                    {
                        Property = "CharterShipping",
                        Name = TranslationCollection.GetTranslation("GridCharterShipping"),
                        ConversionType = ImportConversionType.ShippingFullText
                    },
                    new ImportableProperty
                    {
                        Property = "PurchaseShipping",
                        Name = TranslationCollection.GetTranslation("GridPurchaseShipping"),
                        ConversionType = ImportConversionType.ShippingFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ServiceShipping",
                        Name = TranslationCollection.GetTranslation("GridServiceShipping"),
                        ConversionType = ImportConversionType.ShippingFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ShippingReturn",
                        Name = TranslationCollection.GetTranslation("GridRentalShippingReturn"),
                        ConversionType = ImportConversionType.ShippingReturnFullText
                    },
                    new ImportableProperty
                    {
                        Property = "PurchaseShippingReturn",
                        Name = TranslationCollection.GetTranslation("GridPurchaseShippingReturn"),
                        ConversionType = ImportConversionType.ShippingReturnFullText
                    },
                    new ImportableProperty
                    {
                        Property = "ServiceShippingReturn",
                        Name = TranslationCollection.GetTranslation("GridServiceShippingReturn"),
                        ConversionType = ImportConversionType.ShippingReturnFullText
                    },
                    new ImportableProperty
                    {
                        Property = "Popup",
                        Name = TranslationCollection.GetTranslation("GridPopup"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "InvoiceEmail",
                        Name = TranslationCollection.GetTranslation("GridInvoiceEmail"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "ContactMatching",
                        Name = TranslationCollection.GetTranslation("GridPersonNumberContactMatching"),
                        ConversionType = ImportConversionType.PersonContactMatching
                    },
                    new ImportableProperty
                    {
                        Property = "AddressMatching",
                        Name = TranslationCollection.GetTranslation("GridPersonNumberAddressMatching"),
                        ConversionType = ImportConversionType.PersonAddressMatching
                    },
                    new ImportableProperty
                    {
                        Property = "AddressDefaultProcessVariation",
                        Name = TranslationCollection.GetTranslation("GridPersonAddressDefaultVariation"),
                        ConversionType = ImportConversionType.PersonAddressDefaultVariation
                    },
                    new ImportableProperty
                    {
                        Property = "CustomerNumberForSupplier",
                        Name = TranslationCollection.GetTranslation("GridPersonCustomerNumberForSupplier"),
                        ConversionType = ImportConversionType.String,
                        IsConvertableToGenericProperty = true,
                        PropertyType = PropertyType.Text
                    },
                    new ImportableProperty
                    {
                        Property = "Notice",
                        Name = TranslationCollection.GetTranslation("GridNotice"),
                        ConversionType = ImportConversionType.Notice,
                    },
                    new ImportableProperty
                    {
                        Property = "Currency",
                        Name = TranslationCollection.GetTranslation("GridCurrency"),
                        ConversionType = ImportConversionType.Currency,
                    }
                };
                // This returns the list that was just built, which is also the object now held in
                // _importableProperties. The next read of the property replaces that field with
                // another new list. A caller that kept an earlier list keeps its own copy of the
                // entries, and later reads do not change it.
                return _importableProperties;
            }
        }
    }
}
