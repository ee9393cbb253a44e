/*
 * One table in a class's inheritance chain as built by GetTableInfos, with name and identifiers
 * copied from its StorableClass; TableNumber counts from the root ancestor at 0.
 */
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.Core.Storing
{
    public class TableInfo
    {
        public string TableName { get; set; }

        public string Identifier { get; set; }

        public string BaseIdentifier { get; set; }

        public Type ForType { get; set; }

        public StorableClass StorableClass { get; set; }

        public int TableNumber { get; set; }
    }
}
