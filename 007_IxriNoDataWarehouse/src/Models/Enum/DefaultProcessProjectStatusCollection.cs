/*
 * Registers ProcessProjectStatus with the storable controller through a delegate that maps a
 * stored number to a collection object. It then adds nine statuses, from Undefined and Requested
 * through Invoiced, Finished and Declined, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessProjectStatusCollection : StaticTranslatableEnumCollection<ProcessProjectStatus>
    {
        /// <summary>
        /// Each call of Setup repeats the RegisterGetMethod call and all nine RegisterObject calls;
        /// how those repeats are handled is decided by those methods.
        /// </summary>
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessProjectStatus), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessProjectStatus>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Undefined);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Requested);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.InPlanning);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Confirmed);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Preparing);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.InProcess);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Invoiced);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Finished);
            StaticTranslatableEnumCollection<ProcessProjectStatus>.RegisterObject(ProcessProjectStatus.Declined);
        }
    }
}
