/*
 * Gives the storable controller a PositionSubtotalType lookup delegate, then registers the three
 * subtotal types in the inherited collection.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPositionSubtotalTypeCollection : StaticTranslatableEnumCollection<PositionSubtotalType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PositionSubtotalType), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // The calls run in the order Full, FirstDay, Residual.
            RegisterObject(PositionSubtotalType.Full);
            RegisterObject(PositionSubtotalType.FirstDay);
            RegisterObject(PositionSubtotalType.Residual);
        }
    }
}
