/*
 * Registers ReminderType for numeric lookup through the storable controller, then adds two
 * members, Reminder and Notification, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultReminderTypeCollection : StaticTranslatableEnumCollection<ReminderType>
    {
        public static void Setup()
        {
            // Creating this delegate does not run it; its body runs only when it is invoked.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ReminderType), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ReminderType>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ReminderType>.RegisterObject(ReminderType.Reminder);
            StaticTranslatableEnumCollection<ReminderType>.RegisterObject(ReminderType.Notification);
        }
    }
}
