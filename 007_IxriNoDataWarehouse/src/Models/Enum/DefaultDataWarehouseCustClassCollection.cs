namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DataWarehouseCustClass"/>.
    /// </summary>
    public class DefaultDataWarehouseCustClassCollection : StaticTranslatableEnumCollection<DataWarehouseCustClass>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Customer classes stored as numbers are cast to int and mapped back through this
            // collection.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DataWarehouseCustClass), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DataWarehouseCustClass.NormalCustomer);
            // This collection has no Undefined entry, so only these five classes can be resolved
            // from a stored value.
            RegisterObject(DataWarehouseCustClass.Reseller);
            RegisterObject(DataWarehouseCustClass.Hospital);
            RegisterObject(DataWarehouseCustClass.Pharmacy);
            RegisterObject(DataWarehouseCustClass.Intercompany);
        }
    }
}
