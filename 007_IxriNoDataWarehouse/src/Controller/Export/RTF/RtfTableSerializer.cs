/*
 * Writes an RtfTable as an outer group with one group per row. Each row repeats the same preamble:
 * \trowd, fixed gap and padding keywords, \trhdr for title rows, the table's font and attributes,
 * and one cell definition per column ending in a \cellx boundary. The cells' contents come only
 * after all of the row's definitions, each through RtfTableCellSerializer, and \row closes the
 * row.
 */
using System;
using System.Drawing;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfTableSerializer : IRtfElementSerializer<RtfTable>
    {
        public RtfTable Element { get; set; }

        public RtfWriter Writer { get; set; }

        public void Serialize()
        {
            Writer.WriteStartGroup();

            for (int i = 0; i < Element.RowCount; i++)
            {
                Writer.WriteStartGroup();
                Writer.WriteKeyword("trowd", false);
                // The cell gap and paddings are in twips, followed by left-aligned rows; the same
                // values are written for every row.
                Writer.WriteRaw(@"\trgaph40\trpaddl40\trpaddt20\trpaddr40\trpaddb40\trql");

                // The first TitleRowCount rows are marked as header rows.
                if (i < Element.TitleRowCount)
                    Writer.WriteKeyword("trhdr", false);

                // write defaults
                if (Element.OwnerDocument != null && !String.IsNullOrEmpty(Element.FontName))
                {
                    RtfFont rtfFont = Element.OwnerDocument.FontTable.GetFont(Element.FontName);
                    if (rtfFont != null)
                        Writer.WriteKeyword("f" + rtfFont.Index.ToString(), false);
                }

                foreach (RtfAttribute attribute in Element.Attributes)
                {
                    if (attribute.HasValue && attribute.Name != "fs")
                    {
                        Writer.WriteKeyword(attribute.Name + attribute.Value.ToString(), false);
                    }
                    else if (attribute.HasValue && attribute.Name == "fs")
                    {
                        Writer.WriteKeyword(attribute.Name + (attribute.Value * 2).ToString(), false);
                    }
                    else
                    {
                        Writer.WriteKeyword(attribute.Name, false);
                    }
                }
                int x = 0;
                for (int j = 0; j < Element.ColCount; j++)
                {
                    RtfTableCell cell = Element.GetCell(i, j);

                    // VerticalAlignment has four values, so each cell gets exactly one of
                    // \clvertalt, \clvertalb, \clvertalc or \clvertalj.
                    if (cell.VerticalAlignment == System.Windows.VerticalAlignment.Top)
                    {
                        Writer.WriteKeyword("clvertalt", false);
                    }
                    if (cell.VerticalAlignment == System.Windows.VerticalAlignment.Bottom)
                    {
                        Writer.WriteKeyword("clvertalb", false);
                    }
                    if (cell.VerticalAlignment == System.Windows.VerticalAlignment.Center)
                    {
                        Writer.WriteKeyword("clvertalc", false);
                    }
                    if (cell.VerticalAlignment == System.Windows.VerticalAlignment.Stretch)
                    {
                        Writer.WriteKeyword("clvertalj", false);
                    }

                    // Widths are in points and are multiplied by 20 to give twips, so 0.75 gives
                    // \brdrw15. Each side with a positive width gets a single-line border; zero or
                    // negative widths write nothing.
                    if (cell.BorderTopWidth > 0)
                    {
                        Writer.WriteKeyword("clbrdrt", false);
                        Writer.WriteKeyword("brdrw" + (cell.BorderTopWidth * 20).ToString(), false);
                        Writer.WriteKeyword("brdrs", false);
                    }

                    if (cell.BorderBottomWidth > 0)
                    {
                        Writer.WriteKeyword("clbrdrb", false);
                        Writer.WriteKeyword("brdrw" + (cell.BorderBottomWidth * 20).ToString(), false);
                        Writer.WriteKeyword("brdrs", false);
                    }

                    if (cell.BorderLeftWidth > 0)
                    {
                        Writer.WriteKeyword("clbrdrl", false);
                        Writer.WriteKeyword("brdrw" + (cell.BorderLeftWidth * 20).ToString(), false);
                        Writer.WriteKeyword("brdrs", false);
                    }

                    if (cell.BorderRightWidth > 0)
                    {
                        Writer.WriteKeyword("clbrdrr", false);
                        Writer.WriteKeyword("brdrw" + (cell.BorderRightWidth * 20).ToString(), false);
                        Writer.WriteKeyword("brdrs", false);
                    }

                    // GetIndexForColor reuses an existing table entry for the color or appends a
                    // new one.
                    if (cell.BackColor != Color.Transparent)
                    {
                        int colorIndex=Element.OwnerDocument.ColorTable.GetIndexForColor(cell.BackColor);
                        Writer.WriteKeyword("clcbpat" + colorIndex.ToString(), false);
                    }

                    // \cellx takes the cell's right edge, so the widths are summed, truncated to
                    // int, and always read from row 0; every row therefore shares the same column
                    // edges. Row-0 widths 2000, 3000 and 1500 give \cellx2000, \cellx5000 and
                    // \cellx6500.
                    x += (int)Element.GetCell(0, j).Width;
                    Writer.WriteKeyword("cellx" + x.ToString(), false);
                }

                // The cell contents follow all of the row's definitions, in column order.
                for (int j = 0; j < Element.ColCount; j++)
                {
                    RtfTableCell cell = Element.GetCell(i, j);
                    RtfTableCellSerializer serializer = new RtfTableCellSerializer { Element = cell, Writer = Writer };
                    serializer.Serialize();
                }

                Writer.WriteKeyword("row", false);
                Writer.WriteEndGroup();
            }

            Writer.WriteEndGroup();
        }
    }
}
