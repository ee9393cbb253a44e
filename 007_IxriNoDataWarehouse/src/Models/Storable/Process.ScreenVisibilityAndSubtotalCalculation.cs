/*
 * Decides how a Process is highlighted on the process screen and holds stateless helpers that
 * total a process's positions into subtotals, skonto amounts, tax, gross totals and contribution
 * margins. CalculateProcessScreenVisibility picks one branch from the process type, variation,
 * status and dates, and writes the instance's highlighting flags, color and priority, or, for
 * purchase orders, its background fields. ProcessScreenCalcShowParameter runs
 * CalculateBackgroundColor and then that method. The static calculators keep only positions with
 * ConsiderInTotalCalculation, sum one per-position amount, and apply the process discount as a
 * factor of (100 - discount) / 100. The tax and total helpers group positions by tax rate and
 * round each group to two decimals. The string column properties show precalculated values only to
 * users who hold the PROCESS/READ_PRICES right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing;
using System.Diagnostics;
using IxriNo.DataWarehouse.Controller;
using RenreTra.Common;
using System.Collections;
using System.Windows;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase
    {


        /// <summary>
        /// Only one of the top-level branches runs. A process that matches none of them keeps the
        /// values reset below: not shown and priority 30.
        /// </summary>
        public void CalculateProcessScreenVisibility()
        {
            // HighlightingColor and the background fields are not reset here. A process that
            // matches no branch keeps whatever color those fields held before the call.
            _highlitingIsShown = false;
            HighlightingPriority = 30;

            DateTime? start = null;
            DateTime? end = null;
            // With this setting on and a DeliveryDate present, start and end both equal the
            // delivery date, so the window is a single point in time. Having both values set is
            // enough on its own to enter the date branch for any process type, and they take
            // precedence over the working days.
            if (DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays)
            {
                if (DeliveryDate != null)
                {
                    start = DeliveryDate;
                    end = DeliveryDate;
                }

            }

            //wenn die [Warenausgabe, MontageProzess] am selben Tag enden, dann gelb
            if ((ProcessType == ProcessType.RentalProcess || ProcessType == ProcessType.InstallationProcess || ProcessType == ProcessType.ManufacturingProcess) &&
                ProcessVariation == ProcessVariation.Confirmation && FirstWorkingDay != null && LastWorkingDay != null ||

                // wenn der Fremdleistungsauftrag angepackt werden muss, dann gelb
                ProcessType.Value == "CHARTERPROCESS" && ProcessVariation == ProcessVariation.Order && FirstWorkingDay != null && LastWorkingDay != null
                || (start != null && end != null))
            {
                // Because && binds tighter than ||, the branch above is entered on any of three
                // conditions: a rental, installation or manufacturing confirmation with both
                // working days; a charter order with both working days; or a start and end taken
                // from the delivery date.
                DateTime startDateTime = DateTime.MinValue;
                DateTime endDateTime = DateTime.MinValue;
                // When start is null, the branch was entered through one of the working-day
                // conditions, and both of those require FirstWorkingDay and LastWorkingDay to be
                // non-null. That guarantees the casts in the else part succeed.
                if (start != null && end != null)
                {
                    startDateTime = (DateTime)start;
                    endDateTime = (DateTime)end;
                }
                else
                {
                    startDateTime = (DateTime)FirstWorkingDay;
                    endDateTime = (DateTime)LastWorkingDay;
                }


                #region Open_Process_Switch
                // For open statuses, only the start matters. A start already passed gives d24242
                // with priority 20. A start 2 days ahead falls within 3 days and gives d47e38. A
                // start 10 days ahead gives eeeeee, shown. A start 20 days ahead gives eeeeee,
                // hidden. The last three cases keep priority 30.
                if (ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                {
                    //Abgelaufen
                    if (startDateTime < DateTime.Now)
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_d24242;
                        HighlightingPriority = 20;
                    }
                    //In den nächsten drei Tagen
                    else if (startDateTime <= DateTime.Now.AddDays(3))
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_d47e38;
                    }
                    //In den nächsten 14 Tagen
                    else if (startDateTime <= DateTime.Now.AddDays(14))
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_eeeeee;
                    }
                    //Ansonsten
                    else if (startDateTime > DateTime.Now.AddDays(14))
                    {
                        // This condition is the exact complement of the previous one, so every
                        // open process lands in one of these four cases.
                        _highlitingIsShown = false;
                        HighlightingColor = Color_eeeeee;
                    }

                }
                #endregion
                #region Delivered_Process_Switch
                else if (ProcessStatus.ProcessScreenGetDeliveredStati().Contains(ProcessStatus?.Value))
                {
                    //In den nächsten 24 Stunden
                    if (endDateTime <= DateTime.Now.AddDays(1) && endDateTime > DateTime.Now)
                    {
                        // The 24-hour test comes before the in-period test. A delivered process
                        // ending 6 hours from now is therefore highlighted eccc1d even though it
                        // is still running.
                        _highlitingIsShown = true;
                        HighlightingColor = Color_eccc1d;
                    }
                    //Noch im Zeitraum
                    else if (startDateTime <= DateTime.Now && endDateTime >= DateTime.Now)
                    {
                        // The color is left unchanged here, so it keeps whatever value it had
                        // before the call.
                        _highlitingIsShown = false;
                    }
                    //Abgelaufen
                    else if (endDateTime < DateTime.Now)
                    {
                        // Partial return is tested first, so it wins if both return flags are set.
                        // An ended process with nothing returned gets d24242 with priority 20.
                        if (RentalArticlesPartialReturned)
                        {
                            _highlitingIsShown = true;
                            HighlightingColor = Color_b531a1;
                            HighlightingPriority = 10;
                        }
                        else if (RentalArticlesFullyReturned)
                        {
                            _highlitingIsShown = false;
                        }
                        else
                        {
                            _highlitingIsShown = true;
                            HighlightingColor = Color_d24242;
                            HighlightingPriority = 20;
                        }
                    }
                }
                #endregion
                #region Other_Process_Switch
                else if (endDateTime < DateTime.Now)
                {
                    // Statuses that are neither open nor delivered are hidden once the end has
                    // passed. If the end has not passed, they keep the reset values.
                    _highlitingIsShown = false;
                    return;
                }
                #endregion
            }

            #region SellingProcess
            else if (ProcessType == ProcessType.SellingProcess)
            {
                // Selling processes are never shown as highlighted, but their priority still
                // varies: delivery today gives 20, delivery on any other day gives 10, and no
                // DeliveryDate leaves the reset value of 30.
                _highlitingIsShown = false;
                HighlightingColor = Color_eeeeee;
                if (this.DeliveryDate != null && this.DeliveryDate.Value.Date == DateTime.Today)
                {
                    HighlightingPriority = 20;
                }
                else if (this.DeliveryDate != null && this.DeliveryDate.Value.Date != DateTime.Today)
                {
                    HighlightingPriority = 10;
                }
                else if (this.DeliveryDate != null)
                {
                    HighlightingPriority = 0;
                }

            }
            #endregion
            #region Service Process
            else if (ProcessType == ProcessType.ServiceProcess && (ProcessVariation == ProcessVariation.Offer || ProcessVariation == ProcessVariation.Confirmation))
            {
                //In den letzten 5 Tagen getätigt
                if (Changed >= DateTime.Now.AddDays(-5))
                {
                    //Zurückgestellt
                    if (ProcessStatus == ProcessStatus.Waiting)
                    {
                        // A waiting service process gets d47e38 whatever its age. An active one
                        // gets eccc1d if Changed is within the last 5 days and d24242 if it is
                        // older.
                        _highlitingIsShown = true;
                        HighlightingColor = Color_d47e38;
                    }
                    //Aktiv
                    else
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_eccc1d;
                    }
                }
                //Länger als 5 Tage her
                else if (Changed < DateTime.Now.AddDays(-5))
                {
                    //Zurückgestellt
                    if (ProcessStatus == ProcessStatus.Waiting)
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_d47e38;
                    }
                    //Aktiv
                    else
                    {
                        _highlitingIsShown = true;
                        HighlightingColor = Color_d24242;

                    }
                }
                else
                {
                    // Reached only when neither comparison on Changed holds.
                    _highlitingIsShown = false;
                    HighlightingColor = Color_eeeeee;
                }
            }
            #endregion

            else if (ProcessType == ProcessType.PurchaseProcess && ProcessVariation == ProcessVariation.Order)
            {
                // Purchase orders use the background fields instead of the foreground color. The
                // checks run in a fixed order and each match returns at once, so the first match
                // wins. For example, an order with a broken article stays d47e38 even if it is
                // finished.
                if (AtLeastOneBrokenArticle)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d47e38;
                    return;
                }
                if (OrderDeliveryDateExceeded == true && ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_eccc1d;
                    return;
                }
                // A finished order that was completely received gets 7cd54c. A finished order that
                // was not completely received gets b531a1.
                if (OrderCompletelyReceived == true && ProcessStatus == ProcessStatus.Finished)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_7cd54c;
                    return;
                }
                if (OrderCompletelyReceived == false && ProcessStatus == ProcessStatus.Finished)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_b531a1;
                    return;
                }
                if (OrderDeliveryDateExceeded == true && ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d24242;
                    return;
                }
                // An order matching no check gets its background hidden and set to 000000.
                _highlitingBackGroundIsShown = false;
                HighlightingBackColor = Color_000000;
                return;

            }
        }

        /// <summary>
        /// The order of the two calls matters where they touch the same fields. Anything
        /// CalculateProcessScreenVisibility sets, such as the background fields for purchase
        /// orders, is what remains afterwards.
        /// </summary>
        public void ProcessScreenCalcShowParameter()
        {
            //Calculate Highlightning Cards

            CalculateBackgroundColor();

            CalculateProcessScreenVisibility();

        }

        /// <summary>
        /// Joins the type display name, variation display name, EventName and Identifier with
        /// single spaces. A separator is added only when the builder is non-empty and does not
        /// already end in a space, so missing parts never produce a leading or doubled space.
        /// Example: type "Rental" with nothing else set yields "Rental " with one trailing space.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (this.ProcessType != null)
            {
                sb.Append(this.ProcessType.DisplayName);
            }
            if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
            {
                sb.Append(" ");
            }
            if (this.ProcessVariation != null)
            {
                sb.Append(this.ProcessVariation.DisplayName);
            }
            if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
            {
                sb.Append(" ");
            }
            if (!String.IsNullOrEmpty(this.EventName))
            {
                sb.Append(this.EventName);
            }
            if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
            {
                sb.Append(" ");
            }
            if (!String.IsNullOrEmpty(this.Identifier))
            {
                sb.Append(this.Identifier);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the <see cref="Identifier"/> and the <see cref="EventName"/>.
        /// </summary>
        /// <value>
        /// The identifier and event name.
        /// </value>
        public string IdentifierAndEventName
        {
            get
            {
                // Interpolation renders a null part as empty, so a missing Identifier yields " | "
                // followed by the event name.
                return $"{Identifier} | {EventName}";
            }
        }



        /// <summary>
        /// Gets a <see cref="List{T}"/> that contains this <see cref="Process"/> instance.
        /// </summary>
        public List<Process> ToList()
        {
            return new List<Process> { this };
        }

        /// <summary>
        /// Returns the skonto as a negative amount, since total * (100 - skonto) / 100 - total
        /// equals -total * skonto / 100. Example: a skontoable gross of 200 with skonto 2 gives 196
        /// - 200 = -4. The result is not rounded.
        /// </summary>
        public static decimal CalculateSkontoValueGross(IEnumerable<Position> positions, decimal processDiscount, decimal skonto)
        {
            decimal totalGross = 0;

            totalGross = CalculateSkontoableValueGross(positions, processDiscount);

            return totalGross * ((100 - skonto) / 100) - totalGross;
        }
        /// <summary>
        /// Same calculation as the gross version, but based on the net skontoable value.
        /// </summary>
        public static decimal CalculateSkontoValueNet(IEnumerable<Position> positions, decimal processDiscount, decimal skonto)
        {
            decimal totalNet = 0;

            totalNet = CalculateSkontoableValueNet(positions, processDiscount);

            return totalNet * ((100 - skonto) / 100) - totalNet;
        }

        /// <summary>
        /// Sums Total over positions that are both skonto-eligible and counted in totals, then
        /// applies the process discount. Example: 100 + 50 with a 10 percent discount gives 135.
        /// Null or empty input yields 0.
        /// </summary>
        public static decimal CalculateSkontoableValueGross(IEnumerable<Position> positions, decimal processDiscount)
        {
            decimal totalGross = 0;

            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.Skonto && position.ConsiderInTotalCalculation)
                    {
                        totalGross += position.Total;
                    }
                }

            }

            totalGross *= (100 - processDiscount) / 100;

            return totalGross;
        }
        /// <summary>
        /// Like the gross version this sums only skonto positions counted in the totals, then
        /// applies the process discount.
        /// </summary>
        public static decimal CalculateSkontoableValueNet(IEnumerable<Position> positions, decimal processDiscount)
        {
            decimal totalNet = 0;

            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.Skonto && position.ConsiderInTotalCalculation)
                    {
                        // Uses TotalNet where the gross version uses Total.
                        totalNet += position.TotalNet;
                    }
                }

            }

            totalNet *= (100 - processDiscount) / 100;

            return totalNet;
        }

        /// <summary>
        /// Sums TotalNet over counted positions. When a discount is given, the sum is rounded to
        /// two decimals before the discount is applied, and the result is rounded again.
        /// decimal.Round rounds half to even by default. Example: 100.125 rounds to 100.12, and
        /// with a 5 percent discount 95.114 becomes 95.11.
        /// </summary>
        public static decimal CalculateSubtotalDiscounted(IEnumerable<Position> positions, decimal? processDiscount = null)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.TotalNet;
                    }
                }

                if (processDiscount.HasValue)
                {
                    subtotal = decimal.Round(subtotal, 2) * ((100 - processDiscount.Value) / 100);
                }
            }

            return decimal.Round(subtotal, 2);
        }

        /// <summary>
        /// Returns the discounted subtotal minus the undiscounted one, which is negative for a
        /// positive discount. Example: 200 with 10 percent gives 180 - 200 = -20.
        /// </summary>
        public static decimal CalculateSubtotalDiscountedProcessDiscountDiff(IEnumerable<Position> positions, decimal processDiscount)
        {
            var discounted = CalculateSubtotalDiscounted(positions);
            var discountedProcessDiscount = CalculateSubtotalDiscounted(positions, processDiscount);

            return discountedProcessDiscount - discounted;
        }

        /// <summary>
        /// Sums SubtotalIncludingSubPositions over counted positions, with no discount and no
        /// rounding. Null or empty input yields 0.
        /// </summary>
        public static decimal CalculateSubtotal(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.SubtotalIncludingSubPositions;
                    }
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Sums SubtotalGross over counted positions, with no discount and no rounding.
        /// </summary>
        public static decimal CalculateSubtotalGross(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.SubtotalGross;
                    }
                }
            }

            return subtotal;
        }

       




        /// <summary>
        /// Starts from the discounted, rounded subtotal and subtracts every cost passed in.
        /// Example: 180 - 100 purchasing - 20 expenditures - 10 personnel = 50.
        /// </summary>
        public static decimal CalculateCalculatedContributionMarge(IEnumerable<Position> positions, decimal processDiscount, decimal purchasingPrice, decimal expenditures, decimal personnelCosts)
        {
            var calcSubtotal = CalculateSubtotalDiscounted(positions, processDiscount);

            return calcSubtotal - purchasingPrice - expenditures - personnelCosts;
        }

        /// <summary>
        /// Expresses the margin as a percentage of the same discounted subtotal, without rounding.
        /// Example: 50 / 180 * 100 is about 27.78. A zero subtotal returns 0, which avoids the
        /// DivideByZeroException that decimal division would throw.
        /// </summary>
        public static decimal CalculateCalculatedContributionMargeFactor(IEnumerable<Position> positions, decimal processDiscount, decimal purchasingPrice, decimal expenditures, decimal personnelCosts)
        {
            decimal contributionMargeFactor = default(decimal);

            var subtotal = CalculateSubtotalDiscounted(positions, processDiscount);
            var contributionMarge = CalculateCalculatedContributionMarge(positions, processDiscount, purchasingPrice, expenditures, personnelCosts);

            if (subtotal != decimal.Zero)
            {
                contributionMargeFactor = (contributionMarge / subtotal) * 100;
            }

            return contributionMargeFactor;
        }

        /// <summary>
        /// Like the calculated margin, but subtracts only the purchasing price.
        /// </summary>
        public static decimal CalculateContributionMarge(IEnumerable<Position> positions, decimal processDiscount, decimal purchasingPrice)
        {
            var calcSubtotal = CalculateSubtotalDiscounted(positions, processDiscount);

            return calcSubtotal - purchasingPrice;
        }

        /// <summary>
        /// A zero subtotal returns 0 instead of dividing. Example: a subtotal of 200 with a margin
        /// of 80 gives 40.
        /// </summary>
        public static decimal CalculateContributionMargeFactor(IEnumerable<Position> positions, decimal processDiscount, decimal purchasingPrice)
        {
            decimal contributionMargeFactor = default(decimal);

            var subtotal = CalculateSubtotalDiscounted(positions, processDiscount);
            var contributionMarge = CalculateContributionMarge(positions, processDiscount, purchasingPrice);

            if (subtotal != decimal.Zero)
            {
                contributionMargeFactor = (contributionMarge / subtotal) * 100;
            }

            return contributionMargeFactor;
        }

        /// <summary>
        /// Unlike the sibling sums, this one also skips positions marked IsDeleted. The result is
        /// not rounded.
        /// </summary>
        public static decimal CalculateSubtotalNetFirstDayDiscounted(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation && !position.IsDeleted)
                    {
                        subtotal += position.SubtotalNetFirstDayDiscounted;
                    }
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Sums SubtotalNetFirstDayNotDiscounted over counted positions, with no discount and no
        /// rounding.
        /// </summary>
        public static decimal CalculateSubtotalNetFirstDayNotDiscounted(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.SubtotalNetFirstDayNotDiscounted;
                    }
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Sums SubtotalGrossFirstDayDiscounted over counted positions, with no rounding.
        /// </summary>
        public static decimal CalculateSubtotalGrossFirstDayDiscounted(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.SubtotalGrossFirstDayDiscounted;
                    }
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Sums SubtotalGrossFirstDayNotDiscounted over counted positions, with no rounding.
        /// </summary>
        public static decimal CalculateSubtotalGrossFirstDayNotDiscounted(IEnumerable<Position> positions)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation)
                    {
                        subtotal += position.SubtotalGrossFirstDayNotDiscounted;
                    }
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Same rounding and discount steps as CalculateSubtotalDiscounted, applied only to counted
        /// positions whose BillingType equals the one given.
        /// </summary>
        public static decimal CalculateSubtotalByBillingType(IEnumerable<Position> positions, BillingType billingType, decimal? processDiscount = null)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    if (position.ConsiderInTotalCalculation && position.BillingType == billingType)
                    {
                        subtotal += position.TotalNet;
                    }
                }

                if (processDiscount.HasValue)
                {
                    subtotal = decimal.Round(subtotal, 2) * ((100 - processDiscount.Value) / 100);
                }
            }

            return decimal.Round(subtotal, 2);
        }

        /// <summary>
        /// Filters by billing type and then delegates, so the delegate's rules also apply: counted
        /// and not deleted. The discount is applied after rounding to two decimals, but the final
        /// value is returned without a further rounding. Example: 33.333 becomes 33.33, and with a
        /// 10 percent discount 29.997 is returned.
        /// </summary>
        public static decimal CalculateSubtotalByBillingTypeFirstDay(IEnumerable<Position> positions, BillingType billingType, decimal? processDiscount = null)
        {
            decimal subtotal = 0;
            if (positions != null && positions.Count() > 0)
            {
                subtotal = CalculateSubtotalNetFirstDayDiscounted(positions.Where(p => p.BillingType == billingType).ToList());

                if (processDiscount.HasValue)
                {
                    subtotal = decimal.Round(subtotal, 2) * ((100 - processDiscount.Value) / 100);
                }
            }

            return subtotal;
        }

        /// <summary>
        /// Every column property below follows this pattern. The user right is checked on each
        /// read. A permitted user gets the precalculated value formatted with "N2", meaning two
        /// decimals with the current culture's group separators. Anyone else gets an empty string.
        /// </summary>
        public String SubtotalFlatRateColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRatePrecalculated.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateWithoutProcessDiscountColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateWithoutProcessDiscountPrecalculated.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateFirstDayColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateFirstDayPrecalculated.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateWithoutProcessDiscountFirstDayColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRatePrecalculatedNormalized.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateWithoutProcessDiscountNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateWithoutProcessDiscountPrecalculatedNormalized.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateFirstDayNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateFirstDayPrecalculatedNormalized.ToString("N2");

                }
                return output;
            }
        }

        public String SubtotalFlatRateWithoutProcessDiscountFirstDayNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculatedNormalized.ToString("N2");

                }
                return output;
            }
        }

        /// <summary>
        /// Same pattern as the flat-rate columns, applied to the precalculated normal subtotals.
        /// </summary>
        public String SubtotalNormalColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalPrecalculated.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalWithoutProcessDiscountColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalWithoutProcessDiscountPrecalculated.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalFirstDayColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalFirstDayPrecalculated.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalWithoutProcessDiscountFirstDayColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalPrecalculatedNormalized.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalWithoutProcessDiscountNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalWithoutProcessDiscountPrecalculatedNormalized.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalFirstDayNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalFirstDayPrecalculatedNormalized.ToString("N2");
                }
                return output;
            }
        }

        public String SubtotalNormalWithoutProcessDiscountFirstDayNormalizedColumn
        {
            get
            {
                string output = string.Empty;

                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SubtotalNormalWithoutProcessDiscountFirstDayPrecalculatedNormalized.ToString("N2");
                }
                return output;
            }
        }





        /// <summary>
        /// Groups counted positions by tax rate, treating a null Tax as rate 0. For each group, the
        /// first-day discounted net sum is discounted and rounded, then taxed and rounded again.
        /// Example: 19 percent on 100 with a 10 percent discount gives 90.00 and a tax of 17.10; 7
        /// percent on 50 gives 45.00 and 3.15; the total is 20.25.
        /// </summary>
        public static decimal CalculateSubtotalTaxValueFirstDay(IEnumerable<Position> positions, decimal processDiscount)
        {
            decimal taxTotal = 0;

            if (positions != null && positions.Count() > 0)
            {
                foreach (var group in positions.Where(p => p.ConsiderInTotalCalculation).ToLookup(p => p.Tax != null ? p.Tax.Value : decimal.Zero))
                {
                    decimal value = decimal.Round(group.Sum(p => p.SubtotalNetFirstDayDiscounted) * ((100 - processDiscount) / 100), 2);

                    taxTotal += decimal.Round(value * (group.Key / 100), 2);
                }
            }

            return taxTotal;
        }

        /// <summary>
        /// timeTrackings must not be null, because Enumerable.Sum throws ArgumentNullException on a
        /// null source. An empty sequence yields 0.
        /// </summary>
        public static decimal CalculateSubtotalPersonnelCosts(IEnumerable<TimeTracking> timeTrackings)
        {
            return timeTrackings.Sum(tt => tt.CostsTotal);
        }

        /// <summary>
        /// Same per-rate grouping and rounding as the first-day tax, but based on TotalNet.
        /// Rounding each rate group separately can differ by cents from taxing the whole sum at
        /// once.
        /// </summary>
        public static decimal CalculateTaxValue(IEnumerable<Position> positions, decimal processDiscount)
        {
            decimal taxTotal = 0;

            if (positions != null && positions.Count() > 0)
            {
                foreach (var group in positions.Where(p => p.ConsiderInTotalCalculation).ToLookup(p => p.Tax != null ? p.Tax.Value : decimal.Zero))
                {
                    decimal value = decimal.Round(group.Sum(p => p.TotalNet) * ((100 - processDiscount) / 100), 2);

                    taxTotal += decimal.Round(value * (group.Key / 100), 2);
                }
            }

            return taxTotal;
        }

        /// <summary>
        /// Rounds each rate group's discounted net, then that group's gross as net * (1 + rate /
        /// 100). The optional compensation is added before the final rounding. Example: 90.00 at 19
        /// percent is 107.10, and 45.00 at 7 percent is 48.15, giving 155.25; a compensation of
        /// 0.01 makes it 155.26.
        /// </summary>
        public static decimal CalculateTotalValue(IEnumerable<Position> positions, decimal processDiscount, decimal? datevRoundingDifferenceCompensation = null)
        {
            decimal total = 0;

            if (positions != null && positions.Count() > 0)
            {
                foreach (var group in positions.Where(p => p.ConsiderInTotalCalculation).ToLookup(p => p.Tax != null ? p.Tax.Value : decimal.Zero))
                {
                    decimal net = decimal.Round(group.Sum(p => p.TotalNet) * ((100 - processDiscount) / 100), 2);

                    total += decimal.Round(net * (decimal.One + (group.Key / 100)), 2);
                }
            }

            if (datevRoundingDifferenceCompensation.HasValue)
            {
                total += datevRoundingDifferenceCompensation.Value;
            }

            return decimal.Round(total, 2);
        }

        /// <summary>
        /// Returns true for outgoing documents (selling, rental, installation, manufacturing,
        /// service) that are an uncancelled invoice, a cancelled credit note or a
        /// CancelledCreditNote. It also returns true for incoming documents (charter, purchase,
        /// service) that are a cancelled incoming invoice, an uncancelled incoming credit note or a
        /// CancelledIncomingInvoice. ServiceProcess appears in both lists. Example: an uncancelled
        /// rental invoice gives true, while the same invoice cancelled gives false.
        /// </summary>
        public static bool CheckIfIsDebitValue(ProcessType processType, ProcessVariation processVariation, bool isCancelled)
        {
            if (processType.In(ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess) &&
                (processVariation == ProcessVariation.Invoice && !isCancelled || processVariation == ProcessVariation.CreditNote && isCancelled || processVariation == ProcessVariation.CancelledCreditNote))
            {

                return true;
            }
            else if (processType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess, ProcessType.ServiceProcess) &&
                (processVariation == ProcessVariation.IncomingInvoice && isCancelled || processVariation == ProcessVariation.IncomingCreditNote && !isCancelled || processVariation == ProcessVariation.CancelledIncomingInvoice))
            {
                return true;
            }

            return false;
        }
    }
}
