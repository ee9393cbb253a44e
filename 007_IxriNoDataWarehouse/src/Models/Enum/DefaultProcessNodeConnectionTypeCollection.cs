/*
 * Lets ProcessNodeConnectionType values be rebuilt from stored numbers, then registers ten
 * connection kinds, Undefined through ConnectedByUser, with the translatable enum collection. The
 * lookup delegate is installed before the members are registered.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessNodeConnectionTypeCollection : StaticTranslatableEnumCollection<ProcessNodeConnectionType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessNodeConnectionType), delegate (object numericValue)
            {
                // Unboxing to int needs a boxed int: a null argument throws
                // NullReferenceException, and another boxed numeric type such as short throws
                // InvalidCastException.
                return StaticTranslatableEnumCollection<ProcessNodeConnectionType>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.Undefined);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.Revision);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.Order);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.FollowUp);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.WarrantyServiceForSupplier);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.Invoice);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.ProcurementList);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.DispatchList);
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.PlanningStatus);
            // Each member needs its own RegisterObject call, so a member added to the enum but not
            // listed here is not registered by Setup.
            StaticTranslatableEnumCollection<ProcessNodeConnectionType>.RegisterObject(ProcessNodeConnectionType.ConnectedByUser);
        }
    }
}
