/*
 * Registers a GenericStorableController lookup delegate for GenericNumberType, then adds its four
 * values to this collection. The delegate unboxes the stored number to int before calling
 * GetObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultGenericNumberTypeCollection : StaticTranslatableEnumCollection<GenericNumberType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(
                typeof(GenericNumberType), delegate(object numericValue)
                {
                    return GetObject((int) numericValue);
                });

            RegisterObject(GenericNumberType.Default);
            RegisterObject(GenericNumberType.ArticleBarcode);
            RegisterObject(GenericNumberType.Person);
            RegisterObject(GenericNumberType.StoragePlaceBarcode);
        }
    }
}
