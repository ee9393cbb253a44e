/*
 * Advances a payment date by one interval, as an extension method on DateTime. Weekly and
 * bi-weekly steps add whole days and skip any further adjustment. Every month-based step uses
 * AddMonths and then passes the result, together with the optional daysOfMonth argument, to
 * DateTimeController.ValidateDate.
 */
using IxriNo.DataWarehouse.Models.Enum;
using System;

namespace IxriNo.DataWarehouse.Controller
{
    public static class PaymentIntervalController
    {
        public static DateTime CalculateNextOccurrence(this DateTime lastOccurrence, PaymentInterval interval, SpecialDateRelativeDayOfMonth daysOfMonth = null)
        {
            DateTime nextOccurrence = lastOccurrence;

            switch (interval)
            {
                // The type pattern with a discard only requires a non-null value, so the when
                // clause alone decides which branch runs.
                case PaymentInterval _ when interval == PaymentInterval.Weekly:

                    nextOccurrence = lastOccurrence.AddDays(7);
                    break;

                case PaymentInterval _ when interval == PaymentInterval.BiWeekly:

                    nextOccurrence = lastOccurrence.AddDays(14);
                    break;

                case PaymentInterval _ when interval == PaymentInterval.BiMonthly:

                    // AddMonths clamps to the last day of the target month, so 31 December plus
                    // two months gives the last day of February before ValidateDate sees it.
                    nextOccurrence = lastOccurrence.AddMonths(2);
                    nextOccurrence = DateTimeController.ValidateDate(nextOccurrence, daysOfMonth);

                    break;

                case PaymentInterval _ when interval == PaymentInterval.Quarterly:

                    nextOccurrence = lastOccurrence.AddMonths(3);
                    nextOccurrence = DateTimeController.ValidateDate(nextOccurrence, daysOfMonth);

                    break;

                case PaymentInterval _ when interval == PaymentInterval.HalfYearly:

                    nextOccurrence = lastOccurrence.AddMonths(6);
                    nextOccurrence = DateTimeController.ValidateDate(nextOccurrence, daysOfMonth);

                    break;

                case PaymentInterval _ when interval == PaymentInterval.Yearly:

                    nextOccurrence = lastOccurrence.AddMonths(12);
                    nextOccurrence = DateTimeController.ValidateDate(nextOccurrence, daysOfMonth);

                    break;

                // Any interval not matched above, including null if the type admits one, advances
                // one month.
                default:

                    nextOccurrence = lastOccurrence.AddMonths(1);
                    nextOccurrence = DateTimeController.ValidateDate(nextOccurrence, daysOfMonth);

                    break;
            }

            return nextOccurrence;
        }
    }
}
