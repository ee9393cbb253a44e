
/*
 * Registers the four TransportProcessType members, Undefined, None, Default and Site, and gives
 * the storable controller a GetObject-based delegate keyed by typeof(TransportProcessType).
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <see cref="TransportProcessType"/>
    public class DefaultTransportProcessTypeCollection: StaticTranslatableEnumCollection<TransportProcessType>
    {
        public static void Setup()
        {
            // The delegate runs only when the controller invokes it, and its argument is cast to
            // int before the GetObject lookup.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TransportProcessType),
                (numericValue) => GetObject((int)numericValue));
            
            StaticTranslatableEnumCollection<TransportProcessType>.RegisterObject(TransportProcessType.Undefined);
            StaticTranslatableEnumCollection<TransportProcessType>.RegisterObject(TransportProcessType.None);
            StaticTranslatableEnumCollection<TransportProcessType>.RegisterObject(TransportProcessType.Default);
            StaticTranslatableEnumCollection<TransportProcessType>.RegisterObject(TransportProcessType.Site);
            
        }
    }
}
