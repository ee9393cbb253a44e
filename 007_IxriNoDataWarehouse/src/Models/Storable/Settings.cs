/*
 * Maps the single settings row to typed properties. Most StorableProperty members are one column
 * each, written through SetPropertyField, and references are kept as override-named columns or
 * object associations. DefaultUnitFormat, DefaultDecimalsFormat, StmSmtp and TimeRequestSmtp are
 * derived from stored columns and have none of their own. Load fills this instance from the store,
 * Update saves the two text settings and then the row, and UpdateD and the UpdateDefault methods
 * write one column each. The GetDefault methods prefer a per-process-type entry in the shared
 * collections and fall back to the row's general default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The program-wide settings: the single row of sys_settings, held by
    /// DataCollection.IxriNoSettings. The settings window changes the properties and then calls
    /// Update; Load reads the row again.
    /// </summary>
    [StorableClass(TableName = "sys_settings")]
    public class Settings : StorableBase, INetworkPathSettings
    {
        /// <summary>
        /// Passed as the version of a GridColumnRepresentative; Standard is the default version 1.
        /// </summary>
        public enum ColumnRepresentative
        {
            /// <summary>
            /// The values are numbered explicitly, so reordering the members keeps the numbers
            /// callers pass. default(ColumnRepresentative) is 0, which matches none of the three.
            /// </summary>
            Standard = 1,
            RepresentOptional = 2,
            Represent = 3
        }

        /// <summary>
        /// Static, so it is shared by every Settings instance and set from outside. While it is
        /// null, DefaultUnitFormat falls back to the configuration type's shared Instance.
        /// </summary>
        public static Configuration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Decrypts a value stored with Encrypter.EncryptString (passwords and client secrets of
        /// mail accounts).
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            // Static, so it can be used before any settings row has been loaded.
            return Encrypter.DecryptString(cipherText);
        }

        #region Prop

        #region Localization and workflow

        /// <summary>
        /// Stored in the DefaultUILanguage column. The explicit name equals the property name, so
        /// renaming the property keeps the column as it is.
        /// </summary>
        private TranslationCollection _defaultUILanguage;
        [StorableProperty(ColumnOverrideName = "DefaultUILanguage")]
        public TranslationCollection DefaultUILanguage
        { get => _defaultUILanguage; set => SetPropertyField(ref _defaultUILanguage, value); }

        /// <summary>
        /// A Currency reference in its own override-named column. It is null until it is set or
        /// loaded.
        /// </summary>
        private Currency _defaultCurrency;
        [StorableProperty(ColumnOverrideName = "DefaultCurrency")]
        public Currency DefaultCurrency
        { get => _defaultCurrency; set => SetPropertyField(ref _defaultCurrency, value); }

        /// <summary>
        /// A Country reference, mapped like DefaultCurrency. It is null on a new instance.
        /// </summary>
        private Country _defaultCountry;
        [StorableProperty(ColumnOverrideName = "DefaultCountry")]
        public Country DefaultCountry
        { get => _defaultCountry; set => SetPropertyField(ref _defaultCountry, value); }

        /// <summary>
        /// A PricePresentation reference in the DefaultPricePresentation column.
        /// </summary>
        private PricePresentation _defaultPricePresentation;
        [StorableProperty(ColumnOverrideName = "DefaultPricePresentation")]
        public PricePresentation DefaultPricePresentation
        { get => _defaultPricePresentation; set => SetPropertyField(ref _defaultPricePresentation, value); }

        /// <summary>
        /// Read by DefaultDecimalsFormat. For example, 0 gives "N0", which prints 1234.56 as 1,235
        /// in an en-US culture, and 3 gives "N3". No range check is made here.
        /// </summary>
        private int _defaultDecimals;
        [StorableProperty]
        public int DefaultDecimals
        { get => _defaultDecimals; set => SetPropertyField(ref _defaultDecimals, value); }

        /// <summary>
        /// A plain int with no unit or range check in this class. It holds 0 until Load reads the
        /// row.
        /// </summary>
        private int _globalScanTimeout;
        [StorableProperty]
        public int GlobalScanTimeout
        { get => _globalScanTimeout; set => SetPropertyField(ref _globalScanTimeout, value); }

        /// <summary>
        /// Like every bool flag in this class, it is false on a new instance until Load or a setter
        /// changes it.
        /// </summary>
        private bool _translationUseDefaultValueFallback;
        [StorableProperty]
        public bool TranslationUseDefaultValueFallback
        { get => _translationUseDefaultValueFallback; set => SetPropertyField(ref _translationUseDefaultValueFallback, value); }

        /// <summary>
        /// This flag and TentConfigurator are separate columns. Nothing here makes them exclusive.
        /// </summary>
        private bool _caseConfigurator;
        [StorableProperty]
        public bool CaseConfigurator
        { get => _caseConfigurator; set => SetPropertyField(ref _caseConfigurator, value); }

        private bool _tentConfigurator;
        [StorableProperty]
        public bool TentConfigurator
        { get => _tentConfigurator; set => SetPropertyField(ref _tentConfigurator, value); }

        /// <summary>
        /// Stored independently of the export and validation flags further down.
        /// </summary>
        private bool _dataWarehouseExport;
        [StorableProperty]
        public bool DataWarehouseExport
        { get => _dataWarehouseExport; set => SetPropertyField(ref _dataWarehouseExport, value); }

        private bool _restrictTransportPlanning;
        [StorableProperty]
        public bool RestrictTransportPlanning
        { get => _restrictTransportPlanning; set => SetPropertyField(ref _restrictTransportPlanning, value); }

        /// <summary>
        /// Whole weeks are implied only by the name. Any int, zero or negative included, is stored
        /// as set.
        /// </summary>
        private int _offerAvailabilityWeeks;
        [StorableProperty]
        public int OfferAvailabilityWeeks
        { get => _offerAvailabilityWeeks; set => SetPropertyField(ref _offerAvailabilityWeeks, value); }

        /// <summary>
        /// Like OfferAvailabilityWeeks, it is not clamped here.
        /// </summary>
        private int _creditLimitCheckWeeks;
        [StorableProperty]
        public int CreditLimitCheckWeeks
        { get => _creditLimitCheckWeeks; set => SetPropertyField(ref _creditLimitCheckWeeks, value); }

        /// <summary>
        /// Nullable, so null means no start is stored, which is distinct from DateTime.MinValue.
        /// </summary>
        private DateTime? _businessYearStart;
        [StorableProperty]
        public DateTime? BusinessYearStart
        { get => _businessYearStart; set => SetPropertyField(ref _businessYearStart, value); }

        private bool _automateOfferReminder;
        [StorableProperty]
        public bool AutomateOfferReminder
        { get => _automateOfferReminder; set => SetPropertyField(ref _automateOfferReminder, value); }

        /// <summary>
        /// A copy-related flag, separate from AskWorkingDaysOnProcessCopy below. Each is read on
        /// its own.
        /// </summary>
        private bool _updateProcessDateOnCopy;
        [StorableProperty]
        public bool UpdateProcessDateOnCopy
        { get => _updateProcessDateOnCopy; set => SetPropertyField(ref _updateProcessDateOnCopy, value); }

        /// <summary>
        /// Seven flags follow, one per process kind: service, selling, rental, charter, purchase,
        /// installation and manufacturing. Each is its own column, with no shared switch.
        /// </summary>
        private bool _forceEditNoteForServiceProcesses;
        [StorableProperty]
        public bool ForceEditNoteForServiceProcesses
        { get => _forceEditNoteForServiceProcesses; set => SetPropertyField(ref _forceEditNoteForServiceProcesses, value); }

        private bool _forceEditNoteForSellingProcesses;
        [StorableProperty]
        public bool ForceEditNoteForSellingProcesses
        { get => _forceEditNoteForSellingProcesses; set => SetPropertyField(ref _forceEditNoteForSellingProcesses, value); }

        private bool _forceEditNoteForRentalProcesses;
        [StorableProperty]
        public bool ForceEditNoteForRentalProcesses
        { get => _forceEditNoteForRentalProcesses; set => SetPropertyField(ref _forceEditNoteForRentalProcesses, value); }

        private bool _forceEditNoteForCharterProcesses;
        [StorableProperty]
        public bool ForceEditNoteForCharterProcesses
        { get => _forceEditNoteForCharterProcesses; set => SetPropertyField(ref _forceEditNoteForCharterProcesses, value); }

        private bool _forceEditNoteForPurchaseProcesses;
        [StorableProperty]
        public bool ForceEditNoteForPurchaseProcesses
        { get => _forceEditNoteForPurchaseProcesses; set => SetPropertyField(ref _forceEditNoteForPurchaseProcesses, value); }

        private bool _forceEditNoteForInstallationProcesses;
        [StorableProperty]
        public bool ForceEditNoteForInstallationProcesses
        { get => _forceEditNoteForInstallationProcesses; set => SetPropertyField(ref _forceEditNoteForInstallationProcesses, value); }

        private bool _forceEditNoteForManufacturingProcesses;
        [StorableProperty]
        public bool ForceEditNoteForManufacturingProcesses
        { get => _forceEditNoteForManufacturingProcesses; set => SetPropertyField(ref _forceEditNoteForManufacturingProcesses, value); }

        /// <summary>
        /// Stored independently of RevisionSuffix. This class does not tie the two together.
        /// </summary>
        private bool _automaticOfferRevisioning;
        [StorableProperty]
        public bool AutomaticOfferRevisioning
        { get => _automaticOfferRevisioning; set => SetPropertyField(ref _automaticOfferRevisioning, value); }

        /// <summary>
        /// A string column that is null until set or loaded.
        /// </summary>
        private string _revisionSuffix;
        [StorableProperty]
        public string RevisionSuffix
        { get => _revisionSuffix; set => SetPropertyField(ref _revisionSuffix, value); }

        /// <summary>
        /// A non-nullable DateTime, so a new instance holds DateTime.MinValue until Load.
        /// </summary>
        private DateTime _workingDaysDefaultStartTime;
        [StorableProperty]
        public DateTime WorkingDaysDefaultStartTime
        { get => _workingDaysDefaultStartTime; set => SetPropertyField(ref _workingDaysDefaultStartTime, value); }

        /// <summary>
        /// Set independently of WorkingDaysDefaultStartTime. Nothing here orders the two.
        /// </summary>
        private DateTime _workingDaysDefaultEndTime;
        [StorableProperty]
        public DateTime WorkingDaysDefaultEndTime
        { get => _workingDaysDefaultEndTime; set => SetPropertyField(ref _workingDaysDefaultEndTime, value); }

        /// <summary>
        /// A count in an int column. Neither this nor the end value below is range-checked here.
        /// </summary>
        private int _workingDaysDefaultStartPackingDays;
        [StorableProperty]
        public int WorkingDaysDefaultStartPackingDays
        { get => _workingDaysDefaultStartPackingDays; set => SetPropertyField(ref _workingDaysDefaultStartPackingDays, value); }

        private int _workingDaysDefaultEndPackingDays;
        [StorableProperty]
        public int WorkingDaysDefaultEndPackingDays
        { get => _workingDaysDefaultEndPackingDays; set => SetPropertyField(ref _workingDaysDefaultEndPackingDays, value); }

        /// <summary>
        /// Separate from UpdateProcessDateOnCopy above.
        /// </summary>
        private bool _askWorkingDaysOnProcessCopy;
        [StorableProperty]
        public bool AskWorkingDaysOnProcessCopy
        { get => _askWorkingDaysOnProcessCopy; set => SetPropertyField(ref _askWorkingDaysOnProcessCopy, value); }

        /// <summary>
        /// Stored independently of the six status references that follow.
        /// </summary>
        private bool _automaticProcessStatus;
        [StorableProperty]
        public bool AutomaticProcessStatus
        { get => _automaticProcessStatus; set => SetPropertyField(ref _automaticProcessStatus, value); }

        /// <summary>
        /// Six ProcessStatus references follow, one each for archive, cancel, partial invoice,
        /// invoice, partial delivery note and delivery note. Each is in a column named explicitly
        /// after its property.
        /// </summary>
        private ProcessStatus _processStatusAfterArchive;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterArchive")]
        public ProcessStatus ProcessStatusAfterArchive
        { get => _processStatusAfterArchive; set => SetPropertyField(ref _processStatusAfterArchive, value); }

        /// <summary>
        /// This is the cancel entry. A null reference is stored as null.
        /// </summary>
        private ProcessStatus _processStatusAfterCancel;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterCancel")]
        public ProcessStatus ProcessStatusAfterCancel
        { get => _processStatusAfterCancel; set => SetPropertyField(ref _processStatusAfterCancel, value); }

        /// <summary>
        /// The partial invoice and full invoice statuses are separate columns and may differ.
        /// </summary>
        private ProcessStatus _processStatusAfterPartialInvoice;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterPartialInvoice")]
        public ProcessStatus ProcessStatusAfterPartialInvoice
        { get => _processStatusAfterPartialInvoice; set => SetPropertyField(ref _processStatusAfterPartialInvoice, value); }

        private ProcessStatus _processStatusAfterInvoice;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterInvoice")]
        public ProcessStatus ProcessStatusAfterInvoice
        { get => _processStatusAfterInvoice; set => SetPropertyField(ref _processStatusAfterInvoice, value); }

        /// <summary>
        /// The delivery note pair mirrors the invoice pair above.
        /// </summary>
        private ProcessStatus _processStatusAfterPartialDeliveryNote;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterPartialDeliveryNote")]
        public ProcessStatus ProcessStatusAfterPartialDeliveryNote
        { get => _processStatusAfterPartialDeliveryNote; set => SetPropertyField(ref _processStatusAfterPartialDeliveryNote, value); }

        private ProcessStatus _processStatusAfterDeliveryNote;
        [StorableProperty(ColumnOverrideName = "ProcessStatusAfterDeliveryNote")]
        public ProcessStatus ProcessStatusAfterDeliveryNote
        { get => _processStatusAfterDeliveryNote; set => SetPropertyField(ref _processStatusAfterDeliveryNote, value); }

        /// <summary>
        /// Written through SetPropertyField like the other columns. DefaultUnitFormat reads and
        /// writes only this field.
        /// </summary>
        private int _defaultUnitFormatNumericValue;
        /// <summary>
        /// The DefaultUnitFormat column holds the NumericValue of the format (0 metric, 1 US
        /// customary); DefaultUnitFormat maps it to the shared UnitFormat instance.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DefaultUnitFormat")]
        public int DefaultUnitFormatNumericValue
        { get => _defaultUnitFormatNumericValue; set => SetPropertyField(ref _defaultUnitFormatNumericValue, value); }

        /// <summary>
        /// Not a column itself. Each read resolves the stored number afresh, and each write stores
        /// only the number.
        /// </summary>
        public UnitFormat DefaultUnitFormat
        {
            // Configuration here is the static property of this class, and
            // Models.Config.Configuration.Instance is used when it is null. For example, with no
            // static Configuration and a stored 1, the result is
            // GetUnitFormat(Configuration.Instance, 1).
            get => UnitFormat.GetUnitFormat(Configuration ?? Models.Config.Configuration.Instance, DefaultUnitFormatNumericValue);
            // Setting a format whose NumericValue is 1 stores 1, and setting null stores 0.
            set => DefaultUnitFormatNumericValue = value != null ? value.NumericValue : 0;
        }

        /// <summary>
        /// Format string for amounts with the configured number of decimals, e.g. "N2".
        /// </summary>
        public string DefaultDecimalsFormat
        { get => "N" + DefaultDecimals; }

        #endregion Localization and workflow

        #region Validation and export

        /// <summary>
        /// There is a general flag plus two variants below, one for offers and inquiries and one
        /// for confirmations and orders. All three are separate columns, and this class does not
        /// combine them.
        /// </summary>
        private bool _allowProcessExportDespiteValidationErrors;
        [StorableProperty]
        public bool AllowProcessExportDespiteValidationErrors
        { get => _allowProcessExportDespiteValidationErrors; set => SetPropertyField(ref _allowProcessExportDespiteValidationErrors, value); }

        private bool _allowProcessExportDespiteValidationErrorsOffersInquiries;
        [StorableProperty]
        public bool AllowProcessExportDespiteValidationErrorsOffersInquiries
        { get => _allowProcessExportDespiteValidationErrorsOffersInquiries; set => SetPropertyField(ref _allowProcessExportDespiteValidationErrorsOffersInquiries, value); }

        private bool _allowProcessExportDespiteValidationErrorsConfirmationsOrders;
        [StorableProperty]
        public bool AllowProcessExportDespiteValidationErrorsConfirmationsOrders
        { get => _allowProcessExportDespiteValidationErrorsConfirmationsOrders; set => SetPropertyField(ref _allowProcessExportDespiteValidationErrorsConfirmationsOrders, value); }

        /// <summary>
        /// A display flag, separate from the three export permissions above.
        /// </summary>
        private bool _showValidationMessageOnExport;
        [StorableProperty]
        public bool ShowValidationMessageOnExport
        { get => _showValidationMessageOnExport; set => SetPropertyField(ref _showValidationMessageOnExport, value); }

        /// <summary>
        /// Stored as a plain flag. Deletion code elsewhere must read it.
        /// </summary>
        private bool _lockDeleteExportedConfirmations;
        [StorableProperty]
        public bool LockDeleteExportedConfirmations
        { get => _lockDeleteExportedConfirmations; set => SetPropertyField(ref _lockDeleteExportedConfirmations, value); }

        /// <summary>
        /// Separate from ReminderToNotice and ValidateReminder further down.
        /// </summary>
        private bool _reminderEscalationWorkflow;
        [StorableProperty]
        public bool ReminderEscalationWorkflow
        { get => _reminderEscalationWorkflow; set => SetPropertyField(ref _reminderEscalationWorkflow, value); }

        /// <summary>
        /// Property names are used as written, spelling included, wherever they are matched by
        /// name, as UpdateProperty does.
        /// </summary>
        private bool _validatePostionHasAccount;
        [StorableProperty]
        public bool ValidatePostionHasAccount
        { get => _validatePostionHasAccount; set => SetPropertyField(ref _validatePostionHasAccount, value); }

        private bool _validatePostionHasCostCenter;
        [StorableProperty]
        public bool ValidatePostionHasCostCenter
        { get => _validatePostionHasCostCenter; set => SetPropertyField(ref _validatePostionHasCostCenter, value); }

        /// <summary>
        /// Each Validate flag from here on is its own bool column. This class only stores them, and
        /// all are false until Load.
        /// </summary>
        private bool _validateDrivers;
        [StorableProperty]
        public bool ValidateDrivers
        { get => _validateDrivers; set => SetPropertyField(ref _validateDrivers, value); }

        private bool _validatePersonInstances;
        [StorableProperty]
        public bool ValidatePersonInstances
        { get => _validatePersonInstances; set => SetPropertyField(ref _validatePersonInstances, value); }

        private bool _validatePaymentTerms;
        [StorableProperty]
        public bool ValidatePaymentTerms
        { get => _validatePaymentTerms; set => SetPropertyField(ref _validatePaymentTerms, value); }

        private bool _validateIsBlocked;
        [StorableProperty]
        public bool ValidateIsBlocked
        { get => _validateIsBlocked; set => SetPropertyField(ref _validateIsBlocked, value); }

        private bool _validateReminder;
        [StorableProperty]
        public bool ValidateReminder
        { get => _validateReminder; set => SetPropertyField(ref _validateReminder, value); }

        /// <summary>
        /// TemporaryLockCustomer sits between the validation flags but is read and written like
        /// them.
        /// </summary>
        private bool _temporaryLockCustomer;
        [StorableProperty]
        public bool TemporaryLockCustomer
        { get => _temporaryLockCustomer; set => SetPropertyField(ref _temporaryLockCustomer, value); }

        private bool _validateCreditLimit;
        [StorableProperty]
        public bool ValidateCreditLimit
        { get => _validateCreditLimit; set => SetPropertyField(ref _validateCreditLimit, value); }

        /// <summary>
        /// The overbooking, overreservation and underbooking checks below are four independent
        /// flags.
        /// </summary>
        private bool _validateSummariesForOverbooking;
        [StorableProperty]
        public bool ValidateSummariesForOverbooking
        { get => _validateSummariesForOverbooking; set => SetPropertyField(ref _validateSummariesForOverbooking, value); }

        private bool _validateInstancesAssignmentForOverbooking;
        [StorableProperty]
        public bool ValidateInstancesAssignmentForOverbooking
        { get => _validateInstancesAssignmentForOverbooking; set => SetPropertyField(ref _validateInstancesAssignmentForOverbooking, value); }

        private bool _validateInstancesAssignmentForOverreservation;
        [StorableProperty]
        public bool ValidateInstancesAssignmentForOverreservation
        { get => _validateInstancesAssignmentForOverreservation; set => SetPropertyField(ref _validateInstancesAssignmentForOverreservation, value); }

        private bool _validateInstancesAssignmentForUnderbooking;
        [StorableProperty]
        public bool ValidateInstancesAssignmentForUnderbooking
        { get => _validateInstancesAssignmentForUnderbooking; set => SetPropertyField(ref _validateInstancesAssignmentForUnderbooking, value); }

        /// <summary>
        /// The minimum order check is split into two flags: selling and rental here, and purchase
        /// and charter next. The maximum check has one flag.
        /// </summary>
        private bool _validateSuppliesMinimumOrderAmountForSellingRental;
        [StorableProperty]
        public bool ValidateSuppliesMinimumOrderAmountForSellingRental
        { get => _validateSuppliesMinimumOrderAmountForSellingRental; set => SetPropertyField(ref _validateSuppliesMinimumOrderAmountForSellingRental, value); }

        private bool _validateSuppliesMinimumOrderAmountForPurchaseCharter;
        [StorableProperty]
        public bool ValidateSuppliesMinimumOrderAmountForPurchaseCharter
        { get => _validateSuppliesMinimumOrderAmountForPurchaseCharter; set => SetPropertyField(ref _validateSuppliesMinimumOrderAmountForPurchaseCharter, value); }

        private bool _validateSuppliesMaximumOrderAmount;
        [StorableProperty]
        public bool ValidateSuppliesMaximumOrderAmount
        { get => _validateSuppliesMaximumOrderAmount; set => SetPropertyField(ref _validateSuppliesMaximumOrderAmount, value); }

        /// <summary>
        /// Any int is stored as set, with no range check in this class.
        /// </summary>
        private int _lackQuantitiesProcessDays;
        [StorableProperty]
        public int LackQuantitiesProcessDays
        { get => _lackQuantitiesProcessDays; set => SetPropertyField(ref _lackQuantitiesProcessDays, value); }

        /// <summary>
        /// Being a decimal, a factor such as 1.5 is kept exactly, without binary rounding.
        /// </summary>
        private decimal _lackQuantitiesProcessDayFactor;
        [StorableProperty]
        public decimal LackQuantitiesProcessDayFactor
        { get => _lackQuantitiesProcessDayFactor; set => SetPropertyField(ref _lackQuantitiesProcessDayFactor, value); }

        /// <summary>
        /// A free-text string column that is null until set or loaded.
        /// </summary>
        private string _lackQuantitiesProcessCommission;
        [StorableProperty]
        public string LackQuantitiesProcessCommission
        { get => _lackQuantitiesProcessCommission; set => SetPropertyField(ref _lackQuantitiesProcessCommission, value); }

        /// <summary>
        /// Weight, length and volume are checked by three separate flags.
        /// </summary>
        private bool _validateDimensionsWeight;
        [StorableProperty]
        public bool ValidateDimensionsWeight
        { get => _validateDimensionsWeight; set => SetPropertyField(ref _validateDimensionsWeight, value); }

        private bool _validateDimensionsLength;
        [StorableProperty]
        public bool ValidateDimensionsLength
        { get => _validateDimensionsLength; set => SetPropertyField(ref _validateDimensionsLength, value); }

        private bool _validateDimensionsVolume;
        [StorableProperty]
        public bool ValidateDimensionsVolume
        { get => _validateDimensionsVolume; set => SetPropertyField(ref _validateDimensionsVolume, value); }

        /// <summary>
        /// The instance checks from here to ValidateInstancesArchivedArticles are independent flags
        /// with no master switch in this class.
        /// </summary>
        private bool _validateInstancesDeviceCheckDuringRuntime;
        [StorableProperty]
        public bool ValidateInstancesDeviceCheckDuringRuntime
        { get => _validateInstancesDeviceCheckDuringRuntime; set => SetPropertyField(ref _validateInstancesDeviceCheckDuringRuntime, value); }

        private bool _validateInstancesBroken;
        [StorableProperty]
        public bool ValidateInstancesBroken
        { get => _validateInstancesBroken; set => SetPropertyField(ref _validateInstancesBroken, value); }

        private bool _validateInstancesRentalFullyReturned;
        [StorableProperty]
        public bool ValidateInstancesRentalFullyReturned
        { get => _validateInstancesRentalFullyReturned; set => SetPropertyField(ref _validateInstancesRentalFullyReturned, value); }

        private bool _validateInstancesMultipleArticleBooking;
        [StorableProperty]
        public bool ValidateInstancesMultipleArticleBooking
        { get => _validateInstancesMultipleArticleBooking; set => SetPropertyField(ref _validateInstancesMultipleArticleBooking, value); }

        private bool _validateInstancesTemporaryArticles;
        [StorableProperty]
        public bool ValidateInstancesTemporaryArticles
        { get => _validateInstancesTemporaryArticles; set => SetPropertyField(ref _validateInstancesTemporaryArticles, value); }

        private bool _validateInstancesExternalArticles;
        [StorableProperty]
        public bool ValidateInstancesExternalArticles
        { get => _validateInstancesExternalArticles; set => SetPropertyField(ref _validateInstancesExternalArticles, value); }

        private bool _validateInstancesArchivedArticles;
        [StorableProperty]
        public bool ValidateInstancesArchivedArticles
        { get => _validateInstancesArchivedArticles; set => SetPropertyField(ref _validateInstancesArchivedArticles, value); }

        private bool _validateFullyTranslatedArticles;
        [StorableProperty]
        public bool ValidateFullyTranslatedArticles
        { get => _validateFullyTranslatedArticles; set => SetPropertyField(ref _validateFullyTranslatedArticles, value); }

        /// <summary>
        /// Like the other Validate flags, it holds no threshold. Only the on or off state is stored
        /// here.
        /// </summary>
        private bool _validateMinimumMargin;
        [StorableProperty]
        public bool ValidateMinimumMargin
        { get => _validateMinimumMargin; set => SetPropertyField(ref _validateMinimumMargin, value); }

        private bool _validatePersonUserLimits;
        [StorableProperty]
        public bool ValidatePersonUserLimits
        { get => _validatePersonUserLimits; set => SetPropertyField(ref _validatePersonUserLimits, value); }

        private bool _crewConfirmationStatusChanged;
        [StorableProperty]
        public bool CrewConfirmationStatusChanged
        { get => _crewConfirmationStatusChanged; set => SetPropertyField(ref _crewConfirmationStatusChanged, value); }

        /// <summary>
        /// These two amount flags are separate columns. Nothing here keeps them consistent with
        /// each other.
        /// </summary>
        private bool _validateIncludeOfferAmount;
        [StorableProperty]
        public bool ValidateIncludeOfferAmount
        { get => _validateIncludeOfferAmount; set => SetPropertyField(ref _validateIncludeOfferAmount, value); }

        private bool _doNotValidateSellingAmount;
        [StorableProperty]
        public bool DoNotValidateSellingAmount
        { get => _doNotValidateSellingAmount; set => SetPropertyField(ref _doNotValidateSellingAmount, value); }

        /// <summary>
        /// Stored independently of WriteObjectChangesHistory below.
        /// </summary>
        private bool _enableHistory;
        [StorableProperty]
        public bool EnableHistory
        { get => _enableHistory; set => SetPropertyField(ref _enableHistory, value); }

        private bool _processProjectNumberEditable;
        [StorableProperty]
        public bool ProcessProjectNumberEditable
        { get => _processProjectNumberEditable; set => SetPropertyField(ref _processProjectNumberEditable, value); }

        /// <summary>
        /// Stored in an explicitly named column. Renaming the property keeps the column.
        /// </summary>
        private CalculateArticleAvailabilityType _calculateArticleAvailabilityType;
        [StorableProperty(ColumnOverrideName = "CalculateArticleAvailabilityType")]
        public CalculateArticleAvailabilityType CalculateArticleAvailabilityType
        { get => _calculateArticleAvailabilityType; set => SetPropertyField(ref _calculateArticleAvailabilityType, value); }

        /// <summary>
        /// This flag and IgnoreSerialsValidationForInvoices are separate. ValidateSerialsType
        /// further down is a third, typed setting.
        /// </summary>
        private bool _uniqueSellingSerialReservation;
        [StorableProperty]
        public bool UniqueSellingSerialReservation
        { get => _uniqueSellingSerialReservation; set => SetPropertyField(ref _uniqueSellingSerialReservation, value); }

        private bool _ignoreSerialsValidationForInvoices;
        [StorableProperty]
        public bool IgnoreSerialsValidationForInvoices
        { get => _ignoreSerialsValidationForInvoices; set => SetPropertyField(ref _ignoreSerialsValidationForInvoices, value); }

        private bool _advancedPersonValidation;
        [StorableProperty]
        public bool AdvancedPersonValidation
        { get => _advancedPersonValidation; set => SetPropertyField(ref _advancedPersonValidation, value); }

        /// <summary>
        /// This person number flag and the four after it are independent columns.
        /// </summary>
        private bool _fillEmptyPersonNumber;
        [StorableProperty]
        public bool FillEmptyPersonNumber
        { get => _fillEmptyPersonNumber; set => SetPropertyField(ref _fillEmptyPersonNumber, value); }

        private bool _checkPersonNumberDuplication;
        [StorableProperty]
        public bool CheckPersonNumberDuplication
        { get => _checkPersonNumberDuplication; set => SetPropertyField(ref _checkPersonNumberDuplication, value); }

        private bool _onlyNextPersonNumberButton;
        [StorableProperty]
        public bool OnlyNextPersonNumberButton
        { get => _onlyNextPersonNumberButton; set => SetPropertyField(ref _onlyNextPersonNumberButton, value); }

        private bool _askForPersonSplit;
        [StorableProperty]
        public bool AskForPersonSplit
        { get => _askForPersonSplit; set => SetPropertyField(ref _askForPersonSplit, value); }

        private bool _reminderToNotice;
        [StorableProperty]
        public bool ReminderToNotice
        { get => _reminderToNotice; set => SetPropertyField(ref _reminderToNotice, value); }

        private bool _blockPersonNumberChange;
        [StorableProperty]
        public bool BlockPersonNumberChange
        { get => _blockPersonNumberChange; set => SetPropertyField(ref _blockPersonNumberChange, value); }

        private bool _showPersonPopUps;
        [StorableProperty]
        public bool ShowPersonPopUps
        { get => _showPersonPopUps; set => SetPropertyField(ref _showPersonPopUps, value); }

        /// <summary>
        /// The account number flags up to CheckAccountNumberDuplication are stored independently.
        /// SetAccountNumberEqualToCustomerNumber and UseGenericAccountNumber are not made exclusive
        /// here.
        /// </summary>
        private bool _requireAccountNumber;
        [StorableProperty]
        public bool RequireAccountNumber
        { get => _requireAccountNumber; set => SetPropertyField(ref _requireAccountNumber, value); }

        private bool _validateBillingInformationForOrders;
        [StorableProperty]
        public bool ValidateBillingInformationForOrders
        { get => _validateBillingInformationForOrders; set => SetPropertyField(ref _validateBillingInformationForOrders, value); }

        private bool _setAccountNumberEqualToCustomerNumber;
        [StorableProperty]
        public bool SetAccountNumberEqualToCustomerNumber
        { get => _setAccountNumberEqualToCustomerNumber; set => SetPropertyField(ref _setAccountNumberEqualToCustomerNumber, value); }

        private bool _useGenericAccountNumber;
        [StorableProperty]
        public bool UseGenericAccountNumber
        { get => _useGenericAccountNumber; set => SetPropertyField(ref _useGenericAccountNumber, value); }

        private bool _checkAccountNumberDuplication;
        [StorableProperty]
        public bool CheckAccountNumberDuplication
        { get => _checkAccountNumberDuplication; set => SetPropertyField(ref _checkAccountNumberDuplication, value); }

        private bool _writeObjectChangesHistory;
        [StorableProperty]
        public bool WriteObjectChangesHistory
        { get => _writeObjectChangesHistory; set => SetPropertyField(ref _writeObjectChangesHistory, value); }

        private bool _writeDeliveryDateWithSupplyArticleDeliveryTime;
        [StorableProperty]
        public bool WriteDeliveryDateWithSupplyArticleDeliveryTime
        { get => _writeDeliveryDateWithSupplyArticleDeliveryTime; set => SetPropertyField(ref _writeDeliveryDateWithSupplyArticleDeliveryTime, value); }

        /// <summary>
        /// There are three automation flags: process validation, and collision calculation for
        /// confirmations and for offers. Each is a column of its own.
        /// </summary>
        private bool _automateProcessValidation;
        [StorableProperty]
        public bool AutomateProcessValidation
        { get => _automateProcessValidation; set => SetPropertyField(ref _automateProcessValidation, value); }

        private bool _automateCalculateCollisionsConfirmation;
        [StorableProperty]
        public bool AutomateCalculateCollisionsConfirmation
        { get => _automateCalculateCollisionsConfirmation; set => SetPropertyField(ref _automateCalculateCollisionsConfirmation, value); }

        private bool _automateCalculateCollisionsOffer;
        [StorableProperty]
        public bool AutomateCalculateCollisionsOffer
        { get => _automateCalculateCollisionsOffer; set => SetPropertyField(ref _automateCalculateCollisionsOffer, value); }

        /// <summary>
        /// This flag and CalculateTemporaryWarehouseAvailability below are two separate columns.
        /// </summary>
        private bool _enableTemporaryWarehouseAvailabilityCalculation;
        [StorableProperty]
        public bool EnableTemporaryWarehouseAvailabilityCalculation
        { get => _enableTemporaryWarehouseAvailabilityCalculation; set => SetPropertyField(ref _enableTemporaryWarehouseAvailabilityCalculation, value); }

        private bool _calculateTemporaryWarehouseAvailability;
        [StorableProperty]
        public bool CalculateTemporaryWarehouseAvailability
        { get => _calculateTemporaryWarehouseAvailability; set => SetPropertyField(ref _calculateTemporaryWarehouseAvailability, value); }

        /// <summary>
        /// Any int is stored as given, with no range check here.
        /// </summary>
        private int _availabilityOverviewIncludeOffersWithProbability;
        [StorableProperty]
        public int AvailabilityOverviewIncludeOffersWithProbability
        { get => _availabilityOverviewIncludeOffersWithProbability; set => SetPropertyField(ref _availabilityOverviewIncludeOffersWithProbability, value); }

        /// <summary>
        /// Stored separately from SerialAddendumMaxLength. The length is kept even while this flag
        /// is false.
        /// </summary>
        private bool _useSerialAddendum;
        [StorableProperty]
        public bool UseSerialAddendum
        { get => _useSerialAddendum; set => SetPropertyField(ref _useSerialAddendum, value); }

        /// <summary>
        /// Not validated against any limit in this class.
        /// </summary>
        private int _serialAddendumMaxLength;
        [StorableProperty]
        public int SerialAddendumMaxLength
        { get => _serialAddendumMaxLength; set => SetPropertyField(ref _serialAddendumMaxLength, value); }

        /// <summary>
        /// Held as a decimal, so values such as 0.5 stay exact.
        /// </summary>
        private decimal _defaultConfigurablePositionDayFactor;
        [StorableProperty]
        public decimal DefaultConfigurablePositionDayFactor
        { get => _defaultConfigurablePositionDayFactor; set => SetPropertyField(ref _defaultConfigurablePositionDayFactor, value); }

        private bool _allowEditPositionAccount;
        [StorableProperty]
        public bool AllowEditPositionAccount
        { get => _allowEditPositionAccount; set => SetPropertyField(ref _allowEditPositionAccount, value); }

        private bool _allowOrderingOffer;
        [StorableProperty]
        public bool AllowOrderingOffer
        { get => _allowOrderingOffer; set => SetPropertyField(ref _allowOrderingOffer, value); }

        private bool _allowDeliveryNotesWithoutAssigningDevices;
        [StorableProperty]
        public bool AllowDeliveryNotesWithoutAssigningDevices
        { get => _allowDeliveryNotesWithoutAssigningDevices; set => SetPropertyField(ref _allowDeliveryNotesWithoutAssigningDevices, value); }

        /// <summary>
        /// The GetDefault methods take their variation as a parameter and do not read this
        /// property.
        /// </summary>
        private ProcessVariation _defaultProcessVariation;
        [StorableProperty(ColumnOverrideName = "DefaultProcessVariation")]
        public ProcessVariation DefaultProcessVariation
        { get => _defaultProcessVariation; set => SetPropertyField(ref _defaultProcessVariation, value); }

        /// <summary>
        /// A day count in an int column. Zero and negative values are stored as given.
        /// </summary>
        private int _autoAddDaysDeliveryDate;
        [StorableProperty]
        public int AutoAddDaysDeliveryDate
        { get => _autoAddDaysDeliveryDate; set => SetPropertyField(ref _autoAddDaysDeliveryDate, value); }

        private bool _rentalWithoutWorkingDays;
        [StorableProperty]
        public bool RentalWithoutWorkingDays
        { get => _rentalWithoutWorkingDays; set => SetPropertyField(ref _rentalWithoutWorkingDays, value); }

        /// <summary>
        /// Four payment batch settings follow: grouping, batch booking, a free-text reason format
        /// and a warning block. Each is stored independently.
        /// </summary>
        private bool _groupSEPAData;
        [StorableProperty]
        public bool GroupSEPAData
        { get => _groupSEPAData; set => SetPropertyField(ref _groupSEPAData, value); }

        private bool _sEPABatchBooking;
        [StorableProperty]
        public bool SEPABatchBooking
        { get => _sEPABatchBooking; set => SetPropertyField(ref _sEPABatchBooking, value); }

        /// <summary>
        /// The format string is stored as given. Its placeholders are not interpreted here.
        /// </summary>
        private string _sEPAReasonFormat;
        [StorableProperty]
        public string SEPAReasonFormat
        { get => _sEPAReasonFormat; set => SetPropertyField(ref _sEPAReasonFormat, value); }

        private bool _sEPABlockWarnings;
        [StorableProperty]
        public bool SEPABlockWarnings
        { get => _sEPABlockWarnings; set => SetPropertyField(ref _sEPABlockWarnings, value); }

        private bool _installationdatesAcceptionWorkflow;
        [StorableProperty]
        public bool InstallationdatesAcceptionWorkflow
        { get => _installationdatesAcceptionWorkflow; set => SetPropertyField(ref _installationdatesAcceptionWorkflow, value); }

        /// <summary>
        /// The order flags from here to EnableOrderChange are independent columns.
        /// </summary>
        private bool _preventDirectOrder;
        [StorableProperty]
        public bool PreventDirectOrder
        { get => _preventDirectOrder; set => SetPropertyField(ref _preventDirectOrder, value); }

        private bool _enableOrderRelease;
        [StorableProperty]
        public bool EnableOrderRelease
        { get => _enableOrderRelease; set => SetPropertyField(ref _enableOrderRelease, value); }

        private bool _enableSupplyPositionFurtherDataRequired;
        [StorableProperty]
        public bool EnableSupplyPositionFurtherDataRequired
        { get => _enableSupplyPositionFurtherDataRequired; set => SetPropertyField(ref _enableSupplyPositionFurtherDataRequired, value); }

        private bool _enableOrderChange;
        [StorableProperty]
        public bool EnableOrderChange
        { get => _enableOrderChange; set => SetPropertyField(ref _enableOrderChange, value); }

        /// <summary>
        /// The two restrictions here are separate flags, one for sub-group end points and one for
        /// crew positions.
        /// </summary>
        private bool _restrictPositionsToSubGroupEndPoint;
        [StorableProperty]
        public bool RestrictPositionsToSubGroupEndPoint
        { get => _restrictPositionsToSubGroupEndPoint; set => SetPropertyField(ref _restrictPositionsToSubGroupEndPoint, value); }

        private bool _restrictCrewPositionsToSinglePerson;
        [StorableProperty]
        public bool RestrictCrewPositionsToSinglePerson
        { get => _restrictCrewPositionsToSinglePerson; set => SetPropertyField(ref _restrictCrewPositionsToSinglePerson, value); }

        /// <summary>
        /// Volume and weight buffers are decimals, stored exactly as set with no range check.
        /// </summary>
        private decimal _transportPackageVolumeBuffer;
        [StorableProperty]
        public decimal TransportPackageVolumeBuffer
        { get => _transportPackageVolumeBuffer; set => SetPropertyField(ref _transportPackageVolumeBuffer, value); }

        private decimal _transportPackageWeightBuffer;
        [StorableProperty]
        public decimal TransportPackageWeightBuffer
        { get => _transportPackageWeightBuffer; set => SetPropertyField(ref _transportPackageWeightBuffer, value); }

        #endregion Validation and export

        #region Required documents

        /// <summary>
        /// Five required-document checks follow, one each for article save, process validation,
        /// process, project and person. Each is its own column.
        /// </summary>
        private bool _validateRequiredDocumentAtArticleSave;
        [StorableProperty]
        public bool ValidateRequiredDocumentAtArticleSave
        { get => _validateRequiredDocumentAtArticleSave; set => SetPropertyField(ref _validateRequiredDocumentAtArticleSave, value); }

        private bool _validateRequiredDocumentDuringProcessValidation;
        [StorableProperty]
        public bool ValidateRequiredDocumentDuringProcessValidation
        { get => _validateRequiredDocumentDuringProcessValidation; set => SetPropertyField(ref _validateRequiredDocumentDuringProcessValidation, value); }

        private bool _validateRequiredDocumentProcess;
        [StorableProperty]
        public bool ValidateRequiredDocumentProcess
        { get => _validateRequiredDocumentProcess; set => SetPropertyField(ref _validateRequiredDocumentProcess, value); }

        private bool _validateRequiredDocumentProcessProject;
        [StorableProperty]
        public bool ValidateRequiredDocumentProcessProject
        { get => _validateRequiredDocumentProcessProject; set => SetPropertyField(ref _validateRequiredDocumentProcessProject, value); }

        private bool _validateRequiredDocumentPerson;
        [StorableProperty]
        public bool ValidateRequiredDocumentPerson
        { get => _validateRequiredDocumentPerson; set => SetPropertyField(ref _validateRequiredDocumentPerson, value); }

        #endregion Required documents

        #region Article defaults

        /// <summary>
        /// Defaults for new articles: scan required, discountable, skonto, kickback and insured.
        /// Each is stored as a separate flag.
        /// </summary>
        private bool _articleScanRequiredDefault;
        [StorableProperty]
        public bool ArticleScanRequiredDefault
        { get => _articleScanRequiredDefault; set => SetPropertyField(ref _articleScanRequiredDefault, value); }

        private bool _articleIsDiscountableDefault;
        [StorableProperty]
        public bool ArticleIsDiscountableDefault
        { get => _articleIsDiscountableDefault; set => SetPropertyField(ref _articleIsDiscountableDefault, value); }

        private bool _articleIsSkontoableDefault;
        [StorableProperty]
        public bool ArticleIsSkontoableDefault
        { get => _articleIsSkontoableDefault; set => SetPropertyField(ref _articleIsSkontoableDefault, value); }

        private bool _articleIsGeneralKickbackableDefault;
        [StorableProperty]
        public bool ArticleIsGeneralKickbackableDefault
        { get => _articleIsGeneralKickbackableDefault; set => SetPropertyField(ref _articleIsGeneralKickbackableDefault, value); }

        private bool _articleIsInsuredDefault;
        [StorableProperty]
        public bool ArticleIsInsuredDefault
        { get => _articleIsInsuredDefault; set => SetPropertyField(ref _articleIsInsuredDefault, value); }

        /// <summary>
        /// Display and return flags, stored apart from the article defaults above.
        /// </summary>
        private bool _showArticleTranslations;
        [StorableProperty]
        public bool ShowArticleTranslations
        { get => _showArticleTranslations; set => SetPropertyField(ref _showArticleTranslations, value); }

        private bool _markArticleDefectOnReturn;
        [StorableProperty]
        public bool MarkArticleDefectOnReturn
        { get => _markArticleDefectOnReturn; set => SetPropertyField(ref _markArticleDefectOnReturn, value); }

        #endregion Article defaults

        #region Inventory

        /// <summary>
        /// Stored next to the inventory flags but read and written like any other column.
        /// </summary>
        private bool _workingDayReductionEarlyAcceptedArticles;
        [StorableProperty]
        public bool WorkingDayReductionEarlyAcceptedArticles
        { get => _workingDayReductionEarlyAcceptedArticles; set => SetPropertyField(ref _workingDayReductionEarlyAcceptedArticles, value); }

        /// <summary>
        /// The inventory flags from here to InventoryGreenOnAny are independent columns. All are
        /// false until Load.
        /// </summary>
        private bool _inventoryInstanceScanRequired;
        [StorableProperty]
        public bool InventoryInstanceScanRequired
        { get => _inventoryInstanceScanRequired; set => SetPropertyField(ref _inventoryInstanceScanRequired, value); }

        private bool _inventoryInstanceScanDirectTransfer;
        [StorableProperty]
        public bool InventoryInstanceScanDirectTransfer
        { get => _inventoryInstanceScanDirectTransfer; set => SetPropertyField(ref _inventoryInstanceScanDirectTransfer, value); }

        private bool _inventorySingleTransfer;
        [StorableProperty]
        public bool InventorySingleTransfer
        { get => _inventorySingleTransfer; set => SetPropertyField(ref _inventorySingleTransfer, value); }

        /// <summary>
        /// Stored separately from InventorySingleTransfer and InventoryInstanceScanDirectTransfer.
        /// </summary>
        private bool _inventoryTransferOnlyPossibleAfterFinish;
        [StorableProperty]
        public bool InventoryTransferOnlyPossibleAfterFinish
        { get => _inventoryTransferOnlyPossibleAfterFinish; set => SetPropertyField(ref _inventoryTransferOnlyPossibleAfterFinish, value); }

        private bool _inventoryForceUniformManagementType;
        [StorableProperty]
        public bool InventoryForceUniformManagementType
        { get => _inventoryForceUniformManagementType; set => SetPropertyField(ref _inventoryForceUniformManagementType, value); }

        private bool _inventoryCheckBarcodeInputTimer;
        [StorableProperty]
        public bool InventoryCheckBarcodeInputTimer
        { get => _inventoryCheckBarcodeInputTimer; set => SetPropertyField(ref _inventoryCheckBarcodeInputTimer, value); }

        /// <summary>
        /// A plain flag. Saving itself happens elsewhere.
        /// </summary>
        private bool _inventoryAutomaticSave;
        [StorableProperty]
        public bool InventoryAutomaticSave
        { get => _inventoryAutomaticSave; set => SetPropertyField(ref _inventoryAutomaticSave, value); }

        private bool _inventoryLockArticleMovement;
        [StorableProperty]
        public bool InventoryLockArticleMovement
        { get => _inventoryLockArticleMovement; set => SetPropertyField(ref _inventoryLockArticleMovement, value); }

        private bool _inventoryArticleNotAvailable;
        [StorableProperty]
        public bool InventoryArticleNotAvailable
        { get => _inventoryArticleNotAvailable; set => SetPropertyField(ref _inventoryArticleNotAvailable, value); }

        private bool _inventoryCreateEmptyEntries;
        [StorableProperty]
        public bool InventoryCreateEmptyEntries
        { get => _inventoryCreateEmptyEntries; set => SetPropertyField(ref _inventoryCreateEmptyEntries, value); }

        private bool _inventoryEnforceInstanceView;
        [StorableProperty]
        public bool InventoryEnforceInstanceView
        { get => _inventoryEnforceInstanceView; set => SetPropertyField(ref _inventoryEnforceInstanceView, value); }

        private bool _inventoryDisableInstanceSummarySearch;
        [StorableProperty]
        public bool InventoryDisableInstanceSummarySearch
        { get => _inventoryDisableInstanceSummarySearch; set => SetPropertyField(ref _inventoryDisableInstanceSummarySearch, value); }

        private bool _inventoryGreenOnAny;
        [StorableProperty]
        public bool InventoryGreenOnAny
        { get => _inventoryGreenOnAny; set => SetPropertyField(ref _inventoryGreenOnAny, value); }

        #endregion Inventory

        #region Processes

        /// <summary>
        /// The two optional-part flags here are separate columns.
        /// </summary>
        private bool _connectOptionalReferenceWithParent;
        [StorableProperty]
        public bool ConnectOptionalReferenceWithParent
        { get => _connectOptionalReferenceWithParent; set => SetPropertyField(ref _connectOptionalReferenceWithParent, value); }

        private bool _optionalContainerPartsRemainOptional;
        [StorableProperty]
        public bool OptionalContainerPartsRemainOptional
        { get => _optionalContainerPartsRemainOptional; set => SetPropertyField(ref _optionalContainerPartsRemainOptional, value); }

        /// <summary>
        /// Stored independently of EnforceSinglePersonClient below.
        /// </summary>
        private bool _clientSpecificArticleSeparation;
        [StorableProperty]
        public bool ClientSpecificArticleSeparation
        { get => _clientSpecificArticleSeparation; set => SetPropertyField(ref _clientSpecificArticleSeparation, value); }

        private bool _enforceSinglePersonClient;
        [StorableProperty]
        public bool EnforceSinglePersonClient
        { get => _enforceSinglePersonClient; set => SetPropertyField(ref _enforceSinglePersonClient, value); }

        private bool _resetOrderPositionPricesForQuickIncomingInvoice;
        [StorableProperty]
        public bool ResetOrderPositionPricesForQuickIncomingInvoice
        { get => _resetOrderPositionPricesForQuickIncomingInvoice; set => SetPropertyField(ref _resetOrderPositionPricesForQuickIncomingInvoice, value); }

        private bool _overwriteAgentOnConversion;
        [StorableProperty]
        public bool OverwriteAgentOnConversion
        { get => _overwriteAgentOnConversion; set => SetPropertyField(ref _overwriteAgentOnConversion, value); }

        private bool _archiveExternalArticles;
        [StorableProperty]
        public bool ArchiveExternalArticles
        { get => _archiveExternalArticles; set => SetPropertyField(ref _archiveExternalArticles, value); }

        /// <summary>
        /// Separate from the lack-quantity values stored under validation above.
        /// </summary>
        private bool _useAutomaticLackQuantityStockMovement;
        [StorableProperty]
        public bool UseAutomaticLackQuantityStockMovement
        { get => _useAutomaticLackQuantityStockMovement; set => SetPropertyField(ref _useAutomaticLackQuantityStockMovement, value); }

        private bool _additionalInstancesSelectable;
        [StorableProperty]
        public bool AdditionalInstancesSelectable
        { get => _additionalInstancesSelectable; set => SetPropertyField(ref _additionalInstancesSelectable, value); }

        private bool _removeEmptyPositionSubGroupsInDeliveryNote;
        [StorableProperty]
        public bool RemoveEmptyPositionSubGroupsInDeliveryNote
        { get => _removeEmptyPositionSubGroupsInDeliveryNote; set => SetPropertyField(ref _removeEmptyPositionSubGroupsInDeliveryNote, value); }

        /// <summary>
        /// The two receipt flags are independent columns.
        /// </summary>
        private bool _receiptWithMultipleUser;
        [StorableProperty]
        public bool ReceiptWithMultipleUser
        { get => _receiptWithMultipleUser; set => SetPropertyField(ref _receiptWithMultipleUser, value); }

        private bool _receiptInfoOnPosition;
        [StorableProperty]
        public bool ReceiptInfoOnPosition
        { get => _receiptInfoOnPosition; set => SetPropertyField(ref _receiptInfoOnPosition, value); }

        private bool _positionSyncDataIncludePrices;
        [StorableProperty]
        public bool PositionSyncDataIncludePrices
        { get => _positionSyncDataIncludePrices; set => SetPropertyField(ref _positionSyncDataIncludePrices, value); }

        /// <summary>
        /// Reserving and commission calculation are separate flags. ProcessAutoCommission further
        /// down is another, distinct column.
        /// </summary>
        private bool _automaticReservingOfPositions;
        [StorableProperty]
        public bool AutomaticReservingOfPositions
        { get => _automaticReservingOfPositions; set => SetPropertyField(ref _automaticReservingOfPositions, value); }

        private bool _automaticCommissionCalculation;
        [StorableProperty]
        public bool AutomaticCommissionCalculation
        { get => _automaticCommissionCalculation; set => SetPropertyField(ref _automaticCommissionCalculation, value); }

        private bool _returnArticlesOnCommission;
        [StorableProperty]
        public bool ReturnArticlesOnCommission
        { get => _returnArticlesOnCommission; set => SetPropertyField(ref _returnArticlesOnCommission, value); }

        private bool _automaticSetCustomerInvoiceEmailOnProcess;
        [StorableProperty]
        public bool AutomaticSetCustomerInvoiceEmailOnProcess
        { get => _automaticSetCustomerInvoiceEmailOnProcess; set => SetPropertyField(ref _automaticSetCustomerInvoiceEmailOnProcess, value); }

        /// <summary>
        /// Stored as a plain flag. Invoice amounts are computed elsewhere.
        /// </summary>
        private bool _downPaymentsReduceInvoiceAmount;
        [StorableProperty]
        public bool DownPaymentsReduceInvoiceAmount
        { get => _downPaymentsReduceInvoiceAmount; set => SetPropertyField(ref _downPaymentsReduceInvoiceAmount, value); }

        /// <summary>
        /// A typed setting in an explicitly named column, so a property rename keeps the column.
        /// </summary>
        private ForceEInvoiceSetting _forceEInvoice;
        [StorableProperty(ColumnOverrideName = "ForceEInvoice")]
        public ForceEInvoiceSetting ForceEInvoice
        { get => _forceEInvoice; set => SetPropertyField(ref _forceEInvoice, value); }

        private bool _mAPIHTMLExport;
        [StorableProperty]
        public bool MAPIHTMLExport
        { get => _mAPIHTMLExport; set => SetPropertyField(ref _mAPIHTMLExport, value); }

        /// <summary>
        /// Mapped like ForceEInvoice, with the column name given explicitly.
        /// </summary>
        private ExportHighlightMode _exportHighlightMode;
        [StorableProperty(ColumnOverrideName = "ExportHighlightMode")]
        public ExportHighlightMode ExportHighlightMode
        { get => _exportHighlightMode; set => SetPropertyField(ref _exportHighlightMode, value); }

        /// <summary>
        /// A typed setting next to the serial flags UniqueSellingSerialReservation and
        /// IgnoreSerialsValidationForInvoices, stored in its own column.
        /// </summary>
        private ValidateSerialsType _validateSerialsType;
        [StorableProperty(ColumnOverrideName = "ValidateSerialsType")]
        public ValidateSerialsType ValidateSerialsType
        { get => _validateSerialsType; set => SetPropertyField(ref _validateSerialsType, value); }

        private bool _showPopupOnConversion;
        [StorableProperty]
        public bool ShowPopupOnConversion
        { get => _showPopupOnConversion; set => SetPropertyField(ref _showPopupOnConversion, value); }

        private bool _purchasingPriceSyncToOrderDefaultValue;
        [StorableProperty]
        public bool PurchasingPriceSyncToOrderDefaultValue
        { get => _purchasingPriceSyncToOrderDefaultValue; set => SetPropertyField(ref _purchasingPriceSyncToOrderDefaultValue, value); }

        /// <summary>
        /// There are four check flags: technical and financial, each for conversion and for the
        /// overview. All are independent.
        /// </summary>
        private bool _requireTechnicalCheckInConversion;
        [StorableProperty]
        public bool RequireTechnicalCheckInConversion
        { get => _requireTechnicalCheckInConversion; set => SetPropertyField(ref _requireTechnicalCheckInConversion, value); }

        private bool _requireFinancialCheckInConversion;
        [StorableProperty]
        public bool RequireFinancialCheckInConversion
        { get => _requireFinancialCheckInConversion; set => SetPropertyField(ref _requireFinancialCheckInConversion, value); }

        private bool _requireTechnicalCheckInOverview;
        [StorableProperty]
        public bool RequireTechnicalCheckInOverview
        { get => _requireTechnicalCheckInOverview; set => SetPropertyField(ref _requireTechnicalCheckInOverview, value); }

        private bool _requireFinancialCheckInOverview;
        [StorableProperty]
        public bool RequireFinancialCheckInOverview
        { get => _requireFinancialCheckInOverview; set => SetPropertyField(ref _requireFinancialCheckInOverview, value); }

        private bool _preventMoreToOrderThanUsed;
        [StorableProperty]
        public bool PreventMoreToOrderThanUsed
        { get => _preventMoreToOrderThanUsed; set => SetPropertyField(ref _preventMoreToOrderThanUsed, value); }

        private bool _setDefaultUserOnProcessCreation;
        [StorableProperty]
        public bool SetDefaultUserOnProcessCreation
        { get => _setDefaultUserOnProcessCreation; set => SetPropertyField(ref _setDefaultUserOnProcessCreation, value); }

        private bool _hideBlockedCustomers;
        [StorableProperty]
        public bool HideBlockedCustomers
        { get => _hideBlockedCustomers; set => SetPropertyField(ref _hideBlockedCustomers, value); }

        /// <summary>
        /// Five release-process flags follow, for confirmations, orders, invoices, exports and
        /// dispositions. UseReleaseProcessForDeviceChecks further down is a sixth, separate column.
        /// </summary>
        private bool _useReleaseProcessForConfirmation;
        [StorableProperty]
        public bool UseReleaseProcessForConfirmation
        { get => _useReleaseProcessForConfirmation; set => SetPropertyField(ref _useReleaseProcessForConfirmation, value); }

        private bool _useReleaseProcessForOrder;
        [StorableProperty]
        public bool UseReleaseProcessForOrder
        { get => _useReleaseProcessForOrder; set => SetPropertyField(ref _useReleaseProcessForOrder, value); }

        private bool _useReleaseProcessForInvoice;
        [StorableProperty]
        public bool UseReleaseProcessForInvoice
        { get => _useReleaseProcessForInvoice; set => SetPropertyField(ref _useReleaseProcessForInvoice, value); }

        private bool _useReleaseProcessForFAExport;
        [StorableProperty]
        public bool UseReleaseProcessForFAExport
        { get => _useReleaseProcessForFAExport; set => SetPropertyField(ref _useReleaseProcessForFAExport, value); }

        private bool _useReleaseProcessForDispo;
        [StorableProperty]
        public bool UseReleaseProcessForDispo
        { get => _useReleaseProcessForDispo; set => SetPropertyField(ref _useReleaseProcessForDispo, value); }

        private bool _useSupplierArticlePositionAutoUpdate;
        [StorableProperty]
        public bool UseSupplierArticlePositionAutoUpdate
        { get => _useSupplierArticlePositionAutoUpdate; set => SetPropertyField(ref _useSupplierArticlePositionAutoUpdate, value); }

        private bool _archiveSourceProcessAutomatically;
        [StorableProperty]
        public bool ArchiveSourceProcessAutomatically
        { get => _archiveSourceProcessAutomatically; set => SetPropertyField(ref _archiveSourceProcessAutomatically, value); }

        private bool _useShortHandlerSellingProcesses;
        [StorableProperty]
        public bool UseShortHandlerSellingProcesses
        { get => _useShortHandlerSellingProcesses; set => SetPropertyField(ref _useShortHandlerSellingProcesses, value); }

        /// <summary>
        /// Stored independently of the five release-process flags above.
        /// </summary>
        private bool _incomingInvoiceAutomaticlyRelease;
        [StorableProperty]
        public bool IncomingInvoiceAutomaticlyRelease
        { get => _incomingInvoiceAutomaticlyRelease; set => SetPropertyField(ref _incomingInvoiceAutomaticlyRelease, value); }

        private bool _enableDispositionFiFo;
        [StorableProperty]
        public bool EnableDispositionFiFo
        { get => _enableDispositionFiFo; set => SetPropertyField(ref _enableDispositionFiFo, value); }

        private bool _reservationsIgnoreOverbookings;
        [StorableProperty]
        public bool ReservationsIgnoreOverbookings
        { get => _reservationsIgnoreOverbookings; set => SetPropertyField(ref _reservationsIgnoreOverbookings, value); }

        private bool _cancellationReasonOffer;
        [StorableProperty]
        public bool CancellationReasonOffer
        { get => _cancellationReasonOffer; set => SetPropertyField(ref _cancellationReasonOffer, value); }

        private bool _partialRuntimeInvoices;
        [StorableProperty]
        public bool PartialRuntimeInvoices
        { get => _partialRuntimeInvoices; set => SetPropertyField(ref _partialRuntimeInvoices, value); }

        /// <summary>
        /// A typed setting in an explicitly named column.
        /// </summary>
        private ExpectedInvoiceDate _expectedInvoiceDate;
        [StorableProperty(ColumnOverrideName = "ExpectedInvoiceDate")]
        public ExpectedInvoiceDate ExpectedInvoiceDate
        { get => _expectedInvoiceDate; set => SetPropertyField(ref _expectedInvoiceDate, value); }

        private ExpectedInvoiceDate _deliveryDateEqualsWorkingDay;
        [StorableProperty(ColumnOverrideName = "DeliveryDateEqualsWorkingDay")]
        public ExpectedInvoiceDate DeliveryDateEqualsWorkingDay
        { get => _deliveryDateEqualsWorkingDay; set => SetPropertyField(ref _deliveryDateEqualsWorkingDay, value); }

        /// <summary>
        /// A typed setting in the CollectiveInvoiceDeliveryDate column, separate from the
        /// GroupCollectiveInvoice flag below.
        /// </summary>
        private SpecialDateRelativeDayOfMonth _collectiveInvoiceDeliveryDate;
        [StorableProperty(ColumnOverrideName = "CollectiveInvoiceDeliveryDate")]
        public SpecialDateRelativeDayOfMonth CollectiveInvoiceDeliveryDate
        { get => _collectiveInvoiceDeliveryDate; set => SetPropertyField(ref _collectiveInvoiceDeliveryDate, value); }

        private bool _groupCollectiveInvoice;
        [StorableProperty]
        public bool GroupCollectiveInvoice
        { get => _groupCollectiveInvoice; set => SetPropertyField(ref _groupCollectiveInvoice, value); }

        private bool _projectManagerAsCommissionPartner;
        [StorableProperty]
        public bool ProjectManagerAsCommissionPartner
        { get => _projectManagerAsCommissionPartner; set => SetPropertyField(ref _projectManagerAsCommissionPartner, value); }

        private bool _showColorBarInProcessHandler;
        [StorableProperty]
        public bool ShowColorBarInProcessHandler
        { get => _showColorBarInProcessHandler; set => SetPropertyField(ref _showColorBarInProcessHandler, value); }

        private bool _useReleaseProcessForDeviceChecks;
        [StorableProperty]
        public bool UseReleaseProcessForDeviceChecks
        { get => _useReleaseProcessForDeviceChecks; set => SetPropertyField(ref _useReleaseProcessForDeviceChecks, value); }

        private bool _processAutoCommission;
        [StorableProperty]
        public bool ProcessAutoCommission
        { get => _processAutoCommission; set => SetPropertyField(ref _processAutoCommission, value); }

        /// <summary>
        /// Contact and address changes are governed by two separate flags.
        /// </summary>
        private bool _keepNonOverwrittenBaseDataOnContactChange;
        [StorableProperty]
        public bool KeepNonOverwrittenBaseDataOnContactChange
        { get => _keepNonOverwrittenBaseDataOnContactChange; set => SetPropertyField(ref _keepNonOverwrittenBaseDataOnContactChange, value); }

        private bool _keepNonOverwrittenBaseDataOnAddressChange;
        [StorableProperty]
        public bool KeepNonOverwrittenBaseDataOnAddressChange
        { get => _keepNonOverwrittenBaseDataOnAddressChange; set => SetPropertyField(ref _keepNonOverwrittenBaseDataOnAddressChange, value); }

        private bool _processShowCustomerBalance;
        [StorableProperty]
        public bool ProcessShowCustomerBalance
        { get => _processShowCustomerBalance; set => SetPropertyField(ref _processShowCustomerBalance, value); }

        private bool _activateClientOrder;
        [StorableProperty]
        public bool ActivateClientOrder
        { get => _activateClientOrder; set => SetPropertyField(ref _activateClientOrder, value); }

        /// <summary>
        /// Any int is stored. This class does not give 0 or negative values a meaning.
        /// </summary>
        private int _allowedFailedLoginAttempts;
        [StorableProperty]
        public int AllowedFailedLoginAttempts
        { get => _allowedFailedLoginAttempts; set => SetPropertyField(ref _allowedFailedLoginAttempts, value); }

        /// <summary>
        /// Stored by explicit column name, so renaming the property keeps the column.
        /// </summary>
        private BillingType _defaultBillingType;
        [StorableProperty(ColumnOverrideName = "DefaultBillingType")]
        public BillingType DefaultBillingType
        { get => _defaultBillingType; set => SetPropertyField(ref _defaultBillingType, value); }

        /// <summary>
        /// Nullable, so null means no backdating date is stored.
        /// </summary>
        private DateTime? _invoiceBackdatingDate;
        [StorableProperty]
        public DateTime? InvoiceBackdatingDate
        { get => _invoiceBackdatingDate; set => SetPropertyField(ref _invoiceBackdatingDate, value); }

        /// <summary>
        /// The two time tracking flags are independent columns.
        /// </summary>
        private bool _timeTrackingRoundToQuarterHours;
        [StorableProperty]
        public bool TimeTrackingRoundToQuarterHours
        { get => _timeTrackingRoundToQuarterHours; set => SetPropertyField(ref _timeTrackingRoundToQuarterHours, value); }

        private bool _timeTrackingAutoGenerateTtps;
        [StorableProperty]
        public bool TimeTrackingAutoGenerateTtps
        { get => _timeTrackingAutoGenerateTtps; set => SetPropertyField(ref _timeTrackingAutoGenerateTtps, value); }

        /// <summary>
        /// Offers have two flags, reservation and packlist export, stored separately.
        /// </summary>
        private bool _enableReservationForOffers;
        [StorableProperty]
        public bool EnableReservationForOffers
        { get => _enableReservationForOffers; set => SetPropertyField(ref _enableReservationForOffers, value); }

        private bool _enablePacklistExportForOffers;
        [StorableProperty]
        public bool EnablePacklistExportForOffers
        { get => _enablePacklistExportForOffers; set => SetPropertyField(ref _enablePacklistExportForOffers, value); }

        /// <summary>
        /// Although the name reads like a switch, this is a string column. Its content is not
        /// parsed here.
        /// </summary>
        private string _autoGenerateFoldersOnOfferCreation;
        [StorableProperty]
        public string AutoGenerateFoldersOnOfferCreation
        { get => _autoGenerateFoldersOnOfferCreation; set => SetPropertyField(ref _autoGenerateFoldersOnOfferCreation, value); }

        private bool _confirmSavingHandler;
        [StorableProperty]
        public bool ConfirmSavingHandler
        { get => _confirmSavingHandler; set => SetPropertyField(ref _confirmSavingHandler, value); }

        /// <summary>
        /// Both EventTimesData and EventTimes read and write this one field.
        /// </summary>
        private EventTimes _eventTimes;
        /// <summary>
        /// The EventTimes column holds the default event times serialized by
        /// SerializationController, the same form SYS_SETTINGS_UPDATE_EVENTTIMES writes.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "EventTimes")]
        public byte[] EventTimesData
        {
            // The current object is serialized on every read of EventTimesData. A null object
            // gives a null column value.
            get => _eventTimes != null ? SerializationController.ObjectToByteArray(_eventTimes) : null;
            // Assigning the column bytes replaces the whole EventTimes object with the
            // deserialized one.
            set => _eventTimes = SerializationController.ByteArrayToObject<EventTimes>(value);
        }

        /// <summary>
        /// This shares the field with EventTimesData, so a change made here shows in the next
        /// serialization.
        /// </summary>
        public EventTimes EventTimes
        { get => _eventTimes; set => _eventTimes = value; }

        #endregion Processes

        #region Cost center and account standards

        /// <summary>
        /// There are seven standard cost centers, one per process kind: rental, selling, charter,
        /// purchase, service, installation and manufacturing. Seven counter cost centers follow in
        /// the same order. All are free-text strings.
        /// </summary>
        private string _costCenterStandardRentalProcess;
        [StorableProperty]
        public string CostCenterStandardRentalProcess
        { get => _costCenterStandardRentalProcess; set => SetPropertyField(ref _costCenterStandardRentalProcess, value); }

        private string _costCenterStandardSellingProcess;
        [StorableProperty]
        public string CostCenterStandardSellingProcess
        { get => _costCenterStandardSellingProcess; set => SetPropertyField(ref _costCenterStandardSellingProcess, value); }

        private string _costCenterStandardCharterProcess;
        [StorableProperty]
        public string CostCenterStandardCharterProcess
        { get => _costCenterStandardCharterProcess; set => SetPropertyField(ref _costCenterStandardCharterProcess, value); }

        private string _costCenterStandardPurchaseProcess;
        [StorableProperty]
        public string CostCenterStandardPurchaseProcess
        { get => _costCenterStandardPurchaseProcess; set => SetPropertyField(ref _costCenterStandardPurchaseProcess, value); }

        private string _costCenterStandardServiceProcess;
        [StorableProperty]
        public string CostCenterStandardServiceProcess
        { get => _costCenterStandardServiceProcess; set => SetPropertyField(ref _costCenterStandardServiceProcess, value); }

        private string _costCenterStandardInstallationProcess;
        [StorableProperty]
        public string CostCenterStandardInstallationProcess
        { get => _costCenterStandardInstallationProcess; set => SetPropertyField(ref _costCenterStandardInstallationProcess, value); }

        private string _costCenterStandardManufacturingProcess;
        [StorableProperty]
        public string CostCenterStandardManufacturingProcess
        { get => _costCenterStandardManufacturingProcess; set => SetPropertyField(ref _costCenterStandardManufacturingProcess, value); }

        /// <summary>
        /// The counter cost centers follow the same process order as the standard ones above.
        /// </summary>
        private string _counterCostCenterStandardRentalProcess;
        [StorableProperty]
        public string CounterCostCenterStandardRentalProcess
        { get => _counterCostCenterStandardRentalProcess; set => SetPropertyField(ref _counterCostCenterStandardRentalProcess, value); }

        private string _counterCostCenterStandardSellingProcess;
        [StorableProperty]
        public string CounterCostCenterStandardSellingProcess
        { get => _counterCostCenterStandardSellingProcess; set => SetPropertyField(ref _counterCostCenterStandardSellingProcess, value); }

        private string _counterCostCenterStandardCharterProcess;
        [StorableProperty]
        public string CounterCostCenterStandardCharterProcess
        { get => _counterCostCenterStandardCharterProcess; set => SetPropertyField(ref _counterCostCenterStandardCharterProcess, value); }

        private string _counterCostCenterStandardPurchaseProcess;
        [StorableProperty]
        public string CounterCostCenterStandardPurchaseProcess
        { get => _counterCostCenterStandardPurchaseProcess; set => SetPropertyField(ref _counterCostCenterStandardPurchaseProcess, value); }

        private string _counterCostCenterStandardServiceProcess;
        [StorableProperty]
        public string CounterCostCenterStandardServiceProcess
        { get => _counterCostCenterStandardServiceProcess; set => SetPropertyField(ref _counterCostCenterStandardServiceProcess, value); }

        private string _counterCostCenterStandardInstallationProcess;
        [StorableProperty]
        public string CounterCostCenterStandardInstallationProcess
        { get => _counterCostCenterStandardInstallationProcess; set => SetPropertyField(ref _counterCostCenterStandardInstallationProcess, value); }

        private string _counterCostCenterStandardManufacturingProcess;
        [StorableProperty]
        public string CounterCostCenterStandardManufacturingProcess
        { get => _counterCostCenterStandardManufacturingProcess; set => SetPropertyField(ref _counterCostCenterStandardManufacturingProcess, value); }

        /// <summary>
        /// A single string column, with no per-process-type variants.
        /// </summary>
        private string _accountStandardCollectivePayment;
        [StorableProperty]
        public string AccountStandardCollectivePayment
        { get => _accountStandardCollectivePayment; set => SetPropertyField(ref _accountStandardCollectivePayment, value); }

        #endregion Cost center and account standards

        #region Defaults for taxes, shipping, payment and terms

        /// <summary>
        /// Stored as an object association, not an override-named column. GetDefaultPayment returns
        /// it when no payment is marked for the process type, and UpdateDefaultPayment writes only
        /// this column.
        /// </summary>
        private Payment _defaultPayment;
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public Payment DefaultPayment
        { get => _defaultPayment; set => SetPropertyField(ref _defaultPayment, value); }

        /// <summary>
        /// GetDefaultTerms falls back to this. UpdateDefaultTerms writes it alone.
        /// </summary>
        private Terms _defaultTerms;
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public Terms DefaultTerms
        { get => _defaultTerms; set => SetPropertyField(ref _defaultTerms, value); }

        /// <summary>
        /// UpdateDefaultTax writes only this association, leaving other changes unsaved.
        /// </summary>
        private Tax _defaultTax;
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public Tax DefaultTax
        { get => _defaultTax; set => SetPropertyField(ref _defaultTax, value); }

        /// <summary>
        /// GetDefaultShipping falls back to this, and UpdateDefaultShipping writes only this
        /// column.
        /// </summary>
        private Shipping _defaultShipping;
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public Shipping DefaultShipping
        { get => _defaultShipping; set => SetPropertyField(ref _defaultShipping, value); }

        #endregion Defaults for taxes, shipping, payment and terms

        #region Templates

        /// <summary>
        /// The default font is stored as separate columns for bold, italic, underline, name, size
        /// and alignment.
        /// </summary>
        private bool _defaultFontIsBold;
        [StorableProperty]
        public bool DefaultFontIsBold
        { get => _defaultFontIsBold; set => SetPropertyField(ref _defaultFontIsBold, value); }

        private bool _defaultFontIsItalic;
        [StorableProperty]
        public bool DefaultFontIsItalic
        { get => _defaultFontIsItalic; set => SetPropertyField(ref _defaultFontIsItalic, value); }

        private bool _defaultFontIsUnderlined;
        [StorableProperty]
        public bool DefaultFontIsUnderlined
        { get => _defaultFontIsUnderlined; set => SetPropertyField(ref _defaultFontIsUnderlined, value); }

        private string _defaultFontFontName;
        [StorableProperty]
        public string DefaultFontFontName
        { get => _defaultFontFontName; set => SetPropertyField(ref _defaultFontFontName, value); }

        /// <summary>
        /// Stored as a double, so fractional sizes such as 10.5 are kept.
        /// </summary>
        private double _defaultFontFontSize;
        [StorableProperty]
        public double DefaultFontFontSize
        { get => _defaultFontFontSize; set => SetPropertyField(ref _defaultFontFontSize, value); }

        /// <summary>
        /// The enum is stored without a column override, unlike the typed references above.
        /// </summary>
        private TemplateColumn.Alignment _defaultFontAlignment;
        [StorableProperty]
        public TemplateColumn.Alignment DefaultFontAlignment
        { get => _defaultFontAlignment; set => SetPropertyField(ref _defaultFontAlignment, value); }

        /// <summary>
        /// The subtotal defaults below are independent flags.
        /// </summary>
        private bool _defaultSubtotalValueIsBold;
        [StorableProperty]
        public bool DefaultSubtotalValueIsBold
        { get => _defaultSubtotalValueIsBold; set => SetPropertyField(ref _defaultSubtotalValueIsBold, value); }

        private bool _defaultSubtotalCreateLineAfter;
        [StorableProperty]
        public bool DefaultSubtotalCreateLineAfter
        { get => _defaultSubtotalCreateLineAfter; set => SetPropertyField(ref _defaultSubtotalCreateLineAfter, value); }

        private bool _defaultSubtotalCreatePagebreakAfter;
        [StorableProperty]
        public bool DefaultSubtotalCreatePagebreakAfter
        { get => _defaultSubtotalCreatePagebreakAfter; set => SetPropertyField(ref _defaultSubtotalCreatePagebreakAfter, value); }

        private bool _defaultResetSubtotal;
        [StorableProperty]
        public bool DefaultResetSubtotal
        { get => _defaultResetSubtotal; set => SetPropertyField(ref _defaultResetSubtotal, value); }

        private bool _defaultSubGroupCreatePosition;
        [StorableProperty]
        public bool DefaultSubGroupCreatePosition
        { get => _defaultSubGroupCreatePosition; set => SetPropertyField(ref _defaultSubGroupCreatePosition, value); }

        /// <summary>
        /// A PDF output flag, stored apart from the font defaults.
        /// </summary>
        private bool _embedFontsInPdf;
        [StorableProperty]
        public bool EmbedFontsInPdf
        { get => _embedFontsInPdf; set => SetPropertyField(ref _embedFontsInPdf, value); }

        /// <summary>
        /// This is null until loaded or first read. The getter then assigns a new TextSettings
        /// through the setter, so the new object also goes through SetPropertyField.
        /// </summary>
        private TextSettings _headlineTextSetting;
        /// <summary>
        /// Never null for callers: a missing or empty reference gets a new TextSettings, which
        /// Update stores before the settings row.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public TextSettings HeadlineTextSetting
        { get => _headlineTextSetting ?? (HeadlineTextSetting = new TextSettings()); set => SetPropertyField(ref _headlineTextSetting, value); }

        /// <summary>
        /// Backs SubtotalTextSetting, which is created lazily the same way as HeadlineTextSetting.
        /// </summary>
        private TextSettings _subtotalTextSetting;
        /// <summary>
        /// Never null for callers: a missing or empty reference gets a new TextSettings, which
        /// Update stores before the settings row.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.ObjectAssociation)]
        public TextSettings SubtotalTextSetting
        { get => _subtotalTextSetting ?? (SubtotalTextSetting = new TextSettings()); set => SetPropertyField(ref _subtotalTextSetting, value); }

        #endregion Templates

        #region Sharepoint

        /// <summary>
        /// The activation flag is stored separately from the URL and paths below, which stay stored
        /// while it is false.
        /// </summary>
        private bool _sharepointActivated;
        [StorableProperty]
        public bool SharepointActivated
        { get => _sharepointActivated; set => SetPropertyField(ref _sharepointActivated, value); }

        /// <summary>
        /// Base address as a string. Paths and folders are further string columns and are not
        /// combined here.
        /// </summary>
        private string _sharepointUrl;
        [StorableProperty]
        public string SharepointUrl
        { get => _sharepointUrl; set => SetPropertyField(ref _sharepointUrl, value); }

        private string _sharepointArticleSharepointSite;
        [StorableProperty]
        public string SharepointArticleSharepointSite
        { get => _sharepointArticleSharepointSite; set => SetPropertyField(ref _sharepointArticleSharepointSite, value); }

        private string _sharepointArticleRequiredDocumentsPath;
        [StorableProperty]
        public string SharepointArticleRequiredDocumentsPath
        { get => _sharepointArticleRequiredDocumentsPath; set => SetPropertyField(ref _sharepointArticleRequiredDocumentsPath, value); }

        /// <summary>
        /// The supplier path and its four folders (inquiry, offer, order and order confirmation)
        /// are separate strings.
        /// </summary>
        private string _sharepointSupplierPath;
        [StorableProperty]
        public string SharepointSupplierPath
        { get => _sharepointSupplierPath; set => SetPropertyField(ref _sharepointSupplierPath, value); }

        private string _sharepointSupplierInquiryFolder;
        [StorableProperty]
        public string SharepointSupplierInquiryFolder
        { get => _sharepointSupplierInquiryFolder; set => SetPropertyField(ref _sharepointSupplierInquiryFolder, value); }

        private string _sharepointSupplierOfferFolder;
        [StorableProperty]
        public string SharepointSupplierOfferFolder
        { get => _sharepointSupplierOfferFolder; set => SetPropertyField(ref _sharepointSupplierOfferFolder, value); }

        private string _sharepointSupplierOrderFolder;
        [StorableProperty]
        public string SharepointSupplierOrderFolder
        { get => _sharepointSupplierOrderFolder; set => SetPropertyField(ref _sharepointSupplierOrderFolder, value); }

        private string _sharepointSupplierOrderConfirmationFolder;
        [StorableProperty]
        public string SharepointSupplierOrderConfirmationFolder
        { get => _sharepointSupplierOrderConfirmationFolder; set => SetPropertyField(ref _sharepointSupplierOrderConfirmationFolder, value); }

        /// <summary>
        /// The logistic path and its delivery note, proforma and required-documents folders are
        /// separate strings.
        /// </summary>
        private string _sharepointLogisticDocumentsPath;
        [StorableProperty]
        public string SharepointLogisticDocumentsPath
        { get => _sharepointLogisticDocumentsPath; set => SetPropertyField(ref _sharepointLogisticDocumentsPath, value); }

        private string _sharepointDeliveryNoteFolder;
        [StorableProperty]
        public string SharepointDeliveryNoteFolder
        { get => _sharepointDeliveryNoteFolder; set => SetPropertyField(ref _sharepointDeliveryNoteFolder, value); }

        private string _sharepointProformaFolder;
        [StorableProperty]
        public string SharepointProformaFolder
        { get => _sharepointProformaFolder; set => SetPropertyField(ref _sharepointProformaFolder, value); }

        private string _sharepointRequiredDocumentsFolder;
        [StorableProperty]
        public string SharepointRequiredDocumentsFolder
        { get => _sharepointRequiredDocumentsFolder; set => SetPropertyField(ref _sharepointRequiredDocumentsFolder, value); }

        /// <summary>
        /// The construction report path and its daily, weekly, monthly and delay folders are
        /// separate strings.
        /// </summary>
        private string _sharepointConstructionReportsPath;
        [StorableProperty]
        public string SharepointConstructionReportsPath
        { get => _sharepointConstructionReportsPath; set => SetPropertyField(ref _sharepointConstructionReportsPath, value); }

        private string _sharepointConstructionReportDailyFolder;
        [StorableProperty]
        public string SharepointConstructionReportDailyFolder
        { get => _sharepointConstructionReportDailyFolder; set => SetPropertyField(ref _sharepointConstructionReportDailyFolder, value); }

        private string _sharepointConstructionReportWeeklyFolder;
        [StorableProperty]
        public string SharepointConstructionReportWeeklyFolder
        { get => _sharepointConstructionReportWeeklyFolder; set => SetPropertyField(ref _sharepointConstructionReportWeeklyFolder, value); }

        private string _sharepointConstructionReportMonthlyFolder;
        [StorableProperty]
        public string SharepointConstructionReportMonthlyFolder
        { get => _sharepointConstructionReportMonthlyFolder; set => SetPropertyField(ref _sharepointConstructionReportMonthlyFolder, value); }

        private string _sharepointConstructionReportDelayFolder;
        [StorableProperty]
        public string SharepointConstructionReportDelayFolder
        { get => _sharepointConstructionReportDelayFolder; set => SetPropertyField(ref _sharepointConstructionReportDelayFolder, value); }

        private string _sharepointPositionlistPath;
        [StorableProperty]
        public string SharepointPositionlistPath
        { get => _sharepointPositionlistPath; set => SetPropertyField(ref _sharepointPositionlistPath, value); }

        private string _sharepointMsProjectPath;
        [StorableProperty]
        public string SharepointMsProjectPath
        { get => _sharepointMsProjectPath; set => SetPropertyField(ref _sharepointMsProjectPath, value); }

        #endregion Sharepoint

        #region Scheduled tasks

        /// <summary>
        /// Holds the Hashcode of an entry in DataCollection.CurrentInstance.Smtps. StmSmtp resolves
        /// it through GetSmtp on every read.
        /// </summary>
        private string _stmSmtpHashcode;
        [StorableProperty]
        public string StmSmtpHashcode
        { get => _stmSmtpHashcode; set => SetPropertyField(ref _stmSmtpHashcode, value); }

        /// <summary>
        /// A plain string column that is not checked as an address here.
        /// </summary>
        private string _stmErrorMail;
        [StorableProperty]
        public string StmErrorMail
        { get => _stmErrorMail; set => SetPropertyField(ref _stmErrorMail, value); }

        /// <summary>
        /// Resolved from StmSmtpHashcode on every read; null when no account is chosen or it no
        /// longer exists.
        /// </summary>
        public Smtp StmSmtp
        { get => GetSmtp(StmSmtpHashcode); }

        #endregion Scheduled tasks

        #region Cash register

        /// <summary>
        /// The flag is stored apart from the connection data below, which stays stored while it is
        /// false.
        /// </summary>
        private bool _cashRegisterActivated;
        [StorableProperty]
        public bool CashRegisterActivated
        { get => _cashRegisterActivated; set => SetPropertyField(ref _cashRegisterActivated, value); }

        private string _cashRegisterId;
        [StorableProperty]
        public string CashRegisterId
        { get => _cashRegisterId; set => SetPropertyField(ref _cashRegisterId, value); }

        /// <summary>
        /// The address, id and user name are plain string columns.
        /// </summary>
        private string _cashRegisterUrl;
        [StorableProperty]
        public string CashRegisterUrl
        { get => _cashRegisterUrl; set => SetPropertyField(ref _cashRegisterUrl, value); }

        private string _cashRegisterUsername;
        [StorableProperty]
        public string CashRegisterUsername
        { get => _cashRegisterUsername; set => SetPropertyField(ref _cashRegisterUsername, value); }

        /// <summary>
        /// Holds the text encoded with EncryptPassword by the settings window.
        /// </summary>
        private string _cashRegisterPassword;
        [StorableProperty]
        public string CashRegisterPassword
        { get => _cashRegisterPassword; set => SetPropertyField(ref _cashRegisterPassword, value); }

        #endregion Cash register

        #region Interfaces

        private string _googleMapsApiKey;
        [StorableProperty]
        public string GoogleMapsApiKey
        { get => _googleMapsApiKey; set => SetPropertyField(ref _googleMapsApiKey, value); }

        /// <summary>
        /// Activation flag for the interface whose connection data follows: URL, user name,
        /// encrypted password and project type id.
        /// </summary>
        private bool _crewBrainActivated;
        [StorableProperty]
        public bool CrewBrainActivated
        { get => _crewBrainActivated; set => SetPropertyField(ref _crewBrainActivated, value); }

        private string _crewBrainUrl;
        [StorableProperty]
        public string CrewBrainUrl
        { get => _crewBrainUrl; set => SetPropertyField(ref _crewBrainUrl, value); }

        private string _crewBrainUsername;
        [StorableProperty]
        public string CrewBrainUsername
        { get => _crewBrainUsername; set => SetPropertyField(ref _crewBrainUsername, value); }

        /// <summary>
        /// Holds the text encrypted with Encrypter.EncryptString; readers decrypt it themselves.
        /// </summary>
        private string _crewBrainPassword;
        [StorableProperty]
        public string CrewBrainPassword
        { get => _crewBrainPassword; set => SetPropertyField(ref _crewBrainPassword, value); }

        /// <summary>
        /// Stored as a string even if it holds a number.
        /// </summary>
        private string _crewBrainProjectTypeId;
        [StorableProperty]
        public string CrewBrainProjectTypeId
        { get => _crewBrainProjectTypeId; set => SetPropertyField(ref _crewBrainProjectTypeId, value); }

        #endregion Interfaces

        #region Time requests

        /// <summary>
        /// Stored independently. The account, both links and the three title and content pairs
        /// below are kept while it is false.
        /// </summary>
        private bool _enableTimeRequests;
        [StorableProperty]
        public bool EnableTimeRequests
        { get => _enableTimeRequests; set => SetPropertyField(ref _enableTimeRequests, value); }

        /// <summary>
        /// Holds the Hashcode of an Smtp, matched exactly and case-sensitively by GetSmtp.
        /// </summary>
        private string _timeRequestSmtpHashcode;
        [StorableProperty]
        public string TimeRequestSmtpHashcode
        { get => _timeRequestSmtpHashcode; set => SetPropertyField(ref _timeRequestSmtpHashcode, value); }

        /// <summary>
        /// The confirmation and cancellation links are separate string columns.
        /// </summary>
        private string _timeRequestConfirmationUrl;
        [StorableProperty]
        public string TimeRequestConfirmationUrl
        { get => _timeRequestConfirmationUrl; set => SetPropertyField(ref _timeRequestConfirmationUrl, value); }

        private string _timeRequestCancellationUrl;
        [StorableProperty]
        public string TimeRequestCancellationUrl
        { get => _timeRequestCancellationUrl; set => SetPropertyField(ref _timeRequestCancellationUrl, value); }

        /// <summary>
        /// The mail texts come in three title and content pairs: request, confirmation and
        /// cancellation.
        /// </summary>
        private string _timeRequestRequestTitle;
        [StorableProperty]
        public string TimeRequestRequestTitle
        { get => _timeRequestRequestTitle; set => SetPropertyField(ref _timeRequestRequestTitle, value); }

        private string _timeRequestRequestContent;
        [StorableProperty]
        public string TimeRequestRequestContent
        { get => _timeRequestRequestContent; set => SetPropertyField(ref _timeRequestRequestContent, value); }

        private string _timeRequestConfirmationTitle;
        [StorableProperty]
        public string TimeRequestConfirmationTitle
        { get => _timeRequestConfirmationTitle; set => SetPropertyField(ref _timeRequestConfirmationTitle, value); }

        private string _timeRequestConfirmationContent;
        [StorableProperty]
        public string TimeRequestConfirmationContent
        { get => _timeRequestConfirmationContent; set => SetPropertyField(ref _timeRequestConfirmationContent, value); }

        private string _timeRequestCancellationTitle;
        [StorableProperty]
        public string TimeRequestCancellationTitle
        { get => _timeRequestCancellationTitle; set => SetPropertyField(ref _timeRequestCancellationTitle, value); }

        private string _timeRequestCancellationContent;
        [StorableProperty]
        public string TimeRequestCancellationContent
        { get => _timeRequestCancellationContent; set => SetPropertyField(ref _timeRequestCancellationContent, value); }

        /// <summary>
        /// Resolved from TimeRequestSmtpHashcode on every read, like StmSmtp.
        /// </summary>
        public Smtp TimeRequestSmtp
        { get => GetSmtp(TimeRequestSmtpHashcode); }

        #endregion Time requests

        #region Webservice

        /// <summary>
        /// The address, port, SSL flag and client id are separate columns and are not combined
        /// here.
        /// </summary>
        private string _webserviceUrl;
        [StorableProperty]
        public string WebserviceUrl
        { get => _webserviceUrl; set => SetPropertyField(ref _webserviceUrl, value); }

        /// <summary>
        /// Any int is stored. Nothing here checks it against the 0 to 65535 port range.
        /// </summary>
        private int _webservicePort;
        [StorableProperty]
        public int WebservicePort
        { get => _webservicePort; set => SetPropertyField(ref _webservicePort, value); }

        private bool _webserviceUseSsl;
        [StorableProperty]
        public bool WebserviceUseSsl
        { get => _webserviceUseSsl; set => SetPropertyField(ref _webserviceUseSsl, value); }

        private string _webserviceClientId;
        [StorableProperty]
        public string WebserviceClientId
        { get => _webserviceClientId; set => SetPropertyField(ref _webserviceClientId, value); }

        #endregion Webservice

        #region Network paths

        /// <summary>
        /// Stored as a flag. Directories are created elsewhere.
        /// </summary>
        private bool _enableAutomaticDirectoryCreation;
        [StorableProperty]
        public bool EnableAutomaticDirectoryCreation
        { get => _enableAutomaticDirectoryCreation; set => SetPropertyField(ref _enableAutomaticDirectoryCreation, value); }

        /// <summary>
        /// The project path is a single string.
        /// </summary>
        private string _defaultNetworkPathProcessProject;
        [StorableProperty]
        public string DefaultNetworkPathProcessProject
        { get => _defaultNetworkPathProcessProject; set => SetPropertyField(ref _defaultNetworkPathProcessProject, value); }

        /// <summary>
        /// A flag stored next to the relative paths. This class does not switch between absolute
        /// and relative paths.
        /// </summary>
        private bool _enableRelativeToProcessProjectPath;
        [StorableProperty]
        public bool EnableRelativeToProcessProjectPath
        { get => _enableRelativeToProcessProjectPath; set => SetPropertyField(ref _enableRelativeToProcessProjectPath, value); }

        /// <summary>
        /// There are eight absolute paths, for rental, manufacturing, installation, selling,
        /// purchase, charter, service and cancelled invoice. The relative paths below cover the
        /// same eight kinds.
        /// </summary>
        private string _defaultNetworkPathProcessRental;
        [StorableProperty]
        public string DefaultNetworkPathProcessRental
        { get => _defaultNetworkPathProcessRental; set => SetPropertyField(ref _defaultNetworkPathProcessRental, value); }

        private string _defaultNetworkPathProcessManufacturing;
        [StorableProperty]
        public string DefaultNetworkPathProcessManufacturing
        { get => _defaultNetworkPathProcessManufacturing; set => SetPropertyField(ref _defaultNetworkPathProcessManufacturing, value); }

        private string _defaultNetworkPathProcessInstallation;
        [StorableProperty]
        public string DefaultNetworkPathProcessInstallation
        { get => _defaultNetworkPathProcessInstallation; set => SetPropertyField(ref _defaultNetworkPathProcessInstallation, value); }

        private string _defaultNetworkPathProcessSelling;
        [StorableProperty]
        public string DefaultNetworkPathProcessSelling
        { get => _defaultNetworkPathProcessSelling; set => SetPropertyField(ref _defaultNetworkPathProcessSelling, value); }

        private string _defaultNetworkPathProcessPurchase;
        [StorableProperty]
        public string DefaultNetworkPathProcessPurchase
        { get => _defaultNetworkPathProcessPurchase; set => SetPropertyField(ref _defaultNetworkPathProcessPurchase, value); }

        private string _defaultNetworkPathProcessCharter;
        [StorableProperty]
        public string DefaultNetworkPathProcessCharter
        { get => _defaultNetworkPathProcessCharter; set => SetPropertyField(ref _defaultNetworkPathProcessCharter, value); }

        private string _defaultNetworkPathProcessService;
        [StorableProperty]
        public string DefaultNetworkPathProcessService
        { get => _defaultNetworkPathProcessService; set => SetPropertyField(ref _defaultNetworkPathProcessService, value); }

        private string _defaultNetworkPathProcessCancelledInvoice;
        [StorableProperty]
        public string DefaultNetworkPathProcessCancelledInvoice
        { get => _defaultNetworkPathProcessCancelledInvoice; set => SetPropertyField(ref _defaultNetworkPathProcessCancelledInvoice, value); }

        /// <summary>
        /// The relative counterparts, in the same order as the absolute paths above.
        /// </summary>
        private string _defaultNetworkRelativePathProcessRental;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessRental
        { get => _defaultNetworkRelativePathProcessRental; set => SetPropertyField(ref _defaultNetworkRelativePathProcessRental, value); }

        private string _defaultNetworkRelativePathProcessManufacturing;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessManufacturing
        { get => _defaultNetworkRelativePathProcessManufacturing; set => SetPropertyField(ref _defaultNetworkRelativePathProcessManufacturing, value); }

        private string _defaultNetworkRelativePathProcessInstallation;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessInstallation
        { get => _defaultNetworkRelativePathProcessInstallation; set => SetPropertyField(ref _defaultNetworkRelativePathProcessInstallation, value); }

        private string _defaultNetworkRelativePathProcessSelling;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessSelling
        { get => _defaultNetworkRelativePathProcessSelling; set => SetPropertyField(ref _defaultNetworkRelativePathProcessSelling, value); }

        private string _defaultNetworkRelativePathProcessPurchase;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessPurchase
        { get => _defaultNetworkRelativePathProcessPurchase; set => SetPropertyField(ref _defaultNetworkRelativePathProcessPurchase, value); }

        private string _defaultNetworkRelativePathProcessCharter;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessCharter
        { get => _defaultNetworkRelativePathProcessCharter; set => SetPropertyField(ref _defaultNetworkRelativePathProcessCharter, value); }

        private string _defaultNetworkRelativePathProcessService;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessService
        { get => _defaultNetworkRelativePathProcessService; set => SetPropertyField(ref _defaultNetworkRelativePathProcessService, value); }

        private string _defaultNetworkRelativePathProcessCancelledInvoice;
        [StorableProperty]
        public string DefaultNetworkRelativePathProcessCancelledInvoice
        { get => _defaultNetworkRelativePathProcessCancelledInvoice; set => SetPropertyField(ref _defaultNetworkRelativePathProcessCancelledInvoice, value); }

        /// <summary>
        /// Paths for customers, suppliers, crew and users are separate string columns.
        /// </summary>
        private string _defaultNetworkPathCustomer;
        [StorableProperty]
        public string DefaultNetworkPathCustomer
        { get => _defaultNetworkPathCustomer; set => SetPropertyField(ref _defaultNetworkPathCustomer, value); }

        private string _defaultNetworkPathSupplier;
        [StorableProperty]
        public string DefaultNetworkPathSupplier
        { get => _defaultNetworkPathSupplier; set => SetPropertyField(ref _defaultNetworkPathSupplier, value); }

        private string _defaultNetworkPathCrew;
        [StorableProperty]
        public string DefaultNetworkPathCrew
        { get => _defaultNetworkPathCrew; set => SetPropertyField(ref _defaultNetworkPathCrew, value); }

        private string _defaultNetworkPathUser;
        [StorableProperty]
        public string DefaultNetworkPathUser
        { get => _defaultNetworkPathUser; set => SetPropertyField(ref _defaultNetworkPathUser, value); }

        /// <summary>
        /// There are eight article paths: rental, selling, crew, transport, consumable, inventory,
        /// stockless and service.
        /// </summary>
        private string _defaultNetworkPathArticleRental;
        [StorableProperty]
        public string DefaultNetworkPathArticleRental
        { get => _defaultNetworkPathArticleRental; set => SetPropertyField(ref _defaultNetworkPathArticleRental, value); }

        private string _defaultNetworkPathArticleSelling;
        [StorableProperty]
        public string DefaultNetworkPathArticleSelling
        { get => _defaultNetworkPathArticleSelling; set => SetPropertyField(ref _defaultNetworkPathArticleSelling, value); }

        private string _defaultNetworkPathArticleCrew;
        [StorableProperty]
        public string DefaultNetworkPathArticleCrew
        { get => _defaultNetworkPathArticleCrew; set => SetPropertyField(ref _defaultNetworkPathArticleCrew, value); }

        private string _defaultNetworkPathArticleTransport;
        [StorableProperty]
        public string DefaultNetworkPathArticleTransport
        { get => _defaultNetworkPathArticleTransport; set => SetPropertyField(ref _defaultNetworkPathArticleTransport, value); }

        private string _defaultNetworkPathArticleConsumable;
        [StorableProperty]
        public string DefaultNetworkPathArticleConsumable
        { get => _defaultNetworkPathArticleConsumable; set => SetPropertyField(ref _defaultNetworkPathArticleConsumable, value); }

        private string _defaultNetworkPathArticleInventory;
        [StorableProperty]
        public string DefaultNetworkPathArticleInventory
        { get => _defaultNetworkPathArticleInventory; set => SetPropertyField(ref _defaultNetworkPathArticleInventory, value); }

        private string _defaultNetworkPathArticleStockless;
        [StorableProperty]
        public string DefaultNetworkPathArticleStockless
        { get => _defaultNetworkPathArticleStockless; set => SetPropertyField(ref _defaultNetworkPathArticleStockless, value); }

        private string _defaultNetworkPathArticleService;
        [StorableProperty]
        public string DefaultNetworkPathArticleService
        { get => _defaultNetworkPathArticleService; set => SetPropertyField(ref _defaultNetworkPathArticleService, value); }

        /// <summary>
        /// A separate column from DefaultNetworkPathArticleTransport.
        /// </summary>
        private string _defaultNetworkPathTransport;
        [StorableProperty]
        public string DefaultNetworkPathTransport
        { get => _defaultNetworkPathTransport; set => SetPropertyField(ref _defaultNetworkPathTransport, value); }

        #endregion Network paths

        #region Licence

        /// <summary>
        /// B, C and D travel with the update check (KeyManager.CheckIfClientIsLatestVersion). D is
        /// the number of sessions allowed, which SessionController reads from sys_settings.D.
        /// </summary>
        private int _b;
        [StorableProperty]
        public int B
        { get => _b; set => SetPropertyField(ref _b, value); }

        /// <summary>
        /// UpdateD writes D alone. This class writes B and C only as part of Update.
        /// </summary>
        private bool _c;
        [StorableProperty]
        public bool C
        { get => _c; set => SetPropertyField(ref _c, value); }

        private int _d;
        [StorableProperty]
        public int D
        { get => _d; set => SetPropertyField(ref _d, value); }

        #endregion Licence

        #endregion Prop
        #region Controller

        /// <summary>
        /// Reads the settings row into this instance. Without a row the current values stay.
        /// </summary>
        public void Load()
        {
            try
            {
                // Passing this as the target lets callers that hold this instance see the reloaded
                // values without replacing their reference.
                DataCollection.CurrentInstance.GenericStorableController.LoadAll(typeof(Settings), null, null, false, this);
            }
            catch (Exception e)
            {
                // The error is logged with this instance as context. The bare throw then passes it
                // on with its original stack trace.
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Stores the headline and subtotal text settings first, so the row can reference them,
        /// then writes the changed columns (or the whole row when none is stored yet).
        /// </summary>
        public void Update()
        {
            try
            {
                // The controller is fetched once. Without a current data collection, this line
                // throws, and the error is logged and rethrown.
                var controller = DataCollection.CurrentInstance.GenericStorableController;
                // Reading the two properties creates empty TextSettings when they were null, so
                // both are always part of this save.
                controller.Save(new List<object> { HeadlineTextSetting, SubtotalTextSetting });
                controller.Save(this);
            }
            catch (Exception e)
            {
                // The same logging and rethrow as in Load.
                e.Log(this);
                throw;
            }
        }

        public void UpdateDefaultTax()
        {
            // nameof keeps the name in step with the property, since UpdateProperty matches it
            // against PropertyInfo.Name.
            UpdateProperty(nameof(DefaultTax));
        }

        public void UpdateDefaultShipping()
        {
            // Writes only the shipping association. Other changed properties stay unsaved until
            // Update.
            UpdateProperty(nameof(DefaultShipping));
        }

        public void UpdateDefaultPayment()
        {
            // Writes only the payment association, through the same single-column path.
            UpdateProperty(nameof(DefaultPayment));
        }

        public void UpdateDefaultTerms()
        {
            // Writes only the terms association.
            UpdateProperty(nameof(DefaultTerms));
        }

        /// <summary>
        /// Writes the allowed session count D after the update service has sent it.
        /// </summary>
        public void UpdateD()
        {
            // Other changed properties of this instance stay unwritten until Update.
            UpdateProperty(nameof(D));
        }

        /// <summary>
        /// Writes a single column of the settings row, if its value has changed.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            try
            {
                // Filters the attributed properties to the one with this exact name. For
                // "DefaultTax" the list holds that single entry, and an unmatched name gives an
                // empty list, which is passed on as it is.
                var properties = GenericStorableUtils.GetPropertiesWithAttributes(this).Where(p => p.PropertyInfo.Name == propertyName).ToList();
                // Only the properties in the list are handed to the controller, not the whole row.
                DataCollection.CurrentInstance.GenericStorableController.Update(this, properties);
            }
            catch (Exception e)
            {
                e.Log(this);
                // Rethrown after logging, so callers such as UpdateD see the failure.
                throw;
            }
        }

        /// <summary>
        /// The shipping marked as default for the process type (or for reminders); without one
        /// the general DefaultShipping.
        /// </summary>
        public Shipping GetDefaultShipping(ProcessType processType, ProcessVariation processVariation = null)
        {
            // When GetType gives null, the collection search is skipped and the general default is
            // used.
            DefaultForType defaultForType = DefaultForType.GetType(processType, processVariation);
            Shipping shipping = null;
            if (defaultForType != null)
            {
                // FirstOrDefault takes the first match in collection order, so if two shippings
                // are marked for the same type, the earlier one wins. Shippings are matched on
                // DefaultForType, while payments and terms use DefaultForProcessType.
                shipping = DataCollection.CurrentInstance.ShippingCollection.FirstOrDefault(s => s.DefaultForType == defaultForType);
            }
            // For example, a process type with no marked shipping returns DefaultShipping, which
            // may itself be null.
            return shipping ?? DefaultShipping;
        }

        /// <summary>
        /// Like GetDefaultShipping, for payments.
        /// </summary>
        public Payment GetDefaultPayment(ProcessType processType, ProcessVariation processVariation = null)
        {
            DefaultForType defaultForType = DefaultForType.GetType(processType, processVariation);
            Payment payment = null;
            if (defaultForType != null)
            {
                // Payments are matched on DefaultForProcessType, and the first match in collection
                // order wins.
                payment = DataCollection.CurrentInstance.PaymentCollection.FirstOrDefault(p => p.DefaultForProcessType == defaultForType);
            }
            // Falls back to the DefaultPayment association, which may be null.
            return payment ?? DefaultPayment;
        }

        /// <summary>
        /// Like GetDefaultShipping, for terms.
        /// </summary>
        public Terms GetDefaultTerms(ProcessType processType, ProcessVariation processVariation = null)
        {
            DefaultForType defaultForType = DefaultForType.GetType(processType, processVariation);
            Terms terms = null;
            if (defaultForType != null)
            {
                // Terms use the same DefaultForProcessType match as payments.
                terms = DataCollection.CurrentInstance.TermsCollection.FirstOrDefault(t => t.DefaultForProcessType == defaultForType);
            }
            // A null from both the search and DefaultTerms returns null.
            return terms ?? DefaultTerms;
        }

        private static Smtp GetSmtp(string hashcode)
        {
            // Null and empty both mean no account was chosen. They return before the data
            // collection is touched.
            if (string.IsNullOrEmpty(hashcode))
            {
                return null;
            }
            // An exact, case-sensitive match on Hashcode. A removed account, or a hashcode that
            // differs only in case, yields null.
            return DataCollection.CurrentInstance.Smtps.FirstOrDefault(s => s.Hashcode == hashcode);
        }
        #endregion Controller
    }
}
