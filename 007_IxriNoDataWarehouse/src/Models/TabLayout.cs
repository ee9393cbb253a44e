/*
 * Serializable data holder for one tab's layout: its id, the floating and maximized flags, the
 * floating window's bounds, and its order.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    [Serializable]
    public class TabLayout
    {
        public string Id { get; set; }
        public bool IsFloating { get; set; }
        public bool IsMaximized { get; set; }
        public double FloatHeight { get; set; }
        public double FloatLeft { get; set; }
        public double FloatTop { get; set; }
        public double FloatWidth { get; set; }
        public int Order { get; set; }
    }
}
