namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="CycleProcessType"/>.
    /// </summary>
    public class DefaultCycleProcessTypeCollection : StaticTranslatableEnumCollection<CycleProcessType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Stored cycle process types are cast to int and resolved against the two values
            // registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(CycleProcessType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(CycleProcessType.CycleProcess);
            // The collection has no Undefined entry, so a stored value matches only if it is one
            // of these two.
            RegisterObject(CycleProcessType.StandingProcess);
        }
    }
}
