/*
 * Hands the current storable controller a lookup delegate for PositionDayFactorType, then
 * registers that type's three members in the inherited collection.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPositionDayFactorTypeCollection : StaticTranslatableEnumCollection<PositionDayFactorType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PositionDayFactorType), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });
            
            // Default is registered first, ahead of IgnoreDayFactor and OverrideDayFactor.
            RegisterObject(PositionDayFactorType.Default);
            RegisterObject(PositionDayFactorType.IgnoreDayFactor);
            RegisterObject(PositionDayFactorType.OverrideDayFactor);
        }
    }
}
