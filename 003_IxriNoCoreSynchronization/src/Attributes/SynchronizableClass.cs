using System;

namespace IxriNo.Core.Synchronization.Attributes
{
    /// <summary>
    /// Attribute to specify sync relevant settings on class level.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SynchronizableClass : Attribute
    {
        /// <summary>
        /// Property that save the information about the point in time when the last change of the item was made
        /// </summary>
        public string ChangedDateProperty { get; set; } = "Changed";
    }
}
