/*
 * Registers ReminderStatus for numeric lookup through the storable controller, then adds four
 * states, Open, Done, Rejected and InProgress, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultReminderStatusCollection : StaticTranslatableEnumCollection<ReminderStatus>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ReminderStatus), delegate (object numericValue)
            {
                // The unboxing cast throws NullReferenceException for null and
                // InvalidCastException for a boxed long, before GetObject is called.
                return StaticTranslatableEnumCollection<ReminderStatus>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ReminderStatus>.RegisterObject(ReminderStatus.Open);
            StaticTranslatableEnumCollection<ReminderStatus>.RegisterObject(ReminderStatus.Done);
            StaticTranslatableEnumCollection<ReminderStatus>.RegisterObject(ReminderStatus.Rejected);
            StaticTranslatableEnumCollection<ReminderStatus>.RegisterObject(ReminderStatus.InProgress);
        }
    }
}
