/*
 * Builds fixed lists of GridColumnRepresentative entries, one list per screen or grid context:
 * full and short article grids, container pieces, process conversion and status grids, crew and
 * transport sidebars, and article summaries. Each static method takes the same two format strings
 * and returns a newly allocated list, so no state is shared between calls or between callers. Each
 * entry pairs a field key with a Grid-prefixed key, and uses one of three constructor shapes:
 * three arguments ending in a bool, or five arguments where the third is either numberFormat or a
 * bool. Entries appear in list order, and several lists repeat the same keys with different flag
 * values.
 */
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Config
{
    public partial class ConfigurationHandler
    {
        
        /// <summary>
        /// Returns the widest article column set. Numeric fields use the five-argument shape with
        /// numberFormat, boolean-named fields use the two-bool shape, and text fields use the
        /// three-argument shape. Because a fresh list is built on every call, a caller can reorder
        /// or remove entries without affecting later calls. The third argument here is true for the
        /// identity columns ArticleType through ArticleNumber, Name and SerialNumber, while
        /// GetShortArticleColumns passes false for several of the same keys. A key added here is
        /// not added to the short, container or summary lists; each list must be edited on its own.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleColumns(string shortDateFormat, string numberFormat)
        {
            // The collection initializer sets the order of the returned entries, so moving a line
            // here changes the order a consumer sees. In the price block the first key counts from
            // zero and the second from one. For example, Price0DefaultPrice pairs with
            // GridPriceGroup1DefaultPrice and Price4IsDiscountable with
            // GridPriceGroup5IsDiscountable. Among the price entries only Price0DefaultPrice
            // passes true as its fourth argument. Person is the one entry here whose final integer
            // is 2 instead of 1.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("ArticleType", "GridType", true),
                new GridColumnRepresentative("ArticleVariation", "GridVariation", true),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber", true),
                new GridColumnRepresentative("Barcode", "GridBarcode", false),

                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),

                new GridColumnRepresentative("Amount", "GridCount", true),
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", true),
                new GridColumnRepresentative("Built", "GridBuilt", true),
                new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, true, 1),
                new GridColumnRepresentative("Details", "GridDetails", true),
                new GridColumnRepresentative("IsBroken", "GridIsBroken", true, true, 1),
                new GridColumnRepresentative("IsAvailable", "GridIsAvailable", true, true, 1),
                new GridColumnRepresentative("NextCheckup", "GridNextCheckup", false, true, 1),
                new GridColumnRepresentative("NextCheckupDate", "GridNextCheckupDate", false, true, 1),
                new GridColumnRepresentative("Barcode", "GridBarcode", false, true, 1),
                new GridColumnRepresentative("Height", "GridHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Width", "GridWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Length", "GridLength", numberFormat, false, 1),
                new GridColumnRepresentative("Volume", "GridVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Weight", "GridWeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat, false, 1),
                new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat, false, 1),
                new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Addition", "GridAddition", false),
                new GridColumnRepresentative("Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Addition3", "GridAddition3", false),
                new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("DefaultDaily", "GridDefaultDaily", true, false, 1),
                new GridColumnRepresentative("IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                new GridColumnRepresentative("Tax", "GridTax", false),
                
                // price groups
                new GridColumnRepresentative("Price0DefaultPrice", "GridPriceGroup1DefaultPrice", numberFormat, true, 1),
                new GridColumnRepresentative("Price0HourlyPrice", "GridPriceGroup1HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price0IsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price1DefaultPrice", "GridPriceGroup2DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1HourlyPrice", "GridPriceGroup2HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1IsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price2DefaultPrice", "GridPriceGroup3DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2HourlyPrice", "GridPriceGroup3HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2IsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price3DefaultPrice", "GridPriceGroup4DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3HourlyPrice", "GridPriceGroup4HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3IsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price4DefaultPrice", "GridPriceGroup5DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4HourlyPrice", "GridPriceGroup5HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4IsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 1),
                
                new GridColumnRepresentative("Info", "GridInfo", true),
                new GridColumnRepresentative("Info2", "GridInfo2", true),
                new GridColumnRepresentative("Info3", "GridInfo3", true),
                new GridColumnRepresentative("Person", "GridSupplier", false, false, 2),

                new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", false),
                new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency", false),
                new GridColumnRepresentative("PurchasingPriceNormalized", "GridPurchasingPriceNormalized", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax", false),

                new GridColumnRepresentative("Accounting", "GridAccounting", false), 
                new GridColumnRepresentative("Depreciation", "GridDepreciation", false), 
                new GridColumnRepresentative("TargetResidualValue", "GridTargetResidualValue", numberFormat, false, 1), 
                new GridColumnRepresentative("CalculatedResidualValue", "GridCalculatedResidualValue", numberFormat, false, 1), 
            };
        }

        /// <summary>
        /// Returns the grid columns for converting a process to a delivery note. The keys are
        /// quantity columns ending in GridColumn, plus Name and Article.Barcode. Article.Barcode
        /// uses a dotted key, while the full article list uses plain Barcode. Every entry uses the
        /// three-argument form with true, so numberFormat is accepted but never handed to an entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToDeliveryNoteColumns(string shortDateFormat, string numberFormat)
        {
            // Wanted, delivered and billed quantities come first, then Name and Article.Barcode.
            // GetProcessConvertToReceiptNoteColumns has the same layout except for the second
            // entry, so a change to the shared keys may need to be repeated there.
            return new List<GridColumnRepresentative>{
                    new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", true), 
                    new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridDeliveredQuantity", true), 
                    new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", true),
                    new GridColumnRepresentative("Name", "GridName", true),
                    new GridColumnRepresentative("Article.Barcode", "GridBarcode", true)
            };
        }
        /// <summary>
        /// Returns the status-view columns for a process. It covers a wider quantity range than the
        /// conversion lists: wanted, delivered, retrieved, billed and credited, then Name. It has
        /// no barcode entry. As in the other process lists, each entry uses the three-argument form
        /// with true.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessStatusColumns(string shortDateFormat, string numberFormat)
        {
            // RetreivedQuantity and CreditedQuantity lack the GridColumn suffix that the wanted,
            // delivered and billed keys carry. Keys are passed as exact strings, so any edit must
            // copy their spelling, including RetreivedQuantity, exactly.
            return new List<GridColumnRepresentative>{
                    new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", true), 
                    new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridDeliveredQuantity", true), 
                    new GridColumnRepresentative("RetreivedQuantity", "GridRetreivedQuantity", true), 
                    new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", true),
                    new GridColumnRepresentative("CreditedQuantity", "GridCreditedQuantity", true),
                    new GridColumnRepresentative("Name", "GridName", true)
            };
        }
        /// <summary>
        /// Returns the columns for converting a process to a receipt note. It mirrors the
        /// delivery-note list except for the second entry: DeliveredQuantityInvertedGridColumn
        /// paired with GridReturnedQuantity, in place of the plain delivered-quantity pair.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToReceiptNoteColumns(string shortDateFormat, string numberFormat)
        {
            // The order is wanted, inverted delivered, billed, Name, Article.Barcode, the same
            // positions as the delivery-note list, so the two lists line up entry for entry apart
            // from the second.
            return new List<GridColumnRepresentative>{
                    new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", true), 
                    new GridColumnRepresentative("DeliveredQuantityInvertedGridColumn", "GridReturnedQuantity", true), 
                    new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", true),
                    new GridColumnRepresentative("Name", "GridName", true),
                    new GridColumnRepresentative("Article.Barcode", "GridBarcode", true)
            };
        }
        /// <summary>
        /// Returns the columns for converting a process to an invoice. It is the delivery-note list
        /// without the Article.Barcode entry: wanted, delivered and billed quantities, then Name,
        /// each in the three-argument form with true.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToInvoiceColumns(string shortDateFormat, string numberFormat)
        {
            // Four entries in this order. Adding a barcode column here would need the dotted
            // Article.Barcode key that the other conversion lists use, not the plain Barcode of
            // the article grids.
            return new List<GridColumnRepresentative>{
                    new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", true), 
                    new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridDeliveredQuantity", true), 
                    new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", true),
                    new GridColumnRepresentative("Name", "GridName", true)
            };
        }
        /// <summary>
        /// Returns the columns for converting a process to a credit note. It has three entries, the
        /// shortest process list: a quantity column, CreditedQuantityGridColumn, and Name.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToCreditNoteColumns(string shortDateFormat, string numberFormat)
        {
            // The first key, WantedQuantityGridColumn, is the one every other process list pairs
            // with GridWantedQuantity, but here it is paired with GridBilledQuantity. The two
            // strings of an entry are therefore set per list and do not follow from each other.
            return new List<GridColumnRepresentative>{
                    new GridColumnRepresentative("WantedQuantityGridColumn", "GridBilledQuantity", true), 
                    new GridColumnRepresentative("CreditedQuantityGridColumn", "GridCreditedQuantity", true), 
                    new GridColumnRepresentative("Name", "GridName", true)
            };
        }

        /// <summary>
        /// Returns a reduced article column set. It keeps the field keys of GetArticleColumns but
        /// drops Amount, Barcode, IsAvailable and the two NextCheckup entries. The third argument
        /// is true only for ArticleGroup, ArticleNumber, Name and SerialNumber. Price flags differ
        /// as well: every fourth argument in the price block is false, and the IsDiscountable
        /// entries use the three-argument shape instead of the two-bool shape found in the other
        /// article lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortArticleColumns(string shortDateFormat, string numberFormat)
        {
            // Field order follows GetArticleColumns with the removed keys skipped, so the two
            // lists can be compared line by line. The price block keeps the same zero-to-one index
            // offset. Person again ends with 2, as in the full list.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("ArticleType", "GridType", false),
                new GridColumnRepresentative("ArticleVariation", "GridVariation", false),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber", true),

                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
                
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", false),
                new GridColumnRepresentative("Built", "GridBuilt", false),
                new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, false, 1),
                new GridColumnRepresentative("Details", "GridDetails", false),
                new GridColumnRepresentative("IsBroken", "GridIsBroken", true, false, 1),
                new GridColumnRepresentative("Height", "GridHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Width", "GridWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Length", "GridLength", numberFormat, false, 1),
                new GridColumnRepresentative("Volume", "GridVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Weight", "GridWeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat, false, 1),
                new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat, false, 1),
                new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Addition", "GridAddition", false),
                new GridColumnRepresentative("Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Addition3", "GridAddition3", false),
                new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("DefaultDaily", "GridDefaultDaily", true, false, 1),
                new GridColumnRepresentative("IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                new GridColumnRepresentative("Tax", "GridTax", false),
                
                // price groups
                new GridColumnRepresentative("Price0DefaultPrice", "GridPriceGroup1DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price0HourlyPrice", "GridPriceGroup1HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price0IsDiscountable", "GridPriceGroup1IsDiscountable", false),
                new GridColumnRepresentative("Price1DefaultPrice", "GridPriceGroup2DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1HourlyPrice", "GridPriceGroup2HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1IsDiscountable", "GridPriceGroup2IsDiscountable", false),
                new GridColumnRepresentative("Price2DefaultPrice", "GridPriceGroup3DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2HourlyPrice", "GridPriceGroup3HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2IsDiscountable", "GridPriceGroup3IsDiscountable", false),
                new GridColumnRepresentative("Price3DefaultPrice", "GridPriceGroup4DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3HourlyPrice", "GridPriceGroup4HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3IsDiscountable", "GridPriceGroup4IsDiscountable", false),
                new GridColumnRepresentative("Price4DefaultPrice", "GridPriceGroup5DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4HourlyPrice", "GridPriceGroup5HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4IsDiscountable", "GridPriceGroup5IsDiscountable", false),
                
                new GridColumnRepresentative("Info", "GridInfo", false),
                new GridColumnRepresentative("Info2", "GridInfo2", false),
                new GridColumnRepresentative("Info3", "GridInfo3", false),
                new GridColumnRepresentative("Person", "GridSupplier", false, false, 2),

                new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", false),
                new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency", false),
                new GridColumnRepresentative("PurchasingPriceNormalized", "GridPurchasingPriceNormalized", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax", false),

                new GridColumnRepresentative("Accounting", "GridAccounting", false), 
                new GridColumnRepresentative("Depreciation", "GridDepreciation", false), 
                new GridColumnRepresentative("TargetResidualValue", "GridTargetResidualValue", numberFormat, false, 1), 
                new GridColumnRepresentative("CalculatedResidualValue", "GridCalculatedResidualValue", numberFormat, false, 1), 
            };
        }

        /// <summary>
        /// Returns the columns for the pieces inside a container. It is built like
        /// GetShortArticleColumns but inserts QuantityInContainer between ArticleGroup and
        /// ArticleNumber, and it passes false for ArticleGroup as well. The IsDiscountable entries
        /// use the two-bool five-argument shape with true, false, 1, matching GetArticleColumns
        /// rather than the short list.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortContainerPiecesColumns(string shortDateFormat, string numberFormat)
        {
            // QuantityInContainer is the one key here that none of the other article lists
            // contain. Its three-argument true places it with ArticleNumber, Name and
            // SerialNumber, which also pass true. All later entries repeat the short list's keys
            // and numberFormat usage.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("ArticleType", "GridType", false),
                new GridColumnRepresentative("ArticleVariation", "GridVariation", false),
                new GridColumnRepresentative("ArticleGroup", "GridArticleGroup", false),
                new GridColumnRepresentative("QuantityInContainer", "GridQuantityInContainer", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber", true),

                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),

                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", false),
                new GridColumnRepresentative("Built", "GridBuilt", false),
                new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, false, 1),
                new GridColumnRepresentative("Details", "GridDetails", false),
                new GridColumnRepresentative("IsBroken", "GridIsBroken", true, false, 1),
                new GridColumnRepresentative("Height", "GridHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Width", "GridWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Length", "GridLength", numberFormat, false, 1),
                new GridColumnRepresentative("Volume", "GridVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Weight", "GridWeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseHeight", "GridCaseHeight", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWidth", "GridCaseWidth", numberFormat, false, 1),
                new GridColumnRepresentative("CaseLength", "GridCaseLength", numberFormat, false, 1),
                new GridColumnRepresentative("CaseVolume", "GridCaseVolume", numberFormat, false, 1),
                new GridColumnRepresentative("CaseWeight", "GridCaseWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Addition", "GridAddition", false),
                new GridColumnRepresentative("Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Addition3", "GridAddition3", false),
                new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("DefaultDaily", "GridDefaultDaily", true, false, 1),
                new GridColumnRepresentative("IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                new GridColumnRepresentative("Tax", "GridTax", false),
                
                // price groups
                new GridColumnRepresentative("Price0DefaultPrice", "GridPriceGroup1DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price0HourlyPrice", "GridPriceGroup1HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price0IsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price1DefaultPrice", "GridPriceGroup2DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1HourlyPrice", "GridPriceGroup2HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price1IsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price2DefaultPrice", "GridPriceGroup3DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2HourlyPrice", "GridPriceGroup3HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price2IsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price3DefaultPrice", "GridPriceGroup4DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3HourlyPrice", "GridPriceGroup4HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price3IsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Price4DefaultPrice", "GridPriceGroup5DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4HourlyPrice", "GridPriceGroup5HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Price4IsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 1),
                
                new GridColumnRepresentative("Info", "GridInfo", false),
                new GridColumnRepresentative("Info2", "GridInfo2", false),
                new GridColumnRepresentative("Info3", "GridInfo3", false),
                new GridColumnRepresentative("Person", "GridSupplier", false, false, 2),

                new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", false),
                new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency", false),
                new GridColumnRepresentative("PurchasingPriceNormalized", "GridPurchasingPriceNormalized", numberFormat, false, 1),
                new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax", false),

                new GridColumnRepresentative("Accounting", "GridAccounting", false), 
                new GridColumnRepresentative("Depreciation", "GridDepreciation", false), 
                new GridColumnRepresentative("TargetResidualValue", "GridTargetResidualValue", numberFormat, false, 1), 
                new GridColumnRepresentative("CalculatedResidualValue", "GridCalculatedResidualValue", numberFormat, false, 1), 
            };
        }

        /// <summary>
        /// Returns three columns for the crew sidebar: Name, Number and WorkingDays, each in the
        /// three-argument form with true. No numeric entry here takes numberFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetEmploymentSidebarCrewColumns(string shortDateFormat, string numberFormat)
        {
            // Number pairs with GridCrewNumber here. GetEmploymentSidebarTransportColumns uses the
            // same three keys and differs only in that pairing, so the crew and transport sidebars
            // share field keys but not their second keys.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Number", "GridCrewNumber", true),
                new GridColumnRepresentative("WorkingDays", "GridEmployment", true),
            };
        }

        /// <summary>
        /// Returns the transport sidebar columns. It has the same three field keys as the crew
        /// sidebar, with Number paired with GridLicenceNumber in place of GridCrewNumber.
        /// </summary>
        private static List<GridColumnRepresentative> GetEmploymentSidebarTransportColumns(string shortDateFormat, string numberFormat)
        {
            // Order is Name, Number, WorkingDays, and each entry passes true, identical to the
            // crew list.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Number", "GridLicenceNumber", true),
                new GridColumnRepresentative("WorkingDays", "GridEmployment", true),
            };
        }

        /// <summary>
        /// Returns the summary columns, where article fields are reached through the dotted Article
        /// prefix. The count and barcode keys (CountColumn, CountOwnColumn, CountTemporaryColumn,
        /// CountComingColumn, Barcode) have no prefix. Compared with
        /// GetArticleSummaryCheckoutColumns, this list passes true for the Type, Variation and
        /// Group entries and for the five dimension entries Height through Weight, while the Case
        /// dimensions stay false in both lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryColumns(string shortDateFormat, string numberFormat)
        {
            // The four count columns follow Article.Name directly. The same GridCount second key
            // is used by Amount in GetArticleColumns, so one second key can belong to different
            // field keys across lists. The price block repeats the Price0-to-PriceGroup1 offset,
            // and only Article.Price0DefaultPrice passes true. The list ends with Article.Info to
            // Info3 and, unlike the full article grid, has no purchasing, accounting or Person
            // entries.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Article.ArticleType", "GridType", true),
                new GridColumnRepresentative("Article.ArticleVariation", "GridVariation", true),
                new GridColumnRepresentative("Article.ArticleGroup", "GridArticleGroup", true),
                new GridColumnRepresentative("Article.Name", "GridName", true),
                new GridColumnRepresentative("CountColumn", "GridCount", true),
                new GridColumnRepresentative("CountOwnColumn", "GridCountOwn", true),
                new GridColumnRepresentative("CountTemporaryColumn", "GridCountTemporary", true),
                new GridColumnRepresentative("CountComingColumn", "GridCountComing", true),
                new GridColumnRepresentative("Barcode", "GridBarcode", false, true, 1),
                new GridColumnRepresentative("Article.Height", "GridHeight", numberFormat, true, 1),
                new GridColumnRepresentative("Article.Width", "GridWidth", numberFormat, true, 1),
                new GridColumnRepresentative("Article.Length", "GridLength", numberFormat, true, 1),
                new GridColumnRepresentative("Article.Volume", "GridVolume", numberFormat, true, 1),
                new GridColumnRepresentative("Article.Weight", "GridWeight", numberFormat, true, 1),
                new GridColumnRepresentative("Article.CaseHeight", "GridCaseHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseWidth", "GridCaseWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseLength", "GridCaseLength", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseVolume", "GridCaseVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseWeight", "GridCaseWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Addition", "GridAddition", false),
                new GridColumnRepresentative("Article.Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Article.Addition3", "GridAddition3", false),
                new GridColumnRepresentative("Article.MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("Article.DefaultDaily", "GridDefaultDaily", true, false, 1),
                new GridColumnRepresentative("Article.IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                new GridColumnRepresentative("Article.Tax", "GridTax", false),
                new GridColumnRepresentative("Article.Price0DefaultPrice", "GridPriceGroup1DefaultPrice", numberFormat, true, 1),
                new GridColumnRepresentative("Article.Price0HourlyPrice", "GridPriceGroup1HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price0IsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price1DefaultPrice", "GridPriceGroup2DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price1HourlyPrice", "GridPriceGroup2HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price1IsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price2DefaultPrice", "GridPriceGroup3DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price2HourlyPrice", "GridPriceGroup3HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price2IsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price3DefaultPrice", "GridPriceGroup4DefaultPrice", numberFormat,false, 1),
                new GridColumnRepresentative("Article.Price3HourlyPrice", "GridPriceGroup4HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price3IsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price4DefaultPrice", "GridPriceGroup5DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price4HourlyPrice", "GridPriceGroup5HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price4IsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Info", "GridInfo", true),
                new GridColumnRepresentative("Article.Info2", "GridInfo2", true),
                new GridColumnRepresentative("Article.Info3", "GridInfo3", true),
            };
        }

        /// <summary>
        /// Returns the checkout variant of the article summary. It replaces the own, temporary and
        /// coming count columns with BookedAmount, ReservedAmount and BrokenQuantity, and passes
        /// false for Type, Variation, Group and all dimension entries. Name, CountColumn, the three
        /// new quantities and Article.Price0DefaultPrice keep true, as do the Info entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleSummaryCheckoutColumns(string shortDateFormat, string numberFormat)
        {
            // Keys match GetArticleSummaryColumns from Barcode onward, so a field added to one
            // summary list is not picked up by the other unless it is added there too. The three
            // new quantity keys are plain, not Article-prefixed, like the count keys they replace.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Article.ArticleType", "GridType", false),
                new GridColumnRepresentative("Article.ArticleVariation", "GridVariation", false),
                new GridColumnRepresentative("Article.ArticleGroup", "GridArticleGroup", false),
                new GridColumnRepresentative("Article.Name", "GridName", true),
                new GridColumnRepresentative("CountColumn", "GridCount", true),
                new GridColumnRepresentative("BookedAmount", "GridAmountBookedQuantity", true),
                new GridColumnRepresentative("ReservedAmount", "GridAmountReservedQuantity", true),
                new GridColumnRepresentative("BrokenQuantity", "GridAmountBrokenQuantity", true),

                new GridColumnRepresentative("Barcode", "GridBarcode", false, true, 1),
                new GridColumnRepresentative("Article.Height", "GridHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Width", "GridWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Length", "GridLength", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Volume", "GridVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Weight", "GridWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseHeight", "GridCaseHeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseWidth", "GridCaseWidth", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseLength", "GridCaseLength", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseVolume", "GridCaseVolume", numberFormat, false, 1),
                new GridColumnRepresentative("Article.CaseWeight", "GridCaseWeight", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Addition", "GridAddition", false),
                new GridColumnRepresentative("Article.Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Article.Addition3", "GridAddition3", false),
                new GridColumnRepresentative("Article.MinimumQuantity", "GridMinimumQuantity", false),
                new GridColumnRepresentative("Article.DefaultDaily", "GridDefaultDaily", true, false, 1),
                new GridColumnRepresentative("Article.IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                new GridColumnRepresentative("Article.Tax", "GridTax", false),
                new GridColumnRepresentative("Article.Price0DefaultPrice", "GridPriceGroup1DefaultPrice", numberFormat, true, 1),                
                new GridColumnRepresentative("Article.Price0HourlyPrice", "GridPriceGroup1HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price0IsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price1DefaultPrice", "GridPriceGroup2DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price1HourlyPrice", "GridPriceGroup2HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price1IsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price2DefaultPrice", "GridPriceGroup3DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price2HourlyPrice", "GridPriceGroup3HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price2IsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price3DefaultPrice", "GridPriceGroup4DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price3HourlyPrice", "GridPriceGroup4HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price3IsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Price4DefaultPrice", "GridPriceGroup5DefaultPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price4HourlyPrice", "GridPriceGroup5HourlyPrice", numberFormat, false, 1),
                new GridColumnRepresentative("Article.Price4IsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 1),
                new GridColumnRepresentative("Article.Info", "GridInfo", true),
                new GridColumnRepresentative("Article.Info2", "GridInfo2", true),
                new GridColumnRepresentative("Article.Info3", "GridInfo3", true),
            };
        }

    }
}
