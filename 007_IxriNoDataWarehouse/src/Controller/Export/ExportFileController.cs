/*
 * Provides static helpers for the export workflow: converting strings and files to and from bytes,
 * writing export output to disk and optionally opening it through the shell, escaping text for RTF
 * and SQL, and moving RTF between WPF flow documents and byte arrays. UploadOutputToSource
 * attaches a written export file as a document to the business object that produced it, and uses
 * CreateDocumentForType to build that document from a temporary copy of the file.
 * CreateArchiveFile writes a one-row CSV beside an exported file that describes its source. The
 * file-name helpers clean or shorten names and paths. No state is kept between calls.
 */
namespace IxriNo.DataWarehouse.Controller.Export
{
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.Core.Storing;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using DocumentReference = IxriNo.DataWarehouse.Models.Storable.DocumentReference;

    /// <summary>
    /// Every member is static, so callers never need an instance.
    /// </summary>
    public class ExportFileController
    {
        /// <summary>
        /// Copies the string's UTF-16 code units into the array as raw memory, two bytes per char,
        /// with no encoding step and no byte order mark. For example "AB" gives 4 bytes. A null
        /// string yields an empty array, and GetStringFromBytes reverses the conversion.
        /// </summary>
        public static byte[] GetStringBytes(string str)
        {
            if (str == null)
            {
                str = string.Empty;
            }

            var bytes = new byte[str.Length * sizeof(char)];

            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Reverses GetStringBytes by copying the bytes straight into a char buffer. The char count
        /// is rounded up, so 3 bytes give 2 chars, and the last char is built from one byte plus a
        /// zero byte. Null input returns an empty string.
        /// </summary>
        public static string GetStringFromBytes(byte[] bytes)
        {
            var result = string.Empty;
            if (bytes != null)
            {
                var arr = new char[(int)Math.Ceiling((decimal)bytes.Length / sizeof(char))];

                Buffer.BlockCopy(bytes, 0, arr, 0, bytes.Length);
                return new string(arr);
            }

            return result;
        }

        /// <summary>
        /// Reads the whole file in one ReadBytes call, with the stream length cast to int. A
        /// missing file throws from the FileStream constructor.
        /// </summary>
        public static byte[] GetFileBytes(string filePath)
        {
            byte[] data = null;

            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var br = new BinaryReader(fs))
                {
                    data = br.ReadBytes((int)fs.Length);
                }
            }

            return data;
        }

        /// <summary>
        /// A call with two arguments binds to this overload rather than to the one with the
        /// optional flag, so it also opens the file afterwards.
        /// </summary>
        public static void StoreFile(byte[] content, string fileNamePath)
        {
            ExportFileController.StoreBytesToFileAndOpen(content, fileNamePath);
        }

        public static void StoreFile(byte[] content, string fileNamePath, bool openByDefaultApplication = true)
        {
            ExportFileController.StoreBytesToFileAndOpen(content, fileNamePath, openByDefaultApplication);
        }

        /// <summary>
        /// Here filePath is the directory, and Path.Combine joins it with fileName.
        /// </summary>
        public static void StoreFile(byte[] content, string filePath, string fileName, bool openByDefaultApplication = true)
        {
            var fileNamePath = Path.Combine(filePath, fileName);
            ExportFileController.StoreBytesToFileAndOpen(content, fileNamePath, openByDefaultApplication);
        }

        /// <summary>
        /// Unlike the byte overloads, this text overload creates the target directory first and
        /// writes with the given encoding. Directory.Create does nothing when the directory already
        /// exists.
        /// </summary>
        public static void StoreFile(string content, string fileNamePath, Encoding encoding, bool openByDefaultApplication = true)
        {
            var fi = new FileInfo(fileNamePath);
            fi.Directory.Create();
            File.WriteAllText(fileNamePath, content, encoding);

            if (openByDefaultApplication)
            {
                OpenFileByDefaultApplication(fileNamePath);
            }
        }

