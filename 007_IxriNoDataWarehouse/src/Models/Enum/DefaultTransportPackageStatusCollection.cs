
/*
 * Registers the nine TransportPackageStatus members with
 * StaticTranslatableEnumCollection<TransportPackageStatus>. It also gives the storable controller
 * a delegate that turns a stored number back into one of them through GetObject.
 * DataCollection.CurrentInstance must be non-null before Setup runs.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTransportPackageStatusCollection: StaticTranslatableEnumCollection<TransportPackageStatus>
    {
        public static void Setup()
        {
            // The delegate runs later, when the controller asks for this type; a stored 5 is cast
            // to int 5 and passed to GetObject(5).
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TransportPackageStatus),
                (numericValue) => GetObject((int)numericValue));
            // Undefined and None are registered as two separate members, so neither stands in for
            // the other in the collection.
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Undefined);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.None);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Unclear);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.ReadyForPacking);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Packing);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Packed);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Shipping);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Shipped);
            StaticTranslatableEnumCollection<TransportPackageStatus>.RegisterObject(TransportPackageStatus.Unpacked);
        }
    }
}
