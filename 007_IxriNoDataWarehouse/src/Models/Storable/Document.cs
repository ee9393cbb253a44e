/*
 * Represents a stored document row and its file content, and holds the database calls that read,
 * write and delete it. Static loaders run stored procedures through the data client and fill
 * Document instances with DefinitionReadDataReader. Instance methods Store, Update, UpdateFile and
 * Delete write back through the client captured at construction. LoadFile fetches file content on
 * demand from the database, the file system or a SharePoint site, depending on DocumentType.
 * Database blobs pass through GetCompressedFile on write and are LZMA-compressed unless the owner
 * type is Undefined or Template. A document reached through a document reference has
 * IsLoadedFromDocumentReference set, which makes the owner setters ignore assignments and makes
 * Clone and Delete use the reference's owner.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Maps to the documents table, with the creation and change timestamps held in the DateCreated
    /// and DateChanged columns that the Created and Changed properties below point at.
    /// </summary>
    [StorableClass(TableName = "documents", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "")]
    public class Document : StorableBase, IComparable, Models.Export.IExportable
    {

        /// <summary>
        /// Bytes per kilobyte, used by FileSizeView to turn Filesize into a KB figure.
        /// </summary>
        private const int DIVISOR_FILESIZE = 1024;

        /// <summary>
        /// Data client taken from the current DataCollection when the document is constructed;
        /// every instance method that queries or writes goes through it.
        /// </summary>
        protected Database _client;

        /// <summary>
        /// True once File has been assigned, either by the setter or by LoadFile; while it is set,
        /// LoadFile does nothing unless forceReload is passed.
        /// </summary>
        private bool _fileLoaded;

        #region Properties

        /// <summary>
        /// Re-exposes the base timestamps so they carry storable column names; both accessors read
        /// and write the base values directly.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created { get { return base.Created; } set { base.Created = value; } }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed { get { return base.Changed; } set { base.Changed = value; } }

        public bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }

        #region OwnerHashcode Property

        private string _ownerHaschode;

        [StorableProperty]
        public string OwnerHashcode
        {
            get
            {
                return _ownerHaschode;
            }
            set
            {
                // While the document came in through a reference, assignments are ignored and the
                // old value stays. To write it anyway the flag has to be cleared first, which
                // DefinitionReadDataReader does for OwnerType but not for this property.
                if (!IsLoadedFromDocumentReference)
                {
                    SetPropertyField(ref this._ownerHaschode, value, "OwnerHashcode");
                }
            }
        }


        #endregion

        #region OwnerType Property

        private OwnerType _ownerType;

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get
            {
                return _ownerType;
            }
            set
            {
                // Same guard as OwnerHashcode: reference-loaded documents keep their current owner
                // type.
                if (!IsLoadedFromDocumentReference)
                {
                    SetPropertyField(ref this._ownerType, value, "OwnerType");
                }
            }
        }

        #endregion

        #region File Property

        private byte[] _file;

        [StorableProperty]
        public byte[] File
        {
            get
            {
                // An unloaded document reads as an empty array rather than null, so callers check
                // Length to find out whether content is present.
                if (_file == null)
                {
                    return new byte[0];
                }
                return _file;
            }
            set
            {
                // New content marks the document as loaded and drops the cached compressed bytes,
                // which no longer match; code that wants to keep a compressed copy must assign
                // CompressedFile after File.
                SetPropertyField(ref _file, value, "File");
                _fileLoaded = true;
                CompressedFile = null;
            }
        }

        /// <summary>
        /// Cache of compressed content; null or empty tells GetCompressedFile to compress again.
        /// </summary>
        public byte[] CompressedFile { get; set; }

        /// <summary>
        /// Returns the bytes to store for File: raw content for Undefined and Template owners,
        /// otherwise the cached compressed bytes if present, else a fresh LZMA result.
        /// </summary>
        public byte[] GetCompressedFile()
        {
            byte[] fileBytes = File;
            // Undefined and Template owners get their content back unchanged, and IsCompressed
            // keeps whatever value it had.
            if (OwnerType.In(new OwnerType[] { OwnerType.Undefined, OwnerType.Template }))
            {
                return fileBytes;
            }

            bool compressed = false;
            // An empty cache array counts as no cache, so the content is compressed again.
            if (CompressedFile == null || CompressedFile.Length == 0)
            {
                // compressed reports whether the extension produced compressed output. Only then
                // is the result cached, and IsCompressed follows it so UpdateFile sends a flag
                // matching the bytes; the method returns whatever CompressLZMA gave back.
                fileBytes = fileBytes.CompressLZMA(out compressed);
                if (compressed)
                {
                    CompressedFile = fileBytes;
                }
                else
                {
                    CompressedFile = null;
                }
                IsCompressed = compressed;
                return fileBytes;
            }
            else
            {
                // A cached copy is returned as is and IsCompressed is not touched.
                return CompressedFile;
            }
        }

        #endregion

        #region Filename Property

        private string _filename;

        [StorableProperty]
        public string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                SetPropertyField(ref this._filename, value, "Filename");
            }
        }

        #endregion

        #region Filesize Property

        private long _filesize;

        [StorableProperty]
        public long Filesize
        {
            get
            {
                return _filesize;
            }
            set
            {
                SetPropertyField(ref this._filesize, value, "Filesize");
            }
        }

        #endregion

        #region RequiredDocumentDefinitionHashcode Property

        private string _requiredDocumentDefinitionHashcode;

        [StorableProperty]
        public string RequiredDocumentDefinitionHashcode
        {
            get
            {
                return _requiredDocumentDefinitionHashcode;
            }
            set
            {
                SetPropertyField(ref this._requiredDocumentDefinitionHashcode, value, "RequiredDocumentDefinitionHashcode");
            }
        }

        #endregion

        #region DocumentType Property

        private DocumentType _documentType;

        [StorableProperty(ColumnOverrideName = "DocumentType")]
        public DocumentType DocumentType
        {
            get
            {
                return _documentType;
            }
            set
            {
                SetPropertyField(ref this._documentType, value, "DocumentType");
            }
        }

        #endregion

        #region FilePath Property

        private string _filePath;

        [StorableProperty]
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                SetPropertyField(ref this._filePath, value, "FilePath");
            }
        }

        #endregion

        #region Commentary Property

        private string _commentary;

        [StorableProperty]
        public string Commentary
        {
            get
            {
                return _commentary;
            }
            set
            {
                SetPropertyField(ref _commentary, value, "Commentary");
            }
        }

        #endregion


        #region IsAttachment Property

        private bool _isAttachment;

        [StorableProperty]
        public bool IsAttachment
        {
            get
            {
                return _isAttachment;
            }
            set
            {
                SetPropertyField(ref _isAttachment, value, "IsAttachment");
            }
        }

        #endregion

        #region AttachmentSortNumber Property

        private int _attachmentSortNumber;

        [StorableProperty]
        public int AttachmentSortNumber
        {
            get
            {
                return _attachmentSortNumber;
            }
            set
            {
                SetPropertyField(ref _attachmentSortNumber, value, "AttachmentSortNumber");
            }
        }

        #endregion

        #region FileSha1 Property

        private string _fileSha1;

        [StorableProperty]
        public string FileSha1
        {
            get
            {
                return _fileSha1;
            }
            set
            {
                SetPropertyField(ref _fileSha1, value, "FileSha1");
            }
        }

        #endregion

        #region IsCompressed Property

        private bool _isCompressed;

        [StorableProperty]
        public bool IsCompressed
        {
            get
            {
                return _isCompressed;
            }
            // Only this class writes the flag: GetCompressedFile, DefinitionReadDataReader and
            // Clone.
            private set
            {
                SetPropertyField(ref _isCompressed, value, "IsCompressed");
            }
        }

        #endregion

		#region SignState Property

		private SignState _signState;

		[StorableProperty]
		public SignState SignState
		{
			get { return _signState; }
			set { SetPropertyField(ref _signState, value, "SignState"); }
		}

		#endregion

		#region SignNotice Property

		private string _signNotice;

		[StorableProperty]
		public string SignNotice
		{
			get { return _signNotice; }
			set { SetPropertyField(ref _signNotice, value, "SignNotice"); }
		}

		#endregion

		#region RawPdfImageData Property

		private byte[] _rawPdfImageData;

		public byte[] RawPdfImageData
		{
			get
			{
				// Built from File on first read and kept afterwards. Assigning File does not clear
				// it, so the image reflects the content at the time of that first read.
				if (_rawPdfImageData == null)
				{
                    _rawPdfImageData = Controller.FileController.GetRawPdfImageFromFileBytes(File);
                }
				return _rawPdfImageData;
			}
		}

		#endregion


		#endregion //Properties

		#region ControllerPassthrough

		public string FileSizeView
		{
			get
			{
				// Filesize and the divisor are whole numbers, so the division drops the remainder
				// before the decimal conversion: 1536 bytes shows as 1 KB and 1023 bytes as 0 KB.
				decimal sizeInKb = Filesize / DIVISOR_FILESIZE;
				return string.Format("{0} KB", sizeInKb);
			}
		}

		/// <summary>
		/// A document counts as required when it is linked to a required-document definition by
		/// hashcode.
		/// </summary>
		public bool IsRequiredDocument { get { return !string.IsNullOrEmpty(RequiredDocumentDefinitionHashcode); } }

        /// <summary>
        /// Writes the content to path, or to a new temporary file name when path is null or empty,
        /// and returns the file name used.
        /// </summary>
        public string GetTempFile(string path = null)
        {
            string tempFile = path;
            if (string.IsNullOrEmpty(tempFile))
            {
                tempFile = TempFileController.GetTempFileName();
            }

            // File never returns null, so in practice this loads the content when it is empty;
            // LoadFile itself skips the read if content was already assigned.
            if (File == null || File.Length == 0)
            {
                LoadFile();
            }
            System.IO.File.WriteAllBytes(tempFile, File);
            return tempFile;
        }

        /// <summary>
        /// Shortcuts over SignState; each one compares it with a single enum value.
        /// </summary>
        public bool SignNotRequried { get { return SignState == SignState.SignNotRequired; } }
        public bool WatitingToSign { get { return SignState == SignState.WaitingToSign; } }
        public bool Signed { get { return SignState == SignState.Signed; } }
        public bool Declined { get { return SignState == SignState.Declined; } }

        /// <summary>
        /// Each tooltip text is looked up in the current DataCollection's translations on every
        /// read.
        /// </summary>
        public string ToolTipDocumentWaitingToSign
        {
            get { return DataCollection.CurrentInstance.GetTranslation("ToolTipDocumentWaitingToSign"); }
        }

        public string ToolTipDocumentSigned
        {
            get { return DataCollection.CurrentInstance.GetTranslation("ToolTipDocumentSigned"); }
        }

        public string ToolTipDocumentDeclined
        {
            get { return DataCollection.CurrentInstance.GetTranslation("ToolTipDocumentDeclined"); }
        }

        #endregion //ControllerPassthrough


        //Document reference
        public bool IsLoadedFromDocumentReference { get; set; }
        /// <summary>
        /// Owner taken from the reference row when the document was loaded through a reference;
        /// Clone and Delete use these instead of OwnerHashcode and OwnerType in that case.
        /// </summary>
        public string DocumentReferenceOwnerHashcode { get; set; }
        public OwnerType DocumentReferenceOwnerType { get; set; }

        #region Initialisation and construction

        /// <summary>
        /// Configuration object for the application
        /// </summary>
        public static Configuration Configuration { get; set; }

        /// <summary>
        /// Clones the current document into a new instance
        /// </summary>
        /// <param name="clonedDocument"></param>
        /// <param name="keepOwner">Normaly true, but some cloning operations need document without specified owner(LoadDefaultDocuments)</param>
        public void Clone(ref Document clonedDocument, bool keepOwner = true)
        {
            // Copies into the caller's instance; the ref parameter is never reassigned, and
            // Hashcode is not copied, so the target keeps its own identity.
            clonedDocument.Filename = Filename;
            clonedDocument.Filesize = Filesize;
            // File must be set before CompressedFile because the File setter clears
            // CompressedFile; in the other order the copied compressed bytes would be wiped.
            // Setting File also marks the clone as loaded.
            clonedDocument.File = File;
            clonedDocument.CompressedFile = CompressedFile;
            clonedDocument.DocumentType = DocumentType;
            clonedDocument.FilePath = FilePath;
            clonedDocument.Commentary = Commentary;
            clonedDocument.IsAttachment = IsAttachment;
            clonedDocument.AttachmentSortNumber = AttachmentSortNumber;
            clonedDocument.FileSha1 = FileSha1;
            // The private setter is reachable here because the target is the same class.
            clonedDocument.IsCompressed = IsCompressed;
            clonedDocument.SignState = SignState;
            clonedDocument.SignNotice = SignNotice;
            clonedDocument.RequiredDocumentDefinitionHashcode = RequiredDocumentDefinitionHashcode;
            // Without keepOwner the clone keeps its constructor default of an Undefined owner. A
            // reference-loaded source hands over the referencing owner rather than the row's
            // owner, and the clone's setters still ignore both values if the clone itself is
            // flagged as reference-loaded.
            if (keepOwner)
            {
                if (IsLoadedFromDocumentReference)
                {
                    clonedDocument.OwnerType = DocumentReferenceOwnerType;
                    clonedDocument.OwnerHashcode = DocumentReferenceOwnerHashcode;
                }
                else
                {
                    clonedDocument.OwnerType = OwnerType;
                    clonedDocument.OwnerHashcode = OwnerHashcode;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Document"/> class.
        /// </summary>
        public Document()
        {
            // A fresh GUID in "N" format, 32 hex digits without hyphens; loaders overwrite it with
            // the stored hashcode.
            Hashcode = Guid.NewGuid().ToString("N");
            // Replaces the shared static Configuration with the current instance whenever a
            // document is constructed.
            Configuration = Configuration.Instance;

            _client = DataCollection.CurrentInstance.Client;

            // The reference flag is still false here, so the owner setter accepts this default.
            OwnerType = OwnerType.Undefined;
            DocumentType = DocumentType.Blob;
        }

        #endregion

        #region Loading document

        #region Definition

        /// <summary>
        /// Load the item definition
        /// </summary>
        public void Load()
        {
            try
            {
                // Reads the definition for Hashcode and copies each returned row into this
                // instance. With no row nothing changes; with several rows the last one wins.
                _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_GET_DEFINITION_BY_HASHCODE",
                                    command =>
                                    {
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@hashcode", Hashcode));

                                        using (var reader = command.ExecuteReader())
                                        {
                                            while (reader.Read())
                                            {
                                                DefinitionReadDataReader(this, reader);
                                            }
                                        }
                                    });
            }
            catch (Exception e)
            {
                // Errors are logged against this document and rethrown unchanged; every database
                // method in this class follows the same pattern.
                e.Log(this);
                throw;
            }
        }

        public static List<Document> LoadDocuments(Configuration configuration, Database client, string ownerHashcode, OwnerType documentOwnerType, string filePath = null)
        {
            var documents = new List<Document>();
            // Merges owner and path results, then keeps a document unless another one with the
            // same non-empty FilePath has a later Changed value.
            documents.AddRange(LoadDocumentsForOwner(configuration, client, ownerHashcode, documentOwnerType));
            if (filePath != null)
            {
                documents.AddRange(LoadDocumentsForPath(configuration, client, filePath));
            }
            var newestDocuments = new List<Document>();
            foreach (var doc in documents)
            {
                // Example: A and B share path X, with A changed at 10:00 and B at 11:00, so only B
                // stays. Two entries with equal Changed times are both kept, and documents with no
                // path always stay.
                if (string.IsNullOrEmpty(doc.FilePath) || !documents.Any(d => d.FilePath == doc.FilePath && d.Changed > doc.Changed))
                {
                    newestDocuments.Add(doc);
                }
            }
            return newestDocuments;
        }


        public static List<Document> LoadDocuments(Configuration configuration, Database client, List<string> ownerHashcodes, OwnerType documentOwnerType, string filePath = null)
        {
            var documents = new List<Document>();
            // Same merge as the single-owner overload, with all owners resolved in one pair of
            // queries.
            documents.AddRange(LoadDocumentsForOwner(configuration, client, ownerHashcodes, documentOwnerType));
            if (filePath != null)
            {
                documents.AddRange(LoadDocumentsForPath(configuration, client, filePath));
            }
            var newestDocuments = new List<Document>();
            foreach (var doc in documents)
            {
                if (string.IsNullOrEmpty(doc.FilePath) || !documents.Any(d => d.FilePath == doc.FilePath && d.Changed > doc.Changed))
                {
                    newestDocuments.Add(doc);
                }
            }
            return newestDocuments;
        }

        public static List<Document> LoadDocumentsForOwner(Configuration configuration, Database client, List<string> ownerHashcodes, OwnerType documentOwnerType)
        {
            List<Document> documents = new List<Document>();
            var documentHashcodes = new List<string>();
            // A null or empty owner list returns an empty result without running any query.
            if (ownerHashcodes != null && ownerHashcodes.Count > 0)
            {

                // Two procedures build the result. The first reads reference rows and creates a
                // placeholder for each referenced document, recording its hashcode. The second
                // reads document rows matching the owners or those hashcodes and fills the
                // matching placeholder or a new document.
                client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_DOCUMENT_REFERENCES",
                    refCommand =>
                    {
                        // The owner list is inlined as one named parameter per value, replacing
                        // the @ownerHashcodes token in the command text.
                        refCommand.CommandText = refCommand.CommandText.Replace("@ownerHashcodes", CreateListParameters(refCommand, client, "@ownerHashcode", ownerHashcodes));
                        refCommand.Parameters.Add(client.CreateParameter(
                            "@ownerType", documentOwnerType.NumericValue));

                        using (var refReader = refCommand.ExecuteReader())
                        {
                            while (refReader.Read())
                            {
                                string documentHash = refReader.ToString("DocumentHashcode");
                                documentHashcodes.Add(documentHash);
                                // The placeholder carries only the hashcode, the referencing owner
                                // and stored/loaded flags. Because the initializer sets the
                                // reference flag, the owner setters already ignore values when the
                                // second command fills the definition.
                                var document = new Document
                                {
                                    Hashcode = documentHash,
                                    IsLoadedFromDocumentReference = true,
                                    DocumentReferenceOwnerHashcode = refReader.ToString("DocumentReferenceOwnerHashcode"),
                                    DocumentReferenceOwnerType = OwnerType.GetType(refReader.ToInt32("DocumentReferenceOwnerType")),
                                    IsStored = true,
                                    IsLoaded = true
                                };
                                documents.Add(document);
                            }
                        }
                    });
                client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_DOCUMENTS",
                                                    command =>
                                                    {
                                                        command.CommandText = command.CommandText.Replace("@ownerHashcodes", CreateListParameters(command, client, "@ownerHashcode", ownerHashcodes));
                                                        // documentHashcodes is read when this callback runs,
                                                        // so this command depends on the first one having
                                                        // run before it; with no references the token
                                                        // becomes ''.
                                                        command.CommandText = command.CommandText.Replace("@documentHashcodes", CreateListParameters(command, client, "@documentHashcode", documentHashcodes));
                                                        command.Parameters.Add(client.CreateParameter(
                                                            "@ownerType", documentOwnerType.NumericValue));
                                                        using (var reader = command.ExecuteReader())
                                                        {
                                                            while (reader.Read())
                                                            {
                                                                var documentHash = reader.ToString("Hashcode");
                                                                // Matching by hashcode merges a document returned
                                                                // through a reference and directly into one
                                                                // instance, which keeps its reference owner data.
                                                                var document = documents.FirstOrDefault(d => d.Hashcode == documentHash);
                                                                if (document == null)
                                                                {
                                                                    document = new Document();
                                                                    documents.Add(document);
                                                                }
                                                                DefinitionReadDataReader(document, reader);
                                                                document.IsStored = true;
                                                                document.IsLoaded = true;
                                                            }
                                                        }
                                                    });
            }

            return documents;
        }

        private static string CreateListParameters(IDbCommand command, Database client, string parameterPrefix, List<string> values)
        {
            if (values.Count == 0)
            {
                // An empty list yields a single empty string literal, so the spliced list still
                // has one item and the command text stays well formed.
                return "''";
            }
            var parameterNames = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                string parameterName = parameterPrefix + i;
                command.Parameters.Add(client.CreateParameter(parameterName, values[i]));
                parameterNames.Add(parameterName);
            }
            return string.Join(",", parameterNames.ToArray());
        }

        public static List<Document> LoadDocumentsForOwner(Configuration configuration, Database client, string ownerHashcode, OwnerType documentOwnerType)
        {
            // A single owner becomes a one-item list, so both overloads share the
            // reference-then-document query pair.
            return LoadDocumentsForOwner(configuration, client, new List<string>() { ownerHashcode }, documentOwnerType);
        }


        public static List<Document> LoadBlobDocuments(Configuration configuration, Database client)
        {
            var documents = new List<Document>();
            // Loads every row the blob procedure returns as definitions only; content is fetched
            // later through LoadFile.
            client.QueueDbStoredProcCommand("PUBLIC_GET_BLOB_DOCUMENTS",
                                            command =>
                                            {
                                                using (var reader = command.ExecuteReader())
                                                {
                                                    while (reader.Read())
                                                    {
                                                        var document = new Document();
                                                        DefinitionReadDataReader(document, reader);

                                                        document.IsStored = true;
                                                        document.IsLoaded = true;
                                                        documents.Add(document);
                                                    }
                                                }
                                            });

            return documents;
        }

        public static List<Document> LoadDocumentsForPath(Configuration configuration, Database client, string filePath)
        {
            var documents = new List<Document>();
            if (!string.IsNullOrEmpty(filePath))
            {
                // Builds a prefix pattern with backslashes doubled and a trailing % wildcard.
                // Example: C:\Docs becomes C:\\Docs%, matching every path that starts with
                // C:\Docs.
                string mySqlformatedPath = filePath.Replace("\\", "\\\\") + "%";
                client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_GET_DOCUMENTS_BY_PATH",
                                                command =>
                                                {
                                                    command.Parameters.Add(client.CreateParameter(
                                                        "@filePath", mySqlformatedPath));
                                                    using (var reader = command.ExecuteReader())
                                                    {
                                                        while (reader.Read())
                                                        {
                                                            var document = new Document();
                                                            DefinitionReadDataReader(document, reader);

                                                            document.IsStored = true;
                                                            document.IsLoaded = true;
                                                            documents.Add(document);
                                                        }
                                                    }
                                                });
            }

            return documents;
        }

        public static void DefinitionReadDataReader(Document document, IDataReader reader)
        {
            // Copies one definition row into document; File is not read here, so content stays as
            // it was until LoadFile runs.
            document.Hashcode = reader.ToString("Hashcode");

            // For reference-loaded documents this assignment is ignored by the setter. OwnerType
            // below is written by clearing the flag for that one assignment and then restoring it.
            document.OwnerHashcode = reader.ToString("OwnerHashcode");
            if (document.IsLoadedFromDocumentReference)
            {
                document.IsLoadedFromDocumentReference = false;
                document.OwnerType = OwnerType.GetType(reader.ToInt32("OwnerType"));
                document.IsLoadedFromDocumentReference = true;
            }
            else
            {
                document.OwnerType = OwnerType.GetType(reader.ToInt32("OwnerType"));
            }
            document.Filename = reader.ToString("Filename");
            document.Filesize = reader.ToLong("Filesize");
            document.RequiredDocumentDefinitionHashcode = reader.ToString("RequiredDocumentDefinitionHashcode");
            // The stored number is turned into the shared DocumentType object, so later equality
            // checks such as DocumentType == DocumentType.Blob compare against the same instances.
            document.DocumentType = StaticTranslatableEnumCollection<DocumentType>.GetObject(reader.ToInt32("DocumentType"));
            document.FilePath = reader.ToString("FilePath");
            document.Commentary = reader.ToString("Commentary");
            document.IsAttachment = reader.ToBool("IsAttachment");
            document.AttachmentSortNumber = reader.ToInt32("AttachmentSortNumber");
            document.FileSha1 = reader.ToString("FileSha1");
            // Taken from the row so that LoadFile knows whether the stored bytes need
            // decompressing.
            document.IsCompressed = reader.ToBool("IsCompressed");
            document.SignState = (SignState)reader.ToInt32("SignState");
            document.SignNotice = reader.ToString("SignNotice");
            document.Created = reader.ToDateTime("DateCreated");
            document.Changed = reader.ToDateTime("DateChanged");
            document.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            document.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
        }

        #endregion Definition

        #endregion

        #region Storing document
        #region Definition


        public void Store()
        {
            try
            {
                // Tries to insert the definition. Zero affected rows is treated as an existing row
                // and handed to Update. Only a fresh insert sets the timestamps locally and, for
                // Blob documents, uploads content through UpdateFile.
                int rowsAffected = 0;
                _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_CREATE_DEFINITION",
                                    command =>
                                    {
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@hashcode", Hashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@ownerHashcode", OwnerHashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@ownerType", OwnerType.NumericValue));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filename", Filename));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@requiredDocumentDefinitionHashcode", RequiredDocumentDefinitionHashcode));
                                        // A null DocumentType is stored as Blob's number.
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@documentType", DocumentType == null ? DocumentType.Blob.NumericValue : DocumentType.NumericValue));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filePath", FilePath));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@commentary", Commentary));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@isAttachment", IsAttachment));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@attachmentSortNumber", AttachmentSortNumber));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@signState", (int)SignState));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@signNotice", SignNotice));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@createdByHashcode", CreatedByHashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@lastModifiedByHashcode", LastModifiedByHashcode));
                                        rowsAffected = command.ExecuteNonQuery();
                                    });
                // The flags are set before the follow-up write, so the insert path and the update
                // path leave the same state.
                IsStored = true;
                HasChanged = false;
                if (rowsAffected == 0)
                {
                    Update();
                }
                else
                {
                    Created = DateTime.Now;
                    Changed = DateTime.Now;

                    if (DocumentType == DocumentType.Blob)
                    {
                        UpdateFile();
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void UpdateFile()
        {
            try
            {
                // Hash and size come from the uncompressed content before GetCompressedFile runs,
                // so they describe the original bytes, not the stored ones.
                FileSha1 = File.GetHashSHA1();
                Filesize = File.Length;

                _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_UPDATE_FILE",
                                    command =>
                                    {
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@hashcode", Hashcode));
                                        // Order matters here: GetCompressedFile sets IsCompressed,
                                        // and reading the flag on the next parameter afterwards
                                        // sends a value that matches the bytes just added.
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@file", GetCompressedFile()));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@isCompressed", IsCompressed));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@fileSha1", FileSha1));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filesize", Filesize));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@signState", (int)SignState));
										command.Parameters.Add(_client.CreateParameter(
											"@signNotice", SignNotice));

										command.ExecuteNonQuery();
                                    });
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void Update()
        {
            try
            {
                // Rewrites every definition column except the content and the creator. Changed is
                // set locally after the call returns.
                _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_UPDATE_DEFINITION",
                                    command =>
                                    {
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@hashcode", Hashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@ownerHashcode", OwnerHashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@ownerType", OwnerType.NumericValue));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filename", Filename));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filesize", Filesize));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@requiredDocumentDefinitionHashcode", RequiredDocumentDefinitionHashcode));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@documentType", DocumentType == null ? DocumentType.Blob.NumericValue : DocumentType.NumericValue));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@filePath", FilePath));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@commentary", Commentary));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@isAttachment", IsAttachment));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@attachmentSortNumber", AttachmentSortNumber));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@signState", (int)SignState));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@signNotice", SignNotice));
                                        command.Parameters.Add(_client.CreateParameter(
                                            "@lastModifiedByHashcode", LastModifiedByHashcode));
                                        command.ExecuteNonQuery();
                                    });

                Changed = DateTime.Now;
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Delete an item from the database
        /// </summary>
        public void Delete()
        {
            try
            {
                List<DocumentReference> references = null;
                // References are looked up by this document and the owner it was reached through,
                // whether that is the referencing owner or the row's own owner.
                if (IsLoadedFromDocumentReference)
                {
                    references = DataCollection.CurrentInstance.GetDocumentReferences(Hashcode, DocumentReferenceOwnerHashcode);
                }
                else
                {
                    references = DataCollection.CurrentInstance.GetDocumentReferences(Hashcode, OwnerHashcode);
                }
                // Each reference is marked deleted and changed, removed from the in-memory
                // collection, then handed to the storing processor to be written.
                foreach (var reference in references)
                {
                    reference.IsDeleted = true;
                    reference.HasChanged = true;
                }
                DataCollection.CurrentInstance.DocumentReferences.Remove(references);
                Controller.StoringProcessor.HandleStorable(references);
                // The definition row is deleted only when no remaining in-memory reference points
                // at this document, so a document still referenced by other owners survives.
                if (!DataCollection.CurrentInstance.DocumentReferences.Any(d => d.DocumentHashcode == Hashcode))
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_DELETE_DEFINITION", command => { command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode)); command.ExecuteNonQuery(); });
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }
        #endregion Definition

        #endregion Storing document
        public PersonUser CreatedBy { get; set; }

        #region Additional useful methods

        public void LoadFile(bool forceReload = false)
        {
            try
            {
                // Runs when content hasn't been assigned yet or when forced. The source depends on
                // DocumentType, and types other than the three handled here load nothing.
                if (!_fileLoaded || forceReload)
                {
                    if (this.DocumentType == DocumentType.Blob)
                    {
                        _client.QueueDbStoredProcCommand("PUBLIC_DOCUMENT_GET_FILE",
                                                command =>
                                                {
                                                    // Allows the file query up to 300 seconds, since
                                                    // CommandTimeout is measured in seconds.
                                                    command.CommandTimeout = 300;
                                                    command.Parameters.Add(_client.CreateParameter(
                                                        "@hashcode", Hashcode));
                                                    using (var reader = command.ExecuteReader())
                                                    {
                                                        while (reader.Read())
                                                        {
                                                            File = reader.ToByteArray("File");
                                                            // Bytes flagged as compressed in the definition are
                                                            // decompressed with the document hashcode passed
                                                            // along.
                                                            if (IsCompressed)
                                                            {
                                                                CompressedFile = File;
                                                                File = File.DecompressLZMA(Hashcode);
                                                            }
                                                            else
                                                            {
                                                                CompressedFile = null;
                                                            }
                                                        }
                                                    }
                                                });
                    }
                    else if (this.DocumentType == DocumentType.DirectoryDocument)
                    {
                        // A missing file leaves File untouched.
                        if (System.IO.File.Exists(FilePath))
                        {
                            // Sizes a buffer to the file's length and reads it in a single Read
                            // call.
                            FileStream fileStream = System.IO.File.OpenRead(FilePath);
                            byte[] fileBytes = new byte[fileStream.Length];
                            fileStream.Read(fileBytes, 0, fileBytes.Length);
                            fileStream.Close();
                            File = fileBytes;
                        }
                    }
                    else if (DocumentType == DocumentType.SharepointDocument)
                    {
                        // Opens a SharePoint session against the configured site for this one read
                        // and logs out afterwards.
                        var sharepointClient = new SharepointController(DataCollection.CurrentInstance);

                        sharepointClient.Login(DataCollection.CurrentInstance.IxriNoSettings.SharepointArticleSharepointSite);
                        File = sharepointClient.LoadFileBytes(FilePath);
                        sharepointClient.Logout();
                    }

                    // Set even when no branch produced content, for example when the directory
                    // file is missing, so a later attempt needs forceReload.
                    _fileLoaded = true;
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public override string ToString()
        {
            // Sorting through CompareTo relies on this returning the file name.
            return Filename;
        }

        public Config.SerializableDocument ConvertToSerializableDocument()
        {
            // Takes File as it stands without calling LoadFile, so an unloaded document gives an
            // empty array. DateSerialized records the moment of conversion.
            return new Config.SerializableDocument
            {
                Hashcode = Hashcode,
                OwnerHashcode = OwnerHashcode,
                File = File,
                FileChanged = Changed,
                DateSerialized = DateTime.Now,
            };
        }

        #endregion


        public bool IsFolderDocument
        {
            get
            {
                // A null DocumentType counts as no type, so each of these type checks returns
                // false rather than comparing.
                if (DocumentType == null)
                {
                    return false;
                }
                return DocumentType == DocumentType.Folder;
            }
        }

        public bool IsDatabaseDocument
        {
            get
            {
                if (DocumentType == null)
                {
                    return false;
                }
                return DocumentType == DocumentType.Blob;
            }
        }

        public bool IsDirectoryDocument
        {
            get
            {
                if (DocumentType == null)
                {
                    return false;
                }
                return DocumentType == DocumentType.DirectoryDocument;
            }
        }

        public bool IsSharepointDocument
        {
            get
            {
                if (DocumentType == null)
                {
                    return false;
                }
                return DocumentType == DocumentType.SharepointDocument;
            }
        }

        public bool Block { get; set; }

        public string ExportName
        {
            get
            {
                return "Document";
            }
        }

        public object GetProperty(string key)
        {
            // key is resolved as a property path on this document by the core storing extension.
            return IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
        }

        public string GetUniqueListStringProperty(string key, List<Export.IExportable> exportables)
        {
            // Documents contribute no list value to exports, whatever key and exportables are
            // passed.
            return string.Empty;
        }

        /// <summary>
        /// Orders documents by Filename using string.CompareTo, which is culture-sensitive. A null
        /// or non-Document argument gives 1, placing this document after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            int compare = 1;
            if (obj == null)
            {
                compare = 1;
            }
            Document document = obj as Document;
            if (document != null)
            {
                return this.ToString().CompareTo(document.ToString());
            }
            return compare;
        }
    }
}
