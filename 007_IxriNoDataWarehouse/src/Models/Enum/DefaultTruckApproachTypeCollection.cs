
/*
 * Registers the five TruckApproachType members with the generic base collection and lets the
 * storable controller resolve a stored number into one of them through GetObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTruckApproachTypeCollection: StaticTranslatableEnumCollection<TruckApproachType>
    {
        public static void Setup()
        {
            // Stored for later use by the controller; the value is cast to int before GetObject is
            // called.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TruckApproachType),
                (numericValue) => GetObject((int)numericValue));
            
            StaticTranslatableEnumCollection<TruckApproachType>.RegisterObject(TruckApproachType.Undefined);
            StaticTranslatableEnumCollection<TruckApproachType>.RegisterObject(TruckApproachType.Possible);
            StaticTranslatableEnumCollection<TruckApproachType>.RegisterObject(TruckApproachType.NotPossible);
            StaticTranslatableEnumCollection<TruckApproachType>.RegisterObject(TruckApproachType.Required);
            // None is registered last and separately from Undefined, so the two remain distinct
            // members of the collection.
            StaticTranslatableEnumCollection<TruckApproachType>.RegisterObject(TruckApproachType.None);
        }
    }
}
