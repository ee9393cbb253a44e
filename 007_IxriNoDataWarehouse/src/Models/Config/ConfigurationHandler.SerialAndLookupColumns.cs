/*
 * Builds the default column lists for many data grids, with one private static factory per grid
 * and one public method that fills in translated texts. Each factory returns a newly built List of
 * GridColumnRepresentative entries in a fixed order. The factories share no state and can be
 * called in any order. Every call creates new objects, so writing translations into one returned
 * list never reaches another. AugmentColumnRepresenativesWithTranslation turns the translation
 * codes stored on each entry into text by looking them up in a Configuration's
 * TranslationCollection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns 13 entries for serial-number rows. Every entry uses a constructor form without a
        /// format string, so Created and Changed carry no date format here, unlike
        /// GetTransportTypeColumns, which passes longDateFormat for them. The third argument is
        /// true for SerialNumber, CommentColumn, IsBilled, IsDelivered, IsArchived,
        /// RoughWarehouseStoragePlace and Warehouse, and false for the other six.
        /// </summary>
        private static List<GridColumnRepresentative> GetSerialColumns(string shortDateFormat, string numberFormat)
        {
            // The collection initializer adds entries in the listed order, so moving a line here
            // changes that entry's position in the returned list.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
                new GridColumnRepresentative("CommentColumn", "GridComment", true), 
                new GridColumnRepresentative("ReservedQuantity", "GridReservedQuantity", false, true, 1), 
                new GridColumnRepresentative("OfferedQuantity", "GridOfferedQuantity", false, true, 1), 
                new GridColumnRepresentative("IsBilled", "GridIsSold", true, true, 1), 
                new GridColumnRepresentative("IsDelivered", "GridIsDelivered", true, true, 1), 
                new GridColumnRepresentative("IsArchived", "GridIsArchived", true, true, 1), 
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", false, true, 1), 
                new GridColumnRepresentative("RoughWarehouseStoragePlace", "GridRoughWarehouseStoragePlace", true), 
                new GridColumnRepresentative("Warehouse", "GridWarehouse", true),
                new GridColumnRepresentative("Process", "GridProcess", false, false, 1), 
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1), 
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1), 
            };
            // A new list with new entries is returned on each call, so a caller may reorder,
            // remove or translate entries without affecting the next call's result.
            return result;
        }

        /// <summary>
        /// Holds the same kind of serial columns as GetSerialColumns, but every first argument
        /// starts with Content. It adds ScanCodesColumn, Barcode and ArticleNumber, and leaves out
        /// IsArchived, RoughWarehouseStoragePlace, Warehouse, Process, Created and Changed. Shared
        /// entries keep the same translation codes and trailing arguments, so keeping the two lists
        /// alike means editing both.
        /// </summary>
        private static List<GridColumnRepresentative> GetSerialChooseColumns(string shortDateFormat, string numberFormat)
        {
            // Ten entries; WarehouseStoragePlace is the last entry and has no trailing comma,
            // unlike the lists that end with a comma.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.SerialNumber", "GridSerialNumber", true),
                new GridColumnRepresentative("Content.ScanCodesColumn", "GridScanCodes", true),
                new GridColumnRepresentative("Content.Barcode", "GridBarcode", true),
                new GridColumnRepresentative("Content.ArticleNumber", "GridArticleNumber", true),
                new GridColumnRepresentative("Content.CommentColumn", "GridComment", true), 
                new GridColumnRepresentative("Content.ReservedQuantity", "GridReservedQuantity", false, true, 1), 
                new GridColumnRepresentative("Content.OfferedQuantity", "GridOfferedQuantity", false, true, 1), 
                new GridColumnRepresentative("Content.IsBilled", "GridIsSold", true, true, 1), 
                new GridColumnRepresentative("Content.IsDelivered", "GridIsDelivered", true, true, 1), 
                new GridColumnRepresentative("Content.WarehouseStoragePlace", "GridWarehouseStoragePlace", false, true, 1)
            };
            return result;
        }

        /// <summary>
        /// Four entries for serials shown under a position. IsReserved and IsSold pass true, false,
        /// 1, whereas the flag columns in GetSerialColumns pass true, true, 1. IsSold shares the
        /// GridIsSold translation code with IsBilled in the serial lists, so both resolve to the
        /// same text.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionSerialColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
                new GridColumnRepresentative("CommentColumn", "GridComment", true),
                new GridColumnRepresentative("IsReserved", "GridIsReserved", true, false, 1), 
                new GridColumnRepresentative("IsSold", "GridIsSold", true, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Both entries are written on one line with the three-argument form and true. Created
        /// therefore gets no format and none of the trailing arguments that Created uses in most
        /// other lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetAddOnColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true), new GridColumnRepresentative("Created", "Created", true)
            };
            return result;
        }

        /// <summary>
        /// Takes an extra longDateFormat. It is passed, together with false and 2, into the
        /// format-taking constructor for Created and Changed. The same three-entry layout is
        /// repeated in GetDepartmentColumns and GetTransportLicenseColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportTypeColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
            };
            return result;
        }

        /// <summary>
        /// Holds entries identical to GetTransportTypeColumns. Because it is a separate method,
        /// editing one list leaves the other unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetDepartmentColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
            };
            return result;
        }

        /// <summary>
        /// Name here passes false, true, 2 instead of the plain true used for Name in the
        /// neighbouring lists. Placeholder and OwnerType follow with true. Created and Changed take
        /// longDateFormat, as in GetTransportTypeColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetGenericTextVariableColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Five entries; the order is Name, Placeholder, OwnerType, then the two timestamps.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, 2),
                new GridColumnRepresentative("Placeholder", "GridPlaceholder", true),
                new GridColumnRepresentative("OwnerType", "GridOwnerType", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
            };
            return result;
        }

        /// <summary>
        /// SortOrder is listed under the GridSortingNumber translation code, so the member name and
        /// the code differ and a search by member name will not find the code. Created and Changed
        /// use longDateFormat with false and 2.
        /// </summary>
        private static List<GridColumnRepresentative> GetPriorityColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // Five entries: Name, SortOrder and Description pass true, followed by the two
            // formatted timestamps.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("SortOrder", "GridSortingNumber", true),
                new GridColumnRepresentative("Description", "GridDescription", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
            };
            return result;
        }

        /// <summary>
        /// This is the third list with the GetTransportTypeColumns layout. A change to how Created
        /// or Changed are formatted has to be made here as well if the three lists are to stay
        /// alike.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportLicenseColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
            };
            return result;
        }

        /// <summary>
        /// Returns 20 entries. Numeric measures use the constructor that takes numberFormat with
        /// true and 1, so each of them receives the caller's number format string. Created and
        /// Changed use the bool form without any date format. StaticPrice is listed under the
        /// GridRentalPrice code.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortTransportColumns(string shortDateFormat, string numberFormat)
        {
            // For example, a numberFormat passed in here is applied alike to EmptyWeight,
            // MaxWeight, StaticPrice, the three dimensions and the loading-area measures. Name,
            // LicenceNumber and RequiredDriverLicence receive no format.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("LicenceNumber", "GridLicenceNumber", true),
                new GridColumnRepresentative("MaxLoadingWeight", "GridLoadingWeight", numberFormat, true, 1),
                new GridColumnRepresentative("StaticPrice", "GridRentalPrice", numberFormat, true, 1),
                new GridColumnRepresentative("RequiredDriverLicence", "GridRequiredDriverLicence", true),
                new GridColumnRepresentative("EmptyWeight", "GridEmptyWeight", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingWeight", "GridMaxLoadingWeight", numberFormat, true, 1),
                new GridColumnRepresentative("MaxWeight", "GridMaxWeight", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionHeight", "GridDimensionHeight", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionLength", "GridDimensionLength", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionWidth", "GridDimensionWidth", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingCubicMeter", "GridMaxLoadingCubicMeter", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingSquareMeter", "GridMaxLoadingSquareMeter", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaLength", "GridLoadingAreaLength", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaWidth", "LoadingAreaWidth", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaHeight", "GridLoadingAreaHeight", numberFormat, true, 1),
                new GridColumnRepresentative("DriverRequired", "GridDriverRequired", true, true, 1),
                new GridColumnRepresentative("IsExternal", "GridIsExternal", true, true, 1),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1),
            };
            return result;
        }

        /// <summary>
        /// The first entry uses the GridColumnType.BoundTemplateColumn constructor with an empty
        /// third argument, then sets TemplateName, IsVisible and ContextMenuTranslationCode.
        /// InternalValue passes false, false, 2, and the four entries between them pass plain true.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortTaxColumns(string shortDateFormat, string numberFormat)
        {
            // The object initializer runs after the constructor, so TemplateName, IsVisible and
            // ContextMenuTranslationCode replace whatever the constructor assigned. The same
            // IsDefault entry is repeated in the Terms, Shipping and Payment lists.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault", "") { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault"},
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("TaxKey", "GridTaxKey", true),
                new GridColumnRepresentative("Value", "GridValue", true), 
                new GridColumnRepresentative("Description", "GridDescription", true),
                new GridColumnRepresentative("InternalValue", "GridInternalPercentage", false, false, 2),
            };
            return result;
        }

        /// <summary>
        /// Holds the IsDefault template entry followed by Name, Text and DefaultForProcessType, the
        /// last one under the DefaultFor translation code.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortTermsColumns(string shortDateFormat, string numberFormat)
        {
            // Because ContextMenuTranslationCode is set on the IsDefault entry, the translation
            // method looks up GridIsDefault for its context menu instead of copying Translation.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault", "") { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault"},
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Text", "GridText", true),
                new GridColumnRepresentative("DefaultForProcessType", "DefaultFor", true)
            };
            return result;
        }

        /// <summary>
        /// Has the same shape as GetShortTermsColumns, except that the last member is
        /// DefaultForType. Both lists use the DefaultFor code, so one translated text serves two
        /// different members.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortShippingColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault", "") { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault"},
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Text", "GridText", true),
                new GridColumnRepresentative("DefaultForType", "DefaultFor", true)
            };
            return result;
        }

        /// <summary>
        /// Returns seven entries. After the IsDefault template entry, DirectDebit and IsCash pass
        /// true, true, 1 and, unlike most entries, use translation codes equal to their member
        /// names.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortPaymentColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault", "") { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault"},
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Value", "GridValue", true),
                new GridColumnRepresentative("Description", "GridDescription", true),
                new GridColumnRepresentative("DefaultForProcessType", "DefaultFor", true),
                new GridColumnRepresentative("DirectDebit", "DirectDebit", true, true, 1),
                new GridColumnRepresentative("IsCash", "IsCash", true, true, 1)
            };
            return result;
        }

        /// <summary>
        /// Returns 12 entries. Process, PositionInDocument, PricePresentation, Currency,
        /// CurrencyExchangeFactor and Tax use the three-argument form with false. Details passes
        /// false, true, 2. PurchasingPriceNormalized is shown under GridNetAmount. EffectiveDate
        /// gets no format argument.
        /// </summary>
        private static List<GridColumnRepresentative> GetExpenditureColumns(string shortDateFormat, string numberFormat)
        {
            // Only Name, PurchasingPriceNormalized and EffectiveDate pass true as third argument;
            // Created and Changed close the list with false, false, 1.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Details", "GridDetails", false, true, 2),
                new GridColumnRepresentative("Process", "GridProcess", false),
                new GridColumnRepresentative("PositionInDocument", "GridPositionInDocument", false),
                new GridColumnRepresentative("PurchasingPriceNormalized", "GridNetAmount", true),
                new GridColumnRepresentative("PricePresentation", "GridPricePresentation", false),
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("EffectiveDate", "GridEffectiveDate", true), 
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Long form of GetShortTransportColumns. The measures keep numberFormat, but there is no
        /// StaticPrice entry. Created and Changed take longDateFormat with false and 2, and
        /// IsArchived is appended last with true, true, 1, so the list also has 20 entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The order of the measure entries matches GetShortTransportColumns, so the same
            // column sits at the same position in both lists, shifted by one after StaticPrice.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("LicenceNumber", "GridLicenceNumber", true),
                new GridColumnRepresentative("MaxLoadingWeight", "GridLoadingWeight", numberFormat, true, 1),
                new GridColumnRepresentative("RequiredDriverLicence", "GridRequiredDriverLicence", true),
                new GridColumnRepresentative("EmptyWeight", "GridEmptyWeight", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingWeight", "GridMaxLoadingWeight", numberFormat, true, 1),
                new GridColumnRepresentative("MaxWeight", "GridMaxWeight", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionHeight", "GridDimensionHeight", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionLength", "GridDimensionLength", numberFormat, true, 1),
                new GridColumnRepresentative("DimensionWidth", "GridDimensionWidth", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingCubicMeter", "GridMaxLoadingCubicMeter", numberFormat, true, 1),
                new GridColumnRepresentative("MaxLoadingSquareMeter", "GridMaxLoadingSquareMeter", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaLength", "GridLoadingAreaLength", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaWidth", "LoadingAreaWidth", numberFormat, true, 1),
                new GridColumnRepresentative("LoadingAreaHeight", "GridLoadingAreaHeight", numberFormat, true, 1),
                new GridColumnRepresentative("DriverRequired", "GridDriverRequired", true, true, 1),
                new GridColumnRepresentative("IsExternal", "GridIsExternal", true, true, 1), 
                new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2), 
                new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2),
                new GridColumnRepresentative("IsArchived", "GridIsArchived", true, true, 1)
            };
            return result;
        }

        /// <summary>
        /// Returns six entries with Location first and Code listed under GridZipCode. Like every
        /// factory here that takes no longDateFormat parameter, it builds Created and Changed with
        /// the bool form.
        /// </summary>
        private static List<GridColumnRepresentative> GetZipCodeColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Location", "GridLocation", true),
                new GridColumnRepresentative("Code", "GridZipCode", true),
                new GridColumnRepresentative("Assignment", "GridAssignment", true),
                new GridColumnRepresentative("County", "GridCounty", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Created is listed under GridDate with true, and there is no Changed entry. The template
        /// and property lists below use GridCreated with false, false, 1 and add Changed.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleConditionColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Condition", "GridCondition", true),
                new GridColumnRepresentative("Flaws", "GridFlaws", true),
                new GridColumnRepresentative("Packaging", "GridPackaging", true),
                new GridColumnRepresentative("Accessories", "GridAccessories", true), 
                new GridColumnRepresentative("Created", "GridDate", true)
            };
            return result;
        }

        /// <summary>
        /// Puts Name in front of the four condition fields of GetArticleConditionColumns and ends
        /// with Created and Changed, for seven entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleConditionTemplateColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Condition", "GridCondition", true),
                new GridColumnRepresentative("Flaws", "GridFlaws", true),
                new GridColumnRepresentative("Packaging", "GridPackaging", true),
                new GridColumnRepresentative("Accessories", "GridAccessories", true), 
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Holds Name and Value with true, then the two timestamps with false, false, 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleConditionPropertyColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Value", "GridValue", true), 
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Returns five entries; Client is the only middle entry that passes false.
        /// </summary>
        private static List<GridColumnRepresentative> GetAssignmentColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Text", "GridText", true),
                new GridColumnRepresentative("Client", "GridClient", false),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1), 
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Fills up to four translated texts on every entry, changing the list in place and
        /// returning nothing. It looks up TranslationCode, FolderTranslationCode,
        /// ToolTipTranslationCode and ContextMenuTranslationCode in that order, each only when
        /// non-empty. An empty code leaves its translation as it was, except for the context menu,
        /// which then copies Translation. A null list throws from the foreach, outside the try.
        /// </summary>
        public static void AugmentColumnRepresenativesWithTranslation(Configuration configuration, List<GridColumnRepresentative> columnRepresentatives)
        {
            // Entries are handled one at a time and independently, so a failure on one entry does
            // not stop the rest of the list.
            foreach (GridColumnRepresentative gridColumnRepresentative in columnRepresentatives)
            {
                // The try covers one entry. If a lookup throws, the entry keeps any translations
                // assigned before the failing call. For example, if the tooltip lookup throws,
                // Translation and FolderTranslation stay set and ContextMenuTranslation keeps its
                // previous value. A null configuration fails only when some code is non-empty;
                // with all four empty, only the context-menu copy runs.
                try
                {
                    // Translation has to be resolved before the context-menu step, because that
                    // step falls back to it when the entry has no ContextMenuTranslationCode.
                    if (!string.IsNullOrEmpty(gridColumnRepresentative.TranslationCode))
                        gridColumnRepresentative.Translation = configuration.TranslationCollection.GetTranslation(gridColumnRepresentative.TranslationCode);
                    // Folder and tooltip texts have no fallback; with an empty code they stay at
                    // whatever value the entry already held.
                    if (!string.IsNullOrEmpty(gridColumnRepresentative.FolderTranslationCode))
                        gridColumnRepresentative.FolderTranslation = configuration.TranslationCollection.GetTranslation(gridColumnRepresentative.FolderTranslationCode);
                    // Among the lists here, only the IsDefault entry of
                    // GetFileExportSettingsColumns sets ToolTipTranslationCode, so only that entry
                    // reaches this lookup from these factories.
                    if (!string.IsNullOrEmpty(gridColumnRepresentative.ToolTipTranslationCode))
                        gridColumnRepresentative.ToolTipTranslation = configuration.TranslationCollection.GetTranslation(gridColumnRepresentative.ToolTipTranslationCode);
                    // If TranslationCode is empty as well, the value copied in the else branch is
                    // whatever Translation already held before this call.
                    if (!string.IsNullOrEmpty(gridColumnRepresentative.ContextMenuTranslationCode))
                        gridColumnRepresentative.ContextMenuTranslation = configuration.TranslationCollection.GetTranslation(gridColumnRepresentative.ContextMenuTranslationCode);
                    else
                        gridColumnRepresentative.ContextMenuTranslation = gridColumnRepresentative.Translation;
                }
                catch (Exception ex)
                {
                    // Logging and continuing means a bad code never aborts translation of the
                    // whole list. The caller receives no exception, and the failed entry stays
                    // partly translated.
                    ExceptionLog.Log(ex);
                }
            }
        }
        
        
        /// <summary>
        /// Returns seven entries, with the stock thresholds in the order minimum, reorder, maximum,
        /// each built with the three-argument form and true.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseArticleColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Warehouse", "GridWarehouse", true),
                new GridColumnRepresentative("Article", "GridArticle", true),
                new GridColumnRepresentative("MinimumStockLevel", "GridMinimumStockLevel", true),
                new GridColumnRepresentative("ReorderLevel", "GridReorderLevel", true),
                new GridColumnRepresentative("MaximumStockLevel", "GridMaximumStockLevel", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1), 
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Returns eight entries, all passing true as third argument. IsEnabled comes first with
        /// true, true, 1. State.DisplayName is the only dotted name in this list and is listed
        /// under GridTaskState. LatestExecution and NextExecution get no date format.
        /// </summary>
        private static List<GridColumnRepresentative> GetScheduledTaskColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("IsEnabled", "GridIsEnabled", true, true, 1),
                new GridColumnRepresentative("TaskName", "GridTaskName", true),
                new GridColumnRepresentative("SchedulerName", "GridSchedulerName", true),
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("State.DisplayName", "GridTaskState", true),
                new GridColumnRepresentative("Reason", "GridReason", true), 
                new GridColumnRepresentative("LatestExecution", "GridLatestExecution", true),
                new GridColumnRepresentative("NextExecution", "GridNextExecution", true)
            };
            return result;
        }

        /// <summary>
        /// Holds a single entry: AutomationEmailName, listed under the generic GridName code.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTaskColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("AutomationEmailName", "GridName", true),
            };
            return result;
        }
        
        /// <summary>
        /// The IsDefault entry here also sets ToolTipTranslationCode and Version = 2 in its
        /// initializer, which the other IsDefault entries do not, so the translation method also
        /// fills its ToolTipTranslation from GridIsDefault. OpenFileAfterExport, CreateArchiveFile
        /// and UploadOutputToSource pass true, false, 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetFileExportSettingsColumns(string shortDateFormat, string numberFormat)
        {
            // Nine entries. OwnerType.DisplayName is listed under GridType, while ProcessType and
            // ProcessVariation use codes matching their names.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDefault", "") { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault", ToolTipTranslationCode = "GridIsDefault", Version = 2},
                new GridColumnRepresentative("OwnerType.DisplayName", "GridType", true),
                new GridColumnRepresentative("ProcessType", "GridProcessType", true),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),
                new GridColumnRepresentative("DefaultExportPath", "GridDefaultExportPath", true),
                new GridColumnRepresentative("DefaultExportNamePattern", "GridDefaultExportNamePattern", true),
                new GridColumnRepresentative("OpenFileAfterExport", "GridOpenFileAfterExport", true, false, 1),
                new GridColumnRepresentative("CreateArchiveFile", "GridCreateArchiveFile", true, false, 1),
                new GridColumnRepresentative("UploadOutputToSource", "GridUploadOutputToSource", true, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Every name here starts with Child. Only Child.City passes a third argument. The other
        /// ten use the two-argument constructor, so whatever that constructor sets by default
        /// applies to them.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonAddressRelationColumns(string shortDateFormat, string numberFormat)
        {
            // Eleven entries, ending with Child.Company; the Addition and AddressAddition groups
            // each come in three numbered variants.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Child.City", "GridCity", true),
                new GridColumnRepresentative("Child.Street", "GridStreet"),
                new GridColumnRepresentative("Child.Zipcode", "GridZipcode"),
                new GridColumnRepresentative("Child.Country", "GridCountry"),
                new GridColumnRepresentative("Child.AddressAddition", "GridAddressAddition"),
                new GridColumnRepresentative("Child.AddressAddition2", "GridAddressAddition2"),
                new GridColumnRepresentative("Child.AddressAddition3", "GridAddressAddition3"),
                new GridColumnRepresentative("Child.Addition", "GridAddition"),
                new GridColumnRepresentative("Child.Addition2", "GridAddition2"),
                new GridColumnRepresentative("Child.Addition3", "GridAddition3"),
                new GridColumnRepresentative("Child.Company", "GridCompany"),
            };
            return result;
        }

        /// <summary>
        /// Unprefixed address list. City, Street and Zipcode pass true, and the rest use the
        /// two-argument form. It adds Created and Changed, and it has no Addition or Company
        /// entries, so it has nine entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetAddressColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("City", "GridCity", true),
                new GridColumnRepresentative("Street", "GridStreet", true),
                new GridColumnRepresentative("Zipcode", "GridZipcode", true),
                new GridColumnRepresentative("Country", "GridCountry"),
                new GridColumnRepresentative("AddressAddition", "GridAddressAddition"),
                new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2"),
                new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1),
            };
            return result;
        }

        /// <summary>
        /// Returns 16 entries, all starting with Child. It includes Position, which
        /// GetContactColumns lacks, but has no Addition entries, no CustomerSince and no
        /// timestamps. PhoneIsBlocked passes true, false, 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonContactRelationColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Child.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Child.Lastname", "GridLastname", true),
                new GridColumnRepresentative("Child.Tel", "GridTel", true),
                new GridColumnRepresentative("Child.Email", "GridEmail", true),
                new GridColumnRepresentative("Child.Name", "GridName"),
                new GridColumnRepresentative("Child.Name2", "GridName2"),
                new GridColumnRepresentative("Child.Gender", "GridGender"),
                new GridColumnRepresentative("Child.Title", "GridTitle"),
                new GridColumnRepresentative("Child.Tel2", "GridTel2"),
                new GridColumnRepresentative("Child.Mobile", "GridMobile", true),
                new GridColumnRepresentative("Child.PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1), 
                new GridColumnRepresentative("Child.Position", "GridPosition", true),
                new GridColumnRepresentative("Child.Fax", "GridFax", true),
                new GridColumnRepresentative("Child.PersonGroup", "GridPersonGroup"),
                new GridColumnRepresentative("Child.Birthday", "GridBirthday", true),
                new GridColumnRepresentative("Child.Department", "GridDepartment", true)
            };
            return result;
        }

        /// <summary>
        /// Returns 21 entries for the contact grid. PhoneIsBlocked again passes true, false, 1, and
        /// Created and Changed close the list with false, false, 1. Name, Name2, Gender, Title,
        /// Tel2, PersonGroup, the Addition entries and CustomerSince use the two-argument form.
        /// </summary>
        private static List<GridColumnRepresentative> GetContactColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Lastname", "GridLastname", true),
                new GridColumnRepresentative("Tel", "GridTel", true),
                new GridColumnRepresentative("Email", "GridEmail", true),
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Name2", "GridName2"),
                new GridColumnRepresentative("Gender", "GridGender"),
                new GridColumnRepresentative("Title", "GridTitle"),
                new GridColumnRepresentative("Tel2", "GridTel2"),
                new GridColumnRepresentative("Mobile", "GridMobile", true),
                new GridColumnRepresentative("PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1),
                new GridColumnRepresentative("Fax", "GridFax", true),
                new GridColumnRepresentative("PersonGroup", "GridPersonGroup"),
                new GridColumnRepresentative("Addition", "GridAddition"),
                new GridColumnRepresentative("Addition2", "GridAddition2"),
                new GridColumnRepresentative("Addition3", "GridAddition3"),
                new GridColumnRepresentative("CustomerSince", "GridCustomerSince"),
                new GridColumnRepresentative("Birthday", "GridBirthday", true),
                new GridColumnRepresentative("Child.Department", "GridDepartment", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
            return result;
        }

        /// <summary>
        /// Combines a contact and an address into 32 entries. ProcessType and ProcessVariation come
        /// first. Next come 19 Contact.Child. entries, mirroring GetContactColumns without its
        /// timestamps. Last come 11 Address.Child. entries. GridAddition, GridAddition2,
        /// GridAddition3 and GridDepartment are used in both halves, so two entries can resolve to
        /// the same translated text.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonDefaultAddressColumns(string shortDateFormat, string numberFormat)
        {
            // The blank line before the closing brace of the initializer is layout only; the list
            // still ends with Address.Child.Department.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ProcessType", "GridProcessType", true),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),
                new GridColumnRepresentative("Contact.Child.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Contact.Child.Lastname", "GridLastname", true),
                new GridColumnRepresentative("Contact.Child.Tel", "GridTel", true),
                new GridColumnRepresentative("Contact.Child.Email", "GridEmail", true),
                new GridColumnRepresentative("Contact.Child.Name", "GridName"),
                new GridColumnRepresentative("Contact.Child.Name2", "GridName2"),
                new GridColumnRepresentative("Contact.Child.Gender", "GridGender"),
                new GridColumnRepresentative("Contact.Child.Title", "GridTitle"),
                new GridColumnRepresentative("Contact.Child.Tel2", "GridTel2"),
                new GridColumnRepresentative("Contact.Child.Mobile", "GridMobile", true),
                new GridColumnRepresentative("Contact.Child.PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1), 
                new GridColumnRepresentative("Contact.Child.Fax", "GridFax", true),
                new GridColumnRepresentative("Contact.Child.PersonGroup", "GridPersonGroup"),
                new GridColumnRepresentative("Contact.Child.Addition", "GridAddition"),
                new GridColumnRepresentative("Contact.Child.Addition2", "GridAddition2"),
                new GridColumnRepresentative("Contact.Child.Addition3", "GridAddition3"),
                new GridColumnRepresentative("Contact.Child.CustomerSince", "GridCustomerSince"),
                new GridColumnRepresentative("Contact.Child.Birthday", "GridBirthday", true),
                new GridColumnRepresentative("Contact.Child.Department", "GridDepartment", true),
                new GridColumnRepresentative("Address.Child.City", "GridCity", true),
                new GridColumnRepresentative("Address.Child.Street", "GridStreet"),
                new GridColumnRepresentative("Address.Child.Zipcode", "GridZipcode"),
                new GridColumnRepresentative("Address.Child.Country", "GridCountry"),
                new GridColumnRepresentative("Address.Child.AddressAddition", "GridAddressAddition"),
                new GridColumnRepresentative("Address.Child.AddressAddition2", "GridAddressAddition2"),
                new GridColumnRepresentative("Address.Child.AddressAddition3", "GridAddressAddition3"),
                new GridColumnRepresentative("Address.Child.Addition", "GridAddition"),
                new GridColumnRepresentative("Address.Child.Addition2", "GridAddition2"),
                new GridColumnRepresentative("Address.Child.Addition3", "GridAddition3"),
                new GridColumnRepresentative("Address.Child.Department", "GridDepartment", true)

            };
            return result;
        }

        /// <summary>
        /// Returns five OtherPerson. entries, all passing true: company, person type, person
        /// variation, first name and last name.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonSynchronizeRelationColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("OtherPerson.Company", "GridCompany", true),
                new GridColumnRepresentative("OtherPerson.PersonType", "GridPersonType", true),
                new GridColumnRepresentative("OtherPerson.PersonVariation", "GridPersonVariation", true),
                new GridColumnRepresentative("OtherPerson.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("OtherPerson.Lastname", "GridLastname", true)
            };
            return result;
        }
    }
}
