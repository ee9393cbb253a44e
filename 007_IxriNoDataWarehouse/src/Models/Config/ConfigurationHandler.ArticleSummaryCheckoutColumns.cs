/*
 * Builds the column definitions for three article grids as lists of GridColumnRepresentative, each
 * entry pairing a property path with a translation code and constructor arguments.
 * GetArticleSummaryCheckoutColumns yields the broad article list.
 * GetArticleSummaryCheckoutSellingColumns yields a smaller list that shares its leading block,
 * dimensions, accounts and price groups. GetArticleSummaryReferenceCheckoutColumns puts three
 * columns for a selected document reference first, then reuses the selling list after re-rooting
 * its paths under the referenced article. Both article lists end with
 * GenerateGenericPropertyColumns, so the reference grid gets those columns through the selling
 * list.
 */
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Win32;
using MimeKit;
using OpenPop.Pop3;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Mail;
using System.Security.Policy;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using ZedGraph;
using IxriNo.DataWarehouse.Models.Enum;
using QRCoder;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

// ReSharper disable once CheckNamespace
namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {

        /// <summary>
        /// Returns a new list on every call, built in four stages: an initializer for identity and
        /// stock columns, the GridDimensions group, a long run of flat columns, and finally the
        /// generic property columns. The list order follows the order of the statements, so moving
        /// a line moves that column relative to its neighbours. Number and long date formats reach
        /// only the dimension columns and Created/Changed respectively.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryCheckoutColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Entries written with nameof(ArticleSummary.X) follow a rename of that property at
            // compile time, while literal paths such as "ArticleType", "Shortname" or
            // "Manufacturer" are plain text that the compiler never checks against the bound type.
            // The ManagementType entry is a two-segment path, built from nameof on both
            // ArticleSummary.ManagementType and ArticleManagementType.DisplayName, so it reaches
            // through the management type to its DisplayName member. CountColumn is given both a
            // column name and a separate trailing name, "Count", together with
            // ColumnBindingType.BindingName.
            var columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(nameof(ArticleSummary.SortingNumber), "GridSortingNumber", true),
                new GridColumnRepresentative("ArticleType", "GridType", false), // ArticleType
                new GridColumnRepresentative(nameof(ArticleSummary.ArticleVariation), "GridVariation", false),
                new GridColumnRepresentative($"{nameof(ArticleSummary.ManagementType)}.{nameof(ArticleManagementType.DisplayName)}", "GridArticleManagementType", false),
                new GridColumnRepresentative(nameof(ArticleSummary.ArticleGroup), "GridArticleGroup", false),
                new GridColumnRepresentative(nameof(ArticleSummary.AvailabilityGroup), "AvailabilityGroup", false),
                new GridColumnRepresentative(nameof(ArticleSummary.Name), "GridName", true),
                new GridColumnRepresentative("Shortname", "GridShortname", false, false),
                new GridColumnRepresentative(nameof(ArticleSummary.Barcode), "GridBarcode", true),
                new GridColumnRepresentative("Manufacturer", "GridManufacturer", false, false),
                new GridColumnRepresentative("ManufacturerName", "GridManufacturerName", false, false),
                new GridColumnRepresentative("CountColumn", "GridCount", false, true, GridColumnRepresentative.ColumnBindingType.BindingName, "Count"), // CountColumn, Count
                new GridColumnRepresentative(nameof(ArticleSummary.BrokenQuantity), "GridAmountBrokenQuantity", true), // BrokenQuantity
                new GridColumnRepresentative(nameof(ArticleSummary.HasBrokenContainerParts), "GridHasBrokenContainerParts", true, false), // HasBrokenContainerParts
            };

            // Dimensions folder
            columns.Add(new GridColumnRepresentative("Height", "GridHeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Height
            // Each dimension entry uses the overload that takes numberFormat instead of boolean
            // flags, and its object initializer sets FolderTranslationCode to "GridDimensions".
            // All fourteen entries from Height to TotalGrossVolume repeat that exact code, so a
            // new dimension column should copy both the format argument and the code.
            columns.Add(new GridColumnRepresentative("Width", "GridWidth", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Width
            columns.Add(new GridColumnRepresentative("Length", "GridLength", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Length
            columns.Add(new GridColumnRepresentative("Volume", "GridVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Volume
            columns.Add(new GridColumnRepresentative("Weight", "GridWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Weight
            // The five Case entries mirror the five plain measurements above, in the same Height,
            // Width, Length, Volume, Weight order.
            columns.Add(new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseHeight
            columns.Add(new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseWidth
            columns.Add(new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseLength
            columns.Add(new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseVolume
            columns.Add(new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseWeight
            // The four totals pair net and gross for weight and volume. Like every dimension
            // entry, they use literal paths, so none of them is checked against ArticleSummary at
            // compile time.
            columns.Add(new GridColumnRepresentative("TotalNetWeight", "GridTotalNetWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalNetWeight
            columns.Add(new GridColumnRepresentative("TotalGrossWeight", "GridTotalGrossWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalGrossWeight
            columns.Add(new GridColumnRepresentative("TotalNetVolume", "GridTotalNetVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalNetVolume
            columns.Add(new GridColumnRepresentative("TotalGrossVolume", "GridTotalGrossVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalGrossVolume

            // From here on, entries set no FolderTranslationCode, and most use the boolean-flag
            // constructor again.
            columns.Add(new GridColumnRepresentative("Addition", "GridAddition", false));
            columns.Add(new GridColumnRepresentative("Addition2", "GridAddition2", false));
            columns.Add(new GridColumnRepresentative("Addition3", "GridAddition3", false));
            // MinimumQuantity is a literal path, unlike the nameof-based DefaultDaily that
            // follows.
            columns.Add(new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false));
            // DefaultDaily and IsGrossPrice use the two-boolean form (true, false), which recurs
            // for flag-like members such as IsChecked and IgnoreDimensions. The one-boolean form
            // used for Addition and the accounts leaves the second value to whatever the shorter
            // overload supplies.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.DefaultDaily), "GridDefaultDaily", true, false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsGrossPrice), "GridIsGrossPrice", true, false)); // IsGrossPrice
            // Eight account columns follow, with four income entries before four expense entries.
            // Both halves use the same National, International, FiscalUnity, EconomicUnion order.
            columns.Add(new GridColumnRepresentative("NationalIncomeAccount", "GridNationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalIncomeAccount", "GridInternationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityIncomeAccount", "GridFiscalUnityIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionIncomeAccount", "GridEconomicUnionIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("NationalExpenseAccount", "GridNationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalExpenseAccount", "GridInternationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount", false));
            // Tax is a literal path with a single false flag, like the account columns before it.
            columns.Add(new GridColumnRepresentative("Tax", "GridTax", false));
            // Each of the five price groups contributes four entries in a fixed order: general
            // price, dynamic price, general discountable flag, dynamic discountable flag. Price
            // entries use a column name ending in "Column", a trailing name without that suffix
            // (here "Price1GeneralPrice") and ColumnBindingType.PriceBindingName. The discountable
            // entries instead use nameof with ColumnBindingType.BindingName and no trailing name.
            columns.Add(new GridColumnRepresentative("Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price1GeneralPrice")); // Price1GeneralPriceColumn, Price1GeneralPrice
            // The translation codes call the dynamic price "Hourly" (GridPriceGroup1HourlyPrice),
            // while the paths say "Dynamic". Tracing a column between label and data means
            // searching for both spellings.
            columns.Add(new GridColumnRepresentative("Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price1DynamicPrice")); // Price1DynamicPriceColumn, Price1DynamicPrice
            // In every group, the discountable entries pass true, false for the two booleans.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price1GeneralIsDiscountable), "GridPriceGroup1IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price1GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price1DynamicIsDiscountable), "GridPriceGroup1HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price1DynamicIsDiscountable
            // From group 2 on, the price entries pass false, false, whereas the two group 1 price
            // entries above pass false, true. Group 1 is therefore set apart from groups 2 to 5 by
            // that fourth argument.
            columns.Add(new GridColumnRepresentative("Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price2GeneralPrice")); // Price2GeneralPriceColumn, Price2GeneralPrice
            columns.Add(new GridColumnRepresentative("Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price2DynamicPrice")); // Price2DynamicPriceColumn, Price2DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price2GeneralIsDiscountable), "GridPriceGroup2IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price2GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price2DynamicIsDiscountable), "GridPriceGroup2HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price2DynamicIsDiscountable
            // Group 3 repeats group 2 exactly, with only the digit changed in path, trailing name
            // and translation code.
            columns.Add(new GridColumnRepresentative("Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price3GeneralPrice")); // Price3GeneralPriceColumn, Price3GeneralPrice
            columns.Add(new GridColumnRepresentative("Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price3DynamicPrice")); // Price3DynamicPriceColumn, Price3DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price3GeneralIsDiscountable), "GridPriceGroup3IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price3GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price3DynamicIsDiscountable), "GridPriceGroup3HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price3DynamicIsDiscountable
            // Group 4 follows the same four-entry pattern.
            columns.Add(new GridColumnRepresentative("Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price4GeneralPrice")); // Price4GeneralPriceColumn, Price4GeneralPrice
            columns.Add(new GridColumnRepresentative("Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price4DynamicPrice")); // Price4DynamicPriceColumn, Price4DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price4GeneralIsDiscountable), "GridPriceGroup4IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price4GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price4DynamicIsDiscountable), "GridPriceGroup4HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price4DynamicIsDiscountable
            // Group 5 closes the price block, which gives twenty price-related columns in total (5
            // groups × 4 entries).
            columns.Add(new GridColumnRepresentative("Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price5GeneralPrice")); // Price5GeneralPriceColumn, Price5GeneralPrice
            columns.Add(new GridColumnRepresentative("Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price5DynamicPrice")); // Price5DynamicPriceColumn, Price5DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price5GeneralIsDiscountable), "GridPriceGroup5IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price5GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price5DynamicIsDiscountable), "GridPriceGroup5HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price5DynamicIsDiscountable
            // Info, Info2 and Info3 use nameof and pass a single true flag.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info), "GridInfo", true));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info2), "GridInfo2", true));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info3), "GridInfo3", true));
            // These three article-name columns, and the LastTimeBuy, Taric, service, DGUV3,
            // MaximumDiscount, web shop, SEO and CashbackValue entries further down, appear only
            // in this list and not in the selling list.
            columns.Add(new GridColumnRepresentative("RealizzerArticleName", "GridRealizzerArticleName", false));
            columns.Add(new GridColumnRepresentative("PythaArticleName", "GridPythaArticleName", false));
            columns.Add(new GridColumnRepresentative("EasyRaumArticleName", "GridEasyRaumArticleName", false));
            // Here Unit, Details and Popup come after Info, Info2 and Info3. In the selling list
            // they come before them, so the two grids order these six columns differently.
            columns.Add(new GridColumnRepresentative("Unit", "GridUnit", false));
            columns.Add(new GridColumnRepresentative("Details", "GridDetails", false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Popup), "GridPopup", false));
            // LastTimeBuy is a literal path with a single false flag.
            columns.Add(new GridColumnRepresentative("LastTimeBuy", "GridLastTimeBuy", false));
            // Taric is nameof-based, so it is tied to ArticleSummary.Taric.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Taric), "GridTaric", false));
            // The date-named columns ServiceDeliveredAtDate, ServiceWarrantyUntilDate and
            // LastDGUV3Date use the boolean overload and get no date format. Only Created and
            // Changed at the end of the list receive longDateFormat.
            columns.Add(new GridColumnRepresentative("ServiceDeliveredAtDate", "GridServiceDeliveredAtDate", false));
            columns.Add(new GridColumnRepresentative("ServiceWarrantyUntilDate", "GridServiceWarrantyUntilDate", false));
            columns.Add(new GridColumnRepresentative("LastDGUV3Date", "GridLastDGUV3Date", false));
            // MaximumDiscount is a literal path, like its ClientOverrideMaximumDiscount
            // counterpart further down.
            columns.Add(new GridColumnRepresentative("MaximumDiscount", "GridMaximumDiscount", false));
            // The path IsVisibleInWebShop maps to the translation code GridIsWebShop, so the path
            // and the label key are not spelled alike here.
            columns.Add(new GridColumnRepresentative("IsVisibleInWebShop", "GridIsWebShop", true, false)); // IsVisibleInWebShop
            columns.Add(new GridColumnRepresentative("WebShopDescription", "GridWebShopDescription", false));
            // WebShopDescription2, WebShopName, WebShopPrice and the three Seo entries use
            // translation codes without the "Grid" prefix found on most other entries.
            // AvailabilityGroup, ReleaseGroup and IsAccessories do the same, so their label keys
            // are looked up exactly as written.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.WebShopDescription2), "WebShopDescription2", false)); // WebShopDescription2
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.WebShopName), "WebShopName", false)); // WebShopName
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.WebShopPrice), "WebShopPrice", false));
            // The three SEO columns are nameof-based and single-flag, and their translation codes
            // equal their property names.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.SeoFocusKeyphrase), "SeoFocusKeyphrase", false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.SeoTitle), "SeoTitle", false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.SeoMetaDescription), "SeoMetaDescription", false));
            // CashbackValue is the last of the single-flag columns before the block of two-boolean
            // entries.
            columns.Add(new GridColumnRepresentative("CashbackValue", "GridCashbackValue", false));

            // IsChecked maps to translation code GridIsChecked2, not GridIsChecked. Keep that in
            // mind when searching for its label.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsChecked), "GridIsChecked2", true, false)); // IsChecked
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsNotVisible), "GridIsNotVisible", true, false)); // IsNotVisible
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IgnoreDimensions), "GridIgnoreDimensions", true, false)); // IgnoreDimensions
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Trade), "GridTrade", false, false)); // Trade
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Trade), "GridTrade", false, false)); // Trade
            // ReleaseGroup uses its own name as both path and translation code.
            columns.Add(new GridColumnRepresentative("ReleaseGroup", "ReleaseGroup", false, false)); // ReleaseGroup
            // IsAccessories has no counterpart in the selling list.
            columns.Add(new GridColumnRepresentative("IsAccessories", "IsAccessories", true, false)); // IsAccessories
            // The ClientOverride columns all use literal paths and false, false. This list has
            // seven of them, including Price and MaximumDiscount; the selling list has five.
            columns.Add(new GridColumnRepresentative("ClientOverrideName", "GridClientOverrideName", false, false)); // ClientOverrideName
            columns.Add(new GridColumnRepresentative("ClientOverrideBarcode", "GridClientOverrideBarcode", false, false)); // ClientOverrideBarcode
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo", "GridClientOverrideInfo", false, false)); // ClientOverrideInfo
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo2", "GridClientOverrideInfo2", false, false)); // ClientOverrideInfo2
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo3", "GridClientOverrideInfo3", false, false)); // ClientOverrideInfo3
            // ClientOverridePrice and ClientOverrideMaximumDiscount appear only in this list.
            columns.Add(new GridColumnRepresentative("ClientOverridePrice", "GridClientOverridePrice", false, false)); // ClientOverridePrice
            columns.Add(new GridColumnRepresentative("ClientOverrideMaximumDiscount", "GridClientOverrideMaximumDiscount", false, false)); // ClientOverrideMaximumDiscount
            // Created and Changed use the format overload with longDateFormat and close the fixed
            // part of the list.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Created), "GridCreated", longDateFormat)); // Created
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Changed), "GridChanged", longDateFormat)); // Changed

            // The list is passed in rather than returned, so any generic property columns this
            // call produces for OwnerType.ArticleSummary come after Changed. They are tagged with
            // version 2 and the folder code "GridGenericProperties".
            GenerateGenericPropertyColumns(columns, OwnerType.ArticleSummary, version: 2, folderTranslationCode: "GridGenericProperties");

            // The caller receives a newly built list and can extend or reorder it without
            // affecting later calls.
            return columns;
        }

        /// <summary>
        /// Builds the selling variant with the same constructor patterns as
        /// GetArticleSummaryCheckoutColumns but a shorter set of entries.
        /// GetArticleSummaryReferenceCheckoutColumns uses this list for its article part, so a
        /// column added here also appears in the reference grid.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryCheckoutSellingColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Compared with the checkout list, this initializer leaves out ArticleGroup and
            // AvailabilityGroup. Apart from that, it keeps the same entries in the same order,
            // including the ManagementType.DisplayName path and the CountColumn/"Count" pair.
            var columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(nameof(ArticleSummary.SortingNumber), "GridSortingNumber", true),
                new GridColumnRepresentative("ArticleType", "GridType", false), // ArticleType
                new GridColumnRepresentative(nameof(ArticleSummary.ArticleVariation), "GridVariation", false),
                new GridColumnRepresentative($"{nameof(ArticleSummary.ManagementType)}.{nameof(ArticleManagementType.DisplayName)}", "GridArticleManagementType", false),
                new GridColumnRepresentative(nameof(ArticleSummary.Name), "GridName", true),
                new GridColumnRepresentative("Shortname", "GridShortname", false, false),
                new GridColumnRepresentative(nameof(ArticleSummary.Barcode), "GridBarcode", true),
                new GridColumnRepresentative("Manufacturer", "GridManufacturer", false, false),
                new GridColumnRepresentative("ManufacturerName", "GridManufacturerName", false, false),
                new GridColumnRepresentative("CountColumn", "GridCount", false, true, GridColumnRepresentative.ColumnBindingType.BindingName, "Count"), // CountColumn, Count
                new GridColumnRepresentative(nameof(ArticleSummary.BrokenQuantity), "GridAmountBrokenQuantity", true), // BrokenQuantity
                new GridColumnRepresentative(nameof(ArticleSummary.HasBrokenContainerParts), "GridHasBrokenContainerParts", true, false), // HasBrokenContainerParts
            };

            // Dimensions folder
            columns.Add(new GridColumnRepresentative("Height", "GridHeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Height
            // The dimension block matches the checkout list entry for entry, with all fourteen
            // entries in the "GridDimensions" folder.
            columns.Add(new GridColumnRepresentative("Width", "GridWidth", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Width
            columns.Add(new GridColumnRepresentative("Length", "GridLength", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Length
            columns.Add(new GridColumnRepresentative("Volume", "GridVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Volume
            columns.Add(new GridColumnRepresentative("Weight", "GridWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // Weight
            columns.Add(new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseHeight
            columns.Add(new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseWidth
            columns.Add(new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseLength
            columns.Add(new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseVolume
            columns.Add(new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // CaseWeight
            columns.Add(new GridColumnRepresentative("TotalNetWeight", "GridTotalNetWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalNetWeight
            columns.Add(new GridColumnRepresentative("TotalGrossWeight", "GridTotalGrossWeight", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalGrossWeight
            columns.Add(new GridColumnRepresentative("TotalNetVolume", "GridTotalNetVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalNetVolume
            columns.Add(new GridColumnRepresentative("TotalGrossVolume", "GridTotalGrossVolume", numberFormat) {FolderTranslationCode = "GridDimensions"}); // TotalGrossVolume
            // From Addition through the price groups, the entries match
            // GetArticleSummaryCheckoutColumns line for line. These are separate statements, so a
            // change made to one copy is not picked up by the other.
            columns.Add(new GridColumnRepresentative("Addition", "GridAddition", false));
            columns.Add(new GridColumnRepresentative("Addition2", "GridAddition2", false));
            columns.Add(new GridColumnRepresentative("Addition3", "GridAddition3", false));
            columns.Add(new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.DefaultDaily), "GridDefaultDaily", true, false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsGrossPrice), "GridIsGrossPrice", true, false)); // IsGrossPrice
            // The eight account columns keep the income-then-expense order used in the checkout
            // list.
            columns.Add(new GridColumnRepresentative("NationalIncomeAccount", "GridNationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalIncomeAccount", "GridInternationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityIncomeAccount", "GridFiscalUnityIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionIncomeAccount", "GridEconomicUnionIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("NationalExpenseAccount", "GridNationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalExpenseAccount", "GridInternationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("Tax", "GridTax", false));
            // As in the checkout list, only the two group 1 price entries pass true as their
            // fourth argument.
            columns.Add(new GridColumnRepresentative("Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price1GeneralPrice")); // Price1GeneralPriceColumn, Price1GeneralPrice
            columns.Add(new GridColumnRepresentative("Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price1DynamicPrice")); // Price1DynamicPriceColumn, Price1DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price1GeneralIsDiscountable), "GridPriceGroup1IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price1GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price1DynamicIsDiscountable), "GridPriceGroup1HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price1DynamicIsDiscountable
            // Groups 2 to 5 repeat the four-entry pattern with false, false on the price entries.
            columns.Add(new GridColumnRepresentative("Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price2GeneralPrice")); // Price2GeneralPriceColumn, Price2GeneralPrice
            columns.Add(new GridColumnRepresentative("Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price2DynamicPrice")); // Price2DynamicPriceColumn, Price2DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price2GeneralIsDiscountable), "GridPriceGroup2IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price2GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price2DynamicIsDiscountable), "GridPriceGroup2HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price2DynamicIsDiscountable
            columns.Add(new GridColumnRepresentative("Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price3GeneralPrice")); // Price3GeneralPriceColumn, Price3GeneralPrice
            columns.Add(new GridColumnRepresentative("Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price3DynamicPrice")); // Price3DynamicPriceColumn, Price3DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price3GeneralIsDiscountable), "GridPriceGroup3IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price3GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price3DynamicIsDiscountable), "GridPriceGroup3HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price3DynamicIsDiscountable
            columns.Add(new GridColumnRepresentative("Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price4GeneralPrice")); // Price4GeneralPriceColumn, Price4GeneralPrice
            columns.Add(new GridColumnRepresentative("Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price4DynamicPrice")); // Price4DynamicPriceColumn, Price4DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price4GeneralIsDiscountable), "GridPriceGroup4IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price4GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price4DynamicIsDiscountable), "GridPriceGroup4HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price4DynamicIsDiscountable
            columns.Add(new GridColumnRepresentative("Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price5GeneralPrice")); // Price5GeneralPriceColumn, Price5GeneralPrice
            columns.Add(new GridColumnRepresentative("Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, GridColumnRepresentative.ColumnBindingType.PriceBindingName, "Price5DynamicPrice")); // Price5DynamicPriceColumn, Price5DynamicPrice
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price5GeneralIsDiscountable), "GridPriceGroup5IsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price5GeneralIsDiscountable
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Price5DynamicIsDiscountable), "GridPriceGroup5HourlyIsDiscountable", true, false, GridColumnRepresentative.ColumnBindingType.BindingName)); // Price5DynamicIsDiscountable
            // Unit, Details and Popup come before the Info columns in this list, which is the
            // reverse of the checkout list.
            columns.Add(new GridColumnRepresentative("Unit", "GridUnit", false));
            columns.Add(new GridColumnRepresentative("Details", "GridDetails", false));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Popup), "GridPopup", false));
            // Info, Info2 and Info3 close the article data before the flag columns.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info), "GridInfo", true));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info2), "GridInfo2", true));
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Info3), "GridInfo3", true));

            // The flag block matches the checkout list's flags except that IsAccessories is
            // absent.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsChecked), "GridIsChecked2", true, false)); // IsChecked
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IsNotVisible), "GridIsNotVisible", true, false)); // IsNotVisible
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.IgnoreDimensions), "GridIgnoreDimensions", true, false)); // IgnoreDimensions
            // Trade is added once in this list.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Trade), "GridTrade", false, false)); // Trade
            // ReleaseGroup keeps its unprefixed translation code here as well.
            columns.Add(new GridColumnRepresentative("ReleaseGroup", "ReleaseGroup", false, false)); // ReleaseGroup
            // This list has only five ClientOverride columns, without Price and MaximumDiscount.
            columns.Add(new GridColumnRepresentative("ClientOverrideName", "GridClientOverrideName", false, false)); // ClientOverrideName
            columns.Add(new GridColumnRepresentative("ClientOverrideBarcode", "GridClientOverrideBarcode", false, false)); // ClientOverrideBarcode
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo", "GridClientOverrideInfo", false, false)); // ClientOverrideInfo
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo2", "GridClientOverrideInfo2", false, false)); // ClientOverrideInfo2
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo3", "GridClientOverrideInfo3", false, false)); // ClientOverrideInfo3
            // Created and Changed again take longDateFormat.
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Created), "GridCreated", longDateFormat)); // Created
            columns.Add(new GridColumnRepresentative(nameof(ArticleSummary.Changed), "GridChanged", longDateFormat)); // Changed

            // These generic property columns are also carried into the reference grid, because
            // that grid reuses this list.
            GenerateGenericPropertyColumns(columns, OwnerType.ArticleSummary, version: 2, folderTranslationCode: "GridGenericProperties");

            // A new list on each call matters here, because
            // GetArticleSummaryReferenceCheckoutColumns rewrites this list's paths. Building it
            // fresh keeps that rewrite from reaching any other caller.
            return columns;
        }


        /// <summary>
        /// Columns for articles referenced inside a document. Each row is a SelectionHelper of an ArticleReference.
        /// Document-level fields bind through Content, and the article fields bind through
        /// Content.TargetArticleSummary.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryReferenceCheckoutColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The three document-level columns come first and are written with Content already in
            // their paths. SelectedQuantity uses the GridColumnType overload to become a
            // TextBoxColumn, is marked Version 2, and sets UpdateSourceTrigger.PropertyChanged. In
            // WPF bindings, that setting pushes each edit to the source as it is typed rather than
            // when focus leaves. IsCharged passes true, true and Notice a single true.
            var columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextBoxColumn, $"{nameof(SelectionHelper<ArticleReference>.SelectedQuantity)}", "GridSelected") {Version = 2, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged}, // SelectedQuantity
                new GridColumnRepresentative($"{nameof(SelectionHelper<ArticleReference>.Content)}.{nameof(ArticleReference.IsCharged)}", "GridIsCharged", true, true), // IsCharged
                new GridColumnRepresentative($"{nameof(SelectionHelper<ArticleReference>.Content)}.{nameof(ArticleReference.Notice)}", "GridNotice", true), // Notice
            };

            // The same three format strings are forwarded unchanged, so the article part of this
            // grid formats dimensions and dates the same way as the selling grid.
            var articleSummaryColumns = GetArticleSummaryCheckoutSellingColumns(shortDateFormat, longDateFormat, numberFormat);
            // The prefix is applied to the selling list on its own, before merging, so the three
            // document-level columns above, which already start with Content, are not prefixed a
            // second time. The prefix string is built with nameof on SelectionHelper.Content and
            // ArticleReference.TargetArticleSummary, so renaming either member updates it at
            // compile time.
            AddBindingPrefix(articleSummaryColumns, $"{nameof(SelectionHelper<ArticleReference>.Content)}.{nameof(ArticleReference.TargetArticleSummary)}");

            // The article columns are appended after the three document-level columns, which
            // therefore stay at the front of the grid.
            columns.AddRange(articleSummaryColumns);

            // The result is the three document-level columns followed by the whole prefixed
            // selling list, generic property columns included.
            return columns;
        }
    }
}
