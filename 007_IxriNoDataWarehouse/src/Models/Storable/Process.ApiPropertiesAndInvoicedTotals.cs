/*
 * Holds the persisted process properties that an API reads, plus a few computed display strings
 * and totals built on them. Plain properties store their value through SetPropertyField. Each
 * user, cash book and warehouse reference also copies that object's Hashcode into a companion
 * string property. Invoiced totals are computed once for confirmations and orders and then cached.
 * Cost and margin totals are recomputed from loaded positions, expenditures or time trackings when
 * those are available, and otherwise return the value last assigned, typically the one loaded from
 * storage. The string "Column" properties format these values for grids and hide prices from users
 * without the READ_PRICES right.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : Generator.StorableBase, IProcessTemplateList
    {
        #region Required properties used by the API

        /// <summary>
        /// The setter also raises change notifications for the three derived
        /// IsZero/IsPartial/IsFull properties, so views bound to them refresh together with the
        /// status.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TransportArticlesDeviceAssignmentStatus")]
        public DeviceAssignmentStatus TransportArticlesDeviceAssignmentStatus
        {
            get
            {
                return _transportArticlesDeviceAssignmentStatus;
            }
            set
            {
                SetPropertyField(ref _transportArticlesDeviceAssignmentStatus, value, nameof(TransportArticlesDeviceAssignmentStatus));
                // These three notifications are raised on every set call, whatever
                // SetPropertyField does with an unchanged value, because the derived flags depend
                // only on this status.
                this.OnPropertyChanged(nameof(TransportDeviceAssignmentIsZero));
                this.OnPropertyChanged(nameof(TransportDeviceAssignmentIsPartial));
                this.OnPropertyChanged(nameof(TransportDeviceAssignmentIsFull));
            }
        }

        /// <summary>
        /// Plain stored flag with no side effects in this class.
        /// </summary>
        [StorableProperty]
        public bool UsePositionSubGroups
        {
            get { return _usePositionSubGroups; }
            set { SetPropertyField(ref _usePositionSubGroups, value, nameof(UsePositionSubGroups)); }
        }

        /// <summary>
        /// Date when the bill was collected by the person who has to pay it
        /// </summary>
        [StorableProperty]
        public DateTime? BillCollectionDate
        {
            get { return _billCollectionDate; }
            set { SetPropertyField(ref _billCollectionDate, value, nameof(BillCollectionDate)); }
        }

        /// <summary>
        /// Did the customer already receive the old packlist of this process
        /// </summary>
        [StorableProperty]
        public bool PacklistPrinted
        {
            get { return _packlistPrinted; }
            set { SetPropertyField(ref _packlistPrinted, value, nameof(PacklistPrinted)); }
        }

        /// <summary>
        /// True, if the process is flagged as predecessor in a Node Network.
        /// </summary>
        [StorableProperty]
        public bool HasForwardFollowUpConnection
        {
            get
            {
                // Without a node network the getter cannot recompute and returns whatever was last
                // assigned or loaded from storage.
                if (FollowUpProcessNodeNetwork != null)
                {
                    // Recomputed on each read: true when any non-deleted connection has this
                    // process as Node1. The backing field is written directly rather than through
                    // SetPropertyField, so the refresh itself does not go through the
                    // change-notification path. For example, one deleted and one live Node1
                    // connection yields true.
                    _hasForwardFollowUpConnection =
                        FollowUpProcessNodeNetwork.NodeConnections.Any(c =>
                            c.Node1 == this && !c.IsDeleted);
                }

                return _hasForwardFollowUpConnection;
            }
            // Assigning a value only sticks while FollowUpProcessNodeNetwork is null; once a
            // network is present the next read overwrites it from the connections.
            set { SetPropertyField(ref _hasForwardFollowUpConnection, value, nameof(HasForwardFollowUpConnection)); }
        }

        /// <summary>
        /// True, if the process is flagged as successor in a Node Network.
        /// </summary>
        [StorableProperty]
        public bool HasBackwardFollowUpConnection
        {
            get
            {
                if (FollowUpProcessNodeNetwork != null)
                {
                    // Mirror of the forward check, but it matches Node2, so it is true when this
                    // process is the successor in any non-deleted connection.
                    _hasBackwardFollowUpConnection =
                        FollowUpProcessNodeNetwork.NodeConnections.Any(c => c.Node2 == this && !c.IsDeleted);
                }

                return _hasBackwardFollowUpConnection;
            }
            // As with the forward flag, an assigned value is replaced on the next read whenever a
            // node network is attached.
            set { SetPropertyField(ref _hasBackwardFollowUpConnection, value, nameof(HasBackwardFollowUpConnection)); }
        }

        /// <summary>
        /// Stored flag; the user who set it is kept separately in ReleasedBy and
        /// ReleasedByHashcode.
        /// </summary>
        [StorableProperty]
        public bool LimitReleased
        {
            get { return _limitReleased; }
            set { SetPropertyField(ref _limitReleased, value, nameof(LimitReleased)); }
        }


        /// <summary>
        /// Normally kept in step by the ReleasedBy setter. Assigning this string directly does not
        /// change ReleasedBy, so the two can differ.
        /// </summary>
        [StorableProperty]
        public string ReleasedByHashcode
        {
            get { return _releasedByHashcode; }
            set { SetPropertyField(ref _releasedByHashcode, value, nameof(ReleasedByHashcode)); }
        }

        [StorableProperty]
        public PersonUser ReleasedBy
        {
            get { return _releasedBy; }
            set
            {
                // The hashcode is derived from the backing field as it stands after
                // SetPropertyField, so the string follows the stored user.
                SetPropertyField(ref _releasedBy, value, nameof(ReleasedBy));
                if (_releasedBy == null)
                {
                    // Clearing the user stores an empty string here, while the payment and export
                    // lock variants below store null instead.
                    ReleasedByHashcode = string.Empty;
                }
                else
                {
                    ReleasedByHashcode = _releasedBy.Hashcode;
                }
            }
        }

        [StorableProperty]
        public bool PaymentReleased
        {
            // Stored flag; the releasing user is tracked in PaymentReleasedBy and
            // PaymentReleasedByHashcode.
            get { return _paymentReleased; }
            set { SetPropertyField(ref _paymentReleased, value, nameof(PaymentReleased)); }
        }

        [StorableProperty]
        public string PaymentReleasedByHashcode
        {
            get { return _paymentReleasedByHashcode; }
            set { SetPropertyField(ref _paymentReleasedByHashcode, value, nameof(PaymentReleasedByHashcode)); }
        }

        [StorableProperty]
        public PersonUser PaymentReleasedBy
        {
            get { return _paymentReleasedBy; }
            set
            {
                // Same pattern as ReleasedBy: store the user first, then derive the hashcode
                // string from the stored field.
                SetPropertyField(ref _paymentReleasedBy, value, nameof(PaymentReleasedBy));
                if (_paymentReleasedBy == null)
                {
                    // A null user yields a null hashcode, not an empty string.
                    PaymentReleasedByHashcode = null;
                }
                else
                {
                    PaymentReleasedByHashcode = _paymentReleasedBy.Hashcode;
                }
            }
        }

        [StorableProperty]
        public bool ExportLocked
        {
            // Stored flag; ExportLockedColumn turns it into grid text, and ExportLockedBy records
            // who set it.
            get { return _exportLocked; }
            set { SetPropertyField(ref _exportLocked, value, nameof(ExportLocked)); }
        }

        [StorableProperty]
        public string ExportLockedByHashcode
        {
            get { return _exportLockedByHashcode; }
            set { SetPropertyField(ref _exportLockedByHashcode, value, nameof(ExportLockedByHashcode)); }
        }

        [StorableProperty]
        public PersonUser ExportLockedBy
        {
            get { return _exportLockedBy; }
            set
            {
                // Stores the user, then mirrors its Hashcode into ExportLockedByHashcode, or null
                // when the user is cleared.
                SetPropertyField(ref _exportLockedBy, value, nameof(ExportLockedBy));
                if (_exportLockedBy == null)
                {
                    ExportLockedByHashcode = null;
                }
                else
                {
                    ExportLockedByHashcode = _exportLockedBy.Hashcode;
                }
            }
        }

        /// <summary>
        /// Returns the 'ExportLocked' column string for DataGrid.
        /// </summary>
        public string ExportLockedColumn
        {
            get
            {
                // An unlocked process shows an empty cell. Only a locked one looks up the
                // translated text.
                var value = "";
                if (this.ExportLocked)
                {
                    // The text comes from the translation collection of the current DataCollection
                    // instance, not from TargetLanguage, so it follows the application's
                    // configuration.
                    value = DataCollection.CurrentInstance.Configuration.TranslationCollection
                       .GetTranslation("GridExportLockedColumn");
                }
                return value;
            }
        }

        /// <summary>
        /// Wurde dieser Vorgang an CrewBrain zur Erstellung des Angebotes exportiert
        /// und kann nicht nochmal zum Export eingereicht werden.
        /// </summary>
        [StorableProperty]
        public bool? CrewBrainExport
        {
            // Nullable, so this can be unset as well as true or false.
            get { return _crewBrainExport; }
            set { SetPropertyField(ref _crewBrainExport, value, nameof(CrewBrainExport)); }
        }

        /// <summary>
        /// Was this process already exported to the BELVIDOR partner API? Used for flagging and preventing double exports.
        /// </summary>
        [StorableProperty]
        public bool BelvidorPartnerExport
        {
            // Stored flag only; nothing in this class reads or enforces it.
            get { return _belvidorPartnerExport; }
            set { SetPropertyField(ref _belvidorPartnerExport, value, nameof(BelvidorPartnerExport)); }
        }

        /// <summary>
        /// Was the customer completely completely paid for the process?
        /// </summary>
        [StorableProperty]
        public bool FullyPaid
        {
            get { return _fullyPaid; }
            set { SetPropertyField(ref _fullyPaid, value, nameof(FullyPaid)); }
        }

        /// <summary>
        /// Datum der vollständigen Rechnungsbegleichnung
        /// </summary>
        [StorableProperty]
        public DateTime? FullyPaidDate
        {
            get { return _fullyPaidDate; }
            set { SetPropertyField(ref _fullyPaidDate, value, nameof(FullyPaidDate)); }
        }

        [StorableProperty(ColumnOverrideName = "TargetLanguage")]
        public TranslationCollection TargetLanguage
        {
            // Stored reference with no hashcode companion, unlike the user and warehouse
            // references.
            get { return _targetLanguage; }
            set { SetPropertyField(ref _targetLanguage, value, nameof(TargetLanguage)); }
        }

        [StorableProperty]
        public DateTime? ValidUntil
        {
            get { return _validUntil; }
            set { SetPropertyField(ref _validUntil, value, nameof(ValidUntil)); }
        }

        [StorableProperty(ColumnOverrideName = "Priority")]
        public Priority Priority
        {
            get { return _priority; }
            set { SetPropertyField(ref _priority, value, nameof(Priority)); }
        }

        public string PriorityColumn
        {
            get
            {
                // A process without a priority yields an empty string, so the grid cell stays
                // blank instead of failing on a null Name.
                if (this.Priority != null)
                {
                    return this.Priority.Name;
                }

                return string.Empty;
            }
        }

        [StorableProperty]
        public int? Probability
        {
            // Nullable, so an unset probability stays distinct from zero. No range is enforced
            // here.
            get { return _probability; }
            set { SetPropertyField(ref _probability, value, nameof(Probability)); }
        }

        [StorableProperty]
        public CycleProcess CycleProcess
        {
            // Stored reference only; no hashcode mirror or validation is done in this class.
            get { return _cycleProcess; }
            set { SetPropertyField(ref _cycleProcess, value, nameof(CycleProcess)); }
        }

        [StorableProperty]
        public string SharepointSite
        {
            // The SharePoint path and folder strings below are plain stored values with no
            // validation or composition in this class.
            get { return _sharepointSite; }
            set { SetPropertyField(ref _sharepointSite, value, nameof(SharepointSite)); }
        }

        [StorableProperty]
        public string SharepointSupplierPath
        {
            get { return _sharepointSupplierPath; }
            set { SetPropertyField(ref _sharepointSupplierPath, value, nameof(SharepointSupplierPath)); }
        }

        [StorableProperty]
        public string SharepointSupplierInquiryFolder
        {
            get { return _sharepointSupplierInquiryFolder; }
            set { SetPropertyField(ref _sharepointSupplierInquiryFolder, value, nameof(SharepointSupplierInquiryFolder)); }
        }

        [StorableProperty]
        public string SharepointSupplierOfferFolder
        {
            get { return _sharepointSupplierOfferFolder; }
            set { SetPropertyField(ref _sharepointSupplierOfferFolder, value, nameof(SharepointSupplierOfferFolder)); }
        }

        [StorableProperty]
        public string SharepointSupplierOrderFolder
        {
            get { return _sharepointSupplierOrderFolder; }
            set { SetPropertyField(ref _sharepointSupplierOrderFolder, value, nameof(SharepointSupplierOrderFolder)); }
        }

        [StorableProperty]
        public string SharepointSupplierOrderConfirmationFolder
        {
            get { return _sharepointSupplierOrderConfirmationFolder; }
            set { SetPropertyField(ref _sharepointSupplierOrderConfirmationFolder, value, nameof(SharepointSupplierOrderConfirmationFolder)); }
        }

        [StorableProperty]
        public string SharepointLogisticDocumentsPath
        {
            get { return _sharepointLogisticDocumentsPath; }
            set { SetPropertyField(ref _sharepointLogisticDocumentsPath, value, nameof(SharepointLogisticDocumentsPath)); }
        }

        [StorableProperty]
        public string SharepointDeliveryNoteFolder
        {
            get { return _sharepointDeliveryNoteFolder; }
            set { SetPropertyField(ref _sharepointDeliveryNoteFolder, value, nameof(SharepointDeliveryNoteFolder)); }
        }

        [StorableProperty]
        public string SharepointProformaFolder
        {
            get { return _sharepointProformaFolder; }
            set { SetPropertyField(ref _sharepointProformaFolder, value, nameof(SharepointProformaFolder)); }
        }

        [StorableProperty]
        public string SharepointRequiredDocumentsFolder
        {
            get { return _sharepointRequiredDocumentsFolder; }
            set { SetPropertyField(ref _sharepointRequiredDocumentsFolder, value, nameof(SharepointRequiredDocumentsFolder)); }
        }

        [StorableProperty]
        public string SharepointConstructionReportsPath
        {
            get { return _sharepointConstructionReportsPath; }
            set { SetPropertyField(ref _sharepointConstructionReportsPath, value, nameof(SharepointConstructionReportsPath)); }
        }

        [StorableProperty]
        public string SharepointConstructionReportDailyFolder
        {
            get { return _sharepointConstructionReportDailyFolder; }
            set { SetPropertyField(ref _sharepointConstructionReportDailyFolder, value, nameof(SharepointConstructionReportDailyFolder)); }
        }

        [StorableProperty]
        public string SharepointConstructionReportWeeklyFolder
        {
            get { return _sharepointConstructionReportWeeklyFolder; }
            set { SetPropertyField(ref _sharepointConstructionReportWeeklyFolder, value, nameof(SharepointConstructionReportWeeklyFolder)); }
        }

        [StorableProperty]
        public string SharepointConstructionReportMonthlyFolder
        {
            get { return _sharepointConstructionReportMonthlyFolder; }
            set { SetPropertyField(ref _sharepointConstructionReportMonthlyFolder, value, nameof(SharepointConstructionReportMonthlyFolder)); }
        }

        [StorableProperty]
        public string SharepointConstructionReportDelayFolder
        {
            get { return _sharepointConstructionReportDelayFolder; }
            set { SetPropertyField(ref _sharepointConstructionReportDelayFolder, value, nameof(SharepointConstructionReportDelayFolder)); }
        }

        [StorableProperty]
        public string SharepointPositionlistPath
        {
            get { return _sharepointPositionlistPath; }
            set { SetPropertyField(ref _sharepointPositionlistPath, value, nameof(SharepointPositionlistPath)); }
        }

        [StorableProperty]
        public string SharepointMsProjectPath
        {
            get { return _sharepointMsProjectPath; }
            set { SetPropertyField(ref _sharepointMsProjectPath, value, nameof(SharepointMsProjectPath)); }
        }

        [StorableProperty]
        public string CashBookHashcode
        {
            // Normally written by the CashBook setter. Setting it directly does not load or change
            // CashBook.
            get => _cashBookHashcode;
            set => SetPropertyField(ref _cashBookHashcode, value, nameof(CashBookHashcode));
        }

        [StorableProperty]
        public CashBook CashBook
        {
            get => _cashBook;
            set
            {
                // The hashcode is copied only when a cash book is present and its Hashcode is
                // non-empty. A cash book with an empty Hashcode therefore leaves CashBookHashcode
                // null, the same as clearing the cash book.
                SetPropertyField(ref _cashBook, value, nameof(CashBook));
                if (_cashBook != null && !string.IsNullOrEmpty(_cashBook.Hashcode))
                    CashBookHashcode = _cashBook.Hashcode;
                else
                    CashBookHashcode = null;
            }
        }

        [StorableProperty]
        public int AdditionalCollectingOffersDays
        {
            // Plain stored integer; no range check is applied here.
            get => _additionalCollectingOffersDays;
            set => SetPropertyField(ref _additionalCollectingOffersDays, value, nameof(AdditionalCollectingOffersDays));
        }

        [StorableProperty]
        public bool EnableOrderWorkflowBypass
        {
            // Stored flag only; nothing in this class acts on it.
            get { return _enableOrderWorkflowBypass; }
            set { SetPropertyField(ref _enableOrderWorkflowBypass, value, nameof(EnableOrderWorkflowBypass)); }
        }

        [StorableProperty]
        public string SourceWarehouseHashcode
        {
            // Kept in step by the SourceWarehouse setter. Assigning it alone leaves
            // SourceWarehouse untouched.
            get { return _sourceWarehouseHashcode; }
            set { SetPropertyField(ref _sourceWarehouseHashcode, value, nameof(SourceWarehouseHashcode)); }
        }

        [StorableProperty]
        public Warehouse SourceWarehouse
        {
            get { return _sourceWarehouse; }
            set
            {
                // Store the warehouse first, then mirror its Hashcode. Clearing it writes an empty
                // string rather than null.
                SetPropertyField(ref _sourceWarehouse, value, nameof(SourceWarehouse));
                if (_sourceWarehouse != null)
                {
                    SourceWarehouseHashcode = _sourceWarehouse.Hashcode;
                }
                else
                {
                    SourceWarehouseHashcode = string.Empty;
                }
            }
        }

        [StorableProperty]
        public string TargetWarehouseHashcode
        {
            // Companion of TargetWarehouse, set by its setter in the same way as the source
            // warehouse pair.
            get { return _targetWarehouseHashcode; }
            set { SetPropertyField(ref _targetWarehouseHashcode, value, nameof(TargetWarehouseHashcode)); }
        }

        [StorableProperty]
        public Warehouse TargetWarehouse
        {
            get { return _targetWarehouse; }
            set
            {
                // Same ordering as SourceWarehouse: the object is stored, then the hashcode is
                // derived, with an empty string for a cleared warehouse.
                SetPropertyField(ref _targetWarehouse, value, nameof(TargetWarehouse));
                if (_targetWarehouse != null)
                {
                    TargetWarehouseHashcode = _targetWarehouse.Hashcode;
                }
                else
                {
                    TargetWarehouseHashcode = string.Empty;
                }
            }
        }

        /// <summary>
        /// The number of the offer to which this confirmation belongs to.
        /// </summary>
        [StorableProperty]
        public string OfferIdentifier
        {
            // Plain stored string; no lookup of the referenced offer happens here.
            get { return _offerIdentifier; }
            set { SetPropertyField(ref _offerIdentifier, value, nameof(OfferIdentifier)); }
        }

        /// <summary>
        /// The number of the confirmation to which this confirmation belongs to
        /// </summary>
        [StorableProperty]
        public string ConfirmationIdentifier
        {
            get
            {
                // Lazy backfill. A confirmation with an Identifier but no stored confirmation
                // identifier adopts its own Identifier on first read. Other variations, or a
                // confirmation without an Identifier, return the stored value unchanged.
                if (string.IsNullOrEmpty(_confirmationIdentifier)
                    && this.ProcessVariation == ProcessVariation.Confirmation
                    && !string.IsNullOrEmpty(this.Identifier))
                {
                    // Assigns through the property setter, not the field, so the backfill goes
                    // through SetPropertyField like any normal edit. Reading this property can
                    // therefore change the object.
                    this.ConfirmationIdentifier = this.Identifier;
                }
                return _confirmationIdentifier;
            }
            set { SetPropertyField(ref _confirmationIdentifier, value, nameof(ConfirmationIdentifier)); }
        }

        [StorableProperty]
        public DateTime? InvoiceDueDateOverwritten
        {
            // Stored override date only; nothing in this class compares it with a computed due
            // date.
            get { return _invoiceDueDateOverwritten; }
            set { SetPropertyField(ref _invoiceDueDateOverwritten, value, nameof(InvoiceDueDateOverwritten)); }
        }

        [StorableProperty]
        public decimal? TotalInvoicedGrossPrecalculated
        {
            get
            {
                // Invoiced totals exist only for confirmations and orders. Every other variation
                // reads null, even when a value was assigned through the setter.
                if (this.ProcessVariation == ProcessVariation.Confirmation ||
                    this.ProcessVariation == ProcessVariation.Order)
                {
                    // The sum is computed once and cached in the field. Later reads reuse it until
                    // the setter assigns a new value, and assigning null forces a fresh
                    // calculation on the next read.
                    if (!_totalInvoicedGrossPrecalculated.HasValue)
                    {
                        // The cache is filled by writing the field directly, so the first
                        // computation does not pass through SetPropertyField.
                        _totalInvoicedGrossPrecalculated =
                            ProcessController.CalculateInvoicedSumGross(DataCollection.CurrentInstance, this);
                    }

                    return _totalInvoicedGrossPrecalculated.Value;
                }

                return null;
            }
            // The setter stores the value as given. For confirmations and orders a non-null value
            // replaces the cached result and is returned unchanged.
            set { SetPropertyField(ref _totalInvoicedGrossPrecalculated, value, nameof(TotalInvoicedGrossPrecalculated)); }
        }

        public string TotalInvoicedGrossPrecalculatedColumn
        {
            get
            {
                string value = string.Empty;
                // The null check runs first, so reading this column can trigger the invoiced-sum
                // calculation even for users who lack the right. Both PROCESS/READ_PRICES and a
                // non-null total are needed to show a number.
                if (this.TotalInvoicedGrossPrecalculated != null
                    && UserRightsController.ProoveUserRight(Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    // "N2" uses the current culture with two decimals and group separators. For
                    // example, 1234.5 becomes "1,234.50" under an English culture.
                    value = this.TotalInvoicedGrossPrecalculated.Value.ToString("N2");
                }

                return value;
            }
        }

        public decimal? TotalInvoicedGrossPrecalculatedNormalized
        {
            get
            {
                // Null whenever the gross total is null, which includes every process that is
                // neither a confirmation nor an order.
                if (this.TotalInvoicedGrossPrecalculated != null)
                {
                    // Converts the gross total with this process's CurrencyExchangeFactor. The
                    // result is computed on each read and has no backing field.
                    return CalculationController.CalculateExchangePrice(this.TotalInvoicedGrossPrecalculated.Value,
                        this.CurrencyExchangeFactor);
                }

                return null;
            }
        }

        public string TotalInvoicedGrossPrecalculatedNormalizedColumn
        {
            get
            {
                string value = string.Empty;
                // Same rule as the plain gross column: blank unless a normalized total exists and
                // the current user holds PROCESS/READ_PRICES.
                if (this.TotalInvoicedGrossPrecalculatedNormalized != null
                    && UserRightsController.ProoveUserRight(Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    value = this.TotalInvoicedGrossPrecalculatedNormalized.Value.ToString("N2");
                }

                return value;
            }
        }


        [StorableProperty]
        public decimal? TotalInvoicedNetPrecalculated
        {
            get
            {
                // Net counterpart of the gross total, with the same variation rule and cache
                // behaviour, backed by its own field.
                if (this.ProcessVariation == ProcessVariation.Confirmation ||
                    this.ProcessVariation == ProcessVariation.Order)
                {
                    if (!_totalInvoicedNetPrecalculated.HasValue)
                    {
                        // Computed once by ProcessController and cached. Assigning null through
                        // the setter clears the cache for the next read.
                        _totalInvoicedNetPrecalculated =
                            ProcessController.CalculateInvoicedSumNet(DataCollection.CurrentInstance, this);
                    }

                    return _totalInvoicedNetPrecalculated.Value;
                }

                return null;
            }
            set { SetPropertyField(ref _totalInvoicedNetPrecalculated, value, nameof(TotalInvoicedNetPrecalculated)); }
        }

        public string TotalInvoicedNetPrecalculatedColumn
        {
            get
            {
                string value = string.Empty;
                // Blank unless a net total exists and the user holds PROCESS/READ_PRICES. The null
                // check may trigger the net calculation first.
                if (this.TotalInvoicedNetPrecalculated != null
                    && UserRightsController.ProoveUserRight(Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    value = this.TotalInvoicedNetPrecalculated.Value.ToString("N2");
                }

                return value;
            }
        }

        public decimal? TotalInvoicedNetPrecalculatedNormalized
        {
            get
            {
                // Null for any process whose net total is null. Otherwise it is converted with
                // CurrencyExchangeFactor on each read.
                if (this.TotalInvoicedNetPrecalculated != null)
                {
                    return CalculationController.CalculateExchangePrice(this.TotalInvoicedNetPrecalculated.Value,
                        this.CurrencyExchangeFactor);
                }

                return null;
            }
        }

        public string TotalInvoicedNetPrecalculatedNormalizedColumn
        {
            get
            {
                var value = string.Empty;
                // Same visibility rule as the other price columns: both a value and the
                // READ_PRICES right are required.
                if (this.TotalInvoicedNetPrecalculatedNormalized != null
                    && UserRightsController.ProoveUserRight(Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    value = this.TotalInvoicedNetPrecalculatedNormalized.Value.ToString("N2");
                }

                return value;
            }
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal CalculatedTotalPurchasingPriceNormalizedNetPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // Positions are used when the list exists and is either marked loaded or
                // non-empty. So a loaded but empty list recomputes over zero positions, while an
                // unloaded empty list returns the stored value.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    thisValue = CalculateCalculatedPurchasingPriceNormalized(Positions);
                }
                else
                {
                    // Fallback when positions are not available: the value assigned by the setter,
                    // typically the one loaded from storage.
                    thisValue = _calculatedTotalPurchasingPriceNormalizedNetPrecalculated;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _calculatedTotalPurchasingPriceNormalizedNetPrecalculated, value,
                nameof(CalculatedTotalPurchasingPriceNormalizedNetPrecalculated));
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal TotalPurchasingPriceNormalizedNetPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // Same availability rule as the calculated variant, but it uses
                // CalculatePurchasingPriceNormalized. The two purchasing totals therefore come
                // from different calculations over the same positions.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    thisValue = CalculatePurchasingPriceNormalized(Positions);
                }
                else
                {
                    thisValue = _totalPurchasingPriceNormalizedNetPrecalculated;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _totalPurchasingPriceNormalizedNetPrecalculated, value,
                nameof(TotalPurchasingPriceNormalizedNetPrecalculated));
        }

        /// <summary>
        /// This property is calculated on the fly because expenditures are the precise data base for this property
        /// It should stay updated thorugh save mechanisms
        /// </summary>
        [StorableProperty]
        public decimal TotalExpendituresSumNetPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // Unlike the position-based totals, only a non-empty list triggers recomputation.
                // An empty expenditure list always falls back to the stored value.
                if (Expenditures != null && Expenditures.Count > 0)
                {
                    // Deleted expenditures are excluded. For example, entries of 100 and 50 with
                    // the 50 marked deleted sum to 100. If every entry is deleted the result is 0,
                    // not the stored value.
                    thisValue = Expenditures.Where(exx => !exx.IsDeleted).Sum(exp => exp.PurchasingPriceNormalized);
                }
                else
                {
                    // Used when expenditures are null or empty; holds whatever the setter last
                    // assigned.
                    thisValue = _totalExpendituresSumNetPrecalculated;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _totalExpendituresSumNetPrecalculated, value, nameof(TotalExpendituresSumNetPrecalculated));
        }
        
        /// <summary>
        /// This property is calculated on the fly because timeTrackings are the precise data base for this property
        /// It should stay updated thorugh save mechanisms
        /// </summary>
        [StorableProperty]
        public decimal TotalPersonnelCostsNetPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // Archived processes return the stored value. All others are recomputed on every
                // read.
                if (!IsArchived)
                {
                    // Scans every time tracking of the current DataCollection instance and keeps
                    // those whose process Hashcode equals this one. Trackings without a process
                    // are skipped by the null-conditional access. The cost of each read grows with
                    // the total number of trackings.
                    thisValue = CalculateSubtotalPersonnelCosts(DataCollection.CurrentInstance.TimeTrackings.Where(tt => tt.Process?.Hashcode == this.Hashcode));
                }
                else
                {
                    thisValue = _totalPersonnelCostsNetPrecalculated;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _totalPersonnelCostsNetPrecalculated, value, nameof(TotalPersonnelCostsNetPrecalculated));
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal CalculatedTotalContributionMarginPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // Same position availability rule as the purchasing totals. Reading this value
                // also reads the calculated purchasing price, expenditure sum and personnel costs,
                // so it inherits their recomputation and the time tracking scan.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    // The margin combines the positions, the process discount and three cost
                    // totals: calculated purchasing price, non-deleted expenditures and personnel
                    // costs. Each cost total is read through its own getter with its own fallback
                    // rule.
                    thisValue = CalculateCalculatedContributionMarge(Positions,
                        ProcessDiscount,
                        this.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated,
                        TotalExpendituresSumNetPrecalculated,
                        TotalPersonnelCostsNetPrecalculated
                       );
                }
                else
                {
                    // Fallback when positions are unavailable. The cost totals are not consulted
                    // at all in this branch.
                    thisValue = _calculatedTotalContributionMarginPrecalculated;
                }
                return thisValue;
            }
             set => SetPropertyField(ref _calculatedTotalContributionMarginPrecalculated, value, nameof(CalculatedTotalContributionMarginPrecalculated));
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal CalculatedTotalContributionMarginPrecalculatedFactor
        {
            get
            {
                decimal thisValue = new decimal();
                // Uses the same inputs as CalculatedTotalContributionMarginPrecalculated but
                // returns the factor form from CalculateCalculatedContributionMargeFactor. Each
                // read evaluates all three cost getters again.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    thisValue = CalculateCalculatedContributionMargeFactor(Positions,
                        ProcessDiscount, this.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated, TotalExpendituresSumNetPrecalculated, TotalPersonnelCostsNetPrecalculated);
                }
                else
                {
                    thisValue = _calculatedTotalContributionMarginPrecalculatedFactor;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _calculatedTotalContributionMarginPrecalculatedFactor, value,
                nameof(CalculatedTotalContributionMarginPrecalculatedFactor));
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal TotalContributionMarginPrecalculated
        {
            get
            {
                decimal thisValue = new decimal();
                // This margin uses only the positions, the discount and
                // TotalPurchasingPriceNormalizedNetPrecalculated. Expenditures and personnel costs
                // do not enter it, unlike the calculated margin.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    thisValue = CalculateContributionMarge(Positions, ProcessDiscount, this.TotalPurchasingPriceNormalizedNetPrecalculated);
                }
                else
                {
                    thisValue = _totalContributionMarginPrecalculated;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _totalContributionMarginPrecalculated, value, nameof(TotalContributionMarginPrecalculated));
        }

        /// <summary>
        /// This property is calculated by positions and saved to the database if previously loaded.
        /// </summary>
        [StorableProperty]
        public decimal TotalContributionMarginPrecalculatedFactor
        {
            get
            {
                decimal thisValue = new decimal();
                // Factor form of TotalContributionMarginPrecalculated with the same inputs and the
                // same fallback to the stored value.
                if (Positions != null && (this.PositionsLoaded || Positions.Count > 0))
                {
                    thisValue = CalculateContributionMargeFactor(Positions, ProcessDiscount, this.TotalPurchasingPriceNormalizedNetPrecalculated);
                }
                else
                {
                    thisValue = _totalContributionMarginPrecalculatedFactor;
                }
                return thisValue;
            }
            set => SetPropertyField(ref _totalContributionMarginPrecalculatedFactor, value, nameof(TotalContributionMarginPrecalculatedFactor));
        }

        [StorableProperty]
        public bool ReleasedForFAExport
        {
            // The three release flags below are plain stored values; nothing in this class sets or
            // checks them.
            get { return _releasedForFAExport; }
            set { SetPropertyField(ref _releasedForFAExport, value, nameof(ReleasedForFAExport)); }
        }

        [StorableProperty]
        public bool ReleasedForStorageMonitors
        {
            get { return _releasedForStorageMonitors; }
            set { SetPropertyField(ref _releasedForStorageMonitors, value, nameof(ReleasedForStorageMonitors)); }
        }

        [StorableProperty]
        public bool ReleasedForInvoice
        {
            get { return _releasedForInvoice; }
            set { SetPropertyField(ref _releasedForInvoice, value, nameof(ReleasedForInvoice)); }
        }

        #endregion
    }
}
