namespace IxriNo.Core.Synchronization.Models
{
    /// <summary>
    /// Policy for <see cref="SynchronizableProperty"/>
    /// </summary>
    public enum SynchronizingPolicy
    {
        /// <summary>
        /// This option means that the last value of all changes is used
        /// </summary>
        Last = 0,
        /// <summary>
        /// This option means that the relative difference between the changes and the original is used
        /// </summary>
        Relative = 1
    }
}
