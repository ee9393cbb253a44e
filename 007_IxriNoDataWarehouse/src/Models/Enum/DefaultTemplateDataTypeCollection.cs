
/*
 * Registers the four TemplateDataType members with the generic base collection and gives the
 * storable controller a delegate that resolves a stored number to one of them through GetObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTemplateDataTypeCollection: StaticTranslatableEnumCollection<TemplateDataType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TemplateDataType),
                (numericValue) => GetObject((int)numericValue));
            
            // Undefined goes in first, followed by Rtf, Csv and Xlsx in that order.
            StaticTranslatableEnumCollection<TemplateDataType>.RegisterObject(TemplateDataType.Undefined);
            StaticTranslatableEnumCollection<TemplateDataType>.RegisterObject(TemplateDataType.Rtf);
            StaticTranslatableEnumCollection<TemplateDataType>.RegisterObject(TemplateDataType.Csv);
            StaticTranslatableEnumCollection<TemplateDataType>.RegisterObject(TemplateDataType.Xlsx);
        }
    }
}
