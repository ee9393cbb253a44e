namespace IxriNo.Core.Storing.Interfaces {
    /// <summary>
    /// Implementing ITrackOldValues is a prerequisite for using the UpdateOnlyChangedProperties flag in a storablecontroller update. 
    /// This property enables the update of only changed values in a row and can therefore conflicts can occur if two processes are updating different values
    /// in a row at the same time. 
    /// 
    /// ITrackOldValues demands that every storable object implementing it stores its old values. This is needed for the storablecontroller also to detect
    /// changes in storable collections.
    /// 
    /// Storing oldvalues in objects means of course a increased memory usage as well as increased amount of time is spent on copying data of the original
    /// storables.
    /// </summary>
    public interface ITrackOldValues : ITrackDirtyFlags {
        /// <summary>
        /// Returns object, so a value type comes back boxed and must be cast by the caller.
        /// </summary>
        object GetOldValue(string propertyName);
        void SetOldValue(string propertyName, object obj);
    }
}
