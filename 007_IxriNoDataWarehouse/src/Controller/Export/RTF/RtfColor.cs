/*
 * Pairs a System.Drawing color with its position in a document's color table; Clone makes a new
 * entry with the same index and color.
 */
using System;
using System.Drawing;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfColor
    {
        public int Index { get; set; }

        public Color Color { get; set; }

        public RtfColor(int index, System.Drawing.Color color)
        {
            Index = index;
            Color = color;
        }
        public RtfColor Clone()
        {
            return new RtfColor(Index, Color);
        }
    }
}
