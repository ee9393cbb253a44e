
/*
 * Registers the three ThreeStateBool members, Undefined, False and True, and gives the storable
 * controller a delegate that maps a stored number back to one of them.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultThreeStateBoolCollection: StaticTranslatableEnumCollection<ThreeStateBool>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ThreeStateBool),
                (numericValue) => GetObject((int)numericValue));
            
            // Undefined is registered as a member of its own, so the type carries a third value
            // besides False and True.
            StaticTranslatableEnumCollection<ThreeStateBool>.RegisterObject(ThreeStateBool.Undefined);
            StaticTranslatableEnumCollection<ThreeStateBool>.RegisterObject(ThreeStateBool.False);
            StaticTranslatableEnumCollection<ThreeStateBool>.RegisterObject(ThreeStateBool.True);
        }
    }
}
