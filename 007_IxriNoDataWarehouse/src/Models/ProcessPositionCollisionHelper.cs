/*
 * Exportable pairing of one position with a list of processes, which starts empty. Property
 * lookups are resolved by GetPropertyByPath on this object, and the export name is a fixed string.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessPositionCollisionHelper : IExportable
    {
        public ProcessPositionCollisionHelper()
        {
            Processes = new List<Process>();
        }
        public Position Position { get; set; }
        public List<Process> Processes { get; set; }
        public string ExportName
        {
            get
            {
                return "ProcessPositionCollisionHelper";
            }
        }
        public object GetProperty(string key)
        {
            return this.GetPropertyByPath(key);
        }
        /// <summary>
        /// Always returns an empty string, whatever the key or list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
