/*
 * Holds one transport vehicle as a storable record: name, weights, outer dimensions, loading area,
 * owning warehouse, plus child lists of documents, images and notices, each paired with a list of
 * removed items. The storing framework calls the listener hooks. After an insert or update,
 * SaveDependentObjects stamps every child with this record's Hashcode and OwnerType.Transport,
 * marks removed children deleted, passes both lists to StoringProcessor and then empties the
 * removed lists. On load, each child list is fetched only when the loading options name it.
 * Reflection-based GetProperty serves export, and ImportableProperties with SetProperty serve
 * import.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using IxriNo.DataWarehouse.Models.Import;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "transports", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Transport : Generator.StorableBase, IStoringEventListener, IExportable, IImportable
    {
        #region Backingfields

        private string _name;
        private bool _isExternal;
        private TransportType transportType;
        private DriverLicence _requiredDriverLicence;
        private string _licenceNumber;
        private decimal _emptyWeight;
        private decimal _maxLoadingWeight;
        private decimal _maxWeight;
        private decimal _dimensionHeight;
        private decimal _dimensionLength;
        private decimal _dimensionWidth;
        private decimal _loadingAreaLength;
        private decimal _loadingAreaWidth;
        private decimal _loadingAreaHeight;
        private string _details;
        private string _directoryDocumentPath;
        private Warehouse _warehouse;
        private string _schematicImageHashcode;
        private bool _isArchived;
        private string _ganttColorCode;

        /// <summary>
        /// Notices listed here are stored together with this transport by UpdateNotices after the
        /// transport itself is stored or updated.
        /// </summary>
        private List<Notice> _notices;

        /// <summary>
        /// Notices waiting for deletion: UpdateNotices sets IsDeleted on each, hands them to
        /// StoringProcessor and then clears this list, so each is submitted once.
        /// </summary>
        private List<Notice> _removedNotices;

        private List<Image> _images;
        private List<Image> _removedImages;

        private List<Document> _documents;
        private List<Document> _removedDocuments;

        /// <summary>
        /// Static, but the ImportableProperties getter replaces it with a fresh list on every read.
        /// </summary>
        private static List<ImportableProperty> _importableProperties;

        #endregion

        #region Properties

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }
        [StorableProperty]
        public bool IsExternal
        {
            get { return _isExternal; }
            set { SetPropertyField(ref _isExternal, value); }
        }

        /// <summary>
        /// Saved under the column name TypeHash instead of the property name. GetProperty exports
        /// the type's Name rather than the object.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TypeHash")]
        public TransportType TransportType
        {
            get { return transportType; }
            set { SetPropertyField(ref transportType, value); }
        }

        /// <summary>
        /// Saved under the column name SkillsHash. GetProperty exports the licence's Name rather
        /// than the object.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "SkillsHash")]
        public DriverLicence RequiredDriverLicence
        {
            get { return _requiredDriverLicence; }
            set { SetPropertyField(ref _requiredDriverLicence, value); }
        }

        [StorableProperty]
        public string LicenceNumber
        {
            get { return _licenceNumber; }
            set { SetPropertyField(ref _licenceNumber, value); }
        }

        [StorableProperty]
        public decimal EmptyWeight
        {
            get { return _emptyWeight; }
            set { SetPropertyField(ref _emptyWeight, value); }
        }

        [StorableProperty]
        public decimal MaxLoadingWeight
        {
            get { return _maxLoadingWeight; }
            set { SetPropertyField(ref _maxLoadingWeight, value); }
        }

        [StorableProperty]
        public decimal MaxWeight
        {
            get { return _maxWeight; }
            set { SetPropertyField(ref _maxWeight, value); }
        }

        [StorableProperty]
        public decimal DimensionHeight
        {
            get { return _dimensionHeight; }
            set { SetPropertyField(ref _dimensionHeight, value); }
        }

        [StorableProperty]
        public decimal DimensionLength
        {
            get { return _dimensionLength; }
            set { SetPropertyField(ref _dimensionLength, value); }
        }

        [StorableProperty]
        public decimal DimensionWidth
        {
            get { return _dimensionWidth; }
            set { SetPropertyField(ref _dimensionWidth, value); }
        }

        [StorableProperty]
        public decimal LoadingAreaLength
        {
            get { return _loadingAreaLength; }
            set { SetPropertyField(ref _loadingAreaLength, value); }
        }

        [StorableProperty]
        public decimal LoadingAreaWidth
        {
            get { return _loadingAreaWidth; }
            set { SetPropertyField(ref _loadingAreaWidth, value); }
        }

        [StorableProperty]
        public decimal LoadingAreaHeight
        {
            get { return _loadingAreaHeight; }
            set { SetPropertyField(ref _loadingAreaHeight, value); }
        }

        /// <summary>
        /// Defaults to true, so a new Transport needs a driver until this is set to false. Clone
        /// and import both copy it.
        /// </summary>
        private bool _driverRequired = true;
        [StorableProperty]
        public bool DriverRequired
        {
            get { return _driverRequired; }
            set { SetPropertyField(ref _driverRequired, value); }
        }

        [StorableProperty]
        public string Details
        {
            get { return _details; }
            set { SetPropertyField(ref _details, value); }
        }


        /// <summary>
        /// Passed to Document.LoadDocuments in OnObjectLoaded, so it must be set before documents
        /// can be found for this transport.
        /// </summary>
        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get { return _directoryDocumentPath; }
            set { SetPropertyField(ref _directoryDocumentPath, value); }
        }

        /// <summary>
        /// Clone copies this reference into the target, so the original and the clone share the
        /// same Warehouse object.
        /// </summary>
        [StorableProperty]
        public Warehouse Warehouse
        {
            get { return _warehouse; }
            set { SetPropertyField(ref _warehouse, value); }
        }

        /// <summary>
        /// Must match the Hashcode of an entry in Images for SchematicImage to return something.
        /// </summary>
        [StorableProperty]
        public string SchematicImageHashcode
        {
            get { return _schematicImageHashcode; }
            set { SetPropertyField(ref _schematicImageHashcode, value); }
        }

        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value); }
        }

        [StorableProperty]
        public string GanttColorCode
        {
            get { return _ganttColorCode; }
            set { SetPropertyField(ref _ganttColorCode, value); }
        }

        /// <summary>
        /// Hides the base Created so the attribute can map it to the DateCreated column named in
        /// CreatedDateFlag. The getter and setter forward to the base, so both views always hold
        /// one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// Maps the base Changed value to the DateChanged column named in ChangedDateFlag. It
        /// forwards to the base and keeps no field of its own.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// Maps the base IsDeleted flag to the Deleted column named in DeletedFlag.
        /// UpdateDocuments, UpdateImages and UpdateNotices set the same flag on removed children.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        #endregion

        #region Object properties

        /// <summary>
        /// Computed on each read and not marked as storable, so it is never saved and Clone does
        /// not copy it.
        /// </summary>
        public decimal MaxLoadingCubicMeter
        {
            get
            {
                return CalculateLoadingCubicMeter();
            }
        }

        /// <summary>
        /// Returns 0 unless all three loading-area sides are positive. With length 4, width 2 and
        /// height 0, the check fails and 0 is returned without calling UnitFormat. Otherwise the
        /// result and its unit come from UnitFormat.CalculateVolume(height, width, length).
        /// </summary>
        private decimal CalculateLoadingCubicMeter()
        {
            decimal res = default(decimal);

            if (LoadingAreaLength > 0 && LoadingAreaWidth > 0 && LoadingAreaHeight > 0)
            {
                res = UnitFormat.CalculateVolume(LoadingAreaHeight, LoadingAreaWidth, LoadingAreaLength);
            }

            return res;
        }

        /// <summary>
        /// Loading floor area, recomputed on each read from width and length only. Height plays no
        /// part.
        /// </summary>
        public decimal MaxLoadingSquareMeter
        {
            get
            {
                return CalculateLoadingSquareMeter();
            }
        }

        /// <summary>
        /// Returns 0 when either length or width is zero or negative. Otherwise it delegates to
        /// UnitFormat.CalculateSquare(width, length).
        /// </summary>
        private decimal CalculateLoadingSquareMeter()
        {
            decimal res = default(decimal);

            if (LoadingAreaLength > 0 && LoadingAreaWidth > 0)
            {
                res = UnitFormat.CalculateSquare(LoadingAreaWidth, LoadingAreaLength);
            }

            return res;
        }
        #endregion

        #region foreignOwnerLoads


        /// <summary>
        /// Returns null when Images is null, when the hashcode is null or empty, or when no image
        /// matches. If several images share the hashcode, the first in list order wins.
        /// </summary>
        public Image SchematicImage
        {
            get
            {
                if (Images != null && !string.IsNullOrEmpty(SchematicImageHashcode))
                {
                    return Images.FirstOrDefault(i => i.Hashcode == SchematicImageHashcode);
                }

                return null;
            }
        }

        /// <summary>
        /// Carries no StorableProperty attribute, so it is saved through UpdateNotices rather than
        /// as a column of this record.
        /// </summary>
        public List<Notice> Notices
        {
            get { return _notices; }
            set { SetPropertyField(ref _notices, value); }
        }

        public List<Notice> RemovedNotices
        {
            get { return _removedNotices; }
            set { SetPropertyField(ref _removedNotices, value); }
        }

        /// <summary>
        /// Saved through UpdateImages after the transport is stored. SchematicImage searches this
        /// list.
        /// </summary>
        public List<Image> Images
        {
            get { return _images; }
            set { SetPropertyField(ref _images, value); }
        }

        public List<Image> RemovedImages
        {
            get { return _removedImages; }
            set { SetPropertyField(ref _removedImages, value); }
        }

        /// <summary>
        /// Saved through UpdateDocuments after the transport is stored. OnObjectLoaded fills it
        /// only when "Documents" is requested.
        /// </summary>
        public List<Document> Documents
        {
            get { return _documents; }
            set { SetPropertyField(ref _documents, value); }
        }

        public List<Document> RemovedDocuments
        {
            get { return _removedDocuments; }
            set { SetPropertyField(ref _removedDocuments, value); }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Starts all six child lists empty, so Clone's Count checks and the ForEach calls in the
        /// Update methods have a list to work on. OnObjectLoaded may later replace the lists with
        /// whatever the loaders return.
        /// </summary>
        public Transport()
        {
            Images = new List<Image>();
            RemovedImages = new List<Image>();
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
            Notices = new List<Notice>();
            RemovedNotices = new List<Notice>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies values into an existing target passed by ref; it does not create a new Transport.
        /// Hashcode, IsExternal, SchematicImageHashcode, IsArchived and the date fields are not
        /// copied. When a flag is false or the source list is empty, the target keeps its own list
        /// for that kind of child.
        /// </summary>
        public void Clone(ref Transport refTransport, bool cloneImages = true, bool cloneDocuments = true, bool cloneNotices = true)
        {
            refTransport.Name = Name;
            refTransport.TransportType = TransportType;
            refTransport.RequiredDriverLicence = RequiredDriverLicence;
            refTransport.DriverRequired = DriverRequired;
            refTransport.LicenceNumber = LicenceNumber;
            refTransport.EmptyWeight = EmptyWeight;
            refTransport.MaxWeight = MaxWeight;
            refTransport.MaxLoadingWeight = MaxLoadingWeight;
            refTransport.DimensionHeight = DimensionHeight;
            refTransport.DimensionLength = DimensionLength;
            refTransport.DimensionWidth = DimensionWidth;
            refTransport.LoadingAreaHeight = LoadingAreaHeight;
            refTransport.LoadingAreaLength = LoadingAreaLength;
            refTransport.LoadingAreaWidth = LoadingAreaWidth;
            refTransport.Details = Details;
            refTransport.GanttColorCode = GanttColorCode;
            refTransport.DirectoryDocumentPath = DirectoryDocumentPath;

            if (cloneDocuments && Documents.Count > 0)
            {
                var docs = new List<Document>();
                for (int i = 0; i < Documents.Count; i++)
                {
                    // A document with no File is loaded before cloning, so the copy is made from a
                    // loaded source.
                    if (Documents[i].File == null) { Documents[i].LoadFile(false); }

                    var document = new Document();
                    Documents[i].Clone(ref document, false);
                    // Each copy is flagged as loaded, not stored and unchanged, so it counts as a
                    // new record. Its owner is set when the target transport is saved and
                    // UpdateDocuments runs.
                    document.IsLoaded = true;
                    document.IsStored = false;
                    document.HasChanged = false;
                    docs.Add(document);
                }
                refTransport.Documents = docs;
            }

            if (cloneImages && Images.Count > 0)
            {
                var imgs = new List<Image>();
                for (int i = 0; i < Images.Count; i++)
                {
                    // Images are loaded the same way as documents. LoadFile takes no argument
                    // here.
                    if (Images[i].File == null) { Images[i].LoadFile(); }

                    var image = new Image();
                    Images[i].Clone(ref image, false);
                    image.IsLoaded = true;
                    image.IsStored = false;
                    image.HasChanged = false;
                    imgs.Add(image);
                }
                refTransport.Images = imgs;
            }

            // Notices have no file step; each one is copied and flagged as new in the same way.
            if (cloneNotices && Notices.Count > 0)
            {
                var ntcs = new List<Notice>();
                for (int i = 0; i < Notices.Count; i++)
                {
                    var notice = new Notice();
                    Notices[i].Clone(ref notice, false);
                    notice.IsLoaded = true;
                    notice.IsStored = false;
                    notice.HasChanged = false;
                    ntcs.Add(notice);
                }
                refTransport.Notices = ntcs;
            }

            // Copied last and by reference, the same as the fields at the top.
            refTransport.Warehouse = Warehouse;
        }

        #endregion

        #region Interface members

        #region IStoringEventListener

        /// <summary>
        /// Nothing happens before an insert. Children are handled only after the transport is
        /// stored, when its Hashcode can be given to them.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Runs after an insert. Exceptions are logged and swallowed, so a failing child save never
        /// fails the store of the transport.
        /// </summary>
        public void OnObjectStored(StorableEventArgs args)
        {
            try
            {
                // Update Foreign Objects
                SaveDependentObjects();
            }
            catch (Exception exc)
            {
                exc.Log(null);
            }
        }

        /// <summary>
        /// Nothing happens before an update.
        /// </summary>
        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Runs after an update and saves the children exactly as after an insert. Errors are
        /// logged against this object and not rethrown.
        /// </summary>
        public void OnObjectUpdated(StorableEventArgs args)
        {
            try
            {
                // Update Foreign Objects
                SaveDependentObjects();
            }
            catch (Exception exc)
            {
                exc.Log(this);
            }
        }

        /// <summary>
        /// Deleting the transport does nothing to its documents, images or notices here.
        /// </summary>
        public void OnObjectDeleted(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Each child list is loaded only when its property name appears in args.LoadingOptions.
        /// Otherwise it keeps its current contents, which for a fresh instance is the constructor's
        /// empty list. All three loaders use the current DataCollection configuration and client,
        /// with this Hashcode as the owner key.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            try
            {
                // Load additional data only if requested
                if (GenericStorableUtils.PropertyIncluded("Documents", args.LoadingOptions))
                {
                    Documents = Document.LoadDocuments(DataCollection.CurrentInstance.Configuration,
                        DataCollection.CurrentInstance.Client, Hashcode, OwnerType.Transport, DirectoryDocumentPath);
                }

                if (GenericStorableUtils.PropertyIncluded("Images", args.LoadingOptions))
                {
                    Images = Image.LoadImagesForOwner(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client,
                        Hashcode,
                        OwnerType.Transport);
                }

                if (GenericStorableUtils.PropertyIncluded("Notices", args.LoadingOptions))
                {
                    Notices = Notice.LoadNoticesForOwner(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, Hashcode);
                }
            }
            catch (Exception exc)
            {
                // If a loader throws, the lists loaded before it stay assigned, the rest keep
                // their old contents, and the error is only logged.
                exc.Log(this);
            }
        }

        /// <summary>
        /// Saves documents, then images, then notices. An exception in one stops the later ones and
        /// is logged, not rethrown.
        /// </summary>
        private void SaveDependentObjects()
        {
            try
            {
                UpdateDocuments();
                UpdateImages();
                UpdateNotices();
            }
            catch (Exception exc)
            {
                exc.Log(this);
            }
        }

        /// <summary>
        /// Every current document gets this owner and HasChanged = true, so all of them reach
        /// StoringProcessor marked as changed, edited or not. Removed documents are marked deleted
        /// and submitted, and their list is cleared so a later save does not submit them again.
        /// </summary>
        public void UpdateDocuments()
        {
            Documents.ForEach(d =>
            {
                d.OwnerHashcode = Hashcode;
                d.OwnerType = OwnerType.Transport;
                d.HasChanged = true;
            });
            RemovedDocuments.ForEach(t => t.IsDeleted = true);

            StoringProcessor.HandleStorable(Documents);
            StoringProcessor.HandleStorable(RemovedDocuments);
            RemovedDocuments.Clear();
        }

        /// <summary>
        /// Works like UpdateDocuments, except that HasChanged is left as each image already has it.
        /// </summary>
        public void UpdateImages()
        {
            Images.ForEach(img =>
            {
                img.OwnerHashcode = Hashcode;
                img.OwnerType = OwnerType.Transport;
            });
            RemovedImages.ForEach(t => t.IsDeleted = true);

            StoringProcessor.HandleStorable(Images);
            StoringProcessor.HandleStorable(RemovedImages);
            RemovedImages.Clear();
        }

        /// <summary>
        /// Stamps notices with owner hashcode and type, leaving HasChanged as it is. Removed
        /// notices are flagged deleted, submitted, then cleared.
        /// </summary>
        public void UpdateNotices()
        {
            Notices.ForEach(n =>
            {
                n.OwnerHashcode = Hashcode;
                n.OwnerType = OwnerType.Transport;
            });
            RemovedNotices.ForEach(t => t.IsDeleted = true);

            StoringProcessor.HandleStorable(Notices);
            StoringProcessor.HandleStorable(RemovedNotices);
            RemovedNotices.Clear();
        }

        #endregion

        #region IExportable

   

        /// <summary>
        /// Translated label for this kind of record, looked up each time it is read.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.GetTranslation("Transport");
        /// <summary>
        /// Looks up a property by the exact key using Type.GetProperty and calls its getter,
        /// non-public getters included. An unknown key makes GetProperty return null, so the call
        /// throws; the exception is logged and rethrown. TransportType and DriverLicence values
        /// become their Name, for example a type named "Van" exports "Van". A null value becomes an
        /// empty string, and other values are returned as they are.
        /// </summary>
        public object GetProperty(string key)
        {
            object val = null;

            try
            {
                val = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);

                if (val != null)
                {
                    if (val is TransportType)
                    {
                        val = ((TransportType)val).Name;
                    }
                    else if (val is DriverLicence)
                    {
                        val = ((DriverLicence)val).Name;
                    }
                }

                if (val == null) { return string.Empty; }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }

            return val;
        }

        /// <summary>
        /// Always returns an empty string; both the key and the list are ignored.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        #endregion

        #region IImportable
        /// <summary>
        /// Builds a new list on every read and stores it in the static field before returning it.
        /// Each entry pairs a property key with a translated label and a conversion type. Hashcode
        /// is flagged as the identifier and Name as required.
        /// </summary>
        public static List<ImportableProperty> ImportableProperties
        {
            get
            {
                _importableProperties = new List<ImportableProperty>();

                _importableProperties.Add(new ImportableProperty { Property = nameof(Hashcode), Name = DataCollection.CurrentInstance.GetTranslation("Hashcode"), IsIdentifier = true, ConversionType = ImportConversionType.String });
                                                
                _importableProperties.Add(new ImportableProperty { Property = nameof(Name), Name = DataCollection.CurrentInstance.GetTranslation("Name"), IsRequired = true, ConversionType = ImportConversionType.String });
                _importableProperties.Add(new ImportableProperty { Property = nameof(LicenceNumber), Name = DataCollection.CurrentInstance.GetTranslation("LicenceNumber"), ConversionType = ImportConversionType.String }); 
                _importableProperties.Add(new ImportableProperty { Property = nameof(TransportType), Name = DataCollection.CurrentInstance.GetTranslation("TransportType"), ConversionType = ImportConversionType.TransportType }); 
                _importableProperties.Add(new ImportableProperty { Property = nameof(RequiredDriverLicence), Name = DataCollection.CurrentInstance.GetTranslation("DriverLicence"), ConversionType = ImportConversionType.DriverLicence });
                _importableProperties.Add(new ImportableProperty { Property = nameof(DriverRequired), Name = DataCollection.CurrentInstance.GetTranslation("DriverRequired"), ConversionType = ImportConversionType.Bool });
                _importableProperties.Add(new ImportableProperty { Property = "Discountable", Name = DataCollection.CurrentInstance.GetTranslation("Discountable"), ConversionType = ImportConversionType.Bool});
                _importableProperties.Add(new ImportableProperty { Property = "StaticPrice", Name = DataCollection.CurrentInstance.GetTranslation("RentalPrice"), ConversionType = ImportConversionType.Number }); 

                _importableProperties.Add(new ImportableProperty { Property = "UnitPrice", Name = DataCollection.CurrentInstance.GetTranslation("UnitPrice"), ConversionType = ImportConversionType.Number }); 
                _importableProperties.Add(new ImportableProperty { Property = "UnitDescription", Name = DataCollection.CurrentInstance.GetTranslation("UnitDescription"), ConversionType = ImportConversionType.String });

                _importableProperties.Add(new ImportableProperty { Property = nameof(EmptyWeight), Name = DataCollection.CurrentInstance.GetTranslation("EmptyWeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(MaxWeight), Name = DataCollection.CurrentInstance.GetTranslation("MaxWeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(MaxLoadingWeight), Name = DataCollection.CurrentInstance.GetTranslation("MaxLoadingWeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(DimensionHeight), Name = DataCollection.CurrentInstance.GetTranslation("DimensionHeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(DimensionLength), Name = DataCollection.CurrentInstance.GetTranslation("DimensionLength"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(DimensionWidth), Name = DataCollection.CurrentInstance.GetTranslation("DimensionWidth"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(LoadingAreaHeight), Name = DataCollection.CurrentInstance.GetTranslation("LoadingAreaHeight"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(LoadingAreaLength), Name = DataCollection.CurrentInstance.GetTranslation("LoadingAreaLength"), ConversionType = ImportConversionType.Number });
                _importableProperties.Add(new ImportableProperty { Property = nameof(LoadingAreaWidth), Name = DataCollection.CurrentInstance.GetTranslation("LoadingAreaWidth"), ConversionType = ImportConversionType.Number });

                _importableProperties.Add(new ImportableProperty { Property = nameof(Details), Name = DataCollection.CurrentInstance.GetTranslation("Details"), ConversionType = ImportConversionType.String });

                _importableProperties.Add(new ImportableProperty { Property = "ColorCode", Name = DataCollection.CurrentInstance.GetTranslation("GridColor"), ConversionType = ImportConversionType.String });

                return _importableProperties;
            }
        }

        /// <summary>
        /// Keys are matched ignoring case, so "name" sets Name. A key matching no branch is
        /// silently ignored.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            // Convert.ToString turns a null value into an empty string, so Name and LicenceNumber
            // can be cleared but never become null here.
            if (string.Compare(key, nameof(Name), true) == 0) { Name = Convert.ToString(value); }
            else if (string.Compare(key, nameof(LicenceNumber), true) == 0) { LicenceNumber = Convert.ToString(value); }
            else if (string.Compare(key, nameof(RequiredDriverLicence), true) == 0) { RequiredDriverLicence = (DriverLicence)value;}

            else if(string.Compare(key, nameof(TransportType), true) == 0)
            {
                // TransportType, RequiredDriverLicence and DriverRequired are cast directly, so
                // the value must already have the target type. Casting null to bool throws.
                TransportType = (TransportType)value;
            }

            else if (string.Compare(key, nameof(DriverRequired), true) == 0) { DriverRequired = (bool)value; }

            else if (string.Compare(key, nameof(EmptyWeight), true) == 0) { EmptyWeight = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(MaxWeight), true) == 0) { MaxWeight = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(MaxLoadingWeight), true) == 0) { MaxLoadingWeight = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(DimensionHeight), true) == 0) { DimensionHeight = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(DimensionLength), true) == 0) { DimensionLength = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(DimensionWidth), true) == 0) { DimensionWidth = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(LoadingAreaHeight), true) == 0) { LoadingAreaHeight = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(LoadingAreaLength), true) == 0) { LoadingAreaLength = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(LoadingAreaWidth), true) == 0) { LoadingAreaWidth = decimal.Parse(Convert.ToString(value)); }
            else if (string.Compare(key, nameof(Details), true) == 0) { Details = Convert.ToString(value); }

        }

        #endregion

        /// <summary>
        /// Appends the licence number in parentheses when it is present. Name "Truck 1" with
        /// licence "AB 12" gives "Truck 1 (AB 12)", and an empty licence gives just "Truck 1".
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(LicenceNumber))
            {
                return Name + " (" + LicenceNumber + ")";
            }

            return Name;
        }

        /// <summary>
        /// Not marked as storable, so it is never saved or loaded here. It is filled only by code
        /// that sets it.
        /// </summary>
        public List<EmploymentDataRow> PrecalculatedEmployments { get; set; }
        /// <summary>
        /// Returns a new, unsaved Transport with fixed sample values. Every other property keeps
        /// its default, with empty child lists from the constructor.
        /// </summary>
        public static Transport GetDummyTransport()
        {
            return new Transport
            {
                Name = "Bully",
                LicenceNumber = "FG-BM 234",
                DriverRequired = true,
                Details =
                    "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut"
            };
        }
    }

    #endregion
}
