namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ExportStatus"/>.
    /// </summary>
    public class DefaultExportStatusCollection : StaticTranslatableEnumCollection<ExportStatus>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Export states are resolved from storage by casting the stored number to int and
            // looking it up among those registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ExportStatus), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ExportStatus.Pending);
            // Only these five states resolve, and there is no Undefined entry. Send is registered
            // under that exact member name.
            RegisterObject(ExportStatus.Sending);
            RegisterObject(ExportStatus.Send);
            RegisterObject(ExportStatus.Canceled);
            RegisterObject(ExportStatus.Error);
        }
    }
}
