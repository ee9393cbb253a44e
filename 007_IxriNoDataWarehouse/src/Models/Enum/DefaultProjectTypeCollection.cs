/*
 * Registers ProjectType for numeric lookup through the storable controller, then adds three
 * members, Default, Billing and Delivery, to the translatable enum collection. No Undefined member
 * is registered.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProjectTypeCollection : StaticTranslatableEnumCollection<ProjectType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProjectType), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProjectType>.GetObject((int)numericValue);
            });


            StaticTranslatableEnumCollection<ProjectType>.RegisterObject(ProjectType.Default);
            StaticTranslatableEnumCollection<ProjectType>.RegisterObject(ProjectType.Billing);
            StaticTranslatableEnumCollection<ProjectType>.RegisterObject(ProjectType.Delivery);
        }
    }
}
