namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DataWarehouseUm"/>.
    /// </summary>
    public class DefaultDataWarehouseUmCollection : StaticTranslatableEnumCollection<DataWarehouseUm>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Units are resolved from their stored number by casting it to int and looking it up
            // in this collection.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DataWarehouseUm), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DataWarehouseUm.MC);
            // Member names are kept exactly as declared, including their casing, and only these
            // three units are registered.
            RegisterObject(DataWarehouseUm.kg);
            RegisterObject(DataWarehouseUm.Nu);
        }
    }
}
