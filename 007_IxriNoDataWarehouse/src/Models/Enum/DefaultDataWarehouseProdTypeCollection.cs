namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DataWarehouseProdType"/>.
    /// </summary>
    public class DefaultDataWarehouseProdTypeCollection : StaticTranslatableEnumCollection<DataWarehouseProdType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Product types are read back from their stored number by casting it to int and
            // looking it up here.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DataWarehouseProdType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DataWarehouseProdType.Gas);
            // There is no Undefined entry. Others is the catch-all among the registered values,
            // not a fallback for numbers that are not registered.
            RegisterObject(DataWarehouseProdType.ResellingMaterials);
            RegisterObject(DataWarehouseProdType.SOLServices);
            RegisterObject(DataWarehouseProdType.Others);
        }
    }
}
