/*
 * Registers ProcessShippingStatus for numeric lookup through the storable controller, then adds
 * five states, None, AtLoadingLocation, Loading, Unloading and Waiting, to the translatable enum
 * collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessShippingStatusCollection : StaticTranslatableEnumCollection<ProcessShippingStatus>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessShippingStatus), delegate (object numericValue)
            {
                // The lookup unboxes its argument to int before calling GetObject, so null throws
                // NullReferenceException and a boxed long throws InvalidCastException.
                return StaticTranslatableEnumCollection<ProcessShippingStatus>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessShippingStatus>.RegisterObject(ProcessShippingStatus.None);
            StaticTranslatableEnumCollection<ProcessShippingStatus>.RegisterObject(ProcessShippingStatus.AtLoadingLocation);
            StaticTranslatableEnumCollection<ProcessShippingStatus>.RegisterObject(ProcessShippingStatus.Loading);
            StaticTranslatableEnumCollection<ProcessShippingStatus>.RegisterObject(ProcessShippingStatus.Unloading);
            StaticTranslatableEnumCollection<ProcessShippingStatus>.RegisterObject(ProcessShippingStatus.Waiting);
        }
    }
}
