/*
 * Exposes a single Image for export: GetProperty answers only the key "Image" and returns null for
 * any other key, while the export name and list property are always empty.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class GraphExportable : IExportable
    {
        public Image Image { get; set; }

        public string ExportName => string.Empty;

        public object GetProperty(string key)
        {
            if (key == nameof(Image))
            {
                return Image;
            }
            return null;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
    }
}
