/*
 * Holds the root of an RTF document together with its font and color tables, and exposes page size
 * and margins as keyword attributes on itself. Load walks tokens from an RtfReader and calls
 * itself once per group. It routes \fonttbl and \colortbl to ReadFontTable and ReadColorTable,
 * which rebuild those tables, skips {\* ...} destinations, and stores other plain keyword tokens
 * as attributes of this document. ReadInnerText collects the run of text that forms a font name.
 * When a group closes, the chain of last children is inspected and the deeper elements are marked
 * Locked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfDocument : RtfElement
    {
        /// <summary>
        /// Both tables are readonly and are cleared and refilled in place by the readers, so
        /// references held elsewhere stay valid.
        /// </summary>
        public readonly RtfColorTable ColorTable = new RtfColorTable();
        public readonly RtfFontTable FontTable = new RtfFontTable();

        /// <summary>
        /// The document is its own owner, so children attached through AppendChild inherit it as
        /// OwnerDocument.
        /// </summary>
        public RtfDocument()
        {
            OwnerDocument = this;
        }

        /// <summary>
        /// Page size and margins are in twips (1440 per inch). When an attribute is absent the
        /// getters fall back to 12240 × 15840, an 8.5 × 11 inch page, with 1.25 inch left and right
        /// margins and 1 inch top and bottom margins.
        /// </summary>
        public int PaperWidth
        {
            get { return GetAttributeValue("paperw", 12240); }
            set { SetAttribute("paperw", value); }
        }

        public int PaperHeight
        {
            get { return GetAttributeValue("paperh", 15840); }
            set { SetAttribute("paperh", value); }
        }

        public int MarginLeft
        {
            get { return GetAttributeValue("margl", 1800); }
            set { SetAttribute("margl", value); }
        }

        public int MarginTop
        {
            get { return GetAttributeValue("margt", 1440); }
            set { SetAttribute("margt", value); }
        }

        public int MarginRight
        {
            get { return GetAttributeValue("margr", 1800); }
            set { SetAttribute("margr", value); }
        }

        public int MarginBottom
        {
            get { return GetAttributeValue("margb", 1440); }
            set { SetAttribute("margb", value); }
        }

        /// <summary>
        /// Valueless flag attribute: its presence means true, and setting false removes it.
        /// </summary>
        public bool Landscape
        {
            get { return HasAttribute("landscape"); }
            set { if (value) SetAttribute("landscape"); else RemoveAttribute("landscape"); }
        }

        /// <summary>
        /// Follows the last child at every level, starting from the document, so the list runs from
        /// the root down to the most recently added, most deeply nested element; document →
        /// paragraph P → text T, each the last child, gives [document, P, T].
        /// </summary>
        private List<RtfElement> GetLastElements()
        {
            List<RtfElement> lastElements = new List<RtfElement>();
            RtfElement lastElement = this;
            while (lastElement != null)
            {
                lastElements.Add(lastElement);
                lastElement = lastElement.Elements.LastOrDefault();
            }
            return lastElements;
        }

        /// <summary>
        /// Reads tokens until the group this call belongs to closes. parentFormat is null only for
        /// the outermost call; nested calls get a clone one level deeper, so the root format has
        /// NestingLevel -1 and the format of its first nested group has 0.
        /// </summary>
        public void Load(RtfReader reader, RtfElement parentFormat = null)
        {
            RtfElement format;
            if (parentFormat == null)
            {
                format = new RtfElement();
            }
            else
            {
                format = parentFormat.Clone();
                format.NestingLevel = parentFormat.NestingLevel + 1;
            }

            // The reader's group depth at entry; if the depth later falls below it, more groups
            // closed than this call opened.
            int successLevel = reader.Level;
            while (reader.ReadToken() != null)
            {
                // On a closing brace, the last-child chain is scanned for the first element whose
                // NestingLevel is set (>= 0) and deeper than the reader's current level, and that
                // element and everything below it are locked; chain levels [-1, 0, 2, 3] with
                // reader.Level 1 lock the elements at 2 and 3.
                if (reader.TokenType == RtfTokenType.GroupEnd)
                {
                    List<RtfElement> lastElements = GetLastElements();
                    for (int i = 0; i < lastElements.Count; i++)
                    {
                        var lastElement = lastElements[i];
                        if (lastElement.NestingLevel >= 0 && (lastElement.NestingLevel > reader.Level))
                        {
                            for (int j = i; j < lastElements.Count; j++)
                                lastElements[j].Locked = true;
                            break;
                        }
                    }
                    break;// Group end encountered
                }
                if (reader.Level < successLevel)
                    break;// Too many group ends encountered, break out and hope the caller can fix it
                // A group start is handed to a recursive Load, which returns at that group's end,
                // so this loop then continues with the tokens after the group.
                if (reader.TokenType == RtfTokenType.GroupStart)
                {
                    Load(reader, format);// Read next group
                    if (reader.Level < successLevel)
                        break;// Broken nesting, break out
                }
                else if (reader.TokenType == RtfTokenType.Control ||
                     reader.TokenType == RtfTokenType.Keyword ||
                     reader.TokenType == RtfTokenType.CommentKeyword)
                {
                    // Control, keyword and {\* destination tokens all reach this switch, but only
                    // plain Keyword tokens end up stored as attributes.
                    switch (reader.Keyword)
                    {
                        // Both table readers consume tokens up to and including the table group's
                        // closing brace themselves.
                        case "fonttbl":
                            ReadFontTable(reader);
                            break;
                        case "colortbl":
                            ReadColorTable(reader);
                            break;
                        default:
                            // A {\* ...} destination that opens a group is skipped whole; the same
                            // token type met later in a group falls through and is ignored because
                            // it is not a plain Keyword.
                            if (reader.TokenType == RtfTokenType.CommentKeyword && reader.FirstTokenInGroup)
                            {
                                reader.ReadToRelevandEndBracket();
                                break;
                            }

                            // A keyword with a numeric parameter, such as \paperw12240, becomes a
                            // valued attribute, and a bare one such as \landscape becomes a flag.
                            // A repeated keyword updates the existing attribute instead of adding
                            // a second one.
                            if (reader.TokenType == RtfTokenType.Keyword && reader.HasParameter)
                                SetAttribute(reader.Keyword, reader.Parameter);
                            else if (reader.TokenType == RtfTokenType.Keyword)
                                SetAttribute(reader.Keyword);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects text starting with firstToken, peeking before each read so that the brace
        /// closing the enclosing group is left unread for the caller. brackets counts groups opened
        /// since the start; with recursive false, tokens inside them are read but not passed to the
        /// container. When Accept returns false, breakMeetControlWord decides whether collection
        /// stops or goes on.
        /// </summary>
        private string ReadInnerText(RtfReader reader, RtfToken firstToken, bool recursive, bool breakMeetControlWord)
        {
            int brackets = 0;

            RtfTextContainer text = new RtfTextContainer();

            text.Accept(firstToken);
            while (true)
            {
                var type = reader.PeekTokenType();
                if (type == RtfTokenType.Eof)
                    break;

                else if (type == RtfTokenType.GroupStart)
                    brackets++;
                else if (type == RtfTokenType.GroupEnd)
                {
                    brackets--;
                    // A negative count means this brace closes the group that was open when
                    // reading began, and it is left unread; in {\f0 Arial;} the peeked } takes
                    // brackets to -1 and collection stops.
                    if (brackets < 0)
                        break;
                }

                reader.ReadToken();
                if (!recursive && brackets > 0)
                    continue;

                if (!text.Accept(reader.CurrentToken))
                {
                    if (breakMeetControlWord)
                        break;
                }
            }

            return text.Text;
        }

        /// <summary>
        /// Replaces the font table with the entries of a {\fonttbl ...} group. Each inner group is
        /// one font: \fN gives its index, \fcharsetN its charset, and the text run its name.
        /// {\f1\fcharset0 Arial;} adds font 1 named Arial with charset 0.
        /// </summary>
        private void ReadFontTable(RtfReader reader)
        {
            FontTable.Clear();

            while (reader.ReadToken() != null)
            {
                if (reader.TokenType == RtfTokenType.GroupEnd)
                    break;

                // Inner group
                if (reader.TokenType == RtfTokenType.GroupStart)
                {
                    int index = -1;
                    string name = null;
                    int charSet = 0x0;

                    while (reader.ReadToken() != null)
                    {
                        if (reader.TokenType == RtfTokenType.GroupEnd)
                            break; // End of font tag

                        // Nested groups inside a font entry are skipped. The last ReadToken
                        // reads the skipped group's closing brace.
                        if (reader.TokenType == RtfTokenType.GroupStart)
                        {
                            reader.ReadToken(); // Read next token
                            reader.ReadToRelevandEndBracket(); // Skip this group
                            reader.ReadToken();
                        }
                        else if (reader.Keyword == "f" && reader.HasParameter)
                            index = reader.Parameter;
                        else if (reader.Keyword == "fcharset")
                            charSet = reader.Parameter;
                        else if (reader.CurrentToken.IsTextToken)
                        {
                            // ReadInnerText stops before the entry's closing brace, so the next
                            // ReadToken here sees the GroupEnd and finishes the entry.
                            name = ReadInnerText(reader, reader.CurrentToken, false, false);
                            if (name != null)
                            {
                                name = name.Trim();
                                if (name.EndsWith(";"))
                                    name = name.Substring(0, name.Length - 1);
                            }
                        }
                    }

                    // Entries lacking an index or a name are dropped; a trailing ';' is stripped
                    // before the name is trimmed.
                    if (index >= 0 && name != null)
                    {
                        // Remove trailing semi colon
                        if (name.EndsWith(";"))
                            name = name.Substring(0, name.Length - 1);
                        name = name.Trim();

                        // Create font
                        var font = new RtfFont(index, name);
                        font.Charset = charSet;
                        FontTable.Add(font);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the color table from a {\colortbl ...} group. \red, \green and \blue set the
        /// components, and each ';' adds an entry only when all three are set, then resets them to
        /// -1. A ';' without components while the table is empty adds black at index 0, so
        /// ;\red255\green0\blue0; gives black at 0 and red at 1.
        /// </summary>
        private void ReadColorTable(RtfReader reader)
        {
            // Clear
            ColorTable.Clear();

            // Read colors
            int red = -1, green = -1, blue = -1;
            while (reader.ReadToken() != null)
            {
                if (reader.TokenType == RtfTokenType.GroupEnd)
                    break;

                switch (reader.Keyword)
                {
                    case "red":
                        red = reader.Parameter;
                        break;
                    case "green":
                        green = reader.Parameter;
                        break;
                    case "blue":
                        blue = reader.Parameter;
                        break;
                    case ";":
                        if (red >= 0 && green >= 0 && blue >= 0)
                        {
                            // Color.FromArgb throws for a component above 255. A ';' that comes
                            // with incomplete components adds nothing to a non-empty table, and
                            // the components set so far carry over to the next entry.
                            ColorTable.Add(new RtfColor(ColorTable.Count(), Color.FromArgb(red, green, blue)));
                            red = green = blue = -1;
                        }
                        else if (ColorTable.Count == 0)
                        {
                            // Add black as first color if not defined
                            ColorTable.Add(new RtfColor(0, Color.FromArgb(0, 0, 0)));
                        }
                        break;
                }
            }
        }
    }
}
