namespace IxriNo.Core.Storing {
    /// <summary>
    /// Kind of storage event, carried in StorableEventArgs.EventType.
    /// </summary>
    public enum EventType {
        StorableCreated,
        StorableChanged,
        StorableDeleted,
        // Names the callers use for the same three events.
        Created = StorableCreated,
        Added = StorableCreated,
        New = StorableCreated,
        Changed = StorableChanged,
        Updated = StorableChanged,
        Update = StorableChanged,
        Deleted = StorableDeleted,
        Delete = StorableDeleted
    }
}
