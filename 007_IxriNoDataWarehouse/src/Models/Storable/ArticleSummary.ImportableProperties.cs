/*
 * Declares which article summary properties an import can fill and how each one is read. Each
 * entry pairs a property name with a translated display name and a conversion kind, and some also
 * carry identifier, required or grouping settings. The getter rebuilds the whole list on every
 * read, translating keys through the configured translation collection at that moment, and stores
 * it in the _importableProperties field before returning it. Fixed entries come first in a set
 * order, and the instance's translatable properties are appended last as plain string columns.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary : Generator.StorableBase, IImportable, IExportable,
        Interfaces.ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        /// <summary>
        /// Every read builds a new list, so its cost grows with the entry count and it should not
        /// be read in a tight loop. Callers that kept an earlier list hold the old instance,
        /// because the field is replaced rather than cleared. Changing the active translations or
        /// the required-field settings takes effect on the next read, not on lists already handed
        /// out.
        /// </summary>
        public List<ImportableProperty> ImportableProperties
        {
            get
            {
                // Resolves a translation key through the singleton configuration on each call.
                // Nothing is cached here, so the getter performs one lookup per Translate call and
                // two per Grouped call.
                string Translate(string key) =>
                    Configuration.Instance.TranslationCollection.GetTranslation(key);

                // Builds a display name as "translated key (translated group key)". For example,
                // if GridTaxName translates to "Tax name" and ImportGroupTax to "Tax", the result
                // is "Tax name (Tax)". Entries that share a group then read alike in a column
                // picker.
                string Grouped(string key, string groupKey) =>
                    string.Format("{0} ({1})", Translate(key), Translate(groupKey));

                // A fresh list replaces whatever the field held, so entries never pile up across
                // reads. Insertion order below is the order callers see.
                _importableProperties = new List<ImportableProperty>();

                // Hashcode is one of four entries marked IsIdentifier, along with Name,
                // ArticleType and Barcode. It has its own predicate, ImportHashcodePredicate, and
                // unlike Name and ArticleType it does not set IsRequired.
                _importableProperties.Add(new ImportableProperty
                {
                    IsIdentifier = true,
                    IdentifierPredicate = ImportHashcodePredicate,
                    Property = "Hashcode",
                    Name = Translate("Hashcode"),
                    ConversionType = ImportConversionType.String
                });
                // Name is both required and an identifier, but it sets no IdentifierPredicate and
                // no IdentifierGroups, unlike the identifiers around it. Its display text comes
                // from the key GridName, not from a key equal to the property name.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "Name",
                    Name = Translate("GridName"),
                    ConversionType = ImportConversionType.String,
                    IsRequired = true,
                    IsIdentifier = true
                });
                // ArticleType is required and an identifier, with its own predicate, and it
                // belongs to identifier group "ArticleByManufacturer". That group is shared only
                // with Barcode, so the two carry the same group name. Changing the string in one
                // place but not the other separates them.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "ArticleType",
                    Name = Translate("GridArticleType"),
                    ConversionType = ImportConversionType.ArticleType,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string> { "ArticleByManufacturer" },
                    IdentifierPredicate = ImportArticleTypePredicate
                });
                // Reads the management type through its own conversion kind, which is named
                // ArticleManagmentType in the enum and must be written exactly so.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "ManagementType",
                    Name = Translate("GridArticleManagementType"),
                    ConversionType = ImportConversionType.ArticleManagmentType
                });
                // Unlike the fixed IsRequired flags, this one is asked of
                // RequiredFieldValidationController for owner type ArticleSummary and field
                // "ArticleGroup" on each read. A change to that setting shows up the next time the
                // list is built.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "ArticleGroup",
                    Name = Translate("GridArticleGroup"),
                    ConversionType = ImportConversionType.ArticleGroup,
                    IsRequired = RequiredFieldValidationController.IsRequired(OwnerType.ArticleSummary, "ArticleGroup")
                });
                // The serial number is taken as a plain string with no identifier role, so it does
                // not take part in matching the way Barcode does.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "SerialNumber",
                    Name = Translate("GridSerialNumber"),
                    ConversionType = ImportConversionType.String
                });
                // Barcode is an identifier in group "ArticleByManufacturer" with
                // ImportBarcodePredicate. It is the only identifier here that sets neither
                // IsRequired nor a fixed true value, so an import row may leave it empty.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "Barcode",
                    Name = Translate("GridBarcode"),
                    ConversionType = ImportConversionType.String,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string> { "ArticleByManufacturer" },
                    IdentifierPredicate = ImportBarcodePredicate
                });
                // Item and case dimensions and weights are all read as numbers with no grouping,
                // so each column maps on its own.
                _importableProperties.Add(new ImportableProperty { Property = "Width", Name = Translate("GridWidth"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Length", Name = Translate("GridLength"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Height", Name = Translate("GridHeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Weight", Name = Translate("GridWeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "CaseWidth", Name = Translate("GridCaseWidth"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "CaseLength", Name = Translate("GridCaseLength"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "CaseHeight", Name = Translate("GridCaseHeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "CaseWeight", Name = Translate("GridCaseWeight"), ConversionType = ImportConversionType.Number });
                // The three Addition fields are independent string columns, each with a matching
                // Grid key.
                _importableProperties.Add(new ImportableProperty { Property = "Addition", Name = Translate("GridAddition"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Addition2", Name = Translate("GridAddition2"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Addition3", Name = Translate("GridAddition3"), ConversionType = ImportConversionType.String });
                // AmountFormula takes its display text from the tooltip key AmountFormulaToolTip
                // rather than a Grid key, so the column label matches that tooltip's text.
                _importableProperties.Add(new ImportableProperty { Property = "AmountFormula", Name = Translate("AmountFormulaToolTip"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Details", Name = Translate("GridDetails"), ConversionType = ImportConversionType.String });
                // The normalized average purchasing price and the exchange factor are separate
                // numeric columns. PurchasingCurrency on the next entry uses its own Currency
                // conversion instead of a plain string.
                _importableProperties.Add(new ImportableProperty { Property = "AveragePurchasingPriceNormalized", Name = Translate("GridAveragePurchasingPriceNormalized"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "CurrencyExchangeFactor", Name = Translate("GridCurrencyExchangeFactor"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "PurchasingCurrency", Name = Translate("GridPurchasingCurrency"), ConversionType = ImportConversionType.Currency });

                // TaxName and TaxValue share PropertyGroup "Tax" and the group label
                // ImportGroupTax. This pair is distinct from the later "Tax" entry, which uses the
                // TaxFullText conversion and no group.
                _importableProperties.Add(new ImportableProperty { Property = "TaxName", Name = Grouped("GridTaxName", "ImportGroupTax"), PropertyGroup = "Tax", ConversionType = ImportConversionType.Tax });
                _importableProperties.Add(new ImportableProperty { Property = "TaxValue", Name = Grouped("GridTaxValue", "ImportGroupTax"), PropertyGroup = "Tax", ConversionType = ImportConversionType.Tax });

                // Each expense and income account appears as a Name/Number pair under one
                // PropertyGroup, with eight groups in total. Both halves of a pair use the same
                // group label key, so, for example, the national expense pair reads "name (group)"
                // and "number (group)" with one shared group text. A new account kind needs both
                // entries and a matching group string.
                _importableProperties.Add(new ImportableProperty { Property = "NationalExpenseAccountName", Name = Grouped("GridAccountingName", "ImportGroupNationalExpenseAccount"), PropertyGroup = "NationalExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "NationalExpenseAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupNationalExpenseAccount"), PropertyGroup = "NationalExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "InternationalExpenseAccountName", Name = Grouped("GridAccountingName", "ImportGroupInternationalExpenseAccount"), PropertyGroup = "InternationalExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "InternationalExpenseAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupInternationalExpenseAccount"), PropertyGroup = "InternationalExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "EconomicUnionExpenseAccountName", Name = Grouped("GridAccountingName", "ImportGroupEconomicUnionExpenseAccount"), PropertyGroup = "EconomicUnionExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "EconomicUnionExpenseAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupEconomicUnionExpenseAccount"), PropertyGroup = "EconomicUnionExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "FiscalUnityExpenseAccountName", Name = Grouped("GridAccountingName", "ImportGroupFiscalUnityExpenseAccount"), PropertyGroup = "FiscalUnityExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "FiscalUnityExpenseAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupFiscalUnityExpenseAccount"), PropertyGroup = "FiscalUnityExpenseAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "NationalIncomeAccountName", Name = Grouped("GridAccountingName", "ImportGroupNationalIncomeAccount"), PropertyGroup = "NationalIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "NationalIncomeAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupNationalIncomeAccount"), PropertyGroup = "NationalIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "InternationalIncomeAccountName", Name = Grouped("GridAccountingName", "ImportGroupInternationalIncomeAccount"), PropertyGroup = "InternationalIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "InternationalIncomeAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupInternationalIncomeAccount"), PropertyGroup = "InternationalIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "EconomicUnionIncomeAccountName", Name = Grouped("GridAccountingName", "ImportGroupEconomicUnionIncomeAccount"), PropertyGroup = "EconomicUnionIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "EconomicUnionIncomeAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupEconomicUnionIncomeAccount"), PropertyGroup = "EconomicUnionIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "FiscalUnityIncomeAccountName", Name = Grouped("GridAccountingName", "ImportGroupFiscalUnityIncomeAccount"), PropertyGroup = "FiscalUnityIncomeAccount", ConversionType = ImportConversionType.Accounting });
                _importableProperties.Add(new ImportableProperty { Property = "FiscalUnityIncomeAccountNumber", Name = Grouped("GridAccountingNumber", "ImportGroupFiscalUnityIncomeAccount"), PropertyGroup = "FiscalUnityIncomeAccount", ConversionType = ImportConversionType.Accounting });

                // The proposed rental price, minimum quantity, flags and info texts that follow
                // are ungrouped single columns.
                _importableProperties.Add(new ImportableProperty { Property = "CalculatedProposedRentalPrice", Name = Translate("GridCalculatedProposedRentalPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "MinimumQuantity", Name = Translate("GridMinimumQuantity"), ConversionType = ImportConversionType.Number });
                // DefaultDaily is labelled with the key GridUseDefaultPrice and read as a boolean.
                _importableProperties.Add(new ImportableProperty { Property = "DefaultDaily", Name = Translate("GridUseDefaultPrice"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "IsGrossPrice", Name = Translate("GridIsGrossPrice"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Info", Name = Translate("GridInfo"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Info2", Name = Translate("GridInfo2"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Info3", Name = Translate("GridInfo3"), ConversionType = ImportConversionType.String });
                // ArticleVariation is the third entry with a fixed IsRequired = true, after Name
                // and ArticleType. It has its own conversion kind and no identifier role.
                _importableProperties.Add(new ImportableProperty { Property = "ArticleVariation", Name = Translate("GridArticleVariation"), ConversionType = ImportConversionType.ArticleVariation, IsRequired = true });
                // DynamicUnit and the later Unit entry both use the Unit conversion.
                // SecondaryUnit, by contrast, is read as a plain string.
                _importableProperties.Add(new ImportableProperty { Property = "DynamicUnit", Name = Translate("GridDynamicUnit"), ConversionType = ImportConversionType.Unit });
                _importableProperties.Add(new ImportableProperty { Property = "ParentContainer", Name = Translate("GridParentContainer"), ConversionType = ImportConversionType.String });

                // Warehouse name, storage place and the three count columns share PropertyGroup
                // "Warehouse". The two default-warehouse entries use PropertyGroup
                // "DefaultWarehouse". All seven show the same ImportGroupWarehouse label, so the
                // display text does not tell the two groups apart; only PropertyGroup does.
                _importableProperties.Add(new ImportableProperty { Property = "WarehouseName", PropertyGroup = "Warehouse", Name = Grouped("GridWarehouse", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                _importableProperties.Add(new ImportableProperty { Property = "WarehouseStoragePlace", PropertyGroup = "Warehouse", Name = Grouped("GridWarehouseStoragePlace", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                // The default-warehouse pair is listed storage place first, then name, the reverse
                // of the Warehouse pair above. List order is what callers see, so moving these
                // changes the displayed column order.
                _importableProperties.Add(new ImportableProperty { Property = "DefaultWarehouseStoragePlace", PropertyGroup = "DefaultWarehouse", Name = Grouped("GridDefaultWarehouseStoragePlace", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                _importableProperties.Add(new ImportableProperty { Property = "DefaultWarehouseName", PropertyGroup = "DefaultWarehouse", Name = Grouped("GridDefaultWarehouse", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                // The current, minimum and maximum article counts all use the
                // WarehouseAndStoragePlace conversion rather than Number, so they are handled with
                // the rest of the Warehouse group.
                _importableProperties.Add(new ImportableProperty { Property = "WarehouseStoragePlaceCount", PropertyGroup = "Warehouse", Name = Grouped("ImportAmountArticles", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                _importableProperties.Add(new ImportableProperty { Property = "WarehouseStoragePlaceMinCount", PropertyGroup = "Warehouse", Name = Grouped("ImportMinAmountArticles", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });
                _importableProperties.Add(new ImportableProperty { Property = "WarehouseStoragePlaceMaxCount", PropertyGroup = "Warehouse", Name = Grouped("ImportMaxAmountArticles", "ImportGroupWarehouse"), ConversionType = ImportConversionType.WarehouseAndStoragePlace });

                // ProfitFactor, then five general prices and five dynamic prices, all read as
                // numbers. General prices take labels from GridPriceNDefaultPrice keys and dynamic
                // prices from GridPriceNHourlyPrice keys, for N from 1 to 5.
                _importableProperties.Add(new ImportableProperty { Property = "ProfitFactor", Name = Translate("GridProfitFactor"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price1GeneralPrice", Name = Translate("GridPrice1DefaultPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price2GeneralPrice", Name = Translate("GridPrice2DefaultPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price3GeneralPrice", Name = Translate("GridPrice3DefaultPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price4GeneralPrice", Name = Translate("GridPrice4DefaultPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price5GeneralPrice", Name = Translate("GridPrice5DefaultPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price1DynamicPrice", Name = Translate("GridPrice1HourlyPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price2DynamicPrice", Name = Translate("GridPrice2HourlyPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price3DynamicPrice", Name = Translate("GridPrice3HourlyPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price4DynamicPrice", Name = Translate("GridPrice4HourlyPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "Price5DynamicPrice", Name = Translate("GridPrice5HourlyPrice"), ConversionType = ImportConversionType.Number });

                // For each price level 1 to 5 there are four boolean flags: general discountable,
                // dynamic discountable, general Skonto and dynamic Skonto. They are listed level
                // by level, so adding a level means four entries in this order.
                _importableProperties.Add(new ImportableProperty { Property = "Price1GeneralIsDiscountable", Name = Translate("GridDefaultPrice1IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price1DynamicIsDiscountable", Name = Translate("GridDynamicPrice1IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price1GeneralSkonto", Name = Translate("GridDefaultPrice1IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price1DynamicSkonto", Name = Translate("GridDynamicPrice1IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price2GeneralIsDiscountable", Name = Translate("GridDefaultPrice2IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price2DynamicIsDiscountable", Name = Translate("GridDynamicPrice2IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price2GeneralSkonto", Name = Translate("GridDefaultPrice2IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price2DynamicSkonto", Name = Translate("GridDynamicPrice2IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price3GeneralIsDiscountable", Name = Translate("GridDefaultPrice3IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price3DynamicIsDiscountable", Name = Translate("GridDynamicPrice3IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price3GeneralSkonto", Name = Translate("GridDefaultPrice3IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price3DynamicSkonto", Name = Translate("GridDynamicPrice3IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price4GeneralIsDiscountable", Name = Translate("GridDefaultPrice4IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price4DynamicIsDiscountable", Name = Translate("GridDynamicPrice4IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price4GeneralSkonto", Name = Translate("GridDefaultPrice4IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price4DynamicSkonto", Name = Translate("GridDynamicPrice4IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price5GeneralIsDiscountable", Name = Translate("GridDefaultPrice5IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price5DynamicIsDiscountable", Name = Translate("GridDynamicPrice5IsDiscountable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price5GeneralSkonto", Name = Translate("GridDefaultPrice5IsSkonto"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Price5DynamicSkonto", Name = Translate("GridDynamicPrice5IsSkonto"), ConversionType = ImportConversionType.Bool });

                // ManufacturerName and Manufacturer are separate string columns and are not
                // identifiers. They are not part of the "ArticleByManufacturer" identifier group
                // despite the group's name.
                _importableProperties.Add(new ImportableProperty { Property = "ManufacturerName", Name = Translate("GridManufacturerName"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Manufacturer", Name = Translate("GridManufacturer"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Taric", Name = Translate("GridTaric"), ConversionType = ImportConversionType.String });
                // Unit uses the Unit conversion. SecondaryUnit is a plain string, and its exchange
                // factor is a separate numeric column.
                _importableProperties.Add(new ImportableProperty { Property = "Unit", Name = Translate("GridUnit"), ConversionType = ImportConversionType.Unit });
                _importableProperties.Add(new ImportableProperty { Property = "SecondaryUnit", Name = Translate("GridSecondaryUnit"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "SecondaryUnitExchangeFactor", Name = Translate("GridSecondaryUnitExchangeFactor"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "IsArchived", Name = Translate("GridIsArchived"), ConversionType = ImportConversionType.Bool });
                // Service delivery, warranty, end-of-life and last-time-buy values use the Date
                // conversion. All other temporal-looking entries here are strings or numbers.
                _importableProperties.Add(new ImportableProperty { Property = "ServiceDeliveredAtDate", Name = Translate("GridServiceDeliveredAtDate"), ConversionType = ImportConversionType.Date });
                _importableProperties.Add(new ImportableProperty { Property = "ServiceWarrantyUntilDate", Name = Translate("GridServiceWarrantyUntilDate"), ConversionType = ImportConversionType.Date });
                _importableProperties.Add(new ImportableProperty { Property = "MaximumDiscount", Name = Translate("GridMaximumDiscount"), ConversionType = ImportConversionType.Number });
                // The web shop and SEO fields are plain strings apart from the visibility flag,
                // which is a boolean, and WebShopPrice, which is a number. Their labels use keys
                // without the Grid prefix.
                _importableProperties.Add(new ImportableProperty { Property = "IsVisibleInWebShop", Name = Translate("GridIsWebShop"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "WebShopDescription", Name = Translate("WebShopDescription"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "WebShopDescription2", Name = Translate("WebShopDescription2"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "WebShopName", Name = Translate("WebShopName"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "WebShopPrice", Name = Translate("WebShopPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "SeoFocusKeyphrase", Name = Translate("SeoFocusKeyphrase"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "SeoTitle", Name = Translate("SeoTitle"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "SeoMetaDescription", Name = Translate("SeoMetaDescription"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "CashbackValue", Name = Translate("GridCashbackValue"), ConversionType = ImportConversionType.Number });
                // CountryOfOrigin has a dedicated Country conversion rather than being stored as
                // text.
                _importableProperties.Add(new ImportableProperty { Property = "CountryOfOrigin", Name = Translate("GridCountryOfOrigin"), ConversionType = ImportConversionType.Country });
                _importableProperties.Add(new ImportableProperty { Property = "EndOfLife", Name = Translate("GridEndOfLife"), ConversionType = ImportConversionType.Date });
                _importableProperties.Add(new ImportableProperty { Property = "LastTimeBuy", Name = Translate("GridLastTimeBuy"), ConversionType = ImportConversionType.Date });
                _importableProperties.Add(new ImportableProperty { Property = "IsNotReturnable", Name = Translate("GridIsNotReturnable"), ConversionType = ImportConversionType.Bool });
                // RentalScale and GenericPropertyValue each have a conversion kind of their own.
                // GenericPropertyValue uses GenericPropertyArticleInstance.
                _importableProperties.Add(new ImportableProperty { Property = "RentalScale", Name = Translate("GridRentalScale"), ConversionType = ImportConversionType.RentalScale });
                _importableProperties.Add(new ImportableProperty { Property = "GenericPropertyValue", Name = Translate("GridGenericPropertyValue"), ConversionType = ImportConversionType.GenericPropertyArticleInstance });
                _importableProperties.Add(new ImportableProperty { Property = "UseSerials", Name = Translate("GridUseSerials"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "UseTransportInsurance", Name = Translate("GridUseTransportInsurance"), ConversionType = ImportConversionType.Bool });
                // This "Tax" entry uses TaxFullText and stands apart from the grouped
                // TaxName/TaxValue pair above. Both ways of supplying tax data are offered as
                // separate columns.
                _importableProperties.Add(new ImportableProperty { Property = "Tax", Name = Translate("GridTaxFullText"), ConversionType = ImportConversionType.TaxFullText });
                // Notice and Trade use conversion kinds named after themselves, so each needs a
                // handler for that kind.
                _importableProperties.Add(new ImportableProperty { Property = "Notice", Name = Translate("GridNotice"), ConversionType = ImportConversionType.Notice });
                _importableProperties.Add(new ImportableProperty { Property = "Trade", Name = Translate("GridTrade"), ConversionType = ImportConversionType.Trade });
                _importableProperties.Add(new ImportableProperty { Property = "IsNotVisible", Name = Translate("GridIsNotVisible"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "IgnoreDimensions", Name = Translate("GridIgnoreDimensions"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "IgnoreWeights", Name = Translate("GridIgnoreWeights"), ConversionType = ImportConversionType.Bool });
                // ScanCodes has its own conversion kind, separate from the Barcode identifier
                // column.
                _importableProperties.Add(new ImportableProperty { Property = "ScanCodes", Name = Translate("GridScanCodes"), ConversionType = ImportConversionType.ScanCodes });
                _importableProperties.Add(new ImportableProperty { Property = "NotEffectsExistingProjectCalculations", Name = Translate("GridNotEffectsExistingProjectCalculations"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "IsRestrictedDisposable", Name = Translate("GridIsRestrictedDisposable"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "AverageReplacementPrice", Name = Translate("GridAverageReplacementPrice"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "AverageInsuranceValue", Name = Translate("GridAverageInsuranceValue"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = "PurchaseQuantityEqualsSalesQuantity", Name = Translate("PurchaseQuantityEqualsSalesQuantity"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "HasWorkingdays", Name = Translate("GridHasWorkingdays"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "IsComponent", Name = Translate("IsComponent"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "HasComponents", Name = Translate("HasComponents"), ConversionType = ImportConversionType.Bool });
                // OwningClient and CurrentClient both use the Client conversion but come from
                // different label keys, GridClient and CurrentClient.
                _importableProperties.Add(new ImportableProperty { Property = "OwningClient", Name = Translate("GridClient"), ConversionType = ImportConversionType.Client });
                _importableProperties.Add(new ImportableProperty { Property = "CurrentClient", Name = Translate("CurrentClient"), ConversionType = ImportConversionType.Client });
                // The formatted info fields are plain strings and are distinct from the Info,
                // Info2 and Info3 entries listed earlier.
                _importableProperties.Add(new ImportableProperty { Property = "FormattedInfo", Name = Translate("GridFormattedInfo"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "FormattedInfo2", Name = Translate("GridFormattedInfo2"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "FormattedInfo3", Name = Translate("GridFormattedInfo3"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "Shortname", Name = Translate("GridShortname"), ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = "IsAccessories", Name = Translate("IsAccessories"), ConversionType = ImportConversionType.Bool });
                // DataWarehouseProdType and DataWarehouseUm are the only entries that set
                // PropertyType, to Integer, alongside the TranslatableEnum conversion.
                // DataWarehouseSubgroup on the next entry is a plain string and sets no
                // PropertyType.
                _importableProperties.Add(new ImportableProperty { Property = "DataWarehouseProdType", Name = Translate("DataWarehouseProdType"), ConversionType = ImportConversionType.TranslatableEnum, PropertyType = Generic.PropertyType.Integer });
                _importableProperties.Add(new ImportableProperty { Property = "DataWarehouseUm", Name = Translate("DataWarehouseUm"), ConversionType = ImportConversionType.TranslatableEnum, PropertyType = Generic.PropertyType.Integer });
                _importableProperties.Add(new ImportableProperty { Property = "DataWarehouseSubgroup", Name = Translate("DataWarehouseSubgroup"), ConversionType = ImportConversionType.String });

                // Appends one string column per translatable property of this instance, after all
                // fixed entries. If none are returned, nothing is added. The names are not
                // compared with the fixed entries, so a translatable property whose name matches a
                // fixed one would appear in the list twice.
                foreach (var translatableProperty in GetTranslatableProperties())
                {
                    // TranslatedName is used as given and not passed through Translate, since it
                    // already holds display text. These entries set no identifier, required or
                    // group values.
                    _importableProperties.Add(new ImportableProperty
                    {
                        Property = translatableProperty.PropertyName,
                        Name = translatableProperty.TranslatedName,
                        ConversionType = ImportConversionType.String
                    });
                }

                // Returns the same list that was just stored in the field, so a caller that
                // changes the returned list also changes the field's contents until the next read
                // rebuilds it.
                return _importableProperties;
            }
        }
    }
}
