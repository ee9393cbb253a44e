/*
 * Exposes a string-keyed dictionary as an IExportable: GetProperty returns the entry for a key,
 * throwing KeyNotFoundException if it is absent, and the unique-list lookup always yields an empty
 * string.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Export
{
    public class ExportableList<T> : IExportable
    {
        public Dictionary<string, T> SourceList;


		public string ExportName { get { return "List"; }}

        public object GetProperty(string key)
        {
            return SourceList[key];
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
