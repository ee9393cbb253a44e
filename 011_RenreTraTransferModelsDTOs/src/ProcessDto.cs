using RenreTra.Common.Enums;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using System;
using System.Collections.Generic;
using System.Text;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Quote, order, invoice or absence document with copies of partner, terms, tax and payment, so
	/// later master data edits leave it unchanged.
	/// </summary>
	public class ProcessDto : EntityDto
    {
        #region associated dto copies

        /// <summary>
        /// contains the values what customer/sender was manually selected for the process or address if selected by the system
        /// </summary>
        [Import(cascadeImport: true, cascadeExport: true)]
        [Export(cascadeConvert: true)]
        public ProcessPersonCopyDto Customer { get; set; }
        

        /// <summary>
        /// Shipping copy of the process.
        /// </summary>
        [Import]
        [Export]
        public ShippingCopyDto Shipping { get; set; }

        /// <summary>
        /// copy of the assigned terms
        /// </summary>
        [Import]
        [Export]
        public TermsCopyDto TermsCopy { get; set; }

        /// <summary>
        /// Taxes
        /// </summary>
        [Import]
        [Export]
        public TaxCopyDto TaxCopy { get; set; }

        /// <summary>
        /// copy of the assigned payment
        /// </summary>
        [Import]
        [Export]
        public PaymentCopyDto PaymentCopy { get; set; }

        /// <summary>
        /// copy of chosen agent
        /// </summary>
        [Import(cascadeImport: true)]
        [Export(cascadeConvert: true)]
        public PersonUserCopyDto Agent { get; set; }

        /// <summary>
        /// Has no Import or Export markings, so the import and export that rely on them leave it
        /// out.
        /// </summary>
        public ProcessProjectManagerCopyDto ProjectManager { get; set; }

        /// <summary>
        /// Cost center
        /// </summary>
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public CostCenterDto CostCenter { get; set; }
        
        /// <summary>
        /// Only the hash of the Customer Person for construction
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string CustomerHashcode { get; set; }

        #endregion

        #region basis

        /// <summary>
        /// Document number of the process.
        /// </summary>
        [Import]
        [Export]
        public string Identifier { get; set; }

        /// <summary>
        /// Event fields describe where and what the event is; EventAddress is built from them.
        /// </summary>
        [Import]
        [Export]
        public string EventName { get; set; }

        /// <summary>
        /// Second event name line.
        /// </summary>
        [Import]
        [Export]
        public string EventName2 { get; set; }

        /// <summary>
        /// Event requirements text.
        /// </summary>
        [Import]
        [Export]
        public string EventRequirements { get; set; }

        /// <summary>
        /// Input to EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventStreet { get; set; }

        /// <summary>
        /// Input to EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventZipcode { get; set; }

        /// <summary>
        /// Input to EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventCity { get; set; }

        /// <summary>
        /// Address addition; not part of EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventAddressAddition { get; set; }

        /// <summary>
        /// Second address addition; not part of EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventAddressAddition2 { get; set; }

        /// <summary>
        /// Third address addition; not part of EventAddress.
        /// </summary>
        [Import]
        [Export]
        public string EventAddressAddition3 { get; set; }

        /// <summary>
        /// Free event details.
        /// </summary>
        [Import]
        [Export]
        public string EventDetails { get; set; }

        /// <summary>
        /// Second event details text.
        /// </summary>
        [Import]
        [Export]
        public string EventDetails2 { get; set; }

        /// <summary>
        /// Third event details text.
        /// </summary>
        [Import]
        [Export]
        public string EventDetails3 { get; set; }

        /// <summary>
        /// Read-only and export only; import cannot set it, so change the event parts instead.
        /// </summary>
        [Import(exportOnly:true)]
        public string EventAddress
        {
            // Example: "Main St 1", "12345", "Town" gives "Main St 1, 12345 Town".
            get
            {
                // Null parts append nothing, so missing fields produce no "null" text.
                var address = new StringBuilder();
                address.Append(EventStreet);
                // The comma is added only after a non-empty street, so no address starts with a
                // comma.
                if (!string.IsNullOrEmpty(EventStreet))
                {
                    address.Append(", ");
                }
                // Zip and city are always joined by a space, even when one of them is empty.
                address.Append(EventZipcode);
                address.Append(" ");
                address.Append(EventCity);
                // Trim removes the space left when zip or city is empty; all parts empty give an
                // empty string.
                return address.ToString().Trim();
            }
        }


        /// <summary>
        /// Venue of process
        /// </summary>
        [Import]
        [Export]
        public string VenueName { get; set; }

        /// <summary>
        /// Venue Contact of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContactName { get; set; }

        /// <summary>
        /// Venue Contact Phonenumbers of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContactPhone { get; set; }

        /// <summary>
        /// Venue contact Mail of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContactMail { get; set; }

        /// <summary>
        /// Additional venue contact of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContact2Name { get; set; }

        /// <summary>
        /// Additional Venue contact Phonenumber of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContact2Phone { get; set; }

        /// <summary>
        /// Additional Venue contact Mail of process
        /// </summary>
        [Import]
        [Export]
        public string VenueContact2Mail { get; set; }

        /// <summary>
        /// Details of Venue of process
        /// </summary>
        [Import]
        [Export]
        public string VenueDetails { get; set; }

        /// <summary>
        /// Additional details of Venue of process
        /// </summary>
        [Import]
        [Export]
        public string VenueDetails2 { get; set; }

        /// <summary>
        /// Additional details of Venue of process
        /// </summary>
        [Import]
        [Export]
        public string VenueDetails3 { get; set; }

        /// <summary>
        /// relates to IrPartnerImports - don't export!
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public bool IsLastRevision { get; set; }

        /// <summary>
        /// relates to IrPartnerImports - Used for ir partner comparison. BaseName without suffix. 
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string RevisionBaseName { get; set; }

        /// <summary>
        /// relates to IrPartnerImports - Used for ir partner comparison. BaseName without suffix. 
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string BelvidorPartnerRevisionBaseName { get; set; }

        /// <summary>
        /// defines the legacy process type. later there will only be either offer or order, invoice type
        /// </summary>
        [Import]
        [Export]
        public ProcessType ProcessType { get; set; }

        /// <summary>
        /// Variation of the process type.
        /// </summary>
        [Import]
        [Export]
        public ProcessVariation ProcessVariation { get; set; }

        /// <summary>
        /// Type of absence process
        /// </summary>
        [Import]
        [Export]
        public AbsenceProcessType? AbsenceProcessType { get; set; }

        /// <summary>
        /// The positions are added in this list
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<PositionDto> Positions { get; set; }

        /// <summary>
        /// working days in this list
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<WorkingDayDto> WorkingDays { get; set; }

        /// <summary>
        /// timeline in this list
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<TimetableEntryDto> Timetable { get; set; }

        /// <summary>
        /// Export only; set during processing, so import cannot set it.
        /// </summary>
        [Import(exportOnly: true)]
        public decimal? DispositionProgress { get; set; }

        /// <summary>
        /// Export only; gives the first working day.
        /// </summary>
        [Import(exportOnly: true)]
        public DateTime? FirstWorkingDay { get; set; }

        /// <summary>
        /// Export only; gives the last working day.
        /// </summary>
        [Import(exportOnly: true)]
        public DateTime? LastWorkingDay { get; set; }

        /// <summary>
        /// Creation date of revision. Can be overwritten manually
        /// </summary>
        [Import]
        [Export]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Delivery date of revision
        /// </summary>
        [Import]
        [Export]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Hashcode of Client
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ClientHashcode { get; set; }

        /// <summary>
        /// Export only; ClientHashcode is the value that imports.
        /// </summary>
        [Import(exportOnly: true)]
        public ClientDto Client { get; set; }

        /// <summary>
        /// Null means no offer availability time was set.
        /// </summary>
        [Import]
        [Export]
        public DateTime? OfferAvailabilityDateTime { get; set; }

        /// <summary>
        /// Revision was cancelled
        /// </summary>
        [Import]
        [Export]
        public bool IsCancelled { get; set; }

        /// <summary>
        /// Process was archived
        /// </summary>
        [Import]
        [Export]
        public bool IsArchived { get; set; }

        /// <summary>
        /// Hashcode fields are converted on import but not cascaded on export.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string AssignmentHashcode { get; set; }

        /// <summary>
        /// Hashcode of the root process.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string RootProcessHashcode { get; set; }

        /// <summary>
        /// Hashcode of the process this one was copied from.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string SourceProcessHashcode { get; set; }

        /// <summary>
        /// sum without discount in precalulated value
        /// </summary>
        public decimal SubtotalDiscountedPrecalculated { get; set; }

        /// <summary>
        /// sum without discount in precalulated value
        /// </summary>
        public decimal TotalPrecalculated { get; set; }

        /// <summary>
        /// Tells whether prices are gross; affects how totals are read.
        /// </summary>
        [Import]
        [Export]
        public bool IsGrossPrice { get; set; }

        /// <summary>
        /// Additional project detail
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ExternalIdentifier { get; set; }

        /// <summary>
        /// Skipped by the default partner import and export.
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public bool IsExported { get; set; }
        #endregion

        #region pretext / posttext

        /// <summary>
        /// normal text of pretext
        /// </summary>
        [Import]
        [Export]
        public string PreTextText { get; set; }

        /// <summary>
        /// normal text of posttext
        /// </summary>
        [Import]
        [Export]
        public string PostTextText { get; set; }

        /// <summary>
        /// document of pretext (goes to prints)
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string PreTextDocument { get; set; }

        /// <summary>
        /// text of posttext (goes to prints)
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string PostTextDocument { get; set; }

        #endregion

        #region weighing

        /// <summary>
        /// warehouse of delivered project. id of warehouse and emplacement filled
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public WarehouseDto TargetWarehouse { get; set; }

        /// <summary>
        /// warehouse of receipt project. id of warehouse and emplacement filled
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public WarehouseDto SourceWarehouse { get; set; }

        /// <summary>
        /// cancellation reason in text form (if cancelled)
        /// </summary>
        [Import]
        [Export]
        public string CancellationDetails { get; set; }
        #endregion

        /// <summary>
        /// invoice due date, overwritten by serial due calculations (etc.)
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public DateTime? ExpectedInvoiceDate { get; set; }

        /// <summary>
        /// Has no markings and is typed as a string.
        /// </summary>
        public string ProjectPrecalculated { get; set; }

        /// <summary>
        /// TRUE if the final payment has already been received for this invoice
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public bool PaymentReleased { get; set; }

        /// <summary>
        /// Hashcode of whoever released the payment; pairs with PaymentReleased.
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string PaymentReleasedByHashcode { get; set; }

        /// <summary>
        /// Hashcode of receipt document of invoice if first downloaded from other document
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ReceiptHashcode { get; set; }

        /// <summary>
        /// Receipt document belonging to ReceiptHashcode.
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public DocumentDto ReceiptDocument { get; set; }

        /// <summary>
        /// Receipt number of invoice if first downloaded from other document
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ReceiptNumber { get; set; }

        /// <summary>
        /// Date of generated receipt document of invoice if first downloaded from other document
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public DateTime? ReceiptDate { get; set; }

        /// <summary>
        /// The user can set an end date for Select Down payment to switch to full payment. This can be different from the actual due date.
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public DateTime? InvoiceDueDateOverwritten { get; set; }

        /// <summary>
        /// parent project hashcode for this process
        /// </summary>

        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ProjectHashcode { get; set; }

        /// <summary>
        /// Comment fields; stored as is.
        /// </summary>
        [Import]
        [Export]
        public string Comment { get; set; }

        /// <summary>
        /// Second comment.
        /// </summary>
        [Import]
        [Export]
        public string Comment2 { get; set; }

        /// <summary>
        /// Third comment.
        /// </summary>
        [Import]
        [Export]
        public string Comment3 { get; set; }

        /// <summary>
        /// Flat list of groups; nesting comes from each group's parent hashcode.
        /// </summary>
        [Import]
        [Export]
        public List<PositionSubGroupDto> PositionSubGroups { get; set; }

        /// <summary>
        /// Precalerted Value of sum of all revenue and expenditure positions. Used in switchdays
        /// </summary>
        public decimal AmountChargedDaysPrecalculated { get; set; }

        /// <summary>
        /// Replacement person for absence process
        /// </summary>
        [Import]
        [Export]
        public PersonDto AbsenceReplacementPerson { get; set; }

        /// <summary>
        /// additional approver for absence
        /// </summary>
        [Import]
        [Export]
        public PersonDto AbsenceApprovalPerson { get; set; }

        /// <summary>
        /// replacement approval for absence
        /// </summary>
        [Import]
        [Export]
        public bool AbsenceReplacementApproval { get; set; }

        /// <summary>
        /// additional approval for absence
        /// </summary>
        [Import]
        [Export]
        public bool AbsenceApproval { get; set; }

        /// <summary>
        /// Absence process but not payed?
        /// </summary>
        [Import]
        [Export]
        public bool ReleasedVacationInquiry { get; set; }

        /// <summary>
        /// Precalculated value for process progress
        /// </summary>
        public ProcessProgress ProgressPrecalculated { get; set; }

        /// <summary>
        /// weight value forecast
        /// </summary>
        public decimal TotalNetWeightPrecalculated { get; set; }

        /// <summary>
        /// volume value forecast
        /// </summary>
        public decimal TotalNetVolumePrecalculated { get; set; }

        /// <summary>
        /// Used in billing
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public List<ProcessBillingCustomerDto> ProcessBillingCustomers { get; set; } 
            = new List<ProcessBillingCustomerDto>();

        /// <summary>
        /// Difference from FactorProcessFull paying to factor if full and differnt payer is in process
        /// </summary>
        [Import]
        [Export]
        public decimal FactorDifferentPaying { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// On full paying bill: calculated Expenditure of child process * Diff factor / FactorFullPaying
        /// On different paying bill: calculated Expenditure of child process / FactorDifferentPaying   
        /// value for price per day based on full payers diff factor - hometab aggregation
        /// </summary>
        public decimal RevenuePerFactorPerSingleAmountPerFullPayer { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// On full paying bill: calculated Expenditure of child process * Diff factor / FactorFullPaying
        /// On different paying bill: calculated Expenditure of child process / FactorDifferentPaying
        /// value for price per day based on different payers diff factor - hometab aggregation
        /// </summary>
        public decimal RevenuePerFactorPerSingleAmountPerDifferentPayer { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Revenue - hometab aggregation
        /// </summary>
        public decimal TotalRevenuePerFactorPerSingleAmountPerFullPayer { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Revenue - hometab aggregation
        /// </summary>
        public decimal TotalRevenuePerFactorPerSingleAmountPerDifferentPayer { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Revenue - hometab aggregation
        /// </summary>
        public decimal TotalRevenuePerFactorPerDeliveryAmount { get; set; }


        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Revenue - hometab aggregation
        /// </summary>
        public decimal TotalRevenuePerFactor { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Expenditure - hometab aggregation
        /// </summary>
        public decimal ExpenditurePerFactorPerSingleAmount1 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Expenditure - hometab aggregation
        /// </summary>
        public decimal ExpenditurePerFactorPerSingleAmount2 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        public decimal TotalExpenditurePerFactorPerSingleAmount1 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        public decimal TotalExpenditurePerFactorPerSingleAmount2 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        public decimal TotalExpenditurePerFactor { get; set; }


        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Contribution margin - hometab aggregation
        /// </summary>
        public decimal ContributionMarginPerFactor1 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Contribution margin - hometab aggregation
        /// </summary>
        public decimal ContributionMarginPerFactor2 { get; set; }

        /// <summary>
        /// Helper child process dependent value (only on parent process)
        /// Contribution margin - hometab aggregation
        /// </summary>
        public decimal TotalContributionMarginPerFactor { get; set; }

        /// <summary>
        /// currency of process
        /// </summary>
        [Import]
        [Export]
        public Currency Currency { get; set; }

        /// <summary>
        /// precalculated skonto amount 
        /// </summary>
        public decimal SkontoPrecalculated { get; set; }

        /// <summary>
        /// Should the invoice export to bookkeeping software.
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public bool BelvidorPartnerExport { get; set; }

        /// <summary>
        /// Contractor Customer Hash
        /// </summary>
        [Import()]
        [Export()]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string BelvidorPartnerClientHashcode { get; set; }
    }
}
