namespace IxriNo.Core.Storing {
    /// <summary>
    /// Kind of storage event, carried in StorableEventArgs.EventType.
    /// </summary>
    public enum EventType {
        StorableCreated,
        StorableChanged,
        StorableDeleted
    }
}
