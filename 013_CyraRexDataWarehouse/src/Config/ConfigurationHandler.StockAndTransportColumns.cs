/*
 * Builds fixed column layouts for the article, supply, stock, serial, warehouse, inventory and
 * transport grids, and fills in the translations of their entries. Every builder is a private
 * static method that takes a short date format and a number format and returns a newly allocated
 * list of GridColumnRepresentative entries, so a caller can change or translate one result without
 * affecting another. Entries come from four constructor shapes: two strings; two strings and a
 * flag; two strings, a format string, a flag and a trailing 1; or two strings, two flags and a
 * trailing 1. Entry order in each initializer is the order of the returned list.
 * AugmentColumnRepresenativesWithTranslation runs on a built list and writes a looked-up
 * translation into each entry in place.
 */
namespace CyraRex.DataWarehouse.Config
{
    using System.Collections.Generic;

    /// <summary>
    ///   Class to handle a cyrarex configuration file.
    /// </summary>
    public partial class ConfigurationHandler
    {
        #region methods

        #region private static 

        /// <summary>
        /// Returns a list of grid column representatives for article summary checkout selling articles.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for article summary checkout selling articles.</returns>
        private static List<GridColumnRepresentative> GetArticleSummaryCheckoutSellingColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds 42 entries in five groups: seven general ones, ten measure fields (five
            // article and five case dimensions), seven supply fields, fifteen price fields and
            // three info fields. Each measure and price value gets numberFormat through the format
            // overload. Of those, only Price0DefaultPrice passes true as its flag, and the other
            // fourteen pass false. The price suffix is zero-based but the code it pairs with is
            // one-based, so Article.Price3HourlyPrice pairs with GridPriceGroup4HourlyPrice.
            // DefaultDaily, IsGrossPrice and the five IsDiscountable entries use the two-flag
            // overload with true, false, 1.
            return new List<GridColumnRepresentative>
                   {
                        // There are the general grid columns.
                        new GridColumnRepresentative("Article.ArticleType", "GridType", false),
                        new GridColumnRepresentative("Article.ArticleVariation", "GridVariation", false),
                        new GridColumnRepresentative("Article.ArticleGroup", "GridArticleGroup", false),
                        new GridColumnRepresentative("Article.Name", "GridName"),
                        new GridColumnRepresentative("CountColumn", "GridCount"),
                        new GridColumnRepresentative("ReservedAmount", "GridReserved"),
                        new GridColumnRepresentative("Barcode", "GridBarcode"),
                        
                        // There are the measure fields.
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
                  
                         // These are all supply fields.
                        new GridColumnRepresentative("Article.Addition", "GridAddition", false),
                        new GridColumnRepresentative("Article.Addition2", "GridAddition2", false),
                        new GridColumnRepresentative("Article.Addition3", "GridAddition3", false),
                        new GridColumnRepresentative("Article.MinimumQuantity", "GridMinimumQuantity", false),
                        new GridColumnRepresentative("Article.DefaultDaily", "GridDefaultDaily", true, false, 1),
                        new GridColumnRepresentative("Article.IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                        new GridColumnRepresentative("Article.Tax", "GridTax", false),
                       
                        // These are price field for supply.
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

                        // These are further informations.
                        new GridColumnRepresentative("Article.Info", "GridInfo"),
                        new GridColumnRepresentative("Article.Info2", "GridInfo2"),
                        new GridColumnRepresentative("Article.Info3", "GridInfo3")
                   };
        }

        /// <summary>
        /// Returns the column list for inventory articles as a new list on each call, built from
        /// plain member names with no dotted prefix.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryArticleColumns(string shortDateFormat, string numberFormat)
        {
            // Builds ten entries. The four money-like values PurchasePrice, TargetResidual,
            // Residual and Depreciation use the format overload with numberFormat and true.
            // PurchaseDate uses the two-string form, so no date format is handed to that entry
            // here, unlike the stock lists below, which pass shortDateFormat for PurchasingDate.
            // TargetQuantity pairs with GridCount, the same code that CountColumn and Quantity use
            // in other lists.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("TargetQuantity", "GridCount"),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                new GridColumnRepresentative("PurchasePrice", "GridPurchasePrice", numberFormat, true, 1),
                new GridColumnRepresentative("PurchaseDate", "GridPurchaseDate"),
                new GridColumnRepresentative("TargetResidual", "GridTargetResidual", numberFormat, true, 1),
                new GridColumnRepresentative("Residual", "GridResidual", numberFormat, true, 1),
                new GridColumnRepresentative("Account", "GridAccount"),
                new GridColumnRepresentative("Depreciation", "GridDepreciation", numberFormat, true, 1)
            };
        }

