/*
 * Connects the ProcessContainsArticleTypeStatus enum to the shared storable controller and to its
 * translatable enum collection. Setup hands the controller a delegate that maps a stored number to
 * a collection object, then registers four members.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessContainsArticleTypeStatusCollection : StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessContainsArticleTypeStatus), delegate (object numericValue)
            {
                // The (int) cast unboxes its argument, so a null argument throws
                // NullReferenceException and a boxed long throws InvalidCastException before
                // GetObject is reached.
                return StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>.GetObject((int)numericValue);
            });

            StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>.RegisterObject(ProcessContainsArticleTypeStatus.Undefined);
            StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>.RegisterObject(ProcessContainsArticleTypeStatus.ContainsMaterial);
            StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>.RegisterObject(ProcessContainsArticleTypeStatus.ContainerCrew);
            StaticTranslatableEnumCollection<ProcessContainsArticleTypeStatus>.RegisterObject(ProcessContainsArticleTypeStatus.ContainsTransport);
        }
    }
}
