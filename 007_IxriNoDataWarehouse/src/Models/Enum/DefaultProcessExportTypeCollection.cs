/*
 * Registers ProcessExportType with the storable controller as a type stored by number, then adds
 * its five members, from Undefined to JsonPositionBased, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessExportTypeCollection : StaticTranslatableEnumCollection<ProcessExportType>
    {
        public static void Setup()
        {
            // Creating this delegate does not run it; its body runs only when it is invoked with a
            // stored value.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessExportType), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessExportType>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessExportType>.RegisterObject(ProcessExportType.Undefined);
            StaticTranslatableEnumCollection<ProcessExportType>.RegisterObject(ProcessExportType.Json);
            StaticTranslatableEnumCollection<ProcessExportType>.RegisterObject(ProcessExportType.Google);
            StaticTranslatableEnumCollection<ProcessExportType>.RegisterObject(ProcessExportType.Exchange);
            StaticTranslatableEnumCollection<ProcessExportType>.RegisterObject(ProcessExportType.JsonPositionBased);
        }
    }
}
