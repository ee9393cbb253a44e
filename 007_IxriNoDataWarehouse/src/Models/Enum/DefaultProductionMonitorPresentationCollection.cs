/*
 * Registers ProductionMonitorPresentation for numeric lookup through the storable controller, then
 * adds three presentations, Grouped, Detailed and DetailedOpen, to the translatable enum
 * collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProductionMonitorPresentationCollection : StaticTranslatableEnumCollection<ProductionMonitorPresentation>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProductionMonitorPresentation), delegate (object numericValue)
            {
                // A null argument throws NullReferenceException at the unboxing cast, and a boxed
                // long throws InvalidCastException, before GetObject runs.
                return StaticTranslatableEnumCollection<ProductionMonitorPresentation>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProductionMonitorPresentation>.RegisterObject(ProductionMonitorPresentation.Grouped);
            StaticTranslatableEnumCollection<ProductionMonitorPresentation>.RegisterObject(ProductionMonitorPresentation.Detailed);
            StaticTranslatableEnumCollection<ProductionMonitorPresentation>.RegisterObject(ProductionMonitorPresentation.DetailedOpen);
        }
    }
}
