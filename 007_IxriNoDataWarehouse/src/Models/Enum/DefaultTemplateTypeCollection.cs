
/*
 * Registers the three TemplateType members, Undefined, Single and Multi, and hooks a
 * GetObject-based lookup for TemplateType into the storable controller.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTemplateTypeCollection: StaticTranslatableEnumCollection<TemplateType>
    {
        public static void Setup()
        {
            // Executed only when the controller calls it, with the value cast to int first.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TemplateType),
                (numericValue) => GetObject((int)numericValue));
            StaticTranslatableEnumCollection<TemplateType>.RegisterObject(TemplateType.Undefined);
            StaticTranslatableEnumCollection<TemplateType>.RegisterObject(TemplateType.Single);
            StaticTranslatableEnumCollection<TemplateType>.RegisterObject(TemplateType.Multi);
            
        }
    }
}
