namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ExpectedInvoiceDate"/>.
    /// </summary>
    public class DefaultExpectedInvoiceDateCollection : StaticTranslatableEnumCollection<ExpectedInvoiceDate>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Expected invoice dates are resolved by casting the stored number to int and looking
            // it up in this collection.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ExpectedInvoiceDate), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ExpectedInvoiceDate.Undefined);
            // Undefined is registered alongside the two working-day options, so an unset stored
            // value can still be resolved.
            RegisterObject(ExpectedInvoiceDate.FirstWorkingDay);
            RegisterObject(ExpectedInvoiceDate.LastWorkingDay);
        }
    }
}
