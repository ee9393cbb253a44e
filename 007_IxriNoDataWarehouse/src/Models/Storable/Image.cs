/*
 * Holds one image attached to an owner, identified by hashcode and owner type, and moves it to and
 * from the database through stored procedures. Besides the owner it carries the file bytes, a
 * preview, display texts and a position. All loaders share DefinitionReadDataReader to map a row
 * onto an instance and then mark it stored and loaded. That mapping leaves out the full file,
 * which LoadFile fetches on demand by hashcode. Store tries a create first and falls back to
 * Update, Delete removes by hashcode, and the temp-file methods load the bytes and write them to
 * disk. Temp images skip both database reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "images", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "")]
    public class Image : StorableBase
    {
        /// <summary>
        /// Bytes per kilobyte, used by FileSizeView.
        /// </summary>
        private const int DIVISOR_FILESIZE = 1024;

        #region Fields

        private bool _isDefault;
        private string _description;

        private string _altText;
        private string _caption;
        private string _title;
        private int _position;
        
        private string _filename;
        private long _filesize;
        private string _format;
        private byte[] _file;
        private byte[] _imagePreview;
        private string _ownerHashcode;
        private OwnerType _ownerType;

        /// <summary>
        /// Taken from the global DataCollection instance in the constructor and used by Load,
        /// Store, Update, Delete and LoadFile; the static loaders use the client passed to them
        /// instead.
        /// </summary>
        private Database _client;

        #endregion

        #region Properties

       
        
        /// <summary>
        /// Re-declares the base Created so the attribute can map it to the DateCreated column;
        /// reads and writes pass straight through to the base value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created;
            set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed;
            set => base.Changed = value; }

        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }

        }

        /// <summary>
        /// Making an image the default moves it to position 0, and clearing the flag on an image at
        /// position 0 moves it to 1; other positions stay. Position is changed before the flag
        /// itself is set. Because DefinitionReadDataReader and Clone assign IsDefault before
        /// Position, the stored or copied position overrides these adjustments.
        /// </summary>
        [StorableProperty]
        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (value)
                    this.Position = 0;
                if(!value && this.Position == 0)
                {
                    this.Position = 1;
                }
                
                SetPropertyField(ref _isDefault, value, nameof(IsDefault));
            }
        }

        [StorableProperty]
        public string Description
        {
            get => _description;
            set => SetPropertyField(ref _description, value, nameof(Description));
        }

        [StorableProperty]
        public string AltText
        {
            get => _altText;
            set => SetPropertyField(ref _altText, value, nameof(AltText));
        }

        [StorableProperty]
        public string Caption
        {
            get => _caption;
            set => SetPropertyField(ref _caption, value, nameof(Caption));
        }

        [StorableProperty]
        public string Title
        {
            get => _title;
            set => SetPropertyField(ref _title, value, nameof(Title));
        }

        [StorableProperty]
        public int Position
        {
            get => _position;
            set => SetPropertyField(ref _position, value, nameof(Position));
        }


        /// <summary>
        /// The setter also derives FileExtension with Path.GetExtension, so photo.jpg gives .jpg
        /// and a name without a dot gives an empty string.
        /// </summary>
        [StorableProperty]
        public string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                SetPropertyField(ref _filename, value, nameof(Filename));
                FileExtension = Path.GetExtension(value);  
            }
        }

        [StorableProperty]
        public long Filesize
        {
            get => _filesize;
            set => SetPropertyField(ref _filesize, value, nameof(Filesize));
        }

        /// <summary>
        /// The division is done on long before converting to decimal, so the fraction is dropped:
        /// 2560 bytes give 2 KB and 1000 bytes give 0 KB.
        /// </summary>
        public string FileSizeView
        {
            get
            {
                var divider = Filesize / DIVISOR_FILESIZE;
                var result = (decimal)divider;
                return string.Format("{0} KB", result);
            }
        }



        /// <summary>
        /// The format carries the pixel size as width x height: 800x600 sets PixelWidth 800 and
        /// PixelHeight 600. Any value that does not split into exactly two parts on a lowercase x,
        /// including null or 800X600, leaves both at 0.
        /// </summary>
        [StorableProperty]
        public string Format
        {
            get => _format;
            set
            {
                SetPropertyField(ref _format, value, nameof(Format));
                PixelWidth = 0;
                PixelHeight = 0;
                if(value != null)
                {
                    var split = value.Split('x');
                    if(split.Length == 2)
                    {
                        PixelWidth = split[0].Trim().ToInt();
                        PixelHeight = split[1].Trim().ToInt();
                    }
                }
               
            }
        }

        [StorableProperty]
        public byte[] File
        {
            get => _file;
            set => SetPropertyField(ref _file, value, nameof(File));
        }

        [StorableProperty]
        public byte[] ImagePreview
        {
            get => _imagePreview;
            set => SetPropertyField(ref _imagePreview, value, nameof(ImagePreview));
        }

        [StorableProperty]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value, nameof(OwnerHashcode));
        }

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get => _ownerType;
            set => SetPropertyField(ref _ownerType, value, nameof(OwnerType));
        }

        /// <summary>
        /// Derived from Format only and not written to the database by Store or Update.
        /// </summary>
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }

        public string FileExtension { get; set; }

        /// <summary>
        /// Decides where the document lives; the constructor sets Blob, so a new image reports
        /// IsDatabaseDocument as true.
        /// </summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Each of these properties compares DocumentType with one shared instance and is false
        /// when no type is set.
        /// </summary>
        public bool IsFolderDocument {
            get
            {
                if (DocumentType == null)
                    return false;
                return DocumentType == DocumentType.Folder;
            }
        }

        public bool IsDatabaseDocument
        {
            get
            {
                if (DocumentType == null)
                    return false;
                return DocumentType == DocumentType.Blob;
            }
        }

        public bool IsDirectoryDocument
        {
            get
            {
                if (DocumentType == null)
                    return false;
                return DocumentType == DocumentType.DirectoryDocument;
            }
        }

        public bool IsSharepointDocument
        {
            get
            {
                if (DocumentType == null)
                    return false;
                return DocumentType == DocumentType.SharepointDocument;
            }
        }


        /// <summary>
        /// When true, Load and LoadFile return without touching the database.
        /// </summary>
        public bool IsTempImage { get; set; }

        public int RtfWidth { get; set; }

        public int RtfHeight { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Static and reassigned by every constructor call, so all images share the last value set.
        /// </summary>
        public static Configuration Configuration { get; set; }


       /// <summary>
       /// Copies content, texts and position into an existing image; Hashcode is not copied, so the
       /// target keeps its own identity. With keepOwner false the target's owner fields stay as
       /// they were. IsDefault is copied before Position, so the source's position survives any
       /// adjustment the IsDefault setter makes.
       /// </summary>
       public void Clone(ref Image clonedImage, bool keepOwner = true)
        {



            clonedImage.Description = Description;
            clonedImage.IsDefault = IsDefault;
            clonedImage.Filename = Filename;
            clonedImage.Filesize = Filesize;
            clonedImage.Format = Format;
            clonedImage.ImagePreview = ImagePreview;
            clonedImage.File = File;
            clonedImage.AltText = AltText;
            clonedImage.Caption = Caption;
            clonedImage.Title = Title;
            clonedImage.Position = Position;
            if (keepOwner)
            {
                clonedImage.OwnerType = OwnerType;
                clonedImage.OwnerHashcode = OwnerHashcode;
            }
        }

        /// <summary>
        /// A new image gets a fresh dash-less GUID hashcode and position 1; the loaders that build
        /// images through this constructor then overwrite both from the row.
        /// </summary>
        public Image()
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Position = 1;
            Configuration = Configuration.Instance;
            _client = DataCollection.CurrentInstance.Client;
            DocumentType = DocumentType.Blob;
        }

        #endregion

        #region StoreDefinition
        /// <summary>
        /// Reloads this image's row by hashcode. The stored and loaded flags are set only if a row
        /// comes back, and with several rows the last one wins. Errors are logged and rethrown.
        /// </summary>
        public void Load()
        {
            if (!IsTempImage)
            {
                try
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_IMAGE_GET_DEFINITION_BY_HASHCODE", (command) =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                DefinitionReadDataReader(Configuration, _client, this, reader);
                                IsStored = true;
                                IsLoaded = true;
                            }
                        }
                    });
                }
                catch (Exception e)
                {
                    e.Log(this);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns one new image per row for the given owner and owner type, in the order the
        /// procedure returns them; with no rows the list is empty rather than null.
        /// </summary>
        public static List<Image> LoadImagesForOwner(Configuration configuration,
            Database client,
            string ownerHashcode,
            OwnerType documentOwnerType)
        {
            List<Image> list = new List<Image>();

            client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_IMAGES", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@ownerHashcode", ownerHashcode));
                command.Parameters.Add(client.CreateParameter("@ownerType", documentOwnerType.NumericValue));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var image = new Image();
                        DefinitionReadDataReader(configuration, client, image, reader);
                        image.IsStored = true;
                        image.IsLoaded = true;
                        list.Add(image);
                    }
                }
            });
            return list;

        }

        /// <summary>
        /// Always returns an image. With no matching row it is a fresh unstored one with its own
        /// GUID, and with several rows the last row's values remain.
        /// </summary>
        public static Image LoadImageForOwner(Configuration configuration,
            Database client,
            string ownerHashcode)
        {
            Image image = new Image();
            client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_IMAGE", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@ownerHashcode", ownerHashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DefinitionReadDataReader(configuration, client, image, reader);
                        image.IsStored = true;
                        image.IsLoaded = true;
                    }
                }
            });
            return image;

        }

        /// <summary>
        /// Returns one image per row linked to the article summary; the list is empty when nothing
        /// matches.
        /// </summary>
        public static List<Image> LoadImagesForArticleSummary(Configuration configuration,
            Database client,
            string summaryHashcode)
        {
            List<Image> list = new List<Image>();

            client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_IMAGES_FOR_ARTICLESUMMARY", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@summaryHashcode", summaryHashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var image = new Image();
                        DefinitionReadDataReader(Configuration, client, image, reader);
                        image.IsStored = true;
                        image.IsLoaded = true;
                        list.Add(image);
                    }
                }
            });
            return list;

        }

        /// <summary>
        /// Follows the same pattern as LoadImagesForArticleSummary but uses the web-shop procedure
        /// for the summary.
        /// </summary>
        public static List<Image> LoadWebShopImagesForArticleSummary(Configuration configuration,
            Database client,
            string summaryHashcode)
        {
            List<Image> list = new List<Image>();

            client.QueueDbStoredProcCommand("PUBLIC_OWNER_GET_WEBSHOP_IMAGES_FOR_ARTICLESUMMARY", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@summaryHashcode", summaryHashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var image = new Image();
                        DefinitionReadDataReader(Configuration, client, image, reader);
                        image.IsStored = true;
                        image.IsLoaded = true;
                        list.Add(image);
                    }
                }
            });
            return list;

        }



        /// <summary>
        /// Maps the current row onto image; the caller owns and advances the reader. File is not
        /// read here, so loaded images carry only the preview until LoadFile runs. The Filename and
        /// Format setters also refresh FileExtension and the pixel size as the row is applied.
        /// </summary>
        public static void DefinitionReadDataReader(
            Configuration configuration,
            Database client,
            Image image,
            IDataReader reader)
        {
            image.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            image.OwnerHashcode = ReaderConversion.ToString(reader, "OwnerHashcode");
            image.OwnerType = OwnerType.GetType(ReaderConversion.ToInt32(reader, "OwnerType"));
            image.Filename = ReaderConversion.ToString(reader, "Filename");
            image.Filesize = ReaderConversion.ToLong(reader, "Filesize");
            image.Description = ReaderConversion.ToString(reader, "Description");
            image.IsDefault = ReaderConversion.ToBool(reader, "IsDefault");
            image.Format = ReaderConversion.ToString(reader, "Format");
            image.ImagePreview = ReaderConversion.ToByteArray(reader, "ImagePreview");
            image.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            image.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            image.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            image.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            image.AltText = ReaderConversion.ToString(reader, "AltText");
            image.Caption = ReaderConversion.ToString(reader, "Caption");
            image.Title = ReaderConversion.ToString(reader, "Title");
            image.Position = ReaderConversion.ToInt32(reader, "Position");
        }

        /// <summary>
        /// Queues the create procedure with all fields. If rowsAffected is still 0 afterwards, for
        /// example when the create reports no affected row, the same data is sent again through
        /// Update. Unlike Update, this call also sends CreatedByHashcode. Exceptions from either
        /// path are logged and rethrown.
        /// </summary>
        public void Store()
        {
            int rowsAffected;
            try
            {
                rowsAffected = 0;

              

                _client.QueueDbStoredProcCommand("PUBLIC_IMAGE_CREATE_DEFINITION", (command) =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", OwnerHashcode));
                    // OwnerType must be set before storing, since its NumericValue is read here.
                    command.Parameters.Add(_client.CreateParameter("@ownerType", OwnerType.NumericValue));
                    command.Parameters.Add(_client.CreateParameter("@filename", Filename));
                    command.Parameters.Add(_client.CreateParameter("@description", Description));
                    command.Parameters.Add(_client.CreateParameter("@filesize", Filesize));
                    command.Parameters.Add(_client.CreateParameter("@isDefault", IsDefault));
                    command.Parameters.Add(_client.CreateParameter("@format", Format));
                    command.Parameters.Add(_client.CreateParameter("@file", File));
                    command.Parameters.Add(_client.CreateParameter("@imagePreview", ImagePreview));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@altText", AltText));
                    command.Parameters.Add(_client.CreateParameter("@caption", Caption));
                    command.Parameters.Add(_client.CreateParameter("@title", Title));
                    command.Parameters.Add(_client.CreateParameter("@position", Position));
                    rowsAffected = command.ExecuteNonQuery();
                });
                if(rowsAffected == 0)
                    Update();
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Sends the same values as Store except CreatedByHashcode, so the creator recorded at
        /// insert is not passed again.
        /// </summary>
        public void Update()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_IMAGE_UPDATE_DEFINITION", (command) =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", OwnerHashcode));
                    command.Parameters.Add(_client.CreateParameter("@ownerType", OwnerType.NumericValue));
                    command.Parameters.Add(_client.CreateParameter("@filename", Filename));
                    command.Parameters.Add(_client.CreateParameter("@description", Description));
                    command.Parameters.Add(_client.CreateParameter("@filesize", Filesize));
                    command.Parameters.Add(_client.CreateParameter("@isDefault", IsDefault));
                    command.Parameters.Add(_client.CreateParameter("@format", Format));
                    command.Parameters.Add(_client.CreateParameter("@file", File));
                    command.Parameters.Add(_client.CreateParameter("@imagePreview", ImagePreview));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@altText", AltText));
                    command.Parameters.Add(_client.CreateParameter("@caption", Caption));
                    command.Parameters.Add(_client.CreateParameter("@title", Title));
                    command.Parameters.Add(_client.CreateParameter("@position", Position));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Removes the row by hashcode only; the in-memory flags are left unchanged.
        /// </summary>
        public void Delete()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_IMAGE_DELETE_DEFINITION", (command) =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }
        #endregion

        public PersonUser CreatedBy { get; set; }


        /// <summary>
        /// Fetches the full file bytes by hashcode into File and turns a null column into an empty
        /// array; if no row comes back, File keeps its previous value.
        /// </summary>
        public void LoadFile()
        {
            if (!IsTempImage)
            {
                try
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_IMAGE_GET_FILE", (command) =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                File = ReaderConversion.ToByteArray(reader, "File");
                                if (File == null)
                                    File = new byte[0];

                            }
                        }
                    });
                }
                catch (Exception e)
                {
                    e.Log(this);
                    throw;
                }
            }
        }

        #region Overrides of Object

        /// <summary>
        /// Returns Filename, which is null for an image that never got one.
        /// </summary>
        public override string ToString()
        {
            return Filename;
        }

        /// <summary>
        /// Loads the bytes first so the written file is current. Any existing file at the base temp
        /// name is deleted, then Filename is appended, so a base name X and photo.jpg give the path
        /// Xphoto.jpg. That final path is added to TempFileController.TempFiles before writing and
        /// is returned.
        /// </summary>
        public string CreateTempFile()
        {
            LoadFile();
            var tempFileName = TempFileController.GetTempFileName();
            if (System.IO.File.Exists(tempFileName))
                System.IO.File.Delete(tempFileName);
            tempFileName = tempFileName + Filename;
            TempFileController.TempFiles.Add(tempFileName);
             ExportFileController.StoreFile(File, tempFileName, false);
            return tempFileName;
        }

        /// <summary>
        /// Writes ImagePreview, which comes from the row mapping rather than from LoadFile, to the
        /// base temp name plus .Preview. plus Filename; LoadFile still runs and refreshes File.
        /// </summary>
        public string CreatePreviewTempFile()
        {
            LoadFile();
            var tempFileName = TempFileController.GetTempFileName();
            if (System.IO.File.Exists(tempFileName))
                System.IO.File.Delete(tempFileName);
            tempFileName = tempFileName + ".Preview." + Filename;
            TempFileController.TempFiles.Add(tempFileName);
            ExportFileController.StoreFile(ImagePreview, tempFileName, false);
            return tempFileName;
        }

        /// <summary>
        /// Decodes the bytes with System.Drawing, re-encodes them as BMP in a memory stream and
        /// hands that stream to a WPF BitmapImage. Null input returns null. On failure the
        /// exception is logged and not rethrown, and whatever bitmapImage holds is returned: null,
        /// or an object created before the failure.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ByteArrayToImage(byte[] byteArrayIn)
        {
            System.Windows.Media.Imaging.BitmapImage bitmapImage = null;
            try
            {
                if (byteArrayIn != null)
                {
                    bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    using (MemoryStream ms = new MemoryStream(byteArrayIn))
                    {
                        var jpgImg = System.Drawing.Image.FromStream(ms);
                        bitmapImage.BeginInit();

                        var bmpStream = new System.IO.MemoryStream();
                        jpgImg.Save(bmpStream, System.Drawing.Imaging.ImageFormat.Bmp);
                        // The stream is rewound after Save so the BitmapImage reads from the start
                        // rather than the end.
                        bmpStream.Seek(0, System.IO.SeekOrigin.Begin);
                        bitmapImage.StreamSource = bmpStream;
                        bitmapImage.EndInit();
                        
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(this);
            }
            return bitmapImage;
        }

        /// <summary>
        /// Reads the bytes from the file behind image.UriSource, so the bitmap must have been
        /// created from a local URI. Filename is fixed to image.png, which also sets FileExtension
        /// to .png, while Filesize and Format are left untouched.
        /// </summary>
        public void LoadFromBitmapImage(System.Windows.Media.Imaging.BitmapImage image)
        {
            File = ExportFileController.GetFileBytes(image.UriSource.LocalPath);
            Filename = "image.png";
        }
        #endregion
    }
}
