/*
 * Defines a persisted business process record whose class attribute maps it to the "processes"
 * table, with created, changed and deleted flag columns. Most state sits in private backing
 * fields; each property setter passes its new value and its own name to SetPropertyField, and some
 * setters also update a linked hashcode or raise extra change notifications. Processes that share
 * a RootProcessHashcode are fetched through ProcessSqlFilter and kept in two time-limited caches.
 * The financial cache feeds a flat payment table, a before-self view and an open-claims total.
 * Project text falls back to a stored string when no Project object is attached.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
    using IxriNo.Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.NodeNetwork;
    using IxriNo.DataWarehouse.Interfaces;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.DataWarehouse.Models.Storable.Generic;
    using IxriNo.DataWarehouse.Models.Translation;
    using System.Windows;
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Policy;
    using System.Windows.Media;

    /// <summary>
    /// Base class for all processes.
    /// </summary>
    [StorableClass(TableName = "processes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public partial class Process : StorableBase, IProcessTemplateList, IComparable
    {
        /// <summary>
        /// Cache behind RootConnectedInvoices; it stays null until that property is first read, is
        /// rebuilt when its load time expires, and has this instance removed after each reload.
        /// </summary>
        List<Process> _rootConnectedInvoices;
        /// <summary>
        /// Cache behind RootConnectedFinancialProcesses, covering four invoice and credit-note
        /// variations; unlike the invoice cache, this instance is not removed from it.
        /// </summary>
        List<Process> _rootConnectedFinancialProcesses;

        /// <summary>
        /// Type, variation and absence type start as Undefined, so a new process has none of them
        /// until one is assigned.
        /// </summary>
        private Models.Enum.ProcessType _processType = Models.Enum.ProcessType.Undefined;
        private Models.Enum.ProcessVariation _processVariation = Models.Enum.ProcessVariation.Undefined;
        private Models.Enum.AbsenceProcessType _absenceProcessType = Models.Enum.AbsenceProcessType.Undefined;
        /// <summary>
        /// Revision status starts as Regular and its tree step at zero, so an unrevised process
        /// carries those values.
        /// </summary>
        private Models.Enum.ConfirmationRevisionStatus _confirmationRevisionStatus = Models.Enum.ConfirmationRevisionStatus.Regular;
        private string _confirmationRevisionHashcode;
        private int _confirmationRevisionStatusTreeStep = 0;

        /// <summary>
        /// Key for every root-connected query below; while it is null or empty,
        /// LoadRootConnectedProcesses returns an empty list without querying.
        /// </summary>
        private string _rootProcessHashcode;
        private string _sourceProcessHashcode;

        private Models.Enum.ProcessProgress _progressPrecalculated;

        private Models.Enum.ValidationStatus _validationStatus;

        private bool _fullyBilled;
        private bool _fullyDelivered;


        private string _projectHashcode;
        /// <summary>
        /// Stored project text, returned by ProjectPrecalculated only while no Project object is
        /// attached.
        /// </summary>
        private string _projectPrecalculated;
        /// <summary>
        /// Assigning through the Project setter also rewrites ProjectHashcode, keeping the two in
        /// step.
        /// </summary>
        private Project _project;

        private string _externalProjectNumber;

        private string _identifier;

        private string _externalIdentifier;


        private string _confirmationOfDeliveryHashcode;
        private Document _confirmationOfDelivery;
        private Document _removedConfirmationOfDelivery;
        private string _confirmationOfDeliveryReminderHashcode;

        private string _offerHashcode;
        private Document _offer;
        private Document _removedOffer;

        /// <summary>
        /// Day counts default to zero rather than being nullable.
        /// </summary>
        private int _expectedDeliveryDays = 0;
        private int _expectedSupplierResponseDays = 0;

        private DateTime? _packedAtDate;
        private DateTime? _checkedAtDate;

        private string _packedByHashcode;
        private PersonUser _packedBy;

        private string _checkedByHashcode;
        private PersonUser _checkedBy;

        private string _orderConfirmationHashcode;
        private Document _orderConfirmation;

        private string _receiptHashcode;
        private Document _receipt;
        private Document _removedReceipt;
        private string _receiptNumber;
        private DateTime? _receiptDate;

        private int _revision = 0;
        private bool _isLastRevision;
        public string _revisionBaseName;

        private string _belvidorPartnerRevisionBaseName;
        private string _belvidorPartnerClientHashcode;

        private bool _serviceHasWarrantyPositions;
        
        private string _costCenterHashcode;
        private CostCenter _costCenter;

        private CostCenter _counterCostCenter;
        private string _counterCostCenterHashcode;

        private DateTime? _date;
        private DateTime? _deliveryDate;
        private DateTime? _pickupDate;
        private bool _deliveryDateConfirmed = false;
        private bool _deliveryRelease = false;
        private DateTime? _expectedInvoiceDate;

        private bool _excludeFromBalanceCalculation;

        /// <summary>
        /// The precalculation date is a non-nullable DateTime, so it starts at a fixed past date
        /// rather than null.
        /// </summary>
        private bool _validationStatusPrecalculated = false;
        private DateTime _validationStatusPrecalculationDate = new DateTime(1970, 1, 1);

        private bool _isGrossPrice;

        private Models.Enum.Currency _currency;
        private decimal _currencyExchangeFactor;

        private Models.Enum.ProcessStatus _processStatus;


        private DateTime? _dispositionStatusPrecalculationDate;

        private string _comment;
        private string _comment2;
        private string _comment3;

        private string _receiptDeliveryNoteNumber;
        private string _receiptComment;

        string _preTextText;
        string _preTextDocument;
        string _postTextText;
        string _postTextDocument;

        TextBlock _preText;
        TextBlock _postText;

        private string _eventProductionTypeHashcode;
        private ProductionType _eventProductionType;
        private string _eventProductionTypePrecalculated;

        private string _eventName;
        private string _eventName2;
        private string _eventStreet;
        private string _eventZipcode;
        private string _eventCity;
        private Country _eventCountry;
        private string _eventAddressAddition;
        private string _eventAddressAddition2;
        private string _eventAddressAddition3;

        private string _eventDetails;
        private string _eventDetails2;
        private string _eventDetails3;
        private string _eventDetails4;

        private byte[] _formattedText;
        
        private DateTime? _fistWorkingDay;
        private DateTime? _lastWorkingDay;
        private string _workingDaysPrecalculated;
        private string _paidWorkingDaysPrecalculated;
        private DateTime? _lastPlannedInstallationDate;
        private bool _hasPositionsPlannedRuntimeIsDifferent;
        /// <summary>
        /// Precalculated day factor, weights, volumes and money totals all start at zero, so a
        /// process that was never calculated reads as zero instead of null.
        /// </summary>
        private decimal _dayFactorPrecalculated = 0;

        private decimal _totalNetWeightPrecalculated = 0;
        private decimal _totalGrossWeightPrecalculated = 0;
        private decimal _totalNetVolumePrecalculated = 0;
        private decimal _totalGrossVolumePrecalculated = 0;

        private decimal _amountChargedDaysPrecalculated = 0;
        private int _amountRollDaysPrecalculated = 0;

        private decimal _subTotalDiscountedPrecalculated = 0;

        private decimal _subtotalFlatRatePrecalculated = 0;
        private decimal _subtotalFlatRateFirstDayPrecalculated = 0;
        private decimal _subtotalFlatRateWithoutProcessDiscountPrecalculated = 0;
        private decimal _subtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated = 0;

        private decimal _subtotalNormalPrecalculated = 0;
        private decimal _subtotalNormalFirstDayPrecalculated = 0;
        private decimal _subtotalNormalWithoutProcessDiscountPrecalculated = 0;
        private decimal _subtotalNormalWithoutProcessDiscountFirstDayPrecalculated = 0;

        private decimal _taxValuePrecalculated = 0;

        private decimal _totalPrecalculated = 0;
        private decimal _skontoPrecalculated = 0;
        private decimal _skontoPrecalculatedNet = 0;

        private string _googleCalendarItemId;
        private string _exchangeCalendarAppointmentId;

        private bool _isArchived = false;

        private bool _isCancelled = false;

        private bool _isExported = false;
        
        private bool _hasTransportProcess = false;
        private bool _onePositionHasOffer = false;
        private bool _allPositionsHaveOffers = false;
        private bool _hasOrderConfirmation = false;

        private bool _orderCompletelyReceived = false;

        /// <summary>
        /// Nullable, so it can hold a third, unset state that is distinct from false.
        /// </summary>
        private bool? _orderDeliveryDateExceeded;

        private bool _hasReleasedPositionsNotInquired = false;
        private bool _hasInquiredPositionsNotOffered = false;
        private bool _hasInquiredPositionsWithOfferNotOrdered = false;
        private bool _hasOrderedPositionsNotReceived = false;
        private bool _atLeastOneBrokenArticle = false;

        private string _parentTransportPackageHashcode;

        private int _offerAvailabilityWeeks = 0;
        private DateTime? _offerAvailabilityDateTime;
        private DateTime? _offerReminderDate;

        private bool _automateOfferReminder = false;

        private string _assignmentHashcode;
        private Assignment _assignment;

        private string _directoryDocumentPath;

        private decimal _processDiscount = 0m;

        private bool _rentalArticlesFullyReturned;
        private bool _rentalArticlesPartialReturned;

        private DeviceAssignmentStatus _rentalArticlesDeviceAssignmentStatus;

        private DeviceAssignmentStatus _crewArticlesDeviceAssignmentStatus;

        private DeviceAssignmentStatus _transportArticlesDeviceAssignmentStatus;

        private bool _usePositionSubGroups = false;

        private DateTime? _billCollectionDate = null;

        private bool _packlistPrinted;

        private bool _hasForwardFollowUpConnection;
        private bool _hasBackwardFollowUpConnection;

        private bool _limitReleased;

        private string _releasedByHashcode;
        private PersonUser _releasedBy;

        private bool _paymentReleased;
        private PersonUser _paymentReleasedBy;
        private string _paymentReleasedByHashcode;

        private bool _exportLocked;
        private PersonUser _exportLockedBy;
        private string _exportLockedByHashcode;

        /// <summary>
        /// Nullable like the delivery-date flag, which gives it an unset state besides true and
        /// false.
        /// </summary>
        private bool? _crewBrainExport;

        private bool _belvidorPartnerExport;

        private bool _fullyPaid;
        private DateTime? _fullyPaidDate;

        private TranslationCollection _targetLanguage;
        private DateTime? _validUntil;
        private Priority _priority;
        private int? _probability;
        private CycleProcess _cycleProcess;

        private string _sharepointSite;
        private string _sharepointSupplierPath;
        private string _sharepointSupplierInquiryFolder;
        private string _sharepointSupplierOfferFolder;
        private string _sharepointSupplierOrderFolder;
        private string _sharepointSupplierOrderConfirmationFolder;
        private string _sharepointLogisticDocumentsPath;
        private string _sharepointDeliveryNoteFolder;
        private string _sharepointProformaFolder;
        private string _sharepointRequiredDocumentsFolder;
        private string _sharepointConstructionReportsPath;
        private string _sharepointConstructionReportDailyFolder;
        private string _sharepointConstructionReportWeeklyFolder;
        private string _sharepointConstructionReportMonthlyFolder;
        private string _sharepointConstructionReportDelayFolder;
        private string _sharepointPositionlistPath;
        private string _sharepointMsProjectPath;

        private string _cashBookHashcode;
        private CashBook _cashBook;

        private int _additionalCollectingOffersDays;
        private bool _enableOrderWorkflowBypass;

        private string _sourceWarehouseHashcode;
        private Warehouse _sourceWarehouse;

        private string _targetWarehouseHashcode;
        private Warehouse _targetWarehouse;

        private string _offerIdentifier;
        private string _confirmationIdentifier;

        private DateTime? _invoiceDueDateOverwritten;

        /// <summary>
        /// Invoiced totals are nullable decimals, unlike the other precalculated sums, which
        /// default to zero.
        /// </summary>
        private decimal? _totalInvoicedGrossPrecalculated;
        private decimal? _totalInvoicedNetPrecalculated;

        private decimal _calculatedTotalPurchasingPriceNormalizedNetPrecalculated;
        private decimal _totalPurchasingPriceNormalizedNetPrecalculated;

        private decimal _totalExpendituresSumNetPrecalculated;
        private decimal _totalPersonnelCostsNetPrecalculated;

        private decimal _calculatedTotalContributionMarginPrecalculated;

        private decimal _calculatedTotalContributionMarginPrecalculatedFactor;

        private decimal _totalContributionMarginPrecalculated;

        private decimal _totalContributionMarginPrecalculatedFactor;

        private bool _releasedForFAExport;
        private bool _releasedForStorageMonitors;
        private bool _releasedForInvoice;

        private PersonUser _releasedForInvoiceBy;
        private string _releasedForInvoiceByHashcode;

        private bool _releasedForConfirmation;
        private string _releasedForConfirmationByHashcode;
        private Person _releasedForConfirmationBy;

        private bool _releasedForDispo;
        private PersonUser _releasedForDispoBy;

        private bool _releasedForOrder;
        private PersonUser _releasedForOrderBy;

        private Venue _venue;
        private string _venueName;
        private string _venueContactName;
        private string _venueContactPhone;
        private string _venueContactMail;
        private string _venueContact2Name;
        private string _venueContact2Phone;
        private string _venueContact2Mail;
        private string _venueDetails;
        private string _venueDetails2;
        private string _venueDetails3;

        private bool _isLegacyCancelled;

        private string _projectFeeScaleHashcode;
        private ProjectFeeScale _projectFeeScale;

        private SecurityDepositRate _securityDepositRate;
        private Insurance _insurance;
        private bool _freezeInsurance;
        private bool _freezeProjectFee;

        private string _eventRequirements;
        
        private decimal? _dispositionProgress;

        private string _boardingMail;
        private string _boardingMailSubject;

        private string _paymentPlanHashcode;
        private PaymentPlan _paymentPlan;

        private ProcessPersonCopy _alternativeInvoiceRecipient;

        private decimal _paidClaims;

        private LatePaymentInterest _latePaymentInterest;
        private decimal? _latePaymentFeesValue;
        private decimal? _latePaymentInterestValue;

        private string _manufacturingArticleSummaryHashcode;

        private bool _markForStocktaking;

        private bool _confirmationCheckComplete;

        private Client _client;
        private string _clientHashcode;

        private ArticleSummary _manufacturingArticleSummary;
        List<DownPayment> _downPayments;
        private string _signPdfLink;

        private string _processProjectHashcode;
        private string _costObjectNumber;

        PositionDayFactorType _dayFactorType;
        decimal _overwrittenDayFactor;

        private bool _releasedVacationInquiry;

        private decimal? _defaultDiscountForFlatRates;

        private BillingType _billingType;

        private bool _isAdditionalProcess;
        private Process _counterProcess;

        private bool _isLackQuantityOrder;

        private string _dunningBlockInfo;

        private DateTime? _lastExportedDate;

        private PersonUser _lastExportedBy;

        private string _lastExportedVia;

        private bool _automaticTimeTrackingPresetsCreated;

        private int _progressBillingInvoiceCount;
        private bool _progressBillingIsFinalInvoice;

        private List<Expenditure> _expenditures;

        private List<ProcessKickbackProfitShareResult> _processKickbackProfitShareResult;

        private List<ProcessTemplate> _processTemplates;

        private List<ProcessUser> _processUser;

        private List<ProcessWarehouseUser> _processWarehouseUser;

        private List<ProcessWarehouse> _processWarehouses;

        private List<ProcessSupplierTargetWarehouse> _processSupplierTargetWarehouses;

        private string _absenceReplacementPersonHashcode;
        private string _absenceApprovalPersonHashcode;

        private Document _removedOrderConfirmation = null;

        IList<ProcessRequiredDocumentDefinitionGroup> _processRequiredDocumentDefinitionGroups;

        private decimal _roomPositionsNetPrecalculated;
        private decimal _notRoomPositionsNetPrecalculated;

        private decimal _roomPositionsTaxValuePrecalculated;
        private decimal _notRoomPositionsTaxValuePrecalculated;

        private decimal _roomPositionsTotalPrecalculated;
        private decimal _notRoomPositionsTotalPrecalculated;

        ProcessPersonCopy _person;
        ProcessPersonCopy _person2;

        private string _alternateShippingAddressHashcode;
        private Person _alternateShippingAddress;
        private Person _removedAlternateShippingAddress;
        Person _defaultShippingAddress;

        private string _alternateReturnShippingAddressHashcode;
        private Person _alternateReturnShippingAddress;
        private Person _removedAlternateReturnShippingAddress;
        Person _defaultReturnShippingAddress;

        private string _loadingAddressHashcode;
        private Person _loadingAddress;

        private string _unloadingAddressHashcode;
        private Person _unloadingAddress;
        
        private ProcessAgentCopy _agent;
        private ProcessProjectManagerCopy _projectManager;
        
        private PersonUser _processDriver;

        private ProcessTaxCopy _tax;
        private ProcessShippingCopy _shipping;
        private ProcessShippingReturnCopy _shippingReturn;
        private ProcessPaymentCopy _payment;

        private DateTime? _valutaDate;

        private ProcessTermsCopy _terms;

        private bool _isPickup;

        private string _pickingWorkingDaysPrecalculated;
        private string _shippingWorkingDaysPrecalculated;
        private string _unchargedWorkingDaysPrecalculated;
        private string _customerWorkingDaysPrecalculated;
        private string _internalWorkingDaysPrecalculated;

        private List<WorkingDay> _workingDays;
        private List<TimetableEntry> _timetable;
        private List<TimetableEntry> _removedTimetable;
        private List<Document> _documents;
        private List<Document> _removedDocuments;
        private List<Image> _images;
        private List<Image> _removedImages;
        private List<Notice> _notices;
        private List<Notice> _removedNotices;

        private List<PacklistArticle> _packlistArticles;

        private List<Position> _removedPositions;
        private List<ProcessPayment> _processPayments;
        private List<ProcessPayment> _removedProcessPayments;

        private bool _dummyB;
        private List<TrackingIdentifier> _trackingIdentifiers;
        private List<TrackingIdentifier> _removedTrackingIdentifiers;

        private decimal _articleSummaryAmountCache;

        /// <summary>
        /// Protected, so derived classes can reach the database adapter directly.
        /// </summary>
        protected DatabaseApi.Adapter.Database _dbClient;
        #region Connection Management

        /// <summary>
        /// Two follow-up networks: one links Position nodes through PositionFollowUpNodeConnection,
        /// the other links Process nodes through ProcessNodeConnection.
        /// </summary>
        private BasicNodeNetwork<Position, PositionFollowUpNodeConnection> _followUpPositionNodeNetwork;
        private BasicNodeNetwork<Process, ProcessNodeConnection> _followUpProcessNodeNetwork;

        /// <summary>
        /// Tracks total value of items which will be invoiced at a specific date (used at monthly invoiceable)
        /// </summary>
        private decimal _tempInvoicedTotal;

        #endregion

        CashRegisterEntry _cashRegisterEntry;
        #region SharePoint
        SharepointController _sharepointController;
        /// <summary>
        /// Nullable and starts as null, so "never set" can be told apart from an explicit false.
        /// </summary>
        private bool? _sharepointSyncInProgress = null;
        #endregion

        private string _kickbackReceiverHashcode;
        private Person _kickbackReceiver;

        private string _kickbackReceiver2Hashcode;
        private Person _kickbackReceiver2;

        private DateTime? _startConstruction;
        private DateTime? _endConstruction;
        private DateTime? _startBreakdown;
        private DateTime? _endBreakdown;
        private string _supplierVehicleHashcode;

        private Models.Enum.ProcessShippingStatus _processShippingStatus;

        private Models.Enum.InvoiceReminderType _invoiceReminderType = InvoiceReminderType.None;

        private CancellationReason _cancellationReason;
        private Competitor _competitor;
        private string _cancellationDetails;

        /// <summary>
        /// Load bookkeeping: the time of the last load and whether positions have been loaded.
        /// </summary>
        private DateTime _lastLoad;
        private bool _positionsLoaded;

        #region "Highlighting"

        /// <summary>
        /// A key list longer than this has to be split, so 1000 keys would need three IN lists of
        /// 499, 499 and 2.
        /// </summary>
        private const int CHUNK_SIZE = 499; //Max value for 'SQL... IN () clauses'
        /// <summary>
        /// Public day windows for highlighting, so other code can use the same values; 14 is the
        /// widest and 1 the narrowest.
        /// </summary>
        public const int HIGHLIGHTING_COMING_DAYS = 14;
        public const int HIGHLIGHTING_NEXT_DAYS = 3;
        public const int HIGHLIGHTING_RETURN_DAYS = 1;
        /// <summary>
        /// Per-instance highlighting state: a priority, two visibility flags and the foreground and
        /// background brushes.
        /// </summary>
        int _highlightingPriority;
        private bool _highlitingIsShown;
        private bool _highlitingBackGroundIsShown;
        SolidColorBrush _highlightingColor;
        SolidColorBrush _highlightingBackColor;

        /// <summary>
        /// Static brushes shared by every Process instance; there is no initializer here, so each
        /// one stays null until assigned.
        /// </summary>
        public static SolidColorBrush Color_d24242;
        public static SolidColorBrush Color_d47e38;
        public static SolidColorBrush Color_eeeeee;
        public static SolidColorBrush Color_000000;
        public static SolidColorBrush Color_eccc1d;
        public static SolidColorBrush Color_7cd54c;
        public static SolidColorBrush Color_b531a1;
        public static SolidColorBrush Color_c6c6c6;

        #endregion
        private DateTime? _workingDayStart;
        private DateTime? _workingDayEnd;
        private string _dummyColumn;

        /// <summary>
        /// HistoryParticipatorTypes responsible for creating an history entry if anything changes at this process
        /// </summary>
        static List<HistoryParticipatorType> _historyParticipatorTypesForProcess;

        /// <summary>
        /// Collision helpers for this process's positions.
        /// </summary>
        List<ProcessPositionCollisionHelper> _collisions;

        #region Root connected processes caching
        /// <summary>
        /// Builds a flat payment table from the cached financial processes. Only uncancelled
        /// invoices are used, ordered by Date. Each one is loaded, then yields one row per payment,
        /// or a single row with no Payment when it has none. As a result every such invoice appears
        /// at least once. For example, invoice A with two payments and invoice B with none give
        /// three rows: A/first, A/second, B/empty. A new list is built, and each invoice reloaded,
        /// on every read.
        /// </summary>
        public List<ProcessPaymentTableEntry> RootConnectedFinancialProcessesPaymentEntries
        {
            get
            {

                var rootConnectedProcessesPayments = new List<ProcessPaymentTableEntry>();

                // Date is nullable; OrderBy with the default comparer puts invoices without a date
                // ahead of dated ones.
                foreach (var rootConnectedProcess in RootConnectedFinancialProcesses.Where(pr => pr.ProcessVariation == Models.Enum.ProcessVariation.Invoice && !pr.IsCancelled).OrderBy(p => p.Date))
                {
                    // Only the seventh flag is true; this call has to come before the
                    // ProcessPayments read below.
                    rootConnectedProcess.Load(false, false, false, false, false, false, true, false, false, false, false);

                    if (rootConnectedProcess.ProcessPayments.Count > 0)
                    {
                        foreach (var payment in rootConnectedProcess.ProcessPayments)
                        {
                            rootConnectedProcessesPayments.Add(
                                new ProcessPaymentTableEntry()
                                {
                                    Process = rootConnectedProcess,
                                    Payment = payment,
                                });
                        }
                    }
                    else
                    {
                        // Without this branch, an invoice that has no payments would vanish from
                        // the table entirely.
                        rootConnectedProcessesPayments.Add(
                            new ProcessPaymentTableEntry()
                            {
                                Process = rootConnectedProcess
                            });
                    }
                }

                return rootConnectedProcessesPayments;
            }
        }

        /// <summary>
        /// Keeps only rows whose process was created strictly earlier than this one, so this
        /// process and any created at the same instant are left out. The full table is still built
        /// first, so every invoice is loaded even when its rows are dropped.
        /// </summary>
        public List<ProcessPaymentTableEntry> RootConnectedFinancialProcessesPaymentEntriesBeforeSelf
        {
            get
            {
                return RootConnectedFinancialProcessesPaymentEntries.Where(p => p.Process.Created < Created).ToList();
            }
        }

        /// <summary>
        /// Queries all processes that carry this RootProcessHashcode and have one of the given
        /// variations, ordered by Created ascending. DataCollection.CurrentInstance, the variation
        /// list and a one-item root list are the only criteria passed; every other filter argument
        /// is null, false or zero. The result can include this process itself, which callers handle
        /// in different ways.
        /// </summary>
        public List<Process> LoadRootConnectedProcesses(List<Models.Enum.ProcessVariation> variations)
        {
            if (string.IsNullOrEmpty(RootProcessHashcode))
            {
                return new List<Process>();
            }

            // Needed to satisfy the out parameter of Filter; the count is not used afterwards.
            int recordCount;
            var result = Controller.Filter.ProcessSqlFilter.Filter(
                DataCollection.CurrentInstance,
                null,
                false,
                false,
                false,
                false,
                null,
                null,
                null,
                variations,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                0,
                null,
                null,
                null,
                null,
                new List<string> { RootProcessHashcode },
                null,
                null,
                null,
                out recordCount,
                null).OrderBy(r => r.Created).ToList();

            return result;
        }

        /// <summary>
        /// Returns cached invoices and reloads when the cache is null or its load time is older
        /// than now minus the cache duration. With a 30-second duration and a load at second 0, a
        /// read at second 20 returns the cache and a read at second 31 reloads it. Changing
        /// RootProcessHashcode does not clear the cache, so a stale list can last until it expires.
        /// </summary>
        public List<Process> RootConnectedInvoices
        {
            get
            {
                if (_lastRootConnectedInvoicesLoadingDate < DateTime.Now.AddSeconds(-_cacheDurationSeconds) || _rootConnectedInvoices == null)
                {
                    // Only the Invoice variation is requested, and cancelled invoices are kept,
                    // since there is no IsCancelled filter here.
                    _rootConnectedInvoices = LoadRootConnectedProcesses(new List<ProcessVariation> { ProcessVariation.Invoice });

                    // Remove drops an item equal to this instance if the list holds one and leaves
                    // the list unchanged otherwise.
                    _rootConnectedInvoices.Remove(this);

                    // The timestamp is taken after the load, so the expiry window runs from the
                    // time the load finished.
                    _lastRootConnectedInvoicesLoadingDate = DateTime.Now;
                }

                return _rootConnectedInvoices;
            }
        }

        /// <summary>
        /// Same expiry rule as RootConnectedInvoices, but with its own timestamp, so the two caches
        /// expire independently. It covers invoices, cancelled invoices, credit notes and cancelled
        /// credit notes.
        /// </summary>
        public List<Process> RootConnectedFinancialProcesses
        {
            get
            {
                if (_lastRootConnectedFinancialProcessesLoadingDate < DateTime.Now.AddSeconds(-_cacheDurationSeconds) || _rootConnectedFinancialProcesses == null)
                {
                    _rootConnectedFinancialProcesses = LoadRootConnectedProcesses(new List<ProcessVariation>
                    {
                        ProcessVariation.Invoice,
                        ProcessVariation.CancelledInvoice,
                        ProcessVariation.CreditNote,
                        ProcessVariation.CancelledCreditNote
                    });

                    _lastRootConnectedFinancialProcessesLoadingDate = DateTime.Now;
                }

                return _rootConnectedFinancialProcesses;
            }
        }

        /// <summary>
        /// Filters the cached financial list to processes created strictly before this one, which
        /// also excludes this process itself.
        /// </summary>
        public List<Process> RootConnectedFinancialProcessesBeforeSelf
        {
            get
            {
                return RootConnectedFinancialProcesses.Where(p => p.Created < Created).ToList();
            }
        }

        /// <summary>
        /// Sums OpenClaims over uncancelled invoices only; credit notes and cancelled variations
        /// add nothing, and an empty list gives zero. For example, open claims of 100 and 50 plus a
        /// cancelled invoice with 30 give 150.
        /// </summary>
        public decimal RootConnectedInvoicesTotalOpenClaims
        {
            get
            {
                return RootConnectedFinancialProcesses.Where(pr => pr.ProcessVariation == Models.Enum.ProcessVariation.Invoice && !pr.IsCancelled).Sum(pr => pr.OpenClaims);
            }
        }

        /// <summary>
        /// N2 formats with the current culture and two decimals, so 1234.5 shows as "1,234.50"
        /// under an en-US culture.
        /// </summary>
        public string RootConnectedInvoicesTotalOpenClaimsColumn
        {
            get
            {
                return RootConnectedInvoicesTotalOpenClaims.ToString("N2");
            }
        }

        #endregion

        /// <summary>
        /// The column override repeats the property name, so the stored column is named exactly
        /// like the property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ProcessType")]
        public Models.Enum.ProcessType ProcessType
        {
            get
            {
                return _processType;
            }
            set
            {
                // The name string passed here must match the property name; renaming one without
                // the other breaks its change notification.
                this.SetPropertyField(ref _processType, value, "ProcessType");
            }
        }

        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public Models.Enum.ProcessVariation ProcessVariation
        {
            get
            {
                return _processVariation;
            }
            set
            {
                this.SetPropertyField(ref _processVariation, value, "ProcessVariation");
            }
        }

        [StorableProperty(ColumnOverrideName = "AbsenceProcessType")]
        public Models.Enum.AbsenceProcessType AbsenceProcessType
        {
            get
            {
                return _absenceProcessType;
            }
            set
            {
                this.SetPropertyField(ref _absenceProcessType, value, "AbsenceProcessType");
            }
        }

        [StorableProperty(ColumnOverrideName = "ConfirmationRevisionStatus")]
        public Models.Enum.ConfirmationRevisionStatus ConfirmationRevisionStatus
        {
            get
            {
                return _confirmationRevisionStatus;
            }
            set
            {
                this.SetPropertyField(ref _confirmationRevisionStatus, value, "ConfirmationRevisionStatus");
            }
        }

        [StorableProperty(ColumnOverrideName = "ConfirmationRevisionHashcode")]
        public string ConfirmationRevisionHashcode
        {
            get
            {
                return _confirmationRevisionHashcode;
            }
            set
            {
                this.SetPropertyField(ref _confirmationRevisionHashcode, value, "ConfirmationRevisionHashcode");
            }
        }

        [StorableProperty(ColumnOverrideName = "ConfirmationRevisionStatusTreeStep")]
        public int ConfirmationRevisionStatusTreeStep
        {
            get
            {
                return _confirmationRevisionStatusTreeStep;
            }
            set
            {
                this.SetPropertyField(ref _confirmationRevisionStatusTreeStep, value, "ConfirmationRevisionStatusTreeStep");
            }
        }

        [StorableProperty]
        public string RootProcessHashcode
        {
            get
            {
                return _rootProcessHashcode;
            }
            set
            {
                this.SetPropertyField(ref _rootProcessHashcode, value, "RootProcessHashcode");
            }
        }

        [StorableProperty]
        public string SourceProcessHashcode
        {
            get
            {
                return _sourceProcessHashcode;
            }
            set
            {
                this.SetPropertyField(ref _sourceProcessHashcode, value, "SourceProcessHashcode");
            }
        }

        [StorableProperty(ColumnOverrideName = "ProgressPrecalculated")]
        public Models.Enum.ProcessProgress ProgressPrecalculated
        {
            get
            {
                return _progressPrecalculated;
            }
            set
            {
                this.SetPropertyField(ref _progressPrecalculated, value, "ProgressPrecalculated");
            }
        }

        /// <summary>
        /// No StorableProperty attribute is attached here, unlike the neighbouring properties.
        /// </summary>
        public Models.Enum.ValidationStatus ValidationStatus
        {
            get
            {
                return _validationStatus;
            }
            set
            {
                this.SetPropertyField(ref _validationStatus, value, "ValidationStatus");
                // The setter also notifies the three derived ValidationStatusIs names, so views
                // bound to them refresh when the status changes; renaming those properties
                // requires updating these strings too.
                OnPropertyChanged("ValidationStatusIsNoErrors");
                OnPropertyChanged("ValidationStatusIsSoftErrors");
                OnPropertyChanged("ValidationStatusIsErrors");
                OnPropertyChanged("ValidationStatus");
            }
        }

        [StorableProperty]
        public bool FullyBilled
        {
            get
            {
                return _fullyBilled;
            }
            set
            {
                this.SetPropertyField(ref _fullyBilled, value, "FullyBilled");
            }
        }

        [StorableProperty]
        public bool FullyDelivered
        {
            get
            {
                return _fullyDelivered;
            }
            set
            {
                this.SetPropertyField(ref _fullyDelivered, value, "FullyDelivered");
            }
        }

        [StorableProperty]
        public string ProjectHashcode
        {
            get
            {
                return _projectHashcode;
            }
            set
            {
                this.SetPropertyField(ref _projectHashcode, value, "ProjectHashcode");
            }
        }

        [StorableProperty]
        public string ProjectPrecalculated
        {
            get
            {
                // A live Project always takes priority; its ToString replaces the stored text.
                if (Project != null)
                {
                    return Project.ToString();
                }

                // With no Project, a null or empty stored value comes back as an empty string,
                // never null.
                return string.IsNullOrEmpty(_projectPrecalculated) ? string.Empty : _projectPrecalculated;
            }
            set
            {
                // Setting this stores text only; it does not attach or clear a Project, and while
                // a Project is attached the stored value is not returned.
                this.SetPropertyField(ref _projectPrecalculated, value, "ProjectPrecalculated");
            }
        }

        [StorableProperty]
        public Project Project
        {
            get
            {
                return _project;
            }
            set
            {
                // The field is set first and the hashcode after; assigning null clears
                // ProjectHashcode as well.
                this.SetPropertyField(ref _project, value, "Project");
                // Setting ProjectHashcode directly does not update _project, so only this setter
                // keeps the two together.
                ProjectHashcode = _project != null ? _project.Hashcode : null;
            }
        }

        [StorableProperty]
        public string ExternalProjectNumber
        {
            get
            {
                return _externalProjectNumber;
            }
            set
            {
                this.SetPropertyField(ref _externalProjectNumber, value, "ExternalProjectNumber");
            }
        }
    }
}
