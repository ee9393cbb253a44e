/*
 * Writes a whole RtfDocument as one RTF group: the \rtf1 header, the page size and margins, the
 * font table, the color table, and then each top-level child through the serializer matching its
 * type. Both tables are serialized from their contents at that moment, before any child is
 * written.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfDocumentSerializer : IRtfElementSerializer<RtfDocument>
    {
        public RtfDocument Element { get; set; }

        public RtfWriter Writer { get; set; }

        public void Serialize()
        {
            Writer.WriteStartGroup();
            Writer.WriteKeyword("rtf1", false);

            // The values come from the RtfDocument getters, so absent attributes produce the
            // default letter page and margins.
            Writer.WriteKeyword("paperw" + Element.PaperWidth.ToString(), false);
            Writer.WriteKeyword("paperh" + Element.PaperHeight.ToString(), false);
            Writer.WriteKeyword("margl" + Element.MarginLeft.ToString(), false);
            Writer.WriteKeyword("margr" + Element.MarginRight.ToString(), false);
            Writer.WriteKeyword("margt" + Element.MarginTop.ToString(), false);
            Writer.WriteKeyword("margb" + Element.MarginBottom.ToString(), false);

            new RtfFontTableSerializer { Writer = Writer, Element = Element.FontTable }.Serialize();
            new RtfColorTableSerializer { Writer = Writer, Element = Element.ColorTable }.Serialize();
            // Type tests run in order and the first match wins; RtfParagraph is tested before
            // RtfGroup because a paragraph is also a group. Children that match none of the types
            // write nothing.
            foreach (RtfElement element in Element.Elements)
            {
                if (element is RtfParagraph)
                {
                    RtfParagraphSerializer serializer = new RtfParagraphSerializer
                    {
                        Element = element as RtfParagraph,
                        Writer = Writer
                    };
                    serializer.Serialize();
                }
                else if (element is RtfTable)
                {
                    RtfTableSerializer serializer = new RtfTableSerializer
                    {
                        Element = element as RtfTable,
                        Writer = Writer
                    };
                    serializer.Serialize();
                }
                else if (element is RtfGroup)
                {
                    RtfGroupSerializer serializer = new RtfGroupSerializer
                    {
                        Element = element as RtfGroup,
                        Writer = Writer
                    };
                    serializer.Serialize();
                }
                else if (element is RtfText)
                {
                    RtfTextSerializer serializer = new RtfTextSerializer
                    {
                        Element = element as RtfText,
                        Writer = Writer
                    };
                    serializer.Serialize();
                }
            }

            Writer.WriteEndGroup();
        }
    }
}
