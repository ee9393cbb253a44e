/*
 * Holds string names used by the data warehouse windows. The nested class lists order line fields
 * as constants whose values spell their identifiers exactly, so code can refer to a field by
 * constant instead of repeating the string. Each value has to stay equal to the property name it
 * is compared with: changing a value, not just the identifier, makes it stop matching a property
 * that carries the old name.
 */
namespace IxriNo.Visuals.Model
{
    /// <summary>
    /// Names shared by the data warehouse windows.
    /// </summary>
    public static class DWObject
    {
        /// <summary>
        /// The fields of an order line that user groups can restrict: each value is the property
        /// name an ObjectProperty of OwnerType.Position carries, as RestrictionController matches it.
        /// </summary>
        public static class RestrictedInterfaceFields
        {
            /// <summary>
            /// Each value equals its identifier, so no two constants share a string, and
            /// restricting one field never restricts another through a shared name.
            /// </summary>
            public const string Account = "Account";
            public const string Amount = "Amount";
            public const string Article = "Article";
            public const string ArticleNumber = "ArticleNumber";
            public const string AvailableQuantity = "AvailableQuantity";
            public const string BillingType = "BillingType";
            /// <summary>
            /// The quantity fields (BookedQuantity, BrokenQuantity, ComingQuantity, and further
            /// down DisposedQuantity and OrderedQuantityForPosition) are separate names, each
            /// restricted on its own.
            /// </summary>
            public const string BookedQuantity = "BookedQuantity";
            public const string BrokenQuantity = "BrokenQuantity";
            public const string CalculationBase = "CalculationBase";
            public const string CentralizedOrderPosition = "CentralizedOrderPosition";
            public const string ComingQuantity = "ComingQuantity";
            public const string Comment = "Comment";
            /// <summary>
            /// Comment and Comment2 are distinct values, as are Info, Info2 and Info3 below, so
            /// each numbered field needs its own restriction.
            /// </summary>
            public const string Comment2 = "Comment2";
            public const string CostCenter = "CostCenter";
            public const string CounterCostCenter = "CounterCostCenter";
            public const string CountryOfOrigin = "CountryOfOrigin";
            public const string DailyFlatRate = "DailyFlatRate";
            /// <summary>
            /// DayFactor and DayFactorType are separate entries, and PurchasingPriceDayFactor
            /// further down is a third one that neither of them covers.
            /// </summary>
            public const string DayFactor = "DayFactor";
            public const string DayFactorType = "DayFactorType";
            public const string DeliveryDate = "DeliveryDate";
            public const string Discount = "Discount";
            public const string DisposedQuantity = "DisposedQuantity";
            public const string FreezeExchangeFactor = "FreezeExchangeFactor";
            public const string HideOnPacklist = "HideOnPacklist";
            public const string HidePrices = "HidePrices";
            public const string IgnoreForDelivery = "IgnoreForDelivery";
            public const string IgnoreForDispo = "IgnoreForDispo";
            public const string Info = "Info";
            public const string Info2 = "Info2";
            public const string Info3 = "Info3";
            public const string IsCharged = "IsCharged";
            public const string IsDirectDelivery = "IsDirectDelivery";
            public const string IsGeneralKickbackable = "IsGeneralKickbackable";
            public const string IsRoom = "IsRoom";
            public const string IsSecondHand = "IsSecondHand";
            /// <summary>
            /// Manufacturer and ManufacturerName are two names, as are Article, ArticleNumber and
            /// Name, so restricting one leaves the others untouched.
            /// </summary>
            public const string Manufacturer = "Manufacturer";
            public const string ManufacturerName = "ManufacturerName";
            public const string MarkedForInvoiceAmount = "MarkedForInvoiceAmount";
            public const string Name = "Name";
            public const string OptionalPosition = "OptionalPosition";
            public const string OrderedQuantityForPosition = "OrderedQuantityForPosition";
            public const string PacklistNetValue = "PacklistNetValue";
            public const string PerformancePeriod = "PerformancePeriod";
            public const string PlannedInstallationDate = "PlannedInstallationDate";
            public const string PlannedRuntime = "PlannedRuntime";
            public const string PriceGroup = "PriceGroup";
            public const string PricePresentation = "PricePresentation";
            public const string ProcessProjectWorkingDays = "ProcessProjectWorkingDays";
            public const string ProjectNumber = "ProjectNumber";
            public const string PurchaseQuantityEqualsSalesQuantity = "PurchaseQuantityEqualsSalesQuantity";
            /// <summary>
            /// The purchasing fields share a prefix, but each is its own constant with its own
            /// value and is restricted separately.
            /// </summary>
            public const string PurchasingAmount = "PurchasingAmount";
            public const string PurchasingPriceDayFactor = "PurchasingPriceDayFactor";
            public const string PurchasingPriceNormalized = "PurchasingPriceNormalized";
            public const string PurchasingPriceSyncToOrder = "PurchasingPriceSyncToOrder";
            public const string RentalScale = "RentalScale";
            public const string SecondaryUnit = "SecondaryUnit";
            public const string SinglePrice = "SinglePrice";
            /// <summary>
            /// SinglePrice and SinglePriceDiscounted, like Total and TotalNet or Tax and TaxValue,
            /// are different strings, so a restriction on one does not reach the other.
            /// </summary>
            public const string SinglePriceDiscounted = "SinglePriceDiscounted";
            public const string Skonto = "Skonto";
            public const string SubTotal = "SubTotal";
            public const string TargetMargin = "TargetMargin";
            public const string Taric = "Taric";
            public const string Tax = "Tax";
            public const string TaxValue = "TaxValue";
            public const string Total = "Total";
            public const string TotalNet = "TotalNet";
            public const string Unit = "Unit";
            public const string UseTransportInsurance = "UseTransportInsurance";
        }
    }
}
