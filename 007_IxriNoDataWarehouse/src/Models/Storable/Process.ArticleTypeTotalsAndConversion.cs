/*
 * Adds money, weight and display helpers to Process, plus conversion of a process into another
 * variation. Most static calculators walk process.Positions, pick positions by article type, fee
 * type or all of them, and sum TotalNet, Total or a per-position discount. The discount sums share
 * two private helpers that skip helper positions and round the running sum after each position.
 * The string column properties format these values with "N2", but only when the current user holds
 * the PROCESS/READ_PRICES right; when a process has no positions they either fall back to a
 * precalculated field or return an empty string. ConvertFromProcess clones a source process into a
 * new unstored Process and then applies one variation-specific step, some of which also change and
 * store the source.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IStorable, IExportable, IProcessTemplateList
    {
        /// <summary>
        /// Returns true in two cases. The first is an outgoing type (selling, rental, installation,
        /// manufacturing, service) with a cancelled Invoice, an uncancelled CreditNote or a
        /// CancelledInvoice. The second is an incoming type (charter, purchase, service) with an
        /// uncancelled IncomingInvoice, a cancelled IncomingCreditNote or a
        /// CancelledIncomingCreditNote. ServiceProcess is in both lists, so it can count as credit
        /// through either side. Worked cases: SellingProcess + Invoice + cancelled gives true, but
        /// the same uncancelled gives false; PurchaseProcess + IncomingInvoice + uncancelled gives
        /// true.
        /// </summary>
        public static bool CheckIfIsCreditValue(Models.Enum.ProcessType processType, Models.Enum.ProcessVariation processVariation, bool isCancelled)
        {
            // && binds tighter than ||, so the expression reads as (outgoing type && outgoing
            // variation rule) || (incoming type && incoming variation rule); the isCancelled flag
            // inverts the meaning of Invoice and IncomingCreditNote.
            return (processType.In(Models.Enum.ProcessType.SellingProcess,
                    Models.Enum.ProcessType.RentalProcess,
                    Models.Enum.ProcessType.InstallationProcess,
                    Models.Enum.ProcessType.ManufacturingProcess,
                    Models.Enum.ProcessType.ServiceProcess
                           ) && ((processVariation == Models.Enum.ProcessVariation.Invoice && isCancelled) ||
                                 (processVariation == Models.Enum.ProcessVariation.CreditNote && !isCancelled) ||
                                 processVariation == Models.Enum.ProcessVariation.CancelledInvoice)
                        || processType.In(Models.Enum.ProcessType.CharterProcess,
                    Models.Enum.ProcessType.PurchaseProcess,
                    Models.Enum.ProcessType.ServiceProcess
                           ) && ((processVariation == Models.Enum.ProcessVariation.IncomingInvoice && !isCancelled) ||
                                 (processVariation == Models.Enum.ProcessVariation.IncomingCreditNote && isCancelled) ||
                                 processVariation == Models.Enum.ProcessVariation.CancelledIncomingCreditNote)
                    );
        }

        /// <summary>
        /// Returns null rather than 0 when the type/variation pair is not a debit. A caller
        /// therefore sees "not applicable" apart from a debit whose total really is zero.
        /// </summary>
        public static decimal? CalculateDebitValue(Models.Enum.ProcessType processType, Models.Enum.ProcessVariation processVariation, IEnumerable<Position> positions, decimal processDiscount, bool isCancelled)
        {
            decimal? result = null;

            if(CheckIfIsDebitValue(processType, processVariation, isCancelled))
            {
                result = CalculateTotalValue(positions, processDiscount);
            }

            return result;
        }

        /// <summary>
        /// Mirror of CalculateDebitValue using CheckIfIsCreditValue. For the same inputs, the two
        /// methods can both return a value only if both checks hold.
        /// </summary>
        public static decimal? CalculateCreditValue(Models.Enum.ProcessType processType, Models.Enum.ProcessVariation processVariation, IEnumerable<Position> positions, decimal processDiscount, bool isCancelled)
        {
            decimal? result = null;

            if(CheckIfIsCreditValue(processType, processVariation, isCancelled))
            {
                result = CalculateTotalValue(positions, processDiscount);
            }

            return result;
        }

        /// <summary>
        /// Rounds the difference to 2 places with decimal Math.Round's default midpoint-to-even
        /// rule. For example, 100.005 - 0 gives 100.00 and 100.015 - 0 gives 100.02. Overpayment
        /// yields a negative result; it is not clamped.
        /// </summary>
        public static decimal CalculateResidualValue(decimal totalValue, decimal paidClaims)
        {
            return Math.Round(totalValue - paidClaims, 2);
        }

        /// <summary>
        /// Sums TotalNet of positions whose article type Value is "RENTAL". Positions without an
        /// ArticleSummary are skipped. ArticleType.Value is read directly, so a summary must carry
        /// an ArticleType. An empty position list yields 0.
        /// </summary>
        public static decimal CalculateTotalNetRentalArticles(Process process)
        {
            decimal result = 0;

            foreach(Position pos in process.Positions)
            {
                if(pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "RENTAL")
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Same selection pattern as the rental sum, for "SELLING" articles, summing net amounts
        /// without rounding.
        /// </summary>
        public static decimal CalculateTotalNetSellingArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "SELLING")
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Same pattern for "CONSUMABLE" articles; no rounding is applied to the sum.
        /// </summary>
        public static decimal CalculateTotalNetConsumableArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CONSUMABLE")
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Same pattern for "CREW" articles, summing TotalNet.
        /// </summary>
        public static decimal CalculateTotalNetCrewArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CREW")
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Same pattern for "TRANSPORT" articles, summing TotalNet.
        /// </summary>
        public static decimal CalculateTotalNetTransportArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "TRANSPORT")
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the string-based sums above, this compares ArticleType against the
        /// Models.Enum.ArticleType.Service instance with ==, not against a Value string.
        /// </summary>
        public static decimal CalculateTotalNetServiceArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType == Models.Enum.ArticleType.Service)
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Same instance comparison as the service sum, here against ArticleType.Stockless.
        /// </summary>
        public static decimal CalculateTotalNetStocklessArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType == Models.Enum.ArticleType.Stockless)
                {
                    result += pos.TotalNet;
                }
            }

            return result;
        }

        /// <summary>
        /// Only positions of PositionType.Article count here. Among them, a position with no
        /// ArticleSummary at all is treated as undefined, as well as one whose type Value is
        /// "UNDEFINED". The gross counterpart CalculateTotalUndefinedArticles has no PositionType
        /// filter, so the two can select different positions.
        /// </summary>
        public static decimal CalculateTotalNetUndefinedArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if(pos.PositionType == Models.Enum.PositionType.Article)
                {
                    if (pos.ArticleSummary == null || (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "UNDEFINED"))
                    {
                        result += pos.TotalNet;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Shows the fee net sum with "N2", which uses the current culture's group and decimal
        /// separators (1234.5 becomes "1,234.50" under en-US). Users without PROCESS/READ_PRICES
        /// get an empty string, not zero.
        /// </summary>
        public string TotalNetFeePositionsColumn
        {
            get
            {
                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    return TotalNetFeePositions.ToString("N2");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Recomputed from Positions on every read; nothing is cached. The value itself is not
        /// gated by the rights check that its Column counterpart applies.
        /// </summary>
        public decimal TotalNetFeePositions
        {
            get
            {
                return CalculateTotalNetFeePositions(this);
            }
        }

        /// <summary>
        /// Gross counterpart of TotalNetFeePositionsColumn, with the same READ_PRICES gate and the
        /// same "N2" formatting.
        /// </summary>
        public string TotalFeePositionsColumn
        {
            get
            {
                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    return TotalFeePositions.ToString("N2");
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Recomputes the gross fee sum from Positions on every read and applies no rights check.
        /// </summary>
        public decimal TotalFeePositions
        {
            get
            {
                return CalculateTotalFeePositions(this);
            }
        }
        
        /// <summary>
        /// Rounds each fee position's TotalNet to 2 places before adding, so the result is a sum of
        /// rounded values. Example: two fees of 0.005 each round to 0.00 under midpoint-to-even,
        /// giving 0, while the unrounded sum would be 0.01.
        /// </summary>
        public static decimal CalculateTotalNetFeePositions(Process process)
        {
            return process.Positions.Where(pos => pos.PositionType == Models.Enum.PositionType.Fee).Sum(pos => Math.Round(pos.TotalNet, 2));
        }

        /// <summary>
        /// Same as the net fee sum but over Total. Again each position is rounded before summing.
        /// </summary>
        public static decimal CalculateTotalFeePositions(Process process)
        {
            return process.Positions.Where(pos => pos.PositionType == Models.Enum.PositionType.Fee).Sum(pos => Math.Round(pos.Total, 2));
        }

        /// <summary>
        /// Gross counterpart of the rental net sum, adding Total instead of TotalNet, with no
        /// rounding.
        /// </summary>
        public static decimal CalculateTotalRentalArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "RENTAL")
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Gross sum for "SELLING" articles; it skips positions without a summary.
        /// </summary>
        public static decimal CalculateTotalSellingArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "SELLING")
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Gross sum for "CONSUMABLE" articles.
        /// </summary>
        public static decimal CalculateTotalConsumableArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CONSUMABLE")
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Gross sum for "CREW" articles.
        /// </summary>
        public static decimal CalculateTotalCrewArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CREW")
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Gross sum for "TRANSPORT" articles.
        /// </summary>
        public static decimal CalculateTotalTransportArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "TRANSPORT")
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Any position without an ArticleSummary counts as undefined here, whatever its
        /// PositionType. This can include fee positions, which the net variant excludes by
        /// requiring PositionType.Article.
        /// </summary>
        public static decimal CalculateTotalUndefinedArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if ( pos.ArticleSummary == null || (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "UNDEFINED"))
                {
                    result += pos.Total;
                }
            }

            return result;
        }

        /// <summary>
        /// Each matching position adds its net discount through
        /// CalculateDiscountValueNetForPosition. That helper returns the new running sum already
        /// rounded, so the result is rounded after every step, not once at the end.
        /// </summary>
        public static decimal CalculateDiscountNetRentalArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "RENTAL" )
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Net discount over "SELLING" articles, accumulated through the same rounding helper.
        /// </summary>
        public static decimal CalculateDiscountNetSellingArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "SELLING" )
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Net discount over "CONSUMABLE" articles.
        /// </summary>
        public static decimal CalculateDiscountNetConsumableArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CONSUMABLE" )
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Net discount over "CREW" articles.
        /// </summary>
        public static decimal CalculateDiscountNetCrewArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CREW" )
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Net discount over "TRANSPORT" articles.
        /// </summary>
        public static decimal CalculateDiscountNetTransportArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "TRANSPORT" )
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Net discount for positions with no summary or an "UNDEFINED" type, again with no
        /// PositionType filter.
        /// </summary>
        public static decimal CalculateDiscountNetUndefinedArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary == null || (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "UNDEFINED"))
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount variant, accumulated via CalculateDiscountValueGrossForPosition, for
        /// "RENTAL" articles.
        /// </summary>
        public static decimal CalculateDiscountRentalArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "RENTAL")
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount for "SELLING" articles.
        /// </summary>
        public static decimal CalculateDiscountSellingArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "SELLING")
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount for "CONSUMABLE" articles.
        /// </summary>
        public static decimal CalculateDiscountConsumableArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CONSUMABLE")
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount for "CREW" articles.
        /// </summary>
        public static decimal CalculateDiscountCrewArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "CREW")
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount for "TRANSPORT" articles.
        /// </summary>
        public static decimal CalculateDiscountTransportArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "TRANSPORT")
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount for positions with no summary or an "UNDEFINED" type.
        /// </summary>
        public static decimal CalculateDiscountUndefinedArticles(Process process)
        {
            decimal result = 0;

            foreach (Position pos in process.Positions)
            {
                if (pos.ArticleSummary == null || (pos.ArticleSummary != null && pos.ArticleSummary.ArticleType.Value == "UNDEFINED"))
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }


        /// <summary>
        /// Net discount over all positions regardless of type. A null process returns 0; the
        /// per-type discount methods have no such null check.
        /// </summary>
        public static decimal CalculateDiscountTotalNet(Process process)
        {
            decimal result = 0;

            if (process != null)
            {
                foreach (Position pos in process.Positions)
                {
                    result = CalculateDiscountValueNetForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Gross discount over all positions. A null process gives 0.
        /// </summary>
        public static decimal CalculateDiscountTotal(Process process)
        {
            decimal result = 0;

            if (process != null)
            {
                foreach(Position pos in process.Positions)
                {
                    result = CalculateDiscountValueGrossForPosition(result, pos);
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the running sum and returns the updated sum. A helper position returns it
        /// unchanged. Otherwise the position's discount is SubtotalIncludingSubPositions minus
        /// TotalNet, and the new sum is rounded to 2 places. Example: subtotal 100 and TotalNet 90
        /// add 10. Per-step rounding can drop small amounts: discounts of 0.004 and 0.004 give
        /// 0.00, then 0.00 again, where one final rounding of 0.008 would give 0.01.
        /// </summary>
        private static decimal CalculateDiscountValueNetForPosition(decimal result, Position pos)
        {
            if (pos.IsHelperPosition)
                return result;

            decimal discValue = 0;
            var discount = pos.Discount;
            var totalNet = pos.TotalNet;
            discValue = pos.SubtotalIncludingSubPositions - totalNet;

            result += discValue;
            return Math.Round(result, 2);
        }

        /// <summary>
        /// Gross twin of the net helper. It uses SubtotalGrossIncludingSubPositions minus Total,
        /// skips helper positions and rounds the running sum after each position.
        /// </summary>
        private static decimal CalculateDiscountValueGrossForPosition(decimal result, Position pos)
        {
            if (pos.IsHelperPosition)
                return result;

            decimal discValue = 0;
            var discount = pos.Discount;
            var total = pos.Total;
            discValue = pos.SubtotalGrossIncludingSubPositions - total;

            result += discValue;
            return Math.Round(result, 2);
        }

        /// <summary>
        /// A null status, or one equal to the current status, leaves everything unchanged.
        /// Re-applying PACKED or CHECKED therefore does not overwrite the earlier timestamp and
        /// user.
        /// </summary>
        public void ChangeStatus(Models.Enum.ProcessStatus status)
        {
            if (status != null)
            {
                if (ProcessStatus != status)
                {
                    // The status is assigned before the switch, so every other value is still
                    // stored, just without a timestamp.
                    ProcessStatus = status;

                    switch (status.Value)
                    {
                        case "PACKED":
                            {
                                // Uses local DateTime.Now, together with the current user from the
                                // global DataCollection instance.
                                this.PackedAtDate = DateTime.Now;
                                this.PackedBy = IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser;
                                break;
                            }

                        case "CHECKED":
                            {
                                // Same stamping as PACKED, but into the Checked fields.
                                this.CheckedAtDate = DateTime.Now;
                                this.CheckedBy = IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser;
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the type's ShortDisplayName, or an empty string when no ProcessType is set.
        /// </summary>
        public string ProcessTypeShortColumn
        {
            get
            {
                string result = string.Empty;

                if(this.ProcessType != null)
                {
                    result = this.ProcessType.ShortDisplayName;
                }

                return result;
            }
        }

        /// <summary>
        /// Filled only when both start and end are set; otherwise it is empty. It shows the start
        /// date once and then two times. Example: start 09:00 and end 17:30 on the same day give
        /// "&lt;date&gt; 09:00 - 17:30" in the configured formats. The end's date is never shown,
        /// even if it differs from the start date.
        /// </summary>
        public string WorkingDayColumn
        {
            get
            {
                string result = string.Empty;

                if(this.WorkingDayStart.HasValue)
                {
                    if(this.WorkingDayEnd.HasValue)
                    {
                        result = string.Format("{0} {1} - {2}", this.WorkingDayStart.Value.ToString(Configuration.DateFormat.ShortDateFormat), this.WorkingDayStart.Value.ToString(Configuration.DateFormat.TimeFormat), this.WorkingDayEnd.Value.ToString(Configuration.DateFormat.TimeFormat));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Assignments go through SetPropertyField with the property name; the getter reads the
        /// backing field directly.
        /// </summary>
        public DateTime? WorkingDayStart
        {
            get { return _workingDayStart; }
            set { SetPropertyField<DateTime?>(ref _workingDayStart, value, nameof(WorkingDayStart)); }
        }

        /// <summary>
        /// Same SetPropertyField pattern as WorkingDayStart.
        /// </summary>
        public DateTime? WorkingDayEnd
        {
            get { return _workingDayEnd; }
            set { SetPropertyField<DateTime?>(ref _workingDayEnd, value, nameof(WorkingDayEnd)); }
        }

        /// <summary>
        /// Prefers the live Project's ToString and falls back to ProjectPrecalculated when Project
        /// is null, which can itself yield null.
        /// </summary>
        public string ProjectColumn
        {
            get
            {
                string result = string.Empty;

                if(this.Project != null)
                {
                    result = this.Project.ToString();
                }
                else
                {
                    result = this.ProjectPrecalculated;
                }

                return result;
            }
            // The setter only writes _dummyColumn. The getter never reads that field, so an
            // assigned value does not change what this property returns.
            set
            {
                _dummyColumn = value;
            }
        }

        /// <summary>
        /// Always returns the precalculated text; setting it writes only _dummyColumn.
        /// </summary>
        public string WorkingDaysColumn
        {
            get
            {
                return this.WorkingDaysPrecalculated;
            }
            set
            {
                _dummyColumn = value;
            }
        }

        /// <summary>
        /// Same live-then-precalculated fallback as ProjectColumn, here for EventProductionType.
        /// </summary>
        public string EventProductionTypeColumn
        {
            get
            {
                string result = string.Empty;

                if(this.EventProductionType != null)
                {
                    result = this.EventProductionType.ToString();
                }
                else
                {
                    result = EventProductionTypePrecalculated;
                }

                return result;
            }
            set
            {
                _dummyColumn = value;
            }
        }

        /// <summary>
        /// Returns 0 both when the user lacks READ_PRICES and when there are no positions. There is
        /// no fallback to SubtotalDiscountedPrecalculated here, unlike the column.
        /// </summary>
        public decimal SubtotalDiscounted
        {
            get
            {
                decimal result = 0;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalDiscounted(this.Positions, this.ProcessDiscount);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// With the right but no positions, this shows SubtotalDiscountedPrecalculated. With
        /// positions it reads SubtotalDiscounted, which repeats the rights check. Without the right
        /// the result is an empty string.
        /// </summary>
        public string SubtotalDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = this.SubtotalDiscounted.ToString("N2");
                    }
                    else
                    {
                        result = this.SubtotalDiscountedPrecalculated.ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Undiscounted subtotal from CalculateSubtotal. It is 0 without the right or without
        /// positions.
        /// </summary>
        public decimal SubtotalNotDiscounted
        {
            get
            {
                decimal result = 0;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotal(this.Positions);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Empty when there are no positions; this column has no precalculated fallback.
        /// </summary>
        public string SubtotalNotDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = this.SubtotalNotDiscounted.ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gross undiscounted subtotal formatted with "N2". It is empty without the right or
        /// without positions.
        /// </summary>
        public string SubtotalNotDiscountedGrossColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalGross(this.Positions).ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The first-day net subtotals here and below follow the same rule: formatted when
        /// positions exist and the right is held, otherwise empty.
        /// </summary>
        public string SubtotalNetFirstDayNotDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalNetFirstDayNotDiscounted(this.Positions).ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Discounted counterpart of the net first-day column.
        /// </summary>
        public string SubtotalNetFirstDayDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalNetFirstDayDiscounted(this.Positions).ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gross first-day subtotal without discount.
        /// </summary>
        public string SubtotalGrossFirstDayNotDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalGrossFirstDayNotDiscounted(this.Positions).ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gross first-day subtotal with discount.
        /// </summary>
        public string SubtotalGrossFirstDayDiscountedColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateSubtotalGrossFirstDayDiscounted(this.Positions).ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The tax is computed from Positions and ProcessDiscount. With the right but no positions,
        /// TaxValuePrecalculated is shown instead.
        /// </summary>
        public string TaxValueColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateTaxValue(this.Positions, this.ProcessDiscount).ToString("N2");
                    }
                    else
                    {
                        result = this.TaxValuePrecalculated.ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Only this column passes DatevRoundingDifferenceCompensation into CalculateTotalValue;
        /// CalculateDebitValue and CalculateCreditValue call it without that argument. With the
        /// right but no positions, TotalPrecalculated is shown.
        /// </summary>
        public string TotalColumn
        {
            get
            {
                string result = string.Empty;

                // bitmask for check rights
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    if (this.Positions != null && this.Positions.Count > 0)
                    {
                        result = CalculateTotalValue(this.Positions, this.ProcessDiscount, DatevRoundingDifferenceCompensation).ToString("N2");
                    }
                    else
                    {
                        result = this.TotalPrecalculated.ToString("N2");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Nullable; it is handed as is to CalculateTotalValue by TotalColumn.
        /// </summary>
        public decimal? DatevRoundingDifferenceCompensation { get; set; }

        public decimal TotalValueDatev { get; set; }
        /// <summary>
        /// Text comes from PricePresentation.GetPricePresentation for the configuration and
        /// IsGrossPrice. The setter only writes _dummyColumn.
        /// </summary>
        public string IsGrossPriceColumn
        {
            get
            {
                return Models.Enum.PricePresentation.GetPricePresentation(Configuration, this.IsGrossPrice).ToString();
            }
            set
            {
                _dummyColumn = value;
            }
        }

        /// <summary>
        /// Zeroes CountedAmount on each position. When Positions is null, nothing happens.
        /// </summary>
        public void ResetPositionsCountedAmount()
        {
            if (Positions != null)
            {
                foreach (Position pos in Positions)
                {
                    pos.CountedAmount = 0;
                }
            }
        }

        /// <summary>
        /// Wraps this process in a one-element list so the list-based ProcessController.AugmentAll
        /// can be reused; summaries passes through, including null.
        /// </summary>
        public void AugmentAll(DataCollection dataCollection, List<ArticleSummary> summaries = null)
        {
            ProcessController.AugmentAll(new List<Process>() { this }, dataCollection, summaries);
        }

        /// <summary>
        /// Keeps the articles whose Hashcode appears in childrenHashcodes, in the order of the
        /// articles list. Duplicates in articles are kept. Each Contains is a linear scan of the
        /// list, so cost grows with articles times hashcodes. Either argument being null throws.
        /// </summary>
        public static List<ArticleSummary> GetContainerChildren(
          List<ArticleSummary> articles,
          List<string> childrenHashcodes)
        {
            return articles.Where<ArticleSummary>(e => childrenHashcodes.Contains(e.Hashcode)).ToList<ArticleSummary>();
        }

        public static Process ConvertFromProcess(
          Config.Configuration configuration,
          DatabaseApi.Adapter.Database client,
          string userHashcode,
          Process source,
          Models.Enum.ProcessVariation targetVariation,
          List<Position> positionsToCopy,
          bool clonePositions = true)
        {
            // flag1 marks conversion into a Letter, which later forces LetterProcess and
            // suppresses position cloning.
            Process process = new Process();
            bool flag1 = targetVariation == Models.Enum.ProcessVariation.Letter;
            bool prepareToOffer = true;
            // Reads as Offer || (Confirmation && source is not an Offer) || Letter; the single |
            // gives the same result on bools. Example: Offer to Confirmation keeps prepareToOffer
            // true and also sets copyPrepareToOffer. Offer to Offer sets it false.
            if ((targetVariation == Models.Enum.ProcessVariation.Offer || targetVariation == Models.Enum.ProcessVariation.Confirmation && source.ProcessVariation != Models.Enum.ProcessVariation.Offer) | flag1)
            {
                prepareToOffer = false;
            }
            bool copyPrepareToOffer = false;
            if (source.ProcessVariation == Models.Enum.ProcessVariation.Offer && targetVariation == Models.Enum.ProcessVariation.Confirmation)
            {
                copyPrepareToOffer = true;
            }
            // Overrides the caller's clonePositions, so a letter never receives cloned positions.
            if (flag1)
            {
                clonePositions = false;
            }
            // Clone fills the new process first. The assignments below run afterwards so they
            // replace whatever Clone wrote for variation, type, source link and date.
            source.Clone(ref process, true, true, true, clonePositions, positionsToCopy, false, prepareToOffer, copyPrepareToOffer, null);
            // Marks the result as a new in-memory object that is not yet stored.
            process.IsStored = false;
            process.IsLoaded = true;
            process.ProcessVariation = targetVariation;
            if (flag1)
            {
                process.ProcessType = Models.Enum.ProcessType.LetterProcess;
            }
            // Links the copy to its source by Hashcode. The IncomingInvoice branch uses the
            // position-level counterpart, SourcePositionHashcode.
            process.SourceProcessHashcode = source.Hashcode;
            // The copy's date becomes local now, not the source's date.
            process.Date = new DateTime?(DateTime.Now);
            // Only the first matching branch runs. The two charter branches test type and target,
            // so a charter receipt note never reaches the generic RECEIPTNOTE branch. ProcessType
            // must be non-null here, since Value is read.
            if (process.ProcessType.Value == "CHARTERPROCESS" && targetVariation.Value == "RECEIPTNOTE")
            {
                foreach (Position position in process.Positions)
                {
                    foreach (ArticleInstance temporaryArticle in position.TemporaryArticles)
                    {
                        // On a charter receipt note, the copied temporary articles are confirmed
                        // on the new process.
                        temporaryArticle.IsConfirmed = true;
                    }
                }
            }
            else if (process.ProcessType.Value == "CHARTERPROCESS" && targetVariation.Value == "RETURNDELIVERY")
            {
                foreach (Position position in process.Positions)
                {
                    // For a charter return delivery, each temporary article moves into
                    // RemovedTemporaryArticles. AddRange must run before Clear, or nothing would
                    // be moved.
                    position.RemovedTemporaryArticles.AddRange(position.TemporaryArticles);
                    // Walks the whole removed list, so entries that were already there are flagged
                    // deleted as well.
                    for (int index = 0; index < position.RemovedTemporaryArticles.Count; ++index)
                    {
                        position.RemovedTemporaryArticles[index].IsDeleted = true;
                    }
                    position.TemporaryArticles.Clear();
                }
            }
            else if (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingInvoice)
            {
                // Writes back into the source: each non-helper copied position looks up its origin
                // by SourcePositionHashcode.
                foreach (Position position in process.Positions)
                {
                    if (!position.IsHelperPosition)
                    {
                        // Positions with no matching source entry are skipped by the null check
                        // below.
                        Position position1 = source.Positions[position.SourcePositionHashcode];
                        if (position1 != null)
                        {
                            // The origin's effective price becomes the new position's SinglePrice.
                            // The origin is marked changed and handed to StoringProcessor right
                            // away, independent of whether the new process is ever stored.
                            position1.EffectiveSinglePrice = new decimal?(position.SinglePrice);
                            position1.HasChanged = true;
                            StoringProcessor.HandleStorable(position1);
                        }
                    }
                }
            }
            else if (source.ProcessVariation == Models.Enum.ProcessVariation.Offer && process.ProcessVariation == Models.Enum.ProcessVariation.Confirmation)
            {
                // Offer to Confirmation resets DisposedQuantity to 0 on every source position. The
                // source is then passed to StoringProcessor immediately.
                source.Positions.ForEach<string, Position>(p => p.DisposedQuantity = 0M);
                StoringProcessor.HandleStorable(source);
                // The CrewBrainExport value is carried over explicitly in this branch.
                process.CrewBrainExport = source.CrewBrainExport;
            }
            else if (targetVariation.Value == "DELIVERYNOTE")
            {
                // For delivery notes, positions are pruned by ArticleDeliveryPositionController.
                // Empty sub groups are removed only when the global setting is enabled.
                ArticleDeliveryPositionController.RemoveUnnecessaryPositions(process);
                if (DataCollection.CurrentInstance.IxriNoSettings.RemoveEmptyPositionSubGroupsInDeliveryNote)
                    ArticleDeliveryPositionController.RemoveEmptyPositionSubGroups(process);
            }
            else if (targetVariation.Value == "RECEIPTNOTE")
            {
                // Reached for non-charter receipt notes only; pruning uses
                // ArticleReceiptController.
                ArticleReceiptController.RemoveUnnecessaryPositions(process);
            }

            // Returns the new process with IsStored false. Only the source-side changes above are
            // handed to StoringProcessor here.
            return process;
        }

        /// <summary>
        /// Positions flagged IgnoreForDelivery are excluded. Each remaining position adds
        /// TotalNetWeight, or TotalGrossWeight when the net weight is exactly zero. Example: net 0
        /// with gross 12 adds 12; net 5 with gross 7 adds 5.
        /// </summary>
        public static decimal CalculateTotalNetWeight(
          IEnumerable<Position> positions)
        {
            decimal num = 0;
            foreach (Position position in positions.Where<Position>(p => !p.IgnoreForDelivery).ToList<Position>())
                num = !(position.TotalNetWeight != 0M) ? num + position.TotalGrossWeight : num + position.TotalNetWeight;
            return num;
        }

        /// <summary>
        /// Sums TotalGrossWeight over positions not flagged IgnoreForDelivery, with no fallback
        /// between values.
        /// </summary>
        public static decimal CalculateTotalGrossWeight(
          IEnumerable<Position> positions)
        {
            decimal num = 0;
            foreach (Position position in positions.Where<Position>(p => !p.IgnoreForDelivery).ToList<Position>())
                num += position.TotalGrossWeight;
            return num;
        }

        /// <summary>
        /// Sums TotalNetVolume over the same positions. Unlike the net weight sum, a zero volume is
        /// not replaced by another value.
        /// </summary>
        public static decimal CalculateTotalNetVolume(
          IEnumerable<Position> positions)
        {
            decimal num = 0;
            foreach (Position position in positions.Where<Position>(p => !p.IgnoreForDelivery).ToList<Position>())
                num += position.TotalNetVolume;
            return num;
        }
    }
}
