/*
 * Builds the default column lists for several data grids over inventory, container-part and
 * supplier rows, as private static factories in one part of ConfigurationHandler. Each factory
 * takes format strings from its caller, creates a new List of GridColumnRepresentative in a single
 * collection initializer and returns it. Every call therefore yields a fresh list that the caller
 * may change without affecting later calls. The methods read no fields and can be called in any
 * order. The two supply factories repeat a common run of entries, so keeping them aligned means
 * editing both.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns the columns for optional container parts. Most paths reach through
        /// ArticleSummary, while the first five flags, Created and Changed use paths without that
        /// prefix. Which constructor overload runs depends on the static type of the third
        /// argument. A bool such as true picks one overload, while numberFormat or longDateFormat,
        /// declared string, picks another even if the value is null at run time. For example,
        /// ("ArticleSummary.Height", "GridHeight", numberFormat) binds to the string overload and
        /// carries the number format, whereas ("ArticleSummary.Name", "GridName", true) binds to
        /// the bool one.
        /// </summary>
        private static List<GridColumnRepresentative> GetOptionalContainerPartsColumns(
            string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Entries stay in initializer order. The fourteen measurement columns, from Height
            // through TotalGrossVolume, each set FolderTranslationCode to GridDimensions in an
            // object initializer, which runs after the constructor and so replaces any value it
            // assigned. Price groups 1 to 5 each add four entries in the same pattern. First come
            // two price columns passing 4 and a trailing path equal to their own path minus the
            // Column suffix, e.g. ArticleSummary.Price1GeneralPriceColumn with
            // ArticleSummary.Price1GeneralPrice. Then come two discountable flags passing 3. Only
            // group 1 passes true as the second bool of its price columns; groups 2 to 5 pass
            // false.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("ShowOnPacklist", "GridHideOnPacklistShort", true, true),
                new GridColumnRepresentative("IgnoreForDispo", "GridIgnoreForDispoShort", true, true),
                new GridColumnRepresentative("IgnoreForDelivery", "GridTempIgnoreForDeliveryShort", true, true),
                new GridColumnRepresentative("OptionalPosition", "GridIsOptionalPositionShort", true, true),
                new GridColumnRepresentative("ScanRequired", "GridScanRequiredShort", true, true),
                new GridColumnRepresentative("ArticleSummary.SortingNumber", "GridSortingNumber", true),
                new GridColumnRepresentative("ArticleSummary.ArticleType", "GridType"),
                new GridColumnRepresentative("ArticleSummary.ArticleVariation", "GridVariation"),
                new GridColumnRepresentative("ArticleSummary.ManagementType.DisplayName", "GridArticleManagementType"),
                new GridColumnRepresentative("ArticleSummary.ArticleGroup", "GridArticleGroup"),
                new GridColumnRepresentative("ArticleSummary.AvailabilityGroup", "AvailabilityGroup"),
                new GridColumnRepresentative("ArticleSummary.Name", "GridName", true),
                new GridColumnRepresentative("ArticleSummary.Shortname", "GridShortname", false, false),
                new GridColumnRepresentative("ArticleSummary.Barcode", "GridBarcode", true),
                new GridColumnRepresentative("ArticleSummary.Manufacturer", "GridManufacturer", false, false),
                new GridColumnRepresentative("ArticleSummary.ManufacturerName", "GridManufacturerName", false, false),
                new GridColumnRepresentative("ArticleSummary.Height", "GridHeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.Width", "GridWidth", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.Length", "GridLength", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.Volume", "GridVolume", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.Weight", "GridWeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.CaseHeight", "GridCaseHeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.CaseWidth", "GridCaseWidth", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.CaseLength", "GridCaseLength", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.CaseVolume", "GridCaseVolume", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.CaseWeight", "GridCaseWeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.TotalNetWeight", "GridTotalNetWeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.TotalGrossWeight", "GridTotalGrossWeight", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.TotalNetVolume", "GridTotalNetVolume", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.TotalGrossVolume", "GridTotalGrossVolume", numberFormat)
                    {FolderTranslationCode = "GridDimensions"},
                new GridColumnRepresentative("ArticleSummary.Addition", "GridAddition"),
                new GridColumnRepresentative("ArticleSummary.Addition2", "GridAddition2"),
                new GridColumnRepresentative("ArticleSummary.Addition3", "GridAddition3"),
                new GridColumnRepresentative("ArticleSummary.MinimumQuantity", "GridMinimumQuantity"),
                new GridColumnRepresentative("ArticleSummary.DefaultDaily", "GridDefaultDaily", true, false),
                new GridColumnRepresentative("ArticleSummary.IsGrossPrice", "GridIsGrossPrice", true, false),
                new GridColumnRepresentative("ArticleSummary.NationalIncomeAccount",
                    "GridNationalIncomeAccount"),
                new GridColumnRepresentative("ArticleSummary.InternationalIncomeAccount",
                    "GridInternationalIncomeAccount"),
                new GridColumnRepresentative("ArticleSummary.FiscalUnityIncomeAccount",
                    "GridFiscalUnityIncomeAccount"),
                new GridColumnRepresentative("ArticleSummary.EconomicUnionIncomeAccount",
                    "GridEconomicUnionIncomeAccount"),
                new GridColumnRepresentative("ArticleSummary.NationalExpenseAccount", "GridNationalExpenseAccount"),
                new GridColumnRepresentative("ArticleSummary.InternationalExpenseAccount",
                    "GridInternationalExpenseAccount"),
                new GridColumnRepresentative("ArticleSummary.FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount"),
                new GridColumnRepresentative("ArticleSummary.EconomicUnionExpenseAccount",
                    "GridEconomicUnionExpenseAccount"),
                new GridColumnRepresentative("ArticleSummary.Tax", "GridTax"),

                new GridColumnRepresentative("ArticleSummary.Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice",
                    false, true, 4, "ArticleSummary.Price1GeneralPrice"),
                new GridColumnRepresentative("ArticleSummary.Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice",
                    false, true, 4, "ArticleSummary.Price1DynamicPrice"),
                new GridColumnRepresentative("ArticleSummary.Price1GeneralIsDiscountable",
                    "GridPriceGroup1IsDiscountable", true, false, 3),
                new GridColumnRepresentative("ArticleSummary.Price1DynamicIsDiscountable",
                    "GridPriceGroup1HourlyIsDiscountable", true, false, 3),

                new GridColumnRepresentative("ArticleSummary.Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice",
                    false, false, 4, "ArticleSummary.Price2GeneralPrice"),
                new GridColumnRepresentative("ArticleSummary.Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice",
                    false, false, 4, "ArticleSummary.Price2DynamicPrice"),
                new GridColumnRepresentative("ArticleSummary.Price2GeneralIsDiscountable",
                    "GridPriceGroup2IsDiscountable", true, false, 3),
                new GridColumnRepresentative("ArticleSummary.Price2DynamicIsDiscountable",
                    "GridPriceGroup2HourlyIsDiscountable", true, false, 3),

                new GridColumnRepresentative("ArticleSummary.Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice",
                    false, false, 4, "ArticleSummary.Price3GeneralPrice"),
                new GridColumnRepresentative("ArticleSummary.Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice",
                    false, false, 4, "ArticleSummary.Price3DynamicPrice"),
                new GridColumnRepresentative("ArticleSummary.Price3GeneralIsDiscountable",
                    "GridPriceGroup3IsDiscountable", true, false, 3),
                new GridColumnRepresentative("ArticleSummary.Price3DynamicIsDiscountable",
                    "GridPriceGroup3HourlyIsDiscountable", true, false, 3),

                new GridColumnRepresentative("ArticleSummary.Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice",
                    false, false, 4, "ArticleSummary.Price4GeneralPrice"),
                new GridColumnRepresentative("ArticleSummary.Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice",
                    false, false, 4, "ArticleSummary.Price4DynamicPrice"),
                new GridColumnRepresentative("ArticleSummary.Price4GeneralIsDiscountable",
                    "GridPriceGroup4IsDiscountable", true, false, 3),
                new GridColumnRepresentative("ArticleSummary.Price4DynamicIsDiscountable",
                    "GridPriceGroup4HourlyIsDiscountable", true, false, 3),

                new GridColumnRepresentative("ArticleSummary.Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice",
                    false, false, 4, "ArticleSummary.Price5GeneralPrice"),
                new GridColumnRepresentative("ArticleSummary.Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice",
                    false, false, 4, "ArticleSummary.Price5DynamicPrice"),
                new GridColumnRepresentative("ArticleSummary.Price5GeneralIsDiscountable",
                    "GridPriceGroup5IsDiscountable", true, false, 3),
                new GridColumnRepresentative("ArticleSummary.Price5DynamicIsDiscountable",
                    "GridPriceGroup5HourlyIsDiscountable", true, false, 3),

                new GridColumnRepresentative("ArticleSummary.Info", "GridInfo", true),
                new GridColumnRepresentative("ArticleSummary.Info2", "GridInfo2", true),
                new GridColumnRepresentative("ArticleSummary.Info3", "GridInfo3", true),
                new GridColumnRepresentative("ArticleSummary.RealizzerArticleName", "GridRealizzerArticleName"),
                new GridColumnRepresentative("ArticleSummary.PythaArticleName", "GridPythaArticleName"),
                new GridColumnRepresentative("ArticleSummary.EasyRaumArticleName", "GridEasyRaumArticleName"),
                new GridColumnRepresentative("ArticleSummary.Unit", "GridUnit"),
                new GridColumnRepresentative("ArticleSummary.Details", "GridDetails"),
                new GridColumnRepresentative("ArticleSummary.Popup", "GridPopup"),
                new GridColumnRepresentative("ArticleSummary.LastTimeBuy", "GridLastTimeBuy"),
                new GridColumnRepresentative("ArticleSummary.Taric", "GridTaric"),
                new GridColumnRepresentative("ArticleSummary.ServiceDeliveredAtDate", "GridServiceDeliveredAtDate"),
                new GridColumnRepresentative("ArticleSummary.ServiceWarrantyUntilDate",
                    "GridServiceWarrantyUntilDate"),
                new GridColumnRepresentative("ArticleSummary.LastDGUV3Date", "GridLastDGUV3Date"),

                new GridColumnRepresentative("ArticleSummary.MaximumDiscount", "GridMaximumDiscount"),

                new GridColumnRepresentative("ArticleSummary.IsVisibleInWebShop", "GridIsWebShop", true, false),
                new GridColumnRepresentative("ArticleSummary.WebShopDescription", "GridWebShopDescription"),
                new GridColumnRepresentative("ArticleSummary.WebShopDescription2", "WebShopDescription2"),
                new GridColumnRepresentative("ArticleSummary.WebShopName", "WebShopName"),
                new GridColumnRepresentative("ArticleSummary.WebShopPrice", "WebShopPrice"),
                new GridColumnRepresentative("ArticleSummary.SeoFocusKeyphrase", "SeoFocusKeyphrase"),
                new GridColumnRepresentative("ArticleSummary.SeoTitle", "SeoTitle"),
                new GridColumnRepresentative("ArticleSummary.SeoMetaDescription", "SeoMetaDescription"),

                new GridColumnRepresentative("ArticleSummary.CashbackValue", "GridCashbackValue"),

                new GridColumnRepresentative("ArticleSummary.IsChecked", "GridIsChecked2", true, false),
                new GridColumnRepresentative("ArticleSummary.IsNotVisible", "GridIsNotVisible", true, false),
                
                new GridColumnRepresentative("ArticleSummary.IgnoreDimensions", "GridIgnoreDimensions", true, false),

                new GridColumnRepresentative("ArticleSummary.Trade", "GridTrade", false, false),
                new GridColumnRepresentative("ArticleSummary.ReleaseGroup", "ReleaseGroup", false, false),

                new GridColumnRepresentative("Created", "GridCreated", longDateFormat),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat)
            };
        }

        /// <summary>
        /// Returns the columns for individual inventory articles. Unprefixed paths name members
        /// directly on the row object, while the Article. prefix reaches a nested Article member,
        /// e.g. Article.DateLastScan. PurchasePrice, TotalPurchasePrice, Depreciation,
        /// TargetResidual and Residual pass numberFormat followed by true, which selects a
        /// string-then-bool overload. That overload is distinct from the plain string one used by
        /// the dimension columns Length to Weight. Created and Changed take longDateFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryArticleColumns(
			string shortDateFormat, string longDateFormat, string numberFormat)
		{
			// The Article.IsArchived entry is the only one here built with a GridColumnType as its
			// first argument, choosing BoundTemplateColumn. It passes an empty second string, and
			// its code GridIsArchived appears only in the ContextMenuTranslationCode assignment.
			// Its SortMemberPath repeats the bound path, and both that and TemplateName are set in
			// the object initializer after construction. Its Version = 2 matches the IsDefault
			// template column in GetSupplyColumns. Moving this entry changes its index in the
			// returned list, since the list keeps initializer order.
			return new List<GridColumnRepresentative>
			{
				new GridColumnRepresentative("Name", "GridName", true),
				new GridColumnRepresentative("TargetQuantity", "GridCount", true),
                new GridColumnRepresentative("ScanCodesColumn", "GridScanCodes", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber", true),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
                new GridColumnRepresentative("Barcode", "GridAdditionalBarcode", true),
                new GridColumnRepresentative("Info", "GridAdditionalBarcode", false, false),
                new GridColumnRepresentative("IsMassArticle", "GridIsMassArticle", true, true),
                new GridColumnRepresentative("IsAvailable", "GridIsAvailable", true, true),
                new GridColumnRepresentative("IsNew", "GridIsNew", true, true),
                new GridColumnRepresentative("Warehouse", "GridWarehouse", false, false),
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", true),
                new GridColumnRepresentative("PurchaseDate", "GridPurchaseDate", true),
                new GridColumnRepresentative("PurchasePrice", "GridPurchasePrice", numberFormat, true),
                new GridColumnRepresentative("TotalPurchasePrice", "GridTotalPurchasePrice", numberFormat, true),
                new GridColumnRepresentative("Depreciation", "GridDepreciation", numberFormat, true),
                new GridColumnRepresentative("TargetResidual", "GridTargetResidual", numberFormat, true),
                new GridColumnRepresentative("Residual", "GridResidual", numberFormat, true),
                new GridColumnRepresentative("LastModifiedBy", "GridInventoryLastModifiedBy", true),
                new GridColumnRepresentative("Article.CachedLastArticleDeliveryStatusHelper", "GridLastArticleDeliveryStatusHelper", true),
                new GridColumnRepresentative("Article.WhereIsStorable", "GridLocation", true),
                new GridColumnRepresentative("Article.PossibleReturnDate", "GridPossibleReturnDate", true),
                new GridColumnRepresentative("Article.CurrentConfirmation", "GridCurrentConfirmation", true),
                new GridColumnRepresentative("Article.DateLastScan", "GridDateLastScan", true),
                new GridColumnRepresentative("Article.InfoLastScan", "GridInfoLastScan", true),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                        "Article.IsArchived", "")
                    {
                        TemplateName = "DataGridTemplateColumnArchived",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridIsArchived",
                        SortMemberPath = "Article.IsArchived",
                        Version = 2
                    },
                new GridColumnRepresentative("Length", "GridLength", numberFormat),
                new GridColumnRepresentative("Width", "GridWidth", numberFormat),
                new GridColumnRepresentative("Height", "GridHeight", numberFormat),
                new GridColumnRepresentative("Volume", "GridVolume", numberFormat),
                new GridColumnRepresentative("Weight", "GridWeight", numberFormat),
                new GridColumnRepresentative("Account", "GridAccount", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat)
            };
		}

        /// <summary>
        /// Returns the columns for inventory article summary rows, which draw on three path
        /// sources. Quantity and the Common members sit on the row itself. InventoryArticle.
        /// members supply barcode, flags, warehouse and dimensions. Summary. members supply the
        /// three info fields. Unlike GetInventoryArticleColumns, the dimension paths here carry the
        /// InventoryArticle prefix. A renamed dimension member therefore has to change in both
        /// methods, each with its own path form.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryArticleSummaryColumns(
            string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // No template columns appear here; every entry uses the string-path constructors.
            // CommonIsAvailable, CommonIsNew and InventoryArticle.IsMassArticle pass true, true,
            // matching the same flags in GetInventoryArticleColumns. Warehouse and Info pass
            // false, false in both methods. The only number-formatted columns are the five
            // dimensions, and only Created and Changed take longDateFormat.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Quantity", "GridCount", true),
                new GridColumnRepresentative("CommonName", "GridName", true),
                new GridColumnRepresentative("InventoryArticle.Barcode", "GridAdditionalBarcode", true),
                new GridColumnRepresentative("InventoryArticle.Info", "GridAdditionalBarcode", false, false),
                new GridColumnRepresentative("InventoryArticle.IsMassArticle", "GridIsMassArticle", true, true),
                new GridColumnRepresentative("CommonIsAvailable", "GridIsAvailable", true, true),
                new GridColumnRepresentative("CommonIsNew", "GridIsNew", true, true),
                new GridColumnRepresentative("InventoryArticle.Warehouse", "GridWarehouse", false, false),
                new GridColumnRepresentative("CommonWarehouseStoragePlace", "GridWarehouseStoragePlace", true),
                new GridColumnRepresentative("InventoryArticle.Length", "GridLength", numberFormat),
                new GridColumnRepresentative("InventoryArticle.Width", "GridWidth", numberFormat),
                new GridColumnRepresentative("InventoryArticle.Height", "GridHeight", numberFormat),
                new GridColumnRepresentative("InventoryArticle.Volume", "GridVolume", numberFormat),
                new GridColumnRepresentative("InventoryArticle.Weight", "GridWeight", numberFormat),
                new GridColumnRepresentative("Summary.Info", "GridInfo"),
                new GridColumnRepresentative("Summary.Info2", "GridInfo2"),
                new GridColumnRepresentative("Summary.Info3", "GridInfo3"),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat)
            };
        }

        /// <summary>
        /// Returns the full supplier column list, twenty-three entries in all. It starts with a
        /// leading IsDefault template column. Next come the same twenty entries, in the same order
        /// and with the same arguments, that GetShortSupplyColumns returns. CostCenter and
        /// CounterCostCenter close the list. numberFormat reaches the price and cost columns such
        /// as ShownPurchasingListPrice, Discount, Shipping, Skonto and the two calculated prices.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplyColumns(string shortDateFormat,
            string numberFormat)
        {
            // ExternalArticleNumber and Currency are the only supply entries passing a trailing 2,
            // after false, false and false, true respectively. Discount is the single price column
            // built with numberFormat alone. ShownPurchasingListPrice, Shipping, Skonto and the
            // two calculated prices add true as a fourth argument, picking the string-then-bool
            // overload. CostCenter and CounterCostCenter at the end pass false, false, like
            // Warehouse in the inventory lists.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault",
                        "")
                    {
                        // Unlike the Article.IsArchived template column, this one also sets
                        // ToolTipTranslationCode, to the same code as its context menu entry, and
                        // sets no SortMemberPath. The second constructor argument is empty, so
                        // GridIsDefault appears only in these assignments. Initializer assignments
                        // run after the constructor, so they take precedence over anything it set
                        // for the same properties.
                        TemplateName = "DataGridTemplateColumnIsDefault",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridIsDefault",
                        ToolTipTranslationCode = "GridIsDefault",
                        Version = 2
                    },
                new GridColumnRepresentative("Position", "GridPositionIndex"),
                new GridColumnRepresentative("Supplier", "GridSupplier", true),
                new GridColumnRepresentative("ExternalArticleNumber", "GridExternalBarcode", false, false, 2),
                new GridColumnRepresentative("ExternalName", "GridExternalArticleName", true),
                new GridColumnRepresentative("Currency", "GridSupplierCurrency", false, true, 2),
                new GridColumnRepresentative("PricePresentation", "GridPricePresentation", true),
                new GridColumnRepresentative("Tax", "GridTax"),
                new GridColumnRepresentative("ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, true),
                new GridColumnRepresentative("Discount", "GridDiscount", numberFormat),
                new GridColumnRepresentative("Shipping", "GridShippingCost", numberFormat, true),
                new GridColumnRepresentative("Skonto", "GridSkonto", numberFormat, true),
                new GridColumnRepresentative("CalculatedPrice", "GridCalculatedPrice", numberFormat, true),
                new GridColumnRepresentative("CalculatedPriceNormalized", "GridCalculatedPriceNormalized", numberFormat, true),
                new GridColumnRepresentative("DeliveryTime", "GridDeliveryTime"),
                new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity"),
                new GridColumnRepresentative("Details", "GridDetails"),
                new GridColumnRepresentative("NationalExpenseAccount", "GridNationalExpenseAccount"),
                new GridColumnRepresentative("InternationalExpenseAccount", "GridInternationalExpenseAccount"),
                new GridColumnRepresentative("FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount"),
                new GridColumnRepresentative("EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount"),
                new GridColumnRepresentative("CostCenter", "GridCostCenter", false, false),
                new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false, false)
            };
        }

        /// <summary>
        /// Returns the supplier columns without the IsDefault template column and without the two
        /// cost-center columns, keeping the twenty shared entries identical to those in
        /// GetSupplyColumns. The two lists are written out separately rather than built from each
        /// other. Changing a shared column's arguments in one method therefore leaves the other
        /// unchanged until it is edited too.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortSupplyColumns(string shortDateFormat, string numberFormat)
        {
            // The last entry ends with a trailing comma, which C# accepts in collection
            // initializers and which adds no element. The list thus holds exactly twenty columns,
            // ending with EconomicUnionExpenseAccount. Position comes first here, whereas in
            // GetSupplyColumns it is second after IsDefault. Index-based access to a shared column
            // in the two lists therefore differs by one.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Position", "GridPositionIndex"),
                new GridColumnRepresentative("Supplier", "GridSupplier", true),
                new GridColumnRepresentative("ExternalArticleNumber", "GridExternalBarcode", false, false, 2),
                new GridColumnRepresentative("ExternalName", "GridExternalArticleName", true),
                new GridColumnRepresentative("Currency", "GridSupplierCurrency", false, true, 2),
                new GridColumnRepresentative("PricePresentation", "GridPricePresentation", true),
                new GridColumnRepresentative("Tax", "GridTax"),
                new GridColumnRepresentative("ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, true),
                new GridColumnRepresentative("Discount", "GridDiscount", numberFormat),
                new GridColumnRepresentative("Shipping", "GridShippingCost", numberFormat, true),
                new GridColumnRepresentative("Skonto", "GridSkonto", numberFormat, true),
                new GridColumnRepresentative("CalculatedPrice", "GridCalculatedPrice", numberFormat, true),
                new GridColumnRepresentative("CalculatedPriceNormalized", "GridCalculatedPriceNormalized", numberFormat, true),
                new GridColumnRepresentative("DeliveryTime", "GridDeliveryTime"),
                new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity"),
                new GridColumnRepresentative("Details", "GridDetails"),
                new GridColumnRepresentative("NationalExpenseAccount", "GridNationalExpenseAccount"),
                new GridColumnRepresentative("InternationalExpenseAccount", "GridInternationalExpenseAccount"),
                new GridColumnRepresentative("FiscalUnityExpenseAccount", "GridFiscalUnityExpenseAccount"),
                new GridColumnRepresentative("EconomicUnionExpenseAccount", "GridEconomicUnionExpenseAccount"),
            };
        }
    }
}
