/*
 * Builds the column lists for the ConfigurationHandler grids covering stock, warehouses, storage
 * places, inventories and supply checkout, one private static method per grid. Each method creates
 * a new List<GridColumnRepresentative> on every call and fills it in a fixed order. Each entry
 * pairs a member path, such as Summary.Name or Warehouse.Name, with a Grid… key of the same kind
 * that template columns assign to ContextMenuTranslationCode. The stock builders and the supply
 * checkout builder then pass their filled list to GenerateGenericPropertyColumns with an owner
 * type and a path prefix. One builder extends another's fresh list, and two others return another
 * builder's result unchanged, so those grids follow their source method.
 */
using System.Collections.Generic;
namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        
        /// <summary>
        /// Returns the supply checkout columns in three parts. First come the columns on the
        /// checkout row itself: supplier and external article data, pricing, and expense accounts.
        /// Next come Summary.* columns, which reach one level down through the row's Summary
        /// member. Last is whatever GenerateGenericPropertyColumns appends for ArticleSummary.
        /// numberFormat reaches the constructors only through the format-taking overload, for the
        /// price, discount, shipping, skonto and dimension columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplyCheckoutColumns(string shortDateFormat, string numberFormat)
        {
            // The entries use several constructor overloads: three arguments, a fourth boolean, a
            // trailing integer (2 or 3), and, for CountColumn, an extra string Count. That pairing
            // follows the pattern of PurchasingPriceColumn with PurchasingPrice and AmountColumn
            // with Amount elsewhere in this file. The flags are passed through unchanged, so their
            // meaning is whatever GridColumnRepresentative gives them; order in this initializer
            // is the order of the returned list.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Supplier","GridSupplier",false),
                new GridColumnRepresentative("ExternalArticleNumber","GridExternalBarcode",false,false,2),
                new GridColumnRepresentative("ExternalName","GridExternalArticleName",true),
                new GridColumnRepresentative("Currency","GridSupplierCurrency",false,true,2),
                new GridColumnRepresentative("PricePresentation","GridPricePresentation",false),
                new GridColumnRepresentative("Tax","GridTax",false),
                new GridColumnRepresentative("ShownPurchasingListPrice","GridPurchasingListPrice",numberFormat,false),
                new GridColumnRepresentative("Discount","GridDiscount",numberFormat,false),
                new GridColumnRepresentative("Shipping","GridShippingCost",numberFormat,false),
                new GridColumnRepresentative("Skonto","GridSkonto",numberFormat,false),
                new GridColumnRepresentative("CalculatedPrice","GridCalculatedPrice",numberFormat,true),
                new GridColumnRepresentative("DeliveryTime","GridDeliveryTime",true),
                new GridColumnRepresentative("MinimumQuantity","GridMinimumQuantity",true),
                new GridColumnRepresentative("Details","GridDetails",false),
                new GridColumnRepresentative("NationalExpenseAccount","GridNationalExpenseAccount",false),
                new GridColumnRepresentative("InternationalExpenseAccount","GridInternationalExpenseAccount",false),
                new GridColumnRepresentative("FiscalUnityExpenseAccount","GridFiscalUnityExpenseAccount",false),
                new GridColumnRepresentative("EconomicUnionExpenseAccount","GridEconomicUnionExpenseAccount",false),
                new GridColumnRepresentative("Summary.SortingNumber","GridSortingNumber",true),
                new GridColumnRepresentative("Summary.ArticleType","GridType",false),
                new GridColumnRepresentative("Summary.ArticleVariation","GridVariation",false),
                new GridColumnRepresentative("Summary.ArticleGroup","GridArticleGroup",false),
                new GridColumnRepresentative("Summary.AvailabilityGroup","AvailabilityGroup",false),
                new GridColumnRepresentative("Summary.Name","GridName",true),
                new GridColumnRepresentative("Summary.Shortname","GridShortname",false,false),
                new GridColumnRepresentative("CountColumn","GridCount",false,true,3,"Count"),
                new GridColumnRepresentative("Barcode","GridBarcode",true),
                new GridColumnRepresentative("InternalArticleNumber","GridArticleNumber",true),
            };

            // The fourteen dimension columns, from Summary.Height to Summary.TotalGrossVolume, are
            // added one at a time so that an object initializer can set FolderTranslationCode to
            // GridDimensions on each. Dropping the initializer from any one of them leaves that
            // column without the folder code the other thirteen share. All fourteen take
            // numberFormat.
            result.Add(new GridColumnRepresentative("Summary.Height", "GridHeight", numberFormat, true)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.Width", "GridWidth", numberFormat, true)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.Length", "GridLength", numberFormat, true)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.Volume", "GridVolume", numberFormat, true)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.Weight", "GridWeight", numberFormat, true)
            {
                FolderTranslationCode = "GridDimensions"
            });
            // The five case dimensions and the four totals below pass false as the last argument,
            // where the plain height, width, length, volume and weight above pass true.
            result.Add(new GridColumnRepresentative("Summary.CaseHeight", "GridCaseHeight", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.CaseWidth", "GridCaseWidth", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.CaseLength", "GridCaseLength", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.CaseVolume", "GridCaseVolume", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.CaseWeight", "GridCaseWeight", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            // Totals split weight and volume into net and gross, giving four columns, all grouped
            // under GridDimensions like the case and plain dimensions.
            result.Add(new GridColumnRepresentative("Summary.TotalNetWeight", "GridTotalNetWeight", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.TotalGrossWeight", "GridTotalGrossWeight", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.TotalNetVolume", "GridTotalNetVolume", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            result.Add(new GridColumnRepresentative("Summary.TotalGrossVolume", "GridTotalGrossVolume", numberFormat, false)
            {
                FolderTranslationCode = "GridDimensions"
            });
            // From here on the entries use the plain constructors, with no format string and no
            // folder code.
            result.Add(new GridColumnRepresentative("Summary.Addition", "GridAddition", false));
            result.Add(new GridColumnRepresentative("Summary.Addition2", "GridAddition2", false));
            result.Add(new GridColumnRepresentative("Summary.Addition3", "GridAddition3", false));
            result.Add(new GridColumnRepresentative("Summary.MinimumQuantity", "GridMinimumQuantity", false));
            // DefaultDaily and IsGrossPrice use the four-argument overload with true, false,
            // unlike the single-flag Addition, MinimumQuantity and Tax rows around them.
            result.Add(new GridColumnRepresentative("Summary.DefaultDaily", "GridDefaultDaily", true, false));
            result.Add(new GridColumnRepresentative("Summary.IsGrossPrice", "GridIsGrossPrice", true, false));
            result.Add(new GridColumnRepresentative("Summary.Tax", "GridTax", false));
            // Price group 1: its general and dynamic price columns pass true as the second flag, a
            // trailing 4, and an extra name. That extra name drops the Column suffix and swaps the
            // Summary. prefix for Article., for example Summary.Price1GeneralPriceColumn becomes
            // Article.Price1GeneralPrice.
            result.Add(new GridColumnRepresentative("Summary.Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, true, 4, "Article.Price1GeneralPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, true, 4, "Article.Price1DynamicPrice"));
            // Each IsDiscountable column, in every group, uses true, false, 3 and carries no extra
            // name.
            result.Add(new GridColumnRepresentative("Summary.Price1GeneralIsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price1DynamicIsDiscountable", "GridPriceGroup1HourlyIsDiscountable", true, false, 3));
            // Groups 2 to 5 repeat the group 1 layout with the digit changed, except that their
            // price columns pass false where group 1 passes true. A new group needs four lines
            // with the digit changed everywhere, including inside the Article.PriceN… name and the
            // GridPriceGroupN… keys.
            result.Add(new GridColumnRepresentative("Summary.Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, 4, "Article.Price2GeneralPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, 4, "Article.Price2DynamicPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price2GeneralIsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price2DynamicIsDiscountable", "GridPriceGroup2HourlyIsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, 4, "Article.Price3GeneralPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, 4, "Article.Price3DynamicPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price3GeneralIsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price3DynamicIsDiscountable", "GridPriceGroup3HourlyIsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, 4, "Article.Price4GeneralPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, 4, "Article.Price4DynamicPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price4GeneralIsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price4DynamicIsDiscountable", "GridPriceGroup4HourlyIsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, 4, "Article.Price5GeneralPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, 4, "Article.Price5DynamicPrice"));
            result.Add(new GridColumnRepresentative("Summary.Price5GeneralIsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 3));
            result.Add(new GridColumnRepresentative("Summary.Price5DynamicIsDiscountable", "GridPriceGroup5HourlyIsDiscountable", true, false, 3));
            // The three Info columns close the fixed part of the list and are the last entries
            // before the generic columns.
            result.Add(new GridColumnRepresentative("Summary.Info", "GridInfo", true));
            result.Add(new GridColumnRepresentative("Summary.Info2", "GridInfo2", true));
            result.Add(new GridColumnRepresentative("Summary.Info3", "GridInfo3", true));
            // GenerateGenericPropertyColumns receives the filled list, so anything it appends
            // lands after every fixed column. Here it gets the ArticleSummary owner type, the
            // prefix Article.Summary and the same trailing 2 the stock builders pass.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Article.Summary", 2);
            
            // A new list is returned on every call, so a caller may change it without affecting
            // what other callers receive.
            return result;
        }

        /// <summary>
        /// Columns for the rental stock grid. They cover identification and scan codes, purchasing
        /// data, broken and available flags with availability days, scan and location data, owning
        /// and current client, three icon template columns, and warehouse placement. Date columns
        /// among the entries receive shortDateFormat through the format overload, and Mileage
        /// receives numberFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetStockRentalColumns(string shortDateFormat, string numberFormat)
        {
            // The three BoundTemplateColumn entries set their display details through the
            // initializer: TemplateName names the template, IsVisible is true, the context menu
            // and the tooltip share one key, and Version is 2. The temporary and confirmed columns
            // both use the path "." and differ only in template name and keys, while the archived
            // column uses IsArchived.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleNumber","ArticleNumber",true)
                {
                    // Version is set after construction. Every GetStock… builder in this file sets
                    // it to 2 on its leading ArticleNumber column.
                    Version = 2
                },
                new GridColumnRepresentative("SerialNumber","GridSerialNumber",true),
                new GridColumnRepresentative("ScanCodesColumn","GridScanCodes",true),
                new GridColumnRepresentative("PurchasingPriceColumn","GridPurchasingPrice",false,false,3,"PurchasingPrice"),
                new GridColumnRepresentative("PurchasingDateColumn","GridPurchasingDate",shortDateFormat,false),
                new GridColumnRepresentative("PurchasingCurrencyColumn","GridPurchasingCurrency",false),
                new GridColumnRepresentative("PurchasingTaxColumn","GridPurchasingTax",false),
                new GridColumnRepresentative("PersonColumn","GridSupplier",false),
                new GridColumnRepresentative("IsBroken","GridIsBroken",true,true),
                new GridColumnRepresentative("IsAvailable","GridIsAvailable",true,true),
                new GridColumnRepresentative("RepairedByDateColumn","GridRepairedByDateColumn",shortDateFormat,false),
                new GridColumnRepresentative("FirstAvailableDay","GridFirstAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("LastAvailableDay","GridLastAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("DateLastScan","GridDateLastScan",false),
                new GridColumnRepresentative("InfoLastScan","GridInfoLastScan",false),
                new GridColumnRepresentative("Mileage","GridMileage",numberFormat,false),
                new GridColumnRepresentative("WhereIs","GridWhereIs",true),
                new GridColumnRepresentative("WhereIsProcess.IdentifierAndEventName","GridWhereIsProcess",false,false), 
                new GridColumnRepresentative("LastAssignedProcess.IdentifierAndEventName","GridLastAssignedProcess",false,false),
                new GridColumnRepresentative("OwningClient","Client",false),
                new GridColumnRepresentative("CurrentClient","CurrentClient",false),
                new GridColumnRepresentative("InstalledContainerParts","InstalledContainerParts",false),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,".","")
                {
                    TemplateName = "DataGridTemplateColumnTemporary",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsTemporary",
                    ToolTipTranslationCode = "GridIsTemporary",
                    Version = 2
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,".","")
                {
                    TemplateName = "DataGridTemplateColumnConfirmed",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsConfirmed",
                    ToolTipTranslationCode = "GridIsConfirmed",
                    Version = 2
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsArchived","")
                {
                    TemplateName = "DataGridTemplateColumnArticleArchived",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsArchived",
                    ToolTipTranslationCode = "GridIsArchived",
                    Version = 2
                },
                new GridColumnRepresentative("WarehousePlusStoragePlace","GridWarehousePlusStoragePlace",false),
                new GridColumnRepresentative("DefaultWarehousePlusStoragePlace","GridDefaultWarehousePlusStoragePlace",false),
                new GridColumnRepresentative("TemporaryParentContainerInstancesColumn","GridAssignedInContainer",false)
            };

            // Instance-level generic columns are appended first, with a null prefix so their paths
            // start at the row itself. Summary-level ones follow under the Summary prefix, so
            // swapping the two calls changes the column order.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleInstance, null, 2);
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Summary", 2);

            return result;
        }

        /// <summary>
        /// Crew variant of the stock list: PersonNumber and Person take the places of the serial
        /// number and supplier columns. It has no scan codes, broken state, mileage or warehouse
        /// placement. Its two generic property calls match GetStockRentalColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetStockCrewColumns(string shortDateFormat, string numberFormat)
        {
            // Availability days here pass true, as in the rental and transport lists.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleNumber","ArticleNumber",true)
                {
                    Version = 2
                },
                new GridColumnRepresentative("PersonNumber","GridCrewNumber",true),
                new GridColumnRepresentative("PurchasingPriceColumn","GridPurchasingPrice",false,false,3,"PurchasingPrice"),
                new GridColumnRepresentative("PurchasingDateColumn","GridPurchasingDate",shortDateFormat,false),
                new GridColumnRepresentative("PurchasingCurrencyColumn","GridPurchasingCurrency",false),
                new GridColumnRepresentative("PurchasingTaxColumn","GridPurchasingTax",false),
                new GridColumnRepresentative("Person","GridCrew",true),
                new GridColumnRepresentative("FirstAvailableDay","GridFirstAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("LastAvailableDay","GridLastAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("TemporaryParentContainerInstancesColumn","GridAssignedInContainer",false)
            };

            // The same instance-then-summary order as the other stock builders, so generic columns
            // follow TemporaryParentContainerInstancesColumn.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleInstance, null, 2);
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Summary", 2);

            return result;
        }

        /// <summary>
        /// Transport variant: LicenceNumber and Transport sit where the crew list puts PersonNumber
        /// and Person. The remaining fixed columns and both generic property calls are the same as
        /// in GetStockCrewColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetStockTransportColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleNumber","ArticleNumber",true)
                {
                    Version = 2
                },
                new GridColumnRepresentative("LicenceNumber","GridLicenceNumber",true),
                new GridColumnRepresentative("PurchasingPriceColumn","GridPurchasingPrice",false,false,3,"PurchasingPrice"),
                new GridColumnRepresentative("PurchasingDateColumn","GridPurchasingDate",shortDateFormat,false),
                new GridColumnRepresentative("PurchasingCurrencyColumn","GridPurchasingCurrency",false),
                new GridColumnRepresentative("PurchasingTaxColumn","GridPurchasingTax",false),
                new GridColumnRepresentative("Transport","GridTransport",true),
                new GridColumnRepresentative("FirstAvailableDay","GridFirstAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("LastAvailableDay","GridLastAvailableDay",shortDateFormat,true),
                new GridColumnRepresentative("TemporaryParentContainerInstancesColumn","GridAssignedInContainer",false)
            };
            // Appended after the fixed columns, instance level first and summary level second.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleInstance, null, 2);
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Summary", 2);

            return result;
        }

        /// <summary>
        /// Selling variant: like rental it has serial number, scan codes, mileage and warehouse
        /// placement. It has no IsAvailable, scan history, location, process, client or icon
        /// template columns. Its PersonColumn passes true where rental passes false, and its
        /// availability days pass false where rental passes true.
        /// </summary>
        private static List<GridColumnRepresentative> GetStockSellingColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleNumber","ArticleNumber",true)
                {
                    Version = 2
                },
                new GridColumnRepresentative("SerialNumber","GridSerialNumber",true),
                new GridColumnRepresentative("ScanCodesColumn","GridScanCodes",true),
                new GridColumnRepresentative("PurchasingPriceColumn","GridPurchasingPrice",false,false,3,"PurchasingPrice"),
                new GridColumnRepresentative("PurchasingDateColumn","GridPurchasingDate",shortDateFormat,false),
                new GridColumnRepresentative("PurchasingCurrencyColumn","GridPurchasingCurrency",false),
                new GridColumnRepresentative("PurchasingTaxColumn","GridPurchasingTax",false),
                new GridColumnRepresentative("WarehousePlusStoragePlace","GridWarehousePlusStoragePlace",false),
                new GridColumnRepresentative("DefaultWarehousePlusStoragePlace","GridDefaultWarehousePlusStoragePlace",false),
                new GridColumnRepresentative("PersonColumn","GridSupplier",true),
                new GridColumnRepresentative("IsBroken","GridIsBroken",true,true),  
                new GridColumnRepresentative("RepairedByDateColumn","GridRepairedByDateColumn",shortDateFormat,false),
                new GridColumnRepresentative("FirstAvailableDay","GridFirstAvailableDay",shortDateFormat,false),
                new GridColumnRepresentative("LastAvailableDay","GridLastAvailableDay",shortDateFormat,false),
                new GridColumnRepresentative("Mileage","GridMileage",numberFormat,false),
                new GridColumnRepresentative("TemporaryParentContainerInstancesColumn","GridAssignedInContainer",false)
            };
            // Same two generic property calls, in the same order, as the other stock builders.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleInstance, null,2);
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Summary", 2);

            return result;
        }

        /// <summary>
        /// Facility variant: purchasing data, supplier, broken state, repair date and mileage, but
        /// no scan codes, availability days or warehouse placement.
        /// </summary>
        private static List<GridColumnRepresentative> GetStockFacilityColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleNumber","ArticleNumber",true)
                {
                    Version = 2
                },
                new GridColumnRepresentative("SerialNumber","GridSerialNumber",true),
                new GridColumnRepresentative("PurchasingPriceColumn","GridPurchasingPrice",false,false,3,"PurchasingPrice"),
                new GridColumnRepresentative("PurchasingDateColumn","GridPurchasingDate",shortDateFormat,false),
                new GridColumnRepresentative("PurchasingCurrencyColumn","GridPurchasingCurrency",false),
                new GridColumnRepresentative("PurchasingTaxColumn","GridPurchasingTax",false),
                new GridColumnRepresentative("PersonColumn","GridSupplier",true),
                new GridColumnRepresentative("IsBroken","GridIsBroken",true,true),
                new GridColumnRepresentative("RepairedByDateColumn","GridRepairedByDateColumn",shortDateFormat,false),
                new GridColumnRepresentative("Mileage","GridMileage",numberFormat,false),
                new GridColumnRepresentative("TemporaryParentContainerInstancesColumn","GridAssignedInContainer",false)
            };
            // Generic columns follow the fixed ones in the usual instance-then-summary order.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleInstance, null, 2);
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Summary", 2);

            return result;
        }

        /// <summary>
        /// Returns the inventory columns directly, with no generic property columns. The archived
        /// column is a template column whose SortMemberPath repeats its IsArchived path and whose
        /// FolderTranslationCode is GridStatus; unlike the stock template columns, it sets no
        /// tooltip key or Version.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name","GridName",true),
                new GridColumnRepresentative("Date","GridDate",true),
                new GridColumnRepresentative("EndDate","GridEndDate",true),
                new GridColumnRepresentative("IsFinished","GridIsFinished",true,true,2),
                new GridColumnRepresentative("HasTransferredData","GridHasTransferredData",true,true),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsArchived","")
                {
                    TemplateName = "DataGridTemplateColumnArchived",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsArchived",
                    FolderTranslationCode = "GridStatus",
                    SortMemberPath = "IsArchived"
                }
            };
        }

        /// <summary>
        /// Article groups get a single name column.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleGroupColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name","GridName",true)
            };
        }

        /// <summary>
        /// Columns for rows that tie an article to a warehouse storage place: the place in full, in
        /// rough and fine parts and as a path, plus the amount, process, availability days, three
        /// boolean template columns, broken state and change stamps. The IsConfirmed, IsInUse and
        /// IsTemporary columns pass their key as the third constructor argument and share
        /// DataGridTemplateColumnBool, instead of setting ContextMenuTranslationCode.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseStoragePlaceArticleColumns(string shortDateFormat, string numberFormat)
        {
            // AmountColumn is paired with Amount through the six-argument overload, as
            // PurchasingPriceColumn is in the stock lists.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("WarehouseStoragePlace","GridWarehouseStoragePlace",true),
                new GridColumnRepresentative("RoughWarehouseStoragePlace","GridRoughWarehouseStoragePlace",false),
                new GridColumnRepresentative("FineWarehouseStoragePlace","GridFineWarehouseStoragePlace",false),
                new GridColumnRepresentative("WarehouseStoragePlacePath","GridWarehouseStoragePlacePath",false),
                new GridColumnRepresentative("AmountColumn","GridAmount",false,true,2,"Amount"),
                new GridColumnRepresentative("Process","GridProcess",true),
                new GridColumnRepresentative("FirstAvailableDay","GridFirstAvailableDay",false,false,2),
                new GridColumnRepresentative("LastAvailableDay","GridLastAvailableDay",false,false,2),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsConfirmed","GridIsConfirmed")
                {
                    TemplateName = "DataGridTemplateColumnBool"
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsInUse","GridIsInUse")
                {
                    TemplateName = "DataGridTemplateColumnBool"
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsTemporary","GridIsTemporary")
                {
                    TemplateName = "DataGridTemplateColumnBool"
                },
                new GridColumnRepresentative("IsBroken","GridIsBroken",true,false),
                new GridColumnRepresentative("Created","GridCreated",false,false),
                new GridColumnRepresentative("Changed","GridChanged",false,false),
            };
        }

        private static List<GridColumnRepresentative> GetWarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors(string shortDateFormat, string numberFormat)
        {
            // Starts from the base storage-place list. Because that method builds a new list on
            // every call, appending here does not change what
            // GetWarehouseStoragePlaceArticleColumns returns to its other callers.
            List<GridColumnRepresentative> result = GetWarehouseStoragePlaceArticleColumns(shortDateFormat, numberFormat);
            // The two selector columns are added after Changed, so they are always the last two
            // entries.
            result.Add(new GridColumnRepresentative("AmountSerialSelectors", "GridAmountSerialSelectors", false, true));
            result.Add(new GridColumnRepresentative("AmountSelectedSerialSelectors", "GridAmountSelectedSerialSelectors", false, true));

            return result;
        }

        /// <summary>
        /// Per-warehouse quantity: the warehouse and AmountTotal, with AmountTotal given both as
        /// the path and as the trailing name.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseQuantityArticleColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Warehouse","GridWarehouse",true),
                new GridColumnRepresentative("AmountTotal","GridAmount",false,true,2,"AmountTotal")
            };
        }

        /// <summary>
        /// Three-column sidebar list; Article.ArticleNumber reads the number through the row's
        /// Article member.
        /// </summary>
        private static List<GridColumnRepresentative> GetSidebarStockColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Article.ArticleNumber","GridArticleNumber",true),
                new GridColumnRepresentative("WarehouseStoragePlace","GridWarehouseStoragePlace",true),
                new GridColumnRepresentative("Amount","GridAmount",true)
            };
        }

        /// <summary>
        /// Warehouse master grid: a color template column first, then name and address fields, then
        /// the Created and Changed stamps.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"ColorCode","")
                {
                    // The color column sets AdditionalIdentifier to Color and sorts by its own
                    // ColorCode path; it has no tooltip key or Version.
                    TemplateName = "DataTemplateColor",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridColor",
                    AdditionalIdentifier = "Color",
                    SortMemberPath = "ColorCode"
                },
                new GridColumnRepresentative("Name","GridName",true),
                new GridColumnRepresentative("Street","GridStreet",true),
                new GridColumnRepresentative("Zipcode","GridZipcode",true),
                new GridColumnRepresentative("City","GridCity",true),
                new GridColumnRepresentative("Assignment","GridAssignment",true),
                new GridColumnRepresentative("Country","GridCountry",true),
                new GridColumnRepresentative("AddressAddition","GridAddressAddition",true),
                new GridColumnRepresentative("AddressAddition2","GridAddressAddition2",true),
                new GridColumnRepresentative("AddressAddition3","GridAddressAddition3",true),
                new GridColumnRepresentative("Created","GridCreated",false,false),
                new GridColumnRepresentative("Changed","GridChanged",false,false)
            };
        }

        /// <summary>
        /// The address columns of GetWarehouseColumns read through the row's Warehouse member,
        /// without City or the color column. longDateFormat is an extra parameter compared with the
        /// two-format builders above.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonWarehouseColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Warehouse.Name","GridName",true),
                new GridColumnRepresentative("Warehouse.Street","GridStreet",true),
                new GridColumnRepresentative("Warehouse.Zipcode","GridZipcode",true),
                new GridColumnRepresentative("Warehouse.Assignment","GridAssignment",true),
                new GridColumnRepresentative("Warehouse.Country","GridCountry",true),
                new GridColumnRepresentative("Warehouse.AddressAddition","GridAddressAddition",true),
                new GridColumnRepresentative("Warehouse.AddressAddition2","GridAddressAddition2",true),
                new GridColumnRepresentative("Warehouse.AddressAddition3","GridAddressAddition3",true),
                new GridColumnRepresentative("Warehouse.Created","GridCreated",false,false),
                new GridColumnRepresentative("Warehouse.Changed","GridChanged",false,false)
            };
        }

        /// <summary>
        /// Supplier selection's article list is exactly what GetArticleSummaryColumns returns, so
        /// changing that method changes this grid as well.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierSelectionArticleSummaryColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetArticleSummaryColumns(shortDateFormat,longDateFormat,numberFormat);
        }

        /// <summary>
        /// Likewise the supplier list is GetSupplierColumns unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierSelectionSupplierColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetSupplierColumns(shortDateFormat,longDateFormat,numberFormat);
        }

        /// <summary>
        /// Builds the same ten Warehouse.* entries as GetPersonWarehouseColumns, but as a separate
        /// list, so an edit to one method is not mirrored in the other.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessSupplierTargetWarehouseColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Warehouse.Name","GridName",true),
                new GridColumnRepresentative("Warehouse.Street","GridStreet",true),
                new GridColumnRepresentative("Warehouse.Zipcode","GridZipcode",true),
                new GridColumnRepresentative("Warehouse.Assignment","GridAssignment",true),
                new GridColumnRepresentative("Warehouse.Country","GridCountry",true),
                new GridColumnRepresentative("Warehouse.AddressAddition","GridAddressAddition",true),
                new GridColumnRepresentative("Warehouse.AddressAddition2","GridAddressAddition2",true),
                new GridColumnRepresentative("Warehouse.AddressAddition3","GridAddressAddition3",true),
                new GridColumnRepresentative("Warehouse.Created","GridCreated",false,false),
                new GridColumnRepresentative("Warehouse.Changed","GridChanged",false,false)
            };
        }

        /// <summary>
        /// Storage-place grid: an IsDefault template column first, then the warehouse name, storage
        /// place, barcode, parent storage place and change stamps.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseStoragePlaceColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn,"IsDefault","")
                {
                    // Context menu and tooltip share the GridIsDefault key, and Version 2 matches
                    // the stock template columns.
                    TemplateName = "DataGridTemplateColumnIsDefault",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsDefault",
                    ToolTipTranslationCode = "GridIsDefault",
                    Version = 2
                },
                new GridColumnRepresentative("Warehouse.Name","GridWarehouse",true),
                new GridColumnRepresentative("StoragePlace","GridStoragePlace",true),
                new GridColumnRepresentative("Barcode","WarehouseStoragePlaceBarcode",true),
                new GridColumnRepresentative("ParentWarehouseStoragePlace.StoragePlace","GridParentWarehouseStoragePlace",true),
                new GridColumnRepresentative("Created","GridCreated",false,false),
                new GridColumnRepresentative("Changed","GridChanged",false,false),
            };
        }

        /// <summary>
        /// Both paths start with Content, so each row reaches its warehouse and storage place
        /// through a Content member rather than directly.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableWarehouseStoragePlaceColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.Warehouse.Name","GridWarehouse",true),
                new GridColumnRepresentative("Content.StoragePlace","GridStoragePlace",true),
            };
        }
    }
}
