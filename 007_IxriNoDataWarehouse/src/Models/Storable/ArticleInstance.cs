/*
 * Holds one physical piece of an article summary as a stored record. The StorableBase machinery
 * reads and writes each [StorableProperty] through SetPropertyField, and the IStoringEventListener
 * callbacks run after the record is inserted, updated, deleted or loaded. After an insert or
 * update, SaveDependentObjects writes the container links, generic property values, invoice,
 * documents and images, and a history entry follows when changes were detected. On load,
 * documents, images and notices are each fetched at most once, and only when the loading options
 * ask for them. Location and status come from the latest delivery status helper, cached on the
 * instance, with storage place and warehouse as fallbacks. Display columns check the current
 * user's purchasing-price right, and the import and export members say which columns can be read
 * in and how rows are matched.
 */
using IxriNo.Core.Models;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using StoringInterfaces = IxriNo.Core.Storing.Interfaces;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using System.Data;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Each instance is one row of the articleinstances table. Properties marked StorableProperty
    /// are its columns, and the options on those attributes rename columns or map lists to child
    /// tables.
    /// </summary>
    [StorableClass(TableName = "articleinstances")]
    [DebuggerDisplay("{Summary.Name} | {ArticleNumber}")]
    public class ArticleInstance : StorableBase, IxriNo.DataWarehouse.Models.Import.IImportable, IPropertyValueHolder, IExportable, StoringInterfaces.IStoringEventListener
    {
        /// <summary>
        /// These constants carry the same numbers as the defaults of _valuedWorkingDaysYear and
        /// _profitFactor. The stored properties read and write the instance fields, not these
        /// constants.
        /// </summary>
        public const Int32 VALUED_WORKING_DAYS_YEAR = 50;
        public const Decimal PROFIT_FACTOR = 2.5M;

        /// <summary>
        /// These three fields are static, so each constructor call overwrites them with
        /// DataCollection.CurrentInstance and its configuration and client. All instances then
        /// share whatever the most recent construction saw, and the database calls below
        /// (LoadPropertyValues, BulkSavePropertyValues, OnObjectLoaded, Clone) go through that
        /// shared client.
        /// </summary>
        private static DataCollection _dataCollection;
        private static Config.Configuration _configuration;
        private static DatabaseApi.Adapter.Database _client;
        private string _oldSummaryHashcode;
        private Decimal _targeResidualValue;
        private string _serialNumber;
        private List<IxriNo.DataWarehouse.Models.Storable.ScanCode> _scanCodes;
        private string _articleNumber;
        private DateTime? _built;
        private Decimal _mileage;
        private string _nextCheckup;
        private DateTime? _nextCheckupDate;
        private DateTime? _purchasingDate;
        private Decimal _purchasingPrice;
        private Decimal _purchasingPriceNormalized;
        private Models.Enum.Currency _purchasingCurrency;
        private IxriNo.DataWarehouse.Models.Storable.Client _owningClient;
        private IxriNo.DataWarehouse.Models.Storable.Client _currentClient;
        private Boolean _showPiecesInProcess;
        private Boolean _isBroken;
        private Boolean _isOffsetPart;
        private Boolean _isTemporary;
        private Boolean _isExternal;
        private Boolean _isConfirmed;
        private string _positionHashcode;
        private DateTime? _firstAvailableDay;
        private DateTime? _lastAvailableDay;
        private Boolean _isArchived;
        private String _archivedReason;
        private Boolean _isSecondHand;
        private Boolean _restrictToContainer;
        private DateTime? _lastDGUV3Date;
        private string _directoryDocumentPath;
        private DateTime? _repairedByDate;
        private DateTime? _warehouseStoragePlaceChanged;
        private Decimal _insuranceValue;
        private DateTime? _dateLastScan;
        private string _infoLastScan;
        private List<IxriNo.DataWarehouse.Models.Storable.ArticleCondition> articleConditions;
        private IxriNo.DataWarehouse.Models.Storable.ArticleSummary _summary;
        private IxriNo.DataWarehouse.Models.Storable.Person _person;
        private IxriNo.DataWarehouse.Models.Storable.Transport _transport;
        /// <summary>
        /// Defaults for the stored working-day, profit and exchange settings. A new instance keeps
        /// them until a load or a setter replaces them, and an exchange factor of 1 is the neutral
        /// starting value.
        /// </summary>
        private int _valuedWorkingDaysYear = 50;
        private decimal _profitFactor = 2.5M;
        private decimal _currencyExchangeFactor = 1;
        /// <summary>
        /// Cache used by GetCachedLatestArticleDeliveryStatusHelper: the last helper fetched and
        /// the time it was fetched. A null time forces the next call to load.
        /// </summary>
        private ArticleDeliveryStatusHelper _cachedlatestArticleDeliveryStatusHelper;
        private DateTime? _lastStatusHelperCacheUpdate;
        /// <summary>
        /// A new instance counts as available until a setter or a load says otherwise.
        /// </summary>
        private Boolean _isAvailable = true;
        private WarehouseStoragePlace _warehouseStoragePlace;
        private WarehouseStoragePlace _defaultWarehouseStoragePlace;
        private IxriNo.DataWarehouse.Models.Storable.Document _invoice;
        private Position _position;
        private Tax _purchasingTax;
        private IxriNo.DataWarehouse.Models.Storable.Person _crewSupplier;
        private IxriNo.DataWarehouse.Models.Storable.Supply _supply;
        private IxriNo.DataWarehouse.Models.Storable.Image _schematicImage;
        private List<IxriNo.DataWarehouse.Models.Storable.Notice> _notices;
        private IxriNo.DataWarehouse.Models.Storable.Depreciation _depreciation;
        private DateTime? _serviceDeliveredAtDate;
        private DateTime? _serviceWarrantyUntilDate;
        private IxriNo.DataWarehouse.Models.Storable.Supplier _serviceWarrantyForSupplier;
        private string _retailpartner;
        private List<ImportableProperty> _importableProperties;
        /// <summary>
        /// Guards used by OnObjectLoaded, so documents, images and notices are fetched at most once
        /// per instance even when load events repeat.
        /// </summary>
        private bool DocumentsLoaded;
        private bool ImagesLoaded;
        private bool NoticesLoaded;

        /// <summary>
        /// These lists are not StorableProperty members. Property values are saved through
        /// BulkSavePropertyValues, and images and documents through SaveDependentObjects or
        /// UpdateDocuments. The Removed lists name rows to delete on the next save, and those
        /// methods clear them afterwards.
        /// </summary>
        public List<PropertyValue> PropertyValues { get; set; } = new List<PropertyValue>();
        public List<Image> Images { get; set; } = new List<Image>();
        public List<Image> RemovedImages { get; set; } = new List<Image>();
        public List<Document> Documents { get; set; } = new List<Document>();
        public List<Document> RemovedDocuments { get; set; } = new List<Document>();
        /// <summary>
        /// Sets IsLoaded, points the shared static references at the current data collection, and
        /// gives each collection an empty list so later ForEach and Count calls do not meet null.
        /// The availability window is opened to the full DateTime range, so a temporary article
        /// counts as available until real limits are set. Built starts at the current time and
        /// IsConfirmed at true.
        /// </summary>
        public ArticleInstance()
        {
            this.IsLoaded = true;
            _dataCollection = DataCollection.CurrentInstance;
            _configuration = DataCollection.CurrentInstance.Configuration;
            _client = DataCollection.CurrentInstance.Client;
            this.FirstAvailableDay = DateTime.MinValue;
            this.LastAvailableDay = DateTime.MaxValue;
            this.Built = DateTime.Now;
            this.IsConfirmed = true;
            this.ArticleConditions = new List<IxriNo.DataWarehouse.Models.Storable.ArticleCondition>();
            this.ScanCodes = new List<ScanCode>();
            this.ContainerArticleChildren = new List<ContainerArticleChild>();
            this.RemovedContainerArticleChildren = new List<ContainerArticleChild>();
            this.Notices = new List<Notice>();
        }

        /// <summary>
        /// Read-only view of the linked summary's hashcode, null when no summary is set. It has no
        /// StorableProperty attribute, and the empty private setter ignores assignments, so the
        /// value always follows the live Summary.
        /// </summary>
        public string SummaryHashcode
        {
            get { return this.Summary?.Hashcode; }
            private set { }
        }

        /// <summary>
        /// Stored in its own column, separate from SummaryHashcode, which is never persisted and
        /// always follows the live Summary.
        /// </summary>
        [StorableProperty]
        public string OldSummaryHashcode
        {
            get
            {
                return _oldSummaryHashcode;
            }
            set
            {
                this.SetPropertyField(ref _oldSummaryHashcode, value);
            }
        }

        /// <summary>
        /// Floor for CalculateResidualValue: the computed value never drops below this, or below
        /// zero. The amount being depreciated is the purchase price minus this value.
        /// </summary>
        [StorableProperty]
        public Decimal TargetResidualValue
        {
            get
            {
                return _targeResidualValue;
            }
            set
            {
                this.SetPropertyField(ref _targeResidualValue, value);
            }
        }

        [StorableProperty]
        public int ValuedWorkingDaysYear
        {
            get
            {
                return _valuedWorkingDaysYear;
            }
            set
            {
                this.SetPropertyField(ref _valuedWorkingDaysYear, value);
            }
        }

        [StorableProperty]
        public decimal ProfitFactor
        {
            get
            {
                return _profitFactor;
            }
            set
            {
                this.SetPropertyField(ref _profitFactor, value);
            }
        }

        [StorableProperty]
        public decimal CurrencyExchangeFactor
        {
            get
            {
                return _currencyExchangeFactor;
            }
            set
            {
                this.SetPropertyField(ref _currencyExchangeFactor, value);
            }
        }

        /// <summary>
        /// Clears the serial number through SetPropertyField directly, passing the property name
        /// explicitly because the call is not made from inside the property. This is needed because
        /// the SerialNumber setter refuses to replace a filled value with an empty one.
        /// </summary>
        public void SetEmptySerialNumber()
        {
            SetPropertyField(ref _serialNumber, "", "SerialNumber");
        }

        [StorableProperty]
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                // A filled serial number can only be replaced by another non-empty value. With
                // "SN-1" stored, assigning "" or null keeps "SN-1", while assigning "SN-2"
                // replaces it. An empty current value accepts anything.
                if (string.IsNullOrEmpty(_serialNumber) || !string.IsNullOrEmpty(value))
                {
                    SetPropertyField(ref _serialNumber, value);
                }
            }
        }

        /// <summary>
        /// Maps the list to child rows in the scancodes table, joined on OwnerHashcode in both
        /// directions, with both delete options set for children and removed children.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode", TableName = "scancodes", Type = StorableProperty.StorableType.Child, DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<IxriNo.DataWarehouse.Models.Storable.ScanCode> ScanCodes
        {
            get
            {
                return _scanCodes;
            }
            set
            {
                this.SetPropertyField(ref _scanCodes, value);
            }
        }

        public String ScanCodesColumn
        {
            get
            {
                // Joins the codes, ordered by Code, with ", ", using each ScanCode's ToString for
                // the text. A null or empty list gives null rather than an empty string.
                if (this.ScanCodes != null && this.ScanCodes.Count > 0)
                {
                    return String.Join(", ", this.ScanCodes.OrderBy(sc => sc.Code).ToList());
                }

                return null;
            }
        }

        [StorableProperty]
        public string ArticleNumber
        {
            get
            {
                return _articleNumber;
            }
            set
            {
                SetPropertyField(ref _articleNumber, value);
            }
        }

        [StorableProperty]
        public DateTime? Built
        {
            get
            {
                return _built;
            }
            set
            {
                this.SetPropertyField(ref _built, value);
            }
        }

        [StorableProperty]
        public decimal Mileage
        {
            get
            {
                return _mileage;
            }
            set
            {
                this.SetPropertyField(ref _mileage, value);
            }
        }

        [StorableProperty]
        public string NextCheckup
        {
            get
            {
                return _nextCheckup;
            }
            set
            {
                this.SetPropertyField(ref _nextCheckup, value);
            }
        }

        [StorableProperty]
        public DateTime? NextCheckupDate
        {
            get
            {
                return _nextCheckupDate;
            }
            set
            {
                this.SetPropertyField(ref _nextCheckupDate, value);
            }
        }

        [StorableProperty]
        public DateTime? PurchasingDate
        {
            get
            {
                return _purchasingDate;
            }
            set
            {
                this.SetPropertyField(ref _purchasingDate, value);
            }
        }

        [StorableProperty]
        public decimal PurchasingPrice
        {
            get
            {
                return _purchasingPrice;
            }
            set
            {
                SetPropertyField(ref _purchasingPrice, value);
            }
        }

        [StorableProperty]
        public decimal PurchasingPriceNormalized
        {
            get
            {
                return _purchasingPriceNormalized;
            }
            set
            {
                SetPropertyField(ref _purchasingPriceNormalized, value);
            }
        }

        [StorableProperty(ColumnOverrideName = "PurchasingCurrency")]
        public Models.Enum.Currency PurchasingCurrency
        {
            get
            {
                return _purchasingCurrency;
            }
            set
            {
                this.SetPropertyField(ref _purchasingCurrency, value);
            }
        }

        [StorableProperty]
        public IxriNo.DataWarehouse.Models.Storable.Client OwningClient
        {
            get
            {
                return _owningClient;
            }
            set
            {
                SetPropertyField(ref _owningClient, value);
            }
        }

        [StorableProperty]
        public IxriNo.DataWarehouse.Models.Storable.Client CurrentClient
        {
            get
            {
                return _currentClient;
            }
            set
            {
                SetPropertyField(ref _currentClient, value);
            }
        }

        [StorableProperty]
        public bool ShowPiecesInProcess
        {
            get
            {
                return _showPiecesInProcess;
            }
            set
            {
                SetPropertyField(ref _showPiecesInProcess, value);
            }
        }

        [StorableProperty]
        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }
            set
            {
                SetPropertyField(ref _isAvailable, value);
            }
        }

        [StorableProperty]
        public bool IsBroken
        {
            get
            {
                return _isBroken;
            }
            set
            {
                this.SetPropertyField(ref _isBroken, value);
            }
        }

        [StorableProperty]
        public bool IsOffsetPart
        {
            get
            {
                return _isOffsetPart;
            }
            set
            {
                SetPropertyField(ref _isOffsetPart, value);
            }
        }

        public bool HasBrokenContainerParts
        {
            get
            {
                // Checks direct children and recurses through HasBrokenContainerParts, so one
                // broken part anywhere in nested containers makes this true. A non-container gives
                // false without looking at any children. Summary and each child's ChildArticle
                // must be non-null here.
                bool hasBroken = false;
                if (this.Summary.ArticleVariation == ArticleVariation.Container)
                {
                    hasBroken = this.ContainerArticleChildren.Any(c => (c.ChildArticle.IsBroken || c.ChildArticle.HasBrokenContainerParts));
                }

                return hasBroken;
            }
        }

        [StorableProperty]
        public bool IsTemporary
        {
            get
            {
                return _isTemporary;
            }
            set
            {
                this.SetPropertyField(ref _isTemporary, value);
            }
        }

        [StorableProperty]
        public bool IsExternal
        {
            get
            {
                return _isExternal;
            }
            set
            {
                this.SetPropertyField(ref _isExternal, value);
            }
        }

        [StorableProperty]
        public bool IsConfirmed
        {
            get
            {
                return _isConfirmed;
            }
            set
            {
                this.SetPropertyField(ref _isConfirmed, value);
            }
        }

        [StorableProperty]
        public string PositionHashcode
        {
            get
            {
                return _positionHashcode;
            }
            set
            {
                this.SetPropertyField(ref _positionHashcode, value);
            }
        }

        [StorableProperty]
        public DateTime? FirstAvailableDay
        {
            get
            {
                return _firstAvailableDay;
            }
            set
            {
                this.SetPropertyField(ref _firstAvailableDay, value);
            }
        }

        [StorableProperty]
        public DateTime? LastAvailableDay
        {
            get
            {
                return _lastAvailableDay;
            }
            set
            {
                this.SetPropertyField(ref _lastAvailableDay, value);
            }
        }

        /// <summary>
        /// Gibt an ob der Artikel archiviert werden soll oder bereits wurde.
        /// </summary>
        [StorableProperty]
        public bool IsArchived
        {
            get
            {
                return _isArchived;
            }
            set
            {
                this.SetPropertyField(ref _isArchived, value);
            }
        }

        [StorableProperty]
        public string ArchivedReason
        {
            get
            {
                return _archivedReason;
            }
            set
            {
                this.SetPropertyField(ref _archivedReason, value);
            }
        }

        [StorableProperty]
        public bool IsSecondHand
        {
            get
            {
                return _isSecondHand;
            }
            set
            {
                this.SetPropertyField(ref _isSecondHand, value);
            }
        }

        [StorableProperty]
        public bool RestrictToContainer
        {
            get
            {
                return _restrictToContainer;
            }
            set
            {
                this.SetPropertyField(ref _restrictToContainer, value);
            }
        }

        [StorableProperty]
        public DateTime? LastDGUV3Date
        {
            get
            {
                return _lastDGUV3Date;
            }
            set
            {
                this.SetPropertyField(ref _lastDGUV3Date, value);
            }
        }

        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get
            {
                return _directoryDocumentPath;
            }
            set
            {
                this.SetPropertyField(ref _directoryDocumentPath, value);
            }
        }

        [StorableProperty(ColumnOverrideName = "RepairBy")]
        public DateTime? RepairedByDate
        {
            get
            {
                return _repairedByDate;
            }
            set
            {
                this.SetPropertyField(ref _repairedByDate, value);
            }
        }

        [StorableProperty]
        public DateTime? WarehouseStoragePlaceChanged
        {
            get
            {
                return _warehouseStoragePlaceChanged;
            }
            set
            {
                this.SetPropertyField(ref _warehouseStoragePlaceChanged, value);
            }
        }

        [StorableProperty]
        public decimal InsuranceValue
        {
            get
            {
                return _insuranceValue;
            }
            set
            {
                this.SetPropertyField(ref _insuranceValue, value);
            }
        }

        [StorableProperty]
        public DateTime? DateLastScan
        {
            get
            {
                return _dateLastScan;
            }
            set
            {
                this.SetPropertyField(ref _dateLastScan, value);
            }
        }

        [StorableProperty]
        public string InfoLastScan
        {
            get
            {
                return _infoLastScan;
            }
            set
            {
                this.SetPropertyField(ref _infoLastScan, value);
            }
        }

        public String TargetResidualValueColumn
        {
            get
            {
                // Pattern shared by the *Column properties: the value is shown when no user is
                // logged in or when the user's combined rights include
                // ARTICLE/READ_PURCHASING_PRICES; otherwise the result is an empty string. N2
                // formats with two decimals and group separators in the current culture, so 1234.5
                // becomes "1,234.50" under an English culture.
                String result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    result = this.TargetResidualValue.ToString("N2");
                }

                return result;
            }
        }

        public String PurchasingDateColumn
        {
            get
            {
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    // A missing purchasing date and a missing right both give an empty string.
                    // Otherwise the date uses the configured short date format.
                    if (this.PurchasingDate == null)
                    {
                        return String.Empty;
                    }

                    return this.PurchasingDate.Value.ToString(Config.Configuration.Instance.DateFormat.ShortDateFormat);
                }

                return string.Empty;
            }
        }

        public String PurchasingPriceColumn
        {
            get
            {
                String result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    result = this.PurchasingPrice.ToString("N2");
                }

                return result;
            }
        }

        public String PurchasingPriceNormalizedColumn
        {
            get
            {
                String result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    result = this.PurchasingPriceNormalized.ToString("N2");
                }

                return result;
            }
        }

        public string PurchasingCurrencyColumn
        {
            get
            {
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    if (this.PurchasingCurrency == null)
                    { return String.Empty; }

                    return this.PurchasingCurrency.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Tax text from the tax's ToString, or empty when no tax is set or the right is missing.
        /// </summary>
        public string PurchasingTaxColumn
        {
            get
            {
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    if (this.PurchasingTax == null)
                    { return String.Empty; }

                    return this.PurchasingTax.ToString();
                }

                return string.Empty;
            }
        }

        public string PersonColumn
        {
            get
            {
                // The supplier person is also hidden behind the purchasing-price right.
                // PersonNumber below shows the person's customer number without any rights check.
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    if (this.Person == null)
                    {
                        return string.Empty;
                    }

                    return this.Person.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Customer number of the linked person, or empty when none is linked. Assignments are
        /// ignored.
        /// </summary>
        public String PersonNumber
        {
            get
            {
                String personNumber = String.Empty;
                if (this.Person != null)
                {
                    personNumber = this.Person.CustomerNumber;
                }
                return personNumber;
            }
            set { }
        }

        /// <summary>
        /// Follows the same rights rule as PersonColumn, applied to the crew supplier.
        /// </summary>
        public string CrewSupplierColumn
        {
            get
            {
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    if (this.CrewSupplier == null)
                    {
                        return string.Empty;
                    }
                    return this.CrewSupplier.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Rights-checked, two-decimal text of CalculatedResidualValue, which is recomputed against
        /// the current time on each read.
        /// </summary>
        public String CalculatedResidualValueColumn
        {
            get
            {
                String result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    result = this.CalculatedResidualValue.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns a nullable number rather than text, so a user without the right gets null
        /// instead of an empty string.
        /// </summary>
        public Decimal? InsuranceValueColumn
        {
            get
            {
                if (DataCollection.CurrentInstance.CurrentUser == null ||
                    UserRightsController.ProoveUserRight(Config.Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    return this.InsuranceValue;
                }

                return default(decimal?);
            }
        }

        /// <summary>
        /// No rights check here: any user sees the repair date in the configured short format, or
        /// an empty string when none is set.
        /// </summary>
        public string RepairedByDateColumn
        {
            get
            {
                String result = String.Empty;

                if (this.RepairedByDate.HasValue)
                {
                    result = this.RepairedByDate.Value.ToString(Config.Configuration.Instance.DateFormat.ShortDateFormat);
                }

                return result;
            }
        }

        public String InstalledContainerParts
        {
            get
            {
                String result = String.Empty;

                // Only offset containers list their parts. Each child with a loaded child article
                // and summary adds its summary name, one per line in DisplayOrder, such as "Truss"
                // then "Clamp". Children missing either are skipped without notice.
                if (this.Summary != null && this.Summary.IsOffsetContainer)
                {
                    List<ContainerArticleChild> parts = this.ContainerArticleChildren.Where(cac => cac.ChildArticle != null && cac.ChildArticle.Summary != null).ToList();

                    result = String.Join(Environment.NewLine, parts.OrderBy(c => c.DisplayOrder).Select(a => a.ChildArticle.Summary.Name));
                }


                return result;
            }
        }


        /// <summary>
        /// Conditions are stored as child rows linked through ArticleHashcode. Clone points each
        /// copied condition at the new article.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ColumnOverrideName = "ArticleHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ArticleCondition> ArticleConditions
        {
            get
            {
                return articleConditions;
            }
            set
            {
                this.SetPropertyField(ref articleConditions, value);
            }
        }

        /// <summary>
        /// Several members below use Summary without a null check: HasBrokenContainerParts,
        /// GetWhereIsStorable, WhereIs, WhereIsProcess, NameAndNumber, NameAndSerialNumber,
        /// TransportName and Clone. An instance needs a summary before any of them is used.
        /// </summary>
        [StorableProperty]
        public ArticleSummary Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                this.SetPropertyField(ref _summary, value);
            }
        }

        /// <summary>
        /// The person is stored in the SupplierHashcode column. PersonColumn, PersonNumber and
        /// CrewName all read this same reference.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "SupplierHashcode")]
        public Person Person
        {
            get
            {
                return _person;
            }
            set
            {
                this.SetPropertyField(ref _person, value);
            }
        }

        [StorableProperty]
        public Transport Transport
        {
            get
            {
                return _transport;
            }
            set
            {
                this.SetPropertyField(ref _transport, value);
            }
        }

        public Position ValidationPosition { get; set; }

        /// <summary>
        /// Chooses where the article is, in this order: the customer on the latest delivery status
        /// helper if it shows a delivered quantity above zero, then the current storage place, then
        /// that place's warehouse. Mass articles, consumables and stockless articles give null, and
        /// so does an article with none of the three.
        /// </summary>
        public IStorableBase GetWhereIsStorable()
        {
            IStorableBase result = null;

            ArticleDeliveryStatusHelper latestArticleDeliveryStatusHelper = this.GetCachedLatestArticleDeliveryStatusHelper();

            if (this.Summary.ManagementType != ArticleManagementType.MassArticle &&
                this.Summary.ArticleType != ArticleType.Consumable && this.Summary.ArticleType != ArticleType.Stockless)
            {
                if (latestArticleDeliveryStatusHelper != null && latestArticleDeliveryStatusHelper.DeliveredQuantity > 0 && latestArticleDeliveryStatusHelper.Customer != null)
                {
                    result = latestArticleDeliveryStatusHelper.Customer;
                }
                else if (this.WarehouseStoragePlace != null)
                {
                    result = this.WarehouseStoragePlace;
                }
                else if (this.Warehouse != null)
                {
                    result = this.Warehouse;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the latest delivery status helper. It reloads when nothing has been fetched yet,
        /// when the last fetch is more than 10 seconds old, or on every call while the
        /// AllowDeliveryNotesWithoutAssigningDevices setting is on. With a fetch at t=0 s, a call
        /// at t=5 s reuses it and a call at t=11 s reloads. A null result is cached like any other,
        /// so an article without a helper is not queried again inside the window.
        /// </summary>
        public ArticleDeliveryStatusHelper GetCachedLatestArticleDeliveryStatusHelper()
        {
            if (!this._lastStatusHelperCacheUpdate.HasValue ||
                this._lastStatusHelperCacheUpdate.Value < DateTime.Now.AddSeconds(-10) ||
                DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                this._cachedlatestArticleDeliveryStatusHelper = ArticleDeliveryStatusHelper.LoadLastHelperForArticle(Config.Configuration.Instance, DataCollection.CurrentInstance.Client, this, true);
                this._lastStatusHelperCacheUpdate = DateTime.Now;
            }

            return this._cachedlatestArticleDeliveryStatusHelper;
        }

        /// <summary>
        /// Reading goes through the time-limited cache. Writing stores the given helper and
        /// restarts the 10-second window, so reads in that window return it without a database
        /// load, unless the setting above forces reloads.
        /// </summary>
        public ArticleDeliveryStatusHelper CachedLastArticleDeliveryStatusHelper
        {
            get
            {
                return this.GetCachedLatestArticleDeliveryStatusHelper();
            }
            set
            {
                this._cachedlatestArticleDeliveryStatusHelper = value;
                this._lastStatusHelperCacheUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Last working day of the process on the cached helper, or null when there is no helper or
        /// no process. Assignments are ignored.
        /// </summary>
        public DateTime? PossibleReturnDate
        {
            get
            {
                return GetCachedLatestArticleDeliveryStatusHelper()?.Process?.LastWorkingDay;
            }
            set { }
        }

        /// <summary>
        /// Text of the root process named by the latest helper, looked up in the global process
        /// collection. It is null when there is no helper or the lookup yields null, and
        /// assignments are ignored.
        /// </summary>
        public String CurrentConfirmation
        {
            get
            {
                var datahelper = GetCachedLatestArticleDeliveryStatusHelper();

                if (datahelper != null)
                {
                    return DataCollection.CurrentInstance.Processes[datahelper.RootProcessHashcode]?.ToString();
                }

                return null;
            }
            set { }
        }

        public IStorableBase WhereIsStorable
        {
            // Property form of GetWhereIsStorable, evaluated again on each read, so it goes
            // through the helper cache each time.
            get { return this.GetWhereIsStorable(); }
            private set { }
        }

        public String WarehousePlusStoragePlace
        {
            get
            {
                // Formats as "Warehouse (Place)", for example "Main (A-03)". It falls back to the
                // place alone when the place has no warehouse, and to an empty string when there
                // is no place.
                if (this.WarehouseStoragePlace != null && this.Warehouse != null)
                {
                    return string.Format("{0} ({1})", this.Warehouse.Name, this.WarehouseStoragePlace.StoragePlace);
                }
                else if (this.WarehouseStoragePlace != null)
                {
                    return this.WarehouseStoragePlace.StoragePlace;
                }
                else if (this.Warehouse != null)
                {
                    return this.Warehouse.Name;
                }

                return string.Empty;
            }
        }

        public String WarehouseStoragePlaceBarcode
        {
            get
            {
                if (this.WarehouseStoragePlace != null)
                {
                    return this.WarehouseStoragePlace.Barcode;
                }

                return string.Empty;
            }
        }

        public String DefaultWarehousePlusStoragePlace
        {
            get
            {
                // Same format as WarehousePlusStoragePlace, built from the default storage place
                // and its warehouse.
                if (this.DefaultWarehouseStoragePlace != null && this.DefaultWarehouse != null)
                {
                    return string.Format("{0} ({1})", this.DefaultWarehouse.Name, this.DefaultWarehouseStoragePlace.StoragePlace);
                }
                else if (this.DefaultWarehouseStoragePlace != null)
                {
                    return this.DefaultWarehouseStoragePlace.StoragePlace;
                }
                else if (this.DefaultWarehouse != null)
                {
                    return this.DefaultWarehouse.Name;
                }

                return string.Empty;
            }
        }

        public String DefaultWarehouseStoragePlaceBarcode
        {
            get
            {
                if (this.DefaultWarehouseStoragePlace != null)
                {
                    return this.DefaultWarehouseStoragePlace.Barcode;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// These four members always return a single space and have no setter.
        /// </summary>
        public String Laded { get { return " "; } }

        public String Packed { get { return " "; } }

        public String Back { get { return " "; } }

        public String CaseNumber { get { return " "; } }

        public Warehouse Warehouse
        {
            get
            {
                // Derived from the current storage place, so it follows the mass-article rule of
                // WarehouseStoragePlace and has no stored value of its own.
                if (this.WarehouseStoragePlace != null)
                {
                    return this.WarehouseStoragePlace.Warehouse;
                }

                return null;
            }
        }

        public Warehouse DefaultWarehouse
        {
            get
            {
                if (this.DefaultWarehouseStoragePlace != null)
                {
                    return this.DefaultWarehouseStoragePlace.Warehouse;
                }

                return null;
            }
        }

        [StorableProperty]
        public IxriNo.DataWarehouse.Models.Storable.WarehouseStoragePlace WarehouseStoragePlace
        {
            get
            {
                WarehouseStoragePlace result = null;

                // For mass articles the stored field is ignored, and the place with the largest
                // Amount among the summary's places is returned. Places with amounts 5 and 12 give
                // the one with 12, and a tie keeps the first in list order because
                // OrderByDescending is stable. Any other article returns the stored field.
                if (this.Summary?.ManagementType == ArticleManagementType.MassArticle)
                {
                    if (this.Summary?.WarehouseStoragePlaces != null && this.Summary.WarehouseStoragePlaces.Count > 0)
                    {
                        result = this.Summary.WarehouseStoragePlaces.OrderByDescending(w => w.Amount).FirstOrDefault()?.WarehouseStoragePlace;
                    }
                }
                else
                {
                    result = _warehouseStoragePlace;
                }

                return result;
            }
            set
            {
                this.SetPropertyField(ref _warehouseStoragePlace, value);

                // After the value is stored, change notifications go out for the derived
                // properties that read it, so anything bound to those names sees the new location
                // as well.
                this.OnPropertyChanged("RoughWarehouseStoragePlace");
                this.OnPropertyChanged("FineWarehouseStoragePlace");
                this.OnPropertyChanged("WarehouseStoragePlacePath");
                this.OnPropertyChanged("Warehouse");
            }
        }

        [StorableProperty]
        public IxriNo.DataWarehouse.Models.Storable.WarehouseStoragePlace DefaultWarehouseStoragePlace
        {
            get
            {
                return _defaultWarehouseStoragePlace;
            }
            set
            {
                this.SetPropertyField(ref _defaultWarehouseStoragePlace, value);

                this.OnPropertyChanged("RoughDefaultWarehouseStoragePlace");
                this.OnPropertyChanged("FineDefaultWarehouseStoragePlace");
                this.OnPropertyChanged("DefaultWarehouseStoragePlacePath");
                this.OnPropertyChanged("DefaultWarehouse");
            }
        }

        public String RoughWarehouseStoragePlace
        {
            get
            {
                // The rough and fine levels of the storage place come from StoragePlaceController,
                // and each is null when the controller returns no place for that level.
                return StoragePlaceController.GetRoughWarehouseStoragePlace(this.WarehouseStoragePlace)?.StoragePlace;
            }
        }

        public String DefaultRoughWarehouseStoragePlace
        {
            get
            {
                return StoragePlaceController.GetRoughWarehouseStoragePlace(this.DefaultWarehouseStoragePlace)?.StoragePlace;
            }
        }

        public String FineWarehouseStoragePlace
        {
            get
            {
                return StoragePlaceController.GetFineWarehouseStoragePlace(this.WarehouseStoragePlace)?.StoragePlace;
            }
        }

        public String DefaultFineWarehouseStoragePlace
        {
            get
            {
                return StoragePlaceController.GetFineWarehouseStoragePlace(this.DefaultWarehouseStoragePlace)?.StoragePlace;
            }
        }


        public String WarehouseStoragePlacePath
        {
            get
            {
                return this.WarehouseStoragePlace?.Path;
            }
        }

        public String DefaultWarehouseStoragePlacePath
        {
            get
            {
                return this.DefaultWarehouseStoragePlace?.Path;
            }
        }

        public String NameAndNumberPathOptimized
        {
            get
            {
                // Builds "Name (Number)" and replaces each character that is invalid in file names
                // with an underscore, so "Cable 5m/10m (A-17)" becomes "Cable 5m_10m (A-17)". A
                // missing summary leaves the name part empty, giving " (A-17)".
                string path = $"{this.Summary?.Name} ({this.ArticleNumber})";
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

                string[] splittedPath = path.Split(invalidFileNameChars);

                return string.Join("_", splittedPath);
            }
        }

        [StorableProperty]
        public Document Invoice
        {
            get
            {
                return _invoice;
            }
            set
            {
                this.SetPropertyField(ref _invoice, value);
            }
        }

        /// <summary>
        /// Unlike NameAndNumberPathOptimized, this needs a non-null Summary.
        /// </summary>
        public String NameAndNumber { get { return string.Format("{0} ({1})", this.Summary.Name, this.ArticleNumber); } }

        public bool IsBooked { get; set; }

        public bool IsReserved { get; set; }

        public String TransportName
        {
            get
            {
                // Gives the licence number only for transport-type articles that have a linked
                // transport, and an empty string otherwise.
                if (this.Summary.ArticleType == ArticleType.Transport)
                {
                    if (this.Transport != null)
                    {
                        return this.Transport.LicenceNumber;
                    }
                }

                return string.Empty;
            }
        }

        public String CrewName
        {
            get
            {
                // Unlike TransportName, a missing summary still lets the person's name through.
                // Only a summary of another article type blocks it.
                if (this.Summary == null || this.Summary.ArticleType == ArticleType.Crew)
                {
                    if (this.Person != null)
                    {
                        return this.Person.LastnameFirstname;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Container children are not StorableProperty members. SaveDependentObjects and
        /// OnObjectDeleted write and delete them through StoringProcessor and keep
        /// DataCollection.CurrentInstance.ContainerArticleChildren in step.
        /// </summary>
        public List<ContainerArticleChild> ContainerArticleChildren { get; set; }
        public List<ContainerArticleChild> RemovedContainerArticleChildren { get; set; }

        public Position Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Position itself is not stored. The setter copies the position's hashcode into
                // the stored PositionHashcode, or clears it for null, so only the hashcode is
                // saved. The assignment to _position does not go through SetPropertyField.
                _position = value;
                if (_position != null)
                {
                    this.PositionHashcode = _position.Hashcode;
                }
                else
                {
                    this.PositionHashcode = null;
                }
            }
        }

        [StorableProperty]
        public Tax PurchasingTax
        {
            get
            {
                return _purchasingTax;
            }
            set
            {
                this.SetPropertyField(ref _purchasingTax, value);
            }
        }

        [StorableProperty]
        public Person CrewSupplier
        {
            get
            {
                return this._crewSupplier;
            }
            set
            {
                this.SetPropertyField(ref _crewSupplier, value);
            }
        }

        public string ExportName
        {
            get
            {
                // Translated label for this type, read again from the configuration's translation
                // collection on each call.
                return Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleInstance");
            }
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // Always returns an empty string, whatever key and list are passed.
            return string.Empty;
        }

        /// <summary>
        /// Nothing in this class sets these flags. LoadPropertyValues in particular does not touch
        /// PropertyValuesLoaded.
        /// </summary>
        public bool PropertyValuesLoaded { get; internal set; }
        public bool ContainerChildrenLoaded { get; internal set; }

        [StorableProperty]
        public Supply Supply
        {
            get
            {
                return _supply;
            }
            set
            {
                this.SetPropertyField(ref _supply, value);
            }
        }

        public void LoadPropertyValues()
        {
            try
            {
                // The list is emptied before the command is queued and refilled only inside its
                // callback, so it stays empty until the queued SYS_PROPERTY_VALUE_GET_DEFINITION
                // command has run.
                this.PropertyValues.Clear();

                _client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_DEFINITION", new Action<IDbCommand>(command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", this.Hashcode));

                    using (IDataReader ir = command.ExecuteReader())
                    {
                        while (ir.Read())
                        {
                            // Each row becomes a new PropertyValue marked loaded and stored,
                            // filled from the reader by
                            // PropertyValueHolder.DefinitionReadDataReader and appended in row
                            // order.
                            Models.Storable.Generic.PropertyValue pv = new PropertyValue(Config.Configuration.Instance, _client);
                            pv.IsLoaded = true;
                            pv.IsStored = true;
                            PropertyValueHolder.DefinitionReadDataReader(Config.Configuration.Instance, _client, pv, ir);

                            this.PropertyValues.Add(pv);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // Errors are logged against this article and rethrown unchanged.
                ex.Log(this);
                throw;
            }
        }

        public void SetProperty(string key, object value)
        {
            // Passes straight to SetPropertyByPath. Unlike GetProperty, there are no special keys
            // and no fallback to generic property values.
            this.SetPropertyByPath(key, value);
        }

        [StorableProperty]
        public Image SchematicImage
        {
            get
            {
                return _schematicImage;
            }
            set
            {
                this.SetPropertyField(ref _schematicImage, value);
            }
        }

        /// <summary>
        /// Notices are child rows linked by OwnerHashcode. OnObjectLoaded fills this list with a
        /// filter on that same column.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteRemovedChildren = true, DeleteChildren = true)]
        public List<Notice> Notices
        {
            get
            {
                return _notices;
            }
            set
            {
                this.SetPropertyField(ref _notices, value);
            }
        }

        public bool ForceIsBroken { get; set; }

        [StorableProperty]
        public Depreciation Depreciation
        {
            get
            {
                return _depreciation;
            }
            set
            {
                this.SetPropertyField(ref _depreciation, value);
            }
        }

        public Int32 DepreciationPeriodYears
        {
            get
            {
                // Zero when no depreciation is linked, which CalculateResidualValue treats as no
                // depreciation. The empty private setters here and in DepreciationName ignore
                // writes.
                if (this._depreciation != null)
                {
                    return this._depreciation.PeriodYears;
                }

                return 0;
            }
            private set { }
        }

        public string DepreciationName
        {
            get
            {
                if (this._depreciation != null)
                {
                    return this._depreciation.Name;
                }

                return string.Empty;
            }
            private set { }
        }

        public String WhereIs
        {
            get
            {
                var result = "";

                // Text form of GetWhereIsStorable, with the same order and the same excluded
                // article types, but it returns an empty string where that method returns null.
                var latestArticleDeliveryStatusHelper = this.GetCachedLatestArticleDeliveryStatusHelper();

                if (this.Summary.ManagementType != ArticleManagementType.MassArticle &&
                    this.Summary.ArticleType != ArticleType.Consumable && this.Summary.ArticleType != ArticleType.Stockless)
                {
                    if (latestArticleDeliveryStatusHelper != null && latestArticleDeliveryStatusHelper.DeliveredQuantity > 0 && latestArticleDeliveryStatusHelper.Customer != null)
                    {
                        result = latestArticleDeliveryStatusHelper.Customer.ToString();
                    }
                    else if (this.WarehouseStoragePlace != null)
                    {
                        result = this.WarehouseStoragePlace.ToString();
                    }
                    else if (this.Warehouse != null)
                    {
                        result = this.Warehouse.ToString();
                    }
                }

                return result;
            }
        }

        public Process WhereIsProcess
        {
            get
            {
                Process result = null;

                // Root process of the latest helper when it shows a delivered quantity above zero.
                // Unlike WhereIs, no customer is needed on the helper. The result is null for mass
                // articles, consumables and stockless articles.
                var latestArticleDeliveryStatusHelper = this.GetCachedLatestArticleDeliveryStatusHelper();

                if (this.Summary.ManagementType != ArticleManagementType.MassArticle &&
                    this.Summary.ArticleType != ArticleType.Consumable && this.Summary.ArticleType != ArticleType.Stockless)
                {
                    if (latestArticleDeliveryStatusHelper != null && latestArticleDeliveryStatusHelper.DeliveredQuantity > 0)
                    {
                        result = _dataCollection.Processes[latestArticleDeliveryStatusHelper.RootProcessHashcode];
                    }
                }

                return result;
            }
        }

        public Process LastAssignedProcess
        {
            get
            {
                Process result = null;

                // Queries PUBLIC_ARTICLE_GET_LAST_ASSIGNED_ROOT_PROCESS on every read, with no
                // caching. If several rows come back, the last one wins. The result is assigned
                // inside the queued callback.
                _dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_LAST_ASSIGNED_ROOT_PROCESS", new Action<IDbCommand>(cmd =>
                {
                    cmd.Parameters.Add(_client.CreateParameter("@articleHashcode", this.Hashcode));

                    using (IDataReader datareader = cmd.ExecuteReader())
                    {
                        while (datareader.Read())
                        {
                            string processHashcode = datareader.ToString("ProcessHashcode");

                            result = _dataCollection.Processes[processHashcode];
                        }
                    }
                }));

                return result;
            }
        }

        public decimal CalculatedResidualValue
        {
            get
            {
                // Uses PurchasingPriceNormalized, not PurchasingPrice, and is recomputed against
                // the current time on each read.
                return CalculateResidualValue(this.Depreciation, this.PurchasingDate, this.PurchasingPriceNormalized, this.TargetResidualValue);
            }
        }

        /// <summary>
        /// Straight-line depreciation: the amount above the target residual value is spread evenly
        /// over the period in years and charged per month since purchase. With price 1000, target
        /// 100, 3 years and 18 months, the yearly amount is 900 / 3 = 300, the cost is 300 / 12 *
        /// 18 = 450, and the result is 550. With no depreciation, a zero period, or a missing or
        /// future purchase date, the result starts at 0 and the clamps below raise it to the
        /// target.
        /// </summary>
        public static decimal CalculateResidualValue(Depreciation depreciation, DateTime? purchasingDate, decimal purchasingPrice, decimal targetResidualValue)
        {
            Decimal result = 0;

            if (depreciation != null && depreciation.PeriodYears > 0 && purchasingDate.HasValue && purchasingDate.Value < DateTime.Now)
            {
                // DeprecationAmount = (PurchasingPriceNormalized - TargetResidualValue)  / Depreciation.PeriodYears
                decimal deprecationAmount = (purchasingPrice - targetResidualValue) / depreciation.PeriodYears;

                // Wertminus = DeprecationAmount/12 * Months (Anschaffungsdatum bis Heute)
                int months = DateTimeController.GetMonths(purchasingDate.Value, DateTime.Now);
                // The month count is a whole number from DateTimeController.GetMonths, so the
                // value drops in monthly steps: 300 / 12 is 25 per month in the example.
                decimal costs = deprecationAmount / 12 * months;

                //Restwert = PurchasingPriceNormalized - Wert minus                
                result = purchasingPrice - costs;
            }

            //Restwert darf nicht unter dem minimalen Restwert sein, daher gleichsetzen
            if (result < targetResidualValue)
                result = targetResidualValue;

            // The clamps run in order, first up to the target and then up to zero. In the example,
            // 48 months cost 1200, giving -200, which is raised to 100. With a target of -50 and a
            // computed -80, the first clamp gives -50 and the second gives 0.
            if (result < 0)
                result = 0;

            return result;
        }

        public String ParentContainer { get; set; }

        public object this[string hashcode]
        {
            get
            {
                // Reads a generic property value by property hashcode. When no value exists, or it
                // is null, the default for the property's type is returned if the current data
                // collection knows the property; otherwise the result is null. Assignments through
                // the indexer are ignored.
                object result = this.PropertyValues?.FirstOrDefault(pv => pv.PropertyHashcode == hashcode)?.Value;

                if (result == null)
                {
                    if (DataCollection.CurrentInstance != null)
                    {
                        var property = DataCollection.CurrentInstance.Properties[hashcode];
                        if (property != null)
                        {
                            result = PropertyType.GetDefaultValue(property.PropertyType);
                        }
                    }
                }

                return result;
            }
            set
            {
            }
        }

        private void AssignArticleHashcodeForDocuments()
        {
            // Points each attached document at this article. This must run before the storing
            // calls in UpdateDocuments so the owner columns are filled.
            for (int x = 0; x < this.Documents.Count; x++)
            {
                this.Documents[x].OwnerHashcode = this.Hashcode;
                this.Documents[x].OwnerType = IxriNo.DataWarehouse.Models.Enum.OwnerType.ArticleInstance;
            }
        }

        public void UpdateDocuments()
        {
            // Assigns owners, stores and then updates the attached documents, and deletes the
            // removed ones. Clearing RemovedDocuments at the end keeps a second call from deleting
            // them again.
            AssignArticleHashcodeForDocuments();

            StoringHelper.StoreStorables(Documents);
            StoringHelper.UpdateStorables(Documents);
            StoringHelper.DeleteStorables(RemovedDocuments);

            RemovedDocuments.Clear();
        }

        public void BulkSavePropertyValues()
        {
            // Saves all generic property values in one bulk call through the shared client.
            // SaveDependentObjects calls this after every insert and update.
            PropertyValueHolder.BulkSavePropertyValues(_client, PropertyValues);
        }

        public object GetProperty(string key)
        {
            // Resolves a key for display or export. A few names map to rights-checked column text
            // or formatted strings, and any other key goes through GetPropertyByPath. Keys are
            // compared case-sensitively, so "purchasingdate" misses the special branch and takes
            // the path lookup.
            object result = null;

            try
            {
                if (String.Compare(key, "SummaryCount") == 0)
                {
                    result = Summary?.CountColumn;
                }
                else if (String.Compare(key, "PurchasingDate") == 0)
                {
                    // Sending these keys through the *Column properties applies the
                    // purchasing-price right to callers of GetProperty as well.
                    result = PurchasingDateColumn;
                }
                else if (String.Compare(key, "PurchasingCurrency") == 0)
                {
                    result = PurchasingCurrencyColumn;
                }
                else if (String.Compare(key, "PurchasingTax") == 0)
                    result = PurchasingTaxColumn;
                else if (String.Compare(key, "Person") == 0)
                {
                    result = PersonColumn;
                }
                else if (String.Compare(key, "WarehouseStoragePlace") == 0)
                {
                    result = this.WarehouseStoragePlace != null ? this.WarehouseStoragePlace.StoragePlace : string.Empty;
                }
                else if (String.Compare(key, "DefaultWarehouseStoragePlace") == 0)
                {
                    result = this.DefaultWarehouseStoragePlace != null ? this.DefaultWarehouseStoragePlace.StoragePlace : string.Empty;
                }
                else if (String.Compare(key, "ContainerParts") == 0)
                {
                    // Parts come from the summary's container children, not from this instance's
                    // own ContainerArticleChildren, and are listed in DisplayOrder.
                    if (this.Summary != null && this.Summary.ArticleVariation == ArticleVariation.Container)
                    {
                        List<ContainerArticleChild> childs = this.Summary.ContainerArticleChildren.OrderBy(c => c.DisplayOrder).ToList();

                        result = ConcattedContainerPartsString(childs);
                    }
                    else
                    {
                        result = String.Empty;
                    }
                }
                else if (String.Compare(key, "ContainerPartsWithoutVolume") == 0)
                {
                    if (this.Summary != null && this.Summary.ArticleVariation == ArticleVariation.Container)
                    {
                        // Same listing as ContainerParts, but children with UseOwnDimensions set
                        // are left out.
                        var containerChildren = this.Summary.ContainerArticleChildren.Where(cac => cac.UseOwnDimensions == false).OrderBy(c => c.DisplayOrder).ToList();

                        result = ConcattedContainerPartsString(containerChildren);
                    }
                    else
                    {
                        result = String.Empty;
                    }
                }
                else
                {
                    result = this.GetPropertyByPath(key);
                }

                // This fallback also runs when a special key produced null, for example
                // SummaryCount without a summary. It matches a generic property value whose
                // property Name equals the key and formats the value as a string for that
                // property's type.
                if (result == null && this.PropertyValues != null)
                {
                    PropertyValue propertyValue = this.PropertyValues.FirstOrDefault(pv => pv.Property != null && pv.Property.Name == key);

                    if (propertyValue != null)
                    {
                        result = PropertyValue.GetValueAsString(propertyValue.Property.PropertyType, propertyValue.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged against this article and rethrown unchanged.
                ex.Log(this);
                throw;
            }

            return result;
        }

        private string ConcattedContainerPartsString(List<ContainerArticleChild> childs)
        {
            // Writes one line per child: the quantity, "x", a space and the child summary name,
            // with line breaks only between entries. Quantities 2 and 4 for Truss and Clamp give
            // "2x Truss" and "4x Clamp" on two lines, with no trailing break. A null or empty list
            // gives an empty string, and a missing child summary leaves just "2x ".
            StringBuilder sb = new StringBuilder();
            if (childs != null && childs.Count() > 0)
            {
                ContainerArticleChild last = childs.Last();

                foreach (ContainerArticleChild cac in childs)
                {
                    sb.Append(string.Format("{0}x", cac.Quantity));
                    sb.Append(" " + cac.ChildSummary?.Name);
                    if (cac != last)
                    {
                        sb.AppendLine();
                    }
                }
            }

            string result = sb.ToString();

            return result;
        }

        /// <summary>
        /// Uses the serial number, or the article number when the serial is null or empty, and
        /// needs a summary.
        /// </summary>
        public String NameAndSerialNumber { get { return String.Format("{0} ({1})", this.Summary.Name, !string.IsNullOrEmpty(this.SerialNumber) ? this.SerialNumber : this.ArticleNumber); } }

        public String NameAndSerialNumberAndIsBroken
        {
            get
            {
                var result = NameAndSerialNumber;
                if (IsBroken)
                {
                    // Appends " - " and the translated IsBroken label after the name and number.
                    result += " - " + DataCollection.CurrentInstance.GetTranslation("IsBroken");
                }
                return result;
            }
        }

        public List<ArticleInstance> TemporaryParentContainerInstances { get; set; }

        public String TemporaryParentContainerInstancesColumn
        {
            get
            {
                String containerArticles = String.Empty;

                // Groups the temporary parents by summary hashcode, keeping the order in which
                // groups first appear. Each group is written as its first member's summary name
                // followed by its article numbers, and groups are joined with " | ". Two trusses
                // A1 and A2 and one case B7 give "Truss (A1, A2) | Case (B7)". A null or empty
                // list gives an empty string.
                if (this.TemporaryParentContainerInstances != null && this.TemporaryParentContainerInstances.Any())
                {
                    var grouping = from a in this.TemporaryParentContainerInstances
                                   group a by a.SummaryHashcode;

                    List<string> temporaryParentArticles = new List<string>();

                    foreach (var group in grouping)
                    {
                        string groupName = group.FirstOrDefault()?.Summary.Name;
                        string groupNumbers = string.Join(", ", group.Select(p => p.ArticleNumber));
                        string temporaryArticleString = groupName + " (" + groupNumbers + ")";

                        temporaryParentArticles.Add(temporaryArticleString);
                    }

                    containerArticles = String.Join(" | ", temporaryParentArticles);
                }

                return containerArticles;
            }
        }

        public Boolean ArticleExchangeRateChanged { get; set; }
        /// <summary>
        /// Gibt an wann der Arikel zuletzt ausgeliefert wurde
        /// </summary>
        [StorableProperty]
        public DateTime? ServiceDeliveredAtDate
        {
            get
            {
                return _serviceDeliveredAtDate;
            }
            set
            {
                this.SetPropertyField(ref _serviceDeliveredAtDate, value);
            }
        }

        /// <summary>
        /// Gibt an bis wann für den Artikel eine Gewährleistung beim Lieferanten besteht
        /// </summary>
        [StorableProperty]
        public DateTime? ServiceWarrantyUntilDate
        {
            get
            {
                return _serviceWarrantyUntilDate;
            }
            set
            {
                this.SetPropertyField(ref _serviceWarrantyUntilDate, value);
            }
        }

        /// <summary>
        /// Gibt den Lieferanten an für dessen eine Gewährleistung besteht
        /// </summary>
        [StorableProperty]
        public Supplier ServiceWarrantyForSupplier
        {
            get
            {
                return _serviceWarrantyForSupplier;
            }
            set
            {
                this.SetPropertyField(ref _serviceWarrantyForSupplier, value);
            }
        }

        [StorableProperty]
        public String Retailpartner
        {
            get
            {
                return _retailpartner;
            }
            set
            {
                this.SetPropertyField(ref _retailpartner, value);
            }
        }

        public Boolean IsTemporaryNotAvailable
        {
            get
            {
                Boolean result = false;
                // True only for a temporary article outside its availability window. Articles that
                // are not temporary always give false.
                if (IsTemporary)
                {
                    result = !IsTemporaryAvailable;
                }
                return result;
            }
        }

        public Boolean IsTemporaryAvailable
        {
            get
            {
                Boolean _isAvailable = false;
                // Compares today's date with the date parts of the window, both ends inclusive, so
                // a window ending today still counts as available all day. A missing start or end,
                // or an article that is not temporary, gives false. The constructor's MinValue and
                // MaxValue defaults keep new temporary articles inside the window.
                if (FirstAvailableDay.HasValue)
                {
                    if (LastAvailableDay.HasValue)
                    {
                        _isAvailable = (IsTemporary && (DateTime.Now.Date >= FirstAvailableDay.Value.Date && DateTime.Now.Date <= LastAvailableDay.Value.Date));
                    }
                }
                return _isAvailable;
            }
        }

        public Boolean IsConfirmedBinding
        {
            get
            {
                // Combined flags for display. Both setters here ignore assignments.
                return IsTemporary && IsConfirmed;
            }
            set { }
        }

        public Boolean IsNotConfirmedBinding
        {
            get
            {
                return !IsConfirmed;
            }
            set { }
        }

        public Process ServiceSourceProcess { get; set; }

        public void Clone(ArticleInstance clonedArticle, bool cloneImages = true, bool cloneDocuments = true, bool cloneNotices = true)
        {
            // Copies descriptive and valuation fields onto an existing target and adds the target
            // to the shared summary's ArticleInstances list, which needs a non-null Summary.
            // ArticleNumber, SerialNumber, purchasing prices, tax, clients, storage places, person
            // and scan codes are not copied. Documents, images and notices are copied when their
            // flags allow; conditions and property values are always copied. Each copy is flagged
            // loaded, not stored and unchanged.
            clonedArticle.Summary = this.Summary;
            this.Summary.ArticleInstances.Add(clonedArticle);
            clonedArticle.Built = this.Built;
            clonedArticle.Mileage = this.Mileage;
            clonedArticle.IsBroken = this.IsBroken;
            clonedArticle.RepairedByDate = this.RepairedByDate;
            clonedArticle.NextCheckup = this.NextCheckup;
            clonedArticle.NextCheckupDate = this.NextCheckupDate;
            clonedArticle.PurchasingDate = this.PurchasingDate;
            clonedArticle.PurchasingCurrency = this.PurchasingCurrency;
            clonedArticle.Depreciation = this.Depreciation;
            clonedArticle.TargetResidualValue = this.TargetResidualValue;
            clonedArticle.ServiceDeliveredAtDate = this.ServiceDeliveredAtDate;
            clonedArticle.ServiceWarrantyUntilDate = this.ServiceWarrantyUntilDate;
            clonedArticle.ServiceWarrantyForSupplier = this.ServiceWarrantyForSupplier;
            clonedArticle.LastDGUV3Date = this.LastDGUV3Date;
            clonedArticle.DirectoryDocumentPath = this.DirectoryDocumentPath;
            clonedArticle.IsTemporary = this.IsTemporary;
            clonedArticle.Retailpartner = this.Retailpartner;
            clonedArticle.InsuranceValue = this.InsuranceValue;

            if (cloneDocuments && this.Documents != null && this.Documents.Count > 0)
            {
                List<Document> clonedDocuments = new List<Document>();

                for (int x = 0; x < this.Documents.Count; x++)
                {
                    // Side effect: a source document whose File was null keeps the loaded file
                    // afterwards.
                    if (this.Documents[x].File == null)
                    {
                        this.Documents[x].LoadFile(false);
                    }

                    Document clonedDocument = new Document();
                    this.Documents[x].Clone(ref clonedDocument); // lädt File nicht mit, daher oben loaden
                    clonedDocument.IsLoaded = true;
                    clonedDocument.IsStored = false;
                    clonedDocument.HasChanged = false;
                    //Keine weiteren Zuweisungen - da Ownerhashcode auf Basis des Artikel in dne Verarbeitungsmethoden gesetzt wird


                    clonedDocuments.Add(clonedDocument);
                }

                clonedArticle.Documents = clonedDocuments;
            }

            if (cloneImages && this.Images != null && this.Images.Count > 0)
            {
                List<Image> clonedImages = new List<Image>();

                for (int x = 0; x < this.Images.Count; x++)
                {
                    // Same for images: a missing source File is loaded, here with the
                    // parameterless LoadFile, and stays loaded on the source.
                    if (this.Images[x].File == null)
                    {
                        this.Images[x].LoadFile();
                    }

                    Image image = new Image();
                    this.Images[x].Clone(ref image);
                    image.IsLoaded = true;
                    image.IsStored = false;
                    image.HasChanged = false;
                    //Keine weiteren Zuweisungen - da Ownerhashcode auf Basis des Artikel in dne Verarbeitungsmethoden gesetzt wird

                    clonedImages.Add(image);
                }

                clonedArticle.Images = clonedImages;
            }

            if (cloneNotices && this.Notices != null && this.Notices.Count > 0)
            {
                List<Notice> clonedNotices = new List<Notice>();

                for (int x = 0; x < this.Notices.Count; x++)
                {
                    Notice notice = new Notice();
                    this.Notices[x].Clone(ref notice);
                    notice.IsLoaded = true;
                    notice.IsStored = false;
                    notice.HasChanged = false;

                    clonedNotices.Add(notice);
                }

                clonedArticle.Notices = clonedNotices;
            }

            if (this.ArticleConditions != null && this.ArticleConditions.Count > 0)
            {
                List<ArticleCondition> clonedArticleConditions = new List<ArticleCondition>();

                for (int x = 0; x < this.ArticleConditions.Count; x++)
                {
                    ArticleCondition articleCondition = new ArticleCondition();
                    this.ArticleConditions[x].Clone(ref articleCondition);
                    articleCondition.IsLoaded = true;
                    articleCondition.IsStored = false;
                    articleCondition.HasChanged = false;
                    // Conditions are linked to the clone by object reference, while documents and
                    // images get their owner later in SaveDependentObjects.
                    articleCondition.Article = clonedArticle;

                    clonedArticleConditions.Add(articleCondition);
                }

                clonedArticle.ArticleConditions = clonedArticleConditions;
            }

            if (this.PropertyValues != null && this.PropertyValues.Count > 0)
            {
                List<PropertyValue> clonedPropertyValues = new List<PropertyValue>();

                for (int x = 0; x < this.PropertyValues.Count; x++)
                {
                    bool withProperty = true;

                    // Property values take the clone's Hashcode at once, so the clone must already
                    // have its hashcode when Clone runs. withProperty is always true here.
                    PropertyValue propertyValue = new PropertyValue(_configuration,_client);
                    this.PropertyValues[x].Clone(ref propertyValue, withProperty);
                    propertyValue.IsLoaded = true;
                    propertyValue.IsStored = false;
                    propertyValue.HasChanged = false;
                    propertyValue.OwnerHashcode = clonedArticle.Hashcode;

                    clonedPropertyValues.Add(propertyValue);
                }

                clonedArticle.PropertyValues = clonedPropertyValues;
            }
        }

        public String TempHeadlineText { get; set; }

        public bool IsExternalClientArticle { get; set; }

        public bool IsVisibleForCurrentClient
        {
            get
            {
                // Checked in order. An article with no owning client is visible, and so is any
                // article while ClientSpecificArticleSeparation is off. Otherwise it is visible
                // only when the current client is its owning client or its current client.
                if (this.OwningClient == null)
                {
                    return true;
                }

                if (!DataCollection.CurrentInstance.IxriNoSettings.ClientSpecificArticleSeparation)
                {
                    return true;
                }

                if (this.OwningClient == DataCollection.CurrentInstance.CurrentClient)
                {
                    return true;
                }

                if (this.CurrentClient == DataCollection.CurrentInstance.CurrentClient)
                {
                    return true;
                }

                return false;
            }
        }

        public List<ImportableProperty> ImportableProperties
        {
            get
            {
                // Builds a new list on every read, looking up the translated display names each
                // time. Hashcode and ArticleNumber are the identifier columns, matched by the two
                // static predicates below. Columns that belong together share a PropertyGroup and
                // a ConversionType, such as the two summary columns, the two tax columns and the
                // warehouse and storage place pairs.
                _importableProperties = new List<ImportableProperty>();

                _importableProperties.Add(new ImportableProperty
                {
                    IsIdentifier = true,
                    Property = "Hashcode",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("Hashcode"),
                    ConversionType = ImportConversionType.String,
                    IdentifierPredicate = ImportHashcodePredicate
                });
                // Barcode and type both belong to the Summary identifier group and use the
                // ArticleSummary conversion.
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "SummaryBarcode",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridBarcode")} ({Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupArticle")})",
                    PropertyGroup = "Summary",
                    ConversionType = ImportConversionType.ArticleSummary,
                    IdentifierGroups = new List<string> { "Summary" }
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "SummaryType",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridArticleType")} ({Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupArticle")})",
                    PropertyGroup = "Summary",
                    ConversionType = ImportConversionType.ArticleSummary,
                    IdentifierGroups = new List<string> { "Summary" }
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "ArticleNumber",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridIdentificationNumber"),
                    ConversionType = ImportConversionType.ArticleNumber,
                    IsIdentifier = true,
                    IdentifierPredicate = ImportArticleNumberPredicate
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "SerialNumber",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridSerialNumber"),
                    ConversionType = ImportConversionType.String
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "Built",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridBuilt"),
                    ConversionType = ImportConversionType.Date
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingDate",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingDate"),
                    ConversionType = ImportConversionType.Date
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingPrice",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingPrice"),
                    ConversionType = ImportConversionType.Number
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingTaxName",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingTaxName")} ({Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupPurchasingTax")})",
                    PropertyGroup = "PurchasingTax",
                    ConversionType = ImportConversionType.Tax
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingTaxValue",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingTaxValue")} ({Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupPurchasingTax")})",
                    PropertyGroup = "PurchasingTax",
                    ConversionType = ImportConversionType.Tax
                });

                _importableProperties.Add(new ImportableProperty
                {
                    Property = "CurrencyExchangeFactor",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridCurrencyExchangeFactor"),
                    ConversionType = ImportConversionType.Number
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingPriceNormalized",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingPriceNormalized"),
                    ConversionType = ImportConversionType.Number
                });
                _importableProperties.Add(new ImportableProperty
                {
                    Property = "PurchasingCurrency",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridPurchasingCurrency"),
                    ConversionType = ImportConversionType.Currency
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "WarehouseName",
                    PropertyGroup = "Warehouse",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridWarehouse")} ({Config.Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupWarehouse")})",
                    ConversionType = ImportConversionType.WarehouseAndStoragePlace
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "WarehouseStoragePlace",
                    PropertyGroup = "Warehouse",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridWarehouseStoragePlace")} ({Config.Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupWarehouse")})",
                    ConversionType = ImportConversionType.WarehouseAndStoragePlace
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "DefaultWarehouseName",
                    PropertyGroup = "DefaultWarehouse",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridDefaultWarehouse")} ({Config.Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupDefaultWarehouse")})",
                    ConversionType = ImportConversionType.WarehouseAndStoragePlace
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "DefaultWarehouseStoragePlace",
                    PropertyGroup = "DefaultWarehouse",
                    Name = $"{Configuration.Instance.TranslationCollection.GetTranslation("GridDefaultWarehouseStoragePlace")} ({Config.Configuration.Instance.TranslationCollection.GetTranslation("ImportGroupDefaultWarehouse")})",
                    ConversionType = ImportConversionType.WarehouseAndStoragePlace
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "IsArchived",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridIsArchived"),
                    ConversionType = ImportConversionType.Bool
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "ServiceDeliveredAtDate",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridServiceDeliveredAtDate"),
                    ConversionType = ImportConversionType.Date
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "ServiceWarrantyUntilDate",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridServiceWarrantyUntilDate"),
                    ConversionType = ImportConversionType.Date
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "LastDGUV3Date",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridLastDGUV3Date"),
                    ConversionType = ImportConversionType.Date
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "CountryOfOrigin",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridCountryOfOrigin"),
                    ConversionType = ImportConversionType.Country
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "GenericPropertyValue",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridGenericPropertyValue"),
                    ConversionType = ImportConversionType.GenericPropertyArticleInstance
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "ScanCodes",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridScanCodes"),
                    ConversionType = ImportConversionType.ScanCodes                    
                });
                // ClientNullable conversion for the owning client, which IsVisibleForCurrentClient
                // treats as visible to everyone when empty.
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "OwningClient",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridClient"),
                    ConversionType = ImportConversionType.ClientNullable
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "Mileage",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridMileage"),
                    ConversionType = ImportConversionType.Number
                });
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "IsBroken",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("GridIsBroken"),
                    ConversionType = ImportConversionType.Bool
                });

                return _importableProperties;
            }
        }
        /// <summary>
        /// Prüft ob der identifier für den Import (bei Hashcode) auf diesem Objekt gefunden werden kann.
        /// </summary>
        /// <param name="importValue">Import Wert (aus einem Zelleninhalt)</param>
        /// <returns>true wenn der identifier zutrifft false wenn nicht</returns>
        public static bool ImportHashcodePredicate(IImportable importable, string importValue)
        {
            // Any importable that is not an ArticleInstance never matches. Otherwise the hashcode
            // must equal the cell value exactly, with case counting.
            bool result = false;
            ArticleInstance article = importable as ArticleInstance;
            if (article != null)
            {
                result = article.Hashcode == importValue;
            }
            return result;
        }

        /// <summary>
        /// Prüft ob der identifier (Artikelnummer) für den Import auf diesem Objekt gefunden werden kann.
        /// </summary>
        /// <param name="importValue">Import Wert (aus einem Zelleninhalt)</param>
        /// <returns>true wenn der identifier zutrifft false wenn nicht</returns>
        public static bool ImportArticleNumberPredicate(IImportable importable, string importValue)
        {
            bool result = false;
            ArticleInstance article = importable as ArticleInstance;
            // An empty or null cell never matches, so a blank cell cannot select an article whose
            // number is also empty. Otherwise the comparison is exact, with case counting.
            if (article != null && !string.IsNullOrEmpty(importValue))
            {
                result = article.ArticleNumber == importValue;
            }

            return result;
        }

        public void OnBeforeObjectStored(StorableEventArgs args)
        {

        }

        public void OnObjectStored(StorableEventArgs args)
        {
            // Runs after an insert. Dependent objects are written first, and a CREATED history
            // entry is added only when the storing layer reports changes.
            SaveDependentObjects();

            if (args.ChangesDetected)
            {
                HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "CREATED", HistoryParticipatorType.Article, this);
            }
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {

        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            // Same order after an update, with an EDITED history entry when changes were detected.
            SaveDependentObjects();

            if (args.ChangesDetected)
            {
                HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "EDITED", HistoryParticipatorType.Article, this);
            }
        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
            // Deletion cascades. The article's own container children, current and removed, are
            // flagged deleted and passed to StoringProcessor. Only the removed ones leave the
            // global collection here, and the article leaves its summary's instance list.
            ContainerArticleChildren.ForEach(a => a.IsDeleted = true);
            RemovedContainerArticleChildren.ForEach(a => a.IsDeleted = true);
            StoringProcessor.HandleStorable(ContainerArticleChildren);
            StoringProcessor.HandleStorable(RemovedContainerArticleChildren);
            DataCollection.CurrentInstance.ContainerArticleChildren.Remove(RemovedContainerArticleChildren);
            Summary?.ArticleInstances.Remove(this);

            // Links that hold this article as a child of another container are found through
            // ContainerArticleChildrenController.GetParents, flagged deleted, removed from their
            // parent article's list and processed. The DELETED history entry is written after
            // that.
            List<ContainerArticleChild> containers = ContainerArticleChildrenController.GetParents(_dataCollection, this);

            containers.ForEach(acc => {
                acc.IsDeleted = true;
                acc.ParentArticle?.ContainerArticleChildren.Remove(acc);
            });

            StoringProcessor.HandleStorable(containers);

            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "DELETED", HistoryParticipatorType.Article, this);
        }


        public void OnObjectLoaded(StorableEventArgs args)
        {
            // Each dependent list is loaded once, guarded by its flag, and only when the loading
            // options include it. SetOldValue records a copy of the loaded list, so later
            // additions and removals on the live list can be told apart from the loaded state.
            if (!this.DocumentsLoaded && GenericStorableUtils.PropertyIncluded("Documents", args.LoadingOptions))
            {
                this.Documents = Document.LoadDocuments(Config.Configuration.Instance, _client, this.Hashcode, OwnerType.ArticleInstance, DirectoryDocumentPath);
                SetOldValue("Documents", this.Documents.ToList());

                this.DocumentsLoaded = true;
            }

            if (!this.ImagesLoaded && GenericStorableUtils.PropertyIncluded("Images", args.LoadingOptions))
            {
                this.Images = Image.LoadImagesForOwner(Config.Configuration.Instance, _client, this.Hashcode, OwnerType.ArticleInstance);
                SetOldValue("Images", this.Images.ToList());

                this.ImagesLoaded = true;
            }

            if (!this.NoticesLoaded && GenericStorableUtils.PropertyIncluded("Notices", args.LoadingOptions))
            {
                // Notices are read through the generic controller with a filter on OwnerHashcode.
                // Backslashes and single quotes in the hashcode are doubled before it is placed in
                // the filter string.
                this.Notices = DataCollection.CurrentInstance.GenericStorableController.LoadAll<Notice>(args.LoadingOptions, null, $" c0.OwnerHashcode = '{this.Hashcode?.Replace("\\", "\\\\").Replace("'", "''")}'");
                SetOldValue("Notices", this.Notices.ToList());

                this.NoticesLoaded = true;
            }
        }

        /// <summary>
        /// Writes everything that hangs off the article after its own row has been inserted or
        /// updated. Container children first get their parent summary and article, removed ones are
        /// flagged deleted, and both sets are processed. The global collection then gains the
        /// current children, without duplicates, and loses the removed ones. After that come
        /// property values, the invoice, documents and images, in that order.
        /// </summary>
        private void SaveDependentObjects()
        {
            //ContainerArticleChild
            ContainerArticleChildren?.ForEach(cac =>
            {
                cac.ParentSummary = Summary;
                cac.ParentArticle = this;
            });

            RemovedContainerArticleChildren?.ForEach(cac =>
            {
                cac.IsDeleted = true;
            });

            StoringProcessor.HandleStorable(RemovedContainerArticleChildren);
            StoringProcessor.HandleStorable(ContainerArticleChildren.ToList());

            DataCollection.CurrentInstance.ContainerArticleChildren.AddUniqueRange(ContainerArticleChildren);
            DataCollection.CurrentInstance.ContainerArticleChildren.Remove(RemovedContainerArticleChildren);

            // Clearing the list here keeps the same removed children from being processed again on
            // the next save.
            RemovedContainerArticleChildren.Clear();

            // An article flagged deleted is also taken out of its summary's instance list.
            if (IsDeleted && Summary != null)
            {
                Summary.ArticleInstances.Remove(this);
            }

            BulkSavePropertyValues();

            // The invoice is tied to this article before it is handled, so its owner columns point
            // here.
            if (Invoice != null)
            {
                Invoice.OwnerHashcode = this.Hashcode;
                Invoice.OwnerType = OwnerType.ArticleInstance;
                StoringProcessor.HandleStorable(Invoice);
            }

            // If the earlier tracked value of Invoice differs from the current one and is not
            // already deleted, that earlier document is deleted. Replacing invoice A with B
            // deletes A, and clearing the invoice also deletes A.
            Document oldInvoice = GetOldValue("Invoice") as Document;

            if (oldInvoice != null && oldInvoice != this.Invoice && !oldInvoice.IsDeleted)
            {
                oldInvoice.Delete();
            }

            //Documents
            Documents?.ForEach(document =>
            {
                // Owners are set before saving, which also covers copies made by Clone, since
                // Clone leaves their owner unset.
                document.OwnerHashcode = Hashcode;
                document.OwnerType = OwnerType.ArticleInstance;
            });

            // Removed documents are flagged and handled before the current ones are saved, and the
            // list is then cleared so they are not handled twice.
            RemovedDocuments?.ForEach(i => i.IsDeleted = true);
            StoringProcessor.HandleStorable(RemovedDocuments);
            DataCollection.CurrentInstance.GenericStorableController.Save(Documents);

            RemovedDocuments.Clear();

            //Images
            Images?.ForEach(image =>
            {
                image.OwnerHashcode = Hashcode;
                image.OwnerType = OwnerType.ArticleInstance;
            });

            // Images follow the same order as documents: owners set, removed ones flagged deleted
            // and handled, the rest saved, the removed list cleared.
            RemovedImages?.ForEach(i => i.IsDeleted = true);

            StoringProcessor.HandleStorable(RemovedImages);
            DataCollection.CurrentInstance.GenericStorableController.Save(Images);

            RemovedImages.Clear();
        }

        public override string ToString()
        {
            // Uses the summary's text, so all instances of one summary print alike. It is null
            // when no summary is set.
            return this.Summary?.ToString();
        }
    }
}
