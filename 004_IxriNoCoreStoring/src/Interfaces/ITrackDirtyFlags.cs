/*
 * Contract for dirty flags kept per property name, with calls to set, query, list and clear all of
 * them.
 */
using System.Collections.Generic;

namespace IxriNo.Core.Storing.Interfaces {
    public interface ITrackDirtyFlags {
        bool IsDirty(string propertyName);

        void SetDirty(string propertyName, bool isDirty);
        void ClearDirtyFlags();
        bool HasDirtyFlags();

        IEnumerable<string> GetDirtyProperties();
    }
}
