/*
 * Holds one stock entry that ties an article to a storage place, with its amount, its key
 * references and its availability window. Relations are stored as hashcode keys, the columns that
 * carry StorableProperty, while the object properties resolve those keys through
 * DataCollection.CurrentInstance and write the keys back when set.
 * LoadWarehouseStoragePlaceArticlesForArticle runs a stored procedure and fills each row through
 * DefinitionReadDataReader; rows whose amount is zero are moved to the article's removed list. The
 * Amount getter recounts serials through GetSerialAmount for serial-tracked articles and reports
 * int.MaxValue for stockless ones. GetTotalAmount sums these amounts after filtering temporary
 * entries by date and optionally by warehouse or storage place.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Artikel in Fachbeständen.
    /// Diese Relation zwischen Artikel und Fachbestand speichert Wareneingänge mit Preis,
    /// diese Objekte werden an den Auftrag geklont, wenn der Artikel zum Auftrag hinzugefügt wird.
    /// </summary>
    [StorableClass(TableName = "warehousestorageplacearticles",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted")]
    public class WarehouseStoragePlaceArticle
        : StorableBase
    {
        /// <summary>
        /// Wenn diese Wareneinganges Duplikate kopiert wird, also in die Liste geschrieben wird,
        /// damit der Wareneingsan geprüft wird, dann wird hier die Original Id reingeschreiben,
        /// damit man sie finden kann.
        /// </summary>
        public string OriginalHashcode
        {
            get;
            set;
        }

        #region WarehouseStoragePlace
        /// <summary>
        /// Cache for the resolved storage place; it is filled either by the setter or lazily from
        /// WarehouseStoragePlaceHashcode.
        /// </summary>
        private WarehouseStoragePlace _warehouseStoragePlace;

        /// <summary>
        /// Fachbestand in welchem sich der Artikel befindet.
        /// </summary>
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get
            {
                // Loads only while the cache is empty, so once an object is cached, changing
                // WarehouseStoragePlaceHashcode alone does not make this getter return a different
                // place.
                if (_warehouseStoragePlace == null && !string.IsNullOrEmpty(WarehouseStoragePlaceHashcode))
                {
                    _warehouseStoragePlace = DataCollection.CurrentInstance.GetWarehouseStoragePlace(WarehouseStoragePlaceHashcode);
                }

                return _warehouseStoragePlace;
            }
            set
            {
                _warehouseStoragePlace = value;

                // A place whose Hashcode is empty clears the key instead of storing an empty
                // reference.
                if (_warehouseStoragePlace != null
                    && !string.IsNullOrEmpty(_warehouseStoragePlace.Hashcode))
                {
                    WarehouseStoragePlaceHashcode = _warehouseStoragePlace.Hashcode;
                }
                else
                {
                    WarehouseStoragePlaceHashcode = null;
                }



                // Every assignment also resets TempTargetStoragePlace to the same object, so the
                // transfer target starts out as the current place; assigning null clears both.
                TempTargetStoragePlace = value;
            }
        }

        /// <summary>
        /// Asks StoragePlaceController for the rough level of the lazily resolved place; the
        /// null-conditional yields null when the controller returns no place.
        /// </summary>
        public string RoughWarehouseStoragePlace
        {
            get
            {
                return StoragePlaceController.GetRoughWarehouseStoragePlace(WarehouseStoragePlace)?.StoragePlace;
            }
        }
        /// <summary>
        /// Same lookup as RoughWarehouseStoragePlace, but for the fine level of the place.
        /// </summary>
        public string FineWarehouseStoragePlace
        {
            get
            {
                return StoragePlaceController.GetFineWarehouseStoragePlace(WarehouseStoragePlace)?.StoragePlace;

            }
        }

        /// <summary>
        /// Null when no place can be resolved from the key.
        /// </summary>
        public string WarehouseStoragePlacePath
        {
            get
            {
                return WarehouseStoragePlace?.Path;
            }
        }

        #endregion

        #region Order

        /// <summary>
        /// Auftrag
        /// </summary>
        public Process Order { get; set; }
        #endregion

        #region Process
        /// <summary>
        /// Cache for the process; unlike the storage place cache, it is checked against the key on
        /// every read.
        /// </summary>
        private Process _process;

        /// <summary>
        /// Auftrag und/oder Position - Nur Schlüssel, läd LazyLoading
        /// </summary>
        public Process Process
        {
            get
            {
                // Reloads when nothing is cached but a key exists, or when the cached process's
                // Hashcode differs from ProcessHashcode. Setting ProcessHashcode directly, as
                // DefinitionReadDataReader does, therefore makes the next read fetch the matching
                // process. An empty key leaves any cached process in place.
                if ((_process == null && !string.IsNullOrEmpty(ProcessHashcode))
                    || (_process != null && !string.IsNullOrEmpty(ProcessHashcode) && _process.Hashcode != ProcessHashcode))
                {
                    _process = DataCollection.CurrentInstance.GetProcess(ProcessHashcode);
                }

                return _process;
            }
            set
            {
                _process = value;

                // Copies the process Hashcode even when it is empty, unlike the storage place
                // setter, which stores null in that case.
                if (value != null)
                {
                    ProcessHashcode = value.Hashcode;
                }
                else
                {
                    ProcessHashcode = null;
                }
            }
        }
        #endregion

        // Dieser Wert wird nur beim Laden vom  Server zun Anzeige gebraucht
        public string SummaryHashcode { get; set; }

        #region ArticleSummary
        /// <summary>
        /// Not lazily loaded here; GetSerialAmount fills it from SummaryHashcode when it is
        /// missing.
        /// </summary>
        private ArticleSummary _articleSummary;

        /// <summary>
        /// Zusammenstellung für den Artikel
        /// </summary>
        public ArticleSummary ArticleSummary
        {
            get
            {
                return _articleSummary;
            }
            set
            {
                _articleSummary = value;

                // Keeps both keys in step with the summary; assigning null clears ArticleHashcode
                // and SummaryHashcode together.
                ArticleHashcode = _articleSummary?.Hashcode;
                SummaryHashcode = _articleSummary?.Hashcode;
            }
        }
        #endregion

        /// <summary>
        /// Artikel
        /// </summary>
        public ArticleInstance ArticleInstance { get; set; }


        /// <summary>
        /// Backing field for IsBroken, written through SetPropertyField so that changes are
        /// reported.
        /// </summary>
        private bool _isBroken;
        /// <summary>
        /// Ist dieser Erfassungstag kaputt?
        /// </summary>
        [StorableProperty]
        public bool IsBroken
        {
            set => SetPropertyField(ref _isBroken, value, nameof(IsBroken));
            get => _isBroken;
        }

        /// <summary>
        /// Fachbestandsmenge
        /// Zeigt an, wie viel man ausgeben oder überführen kann.
        /// </summary>
        public string AmountColumn
        {
            get
            {
                // Reading Amount can trigger the serial recount, and a stockless article formats
                // as int.MaxValue. "N2" gives two decimals with culture-dependent separators, for
                // example 3 becomes "3.00" in the invariant culture.
                string amount = Amount.ToString("N2");
                // Articles whose ManagementType is NoManagement show an empty cell instead of a
                // number.
                if (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement)
                {
                    amount = string.Empty;
                }

                return amount;
            }
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Zeigt an, ob man diesen Fachbestandseintrag selektieren kann.
        /// </summary>
        public bool IsSelectable { get; set; }

        /// <summary>
        /// Backing field; the setter only ever limits it from above.
        /// </summary>
        private decimal _selectedQuantity;
        public decimal SelectedQuantity
        {
            get
            {
                return _selectedQuantity;
            }
            set
            {
                // Clamps to the current Amount: with Amount 5, setting 8 stores 5. Negative values
                // pass through unchanged, and a later drop in Amount does not re-clamp a value
                // already stored.
                if (value > Amount)
                {
                    value = Amount;
                }

                _selectedQuantity = value;
            }
        }

        public bool IsTemporaryAvailable
        {
            get
            {
                bool res = false;

                // Both dates are required; if either is null, the result is false even for a
                // temporary entry.
                if (FirstAvailableDay != null
                    && LastAvailableDay != null)
                {
                    // Compares date parts only and includes both ends, so an entry whose window
                    // runs from today to today counts as available all day.
                    res = IsTemporary && (DateTime.Now.Date >= FirstAvailableDay.Value.Date && DateTime.Now.Date <= LastAvailableDay.Value.Date);
                }

                return res;
            }
        }

        public bool IsTemporaryNotAvailable
        {
            get
            {
                bool res = false;

                if (IsTemporary)
                {
                    // Non-temporary entries always give false; temporary ones give true outside
                    // their window or when a date is missing.
                    res = !IsTemporaryAvailable;
                }

                return res;
            }
        }

        #region Supply
        /// <summary>
        /// Backing field for Supply; the setter keeps SupplyHashcode in step with it.
        /// </summary>
        private Supply _supply;

        /// <summary>
        /// Lieferung
        /// </summary>
        public Supply Supply
        {
            get
            {
                return _supply;
            }
            set
            {
                _supply = value;

                // A null supply clears SupplyHashcode, so the stored key always follows the
                // assigned object.
                if (_supply != null)
                {
                    SupplyHashcode = _supply.Hashcode;
                }
                else
                {
                    SupplyHashcode = null;
                }
            }
        }
        #endregion

        public List<WarehouseStoragePlace> TargetStoragePlaceItemsSource
        { 
            get
            {
                // Builds a new list from DataCollection.CurrentInstance on every read, so callers
                // get a snapshot rather than the shared collection.
                return DataCollection.CurrentInstance.WarehouseStoragePlaces.ToList();
            }
        }

        #region TempTargetStoragePlace
        /// <summary>
        /// Unlike the key fields, TempTargetStoragePlace carries no StorableProperty attribute; it
        /// is changed by the WarehouseStoragePlace setter and by direct assignment.
        /// </summary>
        private WarehouseStoragePlace _tempTargetStoragePlace;

        /// <summary>
        /// Temporärer Fachbestand in welchem überführt werden soll - Wenn der Artikel in den Wareneingang geliefert wird,
        /// dann ist dieser Fachbestand der sichere Fachbestand in welchem eingezahlt werden soll
        /// </summary>
        public WarehouseStoragePlace TempTargetStoragePlace
        {
            get
            {
                return _tempTargetStoragePlace;
            }
            set
            {
                SetPropertyField(ref _tempTargetStoragePlace, value, nameof(TempTargetStoragePlace));
            }
        }
        #endregion

        #region TempSerialNumber
        /// <summary>
        /// Temporäre Seriennummer - Wird als sichere Seriennumer eingelagert falls mit v2 geführt
        /// </summary>
        public string TempSerialNumber { get; set; }
        #endregion


        /// <summary>
        /// Written by the ArticleSummary setter as well as directly, for example by storage code.
        /// </summary>
        private string _articleHashcode;


        /// <summary>
        /// Schlüssel des Artikels
        /// </summary>
        [StorableProperty]
        public string ArticleHashcode
        {
            set
            {
                SetPropertyField(ref _articleHashcode, value, nameof(ArticleHashcode));
            }
            get
            {
                return _articleHashcode;
            }
        }
        #region WarehouseStoragePlaceHashcode

        /// <summary>
        /// Persisted key behind the lazily loaded WarehouseStoragePlace property.
        /// </summary>
        private string _warehouseStoragePlaceHashcode;

        /// <summary>
        /// Schlüssel des Fachbestandes in welchem sich der Artikel befindet
        /// </summary>
        [StorableProperty]
        public string WarehouseStoragePlaceHashcode
        {
            get
            {
                return _warehouseStoragePlaceHashcode;
            }
            set
            {
                SetPropertyField(ref _warehouseStoragePlaceHashcode, value, nameof(WarehouseStoragePlaceHashcode));
            }
        }
        #endregion

        #region ProcessHashcode
        /// <summary>
        /// Persisted key behind Process; a change here makes the next Process read reload.
        /// </summary>
        private string _processHashcode;


        /// <summary>
        /// Schlüssel des Auftrages und/oder der Position, zu welchem der Artikel an diesem Lagerplatz hinzugefügt wurde
        /// </summary>
        [StorableProperty]
        public string ProcessHashcode
        {
            get
            {
                return _processHashcode;
            }
            set
            {
                SetPropertyField(ref _processHashcode, value, nameof(ProcessHashcode));
            }
        }
        #endregion

        #region Amount
        /// <summary>
        /// Raw stored amount; the getter can overwrite it or replace it when it returns.
        /// </summary>
        private decimal _amount;

        /// <summary>
        /// Die Menge des Artikels in diesem (virtuellen) Fachbestand
        /// </summary>
        [StorableProperty]
        public decimal Amount
        {
            get
            {
                // The recount runs only when the summary tracks serials and its
                // WarehouseStoragePlaces list contains this entry by its Contains check; entries
                // outside that list keep the stored amount.
                if (ArticleSummary != null && ArticleSummary.UseSerials
                    && ArticleSummary.WarehouseStoragePlaces.Contains(this))
                {
                    // Wenn ein Artikel mit Seriennummern getrackt wird, dann synchronisiere 
                    // die Anzahl des wspas aus Anzahl Seriennummern

                    var serialAmount = GetSerialAmount(DataCollection.CurrentInstance, this);
                    // Writing through the Amount setter makes this getter change state: the
                    // recounted serial total replaces _amount and raises a change notification. A
                    // null count, meaning no place or summary was found, keeps the old value.
                    if (serialAmount.HasValue)
                    {
                        Amount = serialAmount.Value;
                    }
                }
                // Stockless articles always report int.MaxValue whatever is stored, so the
                // SelectedQuantity clamp never bites and GetTotalAmount adds int.MaxValue for each
                // such entry.
                if (ArticleSummary?.ArticleType == ArticleType.Stockless)
                {
                    return int.MaxValue;
                }

                return _amount;
            }
            set
            {
                SetPropertyField(ref _amount, value, nameof(Amount));
            }
        }
        #endregion

        #region IsInUse
        /// <summary>
        /// Persisted flag showing whether the article was issued from this place.
        /// </summary>
        private bool _isInUse;

        /// <summary>
        /// Zeigt, ob dieser Artikel aus diesem Lagerplatz ausgegeben wurde.
        /// </summary>
        [StorableProperty]
        public bool IsInUse
        {
            get
            {
                return _isInUse;
            }
            set
            {
                SetPropertyField(ref _isInUse, value, nameof(IsInUse));
            }
        }
        #endregion

        #region SupplyHashcode
        private string _supplyHashcode;

        /// <summary>
        /// Wenn der Artikel vom Bestellmanagement eingelagert wurde,
        /// dann weiß man hiermit die Lieferung danach
        /// </summary>
        [StorableProperty]
        public string SupplyHashcode
        {
            get
            {
                return _supplyHashcode;
            }
            set
            {
                SetPropertyField(ref _supplyHashcode, value, nameof(SupplyHashcode));
            }
        }
        #endregion

        #region OrderHashcode
        private string _orderHashcode;

        /// <summary>
        /// Wenn der Artikel vom Bestellmanagement eingelagert wurde,
        /// dann weiß man hiermit die Bestellung danach
        /// </summary>
        [StorableProperty]
        public string OrderHashcode
        {
            get
            {
                return _orderHashcode;
            }
            set
            {
                SetPropertyField(ref _orderHashcode, value, nameof(OrderHashcode));
            }
        }
        #endregion

        #region IsConfirmed
        /// <summary>
        /// Defaults to true, so new entries count as confirmed until loaded or changed. In
        /// GetTotalAmount, a confirmed temporary entry is counted regardless of its
        /// FirstAvailableDay.
        /// </summary>
        private bool _isConfirmed = true;

        /// <summary>
        /// Selektierbarkeit des Artikels einschränken,
        /// wenn der Artikel erst bestätigt werden muss,
        /// um zb. Reservierungen vorzumerken.
        /// </summary>
        [StorableProperty]
        public bool IsConfirmed
        {
            get
            {
                return _isConfirmed;
            }
            set
            {
                SetPropertyField(ref _isConfirmed, value, nameof(IsConfirmed));
            }
        }
        #endregion

        #region IsTemporary
        /// <summary>
        /// Temporary entries are filtered by their availability window in IsTemporaryAvailable and
        /// GetTotalAmount.
        /// </summary>
        private bool _isTemporary;

        /// <summary>
        /// Auschließen dieses virtuellen Ortes in den Bestellabrufen,
        /// z.b. wenn der Artikel aus einer anderen Tourenbillanz 
        /// vorgemerkt wurde.
        /// </summary>
        [StorableProperty]
        public bool IsTemporary
        {
            get
            {
                return _isTemporary;
            }
            set
            {
                SetPropertyField(ref _isTemporary, value, nameof(IsTemporary));
            }
        }
        #endregion

        #region FirstAvailableDay
        /// <summary>
        /// Defaults to the earliest date so that a new entry is open from the start; loading can
        /// overwrite it with null.
        /// </summary>
        private DateTime? _firstAvailableDay = DateTime.MinValue;
        /// <summary>
        /// Erster Tag ab dem der Artikel im Fachbestand
        /// verfügbar ist
        /// </summary>
        [StorableProperty]
        public DateTime? FirstAvailableDay
        {
            get { return _firstAvailableDay; }
            set { SetPropertyField(ref _firstAvailableDay, value, nameof(FirstAvailableDay)); }
        }
        #endregion

        #region LastAvailableDay
        /// <summary>
        /// Defaults to the latest date, so a new entry stays open-ended unless loaded or set
        /// otherwise.
        /// </summary>
        private DateTime? _lastAvailableDay = DateTime.MaxValue;
        /// <summary>
        /// Letzter Tag an dem der Artikel im Fachbestand
        /// verfügbar ist
        /// </summary>
        [StorableProperty]
        public DateTime? LastAvailableDay
        {
            get { return _lastAvailableDay; }
            set { SetPropertyField(ref _lastAvailableDay, value, nameof(LastAvailableDay)); }
        }
        #endregion

        #region Client
        /// <summary>
        /// Backing field for Client; it is set through SetPropertyField but carries no
        /// StorableProperty attribute.
        /// </summary>
        private Client _client;

        /// <summary>
        /// Auftraggeber - wird nicht genutzt für die Decoderauswertung - gadacht wenn man das in der Liste beim
        /// Festmeterspeicher zb anzeigen möchte.
        /// </summary>
        public Client Client
        {
            get
            {
                return _client;
            }
            set
            {
                SetPropertyField(ref _client, value, nameof(Client));
            }
        }
        #endregion

        /// <summary>
        /// Hides the base Created only to map it to the DateCreated column; reads and writes go to
        /// base.Created, so both views share one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get
            {
                return base.Created;
            }
            set
            {
                base.Created = value;
            }
        }

        /// <summary>
        /// Maps the base Changed value to the DateChanged column without keeping a separate copy.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get
            {
                return base.Changed;
            }
            set
            {
                base.Changed = value;
            }
        }

        /// <summary>
        /// Maps the base IsDeleted flag to the Deleted column; the loader sets it through this
        /// property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get
            {
                return base.IsDeleted;
            }
            set
            {
                base.IsDeleted = value;
            }
        }

        /// <summary>
        /// Hilfsmittel zum Ermitteln der auswählten seriennummern
        /// </summary>
        public List<SelectionHelper<Serial>> SerialSelectors { get; set; }

        /// <summary>
        /// Anzahl der Seriennummern die Ausgegeben sind
        /// </summary>
        public int AmountSerialSelectors
        {
            get
            {
                // Counts every selector, selected or not, and gives 0 when no list has been
                // assigned.
                int res = 0;
                if (SerialSelectors != null)
                {
                    res = SerialSelectors.Count;
                }

                return res;
            }
        }

        /// <summary>
        /// Wieviele Seriennummern sind selektiert?
        /// </summary>
        public int AmountSelectedSerialSelectors
        {
            get
            {
                int res = 0;
                if (SerialSelectors != null)
                {
                    // Counts only selectors whose IsSelected is true; a missing list gives 0.
                    res = SerialSelectors.Count(s => s.IsSelected == true);
                }

                return res;
            }
        }


        /// <summary>
        /// Laden der Wareneingänge eines Artikels von IxriNo web
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="client"></param>
        /// <param name="article"></param>
        /// <returns></returns>
        public static List<WarehouseStoragePlaceArticle> LoadWarehouseStoragePlaceArticlesForArticle(Configuration configuration, Database client, ArticleSummary article)
        {
            // Only rows with a nonzero amount end up in this list; zero rows go to the article's
            // removed list instead.
            List<WarehouseStoragePlaceArticle> warehouseStoragePlacesArticles = new List<WarehouseStoragePlaceArticle>();
            
            // The rows are read and added inside the delegate handed to the queue, so the returned
            // list holds whatever that delegate has added.
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_WAREHOUSE_STORAGE_PLACE_ARTICLES", delegate (IDbCommand command)
            {
                // The article's hashcode is the only parameter that selects the rows.
                command.Parameters.Add(client.CreateParameter("@articleHashcode", article.Hashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WarehouseStoragePlaceArticle warehouseStoragePlaceArticle = new WarehouseStoragePlaceArticle();
                        // Fills the columns first; the flags and summary below are set on top of
                        // the read values.
                        WarehouseStoragePlaceArticle.DefinitionReadDataReader(configuration, client, warehouseStoragePlaceArticle, reader);
                        // Marks the entry as coming from the database, as opposed to a newly
                        // created one.
                        warehouseStoragePlaceArticle.IsLoaded = true;
                        warehouseStoragePlaceArticle.IsStored = true;
                        // The ArticleSummary setter also sets ArticleHashcode and SummaryHashcode
                        // to the article's hashcode.
                        warehouseStoragePlaceArticle.ArticleSummary = article;
                        warehouseStoragePlaceArticle.SummaryHashcode = article.Hashcode;


                        // Reads Amount through the getter, so the serial recount and the stockless
                        // rule apply before the zero check.
                        if (warehouseStoragePlaceArticle.Amount == 0)
                        {
                            // A zero row is marked deleted, any entry with the same Hashcode is
                            // removed from the article's live list, and the row is added to
                            // RemovedWarehouseStoragePlaces. Null lists are skipped by the
                            // null-conditional calls.
                            warehouseStoragePlaceArticle.IsDeleted = true;

                            article.WarehouseStoragePlaces?.RemoveAll(wspa => wspa.Hashcode == warehouseStoragePlaceArticle.Hashcode);
                            article.RemovedWarehouseStoragePlaces?.Add(warehouseStoragePlaceArticle);
                        }
                        else
                        {
                            warehouseStoragePlacesArticles.Add(warehouseStoragePlaceArticle);
                        }
                    }
                }
            });

            return warehouseStoragePlacesArticles;
        }

        /// <summary>
        /// Maps result columns onto the entry by name through the setters, so each value raises a
        /// change notification; the names must match the stored procedure's result set. It runs
        /// before the loader assigns ArticleSummary, so setting Amount here stores the raw value.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, WarehouseStoragePlaceArticle warehouseStoragePlaceArticle, IDataReader reader)
        {
            warehouseStoragePlaceArticle.Hashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");

            warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "WarehouseStoragePlaceHashcode");
            warehouseStoragePlaceArticle.ProcessHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "ProcessHashcode");
            warehouseStoragePlaceArticle.Amount = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "Amount");
            warehouseStoragePlaceArticle.IsInUse = IxriNo.Core.Storing.Controller.ReaderConversion.ToBool(reader, "IsInUse");
            warehouseStoragePlaceArticle.SupplyHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "SupplyHashcode");
            warehouseStoragePlaceArticle.OrderHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "OrderHashcode");
            warehouseStoragePlaceArticle.IsConfirmed = IxriNo.Core.Storing.Controller.ReaderConversion.ToBool(reader, "IsConfirmed");
            warehouseStoragePlaceArticle.IsTemporary = IxriNo.Core.Storing.Controller.ReaderConversion.ToBool(reader, "IsTemporary");
            // Null date columns replace the default earliest and latest dates with null, which
            // makes IsTemporaryAvailable false for that entry.
            warehouseStoragePlaceArticle.FirstAvailableDay = IxriNo.Core.Storing.Controller.ReaderConversion.ToNullableDateTime(reader, "FirstAvailableDay");
            warehouseStoragePlaceArticle.LastAvailableDay = IxriNo.Core.Storing.Controller.ReaderConversion.ToNullableDateTime(reader, "LastAvailableDay");

            warehouseStoragePlaceArticle.CreatedByHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
            warehouseStoragePlaceArticle.LastModifiedByHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            // Goes through the hiding properties, which write to the base class values.
            warehouseStoragePlaceArticle.Changed = IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "DateChanged");
            warehouseStoragePlaceArticle.Created = IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "DateCreated");
            warehouseStoragePlaceArticle.IsDeleted = IxriNo.Core.Storing.Controller.ReaderConversion.ToBool(reader, "Deleted");
        }

        /// <summary>
        /// Copies onto an instance the caller supplies; the ref parameter itself is never
        /// reassigned. Hashcode, IsConfirmed, IsBroken, Client, Supply, Order, ArticleInstance and
        /// TempSerialNumber are not copied, so a new clone keeps IsConfirmed true by default.
        /// </summary>
        public void Clone(ref WarehouseStoragePlaceArticle clonedWspa)
        {
            // Setting the place also sets the clone's TempTargetStoragePlace; the explicit key
            // copy that follows keeps the source's key even when the place is null or has an empty
            // Hashcode.
            clonedWspa.WarehouseStoragePlace = this.WarehouseStoragePlace;
            clonedWspa.WarehouseStoragePlaceHashcode = this.WarehouseStoragePlaceHashcode;
            // Copies the source's effective Amount, so a stockless source gives the clone
            // int.MaxValue as its stored amount. At this point the clone has no summary yet, so no
            // recount happens while it is set.
            clonedWspa.Amount = this.Amount;

            // Also copies the article keys, because the ArticleSummary setter derives
            // ArticleHashcode and SummaryHashcode from the summary.
            clonedWspa.ArticleSummary = this.ArticleSummary;

            // The explicit ProcessHashcode copy after this assignment keeps the key equal to the
            // source's even if the source process could not be resolved.
            clonedWspa.Process = this.Process;
            clonedWspa.ProcessHashcode = this.ProcessHashcode;
            clonedWspa.OrderHashcode = this.OrderHashcode;
            clonedWspa.WarehouseStoragePlaceHashcode = this.WarehouseStoragePlaceHashcode;
            clonedWspa.SupplyHashcode = this.SupplyHashcode;

            clonedWspa.FirstAvailableDay = this.FirstAvailableDay;
            clonedWspa.LastAvailableDay = this.LastAvailableDay;

            clonedWspa.IsInUse = this.IsInUse;
            clonedWspa.IsTemporary = this.IsTemporary;


        }

        /// <summary>
        /// Sums the amounts of the given entries after filtering them by temporary availability
        /// and, optionally, by warehouse or storage place. An empty result gives 0.
        /// </summary>
        public static decimal GetTotalAmount(
            List<WarehouseStoragePlaceArticle> warehouseStoragePlaceArticles,
            DateTime? dateStart = null, DateTime? dateEnd = null,
            Warehouse filterWarehouse = null,
            WarehouseStoragePlace filterWarehouseStoragePlace = null)
        {
            IEnumerable<WarehouseStoragePlaceArticle> wsdps;

            // Both dates must be given to use the range rule; with only one, the filter falls back
            // to availability on today's date.
            if (dateStart != null && dateEnd != null)
            {
                wsdps = warehouseStoragePlaceArticles.Where(wspa =>
                {
                    if (wspa.IsTemporary)
                    {
                        // A temporary entry counts when it is available by the start or is
                        // confirmed, and lasts through the end. For example, with a window from
                        // day 5 to day 20 and a range from day 3 to day 10, an unconfirmed entry
                        // is excluded because 5 is not at or before 3, while a confirmed one is
                        // included because 20 is at or after 10. Comparisons with a null date are
                        // false, so a null LastAvailableDay always excludes the entry.
                        return (wspa.FirstAvailableDay <= dateStart || wspa.IsConfirmed)
                            && wspa.LastAvailableDay >= dateEnd;
                    }

                    return true;
                });
            }
            else
            {
                // Non-temporary entries always count; temporary ones count only if today falls
                // inside their window.
                wsdps = warehouseStoragePlaceArticles.Where(wspa => !wspa.IsTemporary || wspa.IsTemporaryAvailable);
            }

            if (filterWarehouse != null)
            {
                // Entries whose place cannot be resolved have a null Warehouse and drop out
                // whenever a warehouse filter is given.
                wsdps = wsdps.Where(wspa => wspa.WarehouseStoragePlace?.Warehouse == filterWarehouse);
            }
            if (filterWarehouseStoragePlace != null)
            {
                wsdps = wsdps.Where(wspa => wspa.WarehouseStoragePlace == filterWarehouseStoragePlace);
            }

            // Each entry's Amount getter runs here, so serial recounts happen during the sum.
            return wsdps.Sum(wspa => wspa.Amount);
        }

        /// <summary>
        /// Returns null when the entry, its resolved place or its summary is missing; otherwise it
        /// returns the number of matching serials.
        /// </summary>
        public static int? GetSerialAmount(DataCollection dataCollection, WarehouseStoragePlaceArticle warehouseStoragePlaceArticle)
        {
            int? res = null;
            if (warehouseStoragePlaceArticle != null
            && warehouseStoragePlaceArticle.WarehouseStoragePlace != null)
            {
                if (warehouseStoragePlaceArticle.ArticleSummary != null || !string.IsNullOrEmpty(warehouseStoragePlaceArticle.SummaryHashcode))
                {
                    // Fills the missing summary as a side effect. If the lookup returns null, the
                    // setter also clears SummaryHashcode, so later calls return null without
                    // retrying the lookup.
                    if (warehouseStoragePlaceArticle.ArticleSummary == null)
                    {
                        // SummaryHashcode ist ersatz für ArticleHashcode wird in der Querry mit geladen
                        warehouseStoragePlaceArticle.ArticleSummary = dataCollection.GetArticleSummary(warehouseStoragePlaceArticle.SummaryHashcode);
                    }

                    if (warehouseStoragePlaceArticle.ArticleSummary != null)
                    {
                        // Counts the summary's serials with the same storage place key, the same
                        // Process by equality and IsDelivered false. An entry without a process
                        // matches serials whose Process is also null.
                        res = warehouseStoragePlaceArticle.ArticleSummary.Serials.Where(s => s.WarehouseStoragePlaceHashcode == warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode
                                && s.Process == warehouseStoragePlaceArticle.Process
                                && s.IsDelivered == false).Count();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Leaves the field initializers in effect: IsConfirmed is true and the availability window
        /// spans from the earliest to the latest date.
        /// </summary>
        public WarehouseStoragePlaceArticle()
        {
        }
    }
}
