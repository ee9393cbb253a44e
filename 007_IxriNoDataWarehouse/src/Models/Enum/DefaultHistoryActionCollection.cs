/*
 * Registers only the GenericStorableController lookup delegate for HistoryAction. This Setup adds
 * no HistoryAction values through RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultHistoryActionCollection : StaticTranslatableEnumCollection<HistoryAction>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(
                typeof(HistoryAction), delegate(object numericValue)
                {
                    return GetObject((int) numericValue);
                });
        }
    }
}
