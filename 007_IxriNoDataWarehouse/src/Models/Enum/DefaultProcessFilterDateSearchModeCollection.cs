/*
 * Makes ProcessFilterDateSearchMode readable from stored numbers and fills its translatable enum
 * collection. Setup registers the numeric lookup with the storable controller first, then
 * registers eleven search modes, including None and All.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessFilterDateSearchModeCollection : StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>
    {
        public static void Setup()
        {
            // If DataCollection.CurrentInstance is null, the NullReferenceException is thrown
            // here, before any search mode is registered.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessFilterDateSearchMode), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.GetObject((int)numericValue);
            });

            // These calls go through StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>
            // rather than through the derived class. Static members of a generic type belong to
            // its closed type, so this reaches the same statics as any other code that names that
            // closed type.
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.None);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.CreatedDate);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.WorkingDays);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.PlannedInstallationDate);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.All);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.DeliveryDate);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.ReceiptDate);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.WorkingDaysPicking);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.WorkingDaysUncharged);
            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.WorkingDaysPaid);

            StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.RegisterObject(ProcessFilterDateSearchMode.WorkingDaysShipping);
        }
    }
}
