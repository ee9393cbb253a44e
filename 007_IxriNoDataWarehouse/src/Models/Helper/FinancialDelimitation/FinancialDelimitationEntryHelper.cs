/*
 * Represents one row of an availability group. It wraps a Position and exposes labels and tooltips
 * derived from it, alongside values that GetFinancialDelimitationMonthHelper computes and sets:
 * amount, proportional factor and dates, proportional net, margins and the month flag. Derived
 * figures such as NetTotal, TotalDays and PurchasingPriceTotal are recomputed on each read and
 * fall back to 0 when Position is null, as on placeholder rows. Labels format dates as dd.MM.yyyy
 * and money as N2, and TruncateText shortens long texts.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation
{
    public class FinancialDelimitationEntryHelper
    {
        public FinancialDelimitationAvailabilityGroupResultHelper FinancialDelimitationAvailabilityGroupResultHelper { get; set; }
        public Position Position { get; set; }
        /// <summary>
        /// Null for placeholder rows, because they have no Position.
        /// </summary>
        public ArticleSummary ArticleSummary => Position?.ArticleSummary;

        public string LabelAmount
        {
            get
            {
                // Null rather than empty when there is no Position.
                return Position?.ChargedAmount.ToString();
            }
        }

        public string LabelArticleSummary
        {
            get
            {
                var labelArticleSummary = GetLabelArticleSummary();
                // This truncated text is also the sort key used in the controller. For example, a
                // 15-character name becomes its first 10 characters plus "..".
                labelArticleSummary = TruncateText(labelArticleSummary, 12);

                return labelArticleSummary;
            }

        }

        public bool IsPlaceholder { get; set; }

        /// <summary>
        /// Falls back from the short name to the common name. For a placeholder, the translated
        /// NoEntryMessage replaces either one.
        /// </summary>
        private string GetLabelArticleSummary()
        {
            var label = ArticleSummary?.Shortname;
            if (string.IsNullOrEmpty(label))
            {
                label = ArticleSummary?.CommonName;
            }

            if (IsPlaceholder)
            {
                label = DataCollection.CurrentInstance.GetTranslation("NoEntryMessage");
            }

            return label;
        }

        public string ToolTipArticleSummary => GetLabelArticleSummary();

        public string LabelConfirmationIdentifier
        {
            get
            {
                return Position?.Process?.Identifier;
            }

        }

        public string ToolTipConfirmationIdentifier => Position?.Process?.Person?.DeliveryInformation;

        public string LabelConfirmationCustomer
        {
            get
            {
                // Shortened to 25 characters; the full company name stays available in the
                // tooltip.
                return TruncateText(Position?.Process?.Person?.Company, 25);
            }

        }

        public string ToolTipConfirmationCustomer => Position?.Process?.Person?.Company;

        public decimal? AmountDynamicUnit { get; set; }

        /// <summary>
        /// Empty string without a Position, but null when the position has no dynamic unit.
        /// </summary>
        public string DynamicUnit
        {
            get
            {
                var dynamicUnit = "";
                if (Position != null)
                {
                    // DynamicUnit may be missing even when Position is set.
                    dynamicUnit = Position?.DynamicUnit?.ShortName;
                }

                return dynamicUnit;
            }

        }

        /// <summary>
        /// Empty when no amount is set. The unit is appended only when known, so an amount of 3
        /// with unit "h" reads "3 h" and without a unit reads "3".
        /// </summary>
        public string LabelAmountDynamicUnit
        {

            get
            {
                var labelAmountDynamicUnit = "";
                if (AmountDynamicUnit.HasValue)
                {
                    labelAmountDynamicUnit = AmountDynamicUnit.ToString();
                    if (!string.IsNullOrEmpty(DynamicUnit))
                    {
                        labelAmountDynamicUnit = $"{AmountDynamicUnit} {DynamicUnit}";
                    }

                }

                return labelAmountDynamicUnit;
            }
        }

        public string LabelFirstWorkingDayTotal
        {
            get
            {
                return Position?.FirstWorkingDay?.Date.ToString("dd.MM.yyyy");
            }

        }

        public string LabelLastWorkingDayTotal
        {
            get
            {
                return Position?.LastWorkingDay?.Date.ToString("dd.MM.yyyy");
            }

        }

        /// <summary>
        /// Null when Position is null.
        /// </summary>
        public string LabelFactorTotal => Position?.DayFactor.ToString();

        public decimal NetTotal
        {
            get
            {
                decimal total = 0;
                if (Position?.TotalNet != null)
                {
                    total = Position.TotalNet;
                }

                return total;
            }
        }

        public string LabelNetTotal
        {
            get
            {
                return NetTotal.ToString("N2");
            }
        }

        public string LabelNotBilledNetTotal
        {

            get
            {
                return GetLabelNotBilledNetTotal();
            }

        }

        /// <summary>
        /// Shows the whole process's not-invoiced net, so every row of the same process repeats it.
        /// The result is empty unless that total is positive.
        /// </summary>
        private string GetLabelNotBilledNetTotal()
        {
            var result = "";
            if (Position != null && Position.Process != null)
            {
                var total = Position.Process.TotalNotInvoicedNetPrecalculated;
                if (total != null && total > 0)
                {
                    total = Position.Process.TotalNotInvoicedNetPrecalculated;
                    result = total.Value.ToString("N2");
                }

            }

            return result;
        }

        public string ToolTipNotBilledNetTotal
        {
            get
            {
                return GetToolTipNotBilledNetTotal();
            }
        }

        /// <summary>
        /// The payment name appears only under the same condition as the not-invoiced label, so the
        /// tooltip and the label show together.
        /// </summary>
        private string GetToolTipNotBilledNetTotal()
        {
            string result = null;

            if (Position != null && Position.Process != null)
            {
                var total = Position.Process.TotalNotInvoicedNetPrecalculated;
                if (total != null && total > 0)
                {
                    result = Position.Process.Payment?.Name;
                }
            }

            return result;
        }

        /// <summary>
        /// Clamped start returned by CalculateDurationAndDelimitation.
        /// </summary>
        public DateTime? FirstWorkingDayProportionally { get; set; }
        public string LabelFirstWorkingDayProportionally
        {
            get
            {
                string result = "";
                if (FirstWorkingDayProportionally.HasValue)
                {
                    result = FirstWorkingDayProportionally.Value.Date.ToString("dd.MM.yyyy");
                }

                return result;
            }
        }

        /// <summary>
        /// Clamped end, which may be the 1st of the following month.
        /// </summary>
        public DateTime? LastWorkingDayProportionally { get; set; }
        public string LabelLastWorkingDayProportionally
        {
            get
            {
                string result = "";
                if (LastWorkingDayProportionally.HasValue)
                {
                    result = LastWorkingDayProportionally.Value.Date.ToString("dd.MM.yyyy");
                }

                return result;
            }
        }

        /// <summary>
        /// Date difference between the last and first working day. For example, the 1st to the 10th
        /// gives 9, a single day gives 1, and a missing day gives 0. A last day before the first
        /// yields a negative value, which makes the controller's proportional net 0.
        /// </summary>
        public double TotalDays
        {
            get
            {
                var total = 0D;

                if (Position != null)
                {
                    if (Position.LastWorkingDay.HasValue)
                    {
                        if (Position.FirstWorkingDay.HasValue)
                        {
                            total = (Position.LastWorkingDay.Value.Date - Position.FirstWorkingDay.Value.Date).TotalDays;
                        }
                    }

                    if ((total == -1 || total == 0) && Position.LastWorkingDay.HasValue && Position.FirstWorkingDay.HasValue)
                    {
                        // Both days are known to have a value here.
                        // If a day is missing, total stays 0.
                        if (Position.LastWorkingDay.Value.Date == Position.FirstWorkingDay.Value.Date)
                        {
                            total = 1;
                        }
                    }
                }


                return total;
            }
        }
        public string LabelTotalDays => TotalDays.ToString();

        /// <summary>
        /// Days inside the delimitation month; entries with 0 are filtered out unless they are
        /// placeholders.
        /// </summary>
        public decimal ProportionalFactor { get; set; }

        public string LabelFactorProportionally
        {
            get
            {
                return ProportionalFactor.ToString();
            }
        }

        public decimal NetProportionally { get; set; }

        public string LabelNetProportionally
        {
            get
            {
                return NetProportionally.ToString("N2");
            }
        }

        /// <summary>
        /// Net per unit of DayFactor, for example 300 over a factor of 3 gives 100. It is 0 when
        /// there is no position or the factor is not positive.
        /// </summary>
        public decimal NetPricePerDayFactor
        {
            get
            {
                var factor = 0m;

                if (Position != null && Position.DayFactor > 0)
                {
                    factor = NetTotal / Position.DayFactor;
                }



                return factor;
            }


        }
        public string LabelNetPricePerDayFactor => NetPricePerDayFactor.ToString("N2");

        /// <summary>
        /// Divides the per-day-factor price by the amount, for example 100 with amount 4 gives 25.
        /// It is 0 when the amount is missing or not positive.
        /// </summary>
        public decimal NetPricePerDayFactorPerDynamicUnit
        {
            get
            {
                var total = 0m;
                if (AmountDynamicUnit != null && AmountDynamicUnit > 0)
                {
                    total = NetPricePerDayFactor / AmountDynamicUnit.Value;
                }

                return total;
            }
        }

        public string LabelNetPricePerDayFactorPerDynamicUnit => NetPricePerDayFactorPerDynamicUnit.ToString("N2");

        /// <summary>
        /// Set by the controller. It controls whether the purchasing price is subtracted from the
        /// proportional margin and whether it is shown.
        /// </summary>
        public bool CostsFallinDelimitationMonth { get; set; }

        public decimal PurchasingPriceTotal
        {
            get
            {
                decimal total = 0;
                if (Position?.PurchasingPriceNormalizedTotal != null)
                {
                    total = Position.PurchasingPriceNormalizedTotal;
                }

                return total;
            }
        }

        /// <summary>
        /// Empty unless the costs fall in this month and the price is positive. This matches the
        /// only case in which the proportional margin subtracts the price.
        /// </summary>
        public string LabelPurchasingPriceTotal
        {
            get
            {
                var result = "";
                if (CostsFallinDelimitationMonth && PurchasingPriceTotal > 0)
                {
                    return PurchasingPriceTotal.ToString("N2");
                }

                return result;
            }
        }

        public decimal ContributionMargeTotal { get; set; }
        public string LabelContributionMargeTotal => ContributionMargeTotal.ToString("N2");

        public decimal ContributionMargeProportionally { get; set; }
        public string LabelContributionMargeProportionally => ContributionMargeProportionally.ToString("N2");

        public string LabelEventName
        {
            get
            {
                // Shortened to 28 characters; the full name is in ToolTipEventName.
                return TruncateText(Position?.Process?.EventName, 28);
            }

        }

        public string ToolTipEventName => Position?.Process?.EventName;

        /// <summary>
        /// Null or empty input gives an empty string. Longer text keeps maxLength - 2 characters
        /// plus "..", so the result is exactly maxLength long. For example, 15 characters at a
        /// maximum of 12 become 10 characters plus "..".
        /// </summary>
        private string TruncateText(string text, int maxLength)
        {
            string newText = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                if (text.Length <= maxLength)
                {
                    newText = text;
                }
                else
                {
                    newText = text.Substring(0, maxLength - 2) + "..";
                }
            }

            return newText;
        }
    }
}
