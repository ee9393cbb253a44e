namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Translated list of paid states, built from code; stored numbers map back through the lookup
    /// registered below.
    /// </summary>
    public class DefaultPaidTypeCollection : StaticTranslatableEnumCollection<PaidType>
    {
        // Method for initializing collection of PaidTypes directly from code without using the database
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PaidType), delegate (object numericValue)
            {
                // The cast expects a boxed int; other numeric boxes throw rather than convert.
                return GetObject((int)numericValue);
            });

            RegisterObject(PaidType.Undefined);
            RegisterObject(PaidType.NonPaid);
            RegisterObject(PaidType.Paid);
        }
    }
}
