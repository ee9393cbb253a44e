/*
 * Defines transport shipment states as shared instances. For the names it shares with
 * TransportPackageStatus, the numbers match up to Shipped at 6. The values 1 and 3 are unused, and
 * Frozen takes 7, which is Unpacked in TransportPackageStatus, pushing Unpacked here to 8.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TransportShipmentStatus : TranslatableEnum
    {
        /// <summary>
        /// Except for ReadyForPacking, every key here carries the TransportPackageStatus prefix,
        /// including Frozen, which has no member in TransportPackageStatus.
        /// </summary>
        public static TransportShipmentStatus Undefined = new TransportShipmentStatus { NumericValue = -1, TranslationKey = "TransportPackageStatusUndefined"};
        public static TransportShipmentStatus None = new TransportShipmentStatus { NumericValue = 0, TranslationKey = "TransportPackageStatusNone"};
        public static TransportShipmentStatus ReadyForPacking = new TransportShipmentStatus { NumericValue = 2, TranslationKey = "TransportShipmentStatusReadyForPacking" };
        public static TransportShipmentStatus Packed = new TransportShipmentStatus { NumericValue = 4, TranslationKey = "TransportPackageStatusPacked"};
        public static TransportShipmentStatus Shipping = new TransportShipmentStatus { NumericValue = 5, TranslationKey = "TransportPackageStatusShipping"};
        public static TransportShipmentStatus Shipped = new TransportShipmentStatus { NumericValue = 6, TranslationKey = "TransportPackageStatusShipped"};
        public static TransportShipmentStatus Frozen = new TransportShipmentStatus { NumericValue = 7, TranslationKey = "TransportPackageStatusFrozen"};
        /// <summary>
        /// Converting a package status to a shipment status by number would turn Unpacked (7) into
        /// Frozen, so map by member instead.
        /// </summary>
        public static TransportShipmentStatus Unpacked = new TransportShipmentStatus { NumericValue = 8, TranslationKey = "TransportPackageStatusUnpacked"};
    }
}
