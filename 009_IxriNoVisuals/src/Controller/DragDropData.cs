using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// What is dragged between the elements registered at the DragDropController: the dragged
    /// items, whether they are moved or copied, and where they are dropped.
    /// </summary>
    public class DragDropData
    {
        /// <summary>
        /// The dragged items (the data behind the selected rows or tree items).
        /// </summary>
        public List<object> Data { get; set; }

        /// <summary>
        /// Move, or Copy while Ctrl is held; after the drag it is what the drop target did.
        /// </summary>
        public DragDropEffects CurrentAction { get; set; }

        /// <summary>
        /// The drop target the items are over or were dropped on.
        /// </summary>
        public FrameworkElement Target { get; set; }

        /// <summary>
        /// The index of the target's row under the mouse, or -1 outside any row.
        /// </summary>
        public int TargetRowIndex { get; set; } = -1;
    }
}
