using RenreTra.Common.Enums;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using System;
using System.Collections.Generic;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Project grouping child processes, with forecasts, delivery days and billing partners.
	/// </summary>
	public class ProcessProjectDto : EntityDto
    {
        /// <summary>
        /// Process name
        /// </summary>
        [Import]
        [Export]
        public string Name { get; set; }

        /// <summary>
        /// Client of the project.
        /// </summary>
        [Import]
        [Export]
        public string ClientHashcode { get; set; }

        /// <summary>
        /// Process Number
        /// </summary>
        [Import]
        [Export]
        public string Number { get; set; }

        /// <summary>
        /// Additional project detail
        /// </summary>
        [Import]
        [Export]
        public string Details { get; set; }

        /// <summary>
        /// Status held as a plain int, not as an enum.
        /// </summary>
        [Import]
        [Export]
        public int ProcessProjectStatus { get; set; }

        /// <summary>
        /// ProcessProjectType is export only, so this hashcode is the value that imports.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string ProcessProjectTypeCopyHashcode { get; set; }

        /// <summary>
        /// Export only.
        /// </summary>
        [Import(exportOnly: true)]
        public ProcessProjectTypeCopyDto ProcessProjectType { get; set; }

        /// <summary>
        /// Hashcode of chosen Customer
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string CustomerCopyHashcode { get; set; }

        /// <summary>
        /// copy of customer
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public ProcessPersonCopyDto Customer { get; set; }

        /// <summary>
        /// main cost object number for debitor/receiver
        /// </summary>
        [Import]
        [Export]
        public string CostObjectNumber { get; set; }

        /// <summary>
        /// what type of factor form the working days will set and compared
        /// </summary>
        [Import]
        [Export]
        public int DayFactorType { get; set; }

        /// <summary>
        /// Overwrite day factor which is calculated conventionally
        /// </summary>
        [Import]
        [Export]
        public decimal OverwrittenDayFactor { get; set; }

        /// <summary>
        /// normal text of pretext
        /// </summary>
        [Import]
        [Export]
        public string PreTextText { get; set; }

        /// <summary>
        /// document of pretext (goes to prints)
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string PreTextDocument { get; set; }

        /// <summary>
        /// normal text of posttext
        /// </summary>
        [Import]
        [Export]
        public string PostTextText { get; set; }

        /// <summary>
        /// text of posttext (goes to prints)
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string PostTextDocument { get; set; }

        /// <summary>
        /// Process was archived
        /// </summary>
        [Import]
        [Export]
        public bool IsArchived { get; set; }

        /// <summary>
        /// Warm delivery. Used to influence the number of booked delivery days.
        /// </summary>
        [Import]
        [Export]
        public int IsWarmDelivery { get; set; }

        /// <summary>
        /// CostCenter is export only, so this hashcode is the value that imports.
        /// </summary>
        [Import]
        [Export]
        public string CostCenterHashcode { get; set; }

        /// <summary>
        /// Cost center to book project. From client by default.
        /// </summary>
        [Import(exportOnly: true)]
        public CostCenterDto CostCenter { get; set; }

        /// <summary>
        /// Fold start to project process
        /// </summary>
        [Import]
        [Export]
        public DateTime? Start { get; set; }

        /// <summary>
        /// Fold start to end process
        /// </summary>
        [Import]
        [Export]
        public DateTime? End { get; set; }

        /// <summary>
        /// Calculate difference to end to recessive invoice is due
        /// </summary>
        [Import]
        [Export]
        public decimal InvoiceCycleDays { get; set; }

        /// <summary>
        /// cancellation conditions of the project
        /// </summary>
        [Import]
        [Export]
        public TermsCopyDto CancellationConditions { get; set; }

        #region forecast
        /// <summary>
        /// The delivered amount
        /// </summary>
        [Import]
        [Export]
        public decimal DeliveredAmount { get; set; }

        /// <summary>
        /// The charged amount
        /// </summary>
        [Import]
        [Export]
        public decimal ChargedAmount { get; set; }
        #endregion


        /// <summary>
        /// Difference from FactorProcessFull paying to factor if full and differnt payer is in process
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal FactorDifferentPaying { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// On full paying bill: calculated Expenditure of process * Diff factor / FactorFullPaying
        /// On different paying bill: calculated Expenditure of process / FactorDifferentPaying   
        /// value for price per day based on full payers diff factor - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal RevenuePerFactorPerSingleAmountPerFullPayer { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// On full paying bill: calculated Expenditure of process * Diff factor / FactorFullPaying
        /// On different paying bill: calculated Expenditure of process / FactorDifferentPaying
        /// value for price per day based on different payers diff factor - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal RevenuePerFactorPerSingleAmountPerDifferentPayer { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Revenue - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalRevenuePerFactorPerSingleAmountPerFullPayer { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Revenue - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalRevenuePerFactorPerSingleAmountPerDifferentPayer { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Revenue - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalRevenuePerFactorPerDeliveryAmount { get; set; }


        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Revenue - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalRevenuePerFactor { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Expenditure - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal ExpenditurePerFactorPerSingleAmount1 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Expenditure - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal ExpenditurePerFactorPerSingleAmount2 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalExpenditurePerFactorPerSingleAmount1 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalExpenditurePerFactorPerSingleAmount2 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// TotalExpenditurePerFactor - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalExpenditurePerFactor { get; set; }


        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Contribution margin - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal ContributionMarginPerFactor1 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Contribution margin - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal ContributionMarginPerFactor2 { get; set; }

        /// <summary>
        /// Helper process dependent value (only on child processes)
        /// Contribution margin - hometab aggregation
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal TotalContributionMarginPerFactor { get; set; }


        /// <summary>
        /// child processes
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeExport: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public List<ProcessDto> Processes { get; set; } = new List<ProcessDto>();

        /// <summary>
        /// value forecasts of assorted forms for key figures
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeExport: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public List<ProcessProjectForecastDto> Forecasts { get; set; } = new List<ProcessProjectForecastDto>();

        /// <summary>
        /// delivery days of the project
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeExport: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public List<ProcessProjectDeliveryDayDto> DeliveryDays { get; set; } = new List<ProcessProjectDeliveryDayDto>();

        /// <summary>
        /// The positions are added in this list
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeExport: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public List<PositionDto> Positions { get; set; } = new List<PositionDto>();


        /// <summary>
        /// List with all partner to bill the project to (when all processes are billed)
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public List<ProcessBillingCustomerDto> BillingCustomers { get; set; }  = new List<ProcessBillingCustomerDto>();
    }
}
