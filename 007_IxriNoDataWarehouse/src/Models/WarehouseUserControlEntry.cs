using System.Collections.Generic;
using System.Windows;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// One row of the warehouse overview: a process group, transport, shipment, package or
    /// position as Content, with the styles of its three grouping expanders and the rows below it.
    /// </summary>
    public class WarehouseUserControlEntry
    {
        public object Content { get; set; }

        public bool IsSelected { get; set; }

        public bool IsExpanded { get; set; }

        public Style StyleExpander1 { get; set; }
        public Style StyleExpander2 { get; set; }
        public Style StyleExpander3 { get; set; }

        public IEnumerable<object> Children { get; set; } = new List<object>();
    }
}
