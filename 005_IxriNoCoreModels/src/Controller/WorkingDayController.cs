/*
 * Splits the span from start to end into one WorkingDay per calendar day, including both end
 * dates. Days in between run from 00:00:00 to 23:59:59. The first day starts at start's time of
 * day and the last day ends at end's, each shifted by the optional offsets, and a single-day span
 * gets both. An end date earlier than start's date gives an empty list.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Models.Transfer.Storable;
using System;
using System.Collections.Generic;
namespace IxriNo.Core.Models.Controller
{
  public class WorkingDayController
    {
        public static List<WorkingDay> GetWorkingDaysFromDateTime(DateTime start, DateTime end,
                                                                  int startHoursOffset = 0, int startMinutesOffset = 0, int startSecondsOffset = 0,
                                                                  int endHoursOffset = 0, int endMinutesOffset = 0, int endSecondsOffset = 0)
        {
            var workingDays = new List<WorkingDay>();

            for (var d = start.Date; d <= end.Date; d = d.AddDays(1))
            {
                var isStart = d == start.Date;
                var isEnd = d == end.Date;

                var startHours = 0;
                var startMinutes = 0;
                var startSeconds = 0;

                var endHours = 23;
                var endMinutes = 59;
                var endSeconds = 59;

                if (isStart)
                {
                    // Only the hour, minute and second of the shifted time are kept and then
                    // placed on day d, so a shift past midnight wraps instead of moving the date.
                    // For example, start 22:30 with startHoursOffset 3 gives a Date of 01:30 on
                    // the start day.
                    var s = start.AddHours(startHoursOffset).AddMinutes(startMinutesOffset).AddSeconds(startSecondsOffset);
                    startHours = s.Hour;
                    startMinutes = s.Minute;
                    startSeconds = s.Second;
                }
                if (isEnd)
                {
                    var e = end.AddHours(endHoursOffset).AddMinutes(endMinutesOffset).AddSeconds(endSecondsOffset);
                    endHours = e.Hour;
                    endMinutes = e.Minute;
                    endSeconds = e.Second;
                }

                var workingDay = new WorkingDay();
                // Milliseconds are dropped, and the built values have DateTimeKind.Unspecified
                // whatever start's kind was.
                workingDay.Date = new DateTime(d.Year, d.Month, d.Day, startHours, startMinutes, startSeconds);
                workingDay.EndDate = new DateTime(d.Year, d.Month, d.Day, endHours, endMinutes, endSeconds);
                workingDays.Add(workingDay);
            }

            return workingDays;
        }
  }
}
