/*
 * Hands the current storable controller a lookup delegate for PrintOverrideType, then registers
 * its three members through the inherited RegisterObject.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultPrintOverrideTypeCollection : StaticTranslatableEnumCollection<PrintOverrideType>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PrintOverrideType), delegate (object numericValue)
            {
                return GetObject((int)numericValue);
            });

            // The calls run in the order Default, Additional, Exclusive.
            RegisterObject(PrintOverrideType.Default);
            RegisterObject(PrintOverrideType.Additional);
            RegisterObject(PrintOverrideType.Exclusive);
        }
    }
}
