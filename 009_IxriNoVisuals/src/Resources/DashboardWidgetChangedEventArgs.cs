using System;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A widget placed, moved, resized or removed on the dashboard grid: where it was (Old*) and
    /// the cell and span it asks for (New*).
    /// </summary>
    public class DashboardWidgetChangedEventArgs : EventArgs
    {
        public DashboardWidget Widget { get; set; }
        public int OldRow { get; set; }
        public int OldColumn { get; set; }
        public int NewRow { get; set; }
        public int NewColumn { get; set; }
        public int NewRowSpan { get; set; }
        public int NewColumnSpan { get; set; }
    }
}
