/*
 * Defines a persisted article master record whose class and property attributes map it to the
 * articlesummaries table. The attributes also declare which lists are stored as owned child rows
 * joined on a hashcode column (translations, instances, serials, scan codes, warehouse articles)
 * and which is a link-table reference (availability groups). Stored scalar properties write
 * through the base class's SetPropertyField. The constructor seeds defaults, creates empty child
 * lists and subscribes to the standard bulk price so that edits to its price fields mark this
 * article dirty. Every constructor call refreshes static handles to the current DataCollection,
 * its configuration and its database client. NameTranslations and SaveArticles read that shared
 * collection, and SaveArticles keeps its article instance list in step with this article's own
 * list.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;
using RenreTra.TransferModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articlesummaries")]
    [DebuggerDisplay("{Hashcode}:{Name}")]
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        /// <summary>
        /// Backing list for Translations. The constructor assigns an empty list, and
        /// NameTranslations enumerates this field directly, so it must not be null when that
        /// property is read.
        /// </summary>
        private List<ArticleSummaryText> _translations;

        /// <summary>
        /// Translations are owned child rows joined on OwnerHashcode on both the parent and child
        /// side, with both the DeleteChildren and DeleteRemovedChildren flags set.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ObjectCollection, ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ArticleSummaryText> Translations { get => _translations; set => SetPropertyField(ref _translations, value); }

        /// <summary>
        /// Builds a new dictionary from translation collection hashcode to name on each read, so
        /// changes made to the returned dictionary are not written back to Translations.
        /// </summary>
        public Dictionary<string, string> NameTranslations
        {
            get
            {
                var result = new Dictionary<string, string>();

                foreach (var translation in _translations)
                {
                    // Translations without a collection hashcode are skipped, and when two share
                    // one the first in list order wins, because ContainsKey blocks the second Add
                    // from throwing.
                    if (translation.TranslationCollectionHashcode != null && !result.ContainsKey(translation.TranslationCollectionHashcode))
                    {
                        result.Add(translation.TranslationCollectionHashcode, translation.Name);
                    }
                }

                // Pads the map with an empty name for each language of the shared collection that
                // has no entry yet. Example: texts for keys A and B with languages A, B and C give
                // {A: nameA, B: nameB, C: ""}.
                foreach (var languages in _dataCollection.Languages)
                {
                    if (!result.ContainsKey(languages.Hashcode))
                    {
                        result.Add(languages.Hashcode, "");
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Plain auto-property without a StorableProperty attribute, unlike the mapped fields
        /// around it.
        /// </summary>
        public ArticleUserSortingNumber SortingNumberObject { get; set; }

        /// <summary>
        /// Images, documents and their Removed counterparts carry no StorableProperty attribute and
        /// start as empty lists; the ImagesLoaded and DocumentsLoaded flags further down start
        /// false.
        /// </summary>
        public List<Image> Images { get; set; } = new List<Image>();

        public List<Image> RemovedImages { get; set; } = new List<Image>();

        public List<Document> Documents { get; set; } = new List<Document>();

        public List<Document> RemovedDocuments { get; set; } = new List<Document>();

        /// <summary>
        /// Availability groups are a reference collection kept in the articleavailabilitygroups
        /// link table, and no delete flags are set, unlike the owned child lists.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ReferenceCollection, TableName = "articleavailabilitygroups", Type = StorableProperty.StorableType.Reference)]
        public List<AvailabilityGroup> AvailabilityGroups { get; set; } = new List<AvailabilityGroup>();

        /// <summary>
        /// Backing list for Serials; the constructor assigns an empty list through the property.
        /// </summary>
        private List<Serial> _serials;

        /// <summary>
        /// Instance rows are owned children joined on SummaryHashcode; only DeleteChildren is set
        /// here, not DeleteRemovedChildren, and the backing field _articleInstances is declared
        /// further down.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ObjectCollection, ChildColumnOverrideName = "SummaryHashcode", ColumnOverrideName = "SummaryHashcode", DeleteChildren = true)]
        public List<ArticleInstance> ArticleInstances { get => _articleInstances; set => SetPropertyField(ref _articleInstances, value); }

        /// <summary>
        /// Serials are owned children joined on ArticleHashcode, again with only DeleteChildren
        /// set.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ObjectCollection, ColumnOverrideName = "ArticleHashcode", ChildColumnOverrideName = "ArticleHashcode", DeleteChildren = true)]
        public List<Serial> Serials { get => _serials; set => SetPropertyField(ref _serials, value); }

        public List<Serial> RemovedSerials { get; set; } = new List<Serial>();

        private List<ScanCode> _scanCodes;

        /// <summary>
        /// Scan codes combine an object collection with a Reference type and the scancodes table,
        /// are joined on OwnerHashcode, and set both delete flags.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ObjectCollection, ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode", TableName = "scancodes", Type = StorableProperty.StorableType.Reference, DeleteRemovedChildren = true, DeleteChildren = true)]
        public List<ScanCode> ScanCodes { get => _scanCodes; set => SetPropertyField(ref _scanCodes, value); }

        /// <summary>
        /// Read-only display text. It sorts the scan codes by Code and joins their string forms
        /// with a comma and a space, so codes B and A come out in the order A, B. It returns null,
        /// not an empty string, when the list is null or empty.
        /// </summary>
        public string ScanCodesColumn
        {
            get
            {
                if (ScanCodes != null && ScanCodes.Count > 0)
                {
                    return string.Join(", ", ScanCodes.OrderBy(sc => sc.Code).ToList());
                }
                return null;
            }
        }

        /// <summary>
        /// Adds each instance in articlesToSave to both the shared collection's instance list and
        /// this article's list using AddUnique. It then removes each instance in articlesToRemove
        /// from both lists, and finally hands both batches to the shared generic controller.
        /// </summary>
        public void SaveArticles(List<ArticleInstance> articlesToSave, List<ArticleInstance> articlesToRemove)
        {
            // Either argument may be null; its loop is then skipped, but Save is still called for
            // both arguments below.
            if (articlesToSave != null)
            {
                foreach (var articleInstance in articlesToSave)
                {
                    _dataCollection.ArticleInstances.AddUnique(articleInstance);
                    ArticleInstances.AddUnique(articleInstance);
                }
            }
            if (articlesToRemove != null)
            {
                foreach (var articleInstance in articlesToRemove)
                {
                    // IsDeleted is set before the instance leaves the lists, so the Save of
                    // articlesToRemove below receives instances already carrying that flag.
                    articleInstance.IsDeleted = true;
                    _dataCollection.ArticleInstances.Remove(articleInstance);
                    ArticleInstances.Remove(articleInstance);
                }
            }
            // Saving happens only after both in-memory lists are updated, with additions saved
            // before removals.
            _dataCollection.GenericStorableController.Save(articlesToSave);
            _dataCollection.GenericStorableController.Save(articlesToRemove);
        }

        /// <summary>
        /// Warehouse articles are owned rows in warehousearticles joined on ArticleHashcode, with
        /// both delete flags set, and the list is created inline rather than in the constructor.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ObjectCollection, ColumnOverrideName = "ArticleHashcode", ChildColumnOverrideName = "ArticleHashcode", TableName = "warehousearticles", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<WarehouseArticle> WarehouseArticles { get; set; } = new List<WarehouseArticle>();

        /// <summary>
        /// Visibility and display flags all default to true when an article is created.
        /// </summary>
        private bool _chargedAmountVisibility = true;
        private bool _dayFactorVisibility = true;
        private bool _discountVisibility = true;
        private bool _showPrices = true;
        private bool _showOnPacklist = true;
        /// <summary>
        /// MinValue lies before any real clock time, so a comparison against the current time
        /// treats this expiration as already passed until it is set.
        /// </summary>
        private DateTime _offsetAmountCacheExpirationTime = DateTime.MinValue;
        /// <summary>
        /// One-minute span kept next to the expiration time above and the cached offset amount
        /// field further down.
        /// </summary>
        private TimeSpan _offsetAmountCacheDuration = TimeSpan.FromMinutes(1);

        // Cache für NotBroken-Status pro Kombination von StartDate, EndDate, IncludeSourceWarehouse, WareHouse und TimeDimension
        private Hashtable _countNotBrokenCache = new Hashtable();

        // Flag um zu prüfen, ob der Status der Sourcewarehouse berechnet wurde damit die Berechnung nicht mehrmals für jeden einzelnen Artikel ausgeführt wird
        private bool _statusSourceWarehouseNotCalculated = true;

        /// <summary>
        /// Starts as an empty list here, and the constructor also assigns a new list through
        /// Supplies.
        /// </summary>
        private List<Supply> _supplies = new List<Supply>();

        private bool _singlePriceVisibility = true;

        private bool _totalNetVisibility = true;

        /// <summary>
        /// Storage place assignments start empty; the Removed list and the loaded flag below sit
        /// beside them.
        /// </summary>
        private List<WarehouseStoragePlaceArticle> _warehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>();

        // Entferne nicht zugeordnete aber vorhandene WarehouseStoragePlaces
        public List<WarehouseStoragePlaceArticle> RemovedWarehouseStoragePlaces { get; set; } = new List<WarehouseStoragePlaceArticle>();

        // flag um standard lazy loading zu verhindern
        public bool WareHouseStoragePlacesLoaded { get; set; } = true;

        /// <summary>
        /// Plain list without a storable attribute, created empty for each instance.
        /// </summary>
        public List<PropertyValue> PropertyValues { get; set; } = new List<PropertyValue>();


        #region constructors

        public ArticleSummary() : base()
        {
            // A freshly constructed article is marked as loaded before any defaults are set.
            IsLoaded = true;
            // Every construction overwrites the three static fields from
            // DataCollection.CurrentInstance. All instances therefore share the collection,
            // configuration and client that were current at the most recent construction.
            _dataCollection = DataCollection.CurrentInstance; // Needed for creating new items
            _configuration = DataCollection.CurrentInstance.Configuration;
            _client = DataCollection.CurrentInstance.Client;
            // Assigned through the property, so the value passes through SetPropertyField rather
            // than being written straight to the field.
            Translations = new List<ArticleSummaryText>();
            ArticleInstances = new List<ArticleInstance>();
            RemovedArticleInstances = new List<ArticleInstance>();
            ArticlesSelected = new List<string>();
            // Both key dates start at today's date with the time of day cut off.
            CountKeyDateStart = CountKeyDateEnd = DateTime.Now.Date;
            // The exchange factor starts at 1 instead of the decimal default of 0.
            SecondaryUnitExchangeFactor = 1;
            IsCharged = true;
            Prices = new List<Price>();

            Supplies = new List<Supply>();
            RemovedSupplies = new List<Supply>();

            ScanCodes = new List<ScanCode>();
            ArticleSummaryDeviceCheckTemplates = new List<ArticleSummaryDeviceCheckTemplate>();

            // The standard bulk price has a null Hashcode, is flagged as the article standard and
            // points back to this article. It is only created here, and StandardBulkPrice exposes
            // it without a setter.
            _standardBulkPrice = new BulkPrice
            {
                Hashcode = null,
                IsArticleStandard = true,
                ArticleSummary = this,
            };

            // Only 30 property names count here: the discountability, price and Skonto fields of
            // tiers 1 to 5, each in a General and a Dynamic variant. Changes to any of them mark
            // this article dirty under the same name, and every other change on the bulk price is
            // ignored by this handler.
            _standardBulkPrice.PropertyChanged += (s, a) =>
            {
                if (
                a.PropertyName.In(
                "Price1GeneralIsDiscountable", "Price1GeneralPrice", "Price1GeneralSkonto",
                "Price2GeneralIsDiscountable", "Price2GeneralPrice", "Price2GeneralSkonto",
                "Price3GeneralIsDiscountable", "Price3GeneralPrice", "Price3GeneralSkonto",
                "Price4GeneralIsDiscountable", "Price4GeneralPrice", "Price4GeneralSkonto",
                "Price5GeneralIsDiscountable", "Price5GeneralPrice", "Price5GeneralSkonto",
                "Price1DynamicIsDiscountable", "Price1DynamicPrice", "Price1DynamicSkonto",
                "Price2DynamicIsDiscountable", "Price2DynamicPrice", "Price2DynamicSkonto",
                "Price3DynamicIsDiscountable", "Price3DynamicPrice", "Price3DynamicSkonto",
                "Price4DynamicIsDiscountable", "Price4DynamicPrice", "Price4DynamicSkonto",
                "Price5DynamicIsDiscountable", "Price5DynamicPrice", "Price5DynamicSkonto")
                )
                {
                    // The bulk price's own property name is passed on, so the dirty entry on the
                    // article matches the field that changed.
                    SetDirty(a.PropertyName, true);
                }
            };

            // The bulk price list and its Removed counterpart are separate from the standard bulk
            // price created above.
            BulkPrices = new List<BulkPrice>();
            RemovedBulkPrices = new List<BulkPrice>();
            Serials = new List<Serial>();
            RemovedSerials = new List<Serial>();
            // The defaults are an hourly dynamic unit, instance-based management, daily charging,
            // the rental article type, and amounts that must be whole and positive.
            DynamicUnit = Unit.Hour;
            ManagementType = ArticleManagementType.Instance;
            DefaultDaily = true;
            ArticleType = ArticleType.Rental;
            EnforceIntegerAmounts = true;
            EnforcePositiveAmounts = true;

            ContainerArticleChildren = new List<ContainerArticleChild>();
            RemovedContainerArticleChildren = new List<ContainerArticleChild>();

            Translations = new List<ArticleSummaryText>();

            Notices = new List<Notice>();
        }

        #endregion constructors

        /// <summary>
        /// Static, so shared by every instance and reassigned in each constructor call.
        /// NameTranslations reads _dataCollection.Languages, and SaveArticles uses
        /// _dataCollection's instance list and generic controller.
        /// </summary>
        private static DataCollection _dataCollection;
        private static Configuration _configuration;
        private static Database _client;


        public bool PreventStore { get; set; }


        /// <summary>
        /// Loaded flags for documents, images and notices start false, unlike
        /// WareHouseStoragePlacesLoaded, which starts true.
        /// </summary>
        private bool DocumentsLoaded = false;

        private bool ImagesLoaded = false;

        private bool NoticesLoaded = false;

        /// <summary>
        /// Created once in the constructor; StandardBulkPrice only reads it, so callers can change
        /// its fields but cannot replace it.
        /// </summary>
        private BulkPrice _standardBulkPrice;
        public BulkPrice StandardBulkPrice => _standardBulkPrice;

        #region articleInstances

        /// <summary>
        /// Backing list for ArticleInstances; the constructor assigns an empty list through the
        /// property.
        /// </summary>
        private List<ArticleInstance> _articleInstances;

        #endregion articleInstances


        private ArticleType _articleType;

        /// <summary>
        /// The enum is stored under the explicit ArticleType column name, as are DynamicUnit, Unit,
        /// SecondaryUnit and CountryOfOrigin below.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleType")]
        public ArticleType ArticleType { get => _articleType; set => SetPropertyField(ref _articleType, value); }

        private string _manufacturer;

        [StorableProperty]
        public string Manufacturer { get => _manufacturer; set => SetPropertyField(ref _manufacturer, value); }

        private string _manufacturerName;

        [StorableProperty]
        public string ManufacturerName { get => _manufacturerName; set => SetPropertyField(ref _manufacturerName, value); }

        private Unit _dynamicUnit;

        [StorableProperty(ColumnOverrideName = "DynamicUnit")]
        public Unit DynamicUnit { get => _dynamicUnit; set => SetPropertyField(ref _dynamicUnit, value); }

        /// <summary>
        /// Not stored on the article itself; it reads and writes the FormattedName of the
        /// translation for the default UI language.
        /// </summary>
        public string FormattedName
        {
            get
            {
                // Returns null when Translations has no entry for the default UI language.
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedName;
            }
            set
            {
                // GetOrAddTranslation is used here, so writing a value when no translation exists
                // creates one in Translations.
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedName = value;
            }
        }

        private string _webShopGroupHashcodes;

        [StorableProperty]
        public string WebShopGroupHashcodes { get => _webShopGroupHashcodes; set => SetPropertyField(ref _webShopGroupHashcodes, value); }

        private bool _createNotification;

        [StorableProperty]
        public bool CreateNotification { get => _createNotification; set => SetPropertyField(ref _createNotification, value); }

        /// <summary>
        /// Dimension, case and weight values are plain decimals that default to 0 until set.
        /// </summary>
        private decimal _width;

        [StorableProperty]
        public decimal Width { get => _width; set => SetPropertyField(ref _width, value); }

        private decimal _length;

        [StorableProperty]
        public decimal Length { get => _length; set => SetPropertyField(ref _length, value); }

        private decimal _height;

        [StorableProperty]
        public decimal Height { get => _height; set => SetPropertyField(ref _height, value); }

        private decimal _sideWidth;

        [StorableProperty]
        public decimal SideWidth { get => _sideWidth; set => SetPropertyField(ref _sideWidth, value); }

        private decimal _gridDimension;

        [StorableProperty]
        public decimal GridDimension { get => _gridDimension; set => SetPropertyField(ref _gridDimension, value); }

        private decimal _substructureGridDimensionX;

        [StorableProperty]
        public decimal SubstructureGridDimensionX { get => _substructureGridDimensionX; set => SetPropertyField(ref _substructureGridDimensionX, value); }

        private decimal _substructureGridDimensionY;

        [StorableProperty]
        public decimal SubstructureGridDimensionY { get => _substructureGridDimensionY; set => SetPropertyField(ref _substructureGridDimensionY, value); }

        private decimal _weight;

        [StorableProperty]
        public decimal Weight { get => _weight; set => SetPropertyField(ref _weight, value); }

        private decimal _caseWidth;

        [StorableProperty]
        public decimal CaseWidth { get => _caseWidth; set => SetPropertyField(ref _caseWidth, value); }

        private decimal _caseLength;

        [StorableProperty]
        public decimal CaseLength { get => _caseLength; set => SetPropertyField(ref _caseLength, value); }

        private decimal _caseHeight;

        [StorableProperty]
        public decimal CaseHeight { get => _caseHeight; set => SetPropertyField(ref _caseHeight, value); }

        private decimal _caseWeight;

        [StorableProperty]
        public decimal CaseWeight { get => _caseWeight; set => SetPropertyField(ref _caseWeight, value); }

        private decimal _totalNetWeight;

        [StorableProperty]
        public decimal TotalNetWeight { get => _totalNetWeight; set => SetPropertyField(ref _totalNetWeight, value); }

        private decimal _totalNetVolume;

        [StorableProperty]
        public decimal TotalNetVolume { get => _totalNetVolume; set => SetPropertyField(ref _totalNetVolume, value); }

        private decimal _totalGrossWeight;

        [StorableProperty]
        public decimal TotalGrossWeight { get => _totalGrossWeight; set => SetPropertyField(ref _totalGrossWeight, value); }

        private decimal _totalGrossVolume;

        [StorableProperty]
        public decimal TotalGrossVolume { get => _totalGrossVolume; set => SetPropertyField(ref _totalGrossVolume, value); }

        private string _addition;

        [StorableProperty]
        public string Addition { get => _addition; set => SetPropertyField(ref _addition, value); }

        private string _addition2;

        [StorableProperty]
        public string Addition2 { get => _addition2; set => SetPropertyField(ref _addition2, value); }

        private string _addition3;

        [StorableProperty]
        public string Addition3 { get => _addition3; set => SetPropertyField(ref _addition3, value); }

        private string _amountFormula;

        [StorableProperty]
        public string AmountFormula { get => _amountFormula; set => SetPropertyField(ref _amountFormula, value); }

        private string _taric;

        [StorableProperty]
        public string Taric { get => _taric; set => SetPropertyField(ref _taric, value); }

        private bool _useCentralizedOrderPosition;

        [StorableProperty]
        public bool UseCentralizedOrderPosition { get => _useCentralizedOrderPosition; set => SetPropertyField(ref _useCentralizedOrderPosition, value); }

        private bool _isVisibleInWebShop;

        [StorableProperty]
        public bool IsVisibleInWebShop { get => _isVisibleInWebShop; set => SetPropertyField(ref _isVisibleInWebShop, value); }

        private string _webShopDescription;

        [StorableProperty]
        public string WebShopDescription { get => _webShopDescription; set => SetPropertyField(ref _webShopDescription, value); }

        private string _webShopDescription2;

        [StorableProperty]
        public string WebShopDescription2 { get => _webShopDescription2; set => SetPropertyField(ref _webShopDescription2, value); }

        private string _webShopName;

        [StorableProperty]
        public string WebShopName { get => _webShopName; set => SetPropertyField(ref _webShopName, value); }

        /// <summary>
        /// Still a StorableProperty despite the Obsolete mark, so the column stays mapped, and any
        /// use of the property is flagged by the Obsolete attribute.
        /// </summary>
        private decimal _webShopPrice;

        [StorableProperty]
        [Obsolete("Wird nicht mehr genutzt! Besteht nur noch zur Überführung von Altdaten")]
        public decimal WebShopPrice { get => _webShopPrice; set => SetPropertyField(ref _webShopPrice, value); }

        private decimal _cashbackValue;

        [StorableProperty]
        public decimal CashbackValue { get => _cashbackValue; set => SetPropertyField(ref _cashbackValue, value); }


        private Country _countryOfOrigin;

        [StorableProperty(ColumnOverrideName = "CountryOfOrigin")]
        public Country CountryOfOrigin { get => _countryOfOrigin; set => SetPropertyField(ref _countryOfOrigin, value); }

        /// <summary>
        /// Nullable, so null stands for no end-of-life date, unlike the 0 defaults of the decimal
        /// fields.
        /// </summary>
        private DateTime? _endOfLife;

        [StorableProperty]
        public DateTime? EndOfLife { get => _endOfLife; set => SetPropertyField(ref _endOfLife, value); }

        private DateTime? _lastTimeBuy;

        [StorableProperty]
        public DateTime? LastTimeBuy { get => _lastTimeBuy; set => SetPropertyField(ref _lastTimeBuy, value); }

        private bool _isNotReturnable;

        [StorableProperty]
        public bool IsNotReturnable { get => _isNotReturnable; set => SetPropertyField(ref _isNotReturnable, value); }

        private bool _isScanRequired;

        [StorableProperty]
        public bool IsScanRequired { get => _isScanRequired; set => SetPropertyField(ref _isScanRequired, value); }

        private bool _isAccessories;

        [StorableProperty]
        public bool IsAccessories { get => _isAccessories; set => SetPropertyField(ref _isAccessories, value); }

        private int _aDRPoints;

        [StorableProperty]
        public int ADRPoints { get => _aDRPoints; set => SetPropertyField(ref _aDRPoints, value); }

        private string _aDRDescription;

        [StorableProperty]
        public string ADRDescription { get => _aDRDescription; set => SetPropertyField(ref _aDRDescription, value); }

        private string _uNNumberHashcode;

        [StorableProperty]
        public string UNNumberHashcode { get => _uNNumberHashcode; set => SetPropertyField(ref _uNNumberHashcode, value); }

        private Unit _unit;

        [StorableProperty(ColumnOverrideName = "Unit")]
        public Unit Unit { get => _unit; set => SetPropertyField(ref _unit, value); }

        private Unit _secondaryUnit;

        [StorableProperty(ColumnOverrideName = "SecondaryUnit")]
        public Unit SecondaryUnit { get => _secondaryUnit; set => SetPropertyField(ref _secondaryUnit, value); }

        /// <summary>
        /// Backing field for SecondaryUnitExchangeFactor, which the constructor sets to 1.
        /// </summary>
        private decimal _secondaryUnitExchangeFactor;

        [StorableProperty]
        public decimal SecondaryUnitExchangeFactor { get => _secondaryUnitExchangeFactor; set => SetPropertyField(ref _secondaryUnitExchangeFactor, value); }





        private RentalScale _rentalScale;



        private int _minimumQuantity;



        /// <summary>
        /// The constructor sets DefaultDaily to true.
        /// </summary>
        private bool _defaultDaily;



        private bool _isGrossPrice;

        private bool _useSerials;

        private bool _useTransportInsurance;

        private string _realizzerArticleName;

        private string _pythaArticleName;

        private string _easyRaumArticleName;

        private string _sketchUpArticleName;

        private string _liNearArticleName;

        /// <summary>
        /// The constructor assigns an empty template list through
        /// ArticleSummaryDeviceCheckTemplates.
        /// </summary>
        private List<ArticleSummaryDeviceCheckTemplate> _articleSummaryDeviceCheckTemplates;

        private int _deviceCheckOrder;

        private decimal _minimumMargin;

        private decimal _averageSellingPrice;

        private decimal _averageBuyingPrice;

        private decimal _averageRevenue;

        private decimal _setupTime1;

        private decimal _setupTime2;

        private decimal _setupTimePrice;

        private OrderScale _orderScale;

        private bool _isChecked;

        private bool _isNotVisible;

        private decimal _affectsExistingProjectCalculationsStartingAtValue;

        private bool _isRestrictedDisposable;

        private bool _isAutomaticDisposal;

        private decimal _averageReplacementPrice;

        private decimal _averageInsuranceValue;

        private bool _purchaseQuantityEqualsSalesQuantity;

        private bool _hasWorkingdays;

        /// <summary>
        /// The constructor sets ManagementType to ArticleManagementType.Instance.
        /// </summary>
        private ArticleManagementType _managementType;

        private bool _useContainerDimensions;

        /// <summary>
        /// The constructor sets both EnforceIntegerAmounts and EnforcePositiveAmounts to true.
        /// </summary>
        private bool _enforceIntegerAmounts;

        private bool _enforcePositiveAmounts;

        private string _barcode;

        private string _articleBarcodeGenericNumberHashcode;

        private string _details;

        private string _popup;

        private decimal _averagePurchasingPriceNormalized;

        private decimal _bookedQuantity;

        private decimal _comingQuantity;

        private decimal _maximumDiscount;

        /// <summary>
        /// The constructor sets IsCharged to true.
        /// </summary>
        private bool _isCharged;

        private bool _ignoreForDispo;

        private bool _isOptionalPosition;

        private bool _ignoreDimensions;

        private bool _ignoreWeights;

        private bool _ignoreForDelivery;

        private bool _isGeneralKickbackable;

        private bool _isOffsetContainer;

        private int _maxAmountContainerChildren;

        /// <summary>
        /// Cached offset amount, held alongside the offset amount and the expiration time and
        /// one-minute duration fields declared near the top.
        /// </summary>
        private decimal _offsetAmountCached;

        private decimal _offsetAmount;



        private string _seoTitle;

        private string _seoMetaDescription;

        private string _seoFocusKeyphrase;

        private Account _nationalExpenseAccount;

        private Account _internationalExpenseAccount;

        private Account _economicUnionExpenseAccount;

        private Account _fiscalUnityExpenseAccount;

        private Account _nationalIncomeAccount;

        private Account _internationalIncomeAccount;

        private Account _fiscalUnityIncomeAccount;

        private Account _economicUnionIncomeAccount;

        private bool _isComponent;

        private bool _hasComponents;

        private bool _isRoom;

        private bool _isCase;

        private ArticleReference _tempArticleReference;

        private bool _tempIsBidirectional;

        private bool _tempAlternativeArticleHighlightRow;

        /// <summary>
        /// The constructor assigns an empty Notices list, and NoticesLoaded starts false.
        /// </summary>
        private List<Notice> _notices;

        private bool _isArchived;

        private string _archivedReason;

        /// <summary>
        /// The constructor assigns an empty BulkPrices list, which is kept apart from the standard
        /// bulk price.
        /// </summary>
        private List<BulkPrice> _bulkPrices;

        private ArticleGroup _articleGroup;

        private Trade _trade;

        private ReleaseGroup _releaseGroup;

        private Tax _tax;

        private CostCenter _costCenter;

        private CostCenter _counterCostCenter;

        private GenericNumber _articleBarcodeGenericNumber;

        private WarehouseStoragePlace _defaultWarehouseStoragePlace;

        private bool _isExternal;

        private ArticleVariation _articleVariation;

        private decimal _amountPrecalculated;

        private StorableDictionary<ContainerArticleChild> _containerArticleChildren;

        private string _directoryDocumentPath;

        private bool _isSecondHand;

        private DataWarehouseProdType _dataWarehouseProdType;

        private DataWarehouseUm _dataWarehouseUm;

        private string _dataWarehouseSubgroup;

        private bool _transferToBelvidorOthers;

        private string _transferFromBelvidorOthersConnectionHashcode;

        /// <summary>
        /// Listet alle importierbaren Properties des ArticleSummary für die Zuordnung einer Column in ArticleInstance.Import
        /// </summary>
        private List<ImportableProperty> _importableProperties;
        /// <summary>
        /// Liste der importierbaren Properties des ArticleSummary für die Zuordnung einer Column in ArticleInstance.Import
        /// Es sind nur die Serial-Properties drin
        /// </summary>
        private static List<ImportableProperty> _importablePropertiesForSerialImport;

    }
}
