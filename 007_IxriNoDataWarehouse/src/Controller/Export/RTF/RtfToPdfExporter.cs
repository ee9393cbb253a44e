/*
 * Converts RTF files to PDF with the PdfMetamorphosis library and edits the result, and also
 * offers printing, merging and RTF pagination helpers. Export runs the conversion with compression
 * off and fonts embedded, and can stamp a text watermark. When background documents are set,
 * InjectBackgroundImage then rewrites the uncompressed PDF by hand: it splits the file into
 * numbered objects with regular expressions, adds one or two JPEG image objects to the page
 * resources, inserts drawing operators into the content streams, and rebuilds the cross-reference
 * table and trailer from byte offsets it tracks. Print uses a reader executable registered in the
 * registry, or else a shell PrintTo call, and runs either on a background thread that logs errors
 * instead of throwing them.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using SautinSoft;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// Each instance is bound to one source path and one target path; set the public fields before
    /// calling Export, which reads them during that call.
    /// </summary>
    public class RtfToPdfExporter
    {
        /// <summary>
        /// Serial value assigned to every PdfMetamorphosis instance this class creates, in Export,
        /// ConvertBytes and MergePDFFileListToPDFFile.
        /// </summary>
        private const string SERIAL = "<PDF-METAMORPHOSIS-SERIAL>";
        private const string DEMO_WATERMARK_BACKGROUND = @"IxriNo.DataWarehouse.Resources.demo-watermark-ixrino.png";
        private const string DEMO_WATERMARK_BACKGROUND_LANDSCAPE = @"IxriNo.DataWarehouse.Resources.demo-watermark-ixrino-landscape.png";

        /// <summary>
        /// Read by Export for the conversion and by GetPageSize for the paper dimensions.
        /// </summary>
        private string _sourceFile;
        /// <summary>
        /// Written first by the converter and then overwritten in place by InjectBackgroundImage.
        /// </summary>
        private string _targetFile;

        /// <summary>
        /// These three messages become the ExportException text for converter results 1, 2 and 3.
        /// Callers assign them before Export.
        /// </summary>
        public string ErrorMessageInvalidRtfFile;
        public string ErrorMessageInvalidOutputFile;
        public string ErrorMessageExportFailed;
        /// <summary>
        /// When true, Export adds the bitmap from CreateWatermark to the converter's watermarks.
        /// </summary>
        public bool AddWatermark = false;
        /// <summary>
        /// Its File bytes are used for the empty check and the pixel size; the bytes embedded in
        /// the PDF come from RawPdfImageData.
        /// </summary>
        public Document BackgroundImage = null;
        /// <summary>
        /// When set, the first page's content stream draws the primary image and every later
        /// content stream draws this one.
        /// </summary>
        public Document BackgroundImageSecondary = null;

        /// <summary>
        /// Callback for EnumWindows; returning false stops the enumeration.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// ShowWindow command that restores a minimized or maximized window to its normal size.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Only stores the paths; no file is touched until Export runs.
        /// </summary>
        public RtfToPdfExporter(string sourceFile, string targetFile)
        {
            _sourceFile = sourceFile;
            _targetFile = targetFile;
        }

        /// <summary>
        /// Copies the image into a new Bitmap so any Image subtype can go through the Bitmap
        /// overload.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource ToBitmapSource(System.Drawing.Image image)
        {
            var bitmap = new System.Drawing.Bitmap(image);

            return ToBitmapSource(bitmap);
        }

        public System.Windows.Media.Imaging.BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                // The bitmap is encoded as BMP into memory and the stream is rewound, so
                // BitmapImage decodes from the first byte.
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes everything during EndInit, so the using block can dispose the
                // MemoryStream without breaking the returned image.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();
                // Freezing makes the image read-only, so it can be used from threads other than
                // the one that created it.
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        /// <summary>
        /// Runs the RTF to PDF conversion, optionally injects background images into the written
        /// file, and only then maps the converter's result code to an exception.
        /// </summary>
        public void Export()
        {
            PdfMetamorphosis oPDFMetaMorphosis = new PdfMetamorphosis();
            oPDFMetaMorphosis.Serial = SERIAL;

            // If CreateWatermark fails it may return null, and the conversion then runs without a
            // watermark.
            if (AddWatermark == true)
            {
                // Watermark on top of content
                var bitmap = CreateWatermark();
                if (bitmap != null)
                {
                    oPDFMetaMorphosis.WaterMarks.Add(bitmap);
                }
            }

            if (oPDFMetaMorphosis != null)
            {
                // Switch off compression
                oPDFMetaMorphosis.PdfSettings.Compression = false;

                // An empty source file ends Export silently: no PDF is written and no exception is
                // thrown. A missing source file makes FileInfo.Length throw FileNotFoundException.
                var fi = new FileInfo(_sourceFile);
                if (fi.Length == 0)
                {
                    return;
                }

                // Activate All Fonts
                oPDFMetaMorphosis.PdfSettings.EmbedAllFonts = true;

                // Convert the rich-text (RTF) file to the output PDF file.
                int result = oPDFMetaMorphosis.RtfToPdfConvertFile(_sourceFile, _targetFile);

                // Injection runs after conversion and before the result code is checked. It reads
                // the target as text, which works only because compression was switched off above.
                if (BackgroundImage != null)
                {
                    // LoadFile fills File with the document's bytes before they are checked.
                    BackgroundImage.LoadFile(false);

                    if (BackgroundImage.File != null && BackgroundImage.File.Length != 0)
                    {
                        // This pixel size becomes the /Width and /Height of the injected image
                        // object.
                        var testjpeg = FileController.GetImageSizeFromFileBytes(BackgroundImage.File);

                        if (BackgroundImageSecondary != null)
                        {
                            BackgroundImageSecondary.LoadFile(false);
                            // If a secondary document is set but has no bytes, no image is
                            // injected at all, because the primary-only call sits in the else
                            // branch.
                            if (BackgroundImageSecondary.File != null && BackgroundImageSecondary.File.Length > 0)
                            {
                                var testjpegSecondary = FileController.GetImageSizeFromFileBytes(BackgroundImageSecondary.File);

                                // The page size comes from the RTF source's paper settings, not
                                // from the generated PDF.
                                this.InjectBackgroundImage(_targetFile, GetPageSize(_sourceFile), testjpeg, BackgroundImage.RawPdfImageData, testjpegSecondary, BackgroundImageSecondary.RawPdfImageData);
                            }
                        }
                        else
                        {
                            this.InjectBackgroundImage(_targetFile, GetPageSize(_sourceFile), testjpeg, BackgroundImage.RawPdfImageData, Size.Empty, null);
                        }
                    }
                }

                // Result 0 means success. Codes 1 to 3 throw with the configured message, and any
                // other code ends Export without an error.
                switch (result)
                {
                    case 0:
                        {
                            //PDF file is created!

                            break;
                        }
                    case 1:
                        {
                            throw new ExportException(ErrorMessageInvalidRtfFile);
                        }
                    case 2:
                        {
                            throw new ExportException(ErrorMessageInvalidOutputFile);
                        }
                    case 3:
                        {
                            throw new ExportException(ErrorMessageExportFailed);
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Reads the PDF from targetFile, but writes the result to _targetFile. Any exception is
        /// caught, printed to the console and swallowed.
        /// </summary>
        public void InjectBackgroundImage(string targetFile, int[] pageSize, Size imageSize, byte[] pdfRawBackgroundImageData, Size imageSizeSecondary, byte[] pdfRawBackgroundSecondaryImageData)
        {
            try
            {
                // With no primary image data the method does nothing, even if secondary data is
                // given.
                if (pdfRawBackgroundImageData != null)
                {
                    string allContent = "";
                    int pdfCatalogId = 0;
                    bool secondBackgroundImageRequired = pdfRawBackgroundSecondaryImageData != null;

                    // Encoding.Latin1 is used for both reading and writing so that each byte maps
                    // to one char and back, keeping the binary stream bytes and the byte offsets
                    // in the xref table unchanged.
                    using (StreamReader reader = new StreamReader(targetFile, Encoding.Latin1))
                    {
                        allContent = reader.ReadToEnd();
                    }

                    List<PdfObject> LoadedPdfObjects = new List<PdfObject>();

                    // Each lazy match covers one "N 0 obj ... endobj" block with generation 0. The
                    // text between blocks (header, old xref and trailer) is discarded, because all
                    // of it is written again below.
                    MatchCollection pdfLevelMatches = Regex.Matches(allContent, @"(\d*) 0 obj(.*?)endobj", RegexOptions.Singleline);
                    foreach (Match m in pdfLevelMatches)
                    {
                        PdfObject obj = new PdfObject();
                        // The ID comes from the leading digits, and Content keeps the whole match,
                        // including the "obj" header and "endobj".
                        obj.ObjectID = Int32.Parse(m.Groups[1].ToString());
                        obj.Content = m.Groups[0].ToString();
                        // Objects without a /Type entry, such as content streams, get an empty
                        // Type, which the stream loop below selects on.
                        var match = Regex.Match(obj.Content, @"\/Type([ ]?)\/([a-zA-Z]*)");
                        obj.Type = match.Groups[2].ToString();
                        LoadedPdfObjects.Add(obj);
                    }

                    // With 12 matched objects the images become objects 13 and 14. These numbers
                    // are free only when the converter numbered its objects consecutively from 1.
                    int imageObjectNumber = pdfLevelMatches.Count + 1;
                    int secondImageObjectNumber = pdfLevelMatches.Count + 2;

                    // Replace original stream with longer version

                    int imageId = 0;
                    // Both IDs are set from the last resources dictionary that has an XObject
                    // entry and are then reused for every content stream.
                    int secondImageId = 0;
                    foreach (PdfObject currentObj in LoadedPdfObjects)
                    {
                        // The object holding the document title is taken as the info dictionary,
                        // and its Creator and Producer entries are overwritten with fixed text.
                        if (currentObj.Content.Contains("Title"))
                        {
                            currentObj.Content = Regex.Replace(currentObj.Content, @"Creator\((.*?)\)", "Creator(IxriNo)");
                            currentObj.Content = Regex.Replace(currentObj.Content, @"Producer\((.*?)\)", "Producer(Dallabex)");
                        }

                        // Objects with a ProcSet entry are treated as page resource dictionaries,
                        // and the new image references are appended to their XObject
                        // subdictionary.
                        if (currentObj.Content.Contains("ProcSet"))
                        {
                            var match = Regex.Match(currentObj.Content, @"XObject <<(.*?)>>");
                            if (match.Groups.Count > 1)
                            {
                                // Counts the 'R' characters in the existing XObject entries, one
                                // for each reference. For example, "/I0 5 0 R /I1 6 0 R" gives 2,
                                // so the new image is named /I2 and the secondary one /I3.
                                imageId = match.Groups[1].Captures[0].Value.Count(x => x == 'R');

                                // Second image added, because second page in tax invoices becomes weird
                                secondImageId = imageId + 1;
                                if (secondBackgroundImageRequired)
                                {
                                    currentObj.Content = Regex.Replace(currentObj.Content, @"XObject <<(.*?)>>", "XObject <<" + match.Groups[1].Captures[0].Value + " /I" + imageId.ToString() + " " +
                                        imageObjectNumber.ToString() + " 0 R /I" + secondImageId.ToString() + " " +
                                        secondImageObjectNumber.ToString() + " 0 R >>");
                                }
                                else
                                {
                                    currentObj.Content = Regex.Replace(currentObj.Content, @"XObject <<(.*?)>>", "XObject <<" + match.Groups[1].Captures[0].Value + " /I" + imageId.ToString() + " " + imageObjectNumber.ToString() + " 0 R >>");
                                }
                            }
                        }

                        // The catalog's ID becomes the /Root of the rebuilt trailer.
                        if (currentObj.Content.Contains("/Catalog"))
                        {
                            pdfCatalogId = currentObj.ObjectID;
                        }
                    }

                    bool firstPageContentReplaced = false;
                    // Single throws when there are no Pages objects or several. The catch below
                    // then leaves the file exactly as the converter wrote it.
                    int pagesObjectId = LoadedPdfObjects.Single(o => o.Type == "Pages").ObjectID;

                    foreach (PdfObject currentObj in LoadedPdfObjects.Where(o => o.Type == ""))
                    {
                        // Only untyped objects that contain a stream are edited; these are
                        // expected to be page content streams.
                        if (currentObj.Content.Contains("stream"))
                        {
                            // The inserted text starts with the same marker it replaces, so the
                            // original operators stay. It then adds a q/cm/Do/Q block that scales
                            // the unit image to the page. RTF paper sizes are in twips, and
                            // dividing by 20 gives points: the defaults 11909 and 16834 yield
                            // "595.000 0 0 841.000 .000 -.105 cm".
                            var imageStreamData = "0 0 0 RG\rQ\rBT \r\n1 0 0 1 .000 841.900 Tm \r\nET \rq \r" + (pageSize[0] / 20).ToString() + ".000 0 0 " + (pageSize[1] / 20).ToString() + ".000 .000 -.105 cm\r\n/I" + imageId.ToString() + " Do\r\nQ \r\nBT \r\n1 0 0 1 .000 -.105 Tm\r\nET ";
                            var secondImageStreamData = "0 0 0 RG\rQ\rBT \r\n1 0 0 1 .000 841.900 Tm \r\nET \rq \r" + (pageSize[0] / 20).ToString() + ".000 0 0 " + (pageSize[1] / 20).ToString() + ".000 .000 -.105 cm\r\n/I" + secondImageId.ToString() + " Do\r\nQ \r\nBT \r\n1 0 0 1 .000 -.105 Tm\r\nET ";

                            if (secondBackgroundImageRequired)
                            {
                                // Objects are visited in parse order. The first content stream
                                // with an ID above the Pages object gets the primary image, and
                                // every other stream gets the secondary one.
                                if (firstPageContentReplaced == false && currentObj.ObjectID > pagesObjectId)
                                {
                                    // string.Replace changes every occurrence of the marker inside
                                    // this object, not just the first.
                                    currentObj.Content = currentObj.Content.Replace("0 0 0 RG\rQ", imageStreamData);
                                    firstPageContentReplaced = true;
                                }
                                else
                                {
                                    currentObj.Content = currentObj.Content.Replace("0 0 0 RG\rQ", secondImageStreamData);
                                }
                            }
                            else
                            {
                                currentObj.Content = currentObj.Content.Replace("0 0 0 RG\rQ", imageStreamData);
                            }

                            var streamContent = Regex.Match(currentObj.Content, @"stream(.*)endstream", RegexOptions.Singleline);
                            // The captured text includes line-break characters around the data,
                            // and two are subtracted. For example, a 12-character capture gives
                            // Length 10.
                            int length = streamContent.Groups[1].Length - 2;

                            // Every "Length N" in the object is rewritten, so the dictionary
                            // matches the lengthened stream.
                            currentObj.Content = Regex.Replace(currentObj.Content, @"Length ([0-9]*)", "Length " + length);
                        }
                    }

                    // FileMode.Create truncates the target, so the PDF is written again from the
                    // header.
                    FileStream newPdfStream = new FileStream(_targetFile, FileMode.Create, FileAccess.Write);
                    BinaryWriter writer = new BinaryWriter(newPdfStream);

                    writer.Write(Encoding.Latin1.GetBytes("%PDF-1.4\r%âãÏÓ\r\n"));
                    // The running offset starts at the header's byte count, and every later write
                    // adds its own bytes to it.
                    int previousSize = (int)writer.BaseStream.Length;

                    // Objects are written in ascending ID order. Each one gets a leading and a
                    // trailing carriage return, and its recorded offset points at that leading
                    // byte.
                    foreach (PdfObject currentObj in LoadedPdfObjects.OrderBy(o => o.ObjectID))
                    {
                        currentObj.xrefStart = previousSize;
                        byte[] imageBytes = Encoding.Latin1.GetBytes("\r" + currentObj.Content + "\r");
                        previousSize += imageBytes.Count();
                        writer.Write(imageBytes);
                    }

                    // Add first background image
                    int prevPos = (int)writer.BaseStream.Length;

                    // /DCTDecode tells the reader the stream holds JPEG data, so RawPdfImageData
                    // must be JPEG bytes. /Length is their exact byte count.
                    var contentStartBytes = "\r" + imageObjectNumber.ToString() + " 0 obj\r\n" +
                        "<<\r\n" +
                        "/Type /XObject\r\n" +
                        "/Subtype /Image\r\n" +
                        "/Width " + imageSize.Width + "\r\n" +
                        "/Height " + imageSize.Height + "\r\n" +
                        "/ColorSpace /DeviceRGB\r\n" +
                        "/BitsPerComponent 8\r\n" +
                        "/Length " + pdfRawBackgroundImageData.Length + "\r\n" +
                        "/Filter /DCTDecode\r\n" +
                        ">>\r\n" +
                        "stream\r";

                    byte[] imageStart = Encoding.Latin1.GetBytes(contentStartBytes);
                    writer.Write(imageStart);

                    writer.Write(pdfRawBackgroundImageData);

                    byte[] endImage = Encoding.Latin1.GetBytes("endstream\rendobj\r");
                    writer.Write(endImage);

                    // Advances the running offset by exactly the bytes just written, so that it
                    // still points at the next write position.
                    previousSize += imageStart.Count();
                    previousSize += pdfRawBackgroundImageData.Length;
                    previousSize += endImage.Count();

                    // The end of the first image is where the second image object starts, and it
                    // is used as that object's xref entry.
                    int prevPosEnd = (int)writer.BaseStream.Length;

                    // Add second background image
                    if (secondBackgroundImageRequired)
                    {
                        var contentStartBytes2 = "\r" + secondImageObjectNumber.ToString() + " 0 obj\r\n" +
                        "<<\r\n" +
                        "/Type /XObject\r\n" +
                        "/Subtype /Image\r\n" +
                        "/Width " + imageSizeSecondary.Width + "\r\n" +
                        "/Height " + imageSizeSecondary.Height + "\r\n" +
                        "/ColorSpace /DeviceRGB\r\n" +
                        "/BitsPerComponent 8\r\n" +
                        "/Length " + pdfRawBackgroundSecondaryImageData.Length + "\r\n" +
                        "/Filter /DCTDecode\r\n" +
                        ">>\r\n" +
                        "stream\r";

                        byte[] imageStart2 = Encoding.Latin1.GetBytes(contentStartBytes2);
                        writer.Write(imageStart2);

                        writer.Write(pdfRawBackgroundSecondaryImageData);

                        byte[] endImage2 = Encoding.Latin1.GetBytes("endstream\rendobj\r");
                        writer.Write(endImage2);

                        previousSize += imageStart2.Count();
                        previousSize += pdfRawBackgroundSecondaryImageData.Length;
                        previousSize += endImage2.Count();
                    }
                    // End of second background image

                    StringBuilder trailer = new StringBuilder();
                    trailer.Append("xref\r");
                    // The entry count is the parsed object count plus one or two image objects.
                    // For example, 12 objects with a secondary image gives "0 14".
                    trailer.Append("0 " + (LoadedPdfObjects.Count() + (secondBackgroundImageRequired == true ? 2 : 1)) + " \r");
                    trailer.Append("0000000000 65536 f \r");
                    foreach (PdfObject currentObj in LoadedPdfObjects)
                    {
                        // Entries follow the order in which the objects were parsed, and each
                        // offset is padded to ten digits.
                        trailer.Append(String.Format("{0} 00000 n \r", currentObj.xrefStart.ToString("0000000000")));
                    }
                    trailer.Append(string.Format("{0} 00000 n ", prevPos.ToString("0000000000")));
                    if (secondBackgroundImageRequired)
                    {
                        trailer.Append(string.Format("\r{0} 00000 n ", prevPosEnd.ToString("0000000000")));
                    }
                    trailer.Append("\r\rtrailer\r");
                    trailer.Append("<<\r");
                    // /Size uses the same count as the xref subsection header.
                    trailer.Append("/Size " + (LoadedPdfObjects.Count() + (secondBackgroundImageRequired == true ? 2 : 1)) + "\r");
                    trailer.Append("/Root " + pdfCatalogId + " 0 R \r");
                    trailer.Append(">>\r");
                    trailer.Append("startxref\r");
                    // previousSize is already the byte offset at which "xref" begins.
                    trailer.Append(previousSize.ToString() + "\r");
                    trailer.Append("%%EOF\r");
                    writer.Write(Encoding.Latin1.GetBytes(trailer.ToString()));

                    // Closing the writer flushes the buffered bytes to disk.
                    writer.Close();
                    newPdfStream.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure is only printed to the console; Export then goes on to check the
                // converter's result code.
                Console.WriteLine(ex.Message);
                return;
            }
        }

        /// <summary>
        /// FileMode.Append creates the file when it is missing and otherwise writes after its
        /// current end.
        /// </summary>
        public static void AppendAllBytes(string path, byte[] bytes)
        {
            using (var stream = new FileStream(path, FileMode.Append))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Copies an embedded assembly resource to a file on disk. A missing resource name makes
        /// GetManifestResourceStream return null, and the next line then throws.
        /// </summary>
        private void ExtractResource(string resource, string path)
        {
            // This method has no error handling, because if it's gonna fail, better that it fails loudly at once

            System.IO.Stream input = GetType().Assembly.GetManifestResourceStream(resource);
            // The buffer is sized from the resource stream's length and filled with a single Read
            // call.
            byte[] buffer = new byte[input.Length];
            input.Read(buffer, 0, buffer.Length);

            // UnauthorizedAccessException:  If your app doesn't have write-permissions to the specified path
            System.IO.File.WriteAllBytes(path, buffer);
        }

        /// <summary>
        /// Returns { width, height } in twips, taken from the RTF \paperw and \paperh control
        /// words, with defaults for any value not found.
        /// </summary>
        public static int[] GetPageSize(string fileName)
        {
            var fileContent = ExportFileController.GetContent(fileName);

            // The digits must be followed by a backslash. For example, "\paperw12240\" yields
            // 12240, but a value followed by a space or a line break falls back to the default.
            var match = Regex.Match(fileContent, @"\\paperw([0-9]+)\\");

            var paperw = 11909;

            if (match.Success)
            {
                paperw = int.Parse(match.Groups[1].Value);
            }

            var match2 = Regex.Match(fileContent, @"\\paperh([0-9]+)\\");

            var paperh = 16834;

            if (match2.Success)
            {
                paperh = int.Parse(match2.Groups[1].Value);
            }

            return new int[] { paperw, paperh };
        }

        /// <summary>
        /// Converts RTF bytes to PDF bytes in memory, with the same settings as Export but without
        /// a watermark or background images.
        /// </summary>
        public static byte[] ConvertBytes(byte[] input)
        {
            PdfMetamorphosis oPDFMetaMorphosis = new PdfMetamorphosis();
            oPDFMetaMorphosis.Serial = SERIAL;

            if (oPDFMetaMorphosis != null)
            {
                // Switch off compression
                oPDFMetaMorphosis.PdfSettings.Compression = false;

                // Activate All Fonts
                oPDFMetaMorphosis.PdfSettings.EmbedAllFonts = true;

                var result = oPDFMetaMorphosis.RtfToPdfConvertByte(input);

                return result;
            }

            return new byte[] { };
        }

        /// <summary>
        /// Convenience overloads that wrap a single file in a list. This one passes no printer and
        /// discards the returned printer name.
        /// </summary>
        public static void Print(string pdfFileName)
        {
            Print(new List<string> { pdfFileName }, null);
        }

        public static string Print(string pdfFileName, string printerName)
        {
            return Print(new List<string> { pdfFileName }, printerName);
        }

        /// <summary>
        /// Starts printing on a background thread and returns at once. The return value is the
        /// printer name, which is replaced by the dialog's choice when the dialog is shown and
        /// confirmed.
        /// </summary>
        public static string Print(List<string> pdfFiles, string printerName, bool directPrintNoDialog = false, int copyAmount = 1)
        {
            // Registry.GetValue returns null when the key is missing. The "as string" cast then
            // gives null, which the empty check below treats the same as an empty value.
            var acrobatPath = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe", "", "") as string;

            if (string.IsNullOrEmpty(acrobatPath))
            {
                acrobatPath = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Acrobat.exe", "", "") as string;
            }

            if (!string.IsNullOrEmpty(acrobatPath))
            {
                PrintWithAcrobatReader(pdfFiles, acrobatPath, printerName, directPrintNoDialog, copyAmount);
            }
            else
            {
                bool printOk = true;

                // The dialog is shown only when no reader executable was found and direct printing
                // was not requested.
                if (!directPrintNoDialog)
                {
                    // fallback to default print only when no acrobat
                    using (var dialog = new System.Windows.Forms.PrintDialog())
                    {
                        if (!string.IsNullOrEmpty(printerName))
                        {
                            dialog.PrinterSettings.PrinterName = printerName;
                        }
                        
                        dialog.AllowCurrentPage = false;
                        dialog.AllowPrintToFile = false;
                        dialog.AllowSelection = false;
                        dialog.AllowSomePages = false;

                        // A confirmed dialog overrides both the printer name and the copy count;
                        // cancelling skips printing entirely.
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            printerName = dialog.PrinterSettings.PrinterName;
                            copyAmount = dialog.PrinterSettings.Copies;
                        }
                        else
                        {
                            printOk = false;
                        }
                    }
                }

                if (printOk)
                {
                    PrintWithDefaultPrintToVerb(pdfFiles, copyAmount, printerName);
                }
            }

            return printerName;
        }

        /// <summary>
        /// Strips double quotes so that the name can be wrapped in quotes as a single argument;
        /// null stays null.
        /// </summary>
        private static string RemoveQuotes(string value)
        {
            return value == null ? null : value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Prints each file through the shell's PrintTo verb, once per copy, on a new thread.
        /// </summary>
        private static void PrintWithDefaultPrintToVerb(IEnumerable<string> pdfFiles, int copies, string printerName)
        {
            var aThread = new Thread(new ThreadStart(() =>
            {
                // Marked as a background thread, so it does not keep the application alive on
                // exit.
                Thread.CurrentThread.IsBackground = true;
                try
                {
                    foreach (string file in pdfFiles)
                    {
                        new IxriNo.DataWarehouse.Controller.ExceptionLog(String.Format("Notice: Printing file: {0}", file),
                                                IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.LogPath);

                        for (int i = 0; i < copies; i++)
                        {
                            // The file itself is the shell target, and the printer name is the
                            // verb's argument. A null printer name becomes an empty quoted
                            // argument.
                            var psi = new System.Diagnostics.ProcessStartInfo(file)
                            {
                                Arguments = "\"" + RemoveQuotes(printerName) + "\"",
                                CreateNoWindow = true,
                                WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                                UseShellExecute = true,
                                Verb = "PrintTo"
                            };

                            // Close releases the process handle without waiting for printing to
                            // finish.
                            System.Diagnostics.Process.Start(psi).Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The first exception stops all remaining files and copies; it is only logged.
                    new IxriNo.DataWarehouse.Controller.ExceptionLog(String.Format("Error: Unable to print. Message: {0}", ex.Message),
                        IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.LogPath);
                }
            }));

            aThread.Start();
        }

        /// <summary>
        /// Starts the reader once per file and copy on a new thread, then brings each new window to
        /// the front.
        /// </summary>
        private static void PrintWithAcrobatReader(IEnumerable<string> pdfFiles, string acrobatPath, string printerName,  bool directPrintNoDialog, int copyAmount)
        {
            var aThread = new Thread(new ThreadStart(() =>
            {
                Thread.CurrentThread.IsBackground = true;
                try
                {
                    foreach (string file in pdfFiles)
                    {
                        new IxriNo.DataWarehouse.Controller.ExceptionLog(String.Format("Notice: Printing file: {0}", file),
                            IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.LogPath);

                        for (int i = 0; i < copyAmount; i++)
                        {
                            var psi = new System.Diagnostics.ProcessStartInfo(acrobatPath);
                            var builder = new StringBuilder();

                            // Uses " /t " with the printer name only when direct printing was
                            // requested and a printer is known; otherwise it uses " /p " with the
                            // file alone.
                            if (directPrintNoDialog && !string.IsNullOrEmpty(printerName))
                            {
                                builder.Append(" /t ");
                            }
                            else
                            {
                                builder.Append(" /p ");
                            }

                            builder.AppendFormat(" \"{0}\" ", file);
                            if (directPrintNoDialog && !string.IsNullOrEmpty(printerName))
                            {
                                builder.Append(" \"" + RemoveQuotes(printerName) + "\" ");
                            }

                            psi.Arguments = builder.ToString();
                            psi.CreateNoWindow = true;
                            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            psi.UseShellExecute = true;

                            // With UseShellExecute, Process.Start can return null, and the window
                            // handling is then skipped for that copy.
                            var process = System.Diagnostics.Process.Start(psi);
                            if (process != null)
                            {
                                IntPtr acrobatHwnd = IntPtr.Zero;
                                // Polls at most 50 times with 100 ms pauses for a window owned by
                                // the new process.
                                for (int j = 0; j < 50; j++) // ~5 seconds max
                                {
                                    acrobatHwnd = FindWindowByProcessId(process.Id);
                                    if (acrobatHwnd != IntPtr.Zero)
                                        break;
                                    Thread.Sleep(100);
                                }
                                if (acrobatHwnd != IntPtr.Zero)
                                {
                                    // Restores the window first, so that SetForegroundWindow
                                    // brings a visible window to the front.
                                    ShowWindow(acrobatHwnd, SW_RESTORE);
                                    SetForegroundWindow(acrobatHwnd);
                                }

                                process.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    new IxriNo.DataWarehouse.Controller.ExceptionLog(String.Format("Error: Unable to print. Message: {0}", ex.Message),
                        IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.LogPath);
                }
            }));

            aThread.Start();
        }

        /// <summary>
        /// Returns the first top-level window whose owning process ID matches, or IntPtr.Zero when
        /// none does.
        /// </summary>
        private static IntPtr FindWindowByProcessId(int processId)
        {
            IntPtr foundWindow = IntPtr.Zero;
            // EnumWindows is synchronous, so the lambda and the captured foundWindow stay valid
            // until it returns.
            EnumWindows((hWnd, lParam) =>
            {
                GetWindowThreadProcessId(hWnd, out uint pid);
                if (pid == processId)
                {
                    foundWindow = hWnd;
                    return false; // stop
                }
                return true; // continue
            }, IntPtr.Zero);
            return foundWindow;
        }

        public static DocumentPaginator GetPaginatorFromRtf(string rtfFileName)
        {
            var str = ExportFileController.GetContent(rtfFileName);
            // The RTF text is turned back into bytes with Encoding.Default, because TextRange.Load
            // reads from a stream.
            var byteArray = Encoding.Default.GetBytes(str);

            var stream = new MemoryStream(byteArray);
            var fd = new FlowDocument();                
            var range = new TextRange(fd.ContentStart, fd.ContentEnd);

            // Loading into a range that spans the whole empty document replaces its content with
            // the parsed RTF.
            range.Load(stream, System.Windows.Forms.DataFormats.Rtf);

            // The paginator lays out pages from the FlowDocument's current page settings.
            return ((IDocumentPaginatorSource)fd).DocumentPaginator;
        }

        /// <summary>
        /// Merges the PDF files into one output file in the list's order.
        /// </summary>
        public static void MergePDFFileListToPDFFile(IList<string> fileNames, string fileName)
        {
            PdfMetamorphosis pdfMerger = new PdfMetamorphosis();
            pdfMerger.Serial = SERIAL;

            pdfMerger.MergePDFFileArrayToPDFFile(fileNames.ToArray(), fileName);
        }

        /// <summary>
        /// Renders the translated "GridSample" text as black bold 55-point Arial on a transparent
        /// bitmap sized to fit it.
        /// </summary>
        public static Bitmap CreateWatermark()
        {
            Bitmap bitmap = null;
            try
            {
                var sample = DataCollection.CurrentInstance.GetTranslation("GridSample");

                // Create image.
                bitmap = new Bitmap(1, 1);

                // The 1x1 bitmap exists only to get a Graphics object for MeasureString.
                Graphics graphics = Graphics.FromImage(bitmap);
                using (Font font = new Font("Arial", 55, FontStyle.Bold))
                {

                    SizeF sf = graphics.MeasureString(sample, font);

                    // Create new image with adequate width and height based upon measurements above.   
                    bitmap = new Bitmap((int)Math.Ceiling(sf.Width), (int)Math.Ceiling(sf.Height));
                    // The bitmap's size is the measurement rounded up; for example, 412.3 x 84.6
                    // becomes 413 x 85.
                    graphics = Graphics.FromImage(bitmap);
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    // Single-bit rendering draws glyph pixels fully black with no antialiasing, so
                    // every pixel of the transparent background stays fully clear.
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                    graphics.Clear(Color.Transparent);

                    graphics.DrawString(sample, font, Brushes.Black, 0, 0);
                    graphics.Flush();
                }
            } catch (Exception ex)
            {
                // On failure the exception is logged and the method returns whatever bitmap exists
                // at that point: null, the 1x1 measuring bitmap, or a partly drawn one.
                ex.Log();
            }

            return bitmap;
        }
    }

}
