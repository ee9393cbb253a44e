/*
 * Fills the PositionFilter collection from code. Setup hands the current data collection's
 * storable controller a delegate that unboxes an int and looks it up with the inherited GetObject.
 * It then registers each listed filter through the inherited RegisterObject, with no state kept in
 * this class.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPositionFilterCollection : StaticTranslatableEnumCollection<PositionFilter>
    {
        public static void Setup()
        {
            // If DataCollection.CurrentInstance or its controller is null, this line throws
            // NullReferenceException and no filter gets registered.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PositionFilter), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // HideChildren opens the list. The calls mix Hide and Show members in the written
            // order rather than grouping them.
            RegisterObject(PositionFilter.HideChildren);
            RegisterObject(PositionFilter.ShowCriticalPosition);
            RegisterObject(PositionFilter.ShowOnlyFullyOrdered);
            RegisterObject(PositionFilter.ShowOnlyNotFullyOrdered);
            RegisterObject(PositionFilter.ShowOldRevisions);
            RegisterObject(PositionFilter.HideCrewPositions);
            RegisterObject(PositionFilter.HideTransportPositions);
            RegisterObject(PositionFilter.HideMaterialPositions);
            RegisterObject(PositionFilter.HideHelperPositions);
            RegisterObject(PositionFilter.HideHiddenPrintout);
            RegisterObject(PositionFilter.HidePricesHiddenPrintout);
            RegisterObject(PositionFilter.HidePackingListHiddenPrintout);
            RegisterObject(PositionFilter.HideUnincluded);
            RegisterObject(PositionFilter.HideOptional);
            RegisterObject(PositionFilter.ShowOnlyDifferingPlannedRuntime);
            RegisterObject(PositionFilter.HideFullyDisposed);
            // StatusSourceWarehouseNotOk is the last of 17 RegisterObject calls. A new
            // PositionFilter member needs its own call added here to be registered.
            RegisterObject(PositionFilter.StatusSourceWarehouseNotOk);
        }
    }

}
