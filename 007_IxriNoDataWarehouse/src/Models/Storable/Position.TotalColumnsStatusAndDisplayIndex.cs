/*
 * Supplies the text shown in a position's price and total columns, its article-assignment and
 * status values, and the static pass that renumbers a process's positions and fills its subtotal
 * rows. Each column getter tries the same cases in order. A value-bearing position the current
 * user may see prices for shows its own amount, a subtotal row shows numbers stored on it, a
 * separator line shows LINE_COLUMN_CONTENT, and anything else shows an empty string.
 * CalculatePositionDisplayIndex first calls RepairPositionOrderIndex to rewrite Pos, then walks
 * the positions by Pos, numbering counted positions and adding their amounts to running totals.
 * Each SubTotal row it meets receives the totals gathered since the last position with
 * ResetsSubtotal set, and that position then clears them. The subtotal branches of the column
 * getters display the SubTotalSubTotalPosition and TotalSubTotalPosition values written here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IExportable, IOrderable, ISimpleHighlightable
    {
        /// <summary>
        /// Indicates the respective subtotal graduation <see cref="PositionSubtotalType"/>.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PositionSubtotalType")]
        public PositionSubtotalType PositionSubtotalType
        {
            get
            {
                // A null backing field is replaced by Full through the setter on the first read,
                // so that read goes through SetPropertyField like an assignment, and the getter
                // never returns null.
                if (_positionSubtotalType == null)
                {
                    PositionSubtotalType = PositionSubtotalType.Full;
                }
                return _positionSubtotalType;
            }
            set => this.SetPropertyField(ref _positionSubtotalType, value);
        }

        /// <summary>
        /// The <see cref="SubTotalSubTotalPosition"/>.
        /// </summary>
        public decimal SubTotalSubTotalPosition
        {
            // Net amount of a subtotal row, written by CalculatePositionDisplayIndex from the net
            // running total that matches the row's PositionSubtotalType. The net column getters
            // display it.
            get => _subTotalSubTotalPosition;
            set => this.SetPropertyField(ref _subTotalSubTotalPosition, value);
        }

        /// <summary>
        /// The <see cref="TotalSubTotalPosition"/>.
        /// </summary>
        public decimal TotalSubTotalPosition
        {
            // Gross amount of a subtotal row, written alongside SubTotalSubTotalPosition. The
            // gross column getters display it.
            get => _totalSubTotalPosition;
            set => this.SetPropertyField(ref _totalSubTotalPosition, value);
        }

        /// <summary>
        /// Net first-day subtotal as text. Value-bearing positions show
        /// SubtotalNetFirstDayDiscounted, subtotal rows their stored SubTotalSubTotalPosition, and
        /// separator lines LINE_COLUMN_CONTENT. Any other type, or a user without the price right,
        /// gets an empty string.
        /// </summary>
        public string SubtotalNetFirstDayDiscountedColumn
        {
            get
            {
                var result = string.Empty;
                // The price right is checked with the current user's combined rights bit mask for
                // area PROCESS and right READ_PRICES. This branch also requires prices not to be
                // hidden, whereas the subtotal branch below does not look at PricesAreHidden.
                if (
                    PositionType.IsValueableType(PositionType) 
                    && !PricesAreHidden 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    // N2 formats with two decimals and group separators in the current culture;
                    // for example, 1234.5 becomes 1,234.50 under an English culture.
                    result = SubtotalNetFirstDayDiscounted.ToString("N2");
                }
                else if (
                    PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(
                        Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                        nameof(AccessArea.PROCESS),
                        nameof(AccessRight.READ_PRICES)
                    )
                )
                {
                    result = SubTotalSubTotalPosition.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    // A separator line needs no price right to show its fixed content.
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Gross counterpart of the net first-day column. Subtotal rows show TotalSubTotalPosition,
        /// the gross figure written by CalculatePositionDisplayIndex.
        /// </summary>
        public string SubtotalGrossFirstDayDiscountedColumn
        {
            get
            {
                var result = string.Empty;
                if (
                    PositionType.IsValueableType(PositionType) 
                    && !PricesAreHidden 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = SubtotalGrossFirstDayDiscounted.ToString("N2");
                }
                else if (
                    PositionType == PositionType.SubTotal 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    // Subtotal rows show the gross figure here, not the net one used by the net
                    // columns.
                    result = TotalSubTotalPosition.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Net total as text. An optional position does not show its stored TotalNet; it shows a
        /// value recomputed from its price inputs, wrapped in parentheses.
        /// </summary>
        public string TotalNetColumn
        {
            get
            {
                var result = string.Empty;
                if (
                    PositionType.IsValueableType(PositionType) 
                    && !PricesAreHidden 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    if (OptionalPosition)
                    {
                        // Rebuilds the undiscounted subtotal from the position's own exchange
                        // price, daily flat rate, billing type, amounts, working days and day
                        // factor settings instead of reading a stored total.
                        decimal subtotal = CalculateSubtotal(ExchangePrice, ExchangeDailyFlatRate, BillingType, ChargedAmount, DynamicAmount, WorkingDays, DayFactor, DayFactorType, DayFactorOverrideValue, IsChargedEffective, false, PositionType);
                        // Adds the discounted subtotals of this position's sub-positions, looked
                        // up in the owning process's positions. A null Process passes null to the
                        // controller.
                        decimal subPosSubtotalDiscounted = PositionController.CalculateSubPositionsSubTotalDiscounted(Process?.Positions, this);
                        // The combined amount is discounted with both discount fields, then passed
                        // with the tax value and price presentation to CalculateTotalValueNet.
                        decimal sum = CalculateTotalValueNet(CalculateSubtotalDiscounted(subtotal + subPosSubtotalDiscounted, Discount, Discount2, IsChargedEffective, false, BillingType), TaxValue, PricePresentation, IsChargedEffective, false);
                        result = sum.ToString("N2");
                        // Only optional positions get parentheses; for example, a sum of 250 shows
                        // as (250.00).
                        result = $"({result})";
                    }
                    else
                    {
                        result = TotalNet.ToString("N2");
                    }
                }
                else if (
                    PositionType == PositionType.SubTotal 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    // A subtotal row's amount may be preceded by line breaks, as worked out by
                    // GetSubtotalTotalNetColumnValue.
                    result = GetSubtotalTotalNetColumnValue();
                }
                else if (PositionType == PositionType.Line)
                {
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the subtotal row's net amount as text. The amount is preceded by one
        /// Environment.NewLine for each line of Name that holds only spaces and a carriage return.
        /// </summary>
        private string GetSubtotalTotalNetColumnValue()
        {
            var result = string.Empty;

            // A name without a line feed yields the plain amount from the else branch.
            if (Name.Contains($"\n"))
            {
                var rows = Name.Split(new[] { '\n' });
                var counter = 0;
                foreach (var subRow in rows)
                {
                    // Spaces are stripped, so a row of blanks followed by the carriage return left
                    // over from a CRLF split compares equal to a lone carriage return.
                    var subRowFixed = subRow.Replace(" ", string.Empty);
                    
                    // Example: Name "Sum\r\n  \r\nNet" splits into "Sum\r", "  \r" and "Net", and
                    // only the middle row reduces to a lone carriage return, so counter ends at 1.
                    // A name with bare line feeds counts nothing.
                    if (subRowFixed == $"{'\r'}")
                    {
                        counter++;
                    }

                    if (!string.IsNullOrWhiteSpace(subRowFixed))
                    {
                        if (subRowFixed == $"{'\r'}")
                        {
                            break;
                        }
                    }
                }

                // Each counted row prepends one line break, so a counter of 2 gives two line
                // breaks before the amount.
                for (int i = 0; i < counter; i++)
                {
                    result = $"{Environment.NewLine}{result}";
                }

                result = $"{result}{SubTotalSubTotalPosition.ToString("N2")}";
            }
            else
            {
                result = SubTotalSubTotalPosition.ToString("N2");
            }

            return result;
        }

        /// <summary>
        /// Display variant of the net total. Unlike TotalNetColumn, it does not check
        /// PricesAreHidden, and it shows the stored TotalNet for optional positions too, without
        /// parentheses.
        /// </summary>
        public string TotalNetDisplayColumn
        {
            get
            {
                var result = string.Empty;
                if (
                    PositionType.IsValueableType(PositionType) 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = TotalNet.ToString("N2");
                }
                else if (
                    PositionType == PositionType.SubTotal 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = SubTotalSubTotalPosition.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Gross total as text. Value-bearing positions show Total and subtotal rows show the gross
        /// TotalSubTotalPosition; only the first branch respects PricesAreHidden.
        /// </summary>
        public string TotalColumn
        {
            get
            {
                var result = string.Empty;
                if (
                    PositionType.IsValueableType(PositionType) 
                    && !PricesAreHidden 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = Total.ToString("N2");
                }
                else if (
                    PositionType == PositionType.SubTotal 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = TotalSubTotalPosition.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Same cases as TotalColumn, except that the value-bearing branch does not check
        /// PricesAreHidden.
        /// </summary>
        public string TotalDisplayColumn
        {
            get
            {
                var result = string.Empty;
                if (
                    PositionType.IsValueableType(PositionType) 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = Total.ToString("N2");
                }
                else if (
                    PositionType == PositionType.SubTotal 
                    && UserRightsController.ProoveUserRight(
                        Configuration, 
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, 
                        nameof(AccessArea.PROCESS), 
                        nameof(AccessRight.READ_PRICES)
                        )
                    )
                {
                    result = TotalSubTotalPosition.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    result = LINE_COLUMN_CONTENT;
                }

                return result;
            }
        }

        /// <summary>
        /// Percentage written by CalculatePositionDisplayIndex. For counted positions with event
        /// days, it compares the position's day factor with event days times the first-day factor.
        /// Subtotal rows receive the full, first-day or residual discount that matches their type.
        /// </summary>
        [StorableProperty]
        public decimal DayFactorDiscount
        {
            get => _dayFactorDiscount;
            set => this.SetPropertyField(ref _dayFactorDiscount, value);
        }

        public bool StatusOK
        {
            get => _statusOK;
            set => this.SetPropertyField(ref _statusOK, value);
        }

        public bool StatusChecked
        {
            // Helper positions always read as unchecked, whatever value was stored.
            get => _statusChecked && !IsHelperPosition;
            set => this.SetPropertyField(ref _statusChecked, value);
        }

        public PositionValidationError ValidationErrorStatus
        {
            get => _validationErrorStatus;
            set => this.SetPropertyField(ref _validationErrorStatus, value);
        }

        public List<ValidationError> ValidationErrors { get; set; }

        /// <summary>
        /// Compares the number of assigned articles with ChargedAmount. No articles gives Zero even
        /// when ChargedAmount is 0, fewer gives Partial, and equal or more gives Full. With
        /// ChargedAmount 3, two articles give Partial and four give Full.
        /// </summary>
        public DeviceAssignmentStatus DeviceAssignmentStatus
        {
            get
            {
                if (Articles.Count == 0)
                {
                    return DeviceAssignmentStatus.Zero;
                }
                else if (Articles.Count < ChargedAmount)
                {
                    return DeviceAssignmentStatus.Partial;
                }
                else if (Articles.Count == ChargedAmount || Articles.Count > ChargedAmount)
                {
                    return DeviceAssignmentStatus.Full;
                }

                return DeviceAssignmentStatus.None;
            }
        }

        /// <summary>
        /// Returns a new brush on each read, chosen by the same comparisons as
        /// DeviceAssignmentStatus. The exception is that more articles than ChargedAmount get the
        /// same color as no articles, not the color for a matching count.
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                // assignified positions -> green if count matches
                // assignified positions -> yellow if count is lower than charged amount
                // assignified positions -> red if count is higher than charged amount
                // assignified positions -> red if count is 0
                if (Articles.Count == 0)
                {
                    return new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#fa9b9d"));
                }
                else if (Articles.Count < ChargedAmount)
                {
                    return new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#faf09b"));
                }
                else if (Articles.Count == ChargedAmount)
                {
                    return new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#96e39b"));
                }
                else if (Articles.Count > ChargedAmount)
                {
                    return new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#fa9b9d"));
                }

                return new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// Sort key for the status column. The checks run in the order shown and the first match
        /// wins, so a position marked OK sorts as 0 whatever its other flags; -1 is returned when
        /// none apply.
        /// </summary>
        public int StatusSortMember
        {
            get
            {
                if (StatusOK)
                {
                    return 0;
                }
                else if (StatusNotOK)
                {
                    return 1;
                }
                else if (StatusNotOKOffer)
                {
                    return 2;
                }
                else if (IgnoreForDelivery)
                {
                    return 3;
                }
                else
                {
                    return -1;
                }
            }
        }
        public bool StatusNotOK
        {
            // Only article positions can be not OK; every other type reports false even when
            // StatusOK is false.
            get => PositionType == PositionType.Article && !StatusOK;
        }
        public bool StatusNotOKOffer
        {
            // Adds to the StatusNotOK condition the requirement that the owning process is an
            // offer. A position without a process reports false.
            get => PositionType == PositionType.Article && Process != null && Process.ProcessVariation == ProcessVariation.Offer && !StatusOK;
        }

        public string StatusToolTip
        {
            get => _statusToolTip;
            set => _statusToolTip = value; 
        }

        /// <summary>
        /// Decides whether the position deviates from its article. An explicit override wins;
        /// otherwise only Article and Service positions are compared, and every other type reports
        /// no difference.
        /// </summary>
        public bool IsDifferentFromArticle 
        {
            get
            {
                var difference = false;

                if (OverrideIsDifferentFromArticle.HasValue)
                {
                    difference = OverrideIsDifferentFromArticle.Value;
                }
                else if (PositionType.In(PositionType.Article, PositionType.Service))
                { 
                    // A missing article summary counts as a difference, and the name and price
                    // checks below are then skipped.
                    if (ArticleSummary == null)
                    {
                        difference = true;
                    }

                    // Without an owning process no name or price comparison runs, so only the
                    // summary check applies.
                    if (!difference && Process != null)
                    {
                        // A name that differs from the article's is still accepted when the
                        // client's first override with a non-empty name uses exactly this name.
                        if (Name != ArticleSummary?.Name)
                        {
                            // Overrides are fetched for the process client and the article summary
                            // hash; overrides with an empty name are passed over.
                            var articleSummaryClientOverride =
                                DataCollection.CurrentInstance.GetArticleSummaryClientOverrides(Process.Client, ArticleSummary.Hashcode)
                                    .FirstOrDefault(co => !string.IsNullOrEmpty(co.Name));
                            if (articleSummaryClientOverride == null || articleSummaryClientOverride.Name != Name)
                            {
                                difference = true;
                            }
                        }

                        if (!difference)
                        {
                            // Recomputes the article price for the position's price group,
                            // calculation base, presentation, tax, process date, person, client
                            // and charged amount. The out values are not used here.
                            var priceFromArticle = ArticleController.GetPriceForPriceGroup(DataCollection.CurrentInstance.Configuration, ArticleSummary, PriceGroup, CalculationBase, PricePresentation, Tax, Process.Date, Process.Person, Process?.Client, ChargedAmount, out bool isOptional, out bool foundExact, out decimal priceGroupReferenceFactor);
                            // Both prices are rounded to two places before comparing, so 10.004
                            // and 10.001 both give 10.00 and count as equal.
                            if (Math.Round(priceFromArticle, 2) != Math.Round(SinglePrice, 2))
                            {
                                difference = true;
                            }
                        }
                    }
                }

                return difference;
            }
        }

        /// <summary>
        /// When set, IsDifferentFromArticle returns this value without any comparison.
        /// </summary>
        public bool? OverrideIsDifferentFromArticle { get; set; }

        public bool HasNoArticles { get; set; }

        public string IsDifferentFromArticleToolTip
        {
            get => _isDifferentFromArticleToolTip; 
            set => _isDifferentFromArticleToolTip = value; 
        }

        /// <summary>
        /// Returns false for helper positions, for children of a container whose price is added to
        /// the base position, and for uncharged positions, whatever was assigned. In all other
        /// cases it returns the stored flag.
        /// </summary>
        public bool ConsiderInTotalCalculation
        {
            get
            {
                if (IsHelperPosition || (AddPriceToBasePosition && IsContainerChild) || !IsCharged)
                {
                    return false;
                }

                return _considerInTotalCalculation;
            }
            set => _considerInTotalCalculation = value;
        }

        /// <summary>
        /// Calculates display indexes and subtotal values for the positions based on the day factors of the default rental scale.
        /// </summary>
        public static void CalculatePositionDisplayIndex(Configuration configuration, IndexedStorableDictionary<Position> inputPositions, List<PositionSubGroup> groups = null)
        {
            // A null dictionary leaves everything untouched, including ForcePos.
            if (inputPositions == null)
            {
                return;
            }

            // Pos is rewritten first, so the ordering below walks the positions in repaired order
            // with consecutive numbers.
            RepairPositionOrderIndex(inputPositions, groups);

            var positions = inputPositions.OrderBy(p => p.Pos).ToList();
            // i is the next display index and runs across the whole list without being reset by
            // ResetsSubtotal. validDisplayIndices counts only the positions since the last reset
            // and is the divisor for the averages.
            var i = 1; //start display index
            var validDisplayIndices = 0;

            // Running accumulators for the current subtotal section. Each subtotal row reads them,
            // and a position with ResetsSubtotal clears them.
            var dayFactors = new List<decimal>();
            var avgDayFactor = decimal.Zero;
            var eventDays = new List<int>();
            // -1 means no counted position in the section had working days; the subtotal discount
            // split below requires a value above 0.
            var averageEventDays = -1;
            var calculationTotalSum = 0.0m;
            var calculationTotalGrossFirstDaySum = 0.0m;
            var calculationTotalResidualSubtotalSum = 0.0m;
            var calculationTotalGrossResidualSubtotalSum = 0.0m;
            var calculationTotalNetSum = 0.0m;
            var calculationTotalGrossSum = 0.0m;
            var calculationTotalIncludingSubPositionsSum = 0.0m;
            var calculationTotalSubtotalDiscountSum = 0.0m;
            var calculationTotalFirstDaySubtotalDiscountSum = 0.0m;
            var calculationTotalResidualSubtotalDiscountSum = 0.0m;
            var calculationTotalSinglePriceIncludingSubPositionsSum = 0.0m;
            var calculationTotalEffectiveSinglePriceIncludingSubPositionsSum = 0.0m;
            
            // First-day factor, taken from the default rental scale's day factor with Index 1. It
            // stays 1 when there is no data collection, no default scale or no such factor.
            var defaultFactor = decimal.One;
            if (DataCollection.CurrentInstance != null)
            {
                DayFactor day1Factor = null; 
                var currentScale = DataCollection.CurrentInstance.GetDefaultRentalScale();
                if (currentScale != null)
                {
                    day1Factor = currentScale.DayFactors
                        .Where(df => df.Index == 1)
                        .FirstOrDefault();
                }
                if (day1Factor != null)
                {
                    defaultFactor = day1Factor.Factor;
                }
            }

            for (var j = 0; j < positions.Count; j++)
            {
                // Resolves the alternative parent object from its hashcode through the dictionary
                // indexer for every position, counted or not.
                if (!string.IsNullOrEmpty(positions[j].AlternativeParentPositionHashcode))
                {
                    positions[j].AlternativeParentPosition = inputPositions[positions[j].AlternativeParentPositionHashcode];
                }

                // Hidden positions, positions excluded by ConsiderInTotalCalculation and positions
                // without a type get no display index and add nothing to the totals.
                if (!positions[j].IsHidden && positions[j].ConsiderInTotalCalculation && positions[j].PositionType != null)
                {
                    // Dropped and received articles are counted alongside the value-bearing types.
                    if (
                            PositionType.IsValueableType(positions[j].PositionType)
                            || positions[j].PositionType == PositionType.DroppedArticle
                            || positions[j].PositionType == PositionType.ReceivedArticle
                        )
                    {
                        validDisplayIndices++;
                        // Display indices are consecutive over counted positions only; if the
                        // second of three positions is hidden, the other two get 1 and 2. The
                        // index is written only when it differs.
                        if (positions[j].DisplayIndex != i)
                        {
                            positions[j].DisplayIndex = i;
                        }
                        i++;

                        int len = 0;
                        if (positions[j].WorkingDays != null && positions[j].WorkingDays.Count > 0)
                        {
                            // Only positions with working days add event days. The average uses
                            // integer division by validDisplayIndices, which also counts positions
                            // without working days. Event days 5 and 4 over three counted
                            // positions give 9 / 3 = 3, and 5 over two give 2.
                            len = positions[j].WorkingDays.Where(wd => wd.IsEventDay).Count();
                            eventDays.Add(len);
                            averageEventDays = (eventDays.Sum() / validDisplayIndices);
                        }
                        dayFactors.Add(positions[j].DayFactor);
                        // Average day factor over all counted positions of the section so far,
                        // recomputed after each addition.
                        avgDayFactor = dayFactors.Sum() / validDisplayIndices;

                        // First-day sums take the discounted first-day subtotals, residual sums
                        // take the totals minus those first-day parts, and the full sums take
                        // TotalNet and Total.
                        calculationTotalNetSum += positions[j].SubtotalNetFirstDayDiscounted;
                        calculationTotalGrossFirstDaySum += positions[j].SubtotalGrossFirstDayDiscounted;
                        calculationTotalSum += positions[j].TotalNet - positions[j].SubtotalNetFirstDayDiscounted;
                        calculationTotalResidualSubtotalSum += positions[j].Total - positions[j].SubtotalGrossFirstDayDiscounted;
                        // Sums TotalNet; this is the net amount a Full subtotal row shows and the
                        // base of the section's discount percentage.
                        calculationTotalGrossResidualSubtotalSum += positions[j].TotalNet;
                        calculationTotalGrossSum += positions[j].Total; //Gross
                        calculationTotalIncludingSubPositionsSum += positions[j].SubtotalIncludingSubPositions;
                        // The section's discount amount is the undiscounted subtotal including
                        // sub-positions minus the discounted subtotal.
                        calculationTotalSubtotalDiscountSum += positions[j].SubtotalIncludingSubPositions - positions[j].SubtotalDiscounted;
                        calculationTotalFirstDaySubtotalDiscountSum += positions[j].SubtotalNetFirstDayNotDiscounted - positions[j].SubtotalNetFirstDayDiscounted;
                        // The residual discount is whatever part of the full discount lies outside
                        // the first day. For example, full 1000 to 800 with first day 400 to 350
                        // leaves (1000 - 400) - (800 - 350) = 150.
                        calculationTotalResidualSubtotalDiscountSum += positions[j].SubtotalIncludingSubPositions - positions[j].SubtotalNetFirstDayNotDiscounted - (positions[j].SubtotalDiscounted - positions[j].SubtotalNetFirstDayDiscounted);
                        calculationTotalSinglePriceIncludingSubPositionsSum += positions[j].SinglePriceIncludingSubPositions;

                        // Skipping a zero amount or day factor avoids dividing by zero. The term
                        // reduces to SubtotalIncludingSubPositions divided by DayFactor, so 300 at
                        // day factor 3 adds 100.
                        if (positions[j].ChargedAmount != decimal.Zero
                            && positions[j].DayFactor != decimal.Zero)
                        {
                            calculationTotalEffectiveSinglePriceIncludingSubPositionsSum += (positions[j].SubtotalIncludingSubPositions / positions[j].ChargedAmount / positions[j].DayFactor) * positions[j].ChargedAmount;
                        }

                        // Example: 5 event days, first-day factor 1 and day factor 3 give ((5 * 1
                        // - 3) / 5) * 100 = 40. HasChanged is set only when the stored value
                        // actually changes.
                        if (len > 0 && defaultFactor > 0)
                        {
                            var val = (((len * defaultFactor) - positions[j].DayFactor) / len) * 100;
                            if (positions[j].DayFactorDiscount != val)
                            {
                                positions[j].DayFactorDiscount = val;
                                positions[j].HasChanged = true;
                            }
                        }
                    }
                }

                //allow subtotals to have their day factor display and discount displays
                if (positions[j].PositionType == PositionType.SubTotal)
                {
                    // Subtotal rows are filled from the accumulators as they stand at this point,
                    // so they cover only the counted positions before them in the section. An
                    // exception is logged, and the remaining positions are still processed.
                    try
                    {
                        // An unset or Undefined subtotal type is stored as Full and flagged as
                        // changed.
                        if (positions[j].PositionSubtotalType == null || positions[j].PositionSubtotalType == PositionSubtotalType.Undefined)
                        {
                            if (positions[j].PositionSubtotalType != PositionSubtotalType.Full)
                            {
                                positions[j].PositionSubtotalType = PositionSubtotalType.Full;
                                positions[j].HasChanged = true;
                            }
                        }
                        var subTotalNet = calculationTotalGrossResidualSubtotalSum;
                        var subTotalGross = calculationTotalGrossSum;

                        var subtotalNetResidual = decimal.Zero;
                        var subtotalNetFirstDay = decimal.Zero;
                        var firstDayDiscount = decimal.Zero;
                        var residualDiscount = decimal.Zero;
                        var fullDiscount = decimal.Zero;

                        // Overall discount percentage of the section: net 900 against an
                        // undiscounted 1000 gives (1 - 0.9) * 100 = 10. An empty section gives 0.
                        var discount = calculationTotalIncludingSubPositionsSum == decimal.Zero ? decimal.Zero : ((decimal.One - (subTotalNet / calculationTotalIncludingSubPositionsSum)) * 100);

                        // Ratio of the undiscounted subtotal to its per-day equivalent, which acts
                        // as a weighted day factor. One position of 300 at day factor 3 gives 300
                        // / 100 = 3, and the result becomes the subtotal row's DayFactor.
                        var effectiveIncludingSubPositions = calculationTotalEffectiveSinglePriceIncludingSubPositionsSum == decimal.Zero ? decimal.Zero : calculationTotalIncludingSubPositionsSum / calculationTotalEffectiveSinglePriceIncludingSubPositionsSum;

                        // The subtotal row's SinglePrice becomes the sum of the counted single
                        // prices including sub-positions.
                        var singlePrice = calculationTotalSinglePriceIncludingSubPositionsSum;
                        var dayFactor = decimal.Zero;

                        // The first-day and residual split needs a positive average day factor, at
                        // least one average event day and a positive first-day factor; otherwise
                        // all three discounts stay 0.
                        if (avgDayFactor > decimal.Zero && averageEventDays > 0 && defaultFactor > 0)
                        {
                            // Example with net 300, average day factor 3, first-day factor 1 and 5
                            // average event days: first day 100, residual 200, dayFactor 100, and
                            // first-day discount ((100 / 100) - 1) * -100 = 0.
                            subtotalNetFirstDay = ((subTotalNet / avgDayFactor) * defaultFactor); //possible negative --> corrected with discount factor calculation as true display value
                            subtotalNetResidual = subTotalNet - subtotalNetFirstDay;
                            dayFactor = subtotalNetFirstDay / defaultFactor;
                            if (dayFactor > 0)
                            {
                                firstDayDiscount = (((subtotalNetFirstDay / dayFactor) - 1) * -100);
                            }
                            // temp2 is the per-day value times the event days minus the first day,
                            // here 100 * 5 - 100 = 400. residualDiscount is then ((200 / 400) - 1)
                            // * -100 = 50.
                            var temp2 = (((subTotalNet / avgDayFactor) * averageEventDays) - subtotalNetFirstDay);
                            if (temp2 > 0)
                            {
                                residualDiscount = (((subtotalNetResidual / temp2) - 1) * -100);
                            }
                            // fullDiscount uses the averages only, giving (5 * 1 - 3) / 5 * 100 =
                            // 40 in the example.
                            fullDiscount = ((averageEventDays * defaultFactor) - avgDayFactor) / averageEventDays * 100;
                        }

                        // The subtotal type picks which accumulators are written. Full takes the
                        // whole net and gross, FirstDay the first-day sums, and Residual the
                        // totals less the first day, each with its own discount percentage and
                        // discount amount.
                        if (positions[j].PositionSubtotalType == PositionSubtotalType.Full)
                        {
                            if (positions[j].SubTotalSubTotalPosition != subTotalNet)
                            {
                                positions[j].SubTotalSubTotalPosition = subTotalNet;
                            }
                            if (positions[j].TotalSubTotalPosition != subTotalGross)
                            {
                                positions[j].TotalSubTotalPosition = subTotalGross;
                            }
                            if (positions[j].DayFactorDiscount != fullDiscount)
                            {
                                positions[j].DayFactorDiscount = fullDiscount;
                            }
                            if (positions[j].DiscountTotal != calculationTotalSubtotalDiscountSum)
                            {
                                positions[j].DiscountTotal = calculationTotalSubtotalDiscountSum;
                            }
                        }
                        else if (positions[j].PositionSubtotalType == PositionSubtotalType.FirstDay)
                        {
                            if (positions[j].SubTotalSubTotalPosition != calculationTotalNetSum)
                            {
                                positions[j].SubTotalSubTotalPosition = calculationTotalNetSum;
                            }
                            if (positions[j].TotalSubTotalPosition != calculationTotalGrossFirstDaySum)
                            {
                                positions[j].TotalSubTotalPosition = calculationTotalGrossFirstDaySum;
                            }
                            if (positions[j].DayFactorDiscount != firstDayDiscount)
                            {
                                positions[j].DayFactorDiscount = firstDayDiscount;
                            }
                            if (positions[j].DiscountTotal != calculationTotalFirstDaySubtotalDiscountSum)
                            {
                                positions[j].DiscountTotal = calculationTotalFirstDaySubtotalDiscountSum;
                            }
                        }
                        else if (positions[j].PositionSubtotalType == PositionSubtotalType.Residual)
                        {
                            if (positions[j].SubTotalSubTotalPosition != calculationTotalSum)
                            {
                                positions[j].SubTotalSubTotalPosition = calculationTotalSum;
                            }
                            if (positions[j].TotalSubTotalPosition != calculationTotalResidualSubtotalSum)
                            {
                                positions[j].TotalSubTotalPosition = calculationTotalResidualSubtotalSum;
                            }
                            if (positions[j].DayFactorDiscount != residualDiscount)
                            {
                                positions[j].DayFactorDiscount = residualDiscount;
                            }
                            if (positions[j].DiscountTotal != calculationTotalResidualSubtotalDiscountSum)
                            {
                                positions[j].DiscountTotal = calculationTotalResidualSubtotalDiscountSum;
                            }
                        }

                        // Discount, DayFactor and SinglePrice are written for every subtotal type
                        // from the whole-section figures.
                        if (positions[j].Discount != discount)
                        {
                            positions[j].Discount = discount;
                        }
                        if (positions[j].DayFactor != effectiveIncludingSubPositions)
                        {
                            positions[j].DayFactor = effectiveIncludingSubPositions;
                        }
                        if (positions[j].SinglePrice != singlePrice)
                        {
                            positions[j].SinglePrice = singlePrice;
                        }
                    } 
                    catch(Exception e)
                    {
                        e.Log();
                    }
                }

                // The reset runs after this position's own subtotal handling, so a resetting
                // subtotal row still shows the section it closes, and the next section starts
                // empty.
                if (positions[j].ResetsSubtotal) //after change restart
                {
                    validDisplayIndices = 0;
                    dayFactors.Clear();
                    avgDayFactor = decimal.Zero;
                    eventDays.Clear();
                    averageEventDays = -1;
                    calculationTotalSum = 0.0m;
                    calculationTotalGrossFirstDaySum = 0.0m;
                    calculationTotalResidualSubtotalSum = 0.0m;
                    calculationTotalGrossResidualSubtotalSum = 0.0m;
                    calculationTotalNetSum = 0.0m;
                    calculationTotalGrossSum = 0.0m;
                    calculationTotalSubtotalDiscountSum = 0.0m;
                    calculationTotalFirstDaySubtotalDiscountSum = 0.0m;
                    calculationTotalResidualSubtotalDiscountSum = 0.0m;
                    calculationTotalIncludingSubPositionsSum = 0.0m;
                    calculationTotalSinglePriceIncludingSubPositionsSum = 0.0m;
                    calculationTotalEffectiveSinglePriceIncludingSubPositionsSum = 0.0m;
                }
            }

            // ForcePos only breaks ties in this pass's ordering and is cleared for all positions
            // afterwards.
            inputPositions.ForEach(p => p.ForcePos = false);
        }

        /// <summary>
        /// Renumbers Pos so that top-level positions get consecutive numbers in sorted order, then
        /// hands each one to RepairPositionOrderRecursion together with the running counter.
        /// </summary>
        public static void RepairPositionOrderIndex(IndexedStorableDictionary<Position> inputPositions, List<PositionSubGroup> groups)
        {
            var positions = new List<Position>();
            // Groups are used only when at least one of them has a hashcode other than the
            // TempItemNotSaved marker.
            if (groups == null || groups.Count < 1 || groups.All(g => g.Hashcode == "TempItemNotSaved"))
            {//sorting by continous Pos column
                // Within equal Pos, a position with ForcePos set sorts first, because true orders
                // above false when sorting descending.
                positions = inputPositions.Where(p => p != null)
                    .OrderBy(p => p.Pos)
                    .ThenByDescending(p => p.ForcePos)
                    .ToList();
            }
            else
            {//sorting first by the mixed group entities and stacking in unordered entities at the end
                // Each position is linked to the group whose hashcode matches its
                // SubGroupHashcode, or to null when none matches.
                foreach (var p in inputPositions)
                {
                    p.PositionSubGroup = groups.FirstOrDefault(g => p.SubGroupHashcode == g.Hashcode);
                }

                // OrderBy on a bool puts false first, so positions without a saved subgroup
                // hashcode come before grouped ones. Grouped positions then follow group Order,
                // then Pos, then ForcePos.
                positions = inputPositions
                    .OrderBy(p => !string.IsNullOrEmpty(p.SubGroupHashcode) && p.SubGroupHashcode != "TempItemNotSaved")
                    .ThenBy(p => p.PositionSubGroup?.Order)
                    .ThenBy(p => p.Pos)
                    .ThenByDescending(p => p.ForcePos)
                    .ToList();
            }
            

            var pos = 1;
            foreach (var p in positions)
            {
                // A position is top-level when none of its parent, reference parent or alternative
                // parent hashcodes names a position in the dictionary. A hashcode that points to a
                // missing position is treated like no parent.
                if (string.IsNullOrEmpty(p.ParentPositionHashcode) || !inputPositions.ContainsKey(p.ParentPositionHashcode))
                {
                    if (string.IsNullOrEmpty(p.ReferenceParentPositionHashcode) || !inputPositions.ContainsKey(p.ReferenceParentPositionHashcode))
                    {
                        if (string.IsNullOrEmpty(p.AlternativeParentPositionHashcode) || !inputPositions.ContainsKey(p.AlternativeParentPositionHashcode))
                        {
                            // pos is passed by reference, so any numbers the recursion hands out
                            // advance the counter for the next top-level position.
                            p.Pos = pos;
                            pos++;
                            RepairPositionOrderRecursion(inputPositions, p, ref pos);
                        }
                    }
                }
                // Device movement rental positions are shifted by 999 after numbering, whether or
                // not this loop numbered them; for example, Pos 4 becomes 1003.
                if (p.PositionType == PositionType.DeviceMovementRental)
                {
                    p.Pos += 999;
                }
            }

            /*Due to modularity and the changing dictionary while iterating in the loop, use another loop to ensure each position's order number is right*/
            OrderableController.CleanUpOrderNumbers<Position>(inputPositions, false);
        }
    }
}
