/*
 * Registers a PriceGroup lookup delegate with the current storable controller, then adds the five
 * price groups to the inherited static collection.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPriceGroupCollection : StaticTranslatableEnumCollection<PriceGroup>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PriceGroup), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // PriceGroup1 through PriceGroup5 are registered in ascending order of their names,
            // with one call each.
            RegisterObject(PriceGroup.PriceGroup1);
            RegisterObject(PriceGroup.PriceGroup2);
            RegisterObject(PriceGroup.PriceGroup3);
            RegisterObject(PriceGroup.PriceGroup4);
            RegisterObject(PriceGroup.PriceGroup5);
        }
    }
}
