namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ExportPdfType"/>.
    /// </summary>
    public class DefaultExportPdfTypeCollection : StaticTranslatableEnumCollection<ExportPdfType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // PDF export types are resolved from their stored number by casting it to int and
            // looking it up here.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ExportPdfType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ExportPdfType.Standard);
            // Registering a new PDF layout here is what makes it readable from stored data.
            RegisterObject(ExportPdfType.PackingList);
            RegisterObject(ExportPdfType.Rapport);
        }
    }
}
