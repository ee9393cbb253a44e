using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using System.Windows;

namespace CyraRex.Buttons
{
    /// <summary>
    /// The new-process drop-down of the person and reminder windows: the small drop-down, opening
    /// the editor beside its owner.
    /// </summary>
    public class DropDownButtonNewProcessFlat : DropDownButtonNewProcessSmall
    {
        public DropDownButtonNewProcessFlat()
        {
            ShowDialog = false;
        }

        public void Initialize(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            Initialize(owner, dataCollection);
        }
    }
}
