/*
 * Makes ProcessType readable from stored numbers through the storable controller, then registers
 * ten process kinds, from RentalProcess through InventoryProcess, with the translatable enum
 * collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessTypeCollection : StaticTranslatableEnumCollection<ProcessType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessType), delegate (object numericValue)
            {
                // Because the cast unboxes to int, a null argument throws NullReferenceException
                // and a boxed long throws InvalidCastException, while a boxed int reaches
                // GetObject.
                return StaticTranslatableEnumCollection<ProcessType>.GetObject((int)numericValue);
            });


            // No Undefined member is registered for ProcessType; the list starts with
            // RentalProcess.
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.RentalProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.SellingProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.CharterProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.PurchaseProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.LetterProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.ServiceProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.InstallationProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.AbsenceProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.ManufacturingProcess);
            StaticTranslatableEnumCollection<ProcessType>.RegisterObject(ProcessType.InventoryProcess);
        }
    }
}
