/*
 * Finds the next run on configured days of the month. A date is searched forward from the latest
 * run, moved ahead by whole months, optionally pushed past holidays, and then given the configured
 * time of day.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Scheduler
{
    public class MonthlyScheduler : IScheduler
    {
        [DayOfMonthArrayProperty("ErrorMessageInvalidDays", ',')]
        public int[] Monthdays
        {
            get;
            set;
        }

        [IntervalShiftProperty("IntervalShiftMonths")]
        public int IntervalShift
        {
            get;
            set;
        }

        [SkipOnHolidaysProperty("FormExecuteNextDayAtHoliday")]
        public bool SkipOnHolidays
        {
            get;
            set;
        }

        [TimeSpanProperty("FormTime")]
        public TimeSpan TimeSpan
        {
            get;
            set;
        }

        public DateTime NextExecution(DateTime latestExecution)
        {
            var returnDate = new DateTime(latestExecution.Year, latestExecution.Month, latestExecution.Day);
            // The search starts no earlier than two days before today's local date.
            var minDate = DateTime.Now.Date.AddDays(-2);
            minDate = new DateTime(minDate.Year, minDate.Month, minDate.Day);
            if (returnDate < minDate)
                returnDate = minDate;

            // Stops at the first listed day whose time of day is not earlier than server time,
            // which is read again on each pass.
            while (!Monthdays.Contains(returnDate.Day) || returnDate.Add(TimeSpan) < SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance))
                returnDate = returnDate.AddDays(1);

            // An IntervalShift of 1 keeps the found date, and 3 moves 15 Jan to 15 Mar; AddMonths
            // clamps days past a month's end.
            var newMonthShift = IntervalShift - 1;
            returnDate = returnDate.AddMonths(newMonthShift);

            // Holidays are stepped over one day at a time without checking Monthdays again.
            if (SkipOnHolidays)
            {
                while (returnDate.IsHoliday(DataCollection.CurrentInstance.Holidays))
                    returnDate = returnDate.AddDays(1);
            }

            return returnDate.Add(TimeSpan);
        }
    }
}