        /// <summary>
        /// Passing true lets StreamReader choose the encoding from a byte order mark, and it falls
        /// back to UTF-8 when the file has none.
        /// </summary>
        public static string GetContent(string filePath)
        {
            var result = string.Empty;

            using (StreamReader reader = new StreamReader(filePath, true))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        /// <summary>
        /// Turns every RTF hex escape \'5c in the input into a forward slash and leaves other
        /// escapes as they are. Null input throws.
        /// </summary>
        public static string RtfUnescapeString(string input)
        {
            return input.Replace("\\'5c", "/");
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, so O'Brien
        /// becomes O''Brien. With escapeBackslash set, each backslash is doubled as well. Null
        /// stays null.
        /// </summary>
        public static string EscapeSqlString(string input, bool escapeBackslash)
        {
            if (input == null)
            {
                return null;
            }

            input = input.Replace("'", "''");
            if (escapeBackslash)
            {
                input = input.Replace(@"\", @"\\");
            }

            return input;
        }

        public static string GetRtfUnicodeEscapedString(string input, bool createNewLines = true)
        {
            if (input == null)
            {
                input = string.Empty;
            }

            var sr = new StringBuilder();
            // A real CRLF is replaced before a lone LF, so each Windows line break becomes one
            // \line with no stray CR left behind. The middle step handles the literal
            // four-character text backslash-r-backslash-n. The inserted \line words are ASCII and
            // pass through the loop below unchanged.
            if (createNewLines)
            {
                input = input.Replace("\r\n", @" \line ");
                input = input.Replace(@"\r\n", @" \line ");
                input = input.Replace("\n", @" \line ");
            }

            foreach (var c in input)
            {
                if (c <= 0x7f)
                {
                    sr.Append(c);
                }
                else
                {
                    sr.Append("\\u" + Convert.ToUInt32(c) + "?");
                }
            }

            return sr.ToString();
        }

        /// <summary>
        /// Turns the literal four-character text backslash-r-backslash-n into a real CRLF line
        /// break. Null becomes an empty string.
        /// </summary>
        public static string ConvertLines(string input)
        {
            if (input == null)
            {
                input = string.Empty;
            }

            return input.Replace(@"\r\n", "\r\n");
        }

        /// <summary>
        /// Saves the range as RTF into memory and returns the bytes. It returns null when the range
        /// cannot save RTF.
        /// </summary>
        public static byte[] GetRtfDocumentBytes(TextRange contentTextRange)
        {
            byte[] convertedDocument = null;
            if (contentTextRange.CanSave(DataFormats.Rtf))
            {
                using (var ms = new MemoryStream())
                {
                    contentTextRange.Save(ms, DataFormats.Rtf);
                    convertedDocument = ms.ToArray();
                }
            }

            return convertedDocument;
        }

        /// <summary>
        /// Loads the RTF bytes over the whole document, replacing its content, and returns the
        /// range that spans it. When RTF loading is not supported, the document is left unchanged
        /// and the range is still returned.
        /// </summary>
        public static TextRange GetRtfDocumentTextRange(FlowDocument document, byte[] rtfDocumentBytes)
        {
            var textRange = new TextRange(document.ContentStart, document.ContentEnd);

            if (textRange.CanLoad(DataFormats.Rtf))
            {
                using (var ms = new MemoryStream(rtfDocumentBytes))
                {
                    textRange.Load(ms, DataFormats.Rtf);
                }
            }

            return textRange;
        }

        /// <summary>
        /// Saves the entire document as RTF and decodes the bytes with Encoding.Default. The code
        /// page that decoding uses depends on the runtime and the system settings.
        /// </summary>
        public static string GetRtfStringFromFlowDocument(FlowDocument document)
        {
            TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
            MemoryStream mStreamText = new MemoryStream();
            textRange.Save(mStreamText, DataFormats.Rtf);

            return Encoding.Default.GetString(mStreamText.ToArray());
        }

        /// <summary>
        /// UseShellExecute lets the operating system shell open the file with the application
        /// registered for its extension, instead of starting the file as an executable.
        /// </summary>
        public static void OpenFileByDefaultApplication(string fileNamePath)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileNamePath) { UseShellExecute = true });
        }
        
