/*
 * Writes the font table as a {\fonttbl ...} group with one subgroup per font, in list order, such
 * as {\f0\fcharset0 Arial;}. The name is written as is after a space, which ends the \fcharset
 * keyword.
 */
using System;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfFontTableSerializer : IRtfElementSerializer<RtfFontTable>
    {
        public RtfFontTable Element { get; set; }

        public RtfWriter Writer { get; set; }

        public void Serialize()
        {
            Writer.WriteStartGroup();
            Writer.WriteKeyword("fonttbl", false);

            foreach (RtfFont font in Element)
            {
                Writer.WriteStartGroup();
                Writer.WriteKeyword("f" + font.Index.ToString(), false);
                Writer.WriteKeyword("fcharset" + font.Charset.ToString(), false);
                Writer.WriteRaw(" ");
                Writer.WriteRaw(font.Name);
                Writer.WriteRaw(";");
                Writer.WriteEndGroup();
            }

            Writer.WriteEndGroup();
        }
    }
}
