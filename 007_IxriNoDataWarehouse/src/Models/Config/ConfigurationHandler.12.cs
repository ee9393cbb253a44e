using System.Collections.Generic;
using DatabaseHandling.Models;
using IxriNo.DataWarehouse.Foundation.Helpers;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Delegate;
using IxriNo.DataWarehouse.Models.FilterModel;
using IxriNo.DataWarehouse.Models.ItemModel.ItemResult;
using IxriNo.DataWarehouse.Models.WorkflowModel;
using IxriNo.DataWarehouse.Models.WorkflowModel.Drawing;
using System.Windows;
using IxriNo.DataWarehouse.Programs.CommonFunctions;
using IxriNo.DataWarehouse.Programs.Handling.Functions;
using IxriNo.DataWarehouse.Programs.Handling.Functions.Customer;
using IxriNo.DataWarehouse.Programs.Handling.Functions.Queries.NativeQueries;
using IxriNo.DataWarehouse.RepositoryClasses;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.DataWarehouse.Models.Config
{
    /// <summary>
    /// Beinhaltet Konfigurationen für ArticleDataGrids
    /// </summary>
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Gibt Spalten für Artikel Selektoren zurück
        /// </summary>
        /// <param name="shortDateFormat"></param>
        private static List<GridColumnRepresentative> GetSelectorArticleColumns(string shortDateFormat, string numberFormat)
        {
            // The position in this list sets the order of the returned columns, and the columns
            // added further down follow these. Each call builds new column objects, so callers may
            // change the result without affecting any other grid that uses it.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(binding: "Content.Summary.SortingNumber", translateCode: "GridSortingNumber", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleType", translateCode: "GridType", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleVariation", translateCode: "GridVariation", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleGroup", translateCode: "GridArticleGroup", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.AvailabilityGroup", translateCode: "AvailabilityGroup", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ManagementType.DisplayName", translateCode: "GridArticleManagementType", is_visible: true),

                new GridColumnRepresentative(binding: "Content.ArticleNumber", translateCode: "GridArticleNumber", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.Name", translateCode: "GridName", is_visible: true),

                new GridColumnRepresentative(binding: "Content.Summary.Manufacturer", translateCode: "GridManufacturer", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Summary.ManufacturerName", translateCode: "GridManufacturerName", is_visible: false),

                new GridColumnRepresentative(binding: "Content.SerialNumber", translateCode: "GridSerialNumber", is_visible: true),
                new GridColumnRepresentative(binding: "Content.ScanCodesColumn", translateCode: "GridScanCodes", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.AmountColumn", translateCode: "GridCount", is_visible: false, is_numeric: true, columnBehavior: 2, create_with_specified_binding: "Content.Summary.Amount"),
                new GridColumnRepresentative(binding: "Content.WarehouseStoragePlace", translateCode: "GridWarehouseStoragePlace", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Built", translateCode: "GridBuilt", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Mileage", translateCode: "GridMileage", stringFormat: numberFormat, is_visible: true),
                new GridColumnRepresentative(binding: "Content.Summary.Details", translateCode: "GridDetails", is_visible: true),
                new GridColumnRepresentative(binding: "Content.IsBroken", translateCode: "GridIsBroken", is_visible: true, is_numeric: true),
                new GridColumnRepresentative(binding: "Content.RepairedByDateColumn", translateCode: "GridRepairedByDateColumn", stringFormat: shortDateFormat),
                new GridColumnRepresentative(binding: "Content.IsSecondHand", translateCode: "GridIsSecondHand", is_visible: true, is_numeric: true),
                new GridColumnRepresentative(binding: "Content.IsAvailable", translateCode: "GridIsAvailable", is_visible: true, is_numeric: true),
                new GridColumnRepresentative(binding: "Content.NextCheckup", translateCode: "GridNextCheckup", is_visible: false, is_numeric: true),
                new GridColumnRepresentative(binding: "Content.NextCheckupDate", translateCode: "GridNextCheckupDate", is_visible: false, is_numeric: true),
                new GridColumnRepresentative(binding: "Content.Barcode", translateCode: "GridBarcode", is_visible: false, is_numeric: true),
            };

            //  Weiter unten fortgesetzt

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Height", translateCode: "GridHeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Together with the height column just above, every dimension, case and total weight
            // or volume column carries FolderTranslationCode "GridDimensions", so they share one
            // group. A new dimension column needs the same code to join that group.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Width", translateCode: "GridWidth", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Length", translateCode: "GridLength", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Volume", translateCode: "GridVolume", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Weight", translateCode: "GridWeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });

            // The case measurements use the same group and number format as the article's own
            // measurements.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseHeight", translateCode: "GridCaseHeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseWidth", translateCode: "GridCaseWidth", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseLength", translateCode: "GridCaseLength", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseVolume", translateCode: "GridCaseVolume", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseWeight", translateCode: "GridCaseWeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });

            // Totals belong to the same "GridDimensions" group, so all fourteen measurement
            // columns stay together.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalNetWeight", translateCode: "GridTotalNetWeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalGrossWeight", translateCode: "GridTotalGrossWeight", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalNetVolume", translateCode: "GridTotalNetVolume", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalGrossVolume", translateCode: "GridTotalGrossVolume", stringFormat: numberFormat) { FolderTranslationCode = "GridDimensions" });



            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition", translateCode: "GridAddition", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition2", translateCode: "GridAddition2", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition3", translateCode: "GridAddition3", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.MinimumQuantity", translateCode: "GridMinimumQuantity", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.DefaultDaily", translateCode: "GridDefaultDaily", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsGrossPrice", translateCode: "GridIsGrossPrice", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.NationalIncomeAccount", translateCode: "GridNationalIncomeAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.InternationalIncomeAccount", translateCode: "GridInternationalIncomeAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.FiscalUnityIncomeAccount", translateCode: "GridFiscalUnityIncomeAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EconomicUnionIncomeAccount", translateCode: "GridEconomicUnionIncomeAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.NationalExpenseAccount", translateCode: "GridNationalExpenseAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.InternationalExpenseAccount", translateCode: "GridInternationalExpenseAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.FiscalUnityExpenseAccount", translateCode: "GridFiscalUnityExpenseAccount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EconomicUnionExpenseAccount", translateCode: "GridEconomicUnionExpenseAccount", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Tax", translateCode: "GridTax", is_visible: false));

            // The grid shows the ...Column property, while create_with_specified_binding names the
            // underlying raw price property. Both names must exist on the row model.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1GeneralPriceColumn", translateCode: "GridPriceGroup1DefaultPrice", is_visible: false, is_numeric: true, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price1GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DynamicPriceColumn", translateCode: "GridPriceGroup1HourlyPrice", is_visible: false, is_numeric: true, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price1DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DefaultIsDiscountable", translateCode: "GridPriceGroup1IsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DynamicIsDiscountable", translateCode: "GridPriceGroup1HourlyIsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2GeneralPriceColumn", translateCode: "GridPriceGroup2DefaultPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price2GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DynamicPriceColumn", translateCode: "GridPriceGroup2HourlyPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price2DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DefaultIsDiscountable", translateCode: "GridPriceGroup2IsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DynamicIsDiscountable", translateCode: "GridPriceGroup2HourlyIsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3GeneralPriceColumn", translateCode: "GridPriceGroup3DefaultPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price3GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DynamicPriceColumn", translateCode: "GridPriceGroup3HourlyPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price3DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DefaultIsDiscountable", translateCode: "GridPriceGroup3IsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DynamicIsDiscountable", translateCode: "GridPriceGroup3HourlyIsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4GeneralPriceColumn", translateCode: "GridPriceGroup4DefaultPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price4GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DynamicPriceColumn", translateCode: "GridPriceGroup4HourlyPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price4DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DefaultIsDiscountable", translateCode: "GridPriceGroup4IsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DynamicIsDiscountable", translateCode: "GridPriceGroup4HourlyIsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5GeneralPriceColumn", translateCode: "GridPriceGroup5DefaultPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price5GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DynamicPriceColumn", translateCode: "GridPriceGroup5HourlyPrice", is_visible: false, is_numeric: false, columnBehavior: 4, create_with_specified_binding: "Content.Summary.Price5DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DefaultIsDiscountable", translateCode: "GridPriceGroup5IsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DynamicIsDiscountable", translateCode: "GridPriceGroup5HourlyIsDiscountable", is_visible: true, is_numeric: false, columnBehavior: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info", translateCode: "GridInfo", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info2", translateCode: "GridInfo2", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info3", translateCode: "GridInfo3", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.PersonColumn", translateCode: "GridSupplier", is_visible: false, is_numeric: false, columnBehavior: 2));
            // The displayed binding and the specified binding are a pair, like the price columns
            // above. Renaming either property breaks the column.
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingDateColumn", translateCode: "GridPurchasingDate", is_visible: false, is_numeric: true, columnBehavior: 3, create_with_specified_binding: "Content.PurchasingDate"));
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingPriceColumn", translateCode: "GridPurchasingPrice", is_visible: false, is_numeric: true, columnBehavior: 3, create_with_specified_binding: "Content.PurchasingPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingCurrencyColumn", translateCode: "GridPurchasingCurrency", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingPriceNormalizedColumn", translateCode: "GridPurchasingPriceNormalized", is_visible: false, is_numeric: true, columnBehavior: 3, create_with_specified_binding: "Content.PurchasingPriceNormalized"));
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingTaxColumn", translateCode: "GridPurchasingTax", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Accounting", translateCode: "GridAccounting", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Depreciation", translateCode: "GridDepreciation", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.TargetResidualValueColumn", translateCode: "GridTargetResidualValue", is_visible: false, is_numeric: true, columnBehavior: 3, create_with_specified_binding: "Content.TargetResidualValue"));
            result.Add(new GridColumnRepresentative(binding: "Content.CalculatedResidualValueColumn", translateCode: "GridCalculatedResidualValue", is_visible: false, is_numeric: true, columnBehavior: 3, create_with_specified_binding: "Content.CalculatedResidualValue"));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.RealizzerArticleName", translateCode: "GridRealizzerArticleName", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.PythaArticleName", translateCode: "GridPythaArticleName", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EasyRaumArticleName", translateCode: "GridEasyRaumArticleName", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Unit", translateCode: "GridUnit", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Popup", translateCode: "GridPopup", is_visible: false));


            result.Add(new GridColumnRepresentative(binding: "Content.CountryOfOrigin", translateCode: "GridCountryOfOrigin", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.EndOfLifeDate", translateCode: "GridEndOfLifeDate", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.IsNotReturnable", translateCode: "GridIsNotReturnable", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.LastTimeBuy", translateCode: "GridLastTimeBuy", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Taric", translateCode: "GridTaric", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.ServiceDeliveredAtDate", translateCode: "GridServiceDeliveredAtDate", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.ServiceWarrantyUntilDate", translateCode: "GridServiceWarrantyUntilDate", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.LastDGUV3Date", translateCode: "GridLastDGUV3Date", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.MaximumDiscount", translateCode: "GridMaximumDiscount", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsVisibleInWebShop", translateCode: "GridIsWebShop", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopDescription", translateCode: "WebShopDescription", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopDescription2", translateCode: "WebShopDescription2", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopName", translateCode: "WebShopName", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopPrice", translateCode: "WebShopPrice", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoFocusKeyphrase", translateCode: "SeoFocusKeyphrase", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoTitle", translateCode: "SeoTitle", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoMetaDescription", translateCode: "SeoMetaDescription", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CashbackValue", translateCode: "GridCashbackValue", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsChecked", translateCode: "GridIsChecked2", is_visible: true));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsNotVisible", translateCode: "GridIsNotVisible", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IgnoreDimensions", translateCode: "GridIgnoreDimensions", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CostCenter", translateCode: "GridCostCenter", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CounterCostCenter", translateCode: "GridCounterCostCenter", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Trade", translateCode: "GridTrade", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.ReleaseGroup", translateCode: "ReleaseGroup", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.WhereIs", translateCode: "GridWhereIs", is_visible: false));
            
            result.Add(new GridColumnRepresentative(binding: "Content.WhereIsProcess.IdentifierAndEventName", translateCode: "GridWhereIsProcess", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.LastAssignedProcess.IdentifierAndEventName", translateCode: "GridLastAssignedProcess", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsBlueprintContainer", translateCode: "GridIsBlueprintContainer", is_visible: true));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.OffsetAmount", translateCode: "GridOffsetAmount", is_visible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.IsAccessories", translateCode: "IsAccessories", is_visible: true));
            // Generic property columns are appended after all fixed columns. Instance properties
            // come first and bind relative to Content.
            GenerateGenericPropertyColumns(result, OwnerType.ArticleInstance, bindingPrefix: "Content", columnBehavior: 2, translateCode: "GridGenericProperties");
            // Summary properties bind relative to Content.Summary, so the prefix here must match
            // the owner type passed in.
            GenerateGenericPropertyColumns(result, OwnerType.ArticleSummary, bindingPrefix: "Content.Summary", columnBehavior: 2, translateCode: "GridGenericProperties");

            result.Add(new GridColumnRepresentative(binding: "Content.InsuranceValueColumn", translateCode: "GridInsuranceValue", stringFormat: numberFormat, is_visible: false, columnBehavior: 2, create_with_specified_binding: "InsuranceValue"));

            result.Add(new GridColumnRepresentative(binding: "Content.NotEffectsExistingProjectCalculations", translateCode: "GridNotEffectsExistingProjectCalculations", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.IsRestrictedDisposable", translateCode: "GridIsRestrictedDisposable", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.IsAutomaticDisposal", translateCode: "GridIsAutomaticDisposal", is_visible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.TransferToBelvidorOthers", translateCode: "TransferToBelvidorOthers", is_visible: true));
            // The averages follow the same pattern as the other derived columns: they display the
            // ...Column property and name the raw value as the specified binding.
            result.Add(new GridColumnRepresentative(binding: "Content.AverageReplacementPriceColumn", translateCode: "GridAverageReplacementPrice", stringFormat: numberFormat, is_visible: false, columnBehavior: 1, create_with_specified_binding: "Content.AverageReplacementPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.AverageInsuranceValueColumn", translateCode: "GridAverageInsuranceValue", stringFormat: numberFormat, is_visible: false, columnBehavior: 1, create_with_specified_binding: "Content.AverageInsuranceValue"));
            result.Add(new GridColumnRepresentative(binding: "Content.OwningClient", translateCode: "GridClient", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.CurrentClient", translateCode: "CurrentClient", is_visible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.InstalledContainerParts", translateCode: "InstalledContainerParts", is_visible: false));
            return result;
        }

        /// <summary>
        /// Gibt Spalten für die Auswahl von Artikeln einer Artikelinstanz
        /// </summary>
        private static List<GridColumnRepresentative> GetInstanceChooseArticleColumns(string shortDateFormat, string numberFormat)
        {
            // This shares the article selector's definition, so any change to
            // GetSelectorArticleColumns also changes this grid.
            return GetSelectorArticleColumns(shortDateFormat, numberFormat);
        }

        /// <summary>
        /// Gibt Spalten für die Auswahl von Artikeln einer Artikelinstanz
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionDeviceReplacementArticleColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>();
            // The checkbox column is placed ahead of all article columns and has an empty header
            // caption. Its name is shown only through the context menu translation code.
            result.Add(new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.CheckBoxColumn, binding: "IsSelected", translateCode: "") { ContextMenuTranslationCode = "GridIsSelected" });

            var columns = GetSelectorArticleColumns(shortDateFormat, numberFormat);
            // GetSelectorArticleColumns returns a new list of new objects on every call, so
            // setting IsVisible here only changes this grid's copy. The article selector keeps its
            // own defaults.
            foreach (var c in columns)  //  Standardmäßig soll nicht mehr angezeigt werden
            {
                // Every column is hidden first, and only the five identifying columns below are
                // shown again. A column added to the selector later is therefore hidden by default
                // here.
                c.IsVisible = false;
                // These literal binding strings must match the bindings declared in
                // GetSelectorArticleColumns exactly. If one of those bindings is renamed, its
                // column silently stays hidden here, because nothing checks the match.
                if (c.Binding == "Content.ArticleNumber" || c.Binding == "Content.SerialNumber" || c.Binding == "Content.ScanCodesColumn" || c.Binding == "Content.Barcode" || c.Binding == "Content.IsBroken")
                {
                    c.IsVisible = true;
                }
            }
            result.AddRange(columns);
            return result;
        }

        #region Personenselektor

        /// <summary>
        /// Gibt Spalten für Personen Selektoren zurück
        /// </summary>
        /// <param name="shortDateFormat"></param>
        private static List<GridColumnRepresentative> GetSelectorPersonArticleColumns(string shortDateFormat, string numberFormat)
        {
            // In this list, article fields bind to Content directly and person fields bind to
            // Content.Person, so each row carries both.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(binding: "Content.SortingNumber", translateCode: "GridSortingNumber", is_visible: true),
                new GridColumnRepresentative(binding: "Content.ArticleNumber", translateCode: "GridArticleNumber", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Name", translateCode: "GridName", is_visible: true),
                new GridColumnRepresentative(binding: "Content.ArticleType", translateCode: "GridType", is_visible: false),
                new GridColumnRepresentative(binding: "Content.ArticleVariation", translateCode: "GridVariation", is_visible: false),
                new GridColumnRepresentative(binding: "Content.ArticleGroup", translateCode: "GridArticleGroup", is_visible: false),
                new GridColumnRepresentative(binding: "Content.AvailabilityGroup", translateCode: "AvailabilityGroup", is_visible: false),
                new GridColumnRepresentative(binding: "Content.ManagementType.DisplayName", translateCode: "GridArticleManagementType", is_visible: false),

                
                new GridColumnRepresentative(binding: "Content.Addition", translateCode: "GridAddition", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Addition2", translateCode: "GridAddition2", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Addition3", translateCode: "GridAddition3", is_visible: false),
                new GridColumnRepresentative(binding: "Content.PurchasingPriceColumn", translateCode: "GridPurchasingPrice", is_visible: false, is_numeric: false, columnBehavior: 3, create_with_specified_binding: "Content.PurchasingPrice"),
                new GridColumnRepresentative(binding: "Content.PurchasingCurrencyColumn", translateCode: "GridPurchasingCurrency", is_visible: false),
                new GridColumnRepresentative(binding: "Content.PurchasingPriceNormalizedColumn", translateCode: "GridPurchasingPriceNormalized", is_visible: false, is_numeric: false, columnBehavior: 3, create_with_specified_binding: "Content.PurchasingPriceNormalized"),
                new GridColumnRepresentative(binding: "Content.PurchasingTaxColumn", translateCode: "GridPurchasingTax", is_visible: false),

                new GridColumnRepresentative(binding: "Content.Person.Name", translateCode: "GridName", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Name2", translateCode: "GridName2", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Gender", translateCode: "GridGender", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Title", translateCode: "GridTitle", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Firstname", translateCode: "GridFirstname", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.Lastname", translateCode: "GridLastname", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.Street", translateCode: "GridStreet", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Zipcode", translateCode: "GridZipcode", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Assignment", translateCode: "GridAssignment", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.City", translateCode: "GridCity", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition", translateCode: "GridAddressAddition", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition2", translateCode: "GridAddressAddition2", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition3", translateCode: "GridAddressAddition3", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Country", translateCode: "GridCountry", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Tel", translateCode: "GridTel", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.Tel2", translateCode: "GridTel2", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Mobile", translateCode: "GridMobile", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Fax", translateCode: "GridFax", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Email", translateCode: "GridEmail", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.WebAddress", translateCode: "GridWebAddress", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.PhoneIsBlocked", translateCode: "GridPhoneIsBlocked", is_visible: true),
                new GridColumnRepresentative(binding: "Content.Person.Position", translateCode: "GridPosition", is_visible: false),  
                new GridColumnRepresentative(binding: "Content.Person.CustomerNumber", translateCode: "GridCrewNumber", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.PersonGroup", translateCode: "GridPersonGroup", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition", translateCode: "GridAddition", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition2", translateCode: "GridAddition2", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition3", translateCode: "GridAddition3", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.CustomerSince", translateCode: "GridCustomerSince", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Birthday", translateCode: "GridBirthday", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.VAT", translateCode: "GridVAT", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.Details", translateCode: "GridDetails", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.AccountNumber", translateCode: "GridAccountNumber", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.PersonType", translateCode: "GridPersonType", is_visible: false),
                new GridColumnRepresentative(binding: "Content.Person.HireStatus", translateCode: "GridHireStatus", is_visible: false)
            };
        }

        #endregion Personenselektor

        #region Artikelpreisselektor

        /// <summary>
        /// Gibt Spalten für Artikelpreis Selektoren zurück
        /// </summary>
        /// <param name="shortDateFormat"></param>
        private static List<GridColumnRepresentative> GetArticleGeneralPriceColumns(string shortDateFormat, string numberFormat)
        {
            // shortDateFormat and numberFormat are accepted but not used, which keeps the
            // signature the same as the other column factories.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(binding: "BulkQuantity", translateCode: "GridBulkQuantity", is_visible: true),
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translateCode: "GridPrice1") { TemplateName = "DataGridTemplateColumnPrice1", IsVisible = true},
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translateCode: "GridPrice2") { TemplateName = "DataGridTemplateColumnPrice2", IsVisible = true},
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translateCode: "GridPrice3") { TemplateName = "DataGridTemplateColumnPrice3", IsVisible = true },
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translateCode: "GridPrice4") { TemplateName = "DataGridTemplateColumnPrice4", IsVisible = true },
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translateCode: "GridPrice5") { TemplateName = "DataGridTemplateColumnPrice5", IsVisible = true },
            };
            return result;
        }
        
        #endregion Artikelpreisselektor

        /// <summary>
        /// These bindings have no Content prefix, so each row is bound directly to the proposal
        /// object rather than to a wrapper.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderProposalColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {             
                new GridColumnRepresentative(binding: "Summary.Name", translateCode: "GridArticle", is_visible: true),
                new GridColumnRepresentative(binding: "Summary.Shortname", translateCode: "GridShortname", is_visible: false),
                new GridColumnRepresentative(binding: "Summary.Barcode", translateCode: "GridBarcode", is_visible: true),
                new GridColumnRepresentative(binding: "Warehouse.Name", translateCode: "GridWarehouse", is_visible: true),
                new GridColumnRepresentative(binding: "CurrentLevel", translateCode: "GridCurrentLevel", is_visible: true),
                new GridColumnRepresentative(binding: "MinimumStockLevel", translateCode: "GridMinimumStockLevel", is_visible: true),
                new GridColumnRepresentative(binding: "ReorderLevel", translateCode: "GridReorderLevel", is_visible: true),
                new GridColumnRepresentative(binding: "MaximumStockLevel", translateCode: "GridMaximumStockLevel", is_visible: true),
            };
        }
    }
}
