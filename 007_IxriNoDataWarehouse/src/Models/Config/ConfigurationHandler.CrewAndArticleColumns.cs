
/*
 * Builds the default column definitions for four data grids: a long crew list, two three-entry
 * lists for skills and statuses, and a large article list. Each private static method creates a
 * new List of new GridColumnRepresentative objects on every call. A caller that reorders, hides or
 * removes entries in one result therefore leaves the next result untouched. Callers pass date and
 * number format strings in, and they reach only the entries built with a format argument. Only the
 * article builder does more than return a literal. It hands its partly built list to
 * GenerateGenericPropertyColumns twice and then appends further entries before returning it.
 */
using IxriNo.DataWarehouse.Models.Enum;

using Newtonsoft.Json;

using OfficeOpenXml;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region PRIVATE STATIC METHODS
        /// <summary>
        /// Returns the crew grid columns as a single list literal, in the written order. Each entry
        /// pairs a property name with a Grid-prefixed code string. Only the first five entries
        /// (Firstname, Lastname, Tel, Email, City) pass true as the third argument, and every other
        /// single-flag entry passes false. PhoneIsBlocked, AdvertisingAllowed and Block are the
        /// only entries using the two-flag form, each with true then false. longDateFormat reaches
        /// only the final two entries, which use the format-string constructor.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortCrewColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Property names and codes usually match once the Grid prefix is removed, but not
            // always. StaticPrice pairs with GridDayRate and CustomerNumber with GridCrewNumber,
            // so searching for a property by its code, or the other way round, can miss these
            // entries. The bank fields come in two parallel runs, plain and suffixed with 2. A
            // field added to one run has no counterpart in the other unless it is added there as
            // well.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Lastname", "GridLastname", true),
                new GridColumnRepresentative("Tel", "GridTel", true),
                new GridColumnRepresentative("Email", "GridEmail", true),
                new GridColumnRepresentative("City", "GridCity", true),
                new GridColumnRepresentative("StaticPrice", "GridDayRate", false),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                new GridColumnRepresentative("Country", "GridCountry", false),
                new GridColumnRepresentative("Company", "GridCompany", false),
                new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false),
                new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false),
                new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false),
                new GridColumnRepresentative("Gender", "GridGender", false),
                new GridColumnRepresentative("Title", "GridTitle", false),
                new GridColumnRepresentative("Tel2", "GridTel2", false),
                new GridColumnRepresentative("Mobile", "GridMobile", false),
                new GridColumnRepresentative("PhoneIsBlocked", "GridPhoneIsBlocked", true, false),
                new GridColumnRepresentative("Fax", "GridFax", false),
                new GridColumnRepresentative("WebAddress", "GridWebAddress", false),
                new GridColumnRepresentative("CustomerNumber", "GridCrewNumber", false),
                new GridColumnRepresentative("PersonGroup", "GridPersonGroup", false),
                new GridColumnRepresentative("Addition", "GridAddition", false),
                new GridColumnRepresentative("Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Addition3", "GridAddition3", false),
                new GridColumnRepresentative("CustomerSince", "GridCustomerSince", false),
                new GridColumnRepresentative("Birthday", "GridBirthday", false),
                new GridColumnRepresentative("VAT", "GridVAT", false),
                new GridColumnRepresentative("AdvertisingAllowed", "GridAdvertisingAllowed", true, false),
                new GridColumnRepresentative("Details", "GridDetails", false),
                new GridColumnRepresentative("Block", "GridBlock", true, false),
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("Shipping", "GridShipping", false),
                new GridColumnRepresentative("Payment", "GridPayment", false),
                new GridColumnRepresentative("Terms", "GridTerms", false),
                new GridColumnRepresentative("CreditLimit", "GridCreditLimit", false),
                new GridColumnRepresentative("DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                new GridColumnRepresentative("DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                new GridColumnRepresentative("DiscountConsumables", "GridDiscountConsumables", false),
                new GridColumnRepresentative("DiscountStaff", "GridDiscountStaff", false),
                new GridColumnRepresentative("DiscountTransport", "GridDiscountTransport", false),
                new GridColumnRepresentative("Accounting", "GridAccounting", false),
                new GridColumnRepresentative("BankCode", "GridBankCode", false),
                new GridColumnRepresentative("BankName", "GridBankName", false),
                new GridColumnRepresentative("BankAccountNumber", "GridBankAccountNumber", false),
                new GridColumnRepresentative("BankIBAN", "GridBankIBAN", false),
                new GridColumnRepresentative("BankBIC", "GridBankBIC", false),
                new GridColumnRepresentative("BankAccountHolder", "GridBankAccountHolder", false),
                new GridColumnRepresentative("BankStreet", "GridBankStreet", false),
                new GridColumnRepresentative("BankZipcode", "GridBankZipcode", false),
                new GridColumnRepresentative("BankCity", "GridBankCity", false),
                new GridColumnRepresentative("BankPayPal", "GridBankPayPal", false),
                new GridColumnRepresentative("BankCode2", "GridBankCode2", false),
                new GridColumnRepresentative("BankName2", "GridBankName2", false),
                new GridColumnRepresentative("BankAccountNumber2", "GridBankAccountNumber2", false),
                new GridColumnRepresentative("BankIBAN2", "GridBankIBAN2", false),
                new GridColumnRepresentative("BankBIC2", "GridBankBIC2", false),
                new GridColumnRepresentative("BankAccountHolder2", "GridBankAccountHolder2", false),
                new GridColumnRepresentative("BankStreet2", "GridBankStreet2", false),
                new GridColumnRepresentative("BankZipcode2", "GridBankZipcode2", false),
                new GridColumnRepresentative("BankCity2", "GridBankCity2", false),
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false),
                new GridColumnRepresentative("Created", "GridCreated", false),
                new GridColumnRepresentative("Changed", "GridChanged", false),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat)
            };
        }
        /// <summary>
        /// Returns three skill columns. Name uses the single-flag form with true. Created and
        /// Changed use the two-flag form with false, false and no format string. The content is
        /// entry for entry the same as GetStatusColumns. Each method builds its own list, so
        /// editing one leaves the other unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetSkillColumns(string shortDateFormat, string numberFormat)
        {
            // Here Created and Changed carry no date format. The crew list instead ends with
            // format-string entries for these two properties, and the article list has only
            // format-string entries for them, built from longDateFormat.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false),
                new GridColumnRepresentative("Changed", "GridChanged", false, false)
            };
        }
        /// <summary>
        /// Returns the status grid columns, identical in content and order to the skill columns.
        /// The separate method keeps the two lists independent, so a status column can be added
        /// here without it showing up in the skill grid's list.
        /// </summary>
        private static List<GridColumnRepresentative> GetStatusColumns(string shortDateFormat, string numberFormat)
        {
            // Name is again the only entry whose first flag is true. Created and Changed keep the
            // two-flag form with both flags false, matching the skill list.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false),
                new GridColumnRepresentative("Changed", "GridChanged", false, false)
            };
        }
        /// <summary>
        /// Builds the article grid columns in three stages: a literal of fixed entries, two
        /// GenerateGenericPropertyColumns calls that receive that same list, and a final run of
        /// result.Add calls. The five price groups follow one pattern. A GeneralPriceColumn and a
        /// DynamicPriceColumn entry use the six-argument form with 4 and a trailing path string.
        /// Two IsDiscountable entries use true, false, 3. Only group 1's two price columns pass
        /// true as the second flag, while groups 2 to 5 pass false there.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Entries with a FolderTranslationCode fall into two sets, set through object
            // initializers after construction. One is GridCurrentLocation, used by the warehouse,
            // storage-place and WhereIs entries. The other is GridDimensions, used by the size,
            // weight and volume entries. Every GridDimensions entry passes numberFormat through
            // the format-string constructor. Mileage and NextCheckupDate add a trailing flag set
            // to true. RepairedByDateColumn and NextCheckupDate take shortDateFormat. Created and
            // Changed near the end of the literal take longDateFormat.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                {
                    // The first two template columns share the path "." and an empty second
                    // argument. TemplateName, AdditionalIdentifier and SortMemberPath are the only
                    // things that tell them apart, so keep those three in step when editing either
                    // column. The third template column binds "IsArchived" and repeats that name
                    // in AdditionalIdentifier and SortMemberPath. In all three, the tooltip and
                    // context-menu codes are the same string. Version is set to 5 for the first
                    // two and 6 for the archived column. It is written in the initializer, which
                    // runs after the constructor and overrides whatever the constructor assigned.
                    TemplateName = "DataGridBoundTemplateColumnTemporary", IsVisible = true, ContextMenuTranslationCode = "GridIsTemporary", ToolTipTranslationCode = "GridIsTemporary",
                    AdditionalIdentifier = "IsTemporary", SortMemberPath = "IsTemporary", Version = 5
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                {
                    TemplateName = "DataGridBoundTemplateColumnConfirmed", IsVisible = true, ContextMenuTranslationCode = "GridIsConfirmed", ToolTipTranslationCode = "GridIsConfirmed",
                    AdditionalIdentifier = "IsConfirmed", SortMemberPath = "IsConfirmed", Version = 5
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsArchived", "")
                {
                    TemplateName = "DataGridBoundTemplateColumnArticleArchived", IsVisible = true, ContextMenuTranslationCode = "GridIsArchived", ToolTipTranslationCode = "GridIsArchived",
                    AdditionalIdentifier = "IsArchived", SortMemberPath = "IsArchived", Version = 6
                },
                new GridColumnRepresentative("Summary.SortingNumber", "GridSortingNumber", true),
                new GridColumnRepresentative("Summary.ArticleType", "GridType", true),
                new GridColumnRepresentative("Summary.ArticleVariation", "GridVariation", true),
                new GridColumnRepresentative("Summary.ManagementType.DisplayName", "GridArticleManagementType", true),
                new GridColumnRepresentative("Summary.ArticleGroup", "GridArticleGroup", true),
                new GridColumnRepresentative("Summary.Trade", "GridTrade", true),
                new GridColumnRepresentative("Summary.ReleaseGroup", "ReleaseGroup", false, false),
                new GridColumnRepresentative("ArticleNumber", "ArticleNumber", true) { Version = 3 },
                new GridColumnRepresentative("Summary.Name", "GridName", true),
                new GridColumnRepresentative("Summary.Shortname", "GridShortname", false, false),
                new GridColumnRepresentative("Summary.Manufacturer", "GridManufacturer", false, false),
                new GridColumnRepresentative("Summary.ManufacturerName", "GridManufacturerName", false, false),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
                new GridColumnRepresentative("ScanCodesColumn", "GridScanCodes", true),
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", true){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("RoughWarehouseStoragePlace", "GridRoughWarehouseStoragePlace", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("FineWarehouseStoragePlace", "GridFineWarehouseStoragePlace", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("Warehouse", "GridWarehouse", true){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("WarehouseStoragePlacePath", "GridWarehouseStoragePlacePath", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("DefaultWarehouseStoragePlace", "GridDefaultWarehouseStoragePlace", true){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("DefaultRoughWarehouseStoragePlace", "GridDefaultRoughWarehouseStoragePlace", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("DefaultFineWarehouseStoragePlace", "GridDefaultFineWarehouseStoragePlace", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("DefaultWarehouse", "GridDefaultWarehouse", true){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("DefaultWarehouseStoragePlacePath", "GridDefaultWarehouseStoragePlacePath", false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("Built", "GridBuilt", true),
                new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, true),
                new GridColumnRepresentative("Summary.Details", "GridDetails", true),
                new GridColumnRepresentative("IsBroken", "GridIsBroken", true, true),
                new GridColumnRepresentative("HasBrokenContainerParts", "GridHasBrokenContainerParts", true, false),
                new GridColumnRepresentative("RepairedByDateColumn", "GridRepairedByDateColumn", shortDateFormat),
                new GridColumnRepresentative("IsSecondHand", "GridIsSecondHand", true, true),
                new GridColumnRepresentative("IsAvailable", "GridIsAvailable", true, true),
                new GridColumnRepresentative("NextCheckup", "GridNextCheckup", false, true),
                new GridColumnRepresentative("NextCheckupDate", "GridNextCheckupDate", shortDateFormat, true),
                new GridColumnRepresentative("Summary.Barcode", "GridBarcode", false, true),
                new GridColumnRepresentative("Summary.Height", "GridHeight", numberFormat) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Width", "GridWidth", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Length", "GridLength", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Volume", "GridVolume", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Weight", "GridWeight", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseHeight", "GridCaseHeight", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseWidth", "GridCaseWidth", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseLength", "GridCaseLength", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseVolume", "GridCaseVolume", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseWeight", "GridCaseWeight", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalNetWeight", "GridTotalNetWeight", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalGrossWeight", "GridTotalGrossWeight", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalNetVolume", "GridTotalNetVolume", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalGrossVolume", "GridTotalGrossVolume", numberFormat){ FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Addition", "GridAdditionLink", false),
                new GridColumnRepresentative("Summary.Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Summary.Addition3", "GridAddition3", false),
                new GridColumnRepresentative("Summary.MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("Summary.DefaultDaily", "GridDefaultDaily", true, false),
                new GridColumnRepresentative("Summary.IsGrossPrice", "GridIsGrossPrice", true, false),
                new GridColumnRepresentative("Summary.NationalIncomeAccount", "GridNationalIncomeAccount", false),
                new GridColumnRepresentative("Summary.InternationalIncomeAccount", "GridInternationalIncomeAccount", false),
                new GridColumnRepresentative("Summary.FiscalUnityIncomeAccount", "GridFiscalUnityIncomeAccount", false),
                new GridColumnRepresentative("Summary.EconomicUnionIncomeAccount", "GridEconomicUnionIncomeAccount", false),
                new GridColumnRepresentative("Summary.NationalExpenseAccount", "GridNationalExpenseAccount", false),
                new GridColumnRepresentative("Summary.InternationalExpenseAccount", "GridInternationalExpenseAccount", false),
                new GridColumnRepresentative("Summary.FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount", false),
                new GridColumnRepresentative("Summary.EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount", false),
                new GridColumnRepresentative("Summary.Tax", "GridTax", false),
                new GridColumnRepresentative("Transport", "GridTransport", false),
                new GridColumnRepresentative("Summary.Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, 4, "Summary.Price1GeneralPrice"),
                new GridColumnRepresentative("Summary.Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, 4, "Summary.Price1DynamicPrice"),
                new GridColumnRepresentative("Summary.Price1GeneralIsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price1DynamicIsDiscountable", "GridPriceGroup1HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, 4, "Summary.Price2GeneralPrice"),
                new GridColumnRepresentative("Summary.Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, 4, "Summary.Price2DynamicPrice"),
                new GridColumnRepresentative("Summary.Price2GeneralIsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price2DynamicIsDiscountable", "GridPriceGroup2HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, 4, "Summary.Price3GeneralPrice"),
                new GridColumnRepresentative("Summary.Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, 4, "Summary.Price3DynamicPrice"),
                new GridColumnRepresentative("Summary.Price3GeneralIsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price3DynamicIsDiscountable", "GridPriceGroup3HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, 4, "Summary.Price4GeneralPrice"),
                new GridColumnRepresentative("Summary.Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, 4, "Price4DynamicPrice"),
                new GridColumnRepresentative("Summary.Price4GeneralIsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price4DynamicIsDiscountable", "GridPriceGroup4HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, 4, "Price5GeneralPrice"),
                new GridColumnRepresentative("Summary.Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, 4, "Price5DynamicPrice"),
                new GridColumnRepresentative("Summary.Price5GeneralIsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price5DynamicIsDiscountable", "GridPriceGroup5HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Info", "GridInfo", true),
                new GridColumnRepresentative("Summary.Info2", "GridInfo2", true),
                new GridColumnRepresentative("Summary.Info3", "GridInfo3", true),
                new GridColumnRepresentative("PersonColumn", "GridSupplier", false, false, 2),
                new GridColumnRepresentative("CrewSupplierColumn", "GridCrewSupplier", false, false, 1),
                new GridColumnRepresentative("PurchasingDateColumn", "GridPurchasingDate", false, true, 3, "PurchasingDate"),
                new GridColumnRepresentative("PurchasingPriceColumn", "GridPurchasingPrice", false, true, 3, "PurchasingPrice"),
                new GridColumnRepresentative("PurchasingCurrencyColumn", "GridPurchasingCurrency", false),
                new GridColumnRepresentative("PurchasingPriceNormalizedColumn", "GridPurchasingPriceNormalized", false, true, 3, "PurchasingPriceNormalized"),
                new GridColumnRepresentative("PurchasingTaxColumn", "GridPurchasingTax", false),
                new GridColumnRepresentative("Summary.Accounting", "GridAccounting", false),
                new GridColumnRepresentative("Depreciation", "GridDepreciation", false),
                new GridColumnRepresentative("TargetResidualValueColumn", "GridTargetResidualValue", false, true, 3, "TargetResidualValue"),
                new GridColumnRepresentative("CalculatedResidualValueColumn", "GridCalculatedResidualValue", false, true, 3, "CalculatedResidualValue"),
                new GridColumnRepresentative("Summary.RealizzerArticleName", "GridRealizzerArticleName", false),
                new GridColumnRepresentative("Summary.PythaArticleName", "GridPythaArticleName", false),
                new GridColumnRepresentative("Summary.EasyRaumArticleName", "GridEasyRaumArticleName", false),
                new GridColumnRepresentative("Summary.Unit", "GridUnit", false),
                new GridColumnRepresentative("Summary.Popup", "GridPopup", false),
                new GridColumnRepresentative("Summary.CountryOfOrigin", "GridCountryOfOrigin", false),
                new GridColumnRepresentative("Summary.EndOfLife", "GridEndOfLifeDate", false),
                new GridColumnRepresentative("Summary.IsNotReturnable", "GridIsNotReturnable", true, false),
                new GridColumnRepresentative("Summary.LastTimeBuy", "GridLastTimeBuy", false),
                new GridColumnRepresentative("Summary.Taric", "GridTaric", false),
                new GridColumnRepresentative("ServiceDeliveredAtDate", "GridServiceDeliveredAtDate", false),
                new GridColumnRepresentative("ServiceWarrantyUntilDate", "GridServiceWarrantyUntilDate", false),
                new GridColumnRepresentative("LastDGUV3Date", "GridLastDGUV3Date", false),
                new GridColumnRepresentative("Summary.MaximumDiscount", "GridMaximumDiscount", false),
                new GridColumnRepresentative("Summary.IsVisibleInWebShop", "GridIsWebShop", true, false),
                new GridColumnRepresentative("Summary.WebShopDescription", "WebShopDescription", false),
                new GridColumnRepresentative("Summary.WebShopDescription2", "WebShopDescription2", false),
                new GridColumnRepresentative("Summary.WebShopName", "WebShopName", false),
                new GridColumnRepresentative("Summary.WebShopPrice", "WebShopPrice", false),
                new GridColumnRepresentative("Summary.SeoFocusKeyphrase", "SeoFocusKeyphrase", false),
                new GridColumnRepresentative("Summary.SeoTitle", "SeoTitle", false),
                new GridColumnRepresentative("Summary.SeoMetaDescription", "SeoMetaDescription", false),
                new GridColumnRepresentative("Summary.CashbackValue", "GridCashbackValue", false),
                new GridColumnRepresentative("Summary.IsChecked", "GridIsChecked2", true, false),
                new GridColumnRepresentative("Summary.IsNotVisible", "GridIsNotVisible", true, false),
                new GridColumnRepresentative("Summary.IgnoreDimensions", "GridIgnoreDimensions", true, false),
                new GridColumnRepresentative("Summary.IsHidden", "GridIsHidden", true, false),
                new GridColumnRepresentative("Summary.IgnoreForDispo", "GridIgnoreForDispo", true, false),
                new GridColumnRepresentative("Summary.IgnoreForDelivery", "GridIgnoreForDelivery", true, false),
                new GridColumnRepresentative("Summary.IsOptionalPosition", "GridIsOptionalPosition", true, false),
                new GridColumnRepresentative("Summary.PricesAreHidden", "GridPricesAreHidden", true, false),
                new GridColumnRepresentative("Summary.IsHiddenOnPacklist", "GridIsHiddenOnPacklist", true, false),
                new GridColumnRepresentative("WhereIs", "GridWhereIs", false, false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("WhereIsProcess.IdentifierAndEventName", "GridWhereIsProcess", false, false){FolderTranslationCode="GridCurrentLocation"},
                new GridColumnRepresentative("LastAssignedProcess.IdentifierAndEventName", "GridLastAssignedProcess", false, false),
                new GridColumnRepresentative("Summary.CostCenter", "GridCostCenter", false, false),
                new GridColumnRepresentative("Summary.CounterCostCenter", "GridCounterCostCenter", false, false),
                new GridColumnRepresentative("Summary.IsBlueprintContainer", "GridIsBlueprintContainer", true, false),
                new GridColumnRepresentative("Summary.OffsetAmount", "GridOffsetAmount", false, false),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat),
                new GridColumnRepresentative("Summary.IsAccessories", "IsAccessories", true, false),
            };

            // Passes the finished literal to GenerateGenericPropertyColumns with
            // OwnerType.ArticleInstance, a null in the prefix position, the number 2 and the code
            // "GridGenericProperties". The method receives result itself, not a copy, since List
            // is a reference type. Any entries it adds therefore land in the list this method
            // returns. They sit among the literal entries and the result.Add entries below
            // according to where that method places them.
            ConfigurationHandler.GenerateGenericPropertyColumns(result, OwnerType.ArticleInstance, null, 2, "GridGenericProperties");
            // Same call for OwnerType.ArticleSummary. The only difference is the string "Summary"
            // passed where the instance call passed null, which matches the "Summary." prefix on
            // the summary-level paths in the literal. It runs after the instance-owner call and
            // before the remaining additions, so it sees whatever the first call already put into
            // result.
            ConfigurationHandler.GenerateGenericPropertyColumns(result, OwnerType.ArticleSummary, "Summary", 2, "GridGenericProperties");

            // The appended entries follow the literal and come after both generic-property calls.
            // WarehouseStoragePlaceChanged shares the GridCurrentLocation folder code with the
            // storage-place entries, though it sits far from them in the list. It uses
            // longDateFormat, like Created and Changed.
            result.Add(new GridColumnRepresentative("WarehouseStoragePlaceChanged", "GridWarehouseStoragePlaceChanged", longDateFormat) { FolderTranslationCode = "GridCurrentLocation"});
            // Uses the form with a format string, one flag, a number and a trailing path. As with
            // the price and purchasing columns, the first string ends in Column and the trailing
            // string is the same name without that suffix. The number here is 2, passed unchanged.
            result.Add(new GridColumnRepresentative("InsuranceValueColumn", "GridInsuranceValue", numberFormat, false, 2, "InsuranceValue"));
            // A yes/no entry in the two-flag form with true then false, the same shape as the flag
            // entries in the literal above.
            result.Add(new GridColumnRepresentative("NotEffectsExistingProjectCalculations", "GridNotEffectsExistingProjectCalculations", true, false));
            // Summary-level flag entry. The "Summary." prefix on the path matches the other
            // summary fields, and it uses the same true, false pair as the flag entries before it.
            result.Add(new GridColumnRepresentative("Summary.IsRestrictedDisposable", "GridIsRestrictedDisposable", true, false));
            // Same shape as the entry above, also read from the Summary path.
            result.Add(new GridColumnRepresentative("Summary.IsAutomaticDisposal", "GridIsAutomaticDisposal", true, false));
            // The code string here has no Grid prefix and equals the final path segment, so it
            // does not follow the Grid naming of most entries.
            result.Add(new GridColumnRepresentative("Summary.TransferToBelvidorOthers", "TransferToBelvidorOthers", true, false));
            // Both average-value columns pass numberFormat, false and 1, with a trailing string
            // that drops the Column suffix. This entry's path starts with "Summary." but the next
            // one's does not, so the two read from different levels even though they are built
            // alike.
            result.Add(new GridColumnRepresentative("Summary.AverageReplacementPriceColumn", "GridAverageReplacementPrice", numberFormat, false, 1, "AverageReplacementPrice"));
            // Same argument shape as the entry above, with a path that has no Summary prefix.
            result.Add(new GridColumnRepresentative("AverageInsuranceValueColumn", "GridAverageInsuranceValue", numberFormat, false, 1, "AverageInsuranceValue"));
            // Another flag entry whose code equals its property name with no Grid prefix, like
            // IsAccessories at the end of the literal.
            result.Add(new GridColumnRepresentative("PurchaseQuantityEqualsSalesQuantity", "PurchaseQuantityEqualsSalesQuantity", true, false));
            // OwningClient pairs with GridClient, while the next entry, CurrentClient, uses its
            // own name as its code. Look each one up by its own string rather than assuming one
            // naming rule.
            result.Add(new GridColumnRepresentative("OwningClient", "GridClient", false));
            // Plain single-flag entry with false; its code is the bare property name.
            result.Add(new GridColumnRepresentative("CurrentClient", "CurrentClient", false));
            // InstalledContainerParts uses the same string for path and code and is the last entry
            // added. It therefore ends the returned list unless a later caller reorders it.
            result.Add(new GridColumnRepresentative("InstalledContainerParts", "InstalledContainerParts", false));
            // Returns the same list instance that was handed to both
            // GenerateGenericPropertyColumns calls, so anything those calls placed in it is part
            // of the result.
            return result;
        }
        #endregion
    }
}
