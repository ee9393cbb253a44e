
/*
 * Registers the five TrackingProvider members with the generic base collection and lets the
 * storable controller resolve a stored number into one of them through GetObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTrackingProviderCollection: StaticTranslatableEnumCollection<TrackingProvider>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TrackingProvider),
                (numericValue) => GetObject((int)numericValue));
            // Undefined is registered before the four named providers, which follow in the order
            // DPD, TNT, Dachser, GEL.
            StaticTranslatableEnumCollection<TrackingProvider>.RegisterObject(TrackingProvider.Undefined);
            StaticTranslatableEnumCollection<TrackingProvider>.RegisterObject(TrackingProvider.DPD);
			StaticTranslatableEnumCollection<TrackingProvider>.RegisterObject(TrackingProvider.TNT);
			StaticTranslatableEnumCollection<TrackingProvider>.RegisterObject(TrackingProvider.Dachser);
			StaticTranslatableEnumCollection<TrackingProvider>.RegisterObject(TrackingProvider.GEL);
		}
    }
}
