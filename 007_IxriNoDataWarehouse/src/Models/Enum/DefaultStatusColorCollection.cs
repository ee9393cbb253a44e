
/*
 * Registers the six StatusColor members with the generic base collection and gives the storable
 * controller a delegate that turns a stored number into a StatusColor through GetObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultStatusColorCollection: StaticTranslatableEnumCollection<StatusColor>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(StatusColor),
                (numericValue) => GetObject((int)numericValue));
            
            // Undefined is registered first, ahead of the five other members.
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Undefined);
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Red);
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Green);
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Yellow);
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Gray);
            StaticTranslatableEnumCollection<StatusColor>.RegisterObject(StatusColor.Shit);
        }
    }
}
