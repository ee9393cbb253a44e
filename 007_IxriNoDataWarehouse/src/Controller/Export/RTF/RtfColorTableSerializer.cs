/*
 * Writes the color table as a {\colortbl ...} group with one \redN\greenN\blueN; entry per color,
 * in list order. Index itself is not written, so references such as \clcbpat resolve by list
 * position, which matches Index when entries are added through GetIndexForColor.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfColorTableSerializer : IRtfElementSerializer<RtfColorTable>
    {
        public RtfColorTable Element { get; set; }

        public RtfWriter Writer { get; set; }

        public void Serialize()
        {
            Writer.WriteStartGroup();
            Writer.WriteKeyword("colortbl", false);
            foreach (RtfColor color in Element)
            {
                Writer.WriteKeyword("red" + color.Color.R.ToString(), false);
                Writer.WriteKeyword("green" + color.Color.G.ToString(), false);
                Writer.WriteKeyword("blue" + color.Color.B.ToString(), false);
                Writer.WriteText(";");
            }
            Writer.WriteEndGroup();
        }

    }
}
