/*
 * Fills the PersonType collection from code. Setup registers a lookup delegate with the current
 * storable controller, then registers five person types through the inherited RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPersonTypeCollection : StaticTranslatableEnumCollection<PersonType>
    {
        // Method for initializing collection of PersonTypes directly from code without using the database
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PersonType), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // User is the first call and Undefined the second. The calls run in exactly this
            // written order.
            RegisterObject(PersonType.User);
            RegisterObject(PersonType.Undefined);
            RegisterObject(PersonType.Customer);
            RegisterObject(PersonType.Supplier);
            RegisterObject(PersonType.Crew);
        }
    }
}
