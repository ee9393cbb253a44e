using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Calculates late payment interest on a 365-day year and keeps the inputs and results of the
    /// last Calculate call.
    /// </summary>
    public class LatePaymentInterest
    {
        public decimal SourceSum { get; set; }
        public int AmountDays { get; set; }
        public decimal InterestPercentage { get; set; }
        public decimal DailyValue { get; set; }
        public decimal TotalValue { get; set; }

        /// <summary>
        /// Calculates the Latepaymentinterest for the given parameters.
        /// </summary>
        /// <param name="amountDays">Days of Calculation</param>
        public decimal Calculate(int amountDays, decimal latePaymentInterestPercentage, decimal sourceSum)
        {

            SourceSum = sourceSum;
            AmountDays = amountDays;
            InterestPercentage = latePaymentInterestPercentage;


            // Example: 8 percent on 1000 for 30 days gives a daily value of 0.21918, kept as 0.22,
            // and a total of 6.5753, kept as 6.58. The total is computed from the unrounded daily
            // value, so it can differ from 0.22 × 30 = 6.60.
            decimal interestRateCalendar = InterestPercentage / 365;

            DailyValue = interestRateCalendar * this.SourceSum / 100;
            TotalValue = DailyValue * this.AmountDays;

            DailyValue = Math.Round(DailyValue, 2);
            TotalValue = Math.Round(TotalValue, 2);

            return TotalValue;
        }

        public DateTime GetCaclulateSinceDate(Process process)
        {
            // Stays at the current time when no date is found.
            DateTime caclulateSinceDate = DateTime.Now;

            // if process is an invoice, the proposal or invoice date is used from the process. If the process is a credit note, the proposal or invoice date is used from the source process.
            if (process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi))
            {
                if (process.Date.HasValue)
                    caclulateSinceDate = process.Date.Value;

                // InvoiceDueDate wins over Date when both are set, because it is assigned last.
                if (process.InvoiceDueDate.HasValue)
                    caclulateSinceDate = process.InvoiceDueDate.Value;
            }
            else
            {
                // Other variations take their dates from the source process. Without one, the
                // result is the current time.
                if (process.SourceProcessBiased != null)
                {
                    if (process.SourceProcessBiased.Date.HasValue)
                        caclulateSinceDate = process.SourceProcessBiased.Date.Value;

                    if (process.SourceProcessBiased.InvoiceDueDate.HasValue)
                        caclulateSinceDate = process.SourceProcessBiased.InvoiceDueDate.Value;
                }
            }

            return caclulateSinceDate;
        }

        public decimal GetSourceSum(Process process)
        {
            // get the value of TotalDiscountedPrecalculated and minus all Postions of PositionType Fee, LatePaymentInterest (should be attention to actually initialized implicity IsCalculated)
            decimal amount = process.SubtotalDiscountedPrecalculated;

            // Fee and late payment interest positions are subtracted by their SinglePrice, so
            // interest is not charged on them.
            amount -= process.Positions.Where(p => p.PositionType.In(PositionType.Fee, PositionType.LatePaymentInterest)).Sum(p => p.SinglePrice);

            //if the process has process payments, each gross amount is calculated and must be taken into account in the total claim
            if (process.ProcessPayments != null && process.ProcessPayments.Count > 0)
            {
                // residualValue is the gross amount already paid, that is the total minus what is
                // still open. Tax must have a value here, or .Value throws.
                decimal residualValue = process.TotalPrecalculated - Process.CalculateResidualValue(process.TotalPrecalculated, process.PaidClaims);

                // Converts the paid gross amount to net. Example: with 19 percent tax, 119 paid
                // gives 100.
                amount -= residualValue / ((100 + process.Tax.Value) / 100);
            }

            // Rounded to cents.
            amount = Math.Round(amount, 2);

            return amount;
        }
    }
}
