using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Represents a sub group of a position. A position can belong to one sub group, can be nested in another one or can stand alone.
    /// </summary>
    [StorableClass(TableName = "positionsubgroups", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PositionSubGroup : TypedSubGroupBase<PositionSubGroup>, ICloneable<PositionSubGroup>, IOrderable, IExportable
    {
        #region Non storable properties

        /// <summary>
        /// Gets or sets the hashcode of <see cref="Models.Storable.PositionSubGroup"/> used to create this one.
        /// </summary>
        public string CloneSourceHashcode { get; set; }

        /// <summary>
        /// Gets or sets the count of <see cref="Models.Storable.Position"/> belonging to this <see cref="PositionSubGroup"/>.
        /// </summary>
        public int PositionCount { get; set; }

        /// <summary>
        /// Gets or sets a list of <see cref="Models.Storable.Position"/> to add related to this <see cref="PositionSubGroup"/>.
        /// </summary>
        public List<Position> PositionsToAdd { get; set; } = new List<Position>();

        /// <summary>
        /// Gets or sets a list of <see cref="WorkingDay"/>.
        /// </summary>
        public List<WorkingDay> WorkingDays { get; set; } = new List<WorkingDay>();

        /// <summary>
        /// Gets or sets a list of all <see cref="WorkingDay"/> removed but not stored yet.
        /// </summary>
        public List<WorkingDay> RemovedWorkingDays { get; set; } = new List<WorkingDay>();

        #endregion

        #region Storable properties

        private PositionSubGroupType _positionSubGroupType;

        /// <summary>
        /// Gets or sets the <see cref="PositionSubGroupType"/>: standard or statistical information.
        /// </summary>
        [StorableProperty]
        public PositionSubGroupType PositionSubGroupType
        {
            get => _positionSubGroupType;
            set => SetPropertyField(ref _positionSubGroupType, value);
        }

        private decimal _budget;

        /// <summary>
        /// Gets or sets the general budget of this <see cref="PositionSubGroup"/> which originates from external budget sources.
        /// </summary>
        [StorableProperty]
        public decimal Budget
        {
            get => _budget;
            set => SetPropertyField(ref _budget, value);
        }

        private decimal _budgetRecursive;
        [StorableProperty]
        public decimal BudgetRecursive
        {
            get => _budgetRecursive;
            set => SetPropertyField(ref _budgetRecursive, value);
        }

        private decimal _netValue;

        /// <summary>
        /// Gets or sets the value of all <see cref="Position"/> having this <see cref="PositionSubGroup"/> discounted.
        /// </summary>
        [StorableProperty]
        public decimal NetValue
        {
            get => _netValue;
            set => SetPropertyField(ref _netValue, value);
        }

        private decimal _netValueUndiscounted;

        /// <summary>
        /// Gets or sets the undiscounted value of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal NetValueUndiscounted
        {
            get => _netValueUndiscounted;
            set => SetPropertyField(ref _netValueUndiscounted, value);
        }

        private decimal _calculatedCost;

        /// <summary>
        /// Gets or sets the actual cost of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal CalculatedCost
        {
            get => _calculatedCost;
            set => SetPropertyField(ref _calculatedCost, value);
        }

        private decimal _cost;

        /// <summary>
        /// Gets or sets the potential cost of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal Cost
        {
            get => _cost;
            set => SetPropertyField(ref _cost, value);
        }

        private decimal _calculatedContributionMarge;

        /// <summary>
        /// Gets or sets the actual contribution marge of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal CalculatedContributionMarge
        {
            get => _calculatedContributionMarge;
            set => SetPropertyField(ref _calculatedContributionMarge, value);
        }

        private decimal _contributionMarge;

        /// <summary>
        /// Gets or sets the potential contribution marge of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal ContributionMarge
        {
            get => _contributionMarge;
            set => SetPropertyField(ref _contributionMarge, value);
        }

        private decimal _netWeight;

        /// <summary>
        /// Gets or sets the total net weight of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal NetWeight
        {
            get => _netWeight;
            set => SetPropertyField(ref _netWeight, value);
        }

        private decimal _grossWeight;

        /// <summary>
        /// Gets or sets the total gross weight of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal GrossWeight
        {
            get => _grossWeight;
            set => SetPropertyField(ref _grossWeight, value);
        }

        private decimal _netVolume;

        /// <summary>
        /// Gets or sets the total net volume of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal NetVolume
        {
            get => _netVolume;
            set => SetPropertyField(ref _netVolume, value);
        }

        private decimal _grossVolume;

        /// <summary>
        /// Gets or sets the total gross volume of all <see cref="Position"/> having this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public decimal GrossVolume
        {
            get => _grossVolume;
            set => SetPropertyField(ref _grossVolume, value);
        }

        private string _processHashcode;
        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        /// <summary>
        /// Gets or sets the <see cref="Process"/> to which this <see cref="PositionSubGroup"/> belongs.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Not a storable column; the setter keeps ProcessHashcode in step, so assigning null here
        /// also clears the stored hashcode and assigning a process copies its Hashcode.
        /// </summary>
        public Process Process
        {
            get => _process;
            set
            {
                // The backing field must be assigned before it is read below, otherwise
                // ProcessHashcode would be taken from the previous process.
                SetPropertyField(ref _process, value);
                if (_process is null)
                {
                    ProcessHashcode = null;
                }
                else
                {
                    ProcessHashcode = _process.Hashcode;
                }
            }
        }

        private DateTime? _deliveryDate;
        /// <summary>
        /// Gets or sets the delivery date of this <see cref="PositionSubGroup"/> respective to the parent <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public DateTime? DeliveryDate
        {
            get => _deliveryDate;
            set => SetPropertyField(ref _deliveryDate, value);
        }

        /// <summary>
        /// Gets or sets the delivery date of this <see cref="PositionSubGroup"/> respective to the parent <see cref="PositionSubGroup"/> as string.
        /// </summary>
        public string DeliveryDateColumn
        {
            // Returns an empty string when no own delivery date is set; inherited dates are not
            // shown here. The format comes from the configured short date format.
            get
            {
                string date = string.Empty;
                if (DeliveryDate != null)
                {
                    date = DeliveryDate.Value.ToString(Configuration.Instance.DateFormat.ShortDateFormat);
                }

                return date;
            }
            // The setter is a no-op; the column value is always derived from DeliveryDate.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the inherited delivery date of this <see cref="PositionSubGroup"/> respective to the parent <see cref="PositionSubGroup"/>.
        /// </summary>
        public DateTime? InheritedDeliveryDate
        {
            // A parent group takes precedence over the process; the process date is used only for
            // top-level groups. Returns null when neither a parent nor a process exists.
            get
            {
                if (ParentPositionSubGroup != null)
                {
                    // Walks up the parent chain: each parent yields its own date or, failing that,
                    // its own inherited one.
                    return ParentPositionSubGroup.OwnOrInheritedDeliveryDate;
                }

                return Process?.DeliveryDate;
            }
            // The setter is a no-op; the value is always derived from the parent chain or the
            // process.
            set
            {

            }
        }

        /// <summary>
        /// Gets the inherited delivery date of this <see cref="PositionSubGroup"/> respective to the parent <see cref="PositionSubGroup"/> or if not existing then the own.
        /// </summary>
        public DateTime? OwnOrInheritedDeliveryDate
        {
            // The own date wins over any inherited one. Example: own date unset, parent unset,
            // process date set, so the process date is returned.
            get
            {
                if (DeliveryDate.HasValue)
                {
                    return DeliveryDate;
                }

                return InheritedDeliveryDate;
            }
        }

        private DateTime? _plannedInstallationDate;
        /// <summary>
        /// Gets or sets the planned installation date of this <see cref="PositionSubGroup"/>.
        /// </summary>
        [StorableProperty]
        public DateTime? PlannedInstallationDate
        {
            get => _plannedInstallationDate;
            set => SetPropertyField(ref _plannedInstallationDate, value);
        }

        private WorkingDaysUsageVariation? _workingDaysUsageVariation;
        /// <summary>
        /// Gets or sets the usage variation for the <see cref="WorkingDay"/>.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "WorkingDaysUsageVariation")]
        public WorkingDaysUsageVariation WorkingDaysUsageVariation
        {
            // An unset stored value reads as UseOwnWorkingDays, so callers never see a missing
            // variation.
            get => _workingDaysUsageVariation ?? WorkingDaysUsageVariation.UseOwnWorkingDays;
            set
            {
                // A null assignment is turned into UseOwnWorkingDays before storing, so the field
                // holds either a set value or the default.
                if (value == null)
                {
                    value = WorkingDaysUsageVariation.UseOwnWorkingDays;
                }

                SetPropertyField(ref _workingDaysUsageVariation, value);
            }
        }

        private decimal? _defaultDiscountForFlatRates;
        /// <summary>
        /// Gets or sets the value of default discount for flat rates.
        /// </summary>
        [StorableProperty]
        public decimal? DefaultDiscountForFlatRates
        {
            get => _defaultDiscountForFlatRates;
            set => SetPropertyField(ref _defaultDiscountForFlatRates, value);
        }

        private BillingType _billingType;
        /// <summary>
        /// Gets or sets the value indicating the corresponding <see cref="BillingType"/> of a position.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "BillingType")]
        public BillingType BillingType
        {
            get => _billingType;
            set => SetPropertyField(ref _billingType, value);
        }

        #region Overriden base properties for renaming

        /// <summary>
        /// Gets or sets the date this <see cref="PositionSubGroup"/> was created.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        /// <summary>
        /// Gets or sets the date this <see cref="PositionSubGroup"/> was last changed.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PositionSubGroup"/> is deleted or not.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        #endregion

        #endregion


        /// <summary>
        /// Gets the path of this <see cref="PositionSubGroup"/> including all parent groups.
        /// </summary>
        public string Path => PositionController.GetPositionSubGroupPath(this, Process?.PositionSubGroups, " -> ");

        /// <summary>
        /// Copies values onto an instance supplied by the caller; the clone keeps the source
        /// Hashcode in CloneSourceHashcode but does not take over Hashcode, Process or
        /// ProcessHashcode.
        /// </summary>
        public void Clone(ref PositionSubGroup clonedPositionSubGroup)
        {
            clonedPositionSubGroup.CloneSourceHashcode = Hashcode;
            clonedPositionSubGroup.Name = Name;
            clonedPositionSubGroup.PositionSubGroupType = PositionSubGroupType;
            clonedPositionSubGroup.ShortDescription = ShortDescription;
            clonedPositionSubGroup.Budget = Budget;
            clonedPositionSubGroup.BudgetRecursive = BudgetRecursive;
            clonedPositionSubGroup.NetValue = NetValue;
            clonedPositionSubGroup.NetValueUndiscounted = NetValueUndiscounted;
            clonedPositionSubGroup.CalculatedCost = CalculatedCost;
            clonedPositionSubGroup.Cost = Cost;
            clonedPositionSubGroup.CalculatedContributionMarge = CalculatedContributionMarge;
            clonedPositionSubGroup.ContributionMarge = ContributionMarge;
            clonedPositionSubGroup.NetWeight = NetWeight;
            clonedPositionSubGroup.GrossWeight = GrossWeight;
            clonedPositionSubGroup.NetVolume = NetVolume;
            clonedPositionSubGroup.GrossVolume = GrossVolume;
            clonedPositionSubGroup.ParentPositionSubGroupHashcode =
                ParentPositionSubGroupHashcode;
            clonedPositionSubGroup.Order = Order;
            // The clone refers to the same parent instance as the source, not to a copy of it.
            // The hashcode is set after it, so a parent known only by its hashcode keeps it.
            clonedPositionSubGroup.ParentPositionSubGroup = ParentPositionSubGroup;
            clonedPositionSubGroup.ParentPositionSubGroupHashcode = ParentPositionSubGroupHashcode;
            clonedPositionSubGroup.DeliveryDate = DeliveryDate;
            clonedPositionSubGroup.PlannedInstallationDate = PlannedInstallationDate;
            clonedPositionSubGroup.DefaultDiscountForFlatRates = DefaultDiscountForFlatRates;
            clonedPositionSubGroup.BillingType = BillingType;
            clonedPositionSubGroup.IsHidden = IsHidden;
            clonedPositionSubGroup.HideInTimeTracking = HideInTimeTracking;
            clonedPositionSubGroup.HideInEmploymentOverview = HideInEmploymentOverview;
            clonedPositionSubGroup.SummarizeInDeploymentCustomerExport = SummarizeInDeploymentCustomerExport;
            // The getter never returns null, so the clone always gets a concrete variation.
            clonedPositionSubGroup.WorkingDaysUsageVariation = WorkingDaysUsageVariation;

            // Working days are cloned through the controller rather than sharing the source list,
            // so edits to the clone's list do not touch the source.
            clonedPositionSubGroup.WorkingDays =
                WorkingDayController.CloneWorkingDays(WorkingDays, null);
        }

        /// <summary>
        /// Gets the budget sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllBudgets(List<PositionSubGroup> groups)
        {
            // Sums only each listed group's own Budget; child groups are added only if they are in
            // the list themselves. An empty list yields zero, and a null entry throws.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                result += group.Budget;
            }

            return result;
        }

        /// <summary>
        /// Gets the subtotal sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllSubtotals(List<PositionSubGroup> groups)
        {
            // Sums the discounted subtotal of the positions directly assigned to each listed
            // group. Null groups and groups without a process are skipped, and an empty list
            // yields zero.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    // Positions are looked up by SubGroupHashcode through the process index, so
                    // only direct members of the group are counted, not those of nested groups.
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        // The process-level discount is applied per group. Example: two groups
                        // each with positions of 100 under a 10 percent process discount add up to
                        // roughly 180 if the discount applies proportionally.
                        result += Process.CalculateSubtotalDiscounted(positions, group.Process.ProcessDiscount);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates the sum of all calculated prices including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllCalculatedCosts(List<PositionSubGroup> groups)
        {
            // Sums PurchasingPriceNormalizedTotal of the positions directly in each listed group;
            // null groups and groups without a process add nothing.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += positions.Sum(p => p.PurchasingPriceNormalizedTotal);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the costs sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllCosts(List<PositionSubGroup> groups)
        {
            // Sums ConnectedCost of the positions directly in each listed group; null groups and
            // groups without a process add nothing.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += positions.Sum(p => p.ConnectedCost);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates the sum of all calculated contribution marges including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllCalculatedContributionMarges(List<PositionSubGroup> groups)
        {
            // Sums CalculatedMargeTotal of the positions directly in each listed group; null
            // groups and groups without a process add nothing.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += positions.Sum(p => p.CalculatedMargeTotal);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the contribution marge sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllContributionMarges(List<PositionSubGroup> groups)
        {
            // Sums MargeTotal of the positions directly in each listed group; null groups and
            // groups without a process add nothing.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += positions.Sum(p => p.MargeTotal);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the weight sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllNetWeights(List<PositionSubGroup> groups)
        {
            // Adds the process-computed total net weight of the positions directly in each listed
            // group.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += Process.CalculateTotalNetWeight(positions);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the weight sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllGrossWeights(List<PositionSubGroup> groups)
        {
            // Adds the process-computed total gross weight of the positions directly in each
            // listed group.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += Process.CalculateTotalGrossWeight(positions);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the volume sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllNetVolumes(List<PositionSubGroup> groups)
        {
            // Adds the process-computed total net volume of the positions directly in each listed
            // group.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += Process.CalculateTotalNetVolume(positions);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the volume sum including all child <see cref="PositionSubGroup"/> of a given <see cref="List{PositionSubGroup}"/>.
        /// </summary>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/> of selected groups.</param>
        public static decimal GetAllGrossVolumes(List<PositionSubGroup> groups)
        {
            // Adds the process-computed total gross volume of the positions directly in each
            // listed group.
            decimal result = 0;
            foreach (PositionSubGroup group in groups)
            {
                if (group != null && group.Process != null)
                {
                    IEnumerable<Position> positions =
                        group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                            group.Hashcode);
                    if (positions != null)
                    {
                        result += Process.CalculateTotalGrossVolume(positions);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the budget sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetBudgetRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds into the caller's running total rather than resetting it, so the caller must
            // start from zero. A group without a process contributes nothing, and neither do its
            // children.
            if (group != null && group.Process != null)
            {
                // The group's own budget is added before descending. Example: parent 200 with
                // children 50 and 50 gives 300 when starting from 0.
                result += group.Budget;
                // Children are found by matching ParentPositionSubGroupHashcode within the same
                // process. The filter is materialised with ToList before recursing. A parent cycle
                // among hashcodes would recurse without end.
                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetBudgetRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the subtotal sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The discounted <see cref="decimal"/> result to calculate the sum of.</param>
        /// <param name="resultUndiscounted">The undiscounted <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetSubtotalRecursive(PositionSubGroup group, ref decimal result, ref decimal resultUndiscounted)
        {
            // Accumulates two totals at once; both refs must be initialised by the caller and both
            // are added to, not replaced.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    // The discounted and undiscounted sums come from the same position set, so
                    // they cover exactly the same positions.
                    result += Process.CalculateSubtotalDiscounted(positions, group.Process.ProcessDiscount);
                    resultUndiscounted += Process.CalculateSubtotal(positions);
                }

                // Descends into direct children of the same process, depth first; each child adds
                // its own positions and then its own children.
                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetSubtotalRecursive(nestedGroup, ref result, ref resultUndiscounted);
                }
            }
        }

        /// <summary>
        /// Gets the calculated cost sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetCalculatedCostRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds PurchasingPriceNormalizedTotal of the group's own positions, then recurses into
            // child groups; the caller must start the total at zero.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += positions.Sum(p => p.PurchasingPriceNormalizedTotal);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetCalculatedCostRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the costs sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetCostCostRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds ConnectedCost of the group's own positions, then recurses into child groups;
            // the caller must start the total at zero.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += positions.Sum(p => p.ConnectedCost);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetCostCostRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the calculated contribution marge sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetCalculatedContributionMargeRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds CalculatedMargeTotal of the group's own positions, then recurses into child
            // groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += positions.Sum(p => p.CalculatedMargeTotal);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetCalculatedContributionMargeRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the contribution marge sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetContributionMargeRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds MargeTotal of the group's own positions, then recurses into child groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += positions.Sum(p => p.MargeTotal);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetContributionMargeRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the weight sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetNetWeightRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds the process-computed net weight of the group's own positions, then recurses
            // into child groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += Process.CalculateTotalNetWeight(positions);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetNetWeightRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the weight sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetGrossWeightRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds the process-computed gross weight of the group's own positions, then recurses
            // into child groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += Process.CalculateTotalGrossWeight(positions);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetGrossWeightRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the volume sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetNetVolumeRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds the process-computed net volume of the group's own positions, then recurses
            // into child groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += Process.CalculateTotalNetVolume(positions);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetNetVolumeRecursive(nestedGroup, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the volume sum including all child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="group">A <see cref="PositionSubGroup"/>.</param>
        /// <param name="result">The <see cref="decimal"/> result to calculate the sum of.</param>
        public static void GetGrossVolumeRecursive(PositionSubGroup group, ref decimal result)
        {
            // Adds the process-computed gross volume of the group's own positions, then recurses
            // into child groups.
            if (group != null && group.Process != null)
            {
                IEnumerable<Position> positions =
                    group.Process.Positions.Index.GetIndexed<string, string>(p => p.SubGroupHashcode,
                        group.Hashcode);
                if (positions != null)
                {
                    result += Process.CalculateTotalGrossVolume(positions);
                }

                foreach (PositionSubGroup nestedGroup in group.Process.PositionSubGroups.Where(psg =>
                    psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                {
                    GetGrossVolumeRecursive(nestedGroup, ref result);
                }
            }
        }


        /// <summary>
        /// Gets all <see cref="PositionSubGroup" /> hashcodes including child <see cref="PositionSubGroup"/> of a given <see cref="PositionSubGroup"/>.
        /// </summary>
        /// <param name="positionSubGroups">A <see cref="List{PositionSubGroup}"/> of all position sub groups.</param>
        /// <param name="groups">A <see cref="List{PositionSubGroup}"/>.</param>
        /// <returns>List of <see cref="PositionSubGroup"/> hashcodes.</returns>
        public static List<string> GetCurrentSubGroupHashcodesRecursive(List<PositionSubGroup> positionSubGroups, List<PositionSubGroup> groups)
        {
            // Children are searched in positionSubGroups, not in a process, so this works on any
            // flat list of groups. Null entries in groups are skipped.
            List<string> psgHashcodes = new List<string>();
            foreach (PositionSubGroup group in groups)
            {
                if (group != null)
                {
                    psgHashcodes.Add(group.Hashcode);
                    foreach (PositionSubGroup nestedGroup in positionSubGroups.Where(psg =>
                        psg.ParentPositionSubGroupHashcode == group.Hashcode).ToList())
                    {
                        // Each child is handled as a one-element list, so its whole subtree is
                        // added under it.
                        psgHashcodes.AddRange(GetCurrentSubGroupHashcodesRecursive(positionSubGroups,
                            new List<PositionSubGroup> { nestedGroup }));
                    }
                }
            }

            // Distinct removes hashcodes reached twice, for example when both a parent and its
            // child are passed in groups, and keeps first-seen order.
            return psgHashcodes.Distinct().ToList();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PositionSubGroup"/> class.
        /// </summary>
        public PositionSubGroup() : base()
        {
        }

        /// <summary>
        /// Name may be null, in which case null is returned.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public string ExportName => "PositionSubGroup";
        /// <summary>
        /// Maps an export key to a value. Amounts are formatted with "N2" in the current culture,
        /// and values of groups that have a parent are wrapped in parentheses. Example: a child
        /// with NetValue 1234.5 gives "(1,234.50)" under an English culture.
        /// </summary>
        public object GetProperty(string key)
        {
            object result;

            try
            {
                // string.Compare is culture-sensitive and case-sensitive, and keys must match
                // exactly.
                if (string.Compare(key, "Budget") == 0)
                {
                    result = Budget.ToString("N2");
                }
                else if (string.Compare(key, "BudgetRecursive") == 0)
                {
                    // Top-level groups are recognised by an empty or null parent hashcode, not by
                    // the parent reference.
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? BudgetRecursive.ToString("N2")
                        : string.Format("({0})", BudgetRecursive.ToString("N2"));
                }
                else if (string.Compare(key, "NetValue") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? NetValue.ToString("N2")
                        : string.Format("({0})", NetValue.ToString("N2"));
                }
                else if (string.Compare(key, "NetValueUndiscounted") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? NetValueUndiscounted.ToString("N2")
                        : string.Format("({0})", NetValueUndiscounted.ToString("N2"));
                }
                else if (string.Compare(key, "CalculatedCost") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? CalculatedCost.ToString("N2")
                        : string.Format("({0})", CalculatedCost.ToString("N2"));
                }
                else if (string.Compare(key, "Cost") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? Cost.ToString("N2")
                        : string.Format("({0})", Cost.ToString("N2"));
                }
                else if (string.Compare(key, "CalculatedContributionMarge") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? CalculatedContributionMarge.ToString("N2")
                        : string.Format("({0})", CalculatedContributionMarge.ToString("N2"));
                }
                else if (string.Compare(key, "ContributionMarge") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? ContributionMarge.ToString("N2")
                        : string.Format("({0})", ContributionMarge.ToString("N2"));
                }
                else if (string.Compare(key, "NetWeight") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? NetWeight.ToString("N2")
                        : string.Format("({0})", NetWeight.ToString("N2"));
                }
                else if (string.Compare(key, "GrossWeight") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? GrossWeight.ToString("N2")
                        : string.Format("({0})", GrossWeight.ToString("N2"));
                }
                else if (string.Compare(key, "NetVolume") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? NetVolume.ToString("N2")
                        : string.Format("({0})", NetVolume.ToString("N2"));
                }
                else if (string.Compare(key, "GrossVolume") == 0)
                {
                    result = string.IsNullOrEmpty(ParentPositionSubGroupHashcode)
                        ? GrossVolume.ToString("N2")
                        : string.Format("({0})", GrossVolume.ToString("N2"));
                }
                else if (string.Compare(key, "DefaultDiscountForFlatRates") == 0)
                {
                    // These two keys return raw values, not formatted strings, and a null discount
                    // is returned as null.
                    result = DefaultDiscountForFlatRates;
                }
                else if (string.Compare(key, "BillingType") == 0)
                {
                    result = BillingType;
                }
                else if (string.Compare(key, "NameParentsBold") == 0)
                {
                    // Here top-level is decided by the parent reference, not the hashcode. The
                    // name is wrapped in the RTF bold on and bold off control words, so it only
                    // renders as bold in RTF output.
                    if (ParentPositionSubGroup == null)
                    {
                        result = "\\b " + Name + "\\b0";
                    }
                    else
                    {
                        result = Name;
                    }
                }
                else
                {
                    // Any other key falls back to lookup by property path.
                    result = this.GetPropertyByPath(key);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown with its stack trace kept, so callers still
                // see the failure.
                e.Log();
                throw;
            }

            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // Always returns an empty string, whatever key and list are passed.
            return string.Empty;
        }

        /// <summary>
        /// Builds a sample group with fixed values for export previews. The configuration and
        /// client arguments are not used, and no process or parent is set.
        /// </summary>
        public static PositionSubGroup GetDummyPositionSubGroup(Configuration configuration, Database client)
        {
            return new PositionSubGroup
            {
                Name = "Stage A",
                PositionSubGroupType = PositionSubGroupType.Standard,
                ShortDescription = "Location A",
                NetValue = 100,
                NetValueUndiscounted = 110,
                Budget = 200,
                BudgetRecursive = 300,
                CalculatedCost = 50,
                Cost = 0,
                CalculatedContributionMarge = 45,
                ContributionMarge = 50,
                NetWeight = 300,
                GrossWeight = 400,
                NetVolume = 3,
                GrossVolume = 4
            };
        }
    }
}
