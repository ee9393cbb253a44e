/*
 * Registers a PersonVariation lookup delegate with the current storable controller, then adds five
 * variations to the inherited static collection.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPersonVariationCollection : StaticTranslatableEnumCollection<PersonVariation>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PersonVariation), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // The list runs from Person to CompanyAddress. Any PersonVariation member left out of
            // it gets no entry from Setup.
            RegisterObject(PersonVariation.Person);
            RegisterObject(PersonVariation.Company);
            RegisterObject(PersonVariation.Address);
            RegisterObject(PersonVariation.Contact);
            RegisterObject(PersonVariation.CompanyAddress);
        }
    }
}
