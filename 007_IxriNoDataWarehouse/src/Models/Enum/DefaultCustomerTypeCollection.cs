namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="CustomerType"/>.
    /// </summary>
    public class DefaultCustomerTypeCollection : StaticTranslatableEnumCollection<CustomerType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Stored customer types are resolved by casting the stored value to int and looking it
            // up among the objects registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CustomerType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(CustomerType.Undefined);
            // Only Undefined and these three values are registered. Any other stored number has no
            // registered object to map to.
            RegisterObject(CustomerType.One);
            RegisterObject(CustomerType.Two);
            RegisterObject(CustomerType.Three);
        }
    }
}
