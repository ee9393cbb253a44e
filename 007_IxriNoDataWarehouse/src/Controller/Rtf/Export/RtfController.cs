/*
 * Builds and rewrites RTF markup as plain strings: it swaps or removes font and color tables with
 * regular expressions, strips the document header, merges two RTF documents under one combined
 * font table, and renders images and postal addresses as RTF fragments. GetRTFBlock and
 * ExtractRTFFonts match braces so MergeRTFs gets the exact font table span and its entries.
 * RtfBlockStart and RtfBlockEnd work as a pair: the start leaves four groups open and the end
 * closes them, which is why RtfAddress wraps every line between them. It also maps template column
 * alignments to WPF alignments and counts PDF pages after converting RTF to PDF.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Export.RTF;

namespace IxriNo.DataWarehouse.Controller.Rtf.Export
{
    /// <summary>
    /// Holds no state apart from the public static RTF snippets at the bottom, which are plain
    /// fields and not read-only.
    /// </summary>
    public static class RtfController
    {
        public static string InjectDocumentFonts(RtfFontTable fontTable, string resultContent)
        {
            // The serializer writes the new font table into this writer, and its content becomes
            // the replacement text below.
            var fonttblWriter = new RtfWriter();
            new RtfFontTableSerializer
            {
                Element = fontTable,
                Writer = fonttblWriter
            }.Serialize();

            // The pattern matches "{\fonttbl" followed by any run of "{...;}" entries, each of
            // which may have brace-free text after it, up to the closing brace. Singleline lets
            // ".*?" cross line breaks. Every such table in the content is replaced, and content
            // with no match comes back unchanged.
            return System.Text.RegularExpressions.Regex.Replace(resultContent,
                                                                @"\{\\fonttbl(\{(.*?);\}([^{}]*))*\}",
                                                                fonttblWriter.GetRtfContent(),
                                                                System.Text.RegularExpressions.RegexOptions.
                                                                    Singleline);
        }

        /// <summary>
        /// Returns the image as RTF, or an empty string when the image is null or any step throws.
        /// When both RtfWidth and RtfHeight are 0, the image goes inside a one-cell table that
        /// spans the printable width. Otherwise it is rendered on its own, using whatever custom
        /// size is set.
        /// </summary>
        public static string PrepareImage(DataWarehouse.Models.Storable.Image image, RtfDocument document)
        {
            var returnValue = string.Empty;
            try
            {
                if (image != null)
                {
                    
                    //Image has no custom width and height
                    if (image.RtfWidth == 0 && image.RtfHeight == 0)
                    {
                        // The printable width is the paper width minus both margins. For example,
                        // 12240 - 1440 - 1440 = 9360.
                        var spaceForImage = document.PaperWidth - document.MarginLeft - document.MarginRight;
                        var tableForImageBorder = new RtfTable(1, 1, spaceForImage, 11, document);
                        // The image is made 4 narrower than the cell so it sits inside the cell
                        // border. With the example above, that gives 9356.
                        tableForImageBorder.GetCell(0, 0).addImage(image.CreateTempFile()).Width = spaceForImage - 4;

                        returnValue = tableForImageBorder.Render();
                    }
                    else
                    {
                        var rtfImage = new RtfImage();
                        //Load file from file path
                        rtfImage.Image = System.Drawing.Image.FromFile(image.CreateTempFile());

                        //Set to false when custom width und height
                        if (image.RtfWidth != 0 && image.RtfHeight != 0)
                        {
                            // Only when both dimensions are given does the image take both sizes
                            // exactly. If just one is set, it is assigned below and
                            // KeepAspectRatio stays at RtfImage's default.
                            rtfImage.KeepAspectRatio = false;
                        }

                        if (image.RtfWidth != 0)
                        {
                            rtfImage.Width = image.RtfWidth;
                        }

                        if (image.RtfHeight != 0)
                        {
                            rtfImage.Height = image.RtfHeight;
                        }
                        returnValue = rtfImage.Render();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Since returnValue is only assigned
                // after rendering, the caller gets an empty string.
                ex.Log();
            }
            return returnValue; 
        }

        /// <summary>
        /// Replaces the document's color table with the serialized one. If the content has none,
        /// the new table is inserted in front of the font table.
        /// </summary>
        public static string InjectDocumentColors(RtfColorTable colorTable, string resultContent)
        {
            var tmp = string.Empty;

            var colortblWriter = new RtfWriter();
            new RtfColorTableSerializer
            {
                Element = colorTable,
                Writer = colortblWriter
            }.Serialize();

            // The test looks for "colortbl" anywhere in the text, not just in a control word. The
            // lazy pattern then stops at the first "}", so the table it replaces must not contain
            // nested groups.
            if (resultContent.Contains("colortbl"))
            {
                tmp = System.Text.RegularExpressions.Regex.Replace(resultContent,
                                                                @"\{\\colortbl(.*?)\}",
                                                                colortblWriter.GetRtfContent(),
                                                                System.Text.RegularExpressions.RegexOptions.
                                                                    Singleline);    
            }
            else
            {
                // The new color table goes directly before every "{\fonttbl". If there is no font
                // table either, the content is returned unchanged.
                tmp = System.Text.RegularExpressions.Regex.Replace(resultContent,
                                                                @"\{\\fonttbl",
                                                                colortblWriter.GetRtfContent() + @"{\fonttbl",
                                                                System.Text.RegularExpressions.RegexOptions.
                                                                    Singleline);
                    
            }
            

            return tmp;
        }

        /// <summary>
        /// Strip font table from RTF code.
        /// It does not a apply well to nested RTF tables because of regex complexity.
        /// </summary>
        /// <param name="content">RTF content as a string</param>
        public static string StripRTFFontTable(string content)
        {
            // An entry is removed only when it is control words, then a space, then a name of word
            // characters, "-", "+", "\", parentheses or spaces, and ";}". Tables whose entries
            // differ from this shape are left in place.
            return System.Text.RegularExpressions.Regex.Replace(content, @"\{\\fonttbl(\{(?:[\w\\]*) ([\w-+\\\(\) ]*);\}(?:[\r\n ]*))*\}", "");
        }

        public static string StripRtfColorTable(string content)
        {
            // Only tables made of word characters, backslashes and semicolons match. For example,
            // "{\colortbl;\red0\green0\blue0;}" is removed, but a table containing spaces stays.
            return System.Text.RegularExpressions.Regex.Replace(content, @"\{\\colortbl([\w\\;]*)\}", "");
        }

        /// <summary>
        /// Strip the RTF header from the content.
        /// </summary>
        public static string StripRTFHeader(string content)
        {
            // replace block text with valid last tag char
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\{\\rtf(.*?)\{(.*)\}", "{$2", System.Text.RegularExpressions.RegexOptions.Singleline);

            // Strip line breaks at the end of the string
            string oldContent;
            // Before this loop, the first replace has cut everything from "{\rtf" up to the next
            // "{", and also the last "}" of the content. For example,
            // "{\rtf1\ansi{\fonttbl..}body}" becomes "{\fonttbl..}body". The loop then removes a
            // trailing "\line" plus one whitespace character, and repeats until the text stops
            // changing.
            do
            {
                oldContent = content;
                content = System.Text.RegularExpressions.Regex.Replace(content, @"\\line(\s)$", "");
            } while (oldContent != content);

            // Strip spaces at the end of the string
            do
            {
                // Trailing whitespace is removed one character per pass until none is left.
                oldContent = content;
                content = System.Text.RegularExpressions.Regex.Replace(content, @"(\s)$", "", System.Text.RegularExpressions.RegexOptions.Singleline);
            } while (oldContent != content);

            return content;
        }

        /// <summary>
        /// Counts pages by converting the RTF, encoded as ASCII, to PDF bytes and counting page
        /// objects in the decoded PDF text.
        /// </summary>
        public static int CountPDFPagesFromRTFFile(string content)
        {
            byte[] pdfFileBytes = RtfToPdfExporter.ConvertBytes(new System.Text.ASCIIEncoding().GetBytes(content));

            // The "[^s]+" part rejects "/Type /Pages" tree nodes, so only leaf "/Type /Page"
            // objects are counted.
            return System.Text.RegularExpressions.Regex.Matches(System.Text.Encoding.Default.GetString(pdfFileBytes), @"/Type\s*/Page[^s]+").Count;
        }

        /// <summary>
        /// Maps each of the four template alignments to the WPF value of the same name. Any other
        /// value falls back to Left.
        /// </summary>
        public static System.Windows.HorizontalAlignment GetAlignFromAlignment(DataWarehouse.Models.Storable.TemplateColumn.Alignment currentColumnCellAlignment)
        {
            
                switch (currentColumnCellAlignment)
                {
                        case DataWarehouse.Models.Storable.TemplateColumn.Alignment.Center:
                        return System.Windows.HorizontalAlignment.Center;
                        case DataWarehouse.Models.Storable.TemplateColumn.Alignment.Left:
                        return System.Windows.HorizontalAlignment.Left;
                        case DataWarehouse.Models.Storable.TemplateColumn.Alignment.Right:
                        return System.Windows.HorizontalAlignment.Right;
                        case DataWarehouse.Models.Storable.TemplateColumn.Alignment.Stretch:
                        return System.Windows.HorizontalAlignment.Stretch;
               }

            return System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// Justify has no WPF counterpart, so it maps to Stretch. Unmapped values fall back to Top.
        /// </summary>
        public static System.Windows.VerticalAlignment GetVerticalAlignFromAlignment(DataWarehouse.Models.Storable.TemplateColumn.VerticalAlignment currentColumnCellAlignment)
        {
            switch (currentColumnCellAlignment)
            {
                case DataWarehouse.Models.Storable.TemplateColumn.VerticalAlignment.Center:
                    return System.Windows.VerticalAlignment.Center;
                case DataWarehouse.Models.Storable.TemplateColumn.VerticalAlignment.Top:
                    return System.Windows.VerticalAlignment.Top;
                case DataWarehouse.Models.Storable.TemplateColumn.VerticalAlignment.Bottom:
                    return System.Windows.VerticalAlignment.Bottom;
                case DataWarehouse.Models.Storable.TemplateColumn.VerticalAlignment.Justify:
                    return System.Windows.VerticalAlignment.Stretch;
            }
            return System.Windows.VerticalAlignment.Top;
        }
        /// <summary>
        /// Wraps the whole address in one RtfBlockStart/RtfBlockEnd pair and each line in its own
        /// nested pair, so each line ends with the "\par" from RtfBlockEnd.
        /// </summary>
        public static string RtfAddress(string name, IxriNo.DataWarehouse.Interfaces.IPostalAddress address)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(RtfController.RtfBlockStart);
            // The format places index 2, the value, between the start (0) and the end (1), with a
            // space on each side.
            builder.AppendFormat("{0} {2} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, name);
            builder.AppendFormat("{0} {2} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, address.Street);

            // Each of the three additions produces a line only when it is not null or empty. The
            // name, the street and the zipcode/city line are always written.
            if (!string.IsNullOrEmpty(address.AddressAddition))
            {
                builder.AppendFormat("{0} {2} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, address.AddressAddition);
            }
            if (!string.IsNullOrEmpty(address.AddressAddition2))
            {
                builder.AppendFormat("{0} {2} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, address.AddressAddition2);
            }

            if (!string.IsNullOrEmpty(address.AddressAddition3))
            {
                builder.AppendFormat("{0} {2} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, address.AddressAddition3);
            }

            // Zipcode and city share one line, separated by a space.
            builder.AppendFormat("{0} {2} {3} {1}", RtfController.RtfBlockStart, RtfController.RtfBlockEnd, address.Zipcode, address.City);

            builder.Append(RtfController.RtfBlockEnd);
            return builder.ToString();
        }
        /// <summary>
        /// Returns merged content of original RTF document and merging RTF with respecting fonttabel of first document
        /// </summary>
        public static string MergeRTFs(string rtf1, string rtf2, string mergingBreak)
        {
            // Both font tables are cut out by brace matching, so entries that contain nested
            // groups stay whole.
            string rtfblock1 = RtfController.GetRTFBlock("fonttbl", rtf1);
            string rtfblock2 = RtfController.GetRTFBlock("fonttbl", rtf2);
            System.Collections.Generic.List<string> doc1Fonts = RtfController.ExtractRTFFonts(rtfblock1);
            System.Collections.Generic.List<string> doc2Fonts = RtfController.ExtractRTFFonts(rtfblock2);
            // Union drops entries whose text is identical and keeps doc1's entries first. For
            // example, "{\f0 Arial;}" and "{\f0 Arial;}{\f1 Calibri;}" give two entries. Entries
            // are compared as text only, with no renumbering.
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(doc1Fonts.Union<string>(doc2Fonts));
            string newBlock = @"{\fonttbl";
            foreach (string val in list)
                newBlock += val;
            newBlock += @"}";
            int num1 = rtf1.IndexOf(@"{\fonttbl");
            int num2 = rtf2.IndexOf(@"{\fonttbl");
            // The prefix is rtf1 up to its font table.
            string str1 = rtf1.Substring(0, num1);
            int num3 = num1 + (rtfblock1.Length - 1);
            // num3 is the index of the font table's closing brace. The body after it runs up to,
            // but not including, rtf1's last "}", which leaves rtf1's outer group open.
            string str2 = rtf1.Substring(num3 + 1, rtf1.LastIndexOf('}') - (num3 + 1));
            string str3 = str1 + newBlock + str2;
            // rtf2 contributes everything after its font table, and its final "}" closes the group
            // left open from rtf1. Anything in rtf2 before its font table, such as its header, is
            // dropped.
            string str4 = rtf2.Substring(num2 + rtfblock2.Length);
            return str3 + mergingBreak + str4;
        }

        /// <summary>
        /// Returns the group that starts at the first "{\" + blockName, from its opening brace
        /// through the brace that balances it. Braces inside the group are counted, so nested
        /// groups are included.
        /// </summary>
        public static string GetRTFBlock(string blockName, string rtf)
        {
            // Find the start of the string block we are looking to find.
            int startIndex = rtf.IndexOf(@"{\" + blockName);

            int origIndex = startIndex;

            // Create a stack and push the opening brace on the stack.
            System.Collections.Generic.Stack<char> stack = new System.Collections.Generic.Stack<char>();
            // This push stands for the opening brace at startIndex, so the scan starts at the next
            // character.
            stack.Push('{');

            // Parse through the remaining characters until
            // we have found all of the closing braces for the fonttbl
            while (stack.Count != 0 && startIndex < rtf.Length)
            {
                startIndex++;

                // Push any additional opening braces, onto the stack.
                if (rtf[startIndex] == '{')
                {
                    stack.Push('{');
                }

                // Pop off the matching closing braces.
                else if (rtf[startIndex] == '}')
                {
                    stack.Pop();
                }
            }

            if (stack.Count == 0)
            {
                // startIndex now points at the balancing "}", so the length counts it too. For
                // "{\fonttbl{\f0 A;}}", that gives 18 characters.
                return rtf.Substring(origIndex, startIndex - origIndex + 1);
            }
            else
            {
                throw new System.Exception("Error in doc format");
            }
        }
        
        /// <summary>
        /// Expects a whole font table group starting at index 0. It returns each depth-2 group as
        /// one entry, so "{\fonttbl{\f0 A;}{\f1 B;}}" gives "{\f0 A;}" and "{\f1 B;}". Groups
        /// nested deeper stay inside their entry.
        /// </summary>
        private static System.Collections.Generic.List<string> ExtractRTFFonts(string fontTableBlock)
        {
            System.Collections.Generic.Stack<char> stack = new System.Collections.Generic.Stack<char>();

            System.Collections.Generic.List<string> fonts = new System.Collections.Generic.List<string>();
            
            // Create a new string that contains only the fonts we want added
            int startIndex = 0;
            int charCount;

            // Push the opening brace of the font table to the stack
            stack.Push('{');

            // Parse through the remaining characters until we have a complete stack
            int i = 0;
            while (stack.Count > 0 && i < fontTableBlock.Length)
            {
                i++;

                // Push any additional opening braces onto the stack
                if (fontTableBlock[i] == '{')
                {
                    stack.Push('{');

                    // Set the start index when we see the second opening brace
                    if (stack.Count == 2)
                    {
                        // Reaching depth 2 means a new font entry starts here.
                        startIndex = i;
                    }
                }

                // Remove a matching opening brace on the stack when we see a closing brace
                else if (fontTableBlock[i] == '}')
                {
                    stack.Pop();

                    // Add the valid font text to the font list
                    if (stack.Count == 1)
                    {
                        // Returning to depth 1 means the entry that began at startIndex has
                        // closed, so the entry runs from that brace through this one.
                        charCount = i - startIndex + 1;
                        fonts.Add(fontTableBlock.Substring(startIndex, charCount));

                    }
                }

            }

            if (stack.Count == 0)
                return fonts;
            else
                throw new System.Exception("Malformed font table passed");
        }

        /// <summary>
        /// A complete RTF header: default font f2, a two-entry font table and a color table with
        /// black (0) and white (1). It then leaves four groups open, and RtfBlockEnd closes them.
        /// "\cf0" selects black text and "\highlight1" a white highlight.
        /// </summary>
        public static string RtfBlockStart = @"{\rtf1\ansi\ansicpg1252\uc1\htmautsp\deff2"
                                            + @"{\fonttbl{\f0\fcharset0 Times New Roman;}{\f2\fcharset0 Segoe UI;}}"
                                            + @"{\colortbl\red0\green0\blue0;\red255\green255\blue255;}"
                                            + @"\loch\hich\dbch\pard\plain\ltrpar\itap0{\lang1031\cf0\ql{{\highlight1\ltrch";

        /// <summary>
        /// The same header with a third font entry, \f9999, so barcode text can select it. It pairs
        /// with RtfBlockEnd in the same way.
        /// </summary>
        public static string RtfBarcodeBlockStart = @"{\rtf1\ansi\ansicpg1252\uc1\htmautsp\deff2"
                                            + @"{\fonttbl{\f0\fcharset0 Times New Roman;}{\f2\fcharset0 Segoe UI;}{\f9999\fcharset0 Free 3 of 9 Extended;}}"
                                            + @"{\colortbl\red0\green0\blue0;\red255\green255\blue255;}"
                                            + @"\loch\hich\dbch\pard\plain\ltrpar\itap0{\lang1031\cf0\ql{{\highlight1\ltrch";
        
        /// <summary>
        /// The first "}" closes the innermost group, then "\par" ends the paragraph, and "}}}"
        /// closes the remaining three groups, including the "{\rtf1" group.
        /// </summary>
        public static string RtfBlockEnd = @"}\par}}}";
        /// <summary>
        /// "\pagebb" starts this empty paragraph on a new page, and "\fs0" keeps the paragraph from
        /// taking up visible height.
        /// </summary>
        public static string RtfPageBreak = @"\s0{\nowidctlpar\cf0\kerning1\hich\loch\fs0\pagebb{\rtlch \ltrch\loch} \par }";
    }
}
