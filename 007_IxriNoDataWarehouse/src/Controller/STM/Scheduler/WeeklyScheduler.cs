/*
 * Finds the next run on configured weekdays. A date is searched forward from the latest run, moved
 * ahead by whole weeks, and given the configured time of day. If that date is a holiday, the
 * search starts over from the next day.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Scheduler
{
    public class WeeklyScheduler : IScheduler
    {
        [WeekdayArrayProperty("ErrorMessageInvalidDays", ',')]
        public int[] Weekdays
        {
            get;
            set;
        }

        [IntervalShiftProperty("IntervalShiftWeeks")]
        public int IntervalShift
        {
            get;
            set;
        }

        [SkipOnHolidaysProperty("FormSkipOnHollidays")]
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

            // Server time is read once and reused by each pass of the search below.
            var serverTime = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance);

            // A null Weekdays accepts any day; days are compared as DayOfWeek numbers, from Sunday
            // 0 to Saturday 6.
            while ((Weekdays != null && !Weekdays.Contains((int)returnDate.DayOfWeek)) || returnDate.Add(TimeSpan) < serverTime)
                returnDate = returnDate.AddDays(1);

            var newWeekShift = IntervalShift - 1;

            // An IntervalShift of 2 adds 7 days, so a Monday found becomes the next Monday; 1 adds
            // nothing, and 0 moves the date a week back.
            newWeekShift = newWeekShift * 7;

            returnDate = returnDate.AddDays(newWeekShift);

            if(SkipOnHolidays && returnDate.IsHoliday(DataCollection.CurrentInstance.Holidays))
            {
                // A holiday restarts the whole search from the next day, so the weekday match and
                // the week shift are applied again; that search adds the time of day itself.
                return NextExecution(returnDate.AddDays(1));
            }

            return returnDate.Add(TimeSpan);
        }
    }
}
