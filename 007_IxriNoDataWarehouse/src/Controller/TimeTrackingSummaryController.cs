/*
 * Groups time trackings into one summary per person per day, holding the day's earliest start,
 * latest end, total break minutes and a random code. Each tracking is then linked back to its
 * summary. Codes come from a new GUID on every build, so rebuilding the same trackings never
 * reproduces a code.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class TimeTrackingSummaryController
    {
        /// <summary>
        /// Entries without a Start are grouped under the current time instead of a calendar day.
        /// Min and Max skip null Start/End values, and DateTime.Now fills in only when a whole
        /// group has none.
        /// </summary>
        public static List<TimeTrackingSummary> GetTimeTrackingSummaries(IEnumerable<TimeTracking> timeTrackings)
        {
            var result = new List<TimeTrackingSummary>();

            foreach (var personTimeTrackings in timeTrackings.GroupBy(a => a.Person))
            {
                foreach (var personTimeTrackingsInADay in personTimeTrackings.GroupBy(a => a.Start?.Date ?? DateTime.Now))
                {
                    var summary = new TimeTrackingSummary
                    {
                        Start = personTimeTrackingsInADay.Min(tt => tt.Start) ?? DateTime.Now,
                        End = personTimeTrackingsInADay.Max(tt => tt.End) ?? DateTime.Now,
                        Person = personTimeTrackingsInADay.FirstOrDefault().Person,
                        TimeTrackings = personTimeTrackingsInADay.ToList()
                    };

                    // Must run after TimeTrackings is set, because the breaks are computed from
                    // that list.
                    CalculateBreakMinutes(summary);

                    summary.SummaryHashcode = GenerateSummaryHashcode();

                    // This overwrites any summary a tracking pointed to before, so every rebuild
                    // reassigns all input entries.
                    summary.TimeTrackings.ForEach(tt => tt.TimeTrackingSummary = summary);

                    result.Add(summary);
                }
            }

            return result;
        }

        /// <summary>
        /// Gaps between finished trackings, taken in start order, count as break time. For example,
        /// 8:00–10:00 followed by 10:30–12:00 gives 30 minutes. Overlapping entries give negative
        /// gaps, which lower the total.
        /// </summary>
        private static void CalculateBreakMinutes(TimeTrackingSummary summary)
        {
            // Only calculate it if the user was working in multiple building sites
            if(summary.TimeTrackings.Count > 1)
            {
                TimeSpan breakSpan = new TimeSpan(0);
                TimeTracking prevTimeTracking = null;

                foreach (var tt in summary.TimeTrackings.OrderBy(tt => tt.Start).Where(tt => !tt.IsRunning)) //Ensure sorting for measuring time differences
                {
                    if (prevTimeTracking == null)
                    {
                        prevTimeTracking = tt;
                        continue;
                    }

                    // A previous entry without a Start or End is never replaced, so no later gap
                    // in this group is counted.
                    if (prevTimeTracking.Start == null)
                        continue;

                    if (prevTimeTracking.End == null)
                        continue;

                    breakSpan = breakSpan.Add(tt.Start.Value.Subtract(prevTimeTracking.End.Value));
                    prevTimeTracking = tt;
                }

                // TotalMinutes keeps fractions: a 90-second gap adds 1.5 minutes.
                summary.MinutesBreak = (decimal)breakSpan.TotalMinutes;

                // Add already existing breaks
                summary.MinutesBreak += summary.TimeTrackings.Sum(tt => tt.MinutesBreak);
            }
            else
            {
                // Just calculate break times for a single building site
                summary.MinutesBreak = summary.TimeTrackings.Sum(tt => tt.MinutesBreak);
            }
        }

        /// <summary>
        /// Returns null when no summary carries the given code.
        /// </summary>
        public static TimeTrackingSummary GetTimeTrackingSummaryBySummaryHashcode(List<TimeTrackingSummary> summaries, string hashcode)
            => summaries.FirstOrDefault(s => s.SummaryHashcode == hashcode);
        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens.
        /// </summary>
        public static string GenerateSummaryHashcode() => Guid.NewGuid().ToString("N");
        /// <summary>
        /// Rebuilding the summaries creates new hashcodes, so the summary is looked up by the
        /// entries it contains rather than by the entry's stored code.
        /// </summary>
        public static void UpdateSummaryHashcodeForTimeTracking(List<TimeTracking> trackings, ref TimeTracking timeTracking)
        {
            var summaries = GetTimeTrackingSummaries(trackings);

            var tt = timeTracking;

            // Null when the tracking is not among trackings, which leaves its code untouched.
            TimeTrackingSummary summary = summaries.FirstOrDefault(s => s.TimeTrackings.Contains(tt));

            UpdateSummaryHashcodeForArticle(summary, ref tt);
        }

        /// <summary>
        /// The code is newly generated and has no link to summary.SummaryHashcode. A null summary
        /// leaves the tracking unchanged.
        /// </summary>
        public static void UpdateSummaryHashcodeForArticle(TimeTrackingSummary summary, ref TimeTracking timeTracking)
        {
            if (summary != null)
                timeTracking.SummaryHashcode = GenerateSummaryHashcode();
        }
    }
}
