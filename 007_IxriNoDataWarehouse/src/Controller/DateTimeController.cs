/*
 * Calendar helpers for month-relative dates. ValidateDate moves a date to a day in its own month,
 * or to the last day of the previous month, as named by a SpecialDateRelativeDayOfMonth value, and
 * uses RelativeWeekdayCalculator to push weekend results onto a Monday or Friday. The remaining
 * methods pick the earlier or later of two nullable dates and count month differences.
 */
using IxriNo.DataWarehouse.Interfaces.Date;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class DateTimeController
    {
        /// <summary>
        /// A null or unknown value returns the input unchanged. A moved result loses its time of
        /// day through Date, but a date already on the target day keeps its time; for example, 10
        /// Mar 14:30 with FIRSTDAY gives 1 Mar 00:00, while 1 Mar 14:30 stays as it is.
        /// </summary>
        public static DateTime ValidateDate(this DateTime dateTime, SpecialDateRelativeDayOfMonth dayOfMonth)
        {
            var result = dateTime;
            var helper = new RelativeWeekdayCalculator();
            if (dayOfMonth != null)
            {
                switch (dayOfMonth.Value)
                {
                    case "IMMEDIATELY":
                        result = dateTime;
                        break;
                    case "FIRSTDAY":
                        if (dateTime.Day != 1)
                            result = dateTime.Date.AddDays(-dateTime.Day + 1);
                        break;
                    case "FIRSTWORKINGDAY":
                        if (dateTime.Day != 1)
                            result = dateTime.Date.AddDays(-dateTime.Day + 1);

                        // If the first of the month falls on a weekend, the calculator is based on
                        // that first day and asked for the next Monday-based date.
                        if (result.DayOfWeek == DayOfWeek.Sunday || result.DayOfWeek == DayOfWeek.Saturday)
                        {
                            helper.BaseTime = result.Date.AddDays(-result.Day + 1);
                            helper.DayOfWeek = DayOfWeek.Monday;
                            result = helper.GetNextDate();
                        }
                        break;
                    case "LASTDAY":
                        if(dateTime.Day != DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
                            result = dateTime.Date.AddDays(DateTime.DaysInMonth(dateTime.Year, dateTime.Month) - dateTime.Day);
                        break;
                    case "LASTWORKINGDAY":
                        if (dateTime.Day != DateTime.DaysInMonth(dateTime.Year, dateTime.Month))
                            result = dateTime.Date.AddDays(DateTime.DaysInMonth(dateTime.Year, dateTime.Month) - dateTime.Day);

                        // If the last day falls on a weekend, the calculator is based on that last
                        // day and asked for the last Friday-based date.
                        if (result.DayOfWeek == DayOfWeek.Sunday || result.DayOfWeek == DayOfWeek.Saturday)
                        {
                            helper.BaseTime = result.Date.AddDays(DateTime.DaysInMonth(result.Year, result.Month) - result.Day);
                            helper.DayOfWeek = DayOfWeek.Friday;
                            result = helper.GetLastDate();
                        }
                        break;
                    case "MEDIO":
                        // Moves to the 15th in either direction; for example, the 20th plus (-20 +
                        // 15) = -5 days gives the 15th.
                        if (dateTime.Day != 15)
                            result = dateTime.Date.AddDays(-dateTime.Day + 15);
                        break;
                    case "MEDIOWORKINGDAYAFTER":
                        if (dateTime.Day != 15)
                            result = dateTime.Date.AddDays(-dateTime.Day + 15);
                        if (result.DayOfWeek == DayOfWeek.Sunday || result.DayOfWeek == DayOfWeek.Saturday)
                        {
                            helper.BaseTime = result.Date.AddDays(-result.Day + 15);
                            helper.DayOfWeek = DayOfWeek.Monday;
                            result = helper.GetNextDate();
                        }
                        break;
                    case "MEDIOWORKINGDAYBEFORE":
                        if (dateTime.Day != 15)
                            result = dateTime.Date.AddDays(-dateTime.Day + 15);
                        if (result.DayOfWeek == DayOfWeek.Sunday || result.DayOfWeek == DayOfWeek.Saturday)
                        {
                            helper.BaseTime = result.Date.AddDays(-result.Day + 15);
                            helper.DayOfWeek = DayOfWeek.Friday;
                            result = helper.GetLastDate();
                        }
                        break;
                    case "LASTDAYPREVIOUSMONTH":
                        // Subtracting the day number lands on the previous month's last day; for
                        // example, 10 Apr minus 10 days gives 31 Mar.
                        result = dateTime.Date.AddDays(-dateTime.Day);
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses only the year and month fields and ignores the day, so 31 Jan to 1 Feb gives 1, and
        /// the order of the arguments does not matter.
        /// </summary>
        public static int MonthDifference(DateTime lValue, DateTime rValue)
        {
            return Math.Abs((lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year));
        }

        /// <summary>
        /// A null argument yields the other one, and two nulls give null; on a tie the first is
        /// returned.
        /// </summary>
        public static DateTime? GetSmallerDateTime(DateTime? dt1, DateTime? dt2)
        {
            if (dt1 == null)
            {
                return dt2;
            }
            if (dt2 == null)
            {
                return dt1;
            }
            return dt1 <= dt2 ? dt1 : dt2;
        }

        /// <summary>
        /// A null argument yields the other one, and two nulls give null; on a tie the first is
        /// returned.
        /// </summary>
        public static DateTime? GetBiggerDateTime(DateTime? dt1, DateTime? dt2)
        {
            if (dt1 == null)
            {
                return dt2;
            }
            if (dt2 == null)
            {
                return dt1;
            }
            if (dt1 >= dt2)
            {
                return dt1;
            }
            return dt2;
        }

        /// <summary>
        /// Steps from forward one month at a time until its year and month equal to's, so to is
        /// expected in the same month as from or a later one; for example, 31 Jan to 1 Mar gives 2.
        /// </summary>
        public static int GetMonths(DateTime from, DateTime to)
        {
            var count = 0;
            var currentDate = from;
            while (currentDate.Year != to.Year || currentDate.Month != to.Month)
            {
                currentDate = currentDate.AddMonths(1);
                count = count + 1;
            }

            return count;
        }
    }
}