        /// <summary>
        /// Returns the two-column layout for the inventory article summary as a new list on each
        /// call.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryArticleSummaryColumns(string shortDateFormat, string numberFormat)
        {
            // Quantity comes before CommonName, so the count column is first. It reuses the
            // GridCount and GridName codes from the inventory article list, which means both lists
            // resolve to the same translations.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Quantity", "GridCount"),
                        new GridColumnRepresentative("CommonName", "GridName")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for supplies.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for supplies.</returns>
        private static List<GridColumnRepresentative> GetSupplyColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds sixteen entries for supplier offers. Position comes first and passes false.
            // The seven price-like values use numberFormat, and all of them pass true except
            // Discount, which passes false. The trailing comma after the last entry is allowed in
            // a C# collection initializer and adds no element.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Position", "GridPositionIndex", false),
                       new GridColumnRepresentative("Supplier", "GridSupplier"),
                       new GridColumnRepresentative("ExternalArticleNumber", "GridExternalArticleNumber"),
                       new GridColumnRepresentative("ExternalName", "GridExternalArticleName"),
                       new GridColumnRepresentative("Currency", "GridCurrency"),
                       new GridColumnRepresentative("PricePresentation", "GridPricePresentation"),
                       new GridColumnRepresentative("Tax", "GridTax", false),
                       new GridColumnRepresentative("ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("Discount", "GridDiscount", numberFormat, false, 1),
                       new GridColumnRepresentative("Shipping", "GridShippingCost", numberFormat, true, 1),
                       new GridColumnRepresentative("Skonto", "GridSkonto", numberFormat, true, 1),
                       new GridColumnRepresentative("CalculatedPrice", "GridCalculatedPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("CalculatedPriceNormalized", "GridCalculatedPriceNormalized", numberFormat, true, 1),
                       new GridColumnRepresentative("DeliveryTime", "GridDeliveryTime", false),
                       new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                   };
        }

        /// <summary>
        /// Returns a fresh list each call. The list is built independently of GetSupplyColumns, so
        /// a change made in one method is not carried over to the other.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortSupplyColumns(
                string shortDateFormat, string numberFormat)
        {
            // Holds the same sixteen entries, in the same order and with the same arguments, as
            // GetSupplyColumns. Any column change meant for both layouts has to be made in both
            // initializers.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Position", "GridPositionIndex", false),
                       new GridColumnRepresentative("Supplier", "GridSupplier"),
                       new GridColumnRepresentative("ExternalArticleNumber", "GridExternalArticleNumber"),
                       new GridColumnRepresentative("ExternalName", "GridExternalArticleName"),
                       new GridColumnRepresentative("Currency", "GridCurrency"),
                       new GridColumnRepresentative("PricePresentation", "GridPricePresentation"),
                       new GridColumnRepresentative("Tax", "GridTax", false),
                       new GridColumnRepresentative("ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("Discount", "GridDiscount", numberFormat, false, 1),
                       new GridColumnRepresentative("Shipping", "GridShippingCost", numberFormat, true, 1),
                       new GridColumnRepresentative("Skonto", "GridSkonto", numberFormat, true, 1),
                       new GridColumnRepresentative("CalculatedPrice", "GridCalculatedPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("CalculatedPriceNormalized", "GridCalculatedPriceNormalized", numberFormat, true, 1),
                       new GridColumnRepresentative("DeliveryTime", "GridDeliveryTime", false),
                       new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity", false),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for supply checkout.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for supply checkout.</returns>
        private static List<GridColumnRepresentative> GetSupplyCheckoutColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds 57 entries. There are fourteen supply entries: the GetSupplyColumns set
            // without Position and CalculatedPriceNormalized. These are followed by 43 article
            // entries: the 42 from GetArticleSummaryCheckoutSellingColumns plus BookedAmount after
            // CountColumn. Compared with those lists, several flags differ. Supplier, Currency and
            // PricePresentation pass false. ShownPurchasingListPrice, Shipping and Skonto pass
            // false instead of true. DeliveryTime and MinimumQuantity use the two-string form.
            // Article.Height through Article.Weight pass true instead of false. Tax and
            // Article.Tax share GridTax, and MinimumQuantity and Article.MinimumQuantity share
            // GridMinimumQuantity, so each of those codes is looked up twice during augmentation.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Supplier", "GridSupplier", false),
                       new GridColumnRepresentative("ExternalArticleNumber", "GridExternalArticleNumber"),
                       new GridColumnRepresentative("ExternalName", "GridExternalArticleName"),
                       new GridColumnRepresentative("Currency", "GridCurrency", false),
                       new GridColumnRepresentative("PricePresentation", "GridPricePresentation", false),
                       new GridColumnRepresentative("Tax", "GridTax", false),
                       new GridColumnRepresentative("ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, false, 1),
                       new GridColumnRepresentative("Discount", "GridDiscount", numberFormat, false, 1),
                       new GridColumnRepresentative("Shipping", "GridShippingCost", numberFormat, false, 1),
                       new GridColumnRepresentative("Skonto", "GridSkonto", numberFormat, false, 1),
                       new GridColumnRepresentative("CalculatedPrice", "GridCalculatedPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("DeliveryTime", "GridDeliveryTime"),
                       new GridColumnRepresentative("MinimumQuantity", "GridMinimumQuantity"),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                        // We have all the article columns, too.
                        new GridColumnRepresentative("Article.ArticleType", "GridType", false),
                        new GridColumnRepresentative("Article.ArticleVariation", "GridVariation", false),
                        new GridColumnRepresentative("Article.ArticleGroup", "GridArticleGroup", false),
                        new GridColumnRepresentative("Article.Name", "GridName"),
                        new GridColumnRepresentative("CountColumn", "GridCount"),
                        new GridColumnRepresentative("BookedAmount", "GridBooked"),
                        new GridColumnRepresentative("ReservedAmount", "GridReserved"),
                        new GridColumnRepresentative("Barcode", "GridBarcode"),
                        
                        // There are the measure fields.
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
                  
                         // These are all supply fields.
                        new GridColumnRepresentative("Article.Addition", "GridAddition", false),
                        new GridColumnRepresentative("Article.Addition2", "GridAddition2", false),
                        new GridColumnRepresentative("Article.Addition3", "GridAddition3", false),
                        new GridColumnRepresentative("Article.MinimumQuantity", "GridMinimumQuantity", false),
                        new GridColumnRepresentative("Article.DefaultDaily", "GridDefaultDaily", true, false, 1),
                        new GridColumnRepresentative("Article.IsGrossPrice", "GridIsGrossPrice", true, false, 1),
                        new GridColumnRepresentative("Article.Tax", "GridTax", false),
                       
                        // These are price field for supply.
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

                        // These are further informations.
                        new GridColumnRepresentative("Article.Info", "GridInfo"),
                        new GridColumnRepresentative("Article.Info2", "GridInfo2"),
                        new GridColumnRepresentative("Article.Info3", "GridInfo3")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for stock rental
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for stock rental</returns>
        private static List<GridColumnRepresentative> GetStockRentalColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds eight entries for rental stock. This is one of the five stock lists that pass
            // shortDateFormat to PurchasingDate through the format overload, while PurchasingPrice
            // and Mileage get numberFormat. Person pairs with GridSupplier here, whereas the crew
            // list pairs the same Person path with GridCrew.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                       new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                       new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", shortDateFormat, true, 1),
                       new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency"),
                       new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax"),
                       new GridColumnRepresentative("Person", "GridSupplier"),
                       new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, true, 1)
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for stock crew.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for stock crew.</returns>
        private static List<GridColumnRepresentative> GetStockCrewColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds seven entries for crew stock. PersonNumber and Person pair with
            // GridCrewNumber and GridCrew instead of the supplier code. The purchasing group
            // matches the other stock lists: PurchasingPrice with numberFormat and PurchasingDate
            // with shortDateFormat, both passing true, then currency and tax as two-string
            // entries.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                       new GridColumnRepresentative("PersonNumber", "GridCrewNumber"),
                       new GridColumnRepresentative("Person", "GridCrew"),
                       new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", shortDateFormat, true, 1),
                       new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency"),
                       new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for stock transports.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for stock transports.</returns>
        private static List<GridColumnRepresentative> GetStockTransportColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds seven entries for transport stock, with LicenceNumber and Transport in place
            // of the serial and person columns that the rental list uses. The four purchasing
            // entries are built with the same arguments as in the rental, crew, selling and
            // facility lists.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                       new GridColumnRepresentative("LicenceNumber", "GridLicenceNumber"),
                       new GridColumnRepresentative("Transport", "GridTransport"),
                       new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", shortDateFormat, true, 1),
                       new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency"),
                       new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for stock articles.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for stock articles.</returns>
        private static List<GridColumnRepresentative> GetStockSellingColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds six entries for selling stock. Unlike the rental, crew, transport and
            // facility lists, there is no ArticleNumber column and SerialNumber comes first. The
            // supplier column reads the Supplier path with GridSupplier, while rental and facility
            // read Person under that same code.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                        new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, true, 1),
                        new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", shortDateFormat, true, 1),
                        new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency"),
                        new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax"),
                        new GridColumnRepresentative("Supplier", "GridSupplier")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for stock facilites.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for stock facilities.</returns>
        private static List<GridColumnRepresentative> GetStockFacilityColumns(
            string shortDateFormat, string numberFormat)
        {
            // Produces the same eight entries, in the same order and with the same arguments, as
            // GetStockRentalColumns, but as its own list. Editing one of the two methods leaves
            // the other unchanged.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                       new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                       new GridColumnRepresentative("PurchasingPrice", "GridPurchasingPrice", numberFormat, true, 1),
                       new GridColumnRepresentative("PurchasingDate", "GridPurchasingDate", shortDateFormat, true, 1),
                       new GridColumnRepresentative("PurchasingCurrency", "GridPurchasingCurrency"),
                       new GridColumnRepresentative("PurchasingTax", "GridPurchasingTax"),
                       new GridColumnRepresentative("Person", "GridSupplier"),
                       new GridColumnRepresentative("Mileage", "GridMileage", numberFormat, true, 1)
                   };
        }

        /// <summary>
        /// Returns the inventory list layout as a new two-entry list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetInventoryColumns(string shortDateFormat, string numberFormat)
        {
            // Name comes before Date. Both entries use the two-string form, so neither format
            // parameter reaches this list.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("Date", "GridDate")
                   };
        }

        /// <summary>
        /// Returns the article group layout, a single name column, as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetArticleGroupColumns(string shortDateFormat, string numberFormat)
        {
            // This is one of the single-entry Name and GridName lists, alongside the warehouse,
            // transport type and transport license layouts.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName")
                   };
        }

        /// <summary>
        /// Returns the columns for an article's storage places as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseStoragePlaceArticleColumns(string shortDateFormat, string numberFormat)
        {
            // The storage place comes before its amount. The sidebar stock list repeats these two
            // entries with an article number column in front.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace"),
                        new GridColumnRepresentative("Amount", "GridAmount")
                   };
        }

