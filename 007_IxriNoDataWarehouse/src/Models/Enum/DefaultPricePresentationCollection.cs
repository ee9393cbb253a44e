namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Translated choice between net and gross price display.
    /// </summary>
    public class DefaultPricePresentationCollection : StaticTranslatableEnumCollection<PricePresentation>
    {
        // Method for initializing collection of PricePresentations directly from code without using the database
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PricePresentation), delegate (object numericValue)
            {
                // Requires a boxed int; other boxed types throw.
                return GetObject((int)numericValue);
            });

            RegisterObject(PricePresentation.Net);
            RegisterObject(PricePresentation.Gross);
        }
    }
}
