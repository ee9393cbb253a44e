/*
 * Builds the column definitions for several data grids as lists of GridColumnRepresentative. Each
 * column names a binding path and a translation code for its header, and may also set a format,
 * visibility, version and sort path. GetSelectorArticleColumns builds the main list: fixed article
 * columns in display order, then generic property columns from GenerateGenericPropertyColumns,
 * then a last few fixed columns. GetInstanceChooseArticleColumns returns that list unchanged.
 * GetPositionDeviceReplacementArticleColumns puts a checkbox column in front of it and hides all
 * but five of its columns. The person, price and order proposal lists stand on their own, and the
 * date and number formats reach only the columns that pass them on.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows;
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
                new GridColumnRepresentative(binding: "Content.Summary.SortingNumber", translationCode: "GridSortingNumber", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleType", translationCode: "GridType", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleVariation", translationCode: "GridVariation", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ArticleGroup", translationCode: "GridArticleGroup", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.AvailabilityGroup", translationCode: "AvailabilityGroup", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.ManagementType.DisplayName", translationCode: "GridArticleManagementType", isVisible: true),

                new GridColumnRepresentative(binding: "Content.ArticleNumber", translationCode: "GridArticleNumber", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.Name", translationCode: "GridName", isVisible: true),

                new GridColumnRepresentative(binding: "Content.Summary.Manufacturer", translationCode: "GridManufacturer", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Summary.ManufacturerName", translationCode: "GridManufacturerName", isVisible: false),

                new GridColumnRepresentative(binding: "Content.SerialNumber", translationCode: "GridSerialNumber", isVisible: true),
                new GridColumnRepresentative(binding: "Content.ScanCodesColumn", translationCode: "GridScanCodes", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.AmountColumn", translationCode: "GridCount", isBool: false, isVisible: true, version: 2, sortMemberPath: "Content.Summary.Amount"),
                new GridColumnRepresentative(binding: "Content.WarehouseStoragePlace", translationCode: "GridWarehouseStoragePlace", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Built", translationCode: "GridBuilt", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Mileage", translationCode: "GridMileage", format: numberFormat, isVisible: true),
                new GridColumnRepresentative(binding: "Content.Summary.Details", translationCode: "GridDetails", isVisible: true),
                new GridColumnRepresentative(binding: "Content.IsBroken", translationCode: "GridIsBroken", isBool: true, isVisible: true),
                new GridColumnRepresentative(binding: "Content.RepairedByDateColumn", translationCode: "GridRepairedByDateColumn", format: shortDateFormat),
                new GridColumnRepresentative(binding: "Content.IsSecondHand", translationCode: "GridIsSecondHand", isBool: true, isVisible: true),
                new GridColumnRepresentative(binding: "Content.IsAvailable", translationCode: "GridIsAvailable", isBool: true, isVisible: true),
                new GridColumnRepresentative(binding: "Content.NextCheckup", translationCode: "GridNextCheckup", isBool: false, isVisible: true),
                new GridColumnRepresentative(binding: "Content.NextCheckupDate", translationCode: "GridNextCheckupDate", isBool: false, isVisible: true),
                new GridColumnRepresentative(binding: "Content.Barcode", translationCode: "GridBarcode", isBool: false, isVisible: true),
            };

            //  Weiter unten fortgesetzt

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Height", translationCode: "GridHeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Together with the height column just above, every dimension, case and total weight
            // or volume column carries FolderTranslationCode "GridDimensions", so they share one
            // group. A new dimension column needs the same code to join that group.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Width", translationCode: "GridWidth", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Length, volume and weight follow height and width. None of the fourteen measurement
            // columns passes an isVisible argument, so their starting visibility is the
            // constructor's default rather than a value set here.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Length", translationCode: "GridLength", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // This volume and the weight below are per-article values. The net and gross totals
            // further down bind to separate properties and are added as separate columns.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Volume", translationCode: "GridVolume", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Weight ends the article's own five measurements. The case block below repeats
            // height, width, length, volume and weight in the same order, so the two blocks line
            // up column for column.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Weight", translationCode: "GridWeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });

            // The case measurements use the same group and number format as the article's own
            // measurements.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseHeight", translationCode: "GridCaseHeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Case width, length, volume and weight keep the article block's order. To keep that
            // pairing, a new measurement goes at the matching place in both blocks.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseWidth", translationCode: "GridCaseWidth", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseLength", translationCode: "GridCaseLength", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseVolume", translationCode: "GridCaseVolume", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CaseWeight", translationCode: "GridCaseWeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });

            // Totals belong to the same "GridDimensions" group, so all fourteen measurement
            // columns stay together.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalNetWeight", translationCode: "GridTotalNetWeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            // Gross weight follows net weight, and the two volume totals repeat that
            // net-then-gross order. All four totals bind on Content.Summary, like the per-article
            // measurements.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalGrossWeight", translationCode: "GridTotalGrossWeight", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalNetVolume", translationCode: "GridTotalNetVolume", format: numberFormat) { FolderTranslationCode = "GridDimensions" });
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.TotalGrossVolume", translationCode: "GridTotalGrossVolume", format: numberFormat) { FolderTranslationCode = "GridDimensions" });



            // Addition, Addition2 and Addition3 start hidden and pass no format, so numberFormat
            // is not applied to them.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition", translationCode: "GridAddition", isVisible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition2", translationCode: "GridAddition2", isVisible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Addition3", translationCode: "GridAddition3", isVisible: false));
            // MinimumQuantity starts hidden and passes no format, unlike the measurement columns
            // above that pass numberFormat.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.MinimumQuantity", translationCode: "GridMinimumQuantity", isVisible: false));
            // DefaultDaily and IsGrossPrice start visible. IsGrossPrice passes no isBool argument,
            // unlike IsBroken and the other flag columns near the top that pass isBool: true.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.DefaultDaily", translationCode: "GridDefaultDaily", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsGrossPrice", translationCode: "GridIsGrossPrice", isVisible: true));
            // Eight account columns follow, all hidden. Income accounts come first for the
            // national, international, fiscal unity and economic union scopes, then expense
            // accounts for the same four scopes in the same order.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.NationalIncomeAccount", translationCode: "GridNationalIncomeAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.InternationalIncomeAccount", translationCode: "GridInternationalIncomeAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.FiscalUnityIncomeAccount", translationCode: "GridFiscalUnityIncomeAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EconomicUnionIncomeAccount", translationCode: "GridEconomicUnionIncomeAccount", isVisible: false));
            // The expense accounts mirror the four income columns just above. A new scope needs
            // one column in each block to keep the two blocks in step.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.NationalExpenseAccount", translationCode: "GridNationalExpenseAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.InternationalExpenseAccount", translationCode: "GridInternationalExpenseAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.FiscalUnityExpenseAccount", translationCode: "GridFiscalUnityExpenseAccount", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EconomicUnionExpenseAccount", translationCode: "GridEconomicUnionExpenseAccount", isVisible: false));

            // Tax starts hidden and has no format. The purchasing tax column further down binds a
            // different property, on Content rather than on Content.Summary.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Tax", translationCode: "GridTax", isVisible: false));

            // The grid shows the ...Column property, while sortMemberPath names the
            // underlying raw price property. Both names must exist on the row model.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1GeneralPriceColumn", translationCode: "GridPriceGroup1DefaultPrice", isBool: false, isVisible: true, version: 4, sortMemberPath: "Content.Summary.Price1GeneralPrice"));
            // The dynamic price column uses the "Hourly" translation code. Like the general price
            // column, it sorts on its raw Price1DynamicPrice value.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DynamicPriceColumn", translationCode: "GridPriceGroup1HourlyPrice", isBool: false, isVisible: true, version: 4, sortMemberPath: "Content.Summary.Price1DynamicPrice"));
            // The discountable flags bind the raw boolean properties directly and name no
            // sortMemberPath. They pass isBool: true and version 3, while the price columns of the
            // same group pass version 4.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DefaultIsDiscountable", translationCode: "GridPriceGroup1IsDiscountable", isBool: true, isVisible: false, version: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price1DynamicIsDiscountable", translationCode: "GridPriceGroup1HourlyIsDiscountable", isBool: true, isVisible: false, version: 3));
            // From price group 2 on, every price column starts hidden. Only price group 1 shows
            // its general and dynamic prices by default, and every discountable flag of every
            // group starts hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2GeneralPriceColumn", translationCode: "GridPriceGroup2DefaultPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price2GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DynamicPriceColumn", translationCode: "GridPriceGroup2HourlyPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price2DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DefaultIsDiscountable", translationCode: "GridPriceGroup2IsDiscountable", isBool: true, isVisible: false, version: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price2DynamicIsDiscountable", translationCode: "GridPriceGroup2HourlyIsDiscountable", isBool: true, isVisible: false, version: 3));
            // Each price group adds the same four columns in the same order: general price,
            // dynamic price, then the two discountable flags. The group number is repeated in the
            // binding, the sort path and the translation code.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3GeneralPriceColumn", translationCode: "GridPriceGroup3DefaultPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price3GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DynamicPriceColumn", translationCode: "GridPriceGroup3HourlyPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price3DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DefaultIsDiscountable", translationCode: "GridPriceGroup3IsDiscountable", isBool: true, isVisible: false, version: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price3DynamicIsDiscountable", translationCode: "GridPriceGroup3HourlyIsDiscountable", isBool: true, isVisible: false, version: 3));
            // Group 4 repeats the pattern. If a group number is mistyped in only one of binding,
            // sortMemberPath or translation code, the column shows one group's value under another
            // group's header, or sorts by another group's price.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4GeneralPriceColumn", translationCode: "GridPriceGroup4DefaultPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price4GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DynamicPriceColumn", translationCode: "GridPriceGroup4HourlyPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price4DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DefaultIsDiscountable", translationCode: "GridPriceGroup4IsDiscountable", isBool: true, isVisible: false, version: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price4DynamicIsDiscountable", translationCode: "GridPriceGroup4HourlyIsDiscountable", isBool: true, isVisible: false, version: 3));
            // Price group 5 is the last one. The price selector list further down likewise stops
            // at five price template columns.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5GeneralPriceColumn", translationCode: "GridPriceGroup5DefaultPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price5GeneralPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DynamicPriceColumn", translationCode: "GridPriceGroup5HourlyPrice", isBool: false, isVisible: false, version: 4, sortMemberPath: "Content.Summary.Price5DynamicPrice"));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DefaultIsDiscountable", translationCode: "GridPriceGroup5IsDiscountable", isBool: true, isVisible: false, version: 3));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Price5DynamicIsDiscountable", translationCode: "GridPriceGroup5HourlyIsDiscountable", isBool: true, isVisible: false, version: 3));
            // Info, Info2 and Info3 start visible, while the three addition columns above start
            // hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info", translationCode: "GridInfo", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info2", translationCode: "GridInfo2", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Info3", translationCode: "GridInfo3", isVisible: true));
            // The supplier column binds Content.PersonColumn under the GridSupplier translation
            // code. Unlike the other versioned ...Column bindings in this method, it names no
            // sortMemberPath.
            result.Add(new GridColumnRepresentative(binding: "Content.PersonColumn", translationCode: "GridSupplier", isBool: false, isVisible: false, version: 2));
            // The displayed binding and the specified binding are a pair, like the price columns
            // above. Renaming either property breaks the column.
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingDateColumn", translationCode: "GridPurchasingDate", isBool: false, isVisible: true, version: 3, sortMemberPath: "Content.PurchasingDate"));
            // The purchasing price pairs its display column with the raw Content.PurchasingPrice
            // for sorting, in the same way as the purchasing date just above.
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingPriceColumn", translationCode: "GridPurchasingPrice", isBool: false, isVisible: true, version: 3, sortMemberPath: "Content.PurchasingPrice"));
            // The currency and tax columns also bind ...Column properties, but they name no
            // sortMemberPath, and both start hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingCurrencyColumn", translationCode: "GridPurchasingCurrency", isVisible: false));
            // The normalized purchasing price sits between the currency and tax columns. Like the
            // purchasing price, it sorts on its raw value and starts visible.
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingPriceNormalizedColumn", translationCode: "GridPurchasingPriceNormalized", isBool: false, isVisible: true, version: 3, sortMemberPath: "Content.PurchasingPriceNormalized"));
            result.Add(new GridColumnRepresentative(binding: "Content.PurchasingTaxColumn", translationCode: "GridPurchasingTax", isVisible: false));
            // Accounting and Depreciation start hidden and bind plain properties on Content, with
            // neither a format nor a sort path.
            result.Add(new GridColumnRepresentative(binding: "Content.Accounting", translationCode: "GridAccounting", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Depreciation", translationCode: "GridDepreciation", isVisible: false));
            // Target and calculated residual values follow the display-and-sort pair pattern with
            // version 3, and both start visible.
            result.Add(new GridColumnRepresentative(binding: "Content.TargetResidualValueColumn", translationCode: "GridTargetResidualValue", isBool: false, isVisible: true, version: 3, sortMemberPath: "Content.TargetResidualValue"));
            result.Add(new GridColumnRepresentative(binding: "Content.CalculatedResidualValueColumn", translationCode: "GridCalculatedResidualValue", isBool: false, isVisible: true, version: 3, sortMemberPath: "Content.CalculatedResidualValue"));

            // Three further article-name columns bind on Content.Summary and start hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.RealizzerArticleName", translationCode: "GridRealizzerArticleName", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.PythaArticleName", translationCode: "GridPythaArticleName", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.EasyRaumArticleName", translationCode: "GridEasyRaumArticleName", isVisible: false));

            // Unit and Popup start hidden. Each is added on its own, with no format or sort path.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Unit", translationCode: "GridUnit", isVisible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Popup", translationCode: "GridPopup", isVisible: false));


            // Country of origin, end-of-life date and last-time-buy start hidden, while
            // IsNotReturnable between them starts visible. EndOfLifeDate passes no
            // shortDateFormat, unlike RepairedByDateColumn near the top.
            result.Add(new GridColumnRepresentative(binding: "Content.CountryOfOrigin", translationCode: "GridCountryOfOrigin", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.EndOfLifeDate", translationCode: "GridEndOfLifeDate", isVisible: false));
            // IsNotReturnable passes no isBool argument, unlike the flag columns near the top that
            // pass isBool: true.
            result.Add(new GridColumnRepresentative(binding: "Content.IsNotReturnable", translationCode: "GridIsNotReturnable", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.LastTimeBuy", translationCode: "GridLastTimeBuy", isVisible: false));
            // Taric is the only column in this stretch that binds on Content.Summary. The service
            // dates, LastDGUV3Date and MaximumDiscount bind on Content.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Taric", translationCode: "GridTaric", isVisible: false));
            // The two service date columns start hidden and, like EndOfLifeDate, take no
            // shortDateFormat.
            result.Add(new GridColumnRepresentative(binding: "Content.ServiceDeliveredAtDate", translationCode: "GridServiceDeliveredAtDate", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.ServiceWarrantyUntilDate", translationCode: "GridServiceWarrantyUntilDate", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.LastDGUV3Date", translationCode: "GridLastDGUV3Date", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.MaximumDiscount", translationCode: "GridMaximumDiscount", isVisible: false));
            // The web shop flag starts visible, while the web shop and SEO text columns after it
            // start hidden. Those text columns use translation codes without the Grid prefix.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsVisibleInWebShop", translationCode: "GridIsWebShop", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopDescription", translationCode: "WebShopDescription", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopDescription2", translationCode: "WebShopDescription2", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopName", translationCode: "WebShopName", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.WebShopPrice", translationCode: "WebShopPrice", isVisible: false));
            // The three SEO columns follow the web shop name and price and start hidden like them.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoFocusKeyphrase", translationCode: "SeoFocusKeyphrase", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoTitle", translationCode: "SeoTitle", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.SeoMetaDescription", translationCode: "SeoMetaDescription", isVisible: false));
            // CashbackValue starts hidden and passes no format, unlike the measurement columns
            // that pass numberFormat.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CashbackValue", translationCode: "GridCashbackValue", isVisible: false));

            // IsChecked takes the GridIsChecked2 translation code, not GridIsChecked.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsChecked", translationCode: "GridIsChecked2", isVisible: true));

            // IsNotVisible and IgnoreDimensions start visible and pass no isBool argument.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsNotVisible", translationCode: "GridIsNotVisible", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IgnoreDimensions", translationCode: "GridIgnoreDimensions", isVisible: true));
            // The cost center and counter cost center columns start hidden, and both bind on
            // Content.Summary.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CostCenter", translationCode: "GridCostCenter", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.CounterCostCenter", translationCode: "GridCounterCostCenter", isVisible: false));

            // Trade and ReleaseGroup start hidden. ReleaseGroup's translation code has no Grid
            // prefix.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.Trade", translationCode: "GridTrade", isVisible: false));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.ReleaseGroup", translationCode: "ReleaseGroup", isVisible: false));

            // WhereIs binds directly on Content. The two process columns below reach through a
            // process object to its IdentifierAndEventName.
            result.Add(new GridColumnRepresentative(binding: "Content.WhereIs", translationCode: "GridWhereIs", isVisible: false));
            
            // These bindings go two levels deep, so they depend on WhereIsProcess and
            // LastAssignedProcess both offering IdentifierAndEventName. Renaming either step of
            // the path breaks the column.
            result.Add(new GridColumnRepresentative(binding: "Content.WhereIsProcess.IdentifierAndEventName", translationCode: "GridWhereIsProcess", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.LastAssignedProcess.IdentifierAndEventName", translationCode: "GridLastAssignedProcess", isVisible: false));

            // IsBlueprintContainer starts visible, and OffsetAmount below starts hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.Summary.IsBlueprintContainer", translationCode: "GridIsBlueprintContainer", isVisible: true));

            result.Add(new GridColumnRepresentative(binding: "Content.Summary.OffsetAmount", translationCode: "GridOffsetAmount", isVisible: false));

            // IsAccessories is the last fixed column before the generic property columns, so it
            // appears just ahead of them in the grid.
            result.Add(new GridColumnRepresentative(binding: "Content.IsAccessories", translationCode: "IsAccessories", isVisible: true));
            // Generic property columns are appended after all fixed columns. Instance properties
            // come first and bind relative to Content.
            GenerateGenericPropertyColumns(result, OwnerType.ArticleInstance, bindingPrefix: "Content", version: 2, folderTranslationCode: "GridGenericProperties");
            // Summary properties bind relative to Content.Summary, so the prefix here must match
            // the owner type passed in.
            GenerateGenericPropertyColumns(result, OwnerType.ArticleSummary, bindingPrefix: "Content.Summary", version: 2, folderTranslationCode: "GridGenericProperties");

            // This column and those after it are added after the generic property columns. However
            // many generic columns there are, they sit between IsAccessories and InsuranceValue.
            // InsuranceValue uses numberFormat and sorts on the raw InsuranceValue.
            result.Add(new GridColumnRepresentative(binding: "Content.InsuranceValueColumn", translationCode: "GridInsuranceValue", format: numberFormat, isVisible: false, version: 2, sortMemberPath: "Content.InsuranceValue"));

            // The four flags from here on start visible. TransferToBelvidorOthers uses a
            // translation code without the Grid prefix.
            result.Add(new GridColumnRepresentative(binding: "Content.NotEffectsExistingProjectCalculations", translationCode: "GridNotEffectsExistingProjectCalculations", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.IsRestrictedDisposable", translationCode: "GridIsRestrictedDisposable", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.IsAutomaticDisposal", translationCode: "GridIsAutomaticDisposal", isVisible: true));
            result.Add(new GridColumnRepresentative(binding: "Content.TransferToBelvidorOthers", translationCode: "TransferToBelvidorOthers", isVisible: true));
            // The averages follow the same pattern as the other derived columns: they display the
            // ...Column property and name the raw value as the specified binding.
            result.Add(new GridColumnRepresentative(binding: "Content.AverageReplacementPriceColumn", translationCode: "GridAverageReplacementPrice", format: numberFormat, isVisible: false, version: 1, sortMemberPath: "Content.AverageReplacementPrice"));
            // Both average columns pass version 1 and numberFormat, and both start hidden.
            result.Add(new GridColumnRepresentative(binding: "Content.AverageInsuranceValueColumn", translationCode: "GridAverageInsuranceValue", format: numberFormat, isVisible: false, version: 1, sortMemberPath: "Content.AverageInsuranceValue"));
            // The owning client column uses the GridClient translation code, while the current
            // client column uses CurrentClient.
            result.Add(new GridColumnRepresentative(binding: "Content.OwningClient", translationCode: "GridClient", isVisible: false));
            result.Add(new GridColumnRepresentative(binding: "Content.CurrentClient", translationCode: "CurrentClient", isVisible: false));
            // InstalledContainerParts is the last column of the list. A column appended after it
            // comes last in every grid that takes its columns from this method.
            result.Add(new GridColumnRepresentative(binding: "Content.InstalledContainerParts", translationCode: "InstalledContainerParts", isVisible: false));
            // The list goes back to the caller as built. GetInstanceChooseArticleColumns passes it
            // on as is, while GetPositionDeviceReplacementArticleColumns changes the visibility of
            // its entries.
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
            // Because the list starts empty, the checkbox column added next is the first column,
            // ahead of every article column.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>();
            // The checkbox column is placed ahead of all article columns and has an empty header
            // caption. Its name is shown only through the context menu translation code.
            result.Add(new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.CheckBoxColumn, binding: "IsSelected", translationCode: "") { ContextMenuTranslationCode = "GridIsSelected" });

            // The selector columns arrive with the selector's own visibility settings, and the
            // loop below overwrites the setting for every one of them.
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
                    // For example, Content.Summary.Name is hidden here even though the article
                    // selector shows it, while Content.IsBroken stays visible. In all, five
                    // columns start visible after the checkbox.
                    c.IsVisible = true;
                }
            }
            // AddRange keeps the selector's order, so the five visible columns follow the checkbox
            // as article number, serial number, scan codes, broken flag and barcode.
            result.AddRange(columns);
            // The returned list is the checkbox column followed by every selector column,
            // including the generic property columns.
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
                new GridColumnRepresentative(binding: "Content.SortingNumber", translationCode: "GridSortingNumber", isVisible: true),
                new GridColumnRepresentative(binding: "Content.ArticleNumber", translationCode: "GridArticleNumber", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Name", translationCode: "GridName", isVisible: true),
                new GridColumnRepresentative(binding: "Content.ArticleType", translationCode: "GridType", isVisible: false),
                new GridColumnRepresentative(binding: "Content.ArticleVariation", translationCode: "GridVariation", isVisible: false),
                new GridColumnRepresentative(binding: "Content.ArticleGroup", translationCode: "GridArticleGroup", isVisible: false),
                new GridColumnRepresentative(binding: "Content.AvailabilityGroup", translationCode: "AvailabilityGroup", isVisible: false),
                new GridColumnRepresentative(binding: "Content.ManagementType.DisplayName", translationCode: "GridArticleManagementType", isVisible: false),

                
                new GridColumnRepresentative(binding: "Content.Addition", translationCode: "GridAddition", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Addition2", translationCode: "GridAddition2", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Addition3", translationCode: "GridAddition3", isVisible: false),
                new GridColumnRepresentative(binding: "Content.PurchasingPriceColumn", translationCode: "GridPurchasingPrice", isBool: false, isVisible: false, version: 3, sortMemberPath: "Content.PurchasingPrice"),
                new GridColumnRepresentative(binding: "Content.PurchasingCurrencyColumn", translationCode: "GridPurchasingCurrency", isVisible: false),
                new GridColumnRepresentative(binding: "Content.PurchasingPriceNormalizedColumn", translationCode: "GridPurchasingPriceNormalized", isBool: false, isVisible: false, version: 3, sortMemberPath: "Content.PurchasingPriceNormalized"),
                new GridColumnRepresentative(binding: "Content.PurchasingTaxColumn", translationCode: "GridPurchasingTax", isVisible: false),

                new GridColumnRepresentative(binding: "Content.Person.Name", translationCode: "GridName", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Name2", translationCode: "GridName2", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Gender", translationCode: "GridGender", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Title", translationCode: "GridTitle", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Firstname", translationCode: "GridFirstname", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.Lastname", translationCode: "GridLastname", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.Street", translationCode: "GridStreet", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Zipcode", translationCode: "GridZipcode", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Assignment", translationCode: "GridAssignment", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.City", translationCode: "GridCity", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition", translationCode: "GridAddressAddition", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition2", translationCode: "GridAddressAddition2", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.AddressAddition3", translationCode: "GridAddressAddition3", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Country", translationCode: "GridCountry", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Tel", translationCode: "GridTel", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.Tel2", translationCode: "GridTel2", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Mobile", translationCode: "GridMobile", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Fax", translationCode: "GridFax", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Email", translationCode: "GridEmail", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.WebAddress", translationCode: "GridWebAddress", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.PhoneIsBlocked", translationCode: "GridPhoneIsBlocked", isVisible: true),
                new GridColumnRepresentative(binding: "Content.Person.Position", translationCode: "GridPosition", isVisible: false),  
                new GridColumnRepresentative(binding: "Content.Person.CustomerNumber", translationCode: "GridCrewNumber", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.PersonGroup", translationCode: "GridPersonGroup", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition", translationCode: "GridAddition", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition2", translationCode: "GridAddition2", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Addition3", translationCode: "GridAddition3", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.CustomerSince", translationCode: "GridCustomerSince", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Birthday", translationCode: "GridBirthday", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.VAT", translationCode: "GridVAT", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.Details", translationCode: "GridDetails", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.AccountNumber", translationCode: "GridAccountNumber", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.PersonType", translationCode: "GridPersonType", isVisible: false),
                new GridColumnRepresentative(binding: "Content.Person.HireStatus", translationCode: "GridHireStatus", isVisible: false)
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
                new GridColumnRepresentative(binding: "BulkQuantity", translationCode: "GridBulkQuantity", isVisible: true),
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translationCode: "GridPrice1") { TemplateName = "DataGridTemplateColumnPrice1", IsVisible = true},
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translationCode: "GridPrice2") { TemplateName = "DataGridTemplateColumnPrice2", IsVisible = true},
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translationCode: "GridPrice3") { TemplateName = "DataGridTemplateColumnPrice3", IsVisible = true },
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translationCode: "GridPrice4") { TemplateName = "DataGridTemplateColumnPrice4", IsVisible = true },
                new GridColumnRepresentative(type: GridColumnRepresentative.GridColumnType.BoundTemplateColumn, binding: ".", translationCode: "GridPrice5") { TemplateName = "DataGridTemplateColumnPrice5", IsVisible = true },
            };
            // The quantity column binds BulkQuantity, while each of the five price columns binds
            // ".". Each template therefore gets the whole row object, and the template name
            // decides which price group it shows.
            return result;
        }
        
        #endregion Artikelpreisselektor

        /// <summary>
        /// These bindings have no Content prefix, so each row is bound directly to the proposal
        /// object rather than to a wrapper.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderProposalColumns(string shortDateFormat, string numberFormat)
        {
            // There are eight columns, all visible except Shortname. shortDateFormat and
            // numberFormat are not used, so the level columns carry no number format.
            return new List<GridColumnRepresentative>()
            {             
                new GridColumnRepresentative(binding: "Summary.Name", translationCode: "GridArticle", isVisible: true),
                new GridColumnRepresentative(binding: "Summary.Shortname", translationCode: "GridShortname", isVisible: false),
                new GridColumnRepresentative(binding: "Summary.Barcode", translationCode: "GridBarcode", isVisible: true),
                new GridColumnRepresentative(binding: "Warehouse.Name", translationCode: "GridWarehouse", isVisible: true),
                new GridColumnRepresentative(binding: "CurrentLevel", translationCode: "GridCurrentLevel", isVisible: true),
                new GridColumnRepresentative(binding: "MinimumStockLevel", translationCode: "GridMinimumStockLevel", isVisible: true),
                new GridColumnRepresentative(binding: "ReorderLevel", translationCode: "GridReorderLevel", isVisible: true),
                new GridColumnRepresentative(binding: "MaximumStockLevel", translationCode: "GridMaximumStockLevel", isVisible: true),
            };
        }
    }
}