        /// <summary>
        /// Returns the sidebar stock layout as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetSidebarStockColumns(string shortDateFormat, string numberFormat)
        {
            // Reads the article number through the dotted Article.ArticleNumber path, while the
            // other two paths are plain. The last two entries match
            // GetWarehouseStoragePlaceArticleColumns.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Article.ArticleNumber", "GridArticleNumber"),
                        new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace"),
                        new GridColumnRepresentative("Amount", "GridAmount")
                   };
        }

        /// <summary>
        /// Returns the warehouse layout, a single name column, as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseColumns(string shortDateFormat, string numberFormat)
        {
            // Uses the same path and code as GetArticleGroupColumns, so both grids show the same
            // translated header text.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName")
                   };
        }

        /// <summary>
        /// Returns the storage place layout as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseStoragePlaceColumns(string shortDateFormat, string numberFormat)
        {
            // The owning warehouse's name is read through the dotted Warehouse.Name path and
            // listed before the storage place itself.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Warehouse.Name", "GridWarehouse"),
                        new GridColumnRepresentative("StoragePlace", "GridStoragePlace")
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for serials.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for serials.</returns>
        private static List<GridColumnRepresentative> GetSerialColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds seven entries for serials. The last five use the two-flag overload with true
            // as the second flag. The first flag is true only for the yes/no values IsBilled and
            // IsDelivered. IsBilled pairs with GridIsSold, the code that IsSold uses in
            // GetPositionSerialColumns.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                        new GridColumnRepresentative("CommentColumn", "GridComment"),
                        new GridColumnRepresentative("ReservedQuantity", "GridReservedQuantity", false, true, 1),
                        new GridColumnRepresentative("OfferedQuantity", "GridOfferedQuantity", false, true, 1),
                        new GridColumnRepresentative("IsBilled", "GridIsSold", true, true, 1),
                        new GridColumnRepresentative("IsDelivered", "GridIsDelivered", true, true, 1),
                        new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", false, true, 1)
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for serials.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for serials.</returns>
        private static List<GridColumnRepresentative> GetSerialChooseColumns(
            string shortDateFormat, string numberFormat)
        {
            // Mirrors GetSerialColumns entry for entry, with the same codes and flags, but each
            // path is prefixed with Content. so it is read from a wrapped item. When a serial
            // column changes, both lists need the same edit to stay aligned.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Content.SerialNumber", "GridSerialNumber"),
                        new GridColumnRepresentative("Content.CommentColumn", "GridComment"),
                        new GridColumnRepresentative("Content.ReservedQuantity", "GridReservedQuantity", false, true, 1),
                        new GridColumnRepresentative("Content.OfferedQuantity", "GridOfferedQuantity", false, true, 1),
                        new GridColumnRepresentative("Content.IsBilled", "GridIsSold", true, true, 1),
                        new GridColumnRepresentative("Content.IsDelivered", "GridIsDelivered", true, true, 1),
                        new GridColumnRepresentative("Content.WarehouseStoragePlace", "GridWarehouseStoragePlace", false, true, 1)
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for serials.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for serials.</returns>
        private static List<GridColumnRepresentative> GetPositionSerialColumns(
            string shortDateFormat, string numberFormat)
        {
            // Builds four entries for the serials of a position. IsReserved and IsSold use the
            // two-flag overload with true, false, 1, which is the reverse second flag compared
            // with the serial flag columns in GetSerialColumns.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("SerialNumber", "GridSerialNumber"),
                        new GridColumnRepresentative("CommentColumn", "GridComment"),
                        new GridColumnRepresentative("IsReserved", "GridIsReserved", true, false, 1),
                        new GridColumnRepresentative("IsSold", "GridIsSold", true, false, 1)
                   };
        }

        /// <summary>
        /// Returns a list of grid column representatives for add on articles.
        /// </summary>
        /// <param name="shortDateFormat">The short date format.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>A list of grid column representatives for add ons.</returns>
        private static List<GridColumnRepresentative> GetAddOnColumns(string shortDateFormat, string numberFormat)
        {
            // Created is paired with the code Created rather than a Grid-prefixed code, so its
            // translation lookup uses that exact string.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("Created", "Created")
                   };
        }

        /// <summary>
        /// Returns the transport type layout, a single name column, as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportTypeColumns(string shortDateFormat, string numberFormat)
        {
            // Same single entry as the article group, warehouse and transport license layouts.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName")
                   };
        }

        /// <summary>
        /// Returns the transport license layout, a single name column, as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportLicenseColumns(string shortDateFormat, string numberFormat)
        {
            // Same single entry as GetTransportTypeColumns, built as a separate list.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName")
                   };
        }

        /// <summary>
        /// Returns the short transport layout as a new list on each call. It holds the columns of
        /// GetTransportColumns with one addition.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortTransportColumns(string shortDateFormat, string numberFormat)
        {
            // Builds seventeen entries. These are the sixteen of GetTransportColumns in the same
            // order, with StaticPrice inserted as the fourth entry under GridRentalPrice. Every
            // weight, dimension and price value uses numberFormat with true. DriverRequired uses
            // the two-flag overload with true, true, 1.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("LicenceNumber", "GridLicenceNumber"),
                        new GridColumnRepresentative("MaxLoadingWeight", "GridLoadingWeight", numberFormat, true, 1),
                        new GridColumnRepresentative("StaticPrice", "GridRentalPrice", numberFormat, true, 1),
                        new GridColumnRepresentative("RequiredDriverLicence", "GridRequiredDriverLicence"),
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
                        new GridColumnRepresentative("DriverRequired", "GridDriverRequired", true, true, 1)
                   };
        }

        /// <summary>
        /// Returns the full transport layout as a new list on each call.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportColumns(string shortDateFormat, string numberFormat)
        {
            // Builds sixteen entries: name and licence first, then weights, dimensions and loading
            // capacities, each formatted with numberFormat and passing true, and DriverRequired
            // last as a two-flag entry. Any change here that should also show in the short layout
            // must be repeated in GetShortTransportColumns.
            return new List<GridColumnRepresentative>
                   {
                        new GridColumnRepresentative("Name", "GridName"),
                        new GridColumnRepresentative("LicenceNumber", "GridLicenceNumber"),
                        new GridColumnRepresentative("MaxLoadingWeight", "GridLoadingWeight", numberFormat, true, 1),
                        new GridColumnRepresentative("RequiredDriverLicence", "GridRequiredDriverLicence"),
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
                        new GridColumnRepresentative("DriverRequired", "GridDriverRequired", true, true, 1)
                   };
        }

        /// <summary>
        /// Takes the given configuration, reads all column representatives and for every column representative the corresponding translation is looked up.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public static void AugmentColumnRepresenativesWithTranslation(Configuration configuration, List<GridColumnRepresentative> columnRepresentatives)
        {
            // Only the list passed in is read; the configuration supplies just the translation
            // collection. Each entry's Translation is overwritten, so calling this again after the
            // translation collection changes refreshes every entry. An empty list leaves
            // everything unchanged, and a null list makes foreach throw a NullReferenceException.
            foreach (GridColumnRepresentative columnRepresentative in columnRepresentatives)
            {
                // The lookup is keyed by the entry's TranslationCode, so entries that share a
                // code, such as the two GridTax entries in the supply checkout list, each receive
                // their own result from a separate call. The list is changed in place and nothing
                // is returned.
                columnRepresentative.Translation = configuration.TranslationCollection.GetTranslation(columnRepresentative.TranslationCode);
            }
        }

        #endregion

        #endregion
    }
}
