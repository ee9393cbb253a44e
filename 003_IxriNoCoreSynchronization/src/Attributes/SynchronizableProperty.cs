using IxriNo.Core.Synchronization.Models;
using System;

namespace IxriNo.Core.Synchronization.Attributes
{
    /// <summary>
    /// Attribute to specify sync-related settings of a property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class SynchronizableProperty : Attribute
    {
        /// <summary>
        /// The option to specify how differences of local and remote differences should be solved for the decorated property, for details see <see cref="SynchronizingPolicy"/>
        /// </summary>
        public SynchronizingPolicy SynchronizingPolicy { get; set; } = SynchronizingPolicy.Last;
    }
}
