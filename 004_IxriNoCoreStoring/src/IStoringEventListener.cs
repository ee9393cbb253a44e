/*
 * StorableEventArgs carries the object, event kind, loading options, current command, controller
 * and affected row count to the listener hooks. These are paired before/after hooks for storing
 * and updating, plus single hooks for deletion and loading. Because StorableEventArgs is a struct,
 * each hook receives a copy, so changes made to its fields don't reach the caller.
 */
using System.Data;

namespace IxriNo.Core.Storing {
    public struct StorableEventArgs {
        public object Storable;
        public EventType EventType;
        public Models.LoadingOptions LoadingOptions;
        public IDbCommand CurrentCommand;
        public bool ChangesDetected;
        public GenericStorableController CurrentController;
        public int AffectedRows;
    }
}

namespace IxriNo.Core.Storing.Interfaces {
    public interface IStoringEventListener {
        void OnBeforeObjectStored(StorableEventArgs args);
        void OnObjectStored(StorableEventArgs args);
        void OnBeforeObjectUpdated(StorableEventArgs args);
        void OnObjectUpdated(StorableEventArgs args);
        void OnObjectDeleted(StorableEventArgs args);
        void OnObjectLoaded(StorableEventArgs args);
    }
}