        /// <summary>
        /// Attaches the exported file as a document to the object that produced it and returns that
        /// document. It returns null when exportable is null or of a type not handled here. A
        /// packlist is first unwrapped to its process. Each branch builds the document through
        /// CreateDocumentForType with the matching owner type, adds it to the owner's Documents and
        /// calls UpdateDocuments. A barcode article attaches the document to its Article.
        /// </summary>
        public static Document UploadOutputToSource(DataCollection dataCollection, IExportable exportable, string filePath)
        {
            Document copyDocument = null;
            if (exportable != null)
            {
                if (exportable as PacklistExportable is PacklistExportable packlistExportable)
                {
                    exportable = packlistExportable.Process;
                }

                if (exportable as Process is Process process)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.Process, filePath);
                    process.Documents.Add(copyDocument);
                    process.UpdateDocuments();

                    // For invoice and credit-note variations, cancelled ones included, the new
                    // document also becomes the process receipt. The receipt hashcode is refreshed
                    // and an update event is raised for ReceiptDocument.
                    if (process.ProcessVariation.In(new ProcessVariation[] { ProcessVariation.Invoice, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.CancelledCreditNote }))
                    {
                        process.ReceiptDocument = copyDocument;
                        process.UpdateReceiptDocumentHashcode();
                        StorableEventDispatcher.Invoke(nameof(process.ReceiptDocument), process, EventType.Update);
                    }
                }
                else if (exportable as ArticleInstance is ArticleInstance articleInstance)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.ArticleInstance, filePath);
                    articleInstance.Documents.Add(copyDocument);
                    articleInstance.UpdateDocuments();
                }
                else if (exportable as BarcodeArticle is BarcodeArticle barcodeArticle)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.ArticleSummary, filePath);
                    barcodeArticle.Article.Documents.Add(copyDocument);
                    barcodeArticle.Article.UpdateDocuments();
                }
                else if (exportable as Customer is Customer customer)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.Customer, filePath);
                    customer.Documents.Add(copyDocument);
                    customer.UpdateDocuments();
                }
                else if (exportable as Supplier is Supplier supplier)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.Supplier, filePath);
                    supplier.Documents.Add(copyDocument);
                    supplier.UpdateDocuments();
                }
                else if (exportable as Crew is Crew crew)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.Crew, filePath);
                    crew.Documents.Add(copyDocument);
                    crew.UpdateDocuments();
                }
                else if (exportable as Transport is Transport transport)
                {
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.Transport, filePath);
                    transport.Documents.Add(copyDocument);
                    transport.UpdateDocuments();
                }
                else if (exportable as ProcessProjectProcessesGroup is ProcessProjectProcessesGroup processProjectProcessesGroup)
                {
                    // A group shares one document with its project and its processes. The document
                    // is stored once. Each owner then gets a DocumentReference that points at it,
                    // plus a clone marked as loaded from a reference and already stored, with the
                    // owner hashcode and owner type set to that owner.
                    copyDocument = ExportFileController.CreateDocumentForType(dataCollection, OwnerType.DocumentReference, filePath);
                    StoringProcessor.HandleStorable(copyDocument);
                    var documentReferences = new List<DocumentReference>();
                    var documentReference = new DocumentReference();
                    documentReference.IsLoaded = true;
                    documentReference.OwnerType = OwnerType.ProcessProjectProcessesGroup;
                    documentReference.OwnerHashcode = processProjectProcessesGroup.Hashcode;
                    documentReference.DocumentHashcode = copyDocument.Hashcode;
                    documentReferences.Add(documentReference);

                    var clone = new Document();
                    // Clone fills the instance passed by ref. A new Document is created for each
                    // owner, so each owner holds its own clone object.
                    copyDocument.Clone(ref clone, true);
                    clone.OwnerHashcode = processProjectProcessesGroup.Hashcode;
                    clone.DocumentReferenceOwnerHashcode = processProjectProcessesGroup.Hashcode;
                    clone.OwnerType = OwnerType.ProcessProjectProcessesGroup;
                    clone.IsLoadedFromDocumentReference = true;
                    clone.IsStored = true;
                    processProjectProcessesGroup.Documents.Add(clone);

                    documentReference = new DocumentReference();
                    documentReference.IsLoaded = true;
                    documentReference.OwnerType = OwnerType.ProcessProject;
                    documentReference.OwnerHashcode = processProjectProcessesGroup.ProcessProject.Hashcode;
                    documentReference.DocumentHashcode = copyDocument.Hashcode;
                    documentReferences.Add(documentReference);

                    clone = new Document();
                    copyDocument.Clone(ref clone, true);
                    clone.OwnerHashcode = processProjectProcessesGroup.ProcessProject.Hashcode;
                    clone.DocumentReferenceOwnerHashcode = processProjectProcessesGroup.ProcessProject.Hashcode;
                    clone.OwnerType = OwnerType.ProcessProject;
                    clone.IsLoadedFromDocumentReference = true;
                    clone.IsStored = true;
                    processProjectProcessesGroup.ProcessProject.Documents.Add(clone);

                    documentReferences.Add(documentReference);

                    // Entries whose Process is null are skipped, and each of the others gets a
                    // reference and a clone.
                    foreach (var processProjectProcessesGroupProcess in processProjectProcessesGroup.Processes)
                    {
                        if (processProjectProcessesGroupProcess.Process != null)
                        {
                            documentReference = new DocumentReference();
                            documentReference.OwnerType = OwnerType.Process;
                            documentReference.OwnerHashcode = processProjectProcessesGroupProcess.Process.Hashcode;
                            documentReference.DocumentHashcode = copyDocument.Hashcode;
                            documentReferences.Add(documentReference);

                            clone = new Document();
                            copyDocument.Clone(ref clone, true);
                            clone.OwnerHashcode = processProjectProcessesGroupProcess.Process.Hashcode;
                            clone.DocumentReferenceOwnerHashcode = processProjectProcessesGroupProcess.Process.Hashcode;
                            clone.OwnerType = OwnerType.Process;
                            clone.IsLoadedFromDocumentReference = true;
                            clone.IsStored = true;
                            processProjectProcessesGroupProcess.Process.Documents.Add(clone);
                        }
                    }

                    // The collected references are added to the data collection's list through
                    // AddUniqueRange and are then handed to StoringProcessor together.
                    dataCollection.DocumentReferences.AddUniqueRange(documentReferences);
                    StoringProcessor.HandleStorable(documentReferences);
                }
            }

            return copyDocument;
        }

        /// <summary>
        /// Copies filePath to a temporary file with the same file name, overwriting any existing
        /// one, and builds the document from that copy. The document is marked loaded but not
        /// stored, and the current user is recorded as creator and last modifier. The temporary
        /// copy is deleted before the document is returned.
        /// </summary>
        private static Document CreateDocumentForType(DataCollection dataCollection, OwnerType ownerType, string filePath)
        {
            var tempFileName = TempFileController.GetTempFileName(Path.GetFileName(filePath));
            File.Copy(filePath, tempFileName, true);

            var exportDocument = FileController.CreateDocument(ownerType, dataCollection.Configuration, dataCollection.Client, tempFileName);
            exportDocument.IsStored = false;
            exportDocument.IsLoaded = true;
            exportDocument.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            exportDocument.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            if (File.Exists(tempFileName))
            {
                File.Delete(tempFileName);
            }

            return exportDocument;
        }

        /// <summary>
        /// Writes a semicolon-separated CSV with one header row and one data row beside filePath,
        /// using the same base name; C:\out\Offer 12.pdf gets C:\out\Offer 12.csv. The CSV
        /// describes the exported process or device check protocol. Packlist and rapport wrappers
        /// are unwrapped to their process, and the prefixed identifier replaces the process number.
        /// Any other type writes nothing.
        /// </summary>
        public static void CreateArchiveFile(DataCollection dataCollection, IExportable exportable, string filePath)
        {
            string exportableIdentifier = null;
            if (exportable != null && exportable as PacklistExportable != null)
            {
                var process = ((PacklistExportable)exportable).Process;
                exportable = process;
                // Identifier 1001, for example, becomes PL-1001, which then fills the Process
                // number column.
                exportableIdentifier = string.Format("PL-{0}", process.Identifier);
            }

            if (exportable != null && exportable as RapportExportable != null)
            {
                var process = ((RapportExportable)exportable).Process;
                exportable = process;
                exportableIdentifier = string.Format("RA-{0}", process.Identifier);
            }

            if (exportable != null && exportable is Process)
            {
                var process = (Process)exportable;

                var fileName = Path.GetFileName(filePath);
                var sourceProcessIdentifier = process.SourceProcess != null ? process.SourceProcess.Identifier : string.Empty;
                var processType = process.ProcessType != null ? process.ProcessType.DisplayName : string.Empty;
                var processVariation = process.ProcessVariation != null ? process.ProcessVariation.DisplayName : string.Empty;
                var processIdentifier = process.Identifier;
                if (!string.IsNullOrEmpty(exportableIdentifier))
                {
                    processIdentifier = exportableIdentifier;
                }

                // A process without a date gets today's date in the configured short format.
                var processDate = process.Date != null ? process.Date.Value.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat) : DateTime.Now.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat);
                var processStatus = process.ProcessStatus != null ? process.ProcessStatus.DisplayName : string.Empty;
                var processPerson = process.Person != null ? process.Person.ToString() : string.Empty;
                var processPersonNumber = process.Person != null ? process.Person.CustomerNumber : string.Empty;
                var processPersonEmail = process.Person != null ? process.Person.Email : string.Empty;

                var csvFileName = Path.Combine(Path.GetDirectoryName(filePath), string.Format("{0}{1}", Path.GetFileNameWithoutExtension(filePath), ".csv"));
                // The CSV is written to a temporary file first. Any existing CSV of the same name
                // is then deleted and the temporary file copied into its place, so an earlier
                // archive file is replaced.
                var tempCsvFileName = TempFileController.GetTempFileName();

                var headerAndContennt = new List<string>();

                var headerResult = string.Format("\"File name\";\"Source process number\";\"Type\";\"Variation\";\"Process number\";\"Date\";\"Status\";\"Person\";\"Person number\";\"Person email\"");

                // Each value is wrapped in double quotes. The data row ends with a trailing
                // semicolon, and the header row does not.
                var result = string.Format("\"{0}\";\"{1}\";\"{2}\";\"{3}\";\"{4}\";\"{5}\";\"{6}\";\"{7}\";\"{8}\";\"{9}\";", fileName, sourceProcessIdentifier, processType, processVariation, processIdentifier, processDate, processStatus, processPerson, processPersonNumber, processPersonEmail);

                headerAndContennt.Add(headerResult);
                headerAndContennt.Add(result);
                // File.CreateText writes UTF-8 text.
                using (TextWriter file = File.CreateText(tempCsvFileName))
                {
                    foreach (var line in headerAndContennt)
                    {
                        file.WriteLine(line);
                    }
                }

                if (File.Exists(csvFileName))
                {
                    File.Delete(csvFileName);
                }

                File.Copy(tempCsvFileName, csvFileName);
                File.Delete(tempCsvFileName);
            }

            // Uses the same CSV layout as the process branch, with device check columns, and takes
            // the date from Created.
            if (exportable != null && exportable is DeviceCheckProtocol)
            {
                var deviceCheckProtocol = (DeviceCheckProtocol)exportable;

                var fileName = Path.GetFileName(filePath);
                var processIdentifier = deviceCheckProtocol.Identifier;
                var processDate = deviceCheckProtocol.Created.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat);
                var articleNumber = deviceCheckProtocol.Article != null ? deviceCheckProtocol.Article.ArticleNumber : string.Empty;
                var articleName = deviceCheckProtocol.Article != null ? deviceCheckProtocol.Article.Summary.Name : string.Empty;
                var articleSerial = deviceCheckProtocol.Article != null ? deviceCheckProtocol.Article.SerialNumber : string.Empty;
                var agent = deviceCheckProtocol.Agent != null ? deviceCheckProtocol.Agent.ToString() : string.Empty;
                var agentEmail = deviceCheckProtocol.Agent != null ? deviceCheckProtocol.Agent.Email : string.Empty;

                var csvFileName = Path.Combine(Path.GetDirectoryName(filePath), string.Format("{0}{1}", Path.GetFileNameWithoutExtension(filePath), ".csv"));
                var tempCsvFileName = TempFileController.GetTempFileName();

                var headerAndContennt = new List<string>();

                var headerResult = string.Format("\"File name\";\"Identifier\";\"Date\";\"Article number\";\"Article name\";\"Article serial\";\"Agent\";\"Agent email\"");

                var result = string.Format("\"{0}\";\"{1}\";\"{2}\";\"{3}\";\"{4}\";\"{5}\";\"{6}\";\"{7}\";", fileName, processIdentifier, processDate, articleNumber, articleName, articleSerial, agent, agentEmail);

                headerAndContennt.Add(headerResult);
                headerAndContennt.Add(result);
                using (TextWriter file = File.CreateText(tempCsvFileName))
                {
                    foreach (var line in headerAndContennt)
                    {
                        file.WriteLine(line);
                    }
                }

                if (File.Exists(csvFileName))
                {
                    File.Delete(csvFileName);
                }

                File.Copy(tempCsvFileName, csvFileName);
                File.Delete(tempCsvFileName);
            }
        }

        /// <summary>
        /// Replaces each character that Windows forbids in file names with an underscore, and does
        /// the same for line and paragraph breaks. Slashes are replaced too, so pass a bare file
        /// name, not a path. Null, empty or whitespace input is returned unchanged.
        /// </summary>
        public static string ClearFileNameForWindows(string sourceFileName)
        {
            var clearedFileName = sourceFileName;

            if (!string.IsNullOrWhiteSpace(clearedFileName))
            {
                clearedFileName = clearedFileName.Replace('<', '_');
                clearedFileName = clearedFileName.Replace('>', '_');
                clearedFileName = clearedFileName.Replace(':', '_');
                clearedFileName = clearedFileName.Replace('"', '_');
                clearedFileName = clearedFileName.Replace('/', '_');
                clearedFileName = clearedFileName.Replace('\\', '_');
                clearedFileName = clearedFileName.Replace('|', '_');
                clearedFileName = clearedFileName.Replace('?', '_');
                clearedFileName = clearedFileName.Replace('*', '_');

                // The two-character breaks are replaced before single CR and LF, so a CRLF pair
                // becomes one underscore. For example a\r\nb gives a_b rather than a__b.
                clearedFileName = clearedFileName.Replace("\n\r", "_");
                clearedFileName = clearedFileName.Replace("\r\n", "_");
                clearedFileName = clearedFileName.Replace('\n', '_');
                clearedFileName = clearedFileName.Replace('\r', '_');
                clearedFileName = clearedFileName.Replace('\u2028', '_'); // line separator
                clearedFileName = clearedFileName.Replace('\u2029', '_'); // paragraph separator
            }

            return clearedFileName;
        }

        /// <summary>
        /// Works like ClearFileNameForWindows but also replaces dots, so report.v2 becomes
        /// report_v2. There is no null check, so null input throws.
        /// </summary>
        public static string ClearFileNameForWindowsWithoutExtension(string sourceFileName)
        {
            var clearedFileName = sourceFileName
                                .Replace('<', '_')
                                .Replace('>', '_')
                                .Replace(':', '_')
                                .Replace('"', '_')
                                .Replace('/', '_')
                                .Replace('\\', '_')
                                .Replace('|', '_')
                                .Replace('?', '_')
                                .Replace('*', '_')
                                .Replace('.', '_')

                                .Replace("\n\r", "_")
                                .Replace("\r\n", "_")
                                .Replace('\n', '_')
                                .Replace('\r', '_')
                                .Replace('\u2028', '_')
                                .Replace('\u2029', '_');

            return clearedFileName;
        }
        /// <summary>
        /// Returns fullPath unchanged when it is null, empty, or at most maxLength characters long.
        /// Otherwise it keeps the directory and the extension and cuts the file name to fit the
        /// room left. When no room remains, it shows a save dialog and returns the path the user
        /// chose.
        /// </summary>
        public static string ShortenPath(string fullPath, int maxLength = 250)
        {
            string result = fullPath;
            if (!string.IsNullOrEmpty(fullPath))
            {
                if (fullPath.Length > maxLength)
                {
                    var directoryName = Path.GetDirectoryName(fullPath);
                    if (directoryName == null)
                    {
                        directoryName = string.Empty;
                    }

                    var fileName = Path.GetFileNameWithoutExtension(fullPath);
                    if (fileName == null)
                    {
                        fileName = string.Empty;
                    }

                    var extension = Path.GetExtension(fullPath);
                    if (extension == null)
                    {
                        extension = string.Empty;
                    }

                    bool openFileDialog = false;

                    // Both checks send the user to the dialog when the directory, separator and
                    // extension alone already reach maxLength.
                    if (directoryName.Length + 1 + extension.Length > maxLength)
                    {
                        openFileDialog = true;
                    }

                    // The 1 accounts for the directory separator. With maxLength 250, a
                    // 200-character directory and .pdf, the room left is 45, so an 80-character
                    // name is cut to 45 characters and the result is 250 characters long.
                    int restLength = maxLength - directoryName.Length - extension.Length - 1;
                    if (restLength <= 0)
                    {
                        openFileDialog = true;
                    }

                    if (openFileDialog)
                    {
                        // The dialog is seeded with the bare file name and extension. Whatever
                        // FileName holds when the dialog closes is returned as is, without
                        // shortening.
                        Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                        dialog.FileName = Path.Combine(new string[] { fileName + extension });
                        dialog.ShowDialog();
                        result = dialog.FileName;
                        return result;
                    }

                    string resultFileName = fileName;
                    if (fileName.Length > restLength)
                    {
                        resultFileName = fileName.Substring(0, restLength);
                    }

                    result = Path.Combine(directoryName, resultFileName + extension);
                }
            }

            return result;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file, and the directory must already exist. The
        /// stream is closed before the shell opens the file.
        /// </summary>
        private static void StoreBytesToFileAndOpen(byte[] content, string fileNamePath, bool openByDefaultApplication = true)
        {
            using (var fileStream = new FileStream(fileNamePath, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(content, 0, content.Length);
            }

            if (openByDefaultApplication)
            {
                OpenFileByDefaultApplication(fileNamePath);
            }
        }
    }
}
