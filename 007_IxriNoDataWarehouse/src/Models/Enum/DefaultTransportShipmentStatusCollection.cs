
/*
 * Registers the eight TransportShipmentStatus members with the generic base collection and gives
 * the storable controller a delegate that maps a stored number back to one of them through
 * GetObject. Setup reads DataCollection.CurrentInstance, which must be set before it is called.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTransportShipmentStatusCollection: StaticTranslatableEnumCollection<TransportShipmentStatus>
    {
        public static void Setup()
        {
            // The controller invokes this later rather than during Setup, with the value cast to
            // int first.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TransportShipmentStatus),
                (numericValue) => GetObject((int)numericValue));
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Undefined);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.None);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.ReadyForPacking);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Packed);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Shipping);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Shipped);
            // Frozen is registered between Shipped and Unpacked; it has no counterpart among the
            // TransportPackageStatus registrations.
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Frozen);
            StaticTranslatableEnumCollection<TransportShipmentStatus>.RegisterObject(TransportShipmentStatus.Unpacked);
        }
    }
}
