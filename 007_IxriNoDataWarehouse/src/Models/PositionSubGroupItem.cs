/*
 * Represents one entry in a list of position sub groups: either a real group with its positions,
 * or a special all-selector entry. For a real group, each money, weight and volume property is
 * recomputed on every read by a recursive static PositionSubGroup helper, and the fresh sum is
 * stored in a backing field. For the all-selector entry, the getters skip computation and return
 * whatever value was last set from outside. The two margin factors express a contribution margin
 * as a percentage of the subtotal. Name and NoContent come from the current data collection's
 * translations.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionSubGroupItem
    {
        private decimal _budgetRecursive;
        private decimal _subtotal;
        private decimal _subtotalUndiscounted;
        private decimal _calculatedCost;
        private decimal _cost;
        private decimal _calculatedContributionMarge;
        private decimal _contributionMarge;
        private decimal _netWeight;
        private decimal _grossWeight;
        private decimal _netVolume;
        private decimal _grossVolume;
        /// <summary>
        /// Hidden until a caller sets it otherwise.
        /// </summary>
        private Visibility _subArrowVisibility = Visibility.Hidden;
        public PositionSubGroup Group { get; set; }
        public List<Position> Positions { get; set; }
        public Visibility SubArrowVisibility
        {
            get { return _subArrowVisibility; }
            set { _subArrowVisibility = value; }
        }
        public bool IsEmpty
        {
            get
            {
                // True when the position list is null or has no entries.
                return (Positions == null || Positions.Count == 0);
            }
        }
        /// <summary>
        /// Three cases apply. A real group with a process recomputes the budget and caches it. The
        /// all selector returns the cached value. A null group, or one without a process, returns
        /// zero and leaves the cache untouched.
        /// </summary>
        public decimal BudgetRecursive
        {
            get
            {
                // The recursive helper adds into this value by reference, so it starts at zero to
                // give a fresh sum on every read.
                decimal budget = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetBudgetRecursive(Group, ref budget);
                    _budgetRecursive = budget;
                }
                else if (IsAllSelector)
                {
                    return _budgetRecursive;
                }
                return budget;
            }
            set
            {
                // Setting has lasting effect only for the all selector, because for a real group
                // the next read overwrites the field.
                _budgetRecursive = value;
            }
        }
        /// <summary>
        /// One recursive pass yields both the discounted and undiscounted sums, and this getter
        /// keeps only the discounted one.
        /// </summary>
        public decimal Subtotal
        {
            get
            {
                decimal subtotal = decimal.Zero;
                decimal subtotalUndiscounted = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetSubtotalRecursive(Group, ref subtotal, ref subtotalUndiscounted);
                    _subtotal = subtotal;
                }
                else if (IsAllSelector)
                {
                    return _subtotal;
                }
                return subtotal;
            }
            set
            {
                _subtotal = value;
            }
        }
        /// <summary>
        /// Runs the same recursive pass as Subtotal but keeps the undiscounted sum, so reading both
        /// properties walks the group twice.
        /// </summary>
        public decimal SubtotalUndiscounted
        {
            get
            {
                decimal subtotal = decimal.Zero;
                decimal subtotalUndiscounted = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetSubtotalRecursive(Group, ref subtotal, ref subtotalUndiscounted);
                    _subtotalUndiscounted = subtotalUndiscounted;
                }
                else if (IsAllSelector)
                {
                    return _subtotalUndiscounted;
                }
                return subtotalUndiscounted;
            }
            set
            {
                _subtotalUndiscounted = value;
            }
        }
        /// <summary>
        /// Follows the budget pattern: recomputed for a real group with a process, stored value for
        /// the all selector, zero otherwise.
        /// </summary>
        public decimal CalculatedCost
        {
            get
            {
                decimal calculatedCost = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetCalculatedCostRecursive(Group, ref calculatedCost);
                    _calculatedCost = calculatedCost;
                }
                else if (IsAllSelector)
                {
                    return _calculatedCost;
                }
                return calculatedCost;
            }
            set
            {
                _calculatedCost = value;
            }
        }
        /// <summary>
        /// Uses GetCostCostRecursive, a different helper from the one behind CalculatedCost, so the
        /// two figures are summed separately.
        /// </summary>
        public decimal Cost
        {
            get
            {
                decimal cost = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetCostCostRecursive(Group, ref cost);
                    _cost = cost;
                }
                else if (IsAllSelector)
                {
                    return _cost;
                }
                return cost;
            }
            set
            {
                _cost = value;
            }
        }
        /// <summary>
        /// Same three-case pattern as the other totals, summing the calculated margin through its
        /// own recursive helper.
        /// </summary>
        public decimal CalculatedContributionMarge
        {
            get
            {
                decimal calculatedContributionMarge = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetCalculatedContributionMargeRecursive(Group, ref calculatedContributionMarge);
                    _calculatedContributionMarge = calculatedContributionMarge;
                }
                else if (IsAllSelector)
                {
                    return _calculatedContributionMarge;
                }
                return calculatedContributionMarge;
            }
            set
            {
                _calculatedContributionMarge = value;
            }
        }
        /// <summary>
        /// Percentage of the subtotal, rounded to two decimals: a margin of 25 on a subtotal of 200
        /// gives 12.50. A zero subtotal returns zero instead of dividing. For a real group, each
        /// read triggers separate recursive passes for Subtotal and for the margin.
        /// </summary>
        public decimal CalculatedContributionMarginFactor
        {
            get
            {
                if (Subtotal != decimal.Zero)
                {
                    return System.Decimal.Round(CalculatedContributionMarge / Subtotal * 100, 2);
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                _calculatedContributionMarge = value;
            }
        }
        public decimal ContributionMarge
        {
            get
            {
                decimal contributionMarge = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetContributionMargeRecursive(Group, ref contributionMarge);
                    _contributionMarge = contributionMarge;
                }
                else if (IsAllSelector)
                {
                    return _contributionMarge;
                }
                return contributionMarge;
            }
            set
            {
                _contributionMarge = value;
            }
        }
        /// <summary>
        /// Same calculation as the calculated factor but based on ContributionMarge: 30 on a
        /// subtotal of 120 gives 25.00.
        /// </summary>
        public decimal ContributionMarginFactor
        {
            get
            {
                if (Subtotal != decimal.Zero)
                {
                    return System.Decimal.Round(ContributionMarge / Subtotal * 100, 2);
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                _contributionMarge = value;
            }
        }

        /// <summary>
        /// Weight and volume follow the same pattern as the money totals, each with its own
        /// recursive helper, so every read of a real group walks it again.
        /// </summary>
        public decimal NetWeight {
            get
            {
                decimal netWeight = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetNetWeightRecursive(Group, ref netWeight);
                    _netWeight = netWeight;
                }
                else if (IsAllSelector)
                {
                    return _netWeight;
                }
                return netWeight;
            }
            set
            {
                _netWeight = value;
            }
        }
        public decimal GrossWeight
        {
            get
            {
                decimal grossWeight = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetGrossWeightRecursive(Group, ref grossWeight);
                    _grossWeight = grossWeight;
                }
                else if (IsAllSelector)
                {
                    return _grossWeight;
                }
                return grossWeight;
            }
            set
            {
                _grossWeight = value;
            }
        }
        public decimal NetVolume
        {
            get
            {
                decimal netVolume = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetNetVolumeRecursive(Group, ref netVolume);
                    _netVolume = netVolume;
                }
                else if (IsAllSelector)
                {
                    return _netVolume;
                }
                return netVolume;
            }
            set
            {
                _netVolume = value;
            }
        }
        public decimal GrossVolume
        {
            get
            {
                decimal grossVolume = decimal.Zero;
                if (Group != null && Group.Process != null && !IsAllSelector)
                {
                    PositionSubGroup.GetGrossVolumeRecursive(Group, ref grossVolume);
                    _grossVolume = grossVolume;
                }
                else if (IsAllSelector)
                {
                    return _grossVolume;
                }
                return grossVolume;
            }
            set
            {
                _grossVolume = value;
            }
        }
        public string NoContent
        {
            get
            {
                string res = string.Empty;
                // Returns an empty string when no data collection is current, and the NoDataFound
                // translation otherwise.
                if (DataCollection.CurrentInstance != null)
                {
                    res = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                }
                return res;
            }
        }
        /// <summary>
        /// When true, every computed total returns its stored value instead of recomputing.
        /// </summary>
        public bool IsAllSelector { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        public string Name
        {
            get
            {
                string name = string.Empty;
                // The all selector reads the translation without checking whether
                // DataCollection.CurrentInstance is set, unlike NoContent.
                if (IsAllSelector)
                {
                    name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("PositionSubGroupsAllSelector");
                }
                else if (Group != null && Positions != null)
                {
                    // A real group shows its name with the position count, for example Lighting
                    // (3). A null group or position list leaves the name empty.
                    name = string.Format("{0} ({1})", Group.Name, Positions.Count);
                }
                return name;
            }
        }
        public string ToString()
        {
            // Gives the bare group name without the count that Name adds, or an empty string when
            // there is no group.
            if (Group != null)
            {
                return Group.Name;
            }
            return string.Empty;
        }
    }
}
