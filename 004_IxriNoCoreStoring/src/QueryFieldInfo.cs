/*
 * An element of GetFieldInfos' result: the column name to select, the property it came from, and
 * the class that declares that property.
 */
using IxriNo.Core.Storing.Models;
using System;
using System.Diagnostics;

namespace IxriNo.Core.Storing
{
    [DebuggerDisplay("{FromType}.{FieldName}")]
    public class QueryFieldInfo
    {
        public Type FromType { get; set; }

        public PropertyWithAttribute SourcePWA { get; set; }

        public string FieldName { get; set; }
    }
}
