using RenreTra.Common.Enums;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using System;
using System.Collections.Generic;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Line item of a process. Several getters fall back to sibling values, so a getter can return
	/// a value other than the one last assigned.
	/// </summary>
	public class PositionDto : EntityDto
    {
        private DateTime? _plannedRuntimeEnd;
        private DateTime? _plannedRuntimeStart;
        private string _sourcePositionHashcode;

        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public string ProcessHashcode { get; set; }
        /// <summary>
        /// type position
        /// </summary>
        [Import]
        [Export]
        public PositionType PositionType { get; set; }

        /// <summary>
        /// Name for the position
        /// </summary>
        [Import]
        [Export]
        public string Name { get; set; }

        /// <summary>
        /// if is room, bookingday can be selected and event will show in calendar
        /// </summary>
        [Import]
        [Export]
        public bool IsRoom { get; set; }

        /// <summary>
        /// Amout and price settings for the position
        /// </summary>
        [Import]
        [Export]
        public decimal PurchasingAmount { get; set; }

        /// <summary>
        /// to which subgroup this position is assigned
        /// </summary>
        [Import]
        [Export]
        public string SubGroupHashcode { get; set; }

        /// <summary>
        /// if this is an article, the summary associated with this position
        /// </summary>
        [Import]
        [Export]
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// Custom position information
        /// </summary>
        [Import]
        [Export]
        public string Info { get; set; }

        /// <summary>
        /// Custom position information
        /// </summary>
        [Import]
        [Export]
        public string Info2 { get; set; }

        /// <summary>
        /// Custom position information
        /// </summary>
        [Import]
        [Export]
        public string Info3 { get; set; }

        /// <summary>
        /// sortorder value for position
        /// </summary>
        [Import]
        [Export]
        public int Pos { get; set; }

        /// <summary>
        /// precalculated value used for billing
        /// </summary>
        [Import]
        [Export]
        public decimal ChargedAmount { get; set; }

        /// <summary>
        /// don't show position on dispostion weeklydisplay view
        /// </summary>
        [Import]
        [Export]
        public bool DispositionNotRequired { get; set; }

        /// <summary>
        /// Defines whether the position should be shown on the packlist or not
        /// </summary>
        [Import]
        [Export]
        public bool ShowOnPacklist { get; set; }

        /// <summary>
        /// Used for copying positions from a process
        /// </summary>
        [Import]
        [Export]
        public string SourcePositionHashcode
        {
            // When no source was set, the position's own Hashcode is returned, so a copy chain
            // always starts at the original position and the value is never null while Hashcode is
            // set.
            get => _sourcePositionHashcode ?? Hashcode;
            // Assigning null restores the fallback to Hashcode; it does not clear the value a
            // reader sees.
            set => _sourcePositionHashcode = value;
        }

        /// <summary>
        /// This value is set when sub-person processes are copied. It points to the parent-process position.
        /// </summary>
        [Import]
        [Export]
        public string ReferenceParentPositionHashcode { get; set; }

        /// <summary>
        /// If position is contained in another position (like CDs in a give-away pack)
        /// the planning contanier positions hashcode will point at
        /// </summary>
        [Import]
        [Export]
        public string ParentPlanningPositionHashcode { get; set; }

        /// <summary>
        /// Positions can be member of a container position. The Hashcode of the
        /// related container is referenced here.
        /// </summary>
        [Import]
        [Export]
        public string ParentPositionHashcode { get; set; }

        /// <summary>
        /// Is this position a child position of an container position?
        /// </summary>
        public bool IsContainerChild => !string.IsNullOrEmpty(ParentPositionHashcode);

        /// <summary>
        /// related summary entity. If not set at this position an Article needs to be linked
        /// </summary>
        [Import(exportOnly: true)]
        public ArticleSummaryDto ArticleSummary { get; set; }

        /// <summary>
        /// article, serial or container content linked to this position
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<PositionArticleDto> Articles { get; set; }

        /// <summary>
        /// Also the fallback for PlannedRuntimeStart while that has no value of its own.
        /// </summary>
        [Import]
        [Export]
        public DateTime? FirstWorkingDay { get; set; }

        /// <summary>
        /// Also the fallback for PlannedRuntimeEnd while that has no value of its own.
        /// </summary>
        [Import]
        [Export]
        public DateTime? LastWorkingDay { get; set; }

        // use FirstWorkingDay as fallback
        [Import]
        [Export]
        public DateTime? PlannedRuntimeStart
        {
            // Returns the stored start if set, otherwise FirstWorkingDay, so reading and writing
            // back the value can freeze the fallback into a stored value.
            get => _plannedRuntimeStart ?? FirstWorkingDay;
            set => _plannedRuntimeStart = value;
        }

        // use LastWorkingDay as fallback
        [Import]
        [Export]
        public DateTime? PlannedRuntimeEnd
        {
            // Returns the stored end if set, otherwise LastWorkingDay; null only when both are
            // null.
            get => _plannedRuntimeEnd ?? LastWorkingDay;
            set => _plannedRuntimeEnd = value;
        }

        [Import]
        [Export]
        public decimal TotalPrecalculated { get; set; }

        [Import]
        [Export]
        public decimal TotalNetPrecalculated { get; set; }

        [Import]
        [Export]
        public decimal CalculatedMargeTotalPrecalculated { get; set; }

        [Import]
        [Export]
        public decimal ConnectedCostPrecalculated { get; set; }

        /// <summary>
        /// Nullable, unlike the other cost totals, so null means no connected order cost rather
        /// than zero.
        /// </summary>
        [Import]
        [Export]
        public decimal? ConnectedOrderCostNormalized { get; set; }

        [Import]
        [Export]
        public decimal SinglePrice { get; set; }

		/// <summary>
		/// Currency exchange factor of process for calculation
		/// </summary>
		public decimal CurrencyExchangeFactor { get; set; }

        [Import]
        [Export]
        public bool IsCharged { get; set; }

        [Import]
        [Export]
        public bool OptionalPosition { get; set; }

        [Import]
        [Export]
        public decimal DynamicAmount { get; set; }

        [Import]
        [Export]
        public bool ShowPrices { get; set; }

        [Import]
        [Export]
        public bool UseProcessWorkingDays { get; set; }

        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public PositionTaxCopyDto TaxCopy { get; set; }

        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        public PositionAccountCopyDto AccountCopy { get; set; }

        /// <summary>
        /// Hashcode of Taxcopy
        /// </summary>
        [Import]
        [Export]
        public string TaxCopyHashcode { get; set; }

        /// <summary>
        /// Hashcode of AccountCopy
        /// </summary>
        [Import]
        [Export]
        public string AccountCopyHashcode { get; set; }
        
        [Import]
        [Export]
        public Currency Currency { get; set; }

        [Import]
        [Export]
        public bool IsHighlighted { get; set; }

        [Import]
        [Export]
        public string HighlightInfo { get; set; }

        /// <summary>
        /// Ignore for dispostion (used in articlecontainer where childs should not be in dispostion)
        /// </summary>
        [Import]
        [Export]
        public bool IgnoreForDispo { get; set; }

        /// <summary>
        /// Ignore for delivery (used in articlecontainer where childs should not be on packlist)
        /// </summary>
        [Import]
        [Export]
        public bool IgnoreForDelivery { get; set; }

        /// <summary>
        /// Container, expenditure, revenue and calculation positions count as helpers; any other
        /// PositionType gives false, so a new enum value needs adding here if it should count.
        /// </summary>
        public bool IsHelperPosition => PositionType == PositionType.Container ||
                                        PositionType == PositionType.Expenditure ||
                                        PositionType == PositionType.Revenue ||
                                        PositionType == PositionType.Calculation;
        /// <summary>
        /// Only meaningful together with ParentPositionHashcode set, that is for container
        /// children.
        /// </summary>
        [Import]
        [Export]
        public bool IsAmountLimitedContainerChild { get; set; }

        /// <summary>
        /// Define if this is an additional service to another position
        /// </summary>
        [Import]
        [Export]
        public bool AddPriceToBasePosition { get; set; }

        /// <summary>
        /// Declares how the position's amounts are computed; stored and transferred as is.
        /// </summary>
        [Import]
        [Export]
        public CalculationBase CalculationBase { get; set; }

        /// <summary>
        /// Value for precalculation if this is legacy for processbilling
        /// </summary>
        [Import]
        [Export]
        public bool IsLastRevision { get; set; }

        /// <summary>
        /// specifies how amount should be compared (exact day, next day etc)
        /// </summary>
        [Import]
        [Export]
        public PositionDayFactorType DayFactorType { get; set; }

        /// <summary>
        /// If factor is 1.3 and amount is 10, then the billed amount = 13 if days type is more
        /// </summary>
        [Import]
        [Export]
        public decimal DayFactor { get; set; }

        /// <summary>
        /// day from which this position should be calculated
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<WorkingDayDto> WorkingDays { get; set; }

        /// <summary>
        /// all translations for this position
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeExport: true)]
        public List<PositionTextDto> Translations { get; set; }

        /// <summary>
        /// Define the delivery date of an outgoing position
        /// </summary>
        [Import]
        [Export]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Discount only used for outgoing manualybooked positions which are not precalulcated via article summary
        /// </summary>
        [Import]
        [Export]
        public decimal Discount { get; set; }

        /// <summary>
        /// Comment for process position
        /// </summary>
        [Import]
        [Export]
        public string Comment { get; set; }

        /// <summary>
        /// Unit of the amount fields on this position.
        /// </summary>
        [Import]
        [Export]
        public Unit Unit { get; set; }

        /// <summary>
        /// Forwarded from ProcessPosition to ArticleSummaryDto. Used for sorting.
        /// </summary>
        public int DispositionStatusHashcode { get; set; }

        #region weighing

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal TotalNetWeight
        {
            // Computed on every read and has no setter, so import cannot set it; the value follows
            // ArticleSummary and ChargedAmount.
            get
            {
                // Stays 0 when no ArticleSummary is loaded, so a missing summary reads as zero
                // weight, not as an error.
                decimal grossWeight = 0;

                // Example: weight 2.5 and charged amount 4 give 10.
                if (ArticleSummary != null)
                    grossWeight = ArticleSummary.Weight * ChargedAmount;

                return grossWeight;
            }
        }

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal TotalNetVolume
        {
            // Computed on every read without a setter; depth is not part of the product, so it is
            // width times height per charged unit.
            get
            {
                // Stays 0 when no ArticleSummary is loaded.
                decimal volume = 0;

                // Example: width 2, height 3 and charged amount 5 give 30.
                if (ArticleSummary != null)
                    volume = ArticleSummary.Width * ArticleSummary.Height * ChargedAmount;

                return volume;
            }
        }

        /// <summary>
        /// only for weighing
        /// </summary>
        [Import]
        [Export]
        public decimal ChargedAmountPerProcess { get; set; }

        /// <summary>
        /// Amount with DayFactor etc. Used for dispo and delivery bets.
        /// </summary>
        public decimal RequiredAmount { get; set; }

        /// <summary>
        /// Amount required on this process. Used on hometabs.
        /// </summary>
        public decimal RequiredAmountPerProcess { get; set; }

        /// <summary>
        /// only for weighing
        /// </summary>
        public decimal DeliveredAmount { get; set; }

        /// <summary>
        /// only for weighing
        /// </summary>
        public decimal DeliveredAmountPerProcess { get; set; }
        #endregion
        /// <summary>
        /// only for projecthometabs etc.
        /// </summary>
        public string ProcessProjectHashcode { get; set; }
    }
}
