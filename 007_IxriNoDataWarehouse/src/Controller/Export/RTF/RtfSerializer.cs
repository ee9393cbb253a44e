/*
 * Writes RTF model elements through a shared RtfWriter, and each serializer needs Element and
 * Writer set before Serialize is called. Cells and groups open an RTF group, write their control
 * words, and then recurse into their child elements. Each child gets a new serializer that writes
 * to the same writer, so the output follows the element order. Text elements are written through
 * WriteText.
 */
using System;
using System.Windows;
using System.Windows.Media;
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfTableCellSerializer : IRtfElementSerializer<RtfTableCell>
    {
        #region IRtfElementSerializer<RtfTableCell> Member

        public RtfTableCell Element
        {
            get;
            set;
        }

        public RtfWriter Writer
        {
            get;
            set;
        }

        /// <summary>
        /// Writes one table cell as a group in this order: paragraph reset with the in-table flag,
        /// alignment, font, attributes, content, and then the \cell control word.
        /// </summary>
        public void Serialize()
        {
            Writer.WriteStartGroup();

            // \pard resets paragraph formatting and \intbl marks the paragraph as inside a table.
            // The alignments Left, Right, Center and Stretch map to \ql, \qr, \qc and \qj.
            Writer.WriteKeyword("pard", false);
            Writer.WriteKeyword("intbl", false);

            if (Element.HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
                Writer.WriteKeyword("ql", false);
            if (Element.HorizontalAlignment == System.Windows.HorizontalAlignment.Right)
                Writer.WriteKeyword("qr", false);
            if (Element.HorizontalAlignment == System.Windows.HorizontalAlignment.Center)
                Writer.WriteKeyword("qc", false);
            if (Element.HorizontalAlignment == System.Windows.HorizontalAlignment.Stretch)
                Writer.WriteKeyword("qj", false);

            // A font control word such as \f2 is written only when the cell has an owner document
            // and a font name, and that name is found in the document's font table.
            if (Element.OwnerDocument != null && !string.IsNullOrEmpty(Element.FontName))
            {
                var font = Element.OwnerDocument.FontTable.GetFont(Element.FontName);
                if (font != null)
                {
                    Writer.WriteKeyword("f" + font.Index.ToString(), false);
                }
            }

            foreach (RtfAttribute attribute in Element.Attributes)
            {
                // An attribute with a value is written as its name followed by the value. The fs
                // value is doubled because RTF font sizes are in half-points, so 11 becomes \fs22.
                // An attribute without a value is written as the bare name.
                if (attribute.HasValue && attribute.Name != "fs")
                    Writer.WriteKeyword(attribute.Name + attribute.Value.ToString(), false);
                else
                    if (attribute.HasValue && attribute.Name == "fs")
                    Writer.WriteKeyword(attribute.Name + (attribute.Value * 2).ToString(), false);
                else
                    Writer.WriteKeyword(attribute.Name, false);
            }
            // The space ends the last control word, so the content that follows is not read as
            // part of it.
            Writer.WriteRaw(" ");

            // Images are written as their rendered RTF. A child of any type other than image,
            // paragraph, group or text writes nothing.
            foreach (RtfElement element in Element.Elements)
            {
                if (element is RtfImage)
                {
                    Writer.WriteRaw((element as RtfImage).Render());
                    continue;
                }

                if (element is RtfParagraph)
                {
                    (new RtfParagraphSerializer() { Element = element as RtfParagraph, Writer = Writer }).Serialize();
                    continue;
                }

                if (element is RtfGroup)
                {
                    (new RtfGroupSerializer() { Element = element as RtfGroup, Writer = Writer }).Serialize();
                    continue;
                }

                if (element is RtfText)
                {
                    (new RtfTextSerializer() { Element = element as RtfText, Writer = Writer }).Serialize();
                    continue;
                }
            }
            Writer.WriteKeyword("cell", false);

            Writer.WriteEndGroup();
        }

        #endregion
    }

    public class RtfGroupSerializer : IRtfElementSerializer<RtfGroup>
    {
        #region IRtfElementSerializer<RtfGroup> Member

        public RtfGroup Element
        {
            get;
            set;
        }

        public RtfWriter Writer
        {
            get;
            set;
        }

        public void Serialize()
        {
            Writer.WriteStartGroup();

            // Uses the same attribute rule as the cell serializer, including the doubled fs value.
            foreach (RtfAttribute attribute in Element.Attributes)
            {
                if (attribute.HasValue && attribute.Name != "fs")
                    Writer.WriteKeyword(attribute.Name + attribute.Value.ToString(), false);
                else
                    if (attribute.HasValue && attribute.Name == "fs")
                    Writer.WriteKeyword(attribute.Name + (attribute.Value * 2).ToString(), false);
                else
                    Writer.WriteKeyword(attribute.Name, false);
            }

            // Only paragraphs, groups and text are written here, so images and any other child
            // elements produce no output.
            foreach (RtfElement element in Element.Elements)
            {
                if (element is RtfParagraph)
                {
                    (new RtfParagraphSerializer() { Element = element as RtfParagraph, Writer = Writer }).Serialize();
                    continue;
                }

                if (element is RtfGroup)
                {
                    (new RtfGroupSerializer() { Element = element as RtfGroup, Writer = Writer }).Serialize();
                    continue;
                }

                if (element is RtfText)
                {
                    (new RtfTextSerializer() { Element = element as RtfText, Writer = Writer }).Serialize();
                    continue;
                }
            }
            Writer.WriteEndGroup();
        }

        #endregion
    }
    public class RtfTextSerializer : IRtfElementSerializer<RtfText>
    {
        #region IRtfElementSerializer<RtfText> Member

        public RtfText Element
        {
            get;
            set;
        }

        public RtfWriter Writer
        {
            get;
            set;
        }

        /// <summary>
        /// Writes the element's text through the writer without a group or control words of its
        /// own.
        /// </summary>
        public void Serialize()
        {
            Writer.WriteText(Element.Text);
        }

        #endregion
    }
}
