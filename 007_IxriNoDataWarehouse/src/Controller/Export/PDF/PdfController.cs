/*
 * Edits PDF files as plain text. The file is read with Encoding.Latin1 so each byte becomes one
 * char. A regex cuts out objects of the form "N 0 obj ... endobj" into PdfObject items holding the
 * ID, the full text and the /Type. Changed or new objects are then written back with a rebuilt
 * header, cross-reference table and trailer. InjectImage adds a JPEG image object, links it into a
 * resource dictionary and appends drawing operators to one page's content stream; AttachZugferd
 * embeds an invoice XML file with XMP metadata and catalog entries; GetAttachments reads embedded
 * file streams back and inflates them where it can. New objects take IDs above the current highest
 * one, and XrefRows relies on each object's xrefStart having been set during writing.
 */
using IxriNo.DataWarehouse.Controller.Export.RTF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller.Export.PDF
{

    public static class PdfController
    {

        /// <summary>
        /// Crops the image, turns its bounds into PDF page units and hands it to the five-argument
        /// overload; page is 1-based here, since page - 1 is passed on as the 0-based index.
        /// </summary>
        public static void InjectImage(string pdfFilePath, System.Drawing.Image image , int page)
        {
            System.Drawing.GraphicsUnit sUnit = System.Drawing.GraphicsUnit.Pixel;
            System.Drawing.PointF pptTmpOrg;
            // CropImage returns the cropped bitmap and, through the out parameter, the crop's
            // top-left position in the source image; the crop's own size comes from GetBounds
            // below.
            System.Drawing.Bitmap crpImg = ImageController.CropImage(image as Bitmap, out pptTmpOrg);
            System.Drawing.RectangleF bndOrg = image.GetBounds(ref sUnit);
            System.Drawing.RectangleF bndTmp = crpImg.GetBounds(ref sUnit);
            bndTmp.X = pptTmpOrg.X;
            // PDF coordinates grow upward, so the crop's bottom edge is flipped against the
            // original image height.
            bndTmp.Y = bndOrg.Height - pptTmpOrg.Y - bndTmp.Height;
            // All four bounds values are divided by the same factor, e.g. a crop 744 px wide at X
            // 148.8 becomes 500 wide at X 100.
            float ratio = (float)1.488;
            bndTmp.Width = (bndTmp.Width / ratio);
            bndTmp.Height = (bndTmp.Height / ratio);
            bndTmp.X = (bndTmp.X / ratio);
            bndTmp.Y = (bndTmp.Y / ratio);
            // Foreground is always passed as the layer.
            InjectImage(pdfFilePath, crpImg, page - 1, bndTmp, Layer.Foreground);
        }

        /// <summary>
        /// z.B. "zugferd-invoice.xml"
        /// </summary>
        public static void AttachZugferd(string pdfFilePath, string attachmentFilePath)
        {
            // Rewrites the PDF in place: the whole file is parsed into objects, seven new objects
            // are appended after the highest ID, every Catalog object is extended, and the file is
            // written again from the object list alone. The attachment is embedded under the fixed
            // name in the filespec, not under the name of attachmentFilePath.
            try
            {
                var content = "";
                // Latin1 keeps a one-to-one byte/char mapping, so binary streams inside the file
                // survive the string round trip.
                using (var sr = new StreamReader(pdfFilePath, Encoding.Latin1))
                {
                    content = sr.ReadToEnd();
                }

                byte[] bAttachmentContentBytes;
                // The whole attachment is read into memory in one call, with its length cast to
                // int.
                using (FileStream fs = new FileStream(attachmentFilePath, FileMode.Open))
                using (BinaryReader br = new BinaryReader(fs))
                    bAttachmentContentBytes = br.ReadBytes((int)fs.Length);

                  // Parse PDF
                var pdfObjects = new List<PdfObject>();
                // Same split as ParsePdfObjects: generation 0 only, a lazy match up to the first
                // endobj, Content holding the whole match from the number to endobj, and Type the
                // first /Type name or an empty string.
                var matches = Regex.Matches(content, @"(\d*) 0 obj(.*?)endobj", RegexOptions.Singleline);
                foreach (Match match in matches)
                {
                    var pdfObject = new PdfObject();
                    pdfObject.ObjectID = int.Parse(match.Groups[1].ToString());
                    pdfObject.Content = match.Groups[0].ToString();
                    var ttMatch = Regex.Match(pdfObject.Content, @"\/Type([ ]?)\/([a-zA-Z]*)");
                    pdfObject.Type = ttMatch.Groups[2].ToString();

                    pdfObjects.Add(pdfObject);
                }

                // Add File
                var pdfObjectFileParams = new PdfObject() { ObjectID = pdfObjects.Max(o => o.ObjectID) + 1 };
                // This object and those below are written as-is, so each text ends with its own
                // "endobj".
                var strByte = pdfObjectFileParams.Content = pdfObjectFileParams.ObjectID + " 0 obj\r\n<<\r\n/Size " + bAttachmentContentBytes.Length + "\r\n/CreationDate (D:20190709154134+02'00')\r\n/ModDate (D:20190709154134+02'00')\r\n>>\r\nendobj";
                // IDs are handed out one by one from the current maximum, so with a highest
                // existing ID of 20 the new objects are 21 params, 22 file stream, 23 file
                // reference, 24 filespec, 25 names array, 26 name dictionary and 27 metadata.
                pdfObjects.Add(pdfObjectFileParams);
                {
                    var pdfObjectFileReferenceStream = new PdfObject();
                    pdfObjectFileReferenceStream.ObjectID = pdfObjects.Max(o => o.ObjectID) + 1;
                    pdfObjectFileReferenceStream.Type = "EmbeddedFile";
                    // The stream body is the attachment's bytes as Latin1 chars, so /Length (the
                    // byte count) equals the number of chars written; /Params links back to the
                    // size/date object.
                    var pdffilereferencestream = pdfObjectFileReferenceStream.Content =
                        pdfObjectFileReferenceStream.ObjectID + " 0 obj\r\n<<\r\n/Length " + bAttachmentContentBytes.Length + "\r\n/Type /EmbeddedFile\r\n/Subtype /text#2Fxml\r\n/Params " + pdfObjectFileParams.ObjectID + " 0 R\r\n>>\r\nstream\r\n" +
                        Encoding.Latin1.GetString(bAttachmentContentBytes) +
                        "\r\nendstream\r\nendobj";
                    pdfObjects.Add(pdfObjectFileReferenceStream);

                    // Add filereference 
                    var pdfObjectFileReference = new PdfObject();
                    pdfObjectFileReference.ObjectID = pdfObjects.Max(o => o.ObjectID) + 1;
                    // Both /F and /UF point at the same embedded stream object.
                    var pdfObjectFileReferenceT = pdfObjectFileReference.Content = pdfObjectFileReference.ObjectID + " 0 obj\r\n<<\r\n/F " + pdfObjectFileReferenceStream.ObjectID + " 0 R\r\n/UF " + pdfObjectFileReferenceStream.ObjectID + " 0 R\r\n>>\r\nendobj";
                    pdfObjects.Add(pdfObjectFileReference);

                    // Add filespec
                    var pdfObjectFilespec = new PdfObject() { ObjectID = pdfObjects.Max(o => o.ObjectID) + 1, Type = "Filespec" };
                    // The number written into the object header is the object's ObjectID.
                    var pdfObjectFilespecT = pdfObjectFilespec.Content = "" + pdfObjectFilespec.ObjectID + " 0 obj\r\n<<\r\n/Type /Filespec\r\n/F( zugferd-invoice.xml )\r\n/AFRelationship /Alternative\r\n/UF( zugferd-invoice.xml )\r\n/Desc( Invoice metadata conforming to ZUGFeRD standard \\(http://www.ferd-net.de/front_content.php?idcat=231&lang=4\\))\r\n/EF " + pdfObjectFileReference.ObjectID + " 0 R\r\n>>\r\nendobj";
                    // The filespec's /EF points at the reference dictionary, which in turn points
                    // at the stream.
                    pdfObjects.Add(pdfObjectFilespec);

                    // Name tree leaf holding one name/value pair: the attachment name and the
                    // filespec reference.
                    var pdfObjectAttachmentList = new PdfObject() { ObjectID = pdfObjects.Max(o => o.ObjectID) + 1 };
                    var pdfObjectAttachmentListT = pdfObjectAttachmentList.Content = pdfObjectAttachmentList.ObjectID + " 0 obj\r\n<<\r\n/Names [(zugferd-invoice.xml) " + pdfObjectFilespec.ObjectID + " 0 R]\r\n>>\r\nendobj";
                    pdfObjects.Add(pdfObjectAttachmentList);

                    // Name dictionary whose /EmbeddedFiles entry is the names array above; each
                    // catalog's /Names is pointed here.
                    var pdfObjectNameCatalog = new PdfObject() { ObjectID = pdfObjects.Max(o => o.ObjectID) + 1 };
                    var pdfObjectNameCatalogT = pdfObjectNameCatalog.Content = pdfObjectNameCatalog.ObjectID + " 0 obj\r\n<<\r\n/EmbeddedFiles " + pdfObjectAttachmentList.ObjectID + " 0 R\r\n>>\r\nendobj";
                    pdfObjects.Add(pdfObjectNameCatalog);

                    // Metadata
                    var pdfObjectMetadata = new PdfObject() { ObjectID = pdfObjects.Max(o => o.ObjectID) + 1 };
                    // XMP metadata stream declaring PDF/A part 3, conformance U, together with the
                    // invoice properties and the extension schema that defines them.
                    var pdfObjectMetadataT = pdfObjectMetadata.Content = pdfObjectMetadata.ObjectID + " 0 obj\r\n<<\r\n/Length 4121\r\n/Type /Metadata\r\n/Subtype /XML\r\n>>\r\n" +
                                    "stream\r\n" +
"<?xpacket begin=\"ï»¿\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\">\r\n" +
"   <rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">\r\n" +
"      <rdf:Description xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\" rdf:about=\"\">\r\n" +
"         <pdfaid:conformance>U</pdfaid:conformance>\r\n" +
"         <pdfaid:part>3</pdfaid:part>\r\n" +
"      </rdf:Description>\r\n" +
"      <rdf:Description xmlns:dc=\"http://purl.org/dc/elements/1.1/\" rdf:about=\"\">\r\n" +
"         <dc:creator>\r\n" +
"            <rdf:Seq>\r\n" +
"               <rdf:li>Ixrino</rdf:li>\r\n" +
"            </rdf:Seq>\r\n" +
"         </dc:creator>\r\n" +
"      </rdf:Description>\r\n" +
"      <rdf:Description xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\" rdf:about=\"\">\r\n" +
"         <xmp:CreatorTool>Ixrino</xmp:CreatorTool>\r\n" +
"         <xmp:CreateDate>2019-07-09T15:41:34+02:00</xmp:CreateDate>\r\n" +
"      </rdf:Description>\r\n" +
"      <rdf:Description xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\" rdf:about=\"\">\r\n" +
"         <pdf:Producer>Ixrino</pdf:Producer>\r\n" +
"      </rdf:Description>\r\n" +
"      <rdf:Description xmlns:zf=\"urn:zugferd:pdfa:CrossIndustryDocument:invoice:2p0#\" rdf:about=\"\">\r\n" +
"         <zf:ConformanceLevel>EN 16931</zf:ConformanceLevel>\r\n" +
"         <zf:DocumentType>INVOICE</zf:DocumentType>\r\n" +
"         <zf:DocumentFileName>zugferd-invoice.xml</zf:DocumentFileName>\r\n" +
"         <zf:Version>1.0</zf:Version>\r\n" +
"      </rdf:Description>\r\n" +
"      <rdf:Description xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"\r\n" +
"                       xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\"\r\n" +
"                       xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\"\r\n" +
"                       rdf:about=\"\">\r\n" +
"         <pdfaExtension:schemas>\r\n" +
"            <rdf:Bag>\r\n" +
"               <rdf:li rdf:parseType=\"Resource\">\r\n" +
"                  <pdfaSchema:schema>ZUGFeRD PDFA Extension Schema</pdfaSchema:schema>\r\n" +
"                  <pdfaSchema:namespaceURI>urn:zugferd:pdfa:CrossIndustryDocument:invoice:2p0#</pdfaSchema:namespaceURI>\r\n" +
"                  <pdfaSchema:prefix>zf</pdfaSchema:prefix>\r\n" +
"                  <pdfaSchema:property>\r\n" +
"                     <rdf:Seq>\r\n" +
"                        <rdf:li rdf:parseType=\"Resource\">\r\n" +
"                           <pdfaProperty:name>DocumentFileName</pdfaProperty:name>\r\n" +
"                           <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
"                           <pdfaProperty:category>external</pdfaProperty:category>\r\n" +
"                           <pdfaProperty:description>name of the embedded XML invoice file</pdfaProperty:description>\r\n" +
"                        </rdf:li>\r\n" +
"                        <rdf:li rdf:parseType=\"Resource\">\r\n" +
"                           <pdfaProperty:name>DocumentType</pdfaProperty:name>\r\n" +
"                           <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
"                           <pdfaProperty:category>external</pdfaProperty:category>\r\n" +
"                           <pdfaProperty:description>INVOICE</pdfaProperty:description>\r\n" +
"                        </rdf:li>\r\n" +
"                        <rdf:li rdf:parseType=\"Resource\">\r\n" +
"                           <pdfaProperty:name>Version</pdfaProperty:name>\r\n" +
"                           <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
"                           <pdfaProperty:category>external</pdfaProperty:category>\r\n" +
"                           <pdfaProperty:description>The actual version of the ZUGFeRD XML schema</pdfaProperty:description>\r\n" +
"                        </rdf:li>\r\n" +
"                        <rdf:li rdf:parseType=\"Resource\">\r\n" +
"                           <pdfaProperty:name>ConformanceLevel</pdfaProperty:name>\r\n" +
"                           <pdfaProperty:valueType>Text</pdfaProperty:valueType>\r\n" +
"                           <pdfaProperty:category>external</pdfaProperty:category>\r\n" +
"                           <pdfaProperty:description>The selected ZUGFeRD profile completeness</pdfaProperty:description>\r\n" +
"                        </rdf:li>\r\n" +
"                     </rdf:Seq>\r\n" +
"                  </pdfaSchema:property>\r\n" +
"               </rdf:li>\r\n" +
"            </rdf:Bag>\r\n" +
"         </pdfaExtension:schemas>\r\n" +
"      </rdf:Description>\r\n" +
"   </rdf:RDF>\r\n" +
"</x:xmpmeta>\r\n" +
"<?xpacket end=\"w\"?>\r\n" +
                        "endstream\rendobj";
                    // Metadata gets the highest new ID, so it is written last. Next, every object
                    // typed Catalog gets /MarkInfo, /Metadata and /Names entries inserted right
                    // after its "/Pages N 0 R" entry; a catalog without such an entry is left
                    // unchanged, and entries it already has are not removed.
                    pdfObjects.Add(pdfObjectMetadata);



                    // Catalog ändern
                    foreach (var catalog in pdfObjects.Where(o => o.Type == "Catalog"))
                        catalog.Content = Regex.Replace(catalog.Content, @"/Pages\s+\d+\s+0\s+R\s*", m => m.Value + "\r" +
                            "/MarkInfo <<\r\n/Marked true\r\n>>\r\n/Metadata " + pdfObjectMetadata.ObjectID + " 0 R\r\n/Names " + pdfObjectNameCatalog.ObjectID + " 0 R\r");



                    // Write file to page
                    var fs = new FileStream(pdfFilePath, FileMode.Create, FileAccess.Write);
                    // FileMode.Create truncates the source file; from here on only the parsed
                    // object list is written, so any text outside obj/endobj in the original, such
                    // as old xref sections and trailers, is dropped.
                    var bw = new BinaryWriter(fs);

                    var pdfHead = "%PDF-1.4\r%âãÏÓ\r\n";
                    bw.Write(Encoding.Latin1.GetBytes(pdfHead));
                    // The offset is measured after writing the header, so the header's byte length
                    // never has to be counted by hand.
                    var endOfHead = (int)bw.BaseStream.Length;

                    foreach (var c in pdfObjects.OrderBy(o => o.ObjectID))
                    {
                        // Each object's offset is recorded before its bytes are written; it points
                        // at the "\r" written in front of the object text.
                        c.xrefStart = endOfHead;
                        var bytes = Encoding.Latin1.GetBytes("\r" + c.Content);
                        endOfHead += bytes.Count();

                        bw.Write(bytes);
                    }

                    // build xref
                    var sbXref = new StringBuilder();
                    // The free entry for object 0 is followed by one row per object number up to
                    // the highest ID.
                    sbXref.Append("\n\nxref\n0 " + (pdfObjects.Max(o => o.ObjectID) + 1) + " \n0000000000 65536 f \n");
                    // XrefRows reads the xrefStart values set in the loop above, so it must run
                    // after that loop.
                    sbXref.Append(XrefRows(pdfObjects, "\n"));
                    // startxref is endOfHead + 2 because sbXref opens with two "\n" before "xref";
                    // e.g. objects ending at byte 5000 give startxref 5002.
                    sbXref.Append("\ntrailer\n<<" +
                                "\r/Size " + (pdfObjects.Max(o => o.ObjectID) + 1) +
                                "\r/Root " + pdfObjects.First(o => o.Type == "Catalog").ObjectID +
                                $" 0 R\r>>\rstartxref\r{endOfHead + 2}" +
                                "\r%%EOF");

                    bw.Write(Encoding.Latin1.GetBytes(sbXref.ToString()));

                    bw.Close();
                    fs.Close();

                }
            }
            catch (Exception ex)
            {
                // Any failure is written to the console and passed on to the caller; a failure
                // during writing can leave the file truncated.
                Console.WriteLine(ex.Message);
                // throw; rethrows the same exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Draws the image onto the 0-based page as a JPEG XObject named /SignImage and saves the
        /// PDF in place. Pages are the objects of /Type /Page sorted by object ID, not by page-tree
        /// order, and an index past the last page throws. Nothing is written when the page has no
        /// "Contents N 0" entry or that object is not found.
        /// </summary>
        public static void InjectImage(string pdfFilePath, System.Drawing.Image image, int page, System.Drawing.RectangleF bounds, Layer injectionLayer)
        {
            List<PdfObject> pdfObjects = ParsePdfObjects(ReadFile(pdfFilePath));
            PdfObject pdfPage = pdfObjects.Where(o => o.Type == "Page").OrderBy(o => o.ObjectID).ToList()[page];
            if (pdfPage != null)
            {
                // Only a single "Contents N 0" reference matches, so a page whose /Contents is an
                // array of streams is not handled here.
                Match contentReferenceMatch = Regex.Match(pdfPage.Content, @"Contents ([0-9]*) 0");
                if (contentReferenceMatch.Success)
                {
                    PdfObject pdfPageContent = pdfObjects.FirstOrDefault(o => o.ObjectID == contentReferenceMatch.Groups[1].Value.ToInt());
                    // The resource dictionary is the first object in file order that contains both
                    // "ProcSet" and "XObject"; it is not looked up from this page's /Resources.
                    PdfObject pdfResource = pdfObjects.FirstOrDefault(o => o.Content.Contains("ProcSet") && o.Content.Contains("XObject"));
                    if (pdfPageContent != null)
                    {
                        PdfObject imagePdfObject = new PdfObject();
                        PdfObject resourcePdfObject = new PdfObject();
                        // The image takes the next free ID. The resource regex below only matches
                        // an XObject dictionary holding names, digits and spaces, e.g. "XObject
                        // <</Im1 5 0 R>>" becomes "XObject <</Im1 5 0 R/SignImage 12 0 R>>" for
                        // image ID 12; with no match the content is unchanged.
                        imagePdfObject.ObjectID = pdfObjects.Max(o => o.ObjectID) + 1;
                        resourcePdfObject.ObjectID = pdfObjects.Max(o => o.ObjectID) + 2;

                        byte[] jpegBytes = new byte[] { };
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Saved as JPEG whatever the source format, matching the /DCTDecode
                            // filter in the header below.
                            image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                            jpegBytes = ms.ToArray();
                        }

                        // add image to file resources
                        pdfResource.Content =
                            Regex.Replace(pdfResource.Content,
                                          @"XObject <<([\/a-zA-Z0-9 ]*)>>",
                                          "XObject <<$1/SignImage " + imagePdfObject.ObjectID.ToString() + " 0 R>>");


                        // write image object
                        Stream mem = new MemoryStream();
                        BinaryWriter binWriter = new BinaryWriter(mem);

                        // Width and Height are the image's pixel size; the /Mask colour-key range
                        // 250–255 on each of R, G and B makes near-white pixels transparent when
                        // drawn.
                        string imgHeader = $"\r{imagePdfObject.ObjectID} 0 obj\r\n<<\r\n/Type /XObject\r\n/Subtype /Image\r\n/Width {image.Size.Width}" +
                                           $"\r\n/Height {image.Size.Height}\r\n/Interpolate false" +
                                           $"/ColorSpace /DeviceRGB/Mask [250 255 250 255 250 255]" +
                                           $"\r\n/BitsPerComponent 8\r\n/Length {jpegBytes.Length}" +
                                           $"\r\n/Filter /DCTDecode\r\n>>\r\nstream\r";
                        byte[] imgHeaderBytes = Encoding.Latin1.GetBytes(imgHeader);
                        // Header, raw JPEG bytes and footer are written as bytes, so the JPEG data
                        // is never passed through a text encoding before being read back.
                        binWriter.Write(imgHeaderBytes);
                        binWriter.Write(jpegBytes);
                        byte[] imgFooterBytes = Encoding.Latin1.GetBytes("endstream\rendobj\r");
                        binWriter.Write(imgFooterBytes);
                        binWriter.Flush();
                        mem.Position = 0;
                        mem.Seek(0, SeekOrigin.Begin);
                        var bytes = new byte[mem.Length];
                        mem.Read(bytes, 0, (int)mem.Length);
                        // The JPEG bytes are turned into a string with Encoding.Latin1 so they
                        // survive the round trip through WriteObjectsToFile unchanged.
                        imagePdfObject.Content = Encoding.Latin1.GetString(bytes);


                        pdfObjects.Add(imagePdfObject);
                        // The page stream's closing "endstream\rendobj" is cut off and put back
                        // after the new operators: empty text blocks that set a text matrix, then
                        // q, a cm matrix mapping the unit image square onto bounds, "/SignImage
                        // Do" and Q. E.g. bounds 100.7 x 50 at (30, 40) give "100.000 0 0 50.000
                        // 30 40 cm", since the values are truncated to int.
                        pdfPageContent.Content = pdfPageContent.Content.Replace("endstream\rendobj",
                                                                                        "") + "BT \r\n" +
                                                                                        "1 0 0 1 .000 841.900 Tm \r\n" +
                                                                                        "ET \r" + "q \r" + (int)bounds.Width + ".000 0 0 " + (int)bounds.Height + ".000 " + (int)bounds.X + " " + (int)bounds.Y + " cm\r\n/SignImage Do\r\nQ \r\nBT \r\n" +
                                                                                        "1 0 0 1 .000 -.105 Tm\r\n" +
                                                                                         "ET \r" + "endstream\rendobj";

                        // Rewrites the whole file from the object list, including the changed
                        // resource and page objects.
                        WriteObjectsToFile(pdfObjects, pdfFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text of each embedded-file stream found. Each is inflated as zlib data when
        /// that succeeds and otherwise kept as the raw Latin1 text.
        /// </summary>
        public static List<PdfAttachment> GetAttachments(string fileName)
        {
            List<PdfAttachment> list = new List<PdfAttachment>();
            List<PdfObject> pdfObjects = ParsePdfObjects(ReadFile(fileName));
            foreach (PdfObject pdfObject in pdfObjects)
            {
                // The first pass needs the data framed by "stream\n" and "\nendstream", so those
                // line breaks are not part of the content.
                var embeddedFileMatch = Regex.Match(pdfObject.Content, @"\/EmbeddedFile([\s\S]*)stream\n([\s\S]*)\nendstream");
                if (embeddedFileMatch.Success)
                {
                    string content = embeddedFileMatch.Groups[2].Value;
                    try
                    {
                        // Decompress throws on data shorter than 2 bytes and can throw on data
                        // that is not deflate-compressed; the empty catch keeps the undecoded
                        // text.
                        content = Decompress(Encoding.Latin1.GetBytes(content));
                    }
                    catch (Exception)
                    {

                    }
                    list.Add(new PdfAttachment { Content = content });

                }
            }

            // The loose pass runs only when the strict pattern found nothing; it allows any line
            // breaks, and those stay in the content passed to Decompress.
            if (list.Count == 0)
            {
                foreach (PdfObject pdfObject in pdfObjects)
                {
                    var embeddedFileMatch = Regex.Match(pdfObject.Content, @"\/EmbeddedFile([\s\S]*)stream([\s\S]*)endstream");
                    if (embeddedFileMatch.Success)
                    {
                        string content = embeddedFileMatch.Groups[2].Value;
                        try
                        {
                            content = Decompress(Encoding.Latin1.GetBytes(content));
                        }
                        catch (Exception)
                        {

                        }
                        list.Add(new PdfAttachment { Content = content });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Flate streams in PDF are zlib-wrapped; skipping the 2-byte zlib header leaves raw
        /// deflate data for DeflateStream, and the trailing checksum after the deflate end is never
        /// read.
        /// </summary>
        private static string Decompress(byte[] input)
        {
            byte[] contentTrimmed = new byte[input.Length - 2];
            Array.Copy(input, 2, contentTrimmed, 0, contentTrimmed.Length);
            using (MemoryStream output = new MemoryStream())
            {
                using (MemoryStream compressedInput = new MemoryStream(contentTrimmed))
                {
                    using (DeflateStream deflateStream = new DeflateStream(compressedInput, CompressionMode.Decompress))
                    {
                        deflateStream.CopyTo(output);
                    }
                }
                // Inflated data is read as UTF-8 while uncompressed attachments keep the
                // Encoding.Latin1 text.
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }
        /// <summary>
        /// Latin1 maps each file byte to exactly one char, which every offset calculation in this
        /// class depends on.
        /// </summary>
        public static string ReadFile(string fileName)
        {
            string str;
            using (StreamReader streamReader = new StreamReader(fileName, Encoding.Latin1))
                str = streamReader.ReadToEnd();
            return str;
        }
        /// <summary>
        /// Splits the file text into objects; an object number that appears twice in the file
        /// yields two entries.
        /// </summary>
        private static List<PdfObject> ParsePdfObjects(string sourceContent)
        {
            List<PdfObject> pdfObjects = new List<PdfObject>();
            // Lazy matching ends each object at the first "endobj", and Singleline lets "." span
            // line breaks.
            MatchCollection matchCollection = Regex.Matches(sourceContent, @"(\d*) 0 obj(.*?)endobj", RegexOptions.Singleline);
            foreach (Match objectMatch in matchCollection)
            {
                var pdfObject = new PdfObject();
                pdfObject.ObjectID = int.Parse(objectMatch.Groups[1].ToString());
                pdfObject.Content = objectMatch.Groups[0].ToString();
                // Type is the first /Type name in the object text, so a nested dictionary
                // appearing earlier can decide it; with no /Type it is an empty string.
                Match typeMatch = Regex.Match(pdfObject.Content, "\\/Type([ ]?)\\/([a-zA-Z]*)");
                pdfObject.Type = typeMatch.Groups[2].ToString();
                pdfObjects.Add(pdfObject);
            }

            return pdfObjects;
        }

        private static void WriteObjectsToFile(List<PdfObject> objects, string targetFileName)
        {
            // FileMode.Create truncates the target, so the file ends up holding only the objects
            // in the list.
            FileStream fileStream = new FileStream(targetFileName, FileMode.Create, FileAccess.Write);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            // No line break follows the header; each object begins with the "\r" added below
            // instead.
            binaryWriter.Write(Encoding.Latin1.GetBytes("%PDF-1.4\r%âãÏÓ"));
            int xrefTableStart = (int)binaryWriter.BaseStream.Length;
            foreach (PdfObject pdfObject in objects.OrderBy(o => o.ObjectID))
            {
                pdfObject.xrefStart = xrefTableStart;
                // Encoding.Latin1 is used both for reading and writing, so each byte of the
                // source file maps to one char and back; the byte count of this string is the true
                // file offset advance.
                byte[] bytes = Encoding.Latin1.GetBytes("\r" + pdfObject.Content);
                xrefTableStart += bytes.Count();
                binaryWriter.Write(bytes);
            }
            StringBuilder stringBuilder = new StringBuilder();
            // The table starts at object 0 and lists one row per object number up to the highest
            // ID; missing numbers are listed as free.
            stringBuilder.Append("\nxref\r0 " + (objects.Max(o => o.ObjectID) + 1).ToString() + " \n0000000000 65536 f \n");
            stringBuilder.Append(XrefRows(objects, "\r"));
            // The startxref value is the offset after the last object plus 1, which skips the
            // "\n" of "\nxref" and points at the table keyword; the root is the first object whose
            // /Type is Catalog, and First throws if there is none.
            stringBuilder.Append("trailer\n<</Size " + (objects.Max(o => o.ObjectID) + 1).ToString() + "/Root " + objects.First(o => o.Type == "Catalog").ObjectID + " 0 R" + ">>\r\n" + "startxref\r\n" + (xrefTableStart + 1).ToString() + "\r\n" + "%%EOF");
            binaryWriter.Write(Encoding.Latin1.GetBytes(stringBuilder.ToString()));
            binaryWriter.Close();
            fileStream.Close();
        }
        
        /// <summary>
        /// Builds rows for IDs 1 through the maximum, while object 0's free row is written by the
        /// caller. A used row is the 10-digit offset, generation 00000 and "n", e.g. offset 1234
        /// gives "0000001234 00000 n ". With a one-char lineEnd each row is 20 bytes, as the xref
        /// format needs, and IDs with no object get a free row.
        /// </summary>
        private static string XrefRows(List<PdfObject> objects, string lineEnd)
        {
            StringBuilder rows = new StringBuilder();
            int maxId = objects.Max(o => o.ObjectID);
            for (int id = 1; id <= maxId; id++)
            {
                // LastOrDefault means that, for duplicate IDs, the later object's offset is the
                // one listed.
                PdfObject pdfObject = objects.LastOrDefault(o => o.ObjectID == id);
                rows.Append(pdfObject != null
                    ? pdfObject.xrefStart.ToString("0000000000") + " 00000 n " + lineEnd
                    : "0000000000 65535 f " + lineEnd);
            }
            return rows.ToString();
        }

        /// <summary>
        /// Layer the image is meant to go on; the first InjectImage overload always passes
        /// Foreground.
        /// </summary>
        public enum Layer
        {
            Background,
            Foreground
        }
    }

}
