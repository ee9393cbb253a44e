/*
 * Persists and presents article delivery-status records, each tying an article instance or summary
 * to a process and position with delivered and billed quantities, and adds grid-ready views of
 * those numbers. Static loaders queue a stored procedure or SQL command on a database client and
 * map each row through DefinitionReadDataReader. Most of them then bulk-load processes and
 * positions with PreloadDataForAugment, and AugmentData turns the stored hashcodes into objects
 * taken from DataCollection.CurrentInstance. Several loaders finish with
 * PrepareArticleDeliveryStatusHelper, which folds repeated billing rows into one. Instance Load,
 * Store, Update and Delete use the static Configuration and Client, so both must be assigned
 * first. BulkStore writes many records as batched multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Media;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using ArticleManagementType = IxriNo.DataWarehouse.Models.Enum.ArticleManagementType;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A storable record and a bindable row model in one. Object-valued properties such as
    /// Position, Article, Summary, the storage places and Customer keep a matching hashcode in step
    /// through their setters, and those hashcodes, not the objects, are what the persistence
    /// methods write. When a row is read back, only the hashcodes are filled; the objects appear
    /// after AugmentData or an explicit assignment.
    /// </summary>
    public class ArticleDeliveryStatusHelper : IStorable, IStorableBase, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When true, NotifyPropertyChanged raises nothing. In this class only the SelectedQuantity
        /// setter raises the event, so the flag only silences that property.
        /// </summary>
        public bool suppressEvent = false;

        /// <summary>
        /// With the default empty name, WPF bindings treat the event as "all properties changed". A
        /// handler is needed and suppressEvent must be false for anything to fire.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null && !suppressEvent)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Comment { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        private Position _position;
        /// <summary>
        /// Setting a position copies its hashcode only when that hashcode is non-empty, so a
        /// position without a hashcode leaves the previous PositionHashcode in place.
        /// SourcePositionHashcode is taken over only while this record has none and the position's
        /// source differs from its own hashcode, so a position that names itself as its source
        /// never becomes its own parent. Assigning null clears PositionHashcode, which then reads
        /// as an empty string.
        /// </summary>
        public Position Position
        {
            get { return _position; }
            set { _position = value;
                if (_position != null)
                {
                    if (string.IsNullOrEmpty(_position.Hashcode) == false)
                        PositionHashcode = _position.Hashcode;
                    if (string.IsNullOrEmpty(SourcePositionHashcode) &&
                        _position.SourcePositionHashcode != _position.Hashcode)
                        SourcePositionHashcode = _position.SourcePositionHashcode;

                }
                else
                    PositionHashcode = null;
            }
        }

        private string _positionHashcode;
        /// <summary>
        /// The getter never returns null; a null backing value reads as "". Lookups, comparisons
        /// and the Update parameter therefore see "" for a record with no position.
        /// </summary>
        public string PositionHashcode
        {
            get { if (_positionHashcode == null) return ""; return _positionHashcode; }
            set { _positionHashcode = value; }
        }
        
        /// <summary>
        /// Parent link between positions. GetRootPositionHashcode walks it upward,
        /// PrepareArticleDeliveryStatusHelper matches on it, and StoreDefinition uses it as the
        /// fallback for RootPositionHashcode.
        /// </summary>
        public string SourcePositionHashcode { get; set; }
        public string RootPositionHashcode { get; set; }
        public Process Process { get; set; }
        public string ProcessHashcode { get; set; }
        public string RootProcessHashcode { get; set; }
        public string ArticleInstanceHashcode { get; set; }
        public string SummaryHashcode { get; set; }
        
        private ArticleInstance _article;
        public ArticleInstance Article
        {
            get { return _article; }
            // Assigning null also sets ArticleInstanceHashcode to null, so resolving a hashcode to
            // a missing article wipes the key that was read.
            set { _article = value; ArticleInstanceHashcode = _article?.Hashcode; }
        }
        
        private ArticleSummary _summary;
        public ArticleSummary Summary 
        {
            get { return _summary; }
            // Same pairing as Article: the hashcode always follows the object, including null.
            set { _summary = value; SummaryHashcode = value != null ? value.Hashcode : null;}
            
        }
        
        public bool IsReadOnly { get; set; }
        public string WarehouseStoragePlaceHashcode { get; set; }
        public WarehouseStoragePlace WarehouseStoragePlace { get; set; }
        public decimal DeliveredQuantity { get; set; }
        /// <summary>
        /// Derived values, for example Delivered 5 and Retrieved 3 give RetrievedQuantityDelta 2
        /// and ReceivedQuantityDelta -2. Billed 10 and Credited 4 give CreditedQuantityDelta 6.
        /// DeliveredQuantityInverted turns 5 into -5.
        /// </summary>
        public decimal DeliveredQuantityInverted => DeliveredQuantity * -1;
        public decimal RetrievedQuantity { get; set; }
        public decimal RetrievedQuantityDelta => DeliveredQuantity - RetrievedQuantity;
        public decimal ReceivedQuantityDelta => RetrievedQuantity - DeliveredQuantity;
        public decimal BilledQuantity { get; set; }
        public decimal CreditedQuantity { get; set; }
        public decimal CreditedQuantityDelta => BilledQuantity - CreditedQuantity;

        /// <summary>
        /// WantedQuantity acts as the bound for SelectedQuantity and as the target for
        /// IsFullyDisposed. Like RetrievedQuantity and DisposedQuantity, it is not among the
        /// columns that Store, Update or BulkStore write.
        /// </summary>
        public decimal WantedQuantity {get;set;}
        public decimal DisposedQuantity { get; set; }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the check applies to mass articles that use
        /// serials, or to instance-managed articles. Any other article, and a record with no
        /// Summary, always counts as fully disposed. For example, Wanted 3 with Disposed 2 gives
        /// false, and Disposed 3 gives true.
        /// </summary>
        public bool IsFullyDisposed
        {
            get
            {
                if (Summary != null &&
                    (Summary.ManagementType == ArticleManagementType.MassArticle && Summary.UseSerials ||
                     Summary.ManagementType == ArticleManagementType.Instance))
                {
                    return this.DisposedQuantity == this.WantedQuantity;
                }

                return true;
            }
        }

        /// <summary>
        /// Uses the same article test as IsFullyDisposed. Articles outside it get an empty cell
        /// instead of a number.
        /// </summary>
        public string DisposedQuantityGridColumn
        {
            get
            {
                if (Summary != null &&
                    (Summary.ManagementType == ArticleManagementType.MassArticle && Summary.UseSerials ||
                     Summary.ManagementType == ArticleManagementType.Instance))
                {
                    return this.DisposedQuantity.ToString("N2");
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Helper positions show blank cells in every quantity column. "N2" formats with the
        /// current culture, so separators follow the UI locale. A cancelled column subtracts from
        /// WantedQuantity; for example, Wanted 10 and Billed 7 show 3 with two decimals.
        /// </summary>
        public string DeliveredQuantityGridColumn =>  IsHelperPosition ? string.Empty : DeliveredQuantity.ToString("N2");
        public string DeliveredQuantityInvertedGridColumn => IsHelperPosition ? string.Empty : DeliveredQuantityInverted.ToString("N2");
        public string RetreivedQuantityGridColumn => IsHelperPosition ? string.Empty : RetrievedQuantity.ToString("N2");
        public string RetreivedQuantityDeltaGridColumn => IsHelperPosition ? string.Empty : RetrievedQuantityDelta.ToString("N2");
        public string BilledQuantityGridColumn => IsHelperPosition ? string.Empty : BilledQuantity.ToString("N2");
        public string WantedQuantityGridColumn => IsHelperPosition ? string.Empty : WantedQuantity.ToString("N2");
        public string CancelledBilledQuantityGridColumn => IsHelperPosition ? string.Empty : (WantedQuantity - BilledQuantity).ToString("N2");
        public string CancelledCreditedQuantityGridColumn => IsHelperPosition ? string.Empty : (WantedQuantity - CreditedQuantity).ToString("N2");
        public string CreditedQuantityGridColumn => IsHelperPosition ? string.Empty : CreditedQuantity.ToString("N2");

        private decimal _selectedQuantity;
        /// <summary>
        /// The value is clamped toward WantedQuantity in the direction of its sign. With Wanted 5,
        /// setting 8 stores 5. With Wanted -5, setting -8 stores -5. With Wanted 0 there is no
        /// clamp. WantedQuantity must therefore be set before this property. The change event fires
        /// with the clamped value.
        /// </summary>
        public decimal SelectedQuantity
        {
            get
            {
                return _selectedQuantity;
            }
            set
            {
                _selectedQuantity = value;
                if (this.WantedQuantity > 0 && this._selectedQuantity > WantedQuantity)
                {
                    this._selectedQuantity = WantedQuantity;
                }
                else if (this.WantedQuantity < 0 && this._selectedQuantity < WantedQuantity)
                {
                    this._selectedQuantity = WantedQuantity;
                }
                NotifyPropertyChanged("SelectedQuantity");
            }
        }

        public DateTime Date { get; set; }
        public bool InstanceEnabled { get; set; }
        public bool IsHelperPosition { get; set; }
        /// <summary>
        /// Negated copy of IsHelperPosition, for bindings that cannot invert a boolean.
        /// </summary>
        public bool IsHelperPositionInverted => !IsHelperPosition;
        
        public bool ShowHelperPosition { get; set; }
        
        /// <summary>
        /// The row is highlighted only when delivered and retrieved quantities differ and none of
        /// the exclusions below applies. A record without a Position skips all exclusions and goes
        /// straight to the delta test.
        /// </summary>
        public bool HighlightRow
        {
            get
            {
                //Wenn das Position ist und war hier nicht vollständig abgerufen dann nicht hervorheben
                if (this.Position != null &&
                    this.Position.HasForwardFollowUpConnection)
                    return false;
                //Verbrauchsmaterial nicht hervhorheben
                if (this.Position?.ArticleSummary?.ArticleType == ArticleType.Consumable)
                {
                    return false;
                }
                //Verkaufsartikel nicht hervhorheben
                if (this.Position?.ArticleSummary?.ArticleType == ArticleType.Selling)
                {
                    return false;
                }

                // Example: Delivered 4 and Retrieved 4 give no highlight; Delivered 4 and
                // Retrieved 1 give a highlight.
                return RetrievedQuantityDelta != 0;
            }
        }

        /// <summary>
        /// Compares wanted against retrieved and ignores the position entirely. For example, Wanted
        /// 6 and Retrieved 6 give false.
        /// </summary>
        public bool HighlightRowOrder
        {
            get
            {
                return this.WantedQuantity - this.RetrievedQuantity != 0;
            }
        }

        /// <summary>
        /// The constructor sets this to an empty list, so it is non-null unless a caller replaces
        /// it.
        /// </summary>
        public List<WarehouseStoragePlaceArticle> WarehouseStoragePlaceArticles { get; set; }
        private WarehouseStoragePlace _sourceWarehouseStoragePlace;
        private string _sourceWarehouseStoragePlaceHashcode;
        /// <summary>
        /// The setter keeps the private hashcode in step, and that private hashcode is what gets
        /// persisted. DefinitionReadDataReader fills only the hashcode, so after loading this
        /// getter returns null until something assigns the object.
        /// </summary>
        public WarehouseStoragePlace SourceWarehouseStoragePlace
        {
            get { return _sourceWarehouseStoragePlace; }
            set
            {
                _sourceWarehouseStoragePlace = value;
                if (_sourceWarehouseStoragePlace != null)
                {
                    _sourceWarehouseStoragePlaceHashcode = _sourceWarehouseStoragePlace.Hashcode;
                }
                else
                    _sourceWarehouseStoragePlaceHashcode = null;
            }
        }

        private WarehouseStoragePlace _targetWarehouseStoragePlace;
        private string _targetWarehouseStoragePlaceHashcode;
        /// <summary>
        /// Mirrors SourceWarehouseStoragePlace: the object and its hashcode travel together, and
        /// loading restores only the hashcode.
        /// </summary>
        public WarehouseStoragePlace TargetWarehouseStoragePlace
        {
            get { return _targetWarehouseStoragePlace; }
            set
            {
                _targetWarehouseStoragePlace = value;
                if (_targetWarehouseStoragePlace != null)
                {
                    _targetWarehouseStoragePlaceHashcode = _targetWarehouseStoragePlace.Hashcode;
                }
                else
                    _targetWarehouseStoragePlaceHashcode = null;
            }
        }

        /// <summary>
        /// Persisted customer key. The reader and the Customer setter write it; AugmentData
        /// resolves it back into a Person.
        /// </summary>
        private string _customerHashcode;
        private Person _customer;

        /// <summary>
        /// An explicitly set customer wins. Otherwise the getter falls back to the process's
        /// person. The fallback is not stored in _customer, so it is recomputed on every read.
        /// </summary>
        public Person Customer
        {
            get
            {
                var res = _customer;
                // Side effect: when Process is null but ProcessHashcode is set, reading Customer
                // loads the process from DataCollection and keeps it in Process.
                if (res == null && Process == null && string.IsNullOrEmpty(ProcessHashcode) == false)
                    Process = DataCollection.CurrentInstance.Processes[ProcessHashcode];
                
                if(res == null && Process != null && Process.Person != null)
                    res = DataCollection.CurrentInstance.GetPerson(Process.Person.SourceHashcode, true);
                return res;
            
                
            }
            // Setting null also clears _customerHashcode, so Store and Update then write no
            // customer.
            set { _customer = value;
                if (_customer != null)
                {
                    _customerHashcode = _customer.Hashcode;
                }
                else
                    _customerHashcode = null;
            }
        }

        public string InternalNote { get; set; }
        
        
        public DateTime? FirstBilledDay { get; set; }
        public DateTime? LastBilledDay { get; set; }
        
        /// <summary>
        /// Brushes are created once per instance. The first is the reset value, the second marks
        /// down payments with a non-negative net total, and the third marks negative ones.
        /// </summary>
        private SolidColorBrush _color_000000 = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
        private SolidColorBrush _color_7cd54c = (SolidColorBrush)new BrushConverter().ConvertFrom("#7cd54c");
        private SolidColorBrush _color_d24242 = (SolidColorBrush)new BrushConverter().ConvertFrom("#d24242");

        /// <summary>
        /// A new record gets a fresh identity at once: a GUID in "N" format, 32 hex digits with no
        /// dashes. Date is set to the local time of creation. DefinitionReadDataReader later
        /// overwrites both when the row comes from the database.
        /// </summary>
        public ArticleDeliveryStatusHelper()
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Date = DateTime.Now;
            WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
        }

        
        public string Identification => "ArticleDeliveryStatusHelper";
        /// <summary>
        /// Primary key passed to every stored procedure here. It is also the sort key in BulkStore.
        /// </summary>
        public string Hashcode { get; set; }
        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public string CreatedByHashcode {get; set;}
        public string LastModifiedByHashcode {get; set;}
        
        /// <summary>
        /// Shared by all instances. Load, Store, Update and Delete take no client argument and use
        /// this one, so it must be assigned before any of them runs. The static loaders take their
        /// client as a parameter instead.
        /// </summary>
        public static Configuration Configuration { get; set; }
        public static DatabaseApi.Adapter.Database Client;
        /// <summary>
        /// Guards Load so the definition is fetched at most once per instance.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Exceptions are logged against this instance and not rethrown, so callers get no failure
        /// signal.
        /// </summary>
        public void Load()
        {
            try
            {
                if (_loaded == false)
                {
                    LoadDefinition();
                    _loaded = true;
                    this.IsLoaded = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }

        private void LoadDefinition()
        {
            try
            {
                // The callback looks up this record by Hashcode and maps each returned row onto
                // this same instance. If several rows came back, the last one would win.
                Client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_HASHCODE", command =>
                {
                    command.Parameters.Add(Client.CreateParameter("@hashcode", Hashcode));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DefinitionReadDataReader(Configuration, Client, this, reader);
                        }
                    }
                    
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }
        
        
        /// <summary>
        /// Copies one row's columns onto helper. Process, position, article, customer and storage
        /// places are read as hashcodes only. The position hashcode is assigned directly, which
        /// bypasses the Position setter. The configuration and client arguments are not used in the
        /// body.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, ArticleDeliveryStatusHelper helper, IDataReader reader)
        {
            helper.Hashcode = reader.ToString("Hashcode");
            helper.RootProcessHashcode = reader.ToString("RootProcessHashcode");

            helper.BilledQuantity = reader.ToDecimal("BilledQuantity");
            helper.DeliveredQuantity = reader.ToDecimal("DeliveredQuantity");
            helper.ProcessHashcode = reader.ToString("ProcessHashcode");
            helper.PositionHashcode = reader.ToString("PositionHashcode");
            helper.SourcePositionHashcode = reader.ToString("SourcePositionHashcode");
            // The "ArticleHashcode" column holds the article instance key.
            helper.ArticleInstanceHashcode = reader.ToString("ArticleHashcode");
            helper.SummaryHashcode = reader.ToString("SummaryHashcode");
            // Summary is the one reference resolved straight away. Because the Summary setter
            // rewrites SummaryHashcode from the result, a lookup that yields null leaves
            // SummaryHashcode null as well.
            helper.Summary = DataCollection.CurrentInstance.ArticleSummaries[helper.SummaryHashcode];
            helper.WarehouseStoragePlaceHashcode = reader.ToString("WarehouseStoragePlaceHashcode");
            helper.Date = reader.ToDateTime("Date");
            // Private fields are written directly, so the SourceWarehouseStoragePlace,
            // TargetWarehouseStoragePlace and Customer objects stay unset until assigned.
            helper._sourceWarehouseStoragePlaceHashcode = reader.ToString("SourceWarehouseStoragePlaceHashcode");
            helper._targetWarehouseStoragePlaceHashcode = reader.ToString("TargetWarehouseStoragePlaceHashcode");
            helper._customerHashcode = reader.ToString("CustomerHashcode");
            helper.RootPositionHashcode = reader.ToString("RootPositionHashcode");
            helper.Comment = reader.ToString("Comment");
            helper.FirstBilledDay = reader.ToNullableDateTime("FirstBilledDay");
            helper.LastBilledDay = reader.ToNullableDateTime("LastBilledDay");
            helper.IsDeleted = reader.ToBool("Deleted");
            helper.Created = reader.ToDateTime("DateCreated");
            helper.Changed = reader.ToDateTime("DateChanged");
            
        }
        
    public void Store()
        {
            StoreDefinition();
        }

        private void StoreDefinition()
        {
            // A record stored without a root position is treated as a direct child of its source
            // position. This value is persisted and also stays on the instance.
            if (string.IsNullOrEmpty(RootPositionHashcode))
                RootPositionHashcode = SourcePositionHashcode;

            try
            {
                Client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(Client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(Client.CreateParameter("@rootProcessHashcode", RootProcessHashcode));
                    command.Parameters.Add(Client.CreateParameter("@processHashcode", ProcessHashcode));
                    // Create takes the position key from the Position object, so a record that has
                    // only PositionHashcode set is created with a null position. Update, by
                    // contrast, writes the PositionHashcode property.
                    command.Parameters.Add(Client.CreateParameter("@positionHashcode", Position?.Hashcode));
                    // Precedence for the source position: this record's own value first, then the
                    // Position's SourcePositionHashcode, then null.
                    command.Parameters.Add(Client.CreateParameter("@sourcePositionHashcode", (SourcePositionHashcode != null) ? SourcePositionHashcode : this.Position != null ? this.Position.SourcePositionHashcode : null));
                    
                    // Without an Article, the key is sent as an empty string rather than null. The
                    // Update path sends ArticleInstanceHashcode as it is.
                    if (Article != null)
                        command.Parameters.Add(Client.CreateParameter("@articleHashcode", Article.Hashcode));
                    else
                        command.Parameters.Add(Client.CreateParameter("@articleHashcode", ""));
                    
                    // Summary precedence: the Position's article summary first, then the Summary
                    // object, then the raw SummaryHashcode. BulkStore uses the same chain.
                    command.Parameters.Add(Client.CreateParameter("@summaryHashcode", Position?.ArticleSummary?.Hashcode ?? Summary?.Hashcode ?? SummaryHashcode));
                    
                    command.Parameters.Add(Client.CreateParameter("@warehouseStoragePlaceHashcode", WarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@deliveredQuantity", DeliveredQuantity));
                    command.Parameters.Add(Client.CreateParameter("@billedQuantity", BilledQuantity));
                    command.Parameters.Add(Client.CreateParameter("@date", Date));
                    command.Parameters.Add(Client.CreateParameter("@sourceWarehouseStoragePlaceHashcode", _sourceWarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@targetWarehouseStoragePlaceHashcode", _targetWarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@customerHashcode", _customerHashcode));
                    command.Parameters.Add(Client.CreateParameter("@rootPositionHashcode", RootPositionHashcode));
                    command.Parameters.Add(Client.CreateParameter("@comment", Comment));
                    command.Parameters.Add(Client.CreateParameter("@firstBilledDay", FirstBilledDay));
                    command.Parameters.Add(Client.CreateParameter("@lastBilledDay", LastBilledDay));
                    
                    // Both user keys are sent as they are. Nothing on this path fills them, unlike
                    // BulkStore, which stamps the current user.
                    command.Parameters.Add(Client.CreateParameter("@createdByHashcode", this.CreatedByHashcode));
                    command.Parameters.Add(Client.CreateParameter("@lastModifiedByHashcode", this.LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                    
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }

        public void Update()
        {
            UpdateDefinition();
        }

        /// <summary>
        /// Unlike create, update writes the hashcode properties and not the objects, so a record
        /// that was loaded but never augmented can still be updated in full.
        /// </summary>
        private void UpdateDefinition()
        {
            try
            {
                Client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(Client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(Client.CreateParameter("@rootProcessHashcode", RootProcessHashcode));
                    command.Parameters.Add(Client.CreateParameter("@processHashcode", ProcessHashcode));
                    command.Parameters.Add(Client.CreateParameter("@positionHashcode", PositionHashcode));
                    command.Parameters.Add(Client.CreateParameter("@sourcePositionHashcode", SourcePositionHashcode));
                    command.Parameters.Add(Client.CreateParameter("@articleHashcode", ArticleInstanceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@summaryHashcode", SummaryHashcode));
                    command.Parameters.Add(Client.CreateParameter("@warehouseStoragePlaceHashcode", WarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@deliveredQuantity", DeliveredQuantity));
                    command.Parameters.Add(Client.CreateParameter("@billedQuantity", BilledQuantity));
                    command.Parameters.Add(Client.CreateParameter("@date", Date));
                    command.Parameters.Add(Client.CreateParameter("@sourceWarehouseStoragePlaceHashcode", _sourceWarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@targetWarehouseStoragePlaceHashcode", _targetWarehouseStoragePlaceHashcode));
                    command.Parameters.Add(Client.CreateParameter("@customerHashcode", _customerHashcode));
                    command.Parameters.Add(Client.CreateParameter("@rootPositionHashcode", RootPositionHashcode));
                    command.Parameters.Add(Client.CreateParameter("@comment", Comment));
                    command.Parameters.Add(Client.CreateParameter("@firstBilledDay", FirstBilledDay));
                    command.Parameters.Add(Client.CreateParameter("@lastBilledDay", LastBilledDay));
                    
                    command.Parameters.Add(Client.CreateParameter("@lastModifiedByHashcode", this.LastModifiedByHashcode));
                    
                    command.ExecuteNonQuery();
                    
                    // This runs inside the command callback, after the update has executed. It
                    // stamps the linked article's WarehouseStoragePlaceChanged, marks the article
                    // changed and hands it to HandleStorable, so the article is persisted in turn.
                    if (this.Article != null)
                    {
                        this.Article.WarehouseStoragePlaceChanged = DateTime.Now;
                        this.Article.HasChanged = true;
                        this.Article.HandleStorable();
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }
        
        public void Delete()
        {
            DeleteDefinition();
        }

        private void DeleteDefinition()
        {
            try
            {
                // Deletion is keyed by Hashcode alone.
                Client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_DELETE_DEFINITION", command =>
                {
                    command.Parameters.Add(Client.CreateParameter("@hashcode", Hashcode));

                    command.ExecuteNonQuery();
                    
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }
        
        /// <summary>
        /// Order of steps: read all rows first, then preload processes and positions in bulk so
        /// AugmentData's per-record lookups find them, then resolve references and mark the records
        /// loaded and stored, and last merge repeated billing rows with
        /// PrepareArticleDeliveryStatusHelper.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> LoadHelperForArticle(Configuration configuration, DatabaseApi.Adapter.Database client, ArticleInstance article)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_ARTICLEHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@articleHashcode", article.Hashcode));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helpers.Add(helper);
                    }
                }
            });

            PreloadDataForAugment(helpers);
            foreach (var helper in helpers)
            {
                helper.AugmentData(DataCollection.CurrentInstance);
                helper.IsLoaded = true;
                helper.IsStored = true;
            }

            helpers = PrepareArticleDeliveryStatusHelper(helpers);

            return helpers;
        }

        /// <summary>
        /// Same steps as LoadHelperForArticle, but without the final merge, so each billing row for
        /// the summary stays a separate entry.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> LoadHelperForArticleSummary(Configuration configuration, DatabaseApi.Adapter.Database client, ArticleSummary summary)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_SUMMARYHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@summaryHashcode", summary.Hashcode));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helpers.Add(helper);
                    }
                }
            });

            PreloadDataForAugment(helpers);
            foreach (var helper in helpers)
            {
                helper.AugmentData(DataCollection.CurrentInstance);
                helper.IsLoaded = true;
                helper.IsStored = true;
            }

            return helpers;
        }

        /// <summary>
        /// Sums DeliveredQuantity per root process and returns the processes whose total is
        /// positive. Rows with zero delivery or no root are ignored. For example, rows +3 and -3
        /// for root R total 0, so R is left out; rows +5 and -2 total 3, so R is included.
        /// AddIfNotNull drops hashcodes that GetProcess cannot resolve.
        /// </summary>
        public static List<Process> GetProcessesWithNotReturnedHelpers(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> helpers)
        {
            var processHashcodes = new Dictionary<string, decimal>();
            foreach (var helper in helpers)
            {
                if (helper.DeliveredQuantity != 0 && !string.IsNullOrEmpty(helper.RootProcessHashcode))
                {
                    if (!processHashcodes.ContainsKey(helper.RootProcessHashcode))
                        processHashcodes.Add(helper.RootProcessHashcode, 0);
                    
                    processHashcodes[helper.RootProcessHashcode] += helper.DeliveredQuantity;
                }
            }

            var processes = new List<Process>();
            foreach (var hashcode in processHashcodes)
            {
                if (hashcode.Value > 0)
                {
                    processes.AddIfNotNull(dataCollection.GetProcess(hashcode.Key));
                   
                }
            }
            
            return processes;
        }
        
        private static string AddHashcodeParameters(DatabaseApi.Adapter.Database client, IDbCommand command, IEnumerable<string> hashcodes, string prefix)
        {
            var names = new List<string>();
            foreach (var hashcode in hashcodes)
            {
                var name = prefix + names.Count;
                command.Parameters.Add(client.CreateParameter(name, hashcode));
                names.Add(name);
            }

            return names.Count > 0 ? string.Join(", ", names) : "''";
        }
        
        public static Dictionary<string, List<ArticleDeliveryStatusHelper>> LoadHelperForArticles(Configuration configuration, DatabaseApi.Adapter.Database client, List<string> articleHashcodes)
        {
            Dictionary<string, List<ArticleDeliveryStatusHelper>> dict = new Dictionary<string, List<ArticleDeliveryStatusHelper>>();//Key: Articlehashcode. Value: Alle ArticleDeliveryStatusHelper eines Artikels

            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_ARTICLEHASHCODES", command =>
            {
                // The command text contains an "@articleHashcodes" token that is replaced by the
                // generated parameter list before the command runs, because a single parameter
                // cannot carry a list.
                command.CommandText = command.CommandText.Replace("@articleHashcodes", AddHashcodeParameters(client, command, articleHashcodes, "@ah"));
            
                using(var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        // This loader does not call PreloadDataForAugment; each row is augmented
                        // as soon as it is read.
                        helper.AugmentData(DataCollection.CurrentInstance);
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        
                        // Rows are grouped by article instance key, so each dictionary entry holds
                        // every record of one article.
                        if (dict.ContainsKey(helper.ArticleInstanceHashcode))
                        {
                            dict[helper.ArticleInstanceHashcode].Add(helper);
                        }
                        else
                        {
                            dict.Add(helper.ArticleInstanceHashcode, new List<ArticleDeliveryStatusHelper>(){helper});
                        }
                    }
                }
            });

            // Each group is merged separately. The copy in temp is needed because the list is
            // cleared before PrepareArticleDeliveryStatusHelper reads its input. Refilling the
            // same list object changes no dictionary entry while the dictionary is being
            // enumerated.
            foreach (var item in dict)
            {
                var temp = item.Value.ToList();
                item.Value.Clear();
                item.Value.AddRange(PrepareArticleDeliveryStatusHelper(temp));
            }
            
            return dict;
        }

        /// <summary>
        /// Returns the first row the procedure yields, or null when it yields none. The two flags
        /// select delivery rows, billing rows or both. Whether rows without a process are included
        /// comes from the AllowDeliveryNotesWithoutAssigningDevices setting, not from the caller.
        /// </summary>
        public static ArticleDeliveryStatusHelper LoadLastHelperForArticle(Configuration configuration,
            DatabaseApi.Adapter.Database client, ArticleInstance article, bool deliveryHelper = true, bool billingHelper = true)
        {
            ArticleDeliveryStatusHelper result = null;
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_LAST_DEFINITION_BY_ARTICLEHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@articleHashcode", article.Hashcode));
                command.Parameters.Add(client.CreateParameter("@deliveryHelper", deliveryHelper));
                command.Parameters.Add(client.CreateParameter("@billingHelper", billingHelper));
                command.Parameters.Add(client.CreateParameter("@includeNullProcesses", DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices));
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helper.AugmentData(DataCollection.CurrentInstance);
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        result = helper;
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Batch version: instead of returning anything, it writes the result into each article's
        /// CachedLastArticleDeliveryStatusHelper.
        /// </summary>
        public static void LoadLastHelperForArticle(Configuration configuration, DatabaseApi.Adapter.Database client, IEnumerable<ArticleInstance> articles, bool deliveryHelper = true, bool billingHelper = true)
        {
            
            // Every cache is reset first, so an article with no qualifying row ends up with null
            // and not a stale value.
            foreach (var x in articles)
                x.CachedLastArticleDeliveryStatusHelper = null;
            
            // Keyed by Hashcode so that returned rows can be routed back to their article.
            // Distinct removes repeated references to the same instance.
            var ainstDict = articles.Distinct().ToDictionary(a => a.Hashcode);
            
            // The inner query takes each article's latest Date over all its rows, before the
            // filters. If that latest row is deleted, has no process or fails the quantity test,
            // the article gets no result; there is no fallback to an older row. The flags are
            // inlined as 0 or 1: deliveryHelper true and billingHelper false give "1 = 1 AND
            // delivered…" OR "0 = 1 AND billed…", so only rows with a non-zero delivered quantity
            // qualify.
            string q = @"SELECT *
        FROM articledeliverystatushelper adsh1

        INNER JOIN(
        SELECT ArticleHashcode, MAX(`Date`) `Date`
        FROM articledeliverystatushelper
        GROUP BY ArticleHashcode
        ) adsh2 ON adsh1.ArticleHashcode = adsh2.ArticleHashcode AND adsh1.Date = adsh2.Date


        WHERE adsh1.ArticleHashcode IN(@articleHashcodes)
        AND adsh1.ProcessHashcode IS NOT NULL

        AND(
            ( " + Convert.ToInt32(deliveryHelper).ToString() + @" = 1 AND adsh1.DeliveredQuantity IS NOT NULL AND adsh1.DeliveredQuantity != 0 )

            OR( " + Convert.ToInt32(billingHelper).ToString() + @" = 1 AND adsh1.BilledQuantity IS NOT NULL AND adsh1.BilledQuantity != 0 )
		)
        AND adsh1.Deleted = 0;";

            List<ArticleDeliveryStatusHelper> adshs = new List<ArticleDeliveryStatusHelper>();
        
            client.QueueDbCommand(q, command =>
            {
                // Same token replacement as in LoadHelperForArticles, with one parameter per
                // article passed in.
                command.CommandText = command.CommandText.Replace("@articleHashcodes", AddHashcodeParameters(client, command, articles.Select(a => a.Hashcode), "@ah"));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        adshs.Add(helper);
                    }
                }
            });
            
            PreloadDataForAugment(adshs);
            foreach (var helper in adshs)
            {
                helper.AugmentData(DataCollection.CurrentInstance);
                helper.IsLoaded = true;
                helper.IsStored = true;
                // Rows whose article is not in the input are skipped. If several rows share the
                // latest date, the last one processed is the one left in the cache.
                if (ainstDict.ContainsKey(helper.ArticleInstanceHashcode))
                {
                    ainstDict[helper.ArticleInstanceHashcode].CachedLastArticleDeliveryStatusHelper = helper;
                }
            }
        }
        
        /// <summary>
        /// Makes sure every process and position referenced by the records is loaded in one pass,
        /// so AugmentData resolves them without a round trip per record. Records with no position
        /// contribute "", because the PositionHashcode getter never returns null.
        /// </summary>
        public static void PreloadDataForAugment(List<ArticleDeliveryStatusHelper> adshs)
        {
            if (adshs == null) //end at articles that don't have helpers!
                return;
            DataCollection.CurrentInstance.Processes.EnsureLoaded(adshs.Select(adsh => adsh.ProcessHashcode).Distinct().ToList());
            DataCollection.CurrentInstance.Positions.EnsureLoaded(adshs.Select(adsh => adsh.PositionHashcode).Distinct().ToList());
        }

        /// <summary>
        /// Resolves each non-empty stored hashcode into its object. The Customer, Article and
        /// Position setters then rewrite their own hashcodes from the results, so a lookup that
        /// yields null clears the key that was read. The Position setter may also fill
        /// SourcePositionHashcode if it is still empty.
        /// </summary>
        public void AugmentData(DataCollection dataCollection)
        {
            if (!string.IsNullOrEmpty(ProcessHashcode))
                this.Process = dataCollection.GetProcess(ProcessHashcode);
            if (!string.IsNullOrEmpty(_customerHashcode))
                
                    this.Customer = dataCollection.PersonCustomer[_customerHashcode];
            
            if (!string.IsNullOrEmpty(ArticleInstanceHashcode))
                Article = dataCollection.ArticleInstances[ArticleInstanceHashcode];

            if (!string.IsNullOrEmpty(PositionHashcode))
                this.Position = dataCollection.Positions[PositionHashcode];
            
            if (!string.IsNullOrEmpty(WarehouseStoragePlaceHashcode))
                this.WarehouseStoragePlace = dataCollection.GetWarehouseStoragePlace(WarehouseStoragePlaceHashcode);
        }

        /// <summary>
        /// Copies into an instance the caller has already created; the reference is not replaced.
        /// Hashcode, the storable flags, the billed-day range, the source and target places and the
        /// customer are not copied, so the clone keeps its own identity. Position is assigned
        /// before PositionHashcode and SourcePositionHashcode so the explicit values override
        /// whatever the setter derived. WantedQuantity is assigned before SelectedQuantity so the
        /// clamp uses the copied bound.
        /// </summary>
        public void Clone(ref ArticleDeliveryStatusHelper clonedHelper)
        {
            clonedHelper.Article = this.Article;
            clonedHelper.ArticleInstanceHashcode = this.ArticleInstanceHashcode;
            clonedHelper.Summary = this.Summary;
            clonedHelper.Position = this.Position;
            clonedHelper.PositionHashcode = this.PositionHashcode;
            clonedHelper.DeliveredQuantity = this.DeliveredQuantity;
            clonedHelper.BilledQuantity = this.BilledQuantity;
            clonedHelper.WantedQuantity = this.WantedQuantity;
            clonedHelper.SelectedQuantity = this.SelectedQuantity;
            clonedHelper.ProcessHashcode = this.ProcessHashcode;
            clonedHelper.RootProcessHashcode = this.RootProcessHashcode;
            clonedHelper.SourcePositionHashcode = this.SourcePositionHashcode;
            clonedHelper.Date = this.Date;
            clonedHelper.WarehouseStoragePlace = this.WarehouseStoragePlace;
            clonedHelper.WarehouseStoragePlaceHashcode = this.WarehouseStoragePlaceHashcode;
            clonedHelper.Comment = this.Comment;
            clonedHelper.InternalNote = this.InternalNote;
            clonedHelper.InstanceEnabled = this.InstanceEnabled;
            clonedHelper.RootPositionHashcode = this.RootPositionHashcode;

        }
        
        /// <summary>
        /// Collects all processes that descend from hashcode through SourceProcessHashcode links.
        /// For example, with A→B→C, the direct pass gives [B]. Recursing on B adds C and raises the
        /// bound i, so the loop also visits C, which adds nothing. The result is [B, C].
        /// </summary>
        public static List<Process> GetChildProcesses(IEnumerable<Process> processes, string hashcode)
        {
            var result = new List<Process>();
            result.AddRange(from process in processes where process.SourceProcessHashcode == hashcode select process);
            // i starts at the number of direct children and grows each time AddUnique reports
            // true, so newly appended descendants are also visited.
            for (int i = result.Count, j = 0; j < i; j++)
            {
                foreach (var childProcess in GetChildProcesses(processes, result[j].Hashcode))
                {
                    if (result.AddUnique(childProcess))
                    {
                        i++;
                    }
                }
            }

            return result;
        }

        public static List<ArticleDeliveryStatusHelper> LoadHelperForRootProcess(Configuration configuration, DatabaseApi.Adapter.Database client, string rootProcessHashcode, bool isCreditNoteMode = false)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            // An empty root returns an empty list without querying.
            if (string.IsNullOrEmpty(rootProcessHashcode)) return helpers;
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_ROOTPROCESSHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rootProcessHashcode", rootProcessHashcode));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        // Rows with neither a delivered nor a billed quantity are dropped. The
                        // others are not augmented, so object references other than Summary stay
                        // unset.
                        if (helper.DeliveredQuantity != 0 || helper.BilledQuantity != 0)
                        {
                            helpers.Add(helper);
                        }
                    }
                }
            });
            // In credit-note mode nothing is merged and every billing row stays separate.
            helpers = PrepareArticleDeliveryStatusHelper(helpers, isCreditNoteMode);
            

            return helpers;
        }
        
        public static List<ArticleDeliveryStatusHelper> LoadHelperRecursiveForRootPositions(Configuration configuration, DatabaseApi.Adapter.Database client, string rootPositionHashcode)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            if (string.IsNullOrEmpty(rootPositionHashcode)) return helpers;
            // The procedure is given only the root position's hashcode. Every row it returns is
            // kept and then merged; no augmentation is done.
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_ALL_RECURSIVE_BY_ROOTPOSITIONHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rootPositionHashcode", rootPositionHashcode));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        helpers.Add(helper);
                    }
                }
            });
            helpers = PrepareArticleDeliveryStatusHelper(helpers);


            return helpers;
        }
        
        public static List<ArticleDeliveryStatusHelper> LoadHelperForPositions(Configuration configuration, DatabaseApi.Adapter.Database client, StorableDictionary<Position> positions)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_POSITIONHASHCODES", command =>
            {
                // Token replacement as in LoadHelperForArticles, with "@ph" names built from the
                // keys of the given positions.
                command.CommandText = command.CommandText.Replace("@positionHashcodes", AddHashcodeParameters(client, command, positions.Select(p => p.Hashcode), "@ph"));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        // The position is taken from the caller's dictionary rather than from
                        // DataCollection. Its setter keeps the SourcePositionHashcode read from
                        // the row, unless that value is empty.
                        helper.Position = positions[helper.PositionHashcode];
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        helpers.Add(helper);
                    }
                }
            });
            helpers = PrepareArticleDeliveryStatusHelper(helpers);

            return helpers;
        }

        public static List<ArticleDeliveryStatusHelper> LoadHelperForProcess(Configuration configuration, DatabaseApi.Adapter.Database client, string processHash)
        {
            var helpers = new List<ArticleDeliveryStatusHelper>();
            // Loads every row of one process, marks them stored, then merges billing rows. Nothing
            // is augmented.
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DEFINITION_BY_PROCESSHASHCODE", command =>
            {
                command.Parameters.Add(client.CreateParameter("@processHashcode", processHash));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var helper = new ArticleDeliveryStatusHelper();
                        DefinitionReadDataReader(configuration, client, helper, reader);
                        helper.IsLoaded = true;
                        helper.IsStored = true;
                        helpers.Add(helper);
                    }
                }
            });
            helpers = PrepareArticleDeliveryStatusHelper(helpers);

            return helpers;
        }
        
        /// <summary>
        /// Follows SourcePositionHashcode upward through allHelpers until no helper owns the source
        /// position, and returns that last source. For example, C has source B, the helper for B
        /// has source A, and no helper has position A, so the result is A. An empty source is
        /// returned as is, null or "".
        /// </summary>
        public string GetRootPositionHashcode(List<ArticleDeliveryStatusHelper> allHelpers)
        {
            if (string.IsNullOrEmpty(this.SourcePositionHashcode))
                return this.SourcePositionHashcode;
            var higherHelper = allHelpers.FirstOrDefault(adsh => adsh.PositionHashcode == this.SourcePositionHashcode);
            if (higherHelper == null)
                return this.SourcePositionHashcode;
            return higherHelper.GetRootPositionHashcode(allHelpers);
        }
        
        /// <summary>
        /// Merges billing rows that continue one another. An input row is folded into a row already
        /// kept when both share the root process, source position and article, come from different
        /// processes, are not deleted, have non-zero billed quantities and have both billing dates
        /// set. Input order decides which row survives: the earlier one is kept and the later one
        /// is dropped. Billed quantities are not added together.
        /// </summary>
        private static List<ArticleDeliveryStatusHelper> PrepareArticleDeliveryStatusHelper(List<ArticleDeliveryStatusHelper> allHelpers, bool isCreditNoteMode = false)
        {
            var result = new List<ArticleDeliveryStatusHelper>();
            foreach (var adsh in allHelpers)
            {
                var found = result.FirstOrDefault(a => a.RootProcessHashcode == adsh.RootProcessHashcode
                                                       && a.ProcessHashcode != adsh.ProcessHashcode
                                                       && a.SourcePositionHashcode == adsh.SourcePositionHashcode
                                                       && a.ArticleInstanceHashcode == adsh.ArticleInstanceHashcode
                                                       && a.BilledQuantity != 0 && adsh.BilledQuantity != 0
                                                       && a.IsDeleted == false && adsh.IsDeleted == false &&
                                                       a.FirstBilledDay.HasValue
                                                       && a.LastBilledDay.HasValue && adsh.FirstBilledDay.HasValue &&
                                                       adsh.LastBilledDay.HasValue);
                // Merging widens the kept row's billing range through
                // DateTimeController.GetSmallerDateTime and GetBiggerDateTime. Any row that found
                // no match, and every row in credit-note mode, is kept as its own entry.
                if (!isCreditNoteMode && found != null)
                {
                    found.FirstBilledDay = DateTimeController.GetSmallerDateTime(found.FirstBilledDay,
                        adsh.FirstBilledDay);
                    found.LastBilledDay =
                        DateTimeController.GetBiggerDateTime(found.LastBilledDay, adsh.LastBilledDay);
                
                }
                else
                    result.Add(adsh);
            }

            return result;
        }
        
        public static void BulkStore(DatabaseApi.Adapter.Database client, IEnumerable<ArticleDeliveryStatusHelper> adshs)
        {
            try
            {
                // A fixed "." decimal separator keeps the inlined quantities valid SQL whatever
                // the current culture is.
                var nf = new System.Globalization.NumberFormatInfo();
                nf.NumberDecimalSeparator = ".";
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                string firstPart =
                    @"INSERT INTO articledeliverystatushelper (Hashcode, RootProcessHashcode, ProcessHashcode, PositionHashcode, 
                                        SourcePositionHashcode, ArticleHashcode, SummaryHashcode, WarehouseStoragePlaceHashcode, 
                                        DeliveredQuantity, BilledQuantity, Date, DateCreated, 
                                        DateChanged, CreatedByHashcode, LastModifiedByHashcode, SourceWarehouseStoragePlaceHashcode, 
                                        TargetWarehouseStoragePlaceHashcode, Comment, CustomerHashcode, FirstBilledDay, LastBilledDay, RootPositionHashcode )
                                        VALUES ";

                int counter = 0;
                var parameters = new List<object>();
                // Text values are sent as numbered parameters @p0, @p1 and so on, with null turned
                // into "". Each row uses 15 parameters, so a full batch of 500 rows ends at
                // @p7499.
                Func<string, string> addParameter = value =>
                {
                    var name = "@p" + parameters.Count;
                    parameters.Add(client.CreateParameter(name, value ?? ""));
                    return name;
                };
                // An empty input opens no connection and writes nothing.
                if (adshs.Count() > 0)
                {
                    using (var connection = client.CreateOpenConnection())
                    {
                        sb.Append(firstPart);
                        bool first = true;
                        // Rows are written in Hashcode order over one shared connection.
                        foreach (var adsh in adshs.OrderBy(wd => wd.Hashcode).ToList())
                        {
                            counter++;
                            // Records are marked stored and unchanged as they are added to the
                            // batch, before that batch executes.
                            adsh.IsStored = true;
                            adsh.HasChanged = false;
                            // When a current user is known, it overwrites both the creator and the
                            // last modifier on every record.
                            if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.CurrentUser != null)
                            {
                                adsh.CreatedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
                                adsh.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
                            }

                            if (!first)
                                sb.Append(",");
                            first = false;
                            
                            sb.Append("(");
                            sb.Append(addParameter(adsh.Hashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh.RootProcessHashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh.ProcessHashcode)); sb.Append(","); 
                            sb.Append(addParameter(adsh.PositionHashcode)); sb.Append(","); 
                            sb.Append(addParameter(adsh.SourcePositionHashcode)); sb.Append(","); 
                            sb.Append(addParameter(adsh.ArticleInstanceHashcode)); sb.Append(","); 
                            sb.Append(addParameter(adsh.Position?.ArticleSummary?.Hashcode ?? adsh.Summary?.Hashcode ?? adsh.SummaryHashcode)); sb.Append(","); 
                            sb.Append(addParameter(adsh.WarehouseStoragePlaceHashcode)); sb.Append(",\'");
                            // Quantities and dates are inlined as quoted text rather than passed
                            // as parameters. Dates use the "yyyy-MM-dd HH:mm:ss" format with no
                            // time zone.
                            sb.Append(adsh.DeliveredQuantity.ToString(nf)); sb.Append("\',\'");
                            sb.Append(adsh.BilledQuantity.ToString(nf)); sb.Append("',");
                            sb.Append("\'" + adsh.Date.ToString("yyyy-MM-dd HH:mm:ss")+ "\'"); sb.Append(",");
                            // An unset Created or Changed (DateTime.MinValue) becomes the
                            // database's NOW() instead of a zero date.
                            sb.Append(adsh.Created != DateTime.MinValue ? "\'" + adsh.Created.ToString("yyyy-MM-dd HH:mm:ss") + "\'" : "NOW()"); sb.Append(",");
                            sb.Append(adsh.Changed != DateTime.MinValue ? "\'" + adsh.Changed.ToString("yyyy-MM-dd HH:mm:ss") + "\'" : "NOW()"); sb.Append(",");
                            sb.Append(addParameter(adsh.CreatedByHashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh.LastModifiedByHashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh._sourceWarehouseStoragePlaceHashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh._targetWarehouseStoragePlaceHashcode)); sb.Append(",");
                            sb.Append(addParameter(adsh.Comment)); sb.Append(",");
                            sb.Append(addParameter(adsh._customerHashcode)); sb.Append(",");
                            // A missing billing day is written as SQL NULL, not as an empty
                            // string.
                            sb.Append(adsh.FirstBilledDay.HasValue
                                ? "\'" + adsh.FirstBilledDay.Value.ToString("yyyy-MM-dd HH:mm:ss") + "\'"
                                : "NULL");
                            sb.Append(",");
                            sb.Append(adsh.LastBilledDay.HasValue
                                ? "\'" + adsh.LastBilledDay.Value.ToString("yyyy-MM-dd HH:mm:ss") + "\'"
                                : "NULL"); 
                            sb.Append(",");
                            sb.Append(addParameter(adsh.RootPositionHashcode)); sb.Append(@")" );
                            // A batch is flushed after every 500th row and after the last one. For
                            // example, 1200 records run as batches of 500, 500 and 200.
                            if (counter % 500 == 0 || counter == adshs.Count())
                            {
                                sb.Append(";");
                                var completeSql = sb.ToString();
                                if (string.IsNullOrEmpty(completeSql) == false)
                                {
                                    using (var command = client.CreateCommand(completeSql, connection))
                                    {
                                        foreach (var parameter in parameters)
                                            command.Parameters.Add(parameter);
                                        // Each batch commits in its own transaction, so batches
                                        // that ran before a failure stay committed.
                                        var tr = command.Connection.BeginTransaction();
                                        command.Transaction = tr;
                                        command.ExecuteNonQuery();
                                        tr.Commit();
                                    }
                                }

                                // The buffer and parameter list are reset, and parameter numbering
                                // restarts at @p0 for the next batch.
                                sb.Clear();
                                parameters.Clear();
                                sb.Append(firstPart);
                                first = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the instance methods, a bulk failure is logged and then rethrown to the
                // caller.
                ex.Log();
                throw;
            }
        }
        
        //Backgorundcolors
        public bool HighlightingBackGroundIsShown { 
            // Reading this recalculates from the current Position each time. HighlightingBackColor
            // changes only as a side effect of that recalculation, so read this property, or call
            // CalculateBackgroundColor, before reading the colour.
            get
            {
                CalculateBackgroundColor();
                return _highlitingBackGroundIsShown;
                
            }
        }
        
        private bool _highlitingBackGroundIsShown = false;

        private SolidColorBrush _highlightingBackColor;
        public SolidColorBrush HighlightingBackColor
        {
            get
            {
                return _highlightingBackColor;
            }
            set
            {
                _highlightingBackColor = value;
            }
        }

        /// <summary>
        /// Resets to hidden with the default brush. Only down-payment positions are coloured: a net
        /// total of 0 or more gets the first highlight brush, and a negative total gets the second.
        /// For example, TotalNet 0 is shown with the non-negative brush.
        /// </summary>
        public void CalculateBackgroundColor()
        {
            _highlitingBackGroundIsShown = false;
            this.HighlightingBackColor = _color_000000;
            if(this.Position?.PositionType == PositionType.DownPayment)
            {
                if(this.Position.TotalNet >= 0)
                {
                    _highlitingBackGroundIsShown = true;
                    this.HighlightingBackColor = _color_7cd54c;
                }
                if (this.Position?.TotalNet < 0)
                {
                    _highlitingBackGroundIsShown = true;
                    this.HighlightingBackColor = _color_d24242;
                }
            }
            

        }

        /// <summary>
        /// Uses the inverted quantity, so Delivered 5 with comment "x" gives "-5: x " followed by
        /// the process's EventName, or nothing when there is no Process.
        /// </summary>
        public override string ToString()
        {
            return this.DeliveredQuantityInverted.ToString() + ": " + this.Comment + " " + this.Process?.EventName ;
        }
    }
}
