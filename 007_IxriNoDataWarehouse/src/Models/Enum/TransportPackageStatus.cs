/*
 * Defines transport package states as shared instances: Undefined at -1, None at 0, then Unclear
 * through Unpacked numbered 1 to 7 in declaration order.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TransportPackageStatus : TranslatableEnum
    {
        /// <summary>
        /// Undefined uses -1 so it stays apart from None at 0. The values run consecutively from -1
        /// to 7.
        /// </summary>
        public static TransportPackageStatus Undefined = new TransportPackageStatus { NumericValue = -1, TranslationKey = "TransportPackageStatusUndefined"};
        public static TransportPackageStatus None = new TransportPackageStatus { NumericValue = 0, TranslationKey = "TransportPackageStatusNone"};
        public static TransportPackageStatus Unclear = new TransportPackageStatus { NumericValue = 1, TranslationKey = "TransportPackageStatusUnclear"};
        public static TransportPackageStatus ReadyForPacking = new TransportPackageStatus { NumericValue = 2, TranslationKey = "TransportPackageStatusReadyForPacking"};
        public static TransportPackageStatus Packing = new TransportPackageStatus { NumericValue = 3, TranslationKey = "TransportPackageStatusPacking"};
        public static TransportPackageStatus Packed = new TransportPackageStatus { NumericValue = 4, TranslationKey = "TransportPackageStatusPacked"};
        /// <summary>
        /// TransportShipmentStatus reuses several of these translation keys, namely those of
        /// Undefined, None, Packed, Shipping, Shipped and Unpacked.
        /// </summary>
        public static TransportPackageStatus Shipping = new TransportPackageStatus { NumericValue = 5, TranslationKey = "TransportPackageStatusShipping"};
        public static TransportPackageStatus Shipped = new TransportPackageStatus { NumericValue = 6, TranslationKey = "TransportPackageStatusShipped"};
        public static TransportPackageStatus Unpacked = new TransportPackageStatus { NumericValue = 7, TranslationKey = "TransportPackageStatusUnpacked"};
    }
}
