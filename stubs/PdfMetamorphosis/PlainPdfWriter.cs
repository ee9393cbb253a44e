// Stand-in for SautinSoft PDF Metamorphosis: lays plain text out on pages in Helvetica and writes a PDF 1.4 file (objects numbered without gaps, uncompressed unless asked).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SautinSoft
{
    internal class PlainPdfWriter
    {
        private const double FontSize = 10;
        private const double Leading = 12;
        private const double AverageCharWidth = 0.5;
        private const int TabWidth = 4;

        private readonly RtfText _text;
        private readonly bool _compress;
        private readonly Encoding _winAnsi;

        public PlainPdfWriter(RtfText text, bool compress)
        {
            _text = text;
            _compress = compress;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _winAnsi = Encoding.GetEncoding(1252);
        }

        public byte[] Write()
        {
            // Only the paper size and margins are taken from the RTF. They are turned from twips
            // into points by dividing by 20, and every page gets the same geometry.
            double width = _text.PaperWidth / 20.0;
            double height = _text.PaperHeight / 20.0;
            double left = _text.MarginLeft / 20.0;
            double top = _text.MarginTop / 20.0;
            double usableWidth = Math.Max(width - left - _text.MarginRight / 20.0, 72);
            double usableHeight = Math.Max(height - top - _text.MarginBottom / 20.0, 72);
            // Line length is a fixed character count based on an average glyph width of half the
            // font size, not on measured Helvetica widths, so wide text can overrun the right
            // margin. For example, A4 with 1134-twip margins gives (11909 - 2268) / 20 = 482.05
            // points, and 482.05 / 5 gives 96 characters per line.
            int charsPerLine = Math.Max((int)(usableWidth / (FontSize * AverageCharWidth)), 10);
            int linesPerPage = Math.Max((int)(usableHeight / Leading), 1);

            List<List<string>> pages = Paginate(charsPerLine, linesPerPage);

            var objects = new List<byte[]>();
            // 1 catalog, 2 pages, 3 font, 4 resources, 5 info, then page and content per page.
            int firstPage = 6;
            var kids = new StringBuilder();
            for (int p = 0; p < pages.Count; p++)
            {
                kids.Append(firstPage + 2 * p).Append(" 0 R ");
            }
            objects.Add(Latin("<< /Type /Catalog /Pages 2 0 R >>"));
            objects.Add(Latin("<< /Type /Pages /Kids [ " + kids + "] /Count " + pages.Count + " >>"));
            objects.Add(Latin("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            objects.Add(Latin("<< /ProcSet [ /PDF /Text /ImageC ] /Font << /F1 3 0 R >> /XObject << >> >>"));
            objects.Add(Latin("<< /Title () /Creator (PdfMetamorphosis) /Producer (PdfMetamorphosis) /CreationDate (D:" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ") >>"));

            string mediaBox = "[ 0 0 " + Number(width) + " " + Number(height) + " ]";
            for (int p = 0; p < pages.Count; p++)
            {
                int pageObject = firstPage + 2 * p;
                objects.Add(Latin("<< /Type /Page /Parent 2 0 R /MediaBox " + mediaBox + " /Resources 4 0 R /Contents " + (pageObject + 1) + " 0 R >>"));
                objects.Add(ContentStream(pages[p], left, height - top - FontSize));
            }

            using (var output = new MemoryStream())
            {
                var offsets = new List<long>();
                WriteLatin(output, "%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
                for (int n = 0; n < objects.Count; n++)
                {
                    offsets.Add(output.Position);
                    WriteLatin(output, (n + 1) + " 0 obj\n");
                    output.Write(objects[n], 0, objects[n].Length);
                    WriteLatin(output, "\nendobj\n");
                }
                long xref = output.Position;
                var table = new StringBuilder();
                table.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
                foreach (long offset in offsets)
                {
                    table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
                }
                table.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R /Info 5 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
                WriteLatin(output, table.ToString());
                return output.ToArray();
            }
        }

        private List<List<string>> Paginate(int charsPerLine, int linesPerPage)
        {
            var pages = new List<List<string>> { new List<string>() };
            string body = (_text.Text ?? string.Empty).TrimEnd('\n', RtfText.PageBreak);
            foreach (string pageText in body.Split(RtfText.PageBreak))
            {
                if (pages[pages.Count - 1].Count > 0)
                {
                    pages.Add(new List<string>());
                }
                foreach (string paragraph in pageText.TrimEnd('\n').Split('\n'))
                {
                    foreach (string line in Wrap(ExpandTabs(paragraph), charsPerLine))
                    {
                        if (pages[pages.Count - 1].Count >= linesPerPage)
                        {
                            pages.Add(new List<string>());
                        }
                        pages[pages.Count - 1].Add(line);
                    }
                }
            }
            return pages;
        }

        private static string ExpandTabs(string line)
        {
            var result = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '\t')
                {
                    do { result.Append(' '); } while (result.Length % TabWidth != 0);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>Breaks a paragraph at spaces so no line is longer than width (longer words are cut).</summary>
        private static IEnumerable<string> Wrap(string paragraph, int width)
        {
            if (paragraph.Length <= width)
            {
                yield return paragraph;
                yield break;
            }
            int start = 0;
            while (start < paragraph.Length)
            {
                int length = Math.Min(width, paragraph.Length - start);
                if (start + length < paragraph.Length)
                {
                    int space = paragraph.LastIndexOf(' ', start + length, length);
                    if (space > start)
                    {
                        length = space - start;
                    }
                }
                yield return paragraph.Substring(start, length).TrimEnd();
                start += length;
                while (start < paragraph.Length && paragraph[start] == ' ') start++;
            }
        }

        /// <summary>
        /// Starts with "q 0 0 0 RG Q" so a background can be drawn before the text, then one text
        /// object with a line per Tj.
        /// </summary>
        private byte[] ContentStream(List<string> lines, double x, double y)
        {
            var content = new MemoryStream();
            // All text is drawn in black 10-point Helvetica with 12-point line spacing, starting
            // at the top-left margin. RTF fonts, sizes, colours, indents and alignment are not
            // reproduced.
            WriteLatin(content, "q\r0 0 0 RG\rQ\rBT\n/F1 " + Number(FontSize) + " Tf\n" + Number(Leading) + " TL\n" + Number(x) + " " + Number(y) + " Td\n");
            foreach (string line in lines)
            {
                WriteLatin(content, "(");
                // Characters outside Windows-1252 cannot be shown with the unembedded Helvetica
                // font, so the encoder turns them into '?'.
                foreach (byte b in _winAnsi.GetBytes(line))
                {
                    if (b == (byte)'(' || b == (byte)')' || b == (byte)'\\')
                    {
                        content.WriteByte((byte)'\\');
                    }
                    content.WriteByte(b);
                }
                WriteLatin(content, ") Tj T*\n");
            }
            WriteLatin(content, "ET");
            byte[] data = content.ToArray();

            string filter = string.Empty;
            if (_compress)
            {
                using (var packed = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
                    {
                        zlib.Write(data, 0, data.Length);
                    }
                    data = packed.ToArray();
                }
                filter = " /Filter /FlateDecode";
            }

            using (var obj = new MemoryStream())
            {
                WriteLatin(obj, "<< /Length " + data.Length + filter + " >>\nstream\n");
                obj.Write(data, 0, data.Length);
                WriteLatin(obj, "\nendstream");
                return obj.ToArray();
            }
        }

        private static byte[] Latin(string text)
        {
            return Encoding.Latin1.GetBytes(text);
        }

        private static void WriteLatin(Stream stream, string text)
        {
            byte[] bytes = Encoding.Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Number(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
