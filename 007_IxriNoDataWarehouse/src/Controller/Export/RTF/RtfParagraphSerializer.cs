/*
 * Writes one paragraph as an RTF group: a font selector, the paragraph's attributes as keywords, a
 * separating space, its children, and a closing \par. Nested paragraphs recurse through new
 * serializers that share the same writer, so the output follows the element tree depth first.
 */
using System;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfParagraphSerializer : IRtfElementSerializer<RtfParagraph>
    {
        public RtfParagraph Element { get; set; }

        public RtfWriter Writer { get; set; }

        public void Serialize()
        {
            Writer.WriteStartGroup();

            // write defaults

            if (Element.OwnerDocument != null && !String.IsNullOrEmpty(Element.FontName))
            {
                RtfFont rtfFont = Element.OwnerDocument.FontTable.GetFont(Element.FontName);
                if (rtfFont != null)
                    Writer.WriteKeyword("f" + rtfFont.Index.ToString(), false);
            }

            // Valued attributes are written as keyword plus number, with fs doubled from points to
            // RTF half-points, so FontSize 11 becomes \fs22; flags are written bare.
            foreach (RtfAttribute attribute in Element.Attributes)
            {
                if (attribute.HasValue && attribute.Name != "fs")
                    Writer.WriteKeyword(attribute.Name + attribute.Value.ToString(), false);
                else        
                    if (attribute.HasValue && attribute.Name == "fs")
                        Writer.WriteKeyword(attribute.Name + (attribute.Value*2).ToString(), false);
                    else
                        Writer.WriteKeyword(attribute.Name, false);
            }

            Writer.WriteRaw(" "); // to ensure that delimiter is written out after the last keyword.

            foreach (var element in Element.Elements)
            { 
                // The first matching branch wins. Images go out as a raw rendered string, and
                // paragraphs are tested before groups because RtfParagraph derives from RtfGroup.
                if (element is RtfImage)
                {
                    Writer.WriteRaw((element as RtfImage).Render());
                }
                else
                if (element is RtfParagraph)
                {
                    RtfParagraphSerializer serializer = new RtfParagraphSerializer
                    {
                        Element = element as RtfParagraph,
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

            Writer.WriteKeyword("par", false);
            Writer.WriteEndGroup();
        }
    }
}
