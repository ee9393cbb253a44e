/*
 * Pairs a property with its StorableProperty attribute and a compiled setter, which is null when
 * the property has no set accessor.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Diagnostics;
using System.Reflection;

namespace IxriNo.Core.Storing.Models
{
    [DebuggerDisplay("Property = {PropertyInfo.Name}")]
    public class PropertyWithAttribute
    {
        public PropertyInfo PropertyInfo;
        public Action<object, object> Setter;
        public StorableProperty SPAttribute;
    }
}
