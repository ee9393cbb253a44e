// Stand-in for SautinSoft PDF Metamorphosis: RTF to PDF as plain text pages (no fonts, tables or images are rendered), merging through PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace SautinSoft
{
    public class PdfMetamorphosis
    {
        public string Serial { get; set; }

        /// <summary>Watermark images; kept, but this stand-in does not draw them.</summary>
        public List<Bitmap> WaterMarks { get; } = new List<Bitmap>();

        public PdfSettingsOptions PdfSettings { get; } = new PdfSettingsOptions();

        /// <summary>Returns 0 when the PDF was written, 1 when the RTF cannot be read, 2 when the PDF cannot be written, 3 when converting fails.</summary>
        public int RtfToPdfConvertFile(string rtfFileName, string pdfFileName)
        {
            string rtf;
            try
            {
                rtf = File.ReadAllText(rtfFileName, System.Text.Encoding.Latin1);
            }
            catch (Exception)
            {
                return 1;
            }
            byte[] pdf;
            try
            {
                pdf = Convert(rtf);
            }
            catch (Exception)
            {
                return 3;
            }
            try
            {
                File.WriteAllBytes(pdfFileName, pdf);
            }
            catch (Exception)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>The PDF of the RTF bytes, or null when converting fails.</summary>
        public byte[] RtfToPdfConvertByte(byte[] rtfBytes)
        {
            try
            {
                return Convert(System.Text.Encoding.Latin1.GetString(rtfBytes));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Appends all pages of the files, in order, into one PDF; returns 0 on success, 1 when a file cannot be read, 2 when the result cannot be written.</summary>
        public int MergePDFFileArrayToPDFFile(string[] pdfFiles, string pdfFileName)
        {
            using (var merged = new PdfDocument())
            {
                foreach (string file in pdfFiles)
                {
                    try
                    {
                        using (PdfDocument source = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                        {
                            foreach (PdfPage page in source.Pages)
                            {
                                merged.AddPage(page);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return 1;
                    }
                }
                try
                {
                    merged.Save(pdfFileName);
                }
                catch (Exception)
                {
                    return 2;
                }
            }
            return 0;
        }

        private byte[] Convert(string rtf)
        {
            return new PlainPdfWriter(RtfText.Parse(rtf), PdfSettings.Compression).Write();
        }

        public class PdfSettingsOptions
        {
            public bool Compression { get; set; } = true;

            /// <summary>Only the standard Helvetica font is used, which needs no embedding.</summary>
            public bool EmbedAllFonts { get; set; }
        }
    }
}
