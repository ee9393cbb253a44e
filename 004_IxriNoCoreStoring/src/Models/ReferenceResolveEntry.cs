/*
 * Holds a property with its attribute and setter, the object it belongs to, and a Processed flag;
 * the generic subclass adds a Hashcode value typed as T.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Reflection;

namespace IxriNo.Core.Storing.Models
{
    public class ReferenceResolveEntry
    {
        public PropertyInfo Property { get; set; }

        public StorableProperty SpAttribute { get; set; }

        public Action<object, object> Setter { get; set; }

        public object Target { get; set; }

        public bool Processed { get; set; }
    }

    public class ReferenceResolveEntry<T> : ReferenceResolveEntry
    {
        public T Hashcode { get; set; }
    }
}
