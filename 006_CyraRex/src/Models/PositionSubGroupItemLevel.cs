/*
 * Holds one level of position sub-group items together with the item currently selected in it.
 */
using IxriNo.DataWarehouse.Models;
using System.Collections.Generic;

namespace CyraRex.Models
{
    public class PositionSubGroupItemLevel
    {
        public List<PositionSubGroupItem> Items { get; set; }
        public PositionSubGroupItem SelectedItem { get; set; }
    }
}
