namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="DeviceAssignmentStatus"/>.
    /// </summary>
    public class DefaultDeviceAssignmentStatusCollection : StaticTranslatableEnumCollection<DeviceAssignmentStatus>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Assignment statuses are read back by casting the stored number to int and looking it
            // up here.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(DeviceAssignmentStatus), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(DeviceAssignmentStatus.Undefined);
            // Undefined, None and Zero are registered as three separate members, so a stored value
            // resolves only to whichever of them it matches.
            RegisterObject(DeviceAssignmentStatus.None);
            RegisterObject(DeviceAssignmentStatus.Zero);
            RegisterObject(DeviceAssignmentStatus.Partial);
            RegisterObject(DeviceAssignmentStatus.Full);
            RegisterObject(DeviceAssignmentStatus.Changed);
        }
    }
}
