/*
 * Computes due dates for a payment plan's installments from a start date and a payment interval,
 * and uses that to find the next installment date of a plan.
 */
using System;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public static class PaymentPlanController
    {
        /// <summary>
        /// The installment number counts from 1, which is the first date itself. Weekly and
        /// biweekly step whole days and keep the time of day, so weekly installment 3 falls 14 days
        /// after the first date. Other intervals step months from the first date without its time
        /// and pass the result through ValidateDate with the relative day of month; an unmatched
        /// interval falls back to one month.
        /// </summary>
        public static DateTime CalculateDateForInstallments(int installments, PaymentInterval interval, DateTime firstDate, SpecialDateRelativeDayOfMonth daysOfMonth)
        {
            DateTime _result;
            if (interval == PaymentInterval.Weekly)
            {
                _result = firstDate.AddDays(7 * (installments - 1));
            }
            else if (interval == PaymentInterval.BiWeekly)
            {
                _result = firstDate.AddDays(14 * (installments - 1));
            }
            else
            {
                int _months = 1;
                if (interval == PaymentInterval.BiMonthly)
                {
                    _months = 2;
                }
                else if (interval == PaymentInterval.Quarterly)
                {
                    _months = 3;
                }
                else if (interval == PaymentInterval.HalfYearly)
                {
                    _months = 6;
                }
                else if (interval == PaymentInterval.Yearly)
                {
                    _months = 12;
                }
                else if (interval == PaymentInterval.Monthly)
                {
                    _months = 1;
                }

                _result = DateTimeController.ValidateDate(firstDate.Date.AddMonths(_months * (installments - 1)), daysOfMonth);
            }

            return _result;
        }

        /// <summary>
        /// With a most recent invoice date, the next date is installment 2 counted from it, one
        /// interval later; otherwise it counts from the first invoice date, so a plan with no
        /// installments created yields the first date itself.
        /// </summary>
        public static DateTime GetNextInstallmentDate(PaymentPlan paymentPlan)
        {
            DateTime _nextInstallmentDate = DateTime.MinValue;

            if (paymentPlan.InvoiceMostRecentDate.HasValue)
            {
                _nextInstallmentDate = CalculateDateForInstallments(2, paymentPlan.PaymentInterval, paymentPlan.InvoiceMostRecentDate.Value, paymentPlan.InvoiceCreationDay);
            }
            else
            {
                _nextInstallmentDate = CalculateDateForInstallments(paymentPlan.InstallmentsCreated + 1, paymentPlan.PaymentInterval, paymentPlan.InvoiceFirstDate, paymentPlan.InvoiceCreationDay);
            }

            return _nextInstallmentDate;
        }
    }
}
