using System;
using System.Collections.Generic;
using System.Linq;
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Constants;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Group of positions in a process; groups nest through ParentPositionSubGroupHashcode.
	/// </summary>
	public class PositionSubGroupDto : EntityDto
    {
        /// <summary>
        /// the name of the positiongroup
        /// </summary>
        [Import]
        [Export]
        public string Name { get; set; }
        /// <summary>
        /// usergroup/department asscociated with this group
        /// </summary>

        [Import]
        [Export]
        public PositionSubGroupType PositionSubGroupType { get; set; }

        /// <summary>
        /// a short description of the content (was »haupttext«)
        /// </summary>

        [Import]
        [Export]
        public string ShortDescription { get; set; }

        /// <summary>
        /// a speified budget for this group
        /// </summary>

        [Import]
        [Export]
        public decimal Budget { get; set; }

        /// <summary>	
        /// all budgetitems in this group plus all childgroup budgetitems
        /// </summary>
        [Import]
        [Export]
        public decimal BudgetRecursive { get; set; }

        /// <summary>
        /// generate total value from positions including recursive options and positions below
        /// </summary>
        [Import]
        [Export]
        public decimal NetValue { get; set; }

        /// <summary>
        /// generate total value from positions including recursive options and positions below
        /// </summary>
        [Import]
        [Export]
        public decimal NetValueUndiscounted { get; set; }

        /// <summary>
        /// The value of calulated cost (based dependent from margin)
        /// </summary>
        [Import]
        [Export]
        public decimal CalculatedCost { get; set; }

        /// <summary>
        /// The value of pure cost
        /// </summary>
        [Import]
        [Export]
        public decimal Cost { get; set; }

        /// <summary>
        /// The value of calulated  contribution (based dependent from margin)
        /// </summary>
        [Import]
        [Export]
        public decimal CalculatedContributionMarge { get; set; }

        /// <summary>
        /// The value of pure uncalculated contribution
        /// </summary>
        [Import]
        [Export]
        public decimal ContributionMarge { get; set; }


        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal NetWeight { get; set; }

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal GrossWeight { get; set; }

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal NetVolume { get; set; }

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal GrossVolume { get; set; }

        /// <summary>
        /// Used for hiding in print forms
        /// </summary>
        [Import]
        [Export]
        public bool IsHidden { get; set; }

        /// <summary>
        /// Id of parent group
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string ParentPositionSubGroupHashcode { get; set; }

        /// <summary>
        /// Parent group entity
        /// </summary>
        [Import(exportOnly: true)]
        public PositionSubGroupDto ParentPositionSubGroup { get; set; }

        /// <summary>
        /// Hashcode of process.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string ProcessHashcode { get; set; }

        /// <summary>
        /// order of positions in print from, lower value displayed first
        /// </summary>
        [Import]
        [Export]
        public int Order { get; set; }

        /// <summary>
        /// Starts as an empty list, so readers need no null check unless null is assigned.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<WorkingDayDto> WorkingDays { get; set; } = new List<WorkingDayDto>();

        /// <summary>
        /// Define the delivery date of the position
        /// </summary>
        [Import]
        [Export]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Define the installation date of the position
        /// </summary>
        [Import]
        [Export]
        public DateTime? PlannedInstallationDate { get; set; }

        /// <summary>
        /// Define the type or rules for working days
        /// </summary>
        [Import]
        [Export]
        public WorkingDaysUsageVariation WorkingDaysUsageVariation { get; set; }

        /// <summary>
        /// Nullable, so null means no default discount, which differs from a zero discount.
        /// </summary>
        [Import]
        [Export]
        public decimal? DefaultDiscountForFlatRates { get; set; }

        /// <summary>
        /// Define the billing type (either hour billing or Flatrate)
        /// </summary>
        [Import]
        [Export]
        public BillingType BillingType { get; set; }

        /// <summary>
        /// Controls whether the group is offered in time tracking.
        /// </summary>
        [Import]
        [Export]
        public bool HideInTimeTracking { get; set; }
    }
}
