// Stand-in for SautinSoft PDF Metamorphosis: reads the visible text, paragraph breaks, page breaks and page geometry of an RTF document.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SautinSoft
{
    internal class RtfText
    {
        /// <summary>Destinations whose text is not part of the body.</summary>
        private static readonly HashSet<string> SkippedDestinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "listtable", "listoverridetable",
            "rsidtbl", "generator", "xmlnstbl", "themedata", "colorschememapping", "datastore", "latentstyles",
            "fldinst", "header", "headerl", "headerr", "headerf", "footer", "footerl", "footerr", "footerf",
            "nonshppict", "bkmkstart", "bkmkend", "pgdsctbl", "mmathPr", "filetbl", "revtbl", "userprops",
        };

        public const char PageBreak = '\f';

        /// <summary>Page width and height in twips (A4 when the document names none).</summary>
        public int PaperWidth { get; private set; } = 11909;
        public int PaperHeight { get; private set; } = 16834;
        public int MarginLeft { get; private set; } = 1134;
        public int MarginRight { get; private set; } = 1134;
        public int MarginTop { get; private set; } = 1134;
        public int MarginBottom { get; private set; } = 1134;

        /// <summary>Body text: '\n' ends a paragraph or line, '\t' is a tab or cell border, '\f' a page break.</summary>
        public string Text { get; private set; }

        public static RtfText Parse(string rtf)
        {
            if (rtf == null || !rtf.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
            {
                throw new FormatException("The input is not an RTF document.");
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            var result = new RtfText();
            var text = new StringBuilder();
            var bytes = new List<byte>();
            Encoding codePage = Encoding.GetEncoding(1252);
            var skipStack = new Stack<(bool Skip, int UnicodeSkip)>();
            bool skip = false;
            int unicodeSkip = 1;
            int pendingSkip = 0;
            bool groupStart = false;

            void FlushBytes()
            {
                if (bytes.Count > 0)
                {
                    if (!skip) text.Append(codePage.GetString(bytes.ToArray()));
                    bytes.Clear();
                }
            }

            void Emit(char c)
            {
                FlushBytes();
                if (!skip) text.Append(c);
            }

            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    FlushBytes();
                    skipStack.Push((skip, unicodeSkip));
                    groupStart = true;
                    i++;
                    continue;
                }
                if (c == '}')
                {
                    FlushBytes();
                    if (skipStack.Count > 0) (skip, unicodeSkip) = skipStack.Pop();
                    groupStart = false;
                    i++;
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    i++;
                    continue;
                }
                if (c != '\\')
                {
                    if (pendingSkip > 0) { pendingSkip--; i++; continue; }
                    groupStart = false;
                    Emit(c);
                    i++;
                    continue;
                }

                // Control word or symbol.
                i++;
                if (i >= rtf.Length) break;
                char s = rtf[i];
                if (s == '\'')
                {
                    string hex = rtf.Length >= i + 3 ? rtf.Substring(i + 1, 2) : "3f";
                    i += 3;
                    if (pendingSkip > 0) { pendingSkip--; continue; }
                    if (byte.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b) && !skip) bytes.Add(b);
                    groupStart = false;
                    continue;
                }
                if (!char.IsLetter(s))
                {
                    i++;
                    if (s == '*') { if (groupStart) skip = true; continue; }
                    if (pendingSkip > 0) { pendingSkip--; continue; }
                    groupStart = false;
                    switch (s)
                    {
                        case '~': Emit('\u00A0'); break;
                        case '_': Emit('-'); break;
                        case '-': break;
                        case '\\': case '{': case '}': Emit(s); break;
                        case '\r': case '\n': Emit('\n'); break;
                    }
                    continue;
                }

                int start = i;
                while (i < rtf.Length && char.IsLetter(rtf[i])) i++;
                string word = rtf.Substring(start, i - start);
                int? parameter = null;
                int numberStart = i;
                if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i])))
                {
                    i++;
                    while (i < rtf.Length && char.IsDigit(rtf[i])) i++;
                    if (int.TryParse(rtf.Substring(numberStart, i - numberStart), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value)) parameter = value;
                }
                if (i < rtf.Length && rtf[i] == ' ') i++;

                bool wasGroupStart = groupStart;
                groupStart = false;
                // Headers, footers and the other listed destinations are dropped entirely, so no
                // header or footer text reaches the page.
                if (wasGroupStart && SkippedDestinations.Contains(word))
                {
                    FlushBytes();
                    skip = true;
                    continue;
                }

                // Any control word not listed below is ignored, including bold, italic, font, size
                // and alignment changes, so the text keeps no formatting.
                switch (word)
                {
                    // Only the document-wide \ansicpg code page decodes \'hh bytes. The \fcharset
                    // of each font, which in RTF can pick another code page per font, is not
                    // followed.
                    case "ansicpg":
                        if (parameter.HasValue)
                        {
                            try { codePage = Encoding.GetEncoding(parameter.Value); } catch (Exception) { }
                        }
                        break;
                    case "paperw": if (parameter > 0) result.PaperWidth = parameter.Value; break;
                    case "paperh": if (parameter > 0) result.PaperHeight = parameter.Value; break;
                    case "margl": if (parameter >= 0) result.MarginLeft = parameter.Value; break;
                    case "margr": if (parameter >= 0) result.MarginRight = parameter.Value; break;
                    case "margt": if (parameter >= 0) result.MarginTop = parameter.Value; break;
                    case "margb": if (parameter >= 0) result.MarginBottom = parameter.Value; break;
                    case "uc": unicodeSkip = parameter ?? 1; break;
                    case "u":
                        if (parameter.HasValue)
                        {
                            Emit((char)(parameter.Value < 0 ? parameter.Value + 65536 : parameter.Value));
                            pendingSkip = unicodeSkip;
                        }
                        break;
                    case "par": case "line": case "row": Emit('\n'); break;
                    case "tab": case "cell": Emit('\t'); break;
                    // A section break always starts a new page here, even where the RTF marks the
                    // section as continuous with \sbknone.
                    case "page": case "sect": Emit(PageBreak); break;
                    case "emdash": Emit('\u2014'); break;
                    case "endash": Emit('\u2013'); break;
                    case "bullet": Emit('\u2022'); break;
                    case "lquote": Emit('\u2018'); break;
                    case "rquote": Emit('\u2019'); break;
                    case "ldblquote": Emit('\u201C'); break;
                    case "rdblquote": Emit('\u201D'); break;
                }
            }
            FlushBytes();
            result.Text = text.ToString();
            return result;
        }
    }
}
