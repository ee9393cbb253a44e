/*
 * Wraps a Process so the export code can treat it as an IExportable. The export name comes from
 * the translation table, and every property lookup is passed on to the wrapped process.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A process exported as a work report (rapport). Every value is read from the process; keys
    /// may carry a leading "Process.".
    /// </summary>
    public class RapportExportable : IExportable
    {
        public RapportExportable(Process process)
        {
            Process = process;
        }

        public Process Process { get; set; }

        #region IExportable

        public string ExportName
        {
            get
            {
                string exportName = string.Empty;
                // Without a current data collection or its configuration, the name stays empty
                // instead of failing.
                if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Configuration != null)
                {
                    exportName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Rapport");
                }
                return exportName;
            }
        }

        public object GetProperty(string key)
        {
            // Replace strips every "Process." in the key, not only a leading one. For example,
            // "Process.Number" becomes "Number" before the process is asked.
            return Process.GetProperty(key.Replace("Process.", ""));
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // The key is handed on unchanged here.
            return Process.GetUniqueListStringProperty(key, exportables);
        }

        #endregion
    }
}
