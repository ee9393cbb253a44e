/*
 * Builds fixed lists of GridColumnRepresentative entries. Each private static method creates a new
 * List from a collection initializer and returns it, so a caller that edits the returned list
 * changes only its own copy. The methods share no fields and never call one another, so they can
 * run in any order and any number of times. Some take a short date format and a number format
 * string and pass them into the constructors of chosen date or numeric entries. Being private,
 * they can only be reached from code inside ConfigurationHandler, and each list keeps its entries
 * in the order written.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;


namespace IxriNo.DataWarehouse.Models.Config
{
    /// <summary>
    /// Consists of all methods to generate grid column lists.
    /// </summary>
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns thirteen entries. Only the first uses the constructor that takes a
        /// GridColumnRepresentative.GridColumnType, here BoundTemplateColumn, and only it sets
        /// TemplateName, ToolTipTranslationCode and Version = 2 through an object initializer. The
        /// other twelve use the constructors whose first two arguments are strings.
        /// </summary>
        private static List<GridColumnRepresentative> GetInstanceChooseColumns(string shortDateFormat, string numberFormat)
        {
            // Several first arguments here recur in
            // GetProcessPositionCollisionHelperPositionColumns with a Position. prefix. For
            // example, ChargedAmountColumn appears there as Position.ChargedAmountColumn with the
            // same (false, true, 2, "ChargedAmount") arguments. PosColumn, however, is paired with
            // GridPosition and four more arguments here but only GridPositionIndex there, so a
            // change to one list does not carry over to the other.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "FullyAssignedColumn", "DeviceAssignmentStatusFull") { TemplateName = "DataGridTemplateColumnBoundStatusColor", ToolTipTranslationCode = "DeviceAssignmentStatusFull", Version = 2},
                new GridColumnRepresentative("PosColumn", "GridPosition", false, true, 2, "Pos"),
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, true, 2),
                new GridColumnRepresentative("PerformancePeriodColumn", "GridPerfomancePeriod", false),
                new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan", false),
                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"),
                new GridColumnRepresentative("DroppedAmount", "GridDroppedAmount", false, true, 1),
                new GridColumnRepresentative("Amount", "GridSelectedAmount", false, true, 1, "Amount"),
                new GridColumnRepresentative("NotAssignedAmountColumn", "GridMissingAmount", false, true, 1, "NotAssignedAmount"),
                new GridColumnRepresentative("ManufacturerName", "GridManufacturerName"),
                new GridColumnRepresentative("IsCase", "GridIsCase", true, false, 1),
                new GridColumnRepresentative("AdditionalBookingText", "GridAdditionalBookingText", false, false, 1)
            };
        }

        /// <summary>
        /// Returns five entries, each built from just two strings.
        /// GetPositionDeliveryStatusHelperColumns starts with the same four entries and ends with
        /// the same Comment entry, so a change meant for both lists has to be made in both methods.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleDeliveryStatusHelperColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Date", "GridDate"),
                new GridColumnRepresentative("DeliveredQuantityInvertedGridColumn", "GridInventoryChange"),
                new GridColumnRepresentative("Process.Identifier", "GridProcess"),
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace"),
                new GridColumnRepresentative("Comment", "GridComment")
                
            };
        }

        /// <summary>
        /// Returns seven entries: the five of GetArticleDeliveryStatusHelperColumns, plus
        /// Process.ProcessVariation and Article.SerialNumber placed after WarehouseStoragePlace and
        /// before Comment.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionDeliveryStatusHelperColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Date", "GridDate"),
                new GridColumnRepresentative("DeliveredQuantityInvertedGridColumn", "GridInventoryChange"),
                new GridColumnRepresentative("Process.Identifier", "GridProcess"),
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace"),
                new GridColumnRepresentative("Process.ProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("Article.SerialNumber", "GridSerialNumber"),
                new GridColumnRepresentative("Comment", "GridComment")

            };
        }

        /// <summary>
        /// Returns four two-string entries. Unlike the other two delivery status lists, the entry
        /// with the GridDate key names Created as its first argument, and storage place is split
        /// into a source entry and a target entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetSerialDeliveryStatusHelperColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Created", "GridDate"),
                new GridColumnRepresentative("StatusTranslated", "GridStatus"),
                new GridColumnRepresentative("SourceWarehouseStoragePlace", "GridSourceWarehouseStoragePlace"),
                new GridColumnRepresentative("TargetWarehouseStoragePlace", "GridTargetWarehouseStoragePlace")

            };
        }

        /// <summary>
        /// Takes no parameters and returns three two-string entries. The first two first arguments
        /// carry a Position. prefix, and the third reads Count on
        /// PositionArticleDifferenceHelperValues.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionArticleDifferencePositionColumns()
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Position.PosColumn", "GridPosition"),
                new GridColumnRepresentative("Position.Name", "GridName"),
                new GridColumnRepresentative("PositionArticleDifferenceHelperValues.Count", "GridCount")
            };
        }
        
        /// <summary>
        /// Like GetPositionArticleDifferencePositionColumns, it takes no parameters and returns
        /// three two-string entries, so nothing in it depends on a format string.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionArticleDifferencePositionValueColumns()
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("PropertyName", "GridProperty"),
                new GridColumnRepresentative("ShownPositionValue", "GridPositionValue"),
                new GridColumnRepresentative("ShownArticleValue", "GridArticleValue")
            };
        }

        /// <summary>
        /// Returns three entries, all in the five-argument form with 1 as the last argument. Name
        /// has (false, true), while Created and Changed have (false, false). That Created/Changed
        /// pair with the GridCreated and GridChanged keys closes nine of the lists in this file.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceCheckTemplateColumns()
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", false, true, 1),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Returns eight entries, each with 1 as fifth argument. VisibleOnPrintout and
        /// OverwriteValue are the only two with true as third argument. The first six have true as
        /// fourth argument, and the closing Created/Changed pair has false.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceCheckTemplatePropertyColumns()
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Order", "GridOrder", false, true, 1),
                new GridColumnRepresentative("Property.Name", "GridPropertyName", false, true, 1),
                new GridColumnRepresentative("VisibleOnPrintout", "GridVisibleOnPrintout", true, true ,1),
                new GridColumnRepresentative("OverwriteValue", "GridOverwrite", true, true, 1),
                new GridColumnRepresentative("ComparisonProperty.Name", "GridComparisonPropertyName", false, true, 1),
                new GridColumnRepresentative("DecimalMaxDiffComparisonColumn", "GridMaxDiffComparison", false, true, 1),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Returns thirteen entries. DateColumn and TimeSpanColumn use the six-argument form, with
        /// Created and TimeSpanSeconds as their last arguments, so Created appears both as that
        /// sixth argument and as its own entry further down. IsSuccessful and IsDone are the only
        /// entries with true as third argument.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceCheckProtocolColumns()
        {
            // TimeSpanColumn here carries (false, true, 1, "TimeSpanSeconds"), while
            // GetInstanceChooseColumns builds the same first argument with only false, so the two
            // entries are not interchangeable.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("DateColumn", "GridDate", false, true, 2, "Created"),
                new GridColumnRepresentative("Identifier", "GridIdentifier", false, true, 2),
                new GridColumnRepresentative("TestingPerson", "GridTestingPerson", false, true, 1),
                new GridColumnRepresentative("TestInterval", "GridTestInterval", false, true, 1),
                new GridColumnRepresentative("ArticleNamePrecalculated", "GridArticle"),
                new GridColumnRepresentative("ScanCodePrecalculated", "GridScanCode", false, true, 2),
                new GridColumnRepresentative("SerialNumberPrecalculated", "GridSerialNumber", false, true, 2),
                new GridColumnRepresentative("Agent.FirstnameLastname", "GridAgent"),
                new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan", false, true, 1, "TimeSpanSeconds"),
                new GridColumnRepresentative("IsSuccessful", "GridIsSuccessful", true, true, 1),
                new GridColumnRepresentative("IsDone", "GridIsDone", true, true, 1),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)

            };
        }

        /// <summary>
        /// Returns eleven entries, five of whose first arguments start with ArticleInstance.
        /// ArticleInstance.ScanCodesColumn is the only one with 3 as fifth argument. IsBroken and
        /// IsDone are the only ones with true as third argument.
        /// </summary>
        private static List<GridColumnRepresentative> GetDeviceCheckArticleColumns()
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("DeviceCheckTemplatesColumn", "GridDeviceCheckName"),
                new GridColumnRepresentative("ArticleInstance.Summary.Name", "GridName"),
                new GridColumnRepresentative("ArticleInstance.Summary.Shortname", "GridShortname", false, false, 1),
                new GridColumnRepresentative("ArticleInstance.ScanCodesColumn", "GridScanCodes", false, true, 3),
                new GridColumnRepresentative("ArticleInstance.ArticleNumber", "GridArticleNumber"),
                new GridColumnRepresentative("ArticleInstance.SerialNumber", "GridSerialNumber"),
                new GridColumnRepresentative("IsBroken", "GridIsBroken", true, true, 1),
                new GridColumnRepresentative("IsBrokenDescription", "GridDescription"),
                new GridColumnRepresentative("IsDone", "GridIsDone", true, true, 1),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)

            };
        }

        /// <summary>
        /// Returns seven entries. VisibleInWebshop is the only one with true as third argument, and
        /// it uses 2 as fifth argument, where the Created/Changed pair uses 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetPropertyColumns()
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PropertyGroup", "GridGroupDescription"),
                new GridColumnRepresentative("DisplayName", "GridName"),
                new GridColumnRepresentative("OwnerType.DisplayName", "GridType"),
                new GridColumnRepresentative("PropertyType.DisplayName", "GridDataType"),
                new GridColumnRepresentative("VisibleInWebshop", "GridIsVisibleInWebShop", true, true, 2),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Repeats the DisplayName, OwnerType.DisplayName and PropertyType.DisplayName entries of
        /// GetPropertyColumns under a Property. prefix, with the same GridName, GridType and
        /// GridDataType keys. Renaming a key in one list leaves the other unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectablePropertyColumns()
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Property.DisplayName", "GridName"),
                new GridColumnRepresentative("Property.OwnerType.DisplayName", "GridType"),
                new GridColumnRepresentative("Property.PropertyType.DisplayName", "GridDataType")
            };
        }

        /// <summary>
        /// Takes only the short date format and passes it to the Date entry through the constructor
        /// whose third argument is a string. The other three entries use two strings.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleServicePartHelperColumns(string shortDateFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", shortDateFormat),
                new GridColumnRepresentative("Quantity", "GridQuantity"),
                new GridColumnRepresentative("Part.Name", "GridArticle"),
                new GridColumnRepresentative("Process", "GridProcess")
            };
        }

        /// <summary>
        /// Returns two two-string entries, TrackingNumber and TrackingProvider, in that order.
        /// </summary>
        private static List<GridColumnRepresentative> GetTrackingNumberColumns(string shortDateFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("TrackingNumber", "GridTrackingNumber"),
                new GridColumnRepresentative("TrackingProvider", "GridTrackingProvider")
            };
        }

        /// <summary>
        /// Returns five two-string entries. OwnerType.DisplayName with the GridType key is the same
        /// pairing used in GetPropertyColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessTermsSettingsColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("OwnerType.DisplayName", "GridType"),
                new GridColumnRepresentative("TargetProcessType", "GridProcessType"),
                new GridColumnRepresentative("TargetProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("SourceOwner", "GridSourceOwner"),
                new GridColumnRepresentative("TargetOwner", "GridTargetOwner")
            };
        }

        /// <summary>
        /// Returns twelve entries in four constructor shapes. Five use the five-argument boolean
        /// form. Price and Discount receive numberFormat, and TimelimitStart and TimelimitEnd
        /// receive shortDateFormat. Person, Client and CalculationBase use two strings. Nothing
        /// here checks the format arguments, so a null format is handed on as null to those four
        /// entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetSpecialPriceColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ArticleSummary", "GridArticle", false, true, 2),
                new GridColumnRepresentative("Person", "GridCustomer"),
                new GridColumnRepresentative("Client", "GridClient"),
                new GridColumnRepresentative("IsDiscountable", "GridIsDiscountable", true, true, 1),
                new GridColumnRepresentative("Skonto", "GridSkonto", true, true, 1),
                new GridColumnRepresentative("Price", "GridPrice", numberFormat),
                new GridColumnRepresentative("Discount", "GridDiscount", numberFormat),
                new GridColumnRepresentative("CalculationBase", "GridCalculationBase"),
                new GridColumnRepresentative("ForcePrice", "GridForcePrice", true, false, 1),
                new GridColumnRepresentative("UseStandardPrice", "GridUseDefaultPrice", true, false, 1),
                new GridColumnRepresentative("TimelimitStart", "GridTimelimitStart", shortDateFormat),
                new GridColumnRepresentative("TimelimitEnd", "GridTimelimitEnd", shortDateFormat)
            };
        }

        /// <summary>
        /// Returns twenty-eight entries. Only the first, Processes.Count, lacks the Position.
        /// prefix on its first argument. Sixth arguments repeat: SubtotalDiscounted is given to
        /// both SubtotalFirstDayColumn and TotalNetDisplayColumn, and Total to both
        /// SubtotalGrossFirstDayColumn and TotalDisplayColumn. Those two total entries are the only
        /// ones with 5 as fifth argument, and only the net one has true as fourth.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessPositionCollisionHelperPositionColumns(string shortDateFormat, string numberFormat)
        {
            // Entries from Position.ManufacturerColumn through Position.PriceGroupColumn all use
            // the three-argument form with false. From Position.UnitColumn onward, every entry
            // except Position.TotalNetDisplayColumn has false as fourth argument.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Processes.Count", "GridAmountCollisions"),
                new GridColumnRepresentative("Position.PosColumn", "GridPositionIndex"),
                new GridColumnRepresentative("Position.Name", "GridName"),
                new GridColumnRepresentative("Position.ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"),
                new GridColumnRepresentative("Position.ArticleNumberColumn", "GridBarcode", false, true, 2),
                new GridColumnRepresentative("Position.ManufacturerColumn", "GridManufacturer", false),
                new GridColumnRepresentative("Position.ManufacturerNameColumn", "GridManufacturerName", false),
                new GridColumnRepresentative("Position.Info", "GridInfo", false),
                new GridColumnRepresentative("Position.Info2", "GridInfo2", false),
                new GridColumnRepresentative("Position.Info3", "GridInfo3", false),
                new GridColumnRepresentative("Position.PerformancePeriodColumn", "GridPerfomancePeriod", false),
                new GridColumnRepresentative("Position.TimeSpanColumn", "GridTimeSpan", false),
                new GridColumnRepresentative("Position.PlannedTimeSpanColumn", "GridPlannedRuntime", false),
                new GridColumnRepresentative("Position.PriceGroupColumn", "GridPriceGroup", false),
                new GridColumnRepresentative("Position.SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"),
                new GridColumnRepresentative("Position.ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 3, "ExchangePrice"),
                new GridColumnRepresentative("Position.UnitColumn", "GridUnit", false, false, 1),
                new GridColumnRepresentative("Position.DiscountColumn", "GridDiscount", false, false, 3, "Discount"),
                new GridColumnRepresentative("Position.AccountColumn", "GridAccount", false, false, 1),
                new GridColumnRepresentative("Position.TaxColumn", "GridTax", false, false, 1),
                new GridColumnRepresentative("Position.TaxValueColumn", "GridTaxValue", false, false, 2, "TaxValue"),
                new GridColumnRepresentative("Position.DayFactorColumn", "GridFactor", false, false, 2, "DayFactor"),
                new GridColumnRepresentative("Position.DayFactorDiscountColumn", "GridDayFactorDiscount", false, false, 2, "DayFactorDiscount"),
                new GridColumnRepresentative("Position.SubtotalFirstDayColumn", "GridSubtotalFirstDay", false, false, 1, "SubtotalDiscounted"),
                new GridColumnRepresentative("Position.SubtotalGrossFirstDayColumn", "GridSubtotalGrossFirstDay", false, false, 1, "Total"),
                new GridColumnRepresentative("Position.TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"),
                new GridColumnRepresentative("Position.TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"),
                new GridColumnRepresentative("Position.Skonto", "GridSkonto", true, false, 1)
            };
        }

        /// <summary>
        /// Returns three entries: Name, followed by the Created/Changed pair in the five-argument
        /// form.
        /// </summary>
        private static List<GridColumnRepresentative> GetHolidayColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Start and End receive shortDateFormat through the string-third constructor, the same way
        /// TimelimitStart and TimelimitEnd do in GetSpecialPriceColumns. Name stays a two-string
        /// entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetUtilizationColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Start", "GridStart", shortDateFormat),
                new GridColumnRepresentative("End", "GridEnd", shortDateFormat),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Returns six entries. Name, Number, Parent and Warehouse are plain two-string entries,
        /// followed by the Created/Changed pair.
        /// </summary>
        private static List<GridColumnRepresentative> GetCostCenterColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Number", "GridNumber"),
                new GridColumnRepresentative("Parent", "GridParentCostCenter"),
                new GridColumnRepresentative("Warehouse", "GridWarehouse"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Returns Name and Country, followed by the Created/Changed pair.
        /// GetSelectableHolidayCountyColumns repeats the first two under a Content. prefix.
        /// </summary>
        private static List<GridColumnRepresentative> GetCountyColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Country", "GridCountry"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        /// <summary>
        /// Uses the same GridName and GridCountry keys as GetCountyColumns, with first arguments
        /// reached through Content and without the Created/Changed pair.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableHolidayCountyColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.Name", "GridName"),
                new GridColumnRepresentative("Content.Country", "GridCountry")
            };
        }

        /// <summary>
        /// Returns two two-string entries, Pattern and Counter.
        /// </summary>
        private static List<GridColumnRepresentative> GetGenericNumberColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Pattern", "GridPattern"),
                new GridColumnRepresentative("Counter", "GridCounter")
            };
        }

        /// <summary>
        /// Returns twelve entries, seven of them in the five-argument boolean form. DisplayOrder is
        /// the only entry given numberFormat. Three keys here lack the Grid prefix:
        /// AddPriceReference, MultiplyPriceReference and DoNotMultiplyAmountByBaseAmount. The comma
        /// after the last entry is allowed in a C# collection initializer and adds no element.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleReferenceColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("SourceArticleSummary", "GridSourceArticle", false),
                new GridColumnRepresentative("TargetArticleSummary", "GridTargetArticle"),
                new GridColumnRepresentative("DefaultAmount", "GridDefaultAmount"),
                new GridColumnRepresentative("IsCharged", "GridIsCharged", true, true, 1),
                new GridColumnRepresentative("ShowPrices", "GridShowPrices", true, true, 1),
                new GridColumnRepresentative("AddPriceToBasePosition", "AddPriceReference", true, true, 1),
                new GridColumnRepresentative("MultiplyPriceByBasePositionAmount", "MultiplyPriceReference", true, false, 1),
                new GridColumnRepresentative("DoNotMultiplyAmountByBasePositionAmount", "DoNotMultiplyAmountByBaseAmount", true, false, 1),
                new GridColumnRepresentative("UseOwnDimensions", "GridUseOwnDimensions", true, true, 1),
                new GridColumnRepresentative("UseOwnWeights", "GridUseOwnWeights", true, true, 1),
                new GridColumnRepresentative("DisplayOrder", "GridDisplayOrder", numberFormat),
                new GridColumnRepresentative("Notice", "GridNotice"),
            };
        }

        /// <summary>
        /// Returns six entries, again closed by a trailing comma that adds nothing. Compared with
        /// GetArticleReferenceColumns, the three-argument false form moves from the source entry to
        /// the target entry, the first two use SourceArticleColumn and TargetArticleColumn instead
        /// of the summary names, and the last three read through SourceArticleSummary.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleReferencedByColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("SourceArticleColumn", "GridSourceArticle"),
                new GridColumnRepresentative("TargetArticleColumn", "GridTargetArticle", false),
                new GridColumnRepresentative("Amount", "GridAmount"),
                new GridColumnRepresentative("SourceArticleSummary.ArticleType", "GridArticleType", false),
                new GridColumnRepresentative("SourceArticleSummary.ManagementType", "GridType", false),
                new GridColumnRepresentative("SourceArticleSummary.ArticleVariation", "GridVariation", false),
            };
        }
    }
}
