namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DeviceCheckProtocolImportType"/>.
    /// </summary>
    public class DefaultDeviceCheckProtocolImportTypeCollection : StaticTranslatableEnumCollection<DeviceCheckProtocolImportType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Import types are resolved from storage through an int cast and a lookup among the
            // values below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DeviceCheckProtocolImportType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DeviceCheckProtocolImportType.None);
            // None is the first entry, and this collection has no Undefined member. Each further
            // import source needs its own registration.
            RegisterObject(DeviceCheckProtocolImportType.SafetyRemoteAccess);
            RegisterObject(DeviceCheckProtocolImportType.IzytroniqSqLite);
        }
    }
}
