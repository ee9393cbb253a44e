/*
 * Builds the ordered column descriptor lists for the article grids: the pieces inside a container,
 * the crew and transport employment sidebars, the main article summary, and an alternative-article
 * variant of it. Each builder creates a new list of GridColumnRepresentative entries and returns
 * it. An entry pairs a binding path with a translation code and adds flags, a format string, an
 * int argument or a second value path as needed. The only shared state read is
 * DataCollection.CurrentInstance, which the summary builder checks to decide whether two optional
 * entry groups are included. Generic-property and translation entries are appended last through
 * GenerateGenericPropertyColumns and GenerateTranslationColumns, so they always follow the fixed
 * entries.
 */
using DatabaseApi;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using Newtonsoft.Json;
using SevenZip;
using SqliteApi;
using CyraRex.DataWarehouse;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Principal;
using System.Windows;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region PRIVALE METHODS
        #region PRIVATE METHODS FOR GRIDCOLUMN TREATMENT
        /// <summary>
        /// Returns the columns for a grid whose rows expose the piece's article data under a
        /// ChildSummary property. Only Quantity and RealizzerArticleName are read from the row
        /// itself; every other path starts with ChildSummary. The generic-property helper is given
        /// the same prefix, so the generated entries share that root.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortContainerPiecesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The collection initializer places the first ten entries, and each Add call below
            // appends after them. The returned order is therefore exactly the order of the
            // statements in this method.
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("ChildSummary.SortingNumber", "GridSortingNumber", true),
                new GridColumnRepresentative("ChildSummary.ArticleType", "GridType", false),
                new GridColumnRepresentative("ChildSummary.ArticleVariation", "GridVariation", false),
                new GridColumnRepresentative("ChildSummary.ArticleGroup", "GridArticleGroup", false),
                new GridColumnRepresentative("ChildSummary.AvailabilityGroup", "AvailabilityGroup", false),
                new GridColumnRepresentative("ChildSummary.ManagementType.DisplayName", "GridArticleManagementType", true),
                new GridColumnRepresentative("Quantity", "GridQuantityInContainer", true),
                new GridColumnRepresentative("ChildSummary.Name", "GridName", true),
                new GridColumnRepresentative("ChildSummary.Shortname", "GridShortname", false),
                new GridColumnRepresentative("ChildSummary.Details", "GridDetails", false)
            };
            // row is the int argument for the ten general and dynamic price entries only. The
            // discountable entries pass the literal 3, so changing row moves only the price
            // entries. For example, with row = 4, Price1GeneralPriceColumn gets 4 while
            // Price1GeneralIsDiscountable keeps 3.
            int row = 4;

            // All fourteen size, volume and weight entries use the numberFormat overload and share
            // the FolderTranslationCode GridDimensions, which groups them under one code. Here
            // every one of them passes false, while the summary grid passes true for its first
            // five.
            columns.Add(new GridColumnRepresentative("ChildSummary.Height", "GridHeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.Width", "GridWidth", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.Length", "GridLength", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.Volume", "GridVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.Weight", "GridWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.CaseHeight", "GridCaseHeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.CaseWidth", "GridCaseWidth", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.CaseLength", "GridCaseLength", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.CaseVolume", "GridCaseVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.CaseWeight", "GridCaseWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.TotalNetWeight", "GridTotalNetWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.TotalGrossWeight", "GridTotalGrossWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.TotalNetVolume", "GridTotalNetVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("ChildSummary.TotalGrossVolume", "GridTotalGrossVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });

            // Additions, minimum quantity, the eight accounting accounts and tax are plain
            // three-argument entries with no format. DefaultDaily and IsGrossPrice are the only
            // ones in this block that pass true.
            columns.Add(new GridColumnRepresentative("ChildSummary.Addition", "GridAddition", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Addition2", "GridAddition2", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Addition3", "GridAddition3", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.MinimumQuantity", "GridMinimumQuantity", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.DefaultDaily", "GridDefaultDaily", true));
            columns.Add(new GridColumnRepresentative("ChildSummary.IsGrossPrice", "GridIsGrossPrice", true));
            columns.Add(new GridColumnRepresentative("ChildSummary.NationalIncomeAccount", "GridNationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.InternationalIncomeAccount", "GridInternationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.FiscalUnityIncomeAccount", "GridFiscalUnityIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.EconomicUnionIncomeAccount", "GridEconomicUnionIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.NationalExpenseAccount", "GridNationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.InternationalExpenseAccount", "GridInternationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Tax", "GridTax", false));

            // Each of the five price groups adds four entries in a fixed order: general price,
            // dynamic price, then the two discountable flags. A price entry binds to a ...Column
            // path and passes the underlying value property as its last argument, so both names
            // have to match the ChildSummary model. Only group 1 passes true in the fourth
            // position; groups 2 to 5 pass false.
            columns.Add(new GridColumnRepresentative("ChildSummary.Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, row, "ChildSummary.Price1GeneralPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, row, "ChildSummary.Price1DynamicPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price1GeneralIsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price1DynamicIsDiscountable", "GridPriceGroup1HourlyIsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, row, "ChildSummary.Price2GeneralPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, row, "ChildSummary.Price2DynamicPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price2GeneralIsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price2DynamicIsDiscountable", "GridPriceGroup2HourlyIsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, row, "ChildSummary.Price3GeneralPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, row, "ChildSummary.Price3DynamicPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price3GeneralIsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price3DynamicIsDiscountable", "GridPriceGroup3HourlyIsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, row, "ChildSummary.Price4GeneralPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, row, "ChildSummary.Price4DynamicPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price4GeneralIsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price4DynamicIsDiscountable", "GridPriceGroup4HourlyIsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, row, "ChildSummary.Price5GeneralPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, row, "ChildSummary.Price5DynamicPrice"));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price5GeneralIsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 3));
            columns.Add(new GridColumnRepresentative("ChildSummary.Price5DynamicIsDiscountable", "GridPriceGroup5HourlyIsDiscountable", true, false, 3));

            // From here through IsAccessories, only IsBlueprintContainer and IsAccessories pass
            // true. The summary grid passes true for the three Info entries, whereas this list
            // passes false for them.
            columns.Add(new GridColumnRepresentative("ChildSummary.Info", "GridInfo", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Info2", "GridInfo2", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Info3", "GridInfo3", false));
            // RealizzerArticleName is read from the row rather than from ChildSummary, like
            // Quantity earlier in the list.
            columns.Add(new GridColumnRepresentative("RealizzerArticleName", "GridRealizzerArticleName", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Taric", "GridTaric", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Trade", "GridTrade", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.ReleaseGroup", "ReleaseGroup", false));
            columns.Add(new GridColumnRepresentative("ChildSummary.IsBlueprintContainer", "GridIsBlueprintContainer", true));
            // This list binds ChildSummary.OffsetAmount, while the summary grid binds Offset under
            // the same GridOffsetAmount code.
            columns.Add(new GridColumnRepresentative("ChildSummary.OffsetAmount", "GridOffsetAmount", false));
            // Created and Changed use the same string overload as the dimension entries, but they
            // receive longDateFormat instead of numberFormat.
            columns.Add(new GridColumnRepresentative("ChildSummary.Created", "GridCreated", longDateFormat, false));
            columns.Add(new GridColumnRepresentative("ChildSummary.Changed", "GridChanged", longDateFormat, false));
            columns.Add(new GridColumnRepresentative("ChildSummary.IsAccessories", "IsAccessories", true));
            // Appends the generic-property entries for OwnerType.ArticleSummary after all fixed
            // entries, passing ChildSummary as the prefix. The summary grid passes null for the
            // same owner type because its paths start at the row.
            GenerateGenericPropertyColumns(columns, OwnerType.ArticleSummary, "ChildSummary", 2, "GridGenericProperties");
            return columns;
        }
        /// <summary>
        /// Crew sidebar with three fixed entries. It binds the same Name, Number and WorkingDays
        /// paths as the transport sidebar, so a row shown in either sidebar needs those three
        /// properties. Only the Number entry's translation code, GridCrewNumber, differs.
        /// </summary>
        private static List<GridColumnRepresentative> GetEmploymentSidebarCrewColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Number", "GridCrewNumber", true),
                new GridColumnRepresentative("WorkingDays", "GridEmployment", true),
            };

            return columns;
        }
        /// <summary>
        /// Transport sidebar with the same three paths as the crew sidebar; here Number uses
        /// GridLicenceNumber. If a path is renamed, change it in both builders.
        /// </summary>
        private static List<GridColumnRepresentative> GetEmploymentSidebarTransportColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Number", "GridLicenceNumber", true),
                new GridColumnRepresentative("WorkingDays", "GridEmployment", true),
            };

            return columns;
        }
        /// <summary>
        /// Builds the main article grid in this order: an archived-state template entry, fixed
        /// entries bound directly on the row, two groups that depend on the current settings, then
        /// generic-property entries and translation entries. Each call creates a new list, so a
        /// caller can extend the result without affecting other callers.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // priceRow is the int argument for the count, price, discountable, gross, net,
            // cashback and average purchasing price entries. Unlike the container list, the
            // discountable flags here also use it, so changing priceRow moves all of them
            // together. For example, with priceRow = 5, both Price1GeneralPriceColumn and
            // Price1GeneralIsDiscountable get 5.
            int priceRow = 5;
            List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();

            // This is the only entry built with the column-type overload: a BoundTemplateColumn
            // that uses the DataGridBoundTemplateColumnArchived template and passes "." where
            // other entries pass a property path. With no plain path to use, IsArchived is named
            // separately as both SortMemberPath and AdditionalIdentifier, and the context menu
            // label comes from GridIsArchived. IsVisible and Version are set in the initializer,
            // not through constructor arguments.
            columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridBoundTemplateColumnArchived",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsArchived",
                AdditionalIdentifier = "IsArchived",
                SortMemberPath = "IsArchived",
                Version = 5
            });
            // ArticleType, ArticleVariation and ArticleGroup pass true here but false in the
            // container list. ManagementType.DisplayName binds a nested property in both lists.
            columns.Add(new GridColumnRepresentative("SortingNumber", "GridSortingNumber", true));
            columns.Add(new GridColumnRepresentative("ArticleType", "GridType", true));
            columns.Add(new GridColumnRepresentative("ArticleVariation", "GridVariation", true));
            columns.Add(new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", true));
            columns.Add(new GridColumnRepresentative("ManagementType.DisplayName", "GridArticleManagementType", true));
            columns.Add(new GridColumnRepresentative("Name", "GridName", true));
            columns.Add(new GridColumnRepresentative("Shortname", "GridShortname", false));
            columns.Add(new GridColumnRepresentative("Manufacturer", "GridManufacturer", false));
            columns.Add(new GridColumnRepresentative("ManufacturerName", "GridManufacturerName", false));
            // The stock-count entries use the paired form: a ...Column path for the entry and the
            // real count property as the last argument. CountUsable is the only one passing false
            // in the fourth position.
            columns.Add(new GridColumnRepresentative("CountColumn", "GridCount", false, true, priceRow, "Count"));
            columns.Add(new GridColumnRepresentative("CountOwnColumn", "GridCountOwn", false, true, priceRow, "CountOwn"));
            columns.Add(new GridColumnRepresentative("CountUsableColumn", "GridCountUsable", false, false, priceRow, "CountUsable"));
            columns.Add(new GridColumnRepresentative("CountTemporaryColumn", "GridCountTemporary", false, true, priceRow, "CountTemporary"));
            columns.Add(new GridColumnRepresentative("CountComingColumn", "GridCountComing", false, true, priceRow, "CountComing"));
            // Barcode uses the four-argument form, which has no int argument and no value path.
            columns.Add(new GridColumnRepresentative("Barcode", "GridBarcode", false, true));
            // IsExternal is the only entry in this method marked read-only, and the marking is
            // done through the initializer on top of its two flags.
            columns.Add(new GridColumnRepresentative("IsExternal", "GridIsExternal", true, true) { IsReadOnly = true});
            columns.Add(new GridColumnRepresentative("DefaultWarehouseStoragePlace", "GridDefaultWarehouseStoragePlace", false));

            // These are the same fourteen dimension entries as in the container list, but bound on
            // the row. Height, Width, Length, Volume and Weight pass true; the case and total
            // entries pass false.
            columns.Add(new GridColumnRepresentative("Height", "GridHeight", numberFormat, true) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("Width", "GridWidth", numberFormat, true) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("Length", "GridLength", numberFormat, true) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("Volume", "GridVolume", numberFormat, true) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("Weight", "GridWeight", numberFormat, true) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("TotalNetWeight", "GridTotalNetWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("TotalGrossWeight", "GridTotalGrossWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("TotalNetVolume", "GridTotalNetVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });
            columns.Add(new GridColumnRepresentative("TotalGrossVolume", "GridTotalGrossVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" });

            // This block matches the container list entry for entry, minus the ChildSummary prefix
            // and with the same flags. Adding a path to one list does not add it to the other.
            columns.Add(new GridColumnRepresentative("Addition", "GridAddition", false));
            columns.Add(new GridColumnRepresentative("Addition2", "GridAddition2", false));
            columns.Add(new GridColumnRepresentative("Addition3", "GridAddition3", false));
            columns.Add(new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false));
            columns.Add(new GridColumnRepresentative("DefaultDaily", "GridDefaultDaily", true));
            columns.Add(new GridColumnRepresentative("IsGrossPrice", "GridIsGrossPrice", true));
            columns.Add(new GridColumnRepresentative("NationalIncomeAccount", "GridNationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalIncomeAccount", "GridInternationalIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityIncomeAccount", "GridFiscalUnityIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionIncomeAccount", "GridEconomicUnionIncomeAccount", false));
            columns.Add(new GridColumnRepresentative("NationalExpenseAccount", "GridNationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("InternationalExpenseAccount", "GridInternationalExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount", false));
            columns.Add(new GridColumnRepresentative("Tax", "GridTax", false));


            // Twenty price-group entries follow the same general, dynamic and discountable order
            // as the container list. Six gross, net and cashback entries come after them.
            columns.Add(new GridColumnRepresentative("Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, priceRow, "Price1GeneralPrice"));
            columns.Add(new GridColumnRepresentative("Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, priceRow, "Price1DynamicPrice"));
            columns.Add(new GridColumnRepresentative("Price1GeneralIsDiscountable", "GridPriceGroup1IsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price1DynamicIsDiscountable", "GridPriceGroup1HourlyIsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, priceRow, "Price2GeneralPrice"));
            columns.Add(new GridColumnRepresentative("Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, priceRow, "Price2DynamicPrice"));
            columns.Add(new GridColumnRepresentative("Price2GeneralIsDiscountable", "GridPriceGroup2IsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price2DynamicIsDiscountable", "GridPriceGroup2HourlyIsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, priceRow, "Price3GeneralPrice"));
            columns.Add(new GridColumnRepresentative("Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, priceRow, "Price3DynamicPrice"));
            columns.Add(new GridColumnRepresentative("Price3GeneralIsDiscountable", "GridPriceGroup3IsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price3DynamicIsDiscountable", "GridPriceGroup3HourlyIsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, priceRow, "Price4GeneralPrice"));
            columns.Add(new GridColumnRepresentative("Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, priceRow, "Price4DynamicPrice"));
            columns.Add(new GridColumnRepresentative("Price4GeneralIsDiscountable", "GridPriceGroup4IsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price4DynamicIsDiscountable", "GridPriceGroup4HourlyIsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, priceRow, "Price5GeneralPrice"));
            columns.Add(new GridColumnRepresentative("Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, priceRow, "Price5DynamicPrice"));
            columns.Add(new GridColumnRepresentative("Price5GeneralIsDiscountable", "GridPriceGroup5IsDiscountable", true, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price5DynamicIsDiscountable", "GridPriceGroup5HourlyIsDiscountable", true, false, priceRow));
            // The gross, net and cashback entries take priceRow but no value path, unlike the
            // general and dynamic price entries above.
            columns.Add(new GridColumnRepresentative("Price1GeneralGrossPriceColumn", "GridPriceGroup1DefaultGrossPrice", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price1DynamicGrossPriceColumn", "GridPriceGroup1HourlyGrossPrice", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("GrossCashbackColumn", "GridGrossCashbackValue", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price1GeneralNetPriceColumn", "GridPriceGroup1DefaultNetPrice", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("Price1DynamicNetPriceColumn", "GridPriceGroup1HourlyNetPrice", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("NetCashbackColumn", "GridNetCashbackValue", false, false, priceRow));
            // The Info entries pass true here. They are followed by the external article names and
            // plain descriptive fields, all of which pass false.
            columns.Add(new GridColumnRepresentative("Info", "GridInfo", true));
            columns.Add(new GridColumnRepresentative("Info2", "GridInfo2", true));
            columns.Add(new GridColumnRepresentative("Info3", "GridInfo3", true));
            columns.Add(new GridColumnRepresentative("RealizzerArticleName", "GridRealizzerArticleName", false));
            columns.Add(new GridColumnRepresentative("PythaArticleName", "GridPythaArticleName", false));
            columns.Add(new GridColumnRepresentative("EasyRaumArticleName", "GridEasyRaumArticleName", false));
            columns.Add(new GridColumnRepresentative("Unit", "GridUnit", false));
            columns.Add(new GridColumnRepresentative("Details", "GridDetails", false));
            columns.Add(new GridColumnRepresentative("Popup", "GridPopup", false));
            columns.Add(new GridColumnRepresentative("LastTimeBuy", "GridLastTimeBuy", false));
            columns.Add(new GridColumnRepresentative("Taric", "GridTaric", false));
            columns.Add(new GridColumnRepresentative("MaximumDiscount", "GridMaximumDiscount", false));

            // Web shop and SEO entries. IsVisibleInWebShop is the only one in this group passing
            // true. Several translation codes here lack the Grid prefix and are passed exactly as
            // written.
            columns.Add(new GridColumnRepresentative("IsVisibleInWebShop", "GridIsWebShop", true));
            columns.Add(new GridColumnRepresentative("WebShopDescription", "GridWebShopDescription", false));
            columns.Add(new GridColumnRepresentative("WebShopDescription2", "WebShopDescription2", false));
            columns.Add(new GridColumnRepresentative("WebShopName", "WebShopName", false));
            columns.Add(new GridColumnRepresentative("WebShopPrice", "WebShopPrice", false));
            columns.Add(new GridColumnRepresentative("SeoFocusKeyphrase", "SeoFocusKeyphrase", false));
            columns.Add(new GridColumnRepresentative("SeoTitle", "SeoTitle", false));
            columns.Add(new GridColumnRepresentative("SeoMetaDescription", "SeoMetaDescription", false));
            columns.Add(new GridColumnRepresentative("CashbackValue", "GridCashbackValue", false));
            // The flag entries in this run pass true, except Trade and ReleaseGroup. IsChecked
            // uses the translation code GridIsChecked2.
            columns.Add(new GridColumnRepresentative("IsChecked", "GridIsChecked2", true));
            columns.Add(new GridColumnRepresentative("IsNotVisible", "GridIsNotVisible", true));
            columns.Add(new GridColumnRepresentative("IgnoreDimensions", "GridIgnoreDimensions", true));
            columns.Add(new GridColumnRepresentative("Trade", "GridTrade", false));
            columns.Add(new GridColumnRepresentative("ReleaseGroup", "ReleaseGroup", false));
            columns.Add(new GridColumnRepresentative("IsHidden", "GridIsHidden", true));
            columns.Add(new GridColumnRepresentative("IgnoreForDispo", "GridIgnoreForDispo", true));
            columns.Add(new GridColumnRepresentative("IgnoreForDelivery", "GridIgnoreForDelivery", true));
            columns.Add(new GridColumnRepresentative("IsOptionalPosition", "GridIsOptionalPosition", true));
            columns.Add(new GridColumnRepresentative("PricesAreHidden", "GridPricesAreHidden", true));
            columns.Add(new GridColumnRepresentative("IsHiddenOnPacklist", "GridIsHiddenOnPacklist", true));
            // AveragePurchasingPriceNormalized takes priceRow without a value path. The two
            // broken-quantity entries use the four-argument form with both flags false.
            columns.Add(new GridColumnRepresentative("AveragePurchasingPriceNormalized", "GridAveragePurchasingPriceNormalized", false, false, priceRow));
            columns.Add(new GridColumnRepresentative("BrokenQuantity", "GridBrokenQuantity", false, false));
            columns.Add(new GridColumnRepresentative("BrokenQuantityInOffset", "GridBrokenQuantityInOffset", false, false));
            columns.Add(new GridColumnRepresentative("IsBlueprintContainer", "GridIsBlueprintContainer", true));
            columns.Add(new GridColumnRepresentative("Offset", "GridOffsetAmount", false));
            // The date entries use longDateFormat through the string overload, as in the container
            // list.
            columns.Add(new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false));
            columns.Add(new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false));
            columns.Add(new GridColumnRepresentative("NotEffectsExistingProjectCalculations", "GridNotEffectsExistingProjectCalculations", true));
            columns.Add(new GridColumnRepresentative("IsRestrictedDisposable", "GridIsRestrictedDisposable", true));
            columns.Add(new GridColumnRepresentative("IsAutomaticDisposal", "GridIsAutomaticDisposal", true));
            columns.Add(new GridColumnRepresentative("TransferToBelvidorOthers", "TransferToBelvidorOthers", true));
            // Both average value entries combine numberFormat with an int argument of 1. Their
            // value paths start with Article., while the other paired entries in this list use
            // bare names.
            columns.Add(new GridColumnRepresentative("AverageReplacementPriceColumn", "GridAverageReplacementPrice", numberFormat, false, 1, "Article.AverageReplacementPrice"));
            columns.Add(new GridColumnRepresentative("AverageInsuranceValueColumn", "GridAverageInsuranceValue", numberFormat, false, 1, "Article.AverageInsuranceValue"));
            columns.Add(new GridColumnRepresentative("PurchaseQuantityEqualsSalesQuantity", "PurchaseQuantityEqualsSalesQuantity", true));
            columns.Add(new GridColumnRepresentative("IsAccessories", "IsAccessories", true));
            // The client override fields are plain entries that all pass false. UseSerials, which
            // follows, is the only true one up to the conditional blocks.
            columns.Add(new GridColumnRepresentative("ClientOverrideName", "GridClientOverrideName", false));
            columns.Add(new GridColumnRepresentative("ClientOverrideBarcode", "GridClientOverrideBarcode", false));
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo", "GridClientOverrideInfo", false));
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo2", "GridClientOverrideInfo2", false));
            columns.Add(new GridColumnRepresentative("ClientOverrideInfo3", "GridClientOverrideInfo3", false));
            columns.Add(new GridColumnRepresentative("ClientOverridePrice", "GridClientOverridePrice", false));
            columns.Add(new GridColumnRepresentative("ClientOverrideMaximumDiscount", "GridClientOverrideMaximumDiscount", false));
            columns.Add(new GridColumnRepresentative("UseSerials", "GridUseSerials", true));
            columns.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false));
            columns.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false));

            // DataCollection.CurrentInstance is read at call time, and the null test runs first so
            // the settings are only read on an existing instance. If the instance is null or
            // DataWarehouseExport is off, the three DataWarehouse entries are left out, which
            // shifts the position of every later entry.
            if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings.DataWarehouseExport)
            {
                // Grouped under the folder code DataWarehouse, the same way the dimension entries
                // are grouped under GridDimensions.
                columns.Add(new GridColumnRepresentative("DataWarehouseProdType", "DataWarehouseProdType", false) { FolderTranslationCode = "DataWarehouse" });
                columns.Add(new GridColumnRepresentative("DataWarehouseUm", "DataWarehouseUm", false) { FolderTranslationCode = "DataWarehouse" });
                columns.Add(new GridColumnRepresentative("DataWarehouseSubgroup", "DataWarehouseSubgroup", false) { FolderTranslationCode = "DataWarehouse" });
            }

            // Same guard pattern for TentConfigurator. The two settings are checked independently,
            // so either block, both or neither may appear.
            if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings.TentConfigurator)
            {
                // AmountFormula uses AmountFormulaToolTip as its translation code.
                columns.Add(new GridColumnRepresentative("AmountFormula", "AmountFormulaToolTip", false));
            }
            // Generic-property entries for OwnerType.ArticleSummary with a null prefix, because
            // the paths here start at the row. They come after every fixed and conditional entry.
            GenerateGenericPropertyColumns(columns, OwnerType.ArticleSummary, null, 2, "GridGenericProperties");
            // Translation entries are built from GetNameTranslation under the GridTranslations
            // code and placed after the generic-property entries, so they come last in the list.
            GenerateTranslationColumns(columns, OwnerType.ArticleSummary, "GetNameTranslation", 3, "GridTranslations");
            return columns;
        }
        /// <summary>
        /// The alternative-article grid is the full summary column set plus one entry for
        /// TempIsBidirectional. Because it calls GetArticleSummaryColumns, it gets the same
        /// settings-dependent entries, and any change to the summary list shows up here too.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleAlternativeSummaryColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The call returns a newly built list, so appending to it does not change the lists
            // other callers receive.
            List<GridColumnRepresentative> list = GetArticleSummaryColumns(shortDateFormat, longDateFormat, numberFormat);
            // Appended after the translation entries, so it is always the last entry in the list.
            list.Add(new GridColumnRepresentative("TempIsBidirectional", "GridArticleAlternativeIsBidirectional", true));
            return list;
        }
        #endregion
        #endregion
    }
}
