/*
 * Records one stored movement of an article: booking date, signed amount, person, article data,
 * linked process and rent dates. The process is persisted only as a hashcode and loaded on demand.
 * SetArticle fills the article-related fields from an instance and/or a summary.
 * GetRentalPaymentInformation derives chargeable days and amount from the booking, rent-free,
 * already-charged and release dates, priced through ReleaseGroup.GetReleaseGroupForPerson.
 * GetProperty serves export lookups by key. The Person setter reads Amount, so Amount must be set
 * first.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    using Core.Storing;
    using Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;

    [StorableClass(TableName = "devicemovements")]
    public class DeviceMovement : StorableBase, IExportable
    {
        /// <summary>
        /// Text that ArticleWhereIs shows instead of a location when the serial number is a dummy.
        /// </summary>
        public static string DUMMY = "[Dummy]";


        private DateTime _bookingDate;
        private int _amount;
        private ReleaseGroup _releaseGroup;
        private Person _person;
        private ArticleGroup _articleGroup;
        private ArticleInstance _article;
        private ArticleSummary _articleSummary;
        private string _serialNumber;
        private bool _isDummySerial;
        private string _processHashcode;
        private Process _process;
        private bool _isPlausible;
        private BookingVariation _bookingVariation;
        private Person _personReturner;
        private bool? _regulateDeviceStock;
        private DateTime? _rentFreeUntil;
        private DateTime? _rentChargedUntil;
        private DateTime? _rentChargedUntilBefore;
        private string _rentChargedUntilProcessHashcode;
        private DateTime? _releasedDate;
        private string _commentary;
        private bool _isStocktaking;
        private string _articleDeliveryStatusHelperHashcode;
        private string _scannerFileIdentification;

        [StorableProperty]
        public DateTime BookingDate
        {
            get { return _bookingDate; }
            set { SetPropertyField(ref _bookingDate, value); }
        }
        [StorableProperty]
        public int Amount
        {
            get { return _amount; }
            set { SetPropertyField(ref _amount, value); }
        }

        /// <summary>
        /// Maps the sign of Amount to a one-letter code: negative gives "L", positive gives "V",
        /// and zero gives "-".
        /// </summary>
        public string AmountVL
        {
            get
            {
                if (Amount < 0) return "L";
                if (Amount > 0) return "V";
                return "-";
            }
        }

        [StorableProperty]
        public ReleaseGroup ReleaseGroup
        {
            get { return _releaseGroup; }
            set { SetPropertyField(ref _releaseGroup, value); }
        }
        [StorableProperty]
        public Person Person
        {
            get { return _person; }
            // PersonReturner mirrors the new person only while Amount is negative and is cleared
            // otherwise. Changing Amount later does not re-evaluate it, so set Amount before
            // Person.
            set
            {
                SetPropertyField(ref _person, value);
                if (Amount < 0)
                    PersonReturner = value;
                else PersonReturner = null;
            }
        }
        [StorableProperty]
        public ArticleGroup ArticleGroup
        {
            get { return _articleGroup; }
            set { SetPropertyField(ref _articleGroup, value); }
        }
        [StorableProperty]
        public ArticleInstance Article
        {
            get { return _article; }
            set { SetPropertyField(ref _article, value); }
        }
        [StorableProperty]
        public ArticleSummary ArticleSummary
        {
            get { return _articleSummary; }
            set { SetPropertyField(ref _articleSummary, value); }
        }

        /// <summary>
        /// Returns an empty string when there is no article and the serial is not a dummy. The
        /// DUMMY marker takes precedence over any assigned Article.
        /// </summary>
        public string ArticleWhereIs
        {
            get
            {
                var s = "";
                if (IsDummySerial) s = DUMMY;
                else if (Article != null)
                    s = Article.WhereIs;
                return s;
            }
        }

        /// <summary>
        /// Null for dummy serials even if an Article is assigned, matching ArticleWhereIs.
        /// </summary>
        public Process ArticleWhereIsProcess
        {
            get
            {
                Process p = null;

                if (!IsDummySerial && Article != null)
                    p = Article.WhereIsProcess;
                return p;
            }           
        }

        /// <summary>
        /// Same dummy rule as ArticleWhereIsProcess, but reads the article's last assigned process.
        /// </summary>
        public Process ArticleLastAssignedProcess
        {
            get
            {
                Process p = null;

                if (!IsDummySerial && Article != null)
                    p = Article.LastAssignedProcess;
                return p;
            }
        }

        [StorableProperty]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetPropertyField(ref _serialNumber, value); }
        }
        [StorableProperty]
        public bool IsDummySerial
        {
            get { return _isDummySerial; }
            set { SetPropertyField(ref _isDummySerial, value); }
        }
        [StorableProperty]
        public string ProcessHashcode
        {
            get
            {
                return _processHashcode;
            }
            set { SetPropertyField(ref _processHashcode, value); }
        }
        /// <summary>
        /// Only ProcessHashcode is stored. This property loads the process from DataCollection on
        /// first access and caches it in _process, and the cached object is kept until the setter
        /// replaces it.
        /// </summary>
        public Process Process
        {
            get
            {
                if (_process == null && !string.IsNullOrEmpty(ProcessHashcode)) _process = DataCollection.CurrentInstance.Processes.EnsureLoaded(ProcessHashcode);
                return _process;
            }
            set
            {
                // Keeps the stored hashcode and the cached object in step. Assigning null clears
                // both, so the getter will not reload.
                if (value == null) ProcessHashcode = null;
                else ProcessHashcode = value.Hashcode;
                _process = value;
            }
        }
        [StorableProperty]
        public bool IsPlausible
        {
            get
            {
                return _isPlausible;
            }
            set { SetPropertyField(ref _isPlausible, value); }
        }
        [StorableProperty(ColumnOverrideName = "BookingVariation")]
        public BookingVariation BookingVariation
        {
            get
            {
                return _bookingVariation;
            }
            set { SetPropertyField(ref _bookingVariation, value); }
        }

        [StorableProperty]
        public Person PersonReturner
        {
            get
            {
                return _personReturner;
            }
            set { SetPropertyField(ref _personReturner, value); }
        }
        [StorableProperty]
        public bool? RegulateDeviceStock
        {
            get { return _regulateDeviceStock; }
            set { SetPropertyField(ref _regulateDeviceStock, value); }
        }

        [StorableProperty]
        public DateTime? RentFreeUntil
        {
            get { return _rentFreeUntil; }
            set { SetPropertyField(ref _rentFreeUntil, value); }
        }
        [StorableProperty]
        public DateTime? RentChargedUntil
        {
            get { return _rentChargedUntil; }
            set { SetPropertyField(ref _rentChargedUntil, value); }
        }
        [StorableProperty]
        public DateTime? RentChargedUntilBefore
        {
            get
            {
                return _rentChargedUntilBefore;
            }
            set { SetPropertyField(ref _rentChargedUntilBefore, value); }
        }
        [StorableProperty]
        public string RentChargedUntilProcessHashcode
        {
            get
            {
                return _rentChargedUntilProcessHashcode;
            }
            set { SetPropertyField(ref _rentChargedUntilProcessHashcode, value); }
        }

        [StorableProperty]
        public DateTime? ReleasedDate
        {
            get { return _releasedDate; }
            set { SetPropertyField(ref _releasedDate, value); }
        }

        [StorableProperty]
        public string Commentary
        {
            get { return _commentary; }
            set { SetPropertyField(ref _commentary, value); }
        }

        [StorableProperty]
        public bool IsStocktaking
        {
            get { return _isStocktaking; }
            set { SetPropertyField(ref _isStocktaking, value); }
        }

        [StorableProperty]
        public string ArticleDeliveryStatusHelperHashcode
        {
            get { return _articleDeliveryStatusHelperHashcode; }
            set { SetPropertyField(ref _articleDeliveryStatusHelperHashcode, value); }
        }

        /// <summary>
        /// Builds a new helper with the stored hashcode, marks it as stored and calls Load on every
        /// read, so repeated access repeats the load. Returns null when no hashcode is set.
        /// </summary>
        public ArticleDeliveryStatusHelper ArticleDeliveryStatusHelper
        {
            get
            {
                if (string.IsNullOrEmpty(ArticleDeliveryStatusHelperHashcode)) return null;
                var helper = new ArticleDeliveryStatusHelper()
                {
                    Hashcode = ArticleDeliveryStatusHelperHashcode,
                    IsStored = true
                };
                helper.Load();
                return helper;
            }
        }

        [StorableProperty]
        public string ScannerFileIdentification
        {
            get { return _scannerFileIdentification; }
            set { SetPropertyField(ref _scannerFileIdentification, value); }
        }

        /// <summary>
        /// Resolved through DataCollection on each access rather than cached.
        /// </summary>
        public PersonUser LastModifiedBy => DataCollection.CurrentInstance.GetPersonUser(LastModifiedByHashcode);

        public PersonUser CreatedBy => DataCollection.CurrentInstance.GetPersonUser(CreatedByHashcode);

        /// <summary>
        /// These three flags carry no StorableProperty attribute, so they live only in memory.
        /// </summary>
        public bool IsCounterEntry { get; set; }
        public bool HideTemporarily { get; set; }
        public bool SkipRegulation { get; set; }

        /// <summary>
        /// A missing summary falls back to instance.Summary. The summary supplies ArticleSummary,
        /// ReleaseGroup and ArticleGroup, while the instance supplies Article and SerialNumber.
        /// Only when both are null are all five fields cleared. Passing a summary alone leaves the
        /// previous Article and SerialNumber in place.
        /// </summary>
        public void SetArticle(ArticleInstance instance, ArticleSummary summary)
        {
            if (summary == null && instance != null)
                summary = instance.Summary;
            if (summary != null)
            {
                ArticleSummary = summary;
                ReleaseGroup = summary.ReleaseGroup;
                ArticleGroup = summary.ArticleGroup;
            }
            if (instance != null)
            {
                Article = instance;
                SerialNumber = instance.SerialNumber;
            }
            if (instance == null && summary == null)
            {
                Article = null;
                SerialNumber = null;
                this.ArticleSummary = null;
                this.ReleaseGroup = null;
                this.ArticleGroup = null;

            }
        }

        /// <summary>
        /// Defaults are zero amount and days, start = now (with time of day) and end = dueDate.
        /// Each early return hands back exactly these defaults.
        /// </summary>
        public void GetRentalPaymentInformation(out decimal amountToPay, out int daysToPay, out DateTime rentStartDate, out DateTime rentEndDate, DateTime dueDate)
        {
            amountToPay = 0;
            daysToPay = 0;
            rentStartDate = DateTime.Now;
            rentEndDate = dueDate;

            if (this.Amount < 0)
            {
                // Movements with a negative Amount are never charged.
                return;
            }

            // Prüfen, ob die Artikelgruppe abgerechnet wird
            if (RegulateDeviceStock == null || RegulateDeviceStock == false)
            {
                // Only a RegulateDeviceStock value of true lets charging continue.
                return;
            }

            // Prüfen, ob eine fixe Mietfreizeit besteht, die noch nicht abgelaufen ist
            //
            if (RentFreeUntil != null && RentFreeUntil.Value.Date >= DateTime.Now.Date)
            {
                // Compared by date only, so a rent-free period ending today still blocks charging.
                return;
            }

            // Prüfen, ob bereits bis heute oder darüber hinaus abgerechnet wurde
            if (RentChargedUntil != null && RentChargedUntil.Value.Date >= DateTime.Now.Date)
            {
                // Compared by date only, so a charge running through today blocks any further
                // charge.
                return;
            }

            if (ReleaseGroup == null)
            {
                // Without a release group there is no price per day to apply.
                return;
            }

            // Released before the due date caps the end of the rent at the release date.
            if (ReleasedDate != null && ReleasedDate.Value.Date < rentEndDate.Date)
            {
                // The time of day is kept here and stripped before returning.
                rentEndDate = ReleasedDate.Value;
            }

            // Wir beginnen die Berechnung bei dem Buchungsdatum
            rentStartDate = BookingDate;

            // The start moves to the day after the rent-free period. This compares full DateTime
            // values, including the time of day.
            if (RentFreeUntil != null && RentFreeUntil >= rentStartDate)
            {
                rentStartDate = RentFreeUntil.Value.AddDays(1);
            }

            // This runs after the rent-free check, so whichever of the two end dates is later
            // wins.
            if (RentChargedUntil != null && RentChargedUntil >= rentStartDate)
            {
                rentStartDate = RentChargedUntil.Value.AddDays(1);
            }

            // Example: booked on day 1, rent-free until day 10 (already past), nothing charged
            // yet, due on day 20. The start becomes day 11, so days = 20 − 11 + 1 = 10. If the
            // start falls after the end, days and amount stay 0.
            if (rentStartDate.Date <= rentEndDate.Date)
            {
                daysToPay = (int)(rentEndDate.Date - rentStartDate.Date).TotalDays + 1;
                // Uses the person-specific group of the same name when one exists. A null Person
                // passes a null hashcode, which falls back to this movement's own group.
                amountToPay = this.ReleaseGroup.GetReleaseGroupForPerson(this.Person?.Hashcode).PricePerDay * daysToPay;
            }
            // Both dates are returned without a time part, but only on this full path, not after
            // the early returns.
            rentStartDate = rentStartDate.Date;
            rentEndDate = rentEndDate.Date;

        }

        public string ExportName => "DeviceMovement";

        /// <summary>
        /// "Article.SerialNumber" and "Process.Identifier" are answered directly. Any other key is
        /// read through its property getter by reflection. An unknown key makes the lookup fail;
        /// the exception is logged with _person and rethrown.
        /// </summary>
        public object GetProperty(string key)
        {
            object obj = null;
            try
            {
                if (key == "Article.SerialNumber")
                    obj = SerialNumber;
                else if (key == "Process.Identifier")
                    obj = Process?.Identifier;
                else obj = this.GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null,
                    null);
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, _person);
                throw ex;
            }
            return obj;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotSupportedException();
        }
    }
}
