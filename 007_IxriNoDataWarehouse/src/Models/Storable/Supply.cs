/*
 * Holds one supplier's terms for an article: prices, currency, tax, quantities, expense accounts
 * and cost centers. It reads and writes them through stored procedures on the Database client it
 * was given. Each reference to another object keeps a matching hashcode property, which its setter
 * updates, and for those references the database holds only the hashcodes.
 * DefinitionReadDataReader fills the hashcodes, and AugmentTaxes resolves Tax from its hashcode
 * afterwards. Store, Update and Delete handle the definition row together with the attached offer
 * document, documents, images and notices, and they stamp this supply's Hashcode as owner on each
 * child before it is written. SetProperty and the static import predicates let the import path set
 * fields by key and match rows against existing supplies.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Each reference to another stored object is kept twice: as the object and as its hashcode
    /// string. The hashcode is what StoreDefinition writes and what DefinitionReadDataReader fills.
    /// A database read therefore does not set Supplier, Summary, Tax, the accounts or the cost
    /// centers; something must assign them afterwards, as AugmentTaxes does for Tax.
    /// </summary>
    [ReferencableClass]
    public class Supply
       : IStorable
       , IStorableBase
       , IPopupStorable
       , IImportable
       , IOrderable
    {
        /// <summary>
        /// Backing fields for the properties whose setters also write a hashcode. Assign them only
        /// through those properties, otherwise the object and its stored hashcode drift apart.
        /// </summary>
        private Supplier _supplier;
        private ArticleSummary _summary;
        private ArticleSummary _externalSummary;
        private Document _offer;
        private Tax _tax;
        private Account _nationalExpenseAccount;
        private Account _internationalExpenseAccount;
        private Account _economicUnionExpenseAccount;
        private Account _fiscalUnityExpenseAccount;
        private CostCenter _costCenter;
        private CostCenter _counterCostCenter;

        /// <summary>
        /// Database connection handed to the constructor. The instance methods send every
        /// stored-procedure call through it, and Load passes it on to the document, image and
        /// notice loaders.
        /// </summary>
        private Database _client;

        /// <summary>
        /// Guards that make Load fetch documents, images and notices only on its first call per
        /// instance. Nothing here resets them, so a second Load keeps the lists already in memory,
        /// including edits that are not yet saved.
        /// </summary>
        private bool _documentsLoaded;
        private bool _imagesLoaded;
        private bool _noticesLoaded;
        /// <summary>
        /// Set when an import row gives an explicit Position, so that a later "Article" key in
        /// SetProperty does not overwrite it with an automatically numbered position.
        /// </summary>
        private bool _positionAlreadyImported;

        public int Position { get; set; }
        /// <summary>
        /// Order is an alias of Position for IOrderable. Both read and write the same value, so
        /// reordering through Order also decides which supply IsDefault reports (position 0).
        /// </summary>
        public int Order
        {
            get
            {
                return Position;
            }
            set
            {
                Position = value;
            }
        }

        public string SupplierHashcode { get; set; }
        /// <summary>
        /// Assigning a supplier copies its Hashcode into SupplierHashcode. A null supplier, or one
        /// whose Hashcode is null or empty, sets SupplierHashcode to null, and that is the value
        /// StoreDefinition and UpdateDefinition then write.
        /// </summary>
        public Supplier Supplier
        {
            get
            {
                return _supplier;
            }
            set
            {
                _supplier = value;
                if(null != _supplier &&
                    !string.IsNullOrEmpty(_supplier.Hashcode))
                {
                    SupplierHashcode = _supplier.Hashcode;
                }
                else
                {
                    SupplierHashcode = null;
                }
            }
        }

        /// <summary>
        /// Stored as the PurchaseableForRental column, as 1 or 0. ConvertSupplyToExternalArticle
        /// turns a supply that is not a purchase into a temporary instance.
        /// </summary>
        public bool IsPurchase { get; set; }

        public string ArticleSummaryHashcode { get; set; }
        /// <summary>
        /// Sets the article without the list bookkeeping of the Summary setter: the supply is
        /// neither removed from an old article's Supplies nor added to the new one.
        /// ArticleSummaryHashcode takes the summary's Hashcode as it is, so an empty hashcode stays
        /// empty, whereas the setter would turn it into null.
        /// </summary>
        public void SetSummary(ArticleSummary Summary)
        {
            _summary = Summary;
            ArticleSummaryHashcode = Summary != null ? Summary.Hashcode : null;
        }
        public ArticleSummary Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                // A supply that already has an article moves from that article's list to the new
                // one's. On a first assignment the callers add the supply to the list themselves.
                if(_summary != value && _summary != null)
                {
                    // The null-conditional calls let either article lack a Supplies list. The
                    // removal happens even when the new value is null, and then the supply ends up
                    // in no article's list.
                    _summary.Supplies?.Remove(this);
                    value?.Supplies?.Add(this);
                }
                _summary = value;
                if(null != _summary &&
                    !string.IsNullOrEmpty(_summary.Hashcode))
                {
                    ArticleSummaryHashcode = _summary.Hashcode;
                }
                else
                {
                    ArticleSummaryHashcode = null;
                }
            }
        }

        public string ExternalSummaryHashcode { get; set; }
        /// <summary>
        /// A second, independent article reference. Unlike Summary, assigning it touches no
        /// Supplies list and only updates ExternalSummaryHashcode.
        /// </summary>
        public ArticleSummary ExternalSummary
        {
            get
            {
                return _externalSummary;
            }
            set
            {
                _externalSummary = value;
                if(null != _externalSummary &&
                    !string.IsNullOrEmpty(_externalSummary.Hashcode))
                {
                    ExternalSummaryHashcode = _externalSummary.Hashcode;
                }
                else
                {
                    ExternalSummaryHashcode = null;
                }
            }
        }

        public Warehouse TargetWarehouse { get; set; }

        /// <summary>
        /// Returns the article's barcode only for selling, consumable and stockless articles. For
        /// any other type, or when no article is set, the result is an empty string.
        /// </summary>
        public string InternalArticleNumber
        {
            get
            {
                string articleNumber = string.Empty;
                if(null != Summary)
                {
                    if(ArticleType.Selling == Summary.ArticleType ||
                       ArticleType.Consumable == Summary.ArticleType ||
                       ArticleType.Stockless == Summary.ArticleType)
                    {
                        articleNumber = Summary.Barcode;
                    }
                }

                return articleNumber;
            }
        }
        public string OfferIdentifier { get; set; }
        public DateTime? OfferDate { get; set; }
        public string OfferHashcode { get; set; }
        /// <summary>
        /// The offer document is stored separately. OfferHashcode is the link written with the
        /// definition, and LoadOffer uses it to fetch the document back. A null offer, or one
        /// without a hashcode, sets the link to null.
        /// </summary>
        public Document Offer
        {
            get
            {
                return _offer;
            }
            set
            {
                _offer = value;
                if(_offer != null &&
                   !string.IsNullOrEmpty(_offer.Hashcode))
                {
                    OfferHashcode = _offer.Hashcode;
                }
                else
                {
                    OfferHashcode = null;
                }
            }
        }
        public DateTime? ValidUntil { get; set; }

        public string ExternalArticleNumber { get; set; }
        public string ExternalName { get; set; }

        /// <summary>
        /// Stored as its numeric value, or null when unset. On read, Currency.GetCurrency maps the
        /// integer column back to a Currency.
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// Multiplier used by PurchasingListPriceNormalized and CalculatedPriceNormalized. The
        /// constructor starts it at 1, so a new supply leaves those prices unchanged until a factor
        /// is set or read from the database.
        /// </summary>
        public decimal CurrencyExchangeFactor { get; set; }

        /// <summary>
        /// Says whether PurchasingListPrice is a net or a gross figure. ShownPurchasingListPrice
        /// compares it with ShownPricePresentation to decide whether to convert.
        /// </summary>
        public PricePresentation PricePresentation { get; set; }

        public string TaxHashcode { get; set; }
        /// <summary>
        /// Same rule as the other reference setters: the tax's Hashcode is copied into TaxHashcode,
        /// and a missing tax or an empty hashcode gives null. AugmentTaxes assigns through this
        /// setter.
        /// </summary>
        public Tax Tax
        {
            get
            {
                return _tax;
            }
            set
            {
                _tax = value;
                if(null != _tax &&
                    !string.IsNullOrEmpty(_tax.Hashcode))
                {
                    TaxHashcode = _tax.Hashcode;
                }
                else
                {
                    TaxHashcode = null;
                }
            }
        }

        public decimal PurchasingListPrice { get; set; }

        public decimal PurchasingListPriceTemp { get; set; }

        /// <summary>
        /// Example: a PurchasingListPrice of 200 with a CurrencyExchangeFactor of 0.85 gives 170.
        /// With the default factor of 1 it equals the list price.
        /// </summary>
        public decimal PurchasingListPriceNormalized
        {
            get
            {
                return PurchasingListPrice * CurrencyExchangeFactor;
            }
        }

        /// <summary>
        /// Discount, Shipping and Skonto are passed unchanged to SupplyController.CalculatedPrice
        /// together with their Consider flags. They are stored as DECIMAL(38,9), as the procedure
        /// comments list.
        /// </summary>
        public decimal Discount { get; set; }
        public decimal Shipping { get; set; }
        public decimal Skonto { get; set; }

        public int DeliveryTime { get; set; }

        public decimal MinimumQuantity { get; set; }

        public decimal MaximumQuantity { get; set; }

        /// <summary>
        /// Starts at 1 in the constructor. On import, SetProperty accepts a value only for selling
        /// and consumable articles.
        /// </summary>
        public decimal QuantityPerUnit { get; set; }

        public string Details { get; set; }
        /// <summary>
        /// The supply at position 0 counts as the default one. SetProperty numbers newly imported
        /// supplies from 0 upward, so the first supply imported for an article without supplies
        /// becomes its default.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return 0 == Position;
            }
        }

        public string Popup { get; set; }

        /// <summary>
        /// Images, Documents and Notices hold the current children. The Removed lists hold children
        /// to delete on the next Update, which empties each Removed list after handling it.
        /// </summary>
        public List<Image> Images { get; set; }
        public List<Image> RemovedImages { get; set; }

        public List<Document> Documents { get; set; }
        public List<Document> RemovedDocuments { get; set; }

        /// <summary>
        /// Passed to Document.LoadDocuments when Load fetches this supply's documents, and written
        /// with the definition.
        /// </summary>
        public string DirectoryDocumentPath { get; set; }

        public List<Notice> Notices { get; set; }
        public List<Notice> RemovedNotices { get; set; }

        /// <summary>
        /// Number varibale to store realy cahrged amoun from connecteds position in procces for report
        /// </summary>
        public decimal ChargedAmount { get; set; }

        public string NationalExpenseAccountHashcode { get; set; }
        /// <summary>
        /// All four expense account setters follow the same rule. The account's Hashcode is copied
        /// into the matching Hashcode property, and a null account, or one with a null or empty
        /// hashcode, sets that property to null.
        /// </summary>
        public Account NationalExpenseAccount
        {
            get
            {
                return _nationalExpenseAccount;
            }
            set
            {
                _nationalExpenseAccount = value;

                if(_nationalExpenseAccount != null && !string.IsNullOrEmpty(_nationalExpenseAccount.Hashcode))
                {
                    NationalExpenseAccountHashcode = _nationalExpenseAccount.Hashcode;
                }
                else
                {
                    NationalExpenseAccountHashcode = null;
                }
            }
        }

        public string InternationalExpenseAccountHashcode { get; set; }
        public Account InternationalExpenseAccount
        {
            get
            {
                return _internationalExpenseAccount;
            }
            set
            {
                _internationalExpenseAccount = value;

                if(_internationalExpenseAccount != null && !string.IsNullOrEmpty(_internationalExpenseAccount.Hashcode))
                {
                    InternationalExpenseAccountHashcode = _internationalExpenseAccount.Hashcode;
                }
                else
                {
                    InternationalExpenseAccountHashcode = null;
                }
            }
        }

        public string EconomicUnionExpenseAccountHashcode { get; set; }
        public Account EconomicUnionExpenseAccount
        {
            get
            {
                return _economicUnionExpenseAccount;
            }
            set
            {
                _economicUnionExpenseAccount = value;

                if(_economicUnionExpenseAccount != null && !string.IsNullOrEmpty(_economicUnionExpenseAccount.Hashcode))
                {
                    EconomicUnionExpenseAccountHashcode = _economicUnionExpenseAccount.Hashcode;
                }
                else
                {
                    EconomicUnionExpenseAccountHashcode = null;
                }
            }
        }

        public string FiscalUnityExpenseAccountHashcode { get; set; }
        public Account FiscalUnityExpenseAccount
        {
            get
            {
                return _fiscalUnityExpenseAccount;
            }
            set
            {
                _fiscalUnityExpenseAccount = value;

                if(_fiscalUnityExpenseAccount != null && !string.IsNullOrEmpty(_fiscalUnityExpenseAccount.Hashcode))
                {
                    FiscalUnityExpenseAccountHashcode = _fiscalUnityExpenseAccount.Hashcode;
                }
                else
                {
                    FiscalUnityExpenseAccountHashcode = null;
                }
            }
        }

        public string CostCenterHashcode { get; set; }
        /// <summary>
        /// Unlike the account setters, this setter copies the hashcode whenever the cost center is
        /// not null. A cost center with an empty Hashcode therefore leaves an empty string, not
        /// null, in CostCenterHashcode.
        /// </summary>
        public CostCenter CostCenter
        {
            get
            {
                return _costCenter;
            }
            set
            {
                _costCenter = value;

                if(_costCenter != null)
                {
                    CostCenterHashcode = _costCenter.Hashcode;
                }
                else
                {
                    CostCenterHashcode = null;
                }
            }
        }

        public string CounterCostCenterHashcode { get; set; }
        /// <summary>
        /// Same rule as CostCenter: any non-null counter cost center copies its hashcode as it is,
        /// and null clears it.
        /// </summary>
        public CostCenter CounterCostCenter
        {
            get
            {
                return _counterCostCenter;
            }
            set
            {
                _counterCostCenter = value;

                if(_counterCostCenter != null)
                {
                    CounterCostCenterHashcode = _counterCostCenter.Hashcode;
                }
                else
                {
                    CounterCostCenterHashcode = null;
                }
            }
        }

        /// <summary>
        /// Static, so one Configuration is shared by all supplies, and every constructor call
        /// replaces it. ConvertPriceNetGross, DefinitionReadDataReader and GetImportableProperties
        /// read whichever configuration was assigned last.
        /// </summary>
        public static Configuration Configuration { get; set; }

        /// <summary>
        /// Presentation the price is to be displayed in. ShownPurchasingListPrice converts when it
        /// differs from PricePresentation, and CalculatedPrice passes both presentations to
        /// SupplyController.
        /// </summary>
        public PricePresentation ShownPricePresentation { get; set; }
        /// <summary>
        /// The three Consider flags start as true and are handed to
        /// SupplyController.CalculatedPrice alongside the matching amounts. Neither the constructor
        /// nor Clone changes them, so a new or cloned supply has all three on.
        /// </summary>
        private bool _considerDiscount = true;
        public bool ConsiderDiscount
        {
            get
            {
                return _considerDiscount;
            }
            set
            {
                _considerDiscount = value;
            }
        }

        private bool _considerShipping = true;
        public bool ConsiderShipping
        {
            get
            {
                return _considerShipping;
            }
            set
            {
                _considerShipping = value;
            }
        }

        private bool _considerSkonto = true;
        public bool ConsiderSkonto
        {
            get
            {
                return _considerSkonto;
            }
            set
            {
                _considerSkonto = value;
            }
        }

        /// <summary>
        /// Converts only when both presentations are set and differ; otherwise the stored list
        /// price is returned unchanged. Example: a net list price of 100 shown as gross with a tax
        /// value of 19 becomes 100 × 119 / 100 = 119.
        /// </summary>
        public decimal ShownPurchasingListPrice
        {
            get
            {
                decimal shownPurchasingListPrice = PurchasingListPrice;

                if(null != PricePresentation && null != ShownPricePresentation)
                {
                    if(PricePresentation != ShownPricePresentation)
                    {
                        shownPurchasingListPrice = ConvertPriceNetGross(shownPurchasingListPrice, PricePresentation, Tax);
                    }
                }

                return shownPurchasingListPrice;
            }
        }

        /// <summary>
        /// Recomputed by SupplyController on every read from the list price, tax, discount,
        /// shipping, skonto, the three Consider flags and both price presentations. Nothing is
        /// cached, so changing any of these inputs changes the next read.
        /// </summary>
        public decimal CalculatedPrice
        {
            get
            {
                return SupplyController.CalculatedPrice(PurchasingListPrice, Tax, Discount, Shipping, Skonto, ConsiderDiscount, ConsiderShipping, ConsiderSkonto, PricePresentation, ShownPricePresentation);
            }
        }

        /// <summary>
        /// Example: a CalculatedPrice of 50 with a CurrencyExchangeFactor of 1.2 gives 60.
        /// ConvertSupplyToExternalArticle uses this value as the purchasing price of the instance
        /// it creates.
        /// </summary>
        public decimal CalculatedPriceNormalized
        {
            get
            {
                return CalculatedPrice * CurrencyExchangeFactor;
            }
        }

        public Currency TargetCurrency { get; set; }
        /// <summary>
        /// Uses the exchange rate between Currency and TargetCurrency looked up at read time, not
        /// the stored CurrencyExchangeFactor, so it can differ from CalculatedPriceNormalized.
        /// </summary>
        public decimal ExchangePriceTargetCurrency
        {
            get
            {
                return CalculateExchangePrice(CalculatedPrice, Currency, TargetCurrency);
            }
        }

        /// <summary>
        /// Looks up the rate on the current DataCollection, passing null as the third argument, and
        /// multiplies by its Factor. Example: a single price of 80 with a factor of 1.25 gives 100.
        /// </summary>
        public static decimal CalculateExchangePrice(decimal singlePrice, Currency baseCurrency, Currency targetCurrency)
        {
            decimal exchangeFactor = DataCollection.CurrentInstance.GetExchangeRate(baseCurrency, targetCurrency, null).Factor;
            return singlePrice * exchangeFactor;
        }

        /// <summary>
        /// Copies this supply's data into an existing supply passed by reference. Shared objects
        /// such as Supplier, Tax, Currency, the cost centers and the accounts are assigned as the
        /// same instances. The offer, documents, images and notices are copied into new objects.
        /// The target keeps its own Hashcode.
        /// </summary>
        public void Clone(ref Supply clonedSupply)
        {
            clonedSupply.Position = Position;
            // The Supplier setter on the next line recomputes SupplierHashcode from the supplier,
            // null when there is none, so this copied value is overwritten. The same happens to
            // TaxHashcode when Tax is assigned below.
            clonedSupply.SupplierHashcode = this.SupplierHashcode;
            clonedSupply.Supplier = Supplier;

            if(null != Offer)
            {
                // The offer's file is loaded first when it is not yet in memory, so the copy
                // carries the file content.
                if(null == Offer.File)
                {
                    Offer.LoadFile(false);
                }

                Document clonedDocument = new Document();
                Offer.Clone(ref clonedDocument, true);
                clonedSupply.Offer = clonedDocument;
            }

            clonedSupply.ExternalArticleNumber = ExternalArticleNumber;
            clonedSupply.ExternalName = ExternalName;
            clonedSupply.IsPurchase = IsPurchase;
            clonedSupply.CostCenter = CostCenter;
            clonedSupply.CounterCostCenter = CounterCostCenter;
            clonedSupply.NationalExpenseAccount = NationalExpenseAccount;
            clonedSupply.InternationalExpenseAccount = InternationalExpenseAccount;
            clonedSupply.EconomicUnionExpenseAccount = EconomicUnionExpenseAccount;
            clonedSupply.FiscalUnityExpenseAccount = FiscalUnityExpenseAccount;
            clonedSupply.Currency = Currency;
            clonedSupply.PricePresentation = PricePresentation;
            clonedSupply.TaxHashcode = TaxHashcode;
            clonedSupply.Tax = Tax;
            clonedSupply.PurchasingListPrice = PurchasingListPrice;
            clonedSupply.Discount = Discount;
            clonedSupply.Shipping = Shipping;
            clonedSupply.Skonto = Skonto;
            clonedSupply.DeliveryTime = DeliveryTime;
            clonedSupply.ValidUntil = ValidUntil;
            clonedSupply.MinimumQuantity = MinimumQuantity;
            clonedSupply.MaximumQuantity = MaximumQuantity;
            clonedSupply.QuantityPerUnit = QuantityPerUnit;
            clonedSupply.Details = Details;
            clonedSupply.Popup = Popup;
            clonedSupply.DirectoryDocumentPath = DirectoryDocumentPath;

            // Each document copy is flagged as loaded and unchanged but not stored. When this
            // supply has no documents, the target's Documents list is left as it was.
            if(Documents.Count > 0)
            {
                List<Document> clonedDocuments = new List<Document>();
                for(int i = 0; i < Documents.Count; i++)
                {
                    if(null == Documents[i].File)
                    {
                        Documents[i].LoadFile(false);
                    }

                    Document clonedDocument = new Document();
                    Documents[i].Clone(ref clonedDocument, false);
                    clonedDocument.IsLoaded = true;
                    clonedDocument.IsStored = false;
                    clonedDocument.HasChanged = false;

                    clonedDocuments.Add(clonedDocument);
                }

                clonedSupply.Documents = clonedDocuments;
            }

            // Images are copied the same way as documents; their file is loaded through LoadFile
            // without arguments.
            if(Images.Count > 0)
            {
                List<Image> clonedImages = new List<Image>();
                for(int i = 0; i < Images.Count; i++)
                {
                    if(null == Images[i].File)
                    {
                        Images[i].LoadFile();
                    }

                    Image clonedImage = new Image();
                    Images[i].Clone(ref clonedImage, false);
                    clonedImage.IsLoaded = true;
                    clonedImage.IsStored = false;
                    clonedImage.HasChanged = false;

                    clonedImages.Add(clonedImage);
                }

                clonedSupply.Images = clonedImages;
            }

            // Notices have no file to load; they are only copied and flagged like the documents
            // and images.
            if(Notices.Count > 0)
            {
                List<Notice> clonedNotices = new List<Notice>();
                for(int i = 0; i < Notices.Count; i++)
                {
                    Notice clonedNotice = new Notice();
                    Notices[i].Clone(ref clonedNotice, false);
                    clonedNotice.IsLoaded = true;
                    clonedNotice.IsStored = false;
                    clonedNotice.HasChanged = false;

                    clonedNotices.Add(clonedNotice);
                }

                clonedSupply.Notices = clonedNotices;
            }
        }

        /// <summary>
        /// Creates a supply with a fresh hashcode in Guid format "N", which is 32 hexadecimal
        /// characters without dashes and fits the NVARCHAR(32) hashcode parameters. QuantityPerUnit
        /// and CurrencyExchangeFactor start at 1 and ChargedAmount at 0. All child and removal
        /// lists start empty, so Clone, Store and Update can iterate them without null checks.
        /// </summary>
        public Supply(Configuration configuration, Database client)
        {
            Hashcode = Guid.NewGuid().ToString("N");
            // This assignment replaces the static Configuration for every supply, not just this
            // one.
            Configuration = configuration;
            _client = client;

            QuantityPerUnit = decimal.One;

            ChargedAmount = decimal.Zero;
            CurrencyExchangeFactor = decimal.One;

            Images = new List<Image>();
            RemovedImages = new List<Image>();
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
            Notices = new List<Notice>();
            RemovedNotices = new List<Notice>();
        }

        /// <summary>
        /// Takes the configuration and database client from DataCollection.CurrentInstance, so that
        /// instance must exist before a supply is created without arguments.
        /// </summary>
        public Supply()
            : this(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client)
        {

        }

        /// <summary>
        /// Fixed type name for IStorable; it is the same for every instance.
        /// </summary>
        public string Identification
        {
            get
            {
                return "Supply";
            }
        }
        /// <summary>
        /// Set by the constructor and overwritten by DefinitionReadDataReader with the stored
        /// value. It keys every procedure call of the instance and becomes the owner hashcode of
        /// the offer, documents, images and notices.
        /// </summary>
        public string Hashcode { get; set; }

        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Loads the definition and the offer, and loads documents, images and notices if they were
        /// not loaded yet.
        /// </summary>
        public void Load()
        {
            Load(true, true);
        }

        /// <summary>
        /// The definition must load before the offer, because LoadOffer uses the OfferHashcode that
        /// the definition read sets. The definition and offer are re-read on every call that
        /// requests them; the child lists are read only on the first call. Any exception is logged
        /// against this supply and rethrown.
        /// </summary>
        public void Load(bool definition, bool offer)
        {
            try
            {
                if(definition)
                {
                    LoadDefinition();
                }
                if(offer)
                {
                    LoadOffer();
                }

                // Documents are looked up by this Hashcode and the owner type Supply, with the
                // current DirectoryDocumentPath. A Load that skips the definition therefore uses
                // whatever path is in memory.
                if(!_documentsLoaded)
                {
                    Documents = Document.LoadDocuments(Configuration, _client, Hashcode, OwnerType.Supply, DirectoryDocumentPath);
                    _documentsLoaded = true;
                }
                if(!_imagesLoaded)
                {
                    Images = Image.LoadImagesForOwner(Configuration, _client, Hashcode, OwnerType.Supply);
                    _imagesLoaded = true;
                }
                if(!_noticesLoaded)
                {
                    Notices = Notice.LoadNoticesForOwner(Configuration, _client, Hashcode);
                    _noticesLoaded = true;
                }
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Looks the row up by Hashcode and maps each returned row onto this instance. With no row
        /// nothing changes and IsLoaded keeps its value; with several rows the last one wins.
        /// </summary>
        private void LoadDefinition()
        {
            try
            {
                // The lambda adds the hashcode parameter and reads the result. The using block
                // disposes the reader even when mapping a row throws.
                _client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_SUPPLY_BY_HASHCODE", (command) =>
                {
                    //IN @hashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                    using(IDataReader reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            DefinitionReadDataReader(Configuration, _client, this, reader);
                        }
                    }
                });
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Without an OfferHashcode the offer is set to null. With one, a new Document is loaded by
        /// that hashcode and flagged as stored, so a later Update does not store it again and
        /// Delete does delete it.
        /// </summary>
        public void LoadOffer()
        {
            if(!string.IsNullOrEmpty(OfferHashcode))
            {
                Document offer = new Document();
                offer.Hashcode = OfferHashcode;
                offer.Load();
                offer.IsStored = true;
                Offer = offer;
            }
            else
            {
                Offer = null;
            }
        }

        /// <summary>
        /// Maps one result row onto the given supply and writes hashcodes only, leaving the
        /// referenced objects unresolved. Integer columns become Currency and PricePresentation
        /// objects, and the price presentation is resolved through the static Configuration.
        /// IsLoaded is set last, after every column has been read.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, Supply supply, IDataReader reader)
        {
            supply.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            supply.SupplierHashcode = ReaderConversion.ToString(reader, "SupplierHashcode");
            supply.ArticleSummaryHashcode = ReaderConversion.ToString(reader, "ArticleHashcode");
            supply.ExternalSummaryHashcode = ReaderConversion.ToString(reader, "ExternalArticleSummaryHashcode");
            supply.Position = ReaderConversion.ToInt32(reader, "Position");
            supply.ExternalArticleNumber = ReaderConversion.ToString(reader, "ExternalArticleNumber");
            supply.ExternalName = ReaderConversion.ToString(reader, "ExternalName");
            // IsPurchase is true only for the value 1; 0 or any other number reads as false.
            // StoreDefinition writes it back as 1 or 0.
            supply.IsPurchase = 1 == ReaderConversion.ToInt32(reader, "PurchaseableForRental");
            supply.OfferIdentifier = ReaderConversion.ToString(reader, "OfferIdentifier");
            supply.OfferDate = ReaderConversion.ToDateTime(reader, "OfferDate");
            supply.OfferHashcode = ReaderConversion.ToString(reader, "OfferHashcode");
            supply.ValidUntil = ReaderConversion.ToNullableDateTime(reader, "ValidUntil");
            supply.CostCenterHashcode = ReaderConversion.ToString(reader, "CostCenterHashcode");
            supply.CounterCostCenterHashcode = ReaderConversion.ToString(reader, "CounterCostCenterHashcode");
            supply.NationalExpenseAccountHashcode = ReaderConversion.ToString(reader, "NationalExpenseAccountHashcode");
            supply.InternationalExpenseAccountHashcode = ReaderConversion.ToString(reader, "InternationalExpenseAccountHashcode");
            supply.EconomicUnionExpenseAccountHashcode = ReaderConversion.ToString(reader, "EconomicUnionExpenseAccountHashcode");
            supply.FiscalUnityExpenseAccountHashcode = ReaderConversion.ToString(reader, "FiscalUnityExpenseAccountHashcode");
            supply.Currency = Currency.GetCurrency(ReaderConversion.ToInt32(reader, "Currency"));
            supply.CurrencyExchangeFactor = ReaderConversion.ToDecimal(reader, "CurrencyExchangeFactor");
            supply.PricePresentation = PricePresentation.GetPricePresentation(Configuration, ReaderConversion.ToInt32(reader, "PricePresentation"));
            supply.TaxHashcode = ReaderConversion.ToString(reader, "TaxHashcode");
            supply.PurchasingListPrice = ReaderConversion.ToDecimal(reader, "PurchasingListPrice");
            supply.Discount = ReaderConversion.ToDecimal(reader, "Discount");
            supply.Shipping = ReaderConversion.ToDecimal(reader, "Shipping");
            supply.Skonto = ReaderConversion.ToDecimal(reader, "Skonto");
            supply.DeliveryTime = ReaderConversion.ToInt32(reader, "DeliveryTime");
            supply.MinimumQuantity = ReaderConversion.ToDecimal(reader, "MinimumQuantity");
            supply.MaximumQuantity = ReaderConversion.ToDecimal(reader, "MaximumQuantity");
            supply.QuantityPerUnit = ReaderConversion.ToDecimal(reader, "QuantityPerUnit");
            supply.Details = ReaderConversion.ToString(reader, "Details");
            supply.Popup = ReaderConversion.ToString(reader, "Popup");
            supply.DirectoryDocumentPath = ReaderConversion.ToString(reader, "DirectoryDocumentPath");
            supply.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            supply.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            supply.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            supply.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            supply.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
            supply.IsLoaded = true;
        }

        /// <summary>
        /// The offer is stored first, so that StoreDefinition writes the OfferHashcode the offer
        /// has after storing. Each child then gets this supply's Hashcode and the owner type Supply
        /// before it is stored. Created and Changed are set to the local time afterwards; the
        /// definition does not send them. Errors are logged and rethrown.
        /// </summary>
        public void Store()
        {
            try
            {
                if(null != Offer)
                {
                    Offer.OwnerHashcode = Hashcode;
                    Offer.OwnerType = OwnerType.Supply;
                    Offer.Store();
                    OfferHashcode = Offer.Hashcode;
                }

                StoreDefinition();

                foreach(Document document in Documents)
                {
                    document.OwnerHashcode = Hashcode;
                    document.OwnerType = OwnerType.Supply;
                }
                StoringHelper.StoreStorables(Documents);

                foreach(Image image in Images)
                {
                    image.OwnerHashcode = Hashcode;
                    image.OwnerType = OwnerType.Supply;
                }
                StoringHelper.StoreStorables(Images);

                foreach(Notice notice in Notices)
                {
                    notice.OwnerHashcode = Hashcode;
                    notice.OwnerType = OwnerType.Supply;
                }
                // Notices go through StoringProcessor.HandleStorable rather than StoringHelper,
                // the same path Update and Delete use for them.
                StoringProcessor.HandleStorable(Notices);

                Created = DateTime.Now;
                Changed = DateTime.Now;
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        /// <summary>
        /// Inserts the definition row with every scalar field and the hashcodes of the referenced
        /// objects. Currency and PricePresentation are sent as their numeric values, or null when
        /// unset, and IsPurchase as 1 or 0, which is what DefinitionReadDataReader reads back. A
        /// new field has to be added here, in UpdateDefinition and in DefinitionReadDataReader to
        /// round-trip.
        /// </summary>
        public void StoreDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_SUPPLY_CREATE_DEFINITION", (command) =>
                {
                    //IN @hashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    //IN @offerIdentifier NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@offerIdentifier", OfferIdentifier));
                    //IN @offerDate DATETIME
                    command.Parameters.Add(_client.CreateParameter("@offerDate", OfferDate));
                    //IN @offerHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@offerHashcode", OfferHashcode));
                    //IN @validUntil DATETIME
                    command.Parameters.Add(_client.CreateParameter("@validUntil", ValidUntil));
                    //IN @position INT
                    command.Parameters.Add(_client.CreateParameter("@position", Position));
                    //IN @supplierHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@supplierHashcode", SupplierHashcode));
                    //IN @articleHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@articleHashcode", ArticleSummaryHashcode));
                    //IN @externalArticleSummaryHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@externalArticleSummaryHashcode", ExternalSummaryHashcode));
                    //IN @purchaseableForRental INT
                    command.Parameters.Add(_client.CreateParameter("@purchaseableForRental", Convert.ToInt32(IsPurchase)));
                    //IN @externalArticleNumber NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@externalArticleNumber", ExternalArticleNumber));
                    //IN @externalName NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@externalName", ExternalName));
                    //IN @costCenterHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@costCenterHashcode", CostCenterHashcode));
                    //IN @counterCostCenterHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@counterCostCenterHashcode", CounterCostCenterHashcode));
                    //IN @nationalExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@nationalExpenseAccountHashcode", NationalExpenseAccountHashcode));
                    //IN @internationalExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@internationalExpenseAccountHashcode", InternationalExpenseAccountHashcode));
                    //IN @economicUnionExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@economicUnionExpenseAccountHashcode", EconomicUnionExpenseAccountHashcode));
                    //IN @fiscalUnityExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@fiscalUnityExpenseAccountHashcode", FiscalUnityExpenseAccountHashcode));
                    //IN @currency INT/NULL
                    command.Parameters.Add(_client.CreateParameter("@currency", Currency?.NumericValue));
                    //IN @currencyExchangeFactor DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@currencyExchangeFactor", CurrencyExchangeFactor));
                    //IN @pricePresentation INT
                    command.Parameters.Add(_client.CreateParameter("@pricePresentation", PricePresentation?.NumericValue));
                    //IN @taxHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));
                    //IN @purchasingListPrice DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@purchasingListPrice", PurchasingListPrice));
                    //IN @discount DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@discount", Discount));
                    //IN @shipping DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@shipping", Shipping));
                    //IN @skonto DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@skonto", Skonto));
                    //IN @deliveryTime INT
                    command.Parameters.Add(_client.CreateParameter("@deliveryTime", DeliveryTime));
                    //IN @minimumQuantity DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@minimumQuantity", MinimumQuantity));
                    //IN @maximumQuantity DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@maximumQuantity", MaximumQuantity));
                    //IN @quantityPerUnit DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@quantityPerUnit", QuantityPerUnit));
                    //IN @details NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@details", Details));
                    //IN @popup NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@popup", Popup));
                    //IN @directoryDocumentPath NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@directoryDocumentPath", DirectoryDocumentPath));
                    //IN @createdByHashcode NVARCHAR(32)/NULL
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    //IN @lastModifiedByHashcode NVARCHAR(32)/NULL
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Stores the offer only when it is not yet stored, so a newly attached offer is written
        /// while one loaded by LoadOffer is not. Then the definition is updated and the documents,
        /// images and notices are written and their removals handled. Each Removed list is emptied
        /// after its deletions, so a second Update does not delete the same items again.
        /// </summary>
        public void Update()
        {
            try
            {
                if(Offer != null && !Offer.IsStored)
                {
                    Offer.OwnerHashcode = Hashcode;
                    Offer.OwnerType = OwnerType.Supply;
                    Offer.Store();
                    OfferHashcode = Offer.Hashcode;
                }

                UpdateDefinition();
                UpdateDocuments();

                foreach(Image image in Images)
                {
                    image.OwnerHashcode = Hashcode;
                    image.OwnerType = OwnerType.Supply;
                }
                // The full image list is passed first to StoreStorables and then to
                // UpdateStorables. Deletions of removed images come last, after the current images
                // are written.
                StoringHelper.StoreStorables(Images);
                StoringHelper.UpdateStorables(Images);
                StoringHelper.DeleteStorables(RemovedImages);
                RemovedImages.Clear();

                foreach(Notice notice in Notices)
                {
                    notice.OwnerHashcode = Hashcode;
                    notice.OwnerType = OwnerType.Supply;
                }
                // Removed notices are flagged as deleted before they go through the same
                // HandleStorable path as the current notices.
                RemovedNotices.ForEach(n => n.IsDeleted = true);
                StoringProcessor.HandleStorable(Notices);
                StoringProcessor.HandleStorable(RemovedNotices);
                RemovedNotices.Clear();

                Changed = DateTime.Now;
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Sends the same fields as StoreDefinition except the creator hashcode; the update passes
        /// only LastModifiedByHashcode as the user. Errors are logged and rethrown.
        /// </summary>
        public void UpdateDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_SUPPLY_UPDATE_DEFINITION", (command) =>
                {
                    //IN @hashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    //IN @position INT/NULL
                    command.Parameters.Add(_client.CreateParameter("@position", Position));
                    //IN @supplierHashcode NVARCHAR(32)/NULL
                    command.Parameters.Add(_client.CreateParameter("@supplierHashcode", SupplierHashcode));
                    //IN @articleHashcode NVARCHAR(32)/NULL
                    command.Parameters.Add(_client.CreateParameter("@articleHashcode", ArticleSummaryHashcode));
                    //IN @externalArticleSummaryHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@externalArticleSummaryHashcode", ExternalSummaryHashcode));
                    //IN @purchaseableForRental INT/NULL
                    command.Parameters.Add(_client.CreateParameter("@purchaseableForRental", Convert.ToInt32(IsPurchase)));
                    //IN @offerIdentifier NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@offerIdentifier", OfferIdentifier));
                    //IN @offerDate DATETIME
                    command.Parameters.Add(_client.CreateParameter("@offerDate", OfferDate));
                    //IN @offerHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@offerHashcode", OfferHashcode));
                    //IN @validUntil DATETIME
                    command.Parameters.Add(_client.CreateParameter("@validUntil", ValidUntil));
                    //IN @externalArticleNumber NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@externalArticleNumber", ExternalArticleNumber));
                    //IN @externalName NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@externalName", ExternalName));
                    //IN @costCenterHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@costCenterHashcode", CostCenterHashcode));
                    //IN @counterCostCenterHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@counterCostCenterHashcode", CounterCostCenterHashcode));
                    //IN @nationalExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@nationalExpenseAccountHashcode", NationalExpenseAccountHashcode));
                    //IN @internationalExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@internationalExpenseAccountHashcode", InternationalExpenseAccountHashcode));
                    //IN @economicUnionExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@economicUnionExpenseAccountHashcode", EconomicUnionExpenseAccountHashcode));
                    //IN @fiscalUnityExpenseAccountHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@fiscalUnityExpenseAccountHashcode", FiscalUnityExpenseAccountHashcode));
                    //IN @currency INT/NULL
                    command.Parameters.Add(_client.CreateParameter("@currency", Currency?.NumericValue));
                    //IN @currencyExchangeFactor DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@currencyExchangeFactor", CurrencyExchangeFactor));
                    //IN @pricePresentation INT
                    command.Parameters.Add(_client.CreateParameter("@pricePresentation", PricePresentation?.NumericValue));
                    //IN @taxHashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));
                    //IN @purchasingListPrice DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@purchasingListPrice", PurchasingListPrice));
                    //IN @discount DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@discount", Discount));
                    //IN @shipping DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@shipping", Shipping));
                    //IN @skonto DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@skonto", Skonto));
                    //IN @deliveryTime INT/NULL
                    command.Parameters.Add(_client.CreateParameter("@deliveryTime", DeliveryTime));
                    //IN @minimumQuantity DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@minimumQuantity", MinimumQuantity));
                    //IN @maximumQuantity DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@maximumQuantity", MaximumQuantity));
                    //IN @quantityPerUnit DECIMAL(38,9)
                    command.Parameters.Add(_client.CreateParameter("@quantityPerUnit", QuantityPerUnit));
                    //IN @details NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@details", Details));
                    //IN @popup NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@popup", Popup));
                    //IN @directoryDocumentPath NVARCHAR(MAX)
                    command.Parameters.Add(_client.CreateParameter("@directoryDocumentPath", DirectoryDocumentPath));
                    //IN @lastModifiedByHashcode NVARCHAR(32)/NULL
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Can be called on its own to save only the documents; Update calls it right after
        /// UpdateDefinition. The owner is set on each document first, then the list is stored and
        /// updated. Removed documents are deleted last, and their list is emptied.
        /// </summary>
        public void UpdateDocuments()
        {
            foreach(Document document in Documents)
            {
                document.OwnerHashcode = Hashcode;
                document.OwnerType = OwnerType.Supply;
            }
            StoringHelper.StoreStorables(Documents);
            StoringHelper.UpdateStorables(Documents);
            StoringHelper.DeleteStorables(RemovedDocuments);
            RemovedDocuments.Clear();
        }

        /// <summary>
        /// Deletes the definition row by Hashcode, then the offer only when it is flagged as
        /// stored, then the documents and images. Each notice is flagged as deleted and the list is
        /// handed to HandleStorable. The in-memory lists are not emptied. Errors are logged and
        /// rethrown.
        /// </summary>
        public void Delete()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_SUPPLY_DELETE_DEFINITION", (command) =>
                {
                    //IN @hashcode NVARCHAR(32)
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                    command.ExecuteNonQuery();
                });
                if(Offer != null && Offer.IsStored)
                {
                    Offer.Delete();
                }
                StoringHelper.DeleteStorables(Documents);
                StoringHelper.DeleteStorables(Images);
                Notices.ForEach(n => n.IsDeleted = true);
                StoringProcessor.HandleStorable(Notices);
            }
            catch(Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        /// <summary>
        /// Created and Changed are read from DateCreated and DateChanged and set to the local time
        /// by Store and Update.
        /// </summary>
        public DateTime Created { get; set; }

        public DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        /// <summary>
        /// Converts with the tax percentage: a net price is multiplied by (100 + tax) / 100, and a
        /// gross price is divided by it. Example with a tax value of 19: net 100 gives 119, and
        /// gross 119 gives 100. The source presentation is compared with the ones the static
        /// Configuration returns for "NET" and "GROSS".
        /// </summary>
        public static decimal ConvertPriceNetGross(decimal sourcePrice, PricePresentation sourcePricePresentation, Tax tax)
        {
            decimal convertedPrice = default;

            if(null != tax)
            {
                if(sourcePricePresentation == PricePresentation.GetPricePresentation(Configuration, "NET"))
                {
                    convertedPrice = sourcePrice * ((100m + tax.Value) / 100m);
                }
                else if(sourcePricePresentation == PricePresentation.GetPricePresentation(Configuration, "GROSS"))
                {
                    convertedPrice = sourcePrice / ((100m + tax.Value) / 100m);
                }
            }

            return convertedPrice;
        }

        /// <summary>
        /// Resolves Tax from TaxHashcode through the data collection's tax collection. The
        /// assignment goes through the Tax setter, so TaxHashcode is rewritten from the resolved
        /// tax and becomes null if the lookup yields null.
        /// </summary>
        public void AugmentTaxes(DataCollection dataCollection)
        {
            Tax = dataCollection.TaxCollection[TaxHashcode];
        }

        /// <summary>
        /// Escape for supplies which are booked as hired article in a position of a process
        /// </summary>
        /// <returns></returns>
        public static ArticleInstance ConvertSupplyToExternalArticle(Configuration configuration, Database client,
                                                                     String userHashcode, Supply supply, Process process, Position pos, List<WorkingDay> workingDays, bool articleIsConfirmed)
        {
            // Only articles managed per instance produce an instance; any other management type
            // returns null. supply.Summary must be set, because it is read before any other check.
            if(supply.Summary.ManagementType == ArticleManagementType.Instance)
            {
                ArticleInstance instance = new ArticleInstance();
                instance.Summary = supply.Summary;
                // The new instance is added to the article's ArticleInstances right away, so the
                // article lists it before anything is stored.
                instance.Summary.ArticleInstances.Add(instance);
                instance.ArticleNumber = configuration.TranslationCollection.GetTranslation("External");
                instance.IsExternal = true;

                // IsTemporary is the inverse of IsPurchase, so a supply that is not a purchase
                // yields a temporary instance.
                instance.IsTemporary = !supply.IsPurchase;
                instance.IsConfirmed = articleIsConfirmed;
                instance.IsAvailable = articleIsConfirmed;

                instance.Supply = supply;
                instance.Position = pos;
                instance.IsConfirmed = false;

                // Both purchasing price fields take the normalized calculated price,
                // CalculatedPrice × CurrencyExchangeFactor. For example, 40 with a factor of 1.5
                // puts 60 into both.
                instance.PurchasingPrice = supply.CalculatedPriceNormalized;
                instance.PurchasingPriceNormalized = supply.CalculatedPriceNormalized;
                instance.PurchasingDate = DateTime.Now;

                if(instance.Summary.ArticleType.Value != "CREW")
                {// crews are not connected to a supplier
                    instance.Person = supply.Supplier;
                }

                // Transport articles get their own Transport object named after the article. It is
                // external exactly when the instance is temporary, that is when the supply is not
                // a purchase.
                if(instance.Summary.ArticleType == ArticleType.Transport)
                {
                    Transport transport = new Transport();
                    transport.Name = supply.Summary.Name;
                    transport.IsExternal = !supply.IsPurchase;
                    instance.Transport = transport;
                }

                instance.CurrencyExchangeFactor = supply.CurrencyExchangeFactor;

                // set the dates from the given working days - if however no working days are given 
                // use available dates from given position and process - or even more fallback to max date
                if(null != workingDays && workingDays.Count > 0)
                {
                    // Sorting by Date makes the first working day start the range and the last
                    // one's EndDate end it. Example: three days passed in the order third, first,
                    // second give a range from the first day's Date to the third day's EndDate.
                    workingDays = workingDays.OrderBy(wd => wd.Date).ToList();
                    instance.FirstAvailableDay = workingDays.First().Date;
                    instance.LastAvailableDay = workingDays.Last().EndDate;
                }
                else
                {
                    // A null working-day list also takes this branch. The end stays at
                    // DateTime.MaxValue here, so the range has no end.
                    instance.FirstAvailableDay = pos.DeliveryDate ?? process.DeliveryDate ?? DateTime.MaxValue;
                    instance.LastAvailableDay = DateTime.MaxValue;
                }

                // Both the creator and the last modifier come from the given user hashcode,
                // because the instance is new.
                instance.CreatedByHashcode = userHashcode;
                instance.LastModifiedByHashcode = userHashcode;

                instance.IsLoaded = true; // just created with these settings - therefore set as loaded

                return instance;
            }

            return null;
        }

        /// <summary>
        /// Deletes every supply row of one supplier in a single stored-procedure call. It touches
        /// no offers, documents, images or notices, and unlike the instance methods it does not log
        /// errors itself.
        /// </summary>
        public static void DeleteSuppliesForSupplier(Database client, string supplierHashcode)
        {
            client.QueueDbStoredProcCommand("PUBLIC_SUPPLY_DELETE_BY_SUPPLIER_DEFINITION", (dbCommand) =>
            {
                //@IN supplierHashcode
                dbCommand.Parameters.Add(client.CreateParameter("@supplierHashcode", supplierHashcode));

                dbCommand.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Adds the delivery time in days to the current local date and time and formats the result
        /// with the configuration's short date format. Example: 10 gives the date ten days from
        /// now, 0 gives today and a negative value gives a past date.
        /// </summary>
        public static string CalculateEstimatedDeliveryDateString(Configuration configuration, int deliveryTimeInDays)
        {
            DateTime estimatedDeliveryDate = DateTime.Now;
            estimatedDeliveryDate = estimatedDeliveryDate.AddDays(deliveryTimeInDays);

            return estimatedDeliveryDate.ToString(configuration.DateFormat.ShortDateFormat);
        }

        /// <summary>
        /// Sets one imported value by key, comparing keys case-insensitively. "Hashcode" is
        /// ignored, so an import cannot change the supply's identity. A few keys have their own
        /// rules; any other key is written by reflection to a public property of that name.
        /// Exceptions are logged with the key appended and rethrown.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            try
            {
                if(string.Compare(key, "Hashcode", true) != 0)
                {
                    if(string.Compare(key, "SupplierNumber", true) == 0)
                    {
                        string customerNumber = value as string;
                        // Looks for a person or company supplier in the current data collection
                        // whose CustomerNumber equals the value. If none matches, a
                        // FormatException with the translated message is thrown, which the catch
                        // below logs and rethrows.
                        Supplier supplier = DataCollection.CurrentInstance.PersonSupplier.FirstOrDefault(ps => (ps.PersonVariation == Enum.PersonVariation.Person ||
                                                                                                               ps.PersonVariation == Enum.PersonVariation.Company) && ps.CustomerNumber == customerNumber);
                        if(null != supplier)
                        {
                            Supplier = supplier;
                        }
                        else
                        {
                            throw new FormatException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportErrorSupplierNotFound"));
                        }
                    }
                    else if(string.Compare(key, "Article", true) == 0)
                    {
                        // A value that is not an ArticleSummary sets Summary to null. The
                        // assignment goes through the Summary setter, so a supply that already had
                        // an article moves to the new article's Supplies list.
                        Summary = value as ArticleSummary;
                        if(Summary != null)
                        {
                            // Rental articles keep the current IsPurchase, crew and transport
                            // articles force it to false, and every other type forces it to true.
                            if(Summary.ArticleType != ArticleType.Rental &&
                               Summary.ArticleType != ArticleType.Crew &&
                               Summary.ArticleType != ArticleType.Transport)
                            {
                                // non ralteble supplies must be pruchaseable
                                IsPurchase = true;
                            }
                            else if(Summary.ArticleType == ArticleType.Crew || Summary.ArticleType == ArticleType.Transport)
                            {
                                IsPurchase = false;
                            }

                            if(IsLoaded && !IsStored &&
                               !_positionAlreadyImported)
                            { // only to increase position when supply is not yet imported and newly created
                                // Example: if the article's supplies have positions 0, 1 and 4,
                                // the new position is 5; with no supplies it is 0, which makes
                                // this supply the default.
                                int maxPosition = 0;
                                if(Summary.Supplies != null &&
                                   Summary.Supplies.Count > 0)
                                {
                                    maxPosition = Summary.Supplies.Max(s => s.Position) + 1;
                                }
                                Position = maxPosition;
                            }
                        }
                    }
                    else if(string.Compare(key, "Position", true) == 0)
                    {
                        // Convert.ToInt32 accepts numbers and numeric strings. The flag stops a
                        // later "Article" key from renumbering, and a position already set by an
                        // earlier "Article" key is replaced by this value.
                        int position = Convert.ToInt32(value);
                        Position = position;
                        _positionAlreadyImported = true;
                    }
                    else if(string.Compare(key, "IsPurchase", true) == 0)
                    {
                        // The imported flag applies only to rental articles, or when no article is
                        // known yet. For other types the value set by the "Article" key stands.
                        // The value must be a boxed bool, or the cast throws.
                        if(Summary == null ||
                            Summary.ArticleType == ArticleType.Rental)
                        {
                            IsPurchase = (bool)value;
                        }
                    }
                    else if(string.Compare(key, "QuantityPerUnit", true) == 0)
                    {
                        // Only selling and consumable articles take an imported QuantityPerUnit.
                        // For other types, or when no article is set yet, it keeps its current
                        // value, which is 1 for a new supply.
                        if(Summary != null &&
                            Summary.ArticleType.In(ArticleType.Selling, ArticleType.Consumable))
                        {
                            QuantityPerUnit = Convert.ToDecimal(value);
                        }
                    }
                    else if(string.Compare(key, "CostCenter", true) == 0)
                    {
                        CostCenter = value as CostCenter;
                    }
                    else if(string.Compare(key, "CounterCostCenter", true) == 0)
                    {
                        CounterCostCenter = value as CostCenter;
                    }
                    else if(string.Compare(key, "NationalExpenseAccount", true) == 0)
                    {
                        // The account keys use a direct cast, so a value of another type throws
                        // InvalidCastException. The cost center keys above use "as" and turn a
                        // wrong type into null.
                        NationalExpenseAccount = (Account)value;
                    }
                    else if(string.Compare(key, "InternationalExpenseAccount", true) == 0)
                    {
                        InternationalExpenseAccount = (Account)value;
                    }
                    else if(string.Compare(key, "EconomicUnionExpenseAccount", true) == 0)
                    {
                        EconomicUnionExpenseAccount = (Account)value;
                    }
                    else if(string.Compare(key, "FiscalUnityExpenseAccount", true) == 0)
                    {
                        FiscalUnityExpenseAccount = (Account)value;
                    }
                    else if(string.Compare(key, "Notice", true) == 0)
                    {
                        // The notice joins Notices at once with this supply's Hashcode as owner.
                        // Store and Update set its owner type to Supply before saving it.
                        Notice notice = (Notice)value;
                        notice.OwnerHashcode = Hashcode;
                        notice.OwnerType = Enum.OwnerType.ArticleInstance;
                        Notices.Add(notice);
                    }
                    else if(null != value)
                    {
                        // Null values and empty strings are skipped, so an empty import cell
                        // leaves the property unchanged. The property is looked up by its exact,
                        // case-sensitive name, and unknown or read-only names are ignored. Integer
                        // properties go through Convert.ToInt32; any other value is assigned as it
                        // is and must already have the property's type.
                        if(!(value is string) ||
                           (string)value != string.Empty)
                        {
                            PropertyInfo pi = GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                            if(null != pi &&
                               pi.CanWrite)
                            {
                                if(pi.PropertyType == typeof(int))
                                {
                                    pi.SetValue(this, Convert.ToInt32(value), null);
                                }
                                else
                                {
                                    pi.SetValue(this, value, null);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception exception)
            {
                // The key is appended to the logged text, so the failing import column can be
                // identified.
                ExceptionLog exceptionLog = new ExceptionLog(exception.ToString() + String.Format("{0}Key = {1}", Environment.NewLine, key), Configuration.LogPath, this);
                throw;
            }
        }

        /// <summary>
        /// Lists every column the supply import accepts, with names translated through the static
        /// Configuration, which must therefore be set first. Hashcode identifies a supply on its
        /// own. External article number, supplier number and the article's barcode, manufacturer
        /// and type share the identifier group "ArticleAndSupplier", and each has a predicate that
        /// compares an existing supply with the imported value.
        /// </summary>
        public static List<ImportableProperty> GetImportableProperties()
        {
            return new List<ImportableProperty>()
            {
                new ImportableProperty()
                {
                    // SupplierNumber, Position, IsPurchase, QuantityPerUnit and Notice below are
                    // keys that SetProperty handles specially. The tax, cost center and account
                    // columns share a PropertyGroup with a common conversion type.
                    Property = nameof(Hashcode),
                    Name = Configuration.TranslationCollection.GetTranslation(nameof(Hashcode)),
                    ConversionType = ImportConversionType.String,
                    IsIdentifier = true,
                    IdentifierPredicate = ImportHashcodePredicate
                },
                new ImportableProperty()
                {
                    Property = nameof(ExternalArticleNumber),
                    Name = Configuration.TranslationCollection.GetTranslation("GridExternalArticleNumber"),
                    ConversionType = ImportConversionType.String,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string>() { "ArticleAndSupplier" },
                    IdentifierPredicate = ImportExternalArticlePredicate,
                },
                new ImportableProperty()
                {
                    Property = nameof(ExternalName),
                    Name = Configuration.TranslationCollection.GetTranslation("GridExternalArticleName"),
                    ConversionType = ImportConversionType.String,
                    IsRequired = true
                },
                new ImportableProperty()
                {
                    Property = "SupplierNumber",
                    Name = Configuration.TranslationCollection.GetTranslation("GridSupplierNumber"),
                    ConversionType = ImportConversionType.String,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string>() { "ArticleAndSupplier" },
                    IdentifierPredicate = ImportSupplierNumberPredicate,
                },
                new ImportableProperty()
                {
                    Property = "ArticleBarcode",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridBarcode")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupArticle")})",
                    PropertyGroup = "Article",
                    ConversionType = ImportConversionType.ArticleSummary,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string>() { "ArticleAndSupplier" },
                    IdentifierPredicate = ImportArticleBarcodePredicate,
                },
                new ImportableProperty()
                {
                    Property = "ArticleManufacturer",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridManufacturer")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupArticle")})",
                    PropertyGroup = "Article",
                    ConversionType = ImportConversionType.ArticleSummary,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string>() { "ArticleAndSupplier" },
                    IdentifierPredicate = ImportArticleManufacturerPredicate,
                },
                new ImportableProperty()
                {
                    Property = "ArticleType",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridArticleType")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupArticle")})",
                    PropertyGroup = "Article",
                    ConversionType = ImportConversionType.ArticleSummary,
                    IsRequired = true,
                    IsIdentifier = true,
                    IdentifierGroups = new List<string>() { "ArticleAndSupplier" },
                    IdentifierPredicate = ImportArticleTypePredicate
                },
                new ImportableProperty()
                {
                    Property = nameof(IsPurchase),
                    Name = Configuration.TranslationCollection.GetTranslation("GridIsPurchase"),
                    ConversionType = ImportConversionType.Bool
                },
                new ImportableProperty()
                {
                    Property = nameof(QuantityPerUnit),
                    Name = Configuration.TranslationCollection.GetTranslation("GridQuantityPerUnit"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(Currency),
                    Name = Configuration.TranslationCollection.GetTranslation("GridCurrency"),
                    ConversionType = ImportConversionType.Currency
                },
                new ImportableProperty()
                {
                    Property = nameof(CurrencyExchangeFactor),
                    Name = Configuration.TranslationCollection.GetTranslation("GridCurrencyExchangeFactor"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(PricePresentation),
                    Name = Configuration.TranslationCollection.GetTranslation("GridPricePresentation"),
                    ConversionType = ImportConversionType.PricePresentation,
                },
                 new ImportableProperty()
                 {
                     Property = "TaxName",
                     Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupTax")})",
                     ConversionType = ImportConversionType.Tax,
                     PropertyGroup = "Tax"
                 },
                new ImportableProperty()
                {
                    Property = "TaxValue",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxValue")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupTax")})",
                    ConversionType = ImportConversionType.Tax,
                    PropertyGroup = "Tax"
                },
                new ImportableProperty()
                {
                    Property = nameof(Position),
                    Name = Configuration.TranslationCollection.GetTranslation("GridPositionIndex"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(ValidUntil),
                    Name = Configuration.TranslationCollection.GetTranslation("GridValidUntil"),
                    ConversionType = ImportConversionType.Date
                },
                new ImportableProperty()
                {
                    Property = nameof(PurchasingListPrice),
                    Name = Configuration.TranslationCollection.GetTranslation("GridPurchasingListPrice"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(Discount),
                    Name = Configuration.TranslationCollection.GetTranslation("GridDiscount"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(Shipping),
                    Name = Configuration.TranslationCollection.GetTranslation("GridShipping"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(Skonto),
                    Name = Configuration.TranslationCollection.GetTranslation("GridSkonto"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(DeliveryTime),
                    Name = Configuration.TranslationCollection.GetTranslation("GridDeliveryTime"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(MinimumQuantity),
                    Name = Configuration.TranslationCollection.GetTranslation("GridMinimumQuantity"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(MaximumQuantity),
                    Name = Configuration.TranslationCollection.GetTranslation("GridMaximumQuantity"),
                    ConversionType = ImportConversionType.Number
                },
                new ImportableProperty()
                {
                    Property = nameof(Details),
                    Name = Configuration.TranslationCollection.GetTranslation("GridDetails"),
                    ConversionType = ImportConversionType.String
                },
                new ImportableProperty()
                {
                    Property = nameof(Popup),
                    Name = Configuration.TranslationCollection.GetTranslation("GridPopup"),
                    ConversionType = ImportConversionType.String
                },
                new ImportableProperty()
                {
                    Property = nameof(Notice),
                    Name = Configuration.TranslationCollection.GetTranslation("GridNotice"),
                    ConversionType = ImportConversionType.Notice
                },
                new ImportableProperty()
                {
                    Property = "CostCenterName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupCostCenter")})",
                    PropertyGroup = "CostCenter",
                    ConversionType = ImportConversionType.CostCenter
                },
                new ImportableProperty()
                {
                    Property = "CostCenterNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupCostCenter")})",
                    PropertyGroup = "CostCenter",
                    ConversionType = ImportConversionType.CostCenter
                },
                new ImportableProperty()
                {
                    Property = "CounterCostCenterName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupCounterCostCenter")})",
                    PropertyGroup = "CounterCostCenter",
                    ConversionType = ImportConversionType.CostCenter
                },
                new ImportableProperty()
                {
                    Property = "CounterCostCenterNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupCounterCostCenter")})",
                    PropertyGroup = "CounterCostCenter",
                    ConversionType = ImportConversionType.CostCenter
                },
                new ImportableProperty()
                {
                    Property = "NationalExpenseAccountName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupNationalExpenseAccount")})",
                    PropertyGroup = "NationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "NationalExpenseAccountNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupNationalExpenseAccount")})",
                    PropertyGroup = "NationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "NationalExpenseAccountTax",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupNationalExpenseAccount")})",
                    PropertyGroup = "NationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "NationalExpenseAccountTaxValue",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxValue")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupNationalExpenseAccount")})",
                    PropertyGroup = "NationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "InternationalExpenseAccountName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupInternationalExpenseAccount")})",
                    PropertyGroup = "InternationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "InternationalExpenseAccountNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupInternationalExpenseAccount")})",
                    PropertyGroup = "InternationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "InternationalExpenseAccountTax",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupInternationalExpenseAccount")})",
                    PropertyGroup = "InternationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "InternationalExpenseAccountTaxValue",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxValue")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupInternationalExpenseAccount")})",
                    PropertyGroup = "InternationalExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "EconomicUnionExpenseAccountName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupEconomicUnionExpenseAccount")})",
                    PropertyGroup = "EconomicUnionExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "EconomicUnionExpenseAccountNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupEconomicUnionExpenseAccount")})",
                    PropertyGroup = "EconomicUnionExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "EconomicUnionExpenseAccountTax",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupEconomicUnionExpenseAccount")})",
                    PropertyGroup = "EconomicUnionExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "EconomicUnionExpenseAccountTaxValue",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxValue")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupEconomicUnionExpenseAccount")})",
                    PropertyGroup = "EconomicUnionExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "FiscalUnityExpenseAccountName",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupFiscalUnityExpenseAccount")})",
                    PropertyGroup = "FiscalUnityExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "FiscalUnityExpenseAccountNumber",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridAccountingNumber")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupFiscalUnityExpenseAccount")})",
                    PropertyGroup = "FiscalUnityExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "FiscalUnityExpenseAccountTax",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxName")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupFiscalUnityExpenseAccount")})",
                    PropertyGroup = "FiscalUnityExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                },
                new ImportableProperty()
                {
                    Property = "FiscalUnityExpenseAccountTaxValue",
                    Name = $"{Configuration.TranslationCollection.GetTranslation("GridTaxValue")} ({Configuration.TranslationCollection.GetTranslation("ImportGroupFiscalUnityExpenseAccount")})",
                    PropertyGroup = "FiscalUnityExpenseAccount",
                    ConversionType = ImportConversionType.Accounting
                }
            };
        }

        /// <summary>
        /// The import predicates return false when the importable is not a Supply, or when the
        /// compared object is null. They compare strings exactly, including case.
        /// </summary>
        public static bool ImportHashcodePredicate(IImportable importable, string importValue)
        {
            bool hashcodeMatches = false;

            if(importable is Supply supply)
            {
                hashcodeMatches = supply.Hashcode == importValue;
            }

            return hashcodeMatches;
        }

        public static bool ImportExternalArticlePredicate(IImportable importable, string importValue)
        {
            bool externalArticleNumberMatches = false;

            if(importable is Supply supply)
            {
                externalArticleNumberMatches = supply.ExternalArticleNumber == importValue;
            }

            return externalArticleNumberMatches;
        }

        /// <summary>
        /// Compares the supplier's CustomerNumber, the same field SetProperty matches for the
        /// "SupplierNumber" key.
        /// </summary>
        public static bool ImportSupplierNumberPredicate(IImportable importable, string importValue)
        {
            bool supplierNumberMatches = false;

            if(importable is Supply supply &&
               null != supply.Supplier)
            {
                supplierNumberMatches = supply.Supplier.CustomerNumber == importValue;
            }

            return supplierNumberMatches;
        }

        /// <summary>
        /// Matches on the article's Barcode, which is also what InternalArticleNumber returns for
        /// selling, consumable and stockless articles.
        /// </summary>
        public static bool ImportArticleBarcodePredicate(IImportable importable, string importValue)
        {
            bool articleBarcodeMatches = false;

            if(importable is Supply supply &&
               null != supply.Summary)
            {
                articleBarcodeMatches = supply.Summary.Barcode == importValue;
            }

            return articleBarcodeMatches;
        }

        /// <summary>
        /// Matches on the article's Manufacturer and is false while no article is assigned.
        /// </summary>
        public static bool ImportArticleManufacturerPredicate(IImportable importable, string importValue)
        {
            bool articleManufacturerMatches = false;

            if(importable is Supply supply &&
               null != supply.Summary)
            {
                articleManufacturerMatches = supply.Summary.Manufacturer == importValue;
            }

            return articleManufacturerMatches;
        }

        public static bool ImportArticleTypePredicate(IImportable importable, string importValue)
        {
            bool articleTypeMatches = false;
            Supply supply = importable as Supply;
            // The import value may name the type by its numeric value written as text, by its
            // display name or by its value. The first type from ArticleType.GetTypes(false) that
            // matches any of the three is used, and no match gives false.
            ArticleType articleType = ArticleType.GetTypes(false).FirstOrDefault(at => at.NumericValue.ToString() == importValue.ToLower() || at.DisplayName == importValue || at.Value == importValue);

            if(null != supply && null != supply.Summary && null != articleType)
            {
                articleTypeMatches = supply.Summary.ArticleType == articleType;
            }

            return articleTypeMatches;
        }
    }
}
