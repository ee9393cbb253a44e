using System;

namespace IxriNo.Core.Synchronization.Interfaces
{
    /// <summary>
    /// Interface decalring a base that must be included by all items that can be synchronized
    /// To avoid duplicate code, properties that are syncable should extends this interface.
    /// </summary>
    public interface ISyncable
    {
        /// <summary>
        /// Marks the last change of the item
        /// </summary>
        DateTime Changed { get; set; }
    }
}
