/*
 * Registers a PositionNodeConnectionType lookup delegate with the current storable controller,
 * then registers seven connection types through the inherited static RegisterObject. The class
 * itself stores nothing.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPositionNodeConnectionTypeCollection : StaticTranslatableEnumCollection<PositionNodeConnectionType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PositionNodeConnectionType), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // Seven calls run from Undefined to PlanningStatus. Undefined is registered first, and
            // none of the members here is skipped or registered twice.
            RegisterObject(PositionNodeConnectionType.Undefined);
            RegisterObject(PositionNodeConnectionType.Order);
            RegisterObject(PositionNodeConnectionType.FollowUp);
            RegisterObject(PositionNodeConnectionType.Revision);
            RegisterObject(PositionNodeConnectionType.ProcurementList);
            RegisterObject(PositionNodeConnectionType.DispatchList);
            RegisterObject(PositionNodeConnectionType.PlanningStatus);
        }
    }

}
