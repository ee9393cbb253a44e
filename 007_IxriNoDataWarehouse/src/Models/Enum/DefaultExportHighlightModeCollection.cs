namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ExportHighlightMode"/>.
    /// </summary>
    public class DefaultExportHighlightModeCollection : StaticTranslatableEnumCollection<ExportHighlightMode>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Highlight modes are read back from storage through an int cast and a lookup among
            // the two values below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ExportHighlightMode), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ExportHighlightMode.Row);
            // Only these two modes exist, and neither one stands for an unset value.
            RegisterObject(ExportHighlightMode.FirstColumn);
        }
    }
}
