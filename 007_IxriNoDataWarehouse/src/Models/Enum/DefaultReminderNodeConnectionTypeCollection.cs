/*
 * Registers ReminderNodeConnectionType for numeric lookup through the storable controller, then
 * adds one member, Undefined, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultReminderNodeConnectionTypeCollection : StaticTranslatableEnumCollection<ReminderNodeConnectionType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ReminderNodeConnectionType), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ReminderNodeConnectionType>.GetObject((int)numericValue);
            });

            // Undefined is the only member that Setup registers for this type.
            StaticTranslatableEnumCollection<ReminderNodeConnectionType>.RegisterObject(ReminderNodeConnectionType.Undefined);
        }
    }
}
