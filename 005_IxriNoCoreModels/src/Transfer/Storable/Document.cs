/*
 * Represents a file belonging to an owner, stored in the documents table as content bytes plus
 * metadata and a storage kind (DocumentType). While IsLoadedFromDocumentReference is true the
 * owner setters ignore assignments, and Clone copies the reference's owner instead. Setting File
 * clears CompressedFile, so the order of those two assignments matters.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using System;


namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "documents", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "")]
	public class Document : TransferStorableBase, IComparable
	{
		private const int DIVISOR_FILESIZE = 1024;
		
		private string _ownerHaschode;
		private OwnerType _ownerType;
		private byte[] _file;							
		private string _filename;							
		private long _filesize;
		private string _requiredDocumentDefinitionHashcode;						
		private DocumentType _documentType;
		private string _filePath;							
		private string _commentary;
		private bool _isAttachment;
		private int _attachmentSortNumber;
		private string _fileSha1;
		private bool _isCompressed;

		private bool _fileLoaded;

		/// <summary>
		/// The Guid "N" format gives 32 hex digits without hyphens, so every new Document starts
		/// with its own hash code; Clone does not overwrite it.
		/// </summary>
		public Document()
		{
			//Generieren eines Hashcodes für jedes Dokument
			Hashcode = Guid.NewGuid().ToString("N");
			OwnerType = OwnerType.Undefined;
			DocumentType = DocumentType.Blob;
		}

		/// <summary>
		/// Hides the base property only to map it to the DateCreated column named in the class
		/// attribute; Changed below does the same for DateChanged.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "DateCreated")]
		public new DateTime Created { get => base.Created; set => base.Created = value; }

		[StorableProperty(ColumnOverrideName = "DateChanged")]
		public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

		/// <summary>
		/// Redeclared without StorableProperty, so unlike Created and Changed it has no column
		/// mapping; the class attribute's DeletedFlag is empty.
		/// </summary>
		public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

		[StorableProperty]
		public string OwnerHashcode
		{
			get => _ownerHaschode;

			// Skipped while IsLoadedFromDocumentReference is true, so any owner assignment made
			// after that flag is set is silently dropped.
			set
			{
				if (!IsLoadedFromDocumentReference)
				{
					SetPropertyField(ref _ownerHaschode, value);
				}
			}
		}

		[StorableProperty(ColumnOverrideName = "OwnerType")]
		public OwnerType OwnerType
		{
			get => _ownerType;

			set
			{
				if (!IsLoadedFromDocumentReference)
				{
					SetPropertyField(ref _ownerType, value);
				}
			}
		}

		[StorableProperty]
		public byte[] File
		{
			// Never returns null: an unset payload reads as an empty array.
			get
			{
				if (_file == null)
				{
					return new byte[0];
				}

				return _file;
			}

			// Marks the content as loaded and drops the compressed copy, which no longer matches
			// the new bytes. CompressedFile must be assigned after File to survive, as Clone does.
			set
			{
				SetPropertyField(ref _file, value);
				_fileLoaded = true;
				CompressedFile = null;
			}
		}

		public byte[] CompressedFile { get; set; }

		[StorableProperty]
		public string Filename
		{
			get => _filename;
			set => SetPropertyField(ref _filename, value);
		}

		[StorableProperty]
		public long Filesize
		{
			get => _filesize;
			set => SetPropertyField(ref _filesize, value);
		}

		public string FileSizeView
		{
			get
			{
				// Filesize / 1024 is long integer division done before the conversion to decimal,
				// so the result is truncated: 1536 bytes show as "1 KB" and 1023 bytes as "0 KB".
				decimal size = Filesize / DIVISOR_FILESIZE;

				return $"{size} KB";
			}
		}

		/// <summary>
		/// Has no StorableProperty attribute. IsRequiredDocument is true whenever this value is
		/// non-empty.
		/// </summary>
		public string RequiredDocumentDefinitionHashcode
		{
			get => _requiredDocumentDefinitionHashcode;
			set => SetPropertyField(ref _requiredDocumentDefinitionHashcode, value);
		}

		public bool IsRequiredDocument => !string.IsNullOrEmpty(RequiredDocumentDefinitionHashcode);
		
		[StorableProperty(ColumnOverrideName = "DocumentType")]
		public DocumentType DocumentType
		{
			get => _documentType;
			set => SetPropertyField(ref _documentType, value);
		}

		[StorableProperty]
		public string FilePath
		{
			get => _filePath;
			set => SetPropertyField(ref _filePath, value);
		}

		[StorableProperty]
		public string Commentary
		{
			get => _commentary;
			set => SetPropertyField(ref _commentary, value);
		}

		[StorableProperty]
		public bool IsAttachment
		{
			get => _isAttachment;
			set => SetPropertyField(ref _isAttachment, value);
		}

		[StorableProperty]
		public int AttachmentSortNumber
		{
			get => _attachmentSortNumber;
			set => SetPropertyField(ref _attachmentSortNumber, value);
		}

		[StorableProperty]
		public string FileSha1
		{
			get => _fileSha1;
			set => SetPropertyField(ref _fileSha1, value);
		}

		public bool IsCompressed { get => _isCompressed; private set => SetPropertyField(ref _isCompressed, value); }

		public PersonUser CreatedBy { get; set; }

		public override string ToString()
		{
			return Filename;
		}

		/// <summary>
		/// Each of the four Is…Document properties tests DocumentType for one storage kind.
		/// </summary>
		public bool IsFolderDocument
		{
			get
			{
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

		public string SignNotice { get; set; }
		public bool Block { get; set; }

		public bool IsLoadedFromDocumentReference { get; set; }
		public string DocumentReferenceOwnerHashcode { get; set; }
		public OwnerType DocumentReferenceOwnerType { get; set; }

		public string ExportName => "Document";

		/// <summary>
		/// Copies content and metadata onto an existing instance passed by ref. The target keeps
		/// its own Hashcode, timestamps and IsLoadedFromDocumentReference.
		/// </summary>
		public void Clone(ref Document clonedDocument, bool keepOwner = true)
		{
			clonedDocument.Filename = Filename;
			clonedDocument.Filesize = Filesize;
			clonedDocument.File = File;
			clonedDocument.CompressedFile = CompressedFile;
			clonedDocument.DocumentType = DocumentType;
			clonedDocument.FilePath = FilePath;
			clonedDocument.Commentary = Commentary;
			clonedDocument.IsAttachment = IsAttachment;
			clonedDocument.AttachmentSortNumber = AttachmentSortNumber;
			clonedDocument.FileSha1 = FileSha1;
			clonedDocument.IsCompressed = IsCompressed;
			clonedDocument.SignNotice = SignNotice;
			clonedDocument.RequiredDocumentDefinitionHashcode = RequiredDocumentDefinitionHashcode;

			// With keepOwner, a source loaded through a reference passes on the reference's owner.
			// If the target itself has IsLoadedFromDocumentReference set, its setters drop these
			// values.
			if (keepOwner)
			{
				if (!IsLoadedFromDocumentReference)
				{
					clonedDocument.OwnerType = OwnerType;
					clonedDocument.OwnerHashcode = OwnerHashcode;
				}
				else
				{
					clonedDocument.OwnerType = DocumentReferenceOwnerType;
					clonedDocument.OwnerHashcode = DocumentReferenceOwnerHashcode;
				}
			}
		}

		/// <summary>
		/// Compares by Filename when obj is a Document; null or any other type yields 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = 1;

			if (obj == null)
			{
				result = 1;
			}

			if (obj is Document other)
			{
				return string.Compare(ToString(), other.ToString());
			}

			return result;
		}
	}
}
