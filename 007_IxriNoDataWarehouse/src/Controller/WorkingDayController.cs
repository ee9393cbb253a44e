/*
 * Static helpers that manage lists of WorkingDay records attached to a process, its position
 * subgroups and its positions. They clone and soft-delete lists, compare them, compute date bounds
 * and overlaps, remove same-day duplicates, decide whether a subgroup or position reuses process
 * or subgroup days or stores its own, build shipping-period text, and pad or merge lists.
 * PrepareWorkingDaysForStorage is the main path: it calls DedupWorkingDays and
 * WorkingDaysListIdentical, gathers removed entries, and hands them to
 * GenericStorableController.Delete on DataCollection.CurrentInstance. Many methods change the
 * passed lists and WorkingDay objects in place (IsDeleted, hashcodes, dates, list membership), so
 * callers see those changes. The only static state is the LogZeroWorkingDays switch.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public static class WorkingDayController
    {
        /// <summary>
        /// When it is true, we log occurrences of process or subgroup or position with 0 working days
        /// Occurrences with zero working days exceptionally can occur when deleting a process
        /// and put for example when disabling the option
        /// "User sets first or last day to charged rate day, the whole process time gets charged, not just
        /// the first or last day until noon / until closing hour"
        /// </summary>
        public static bool LogZeroWorkingDays { get; set; } = true;

        public static DateTime FirstDateOfWeekISO8601(int year, int weekOfYear)
        {
            // Returns the Monday that starts ISO week weekOfYear of year, anchored on the Thursday
            // of the week that holds January 1. Example, year 2015, week 1: Jan 1 is a Thursday,
            // so the offset is 0 and firstWeek is 1. weekNum becomes 0, and the result is Jan 1
            // minus 3 days, which is Monday Dec 29 2014.
            DateTime jan1 = new DateTime(year, 1, 1);
            // DayOfWeek runs from Sunday = 0 to Saturday = 6, so the offset lies in -2..+4. Friday
            // and Saturday move the anchor back into the previous December.
            int daysOffset = DayOfWeek.Thursday - jan1.DayOfWeek;

            // Use first Thursday in January to get first week of the year as
            // it will never be in Week 52/53
            DateTime firstThursday = jan1.AddDays(daysOffset);
            var cal = CultureInfo.CurrentCulture.Calendar;
            // Week numbers come from the current culture's calendar. When the anchor falls in the
            // previous December, firstWeek is that year's last week (52 or 53). The anchor is then
            // one week before week 1, so weekNum keeps its full value.
            int firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

            var weekNum = weekOfYear;
            // As we're adding days to a date in Week 1,
            // we need to subtract 1 in order to get the right date for week #1
            if (firstWeek <= 1)
            {
                // The anchor already lies in week 1, so week 1 needs zero added weeks.
                weekNum -= 1;
            }

            // Using the first Thursday as starting week ensures that we are starting in the right year
            // then we add number of weeks multiplied with days
            var result = firstThursday.AddDays(weekNum * 7);

            // Subtract 3 days from Thursday to get Monday, which is the first weekday in ISO8601
            return result.AddDays(-3);
        }

        /// <summary>
        /// clone all working days in memory and deletes all working days from the old process that are not needed anymore
        /// </summary>
        /// <param name="workingDays"></param>
        /// <returns>clone of working days</returns>
        public static List<WorkingDay> CloneWorkingDays(this List<WorkingDay> workingDays, WorkingDayDeleteType? deleteType = null)
        {
            // Every entry is copied through Clone(ref), and the copies are collected in a new
            // list. The originals stay in the caller's list and are only marked and deleted
            // afterwards.
            List<WorkingDay> newwds = new List<WorkingDay>();
            for (int i = 0; i < workingDays.Count; i++)
            {
                WorkingDay neww = new WorkingDay();
                workingDays[i].Clone(ref neww);
                // Copies without a type are given Charged, so later type comparisons never see a
                // null type on a cloned entry.
                if (neww.WorkingDayType == null)
                {
                    neww.WorkingDayType = WorkingDayType.Charged;
                }
                newwds.Add(neww);
            }
            // When no delete type is given, None is used. DeleteWorkingDays then flags nothing
            // new, but it still deletes originals whose IsDeleted was already true.
            if (deleteType == null) deleteType = WorkingDayDeleteType.None;
            DeleteWorkingDays(workingDays, deleteType.Value);
            return newwds;
        }

        public static void DeleteWorkingDays(List<WorkingDay> workingDays, WorkingDayDeleteType deleteType)
        {
            // DontDelete is the only value that skips the storage call entirely. Every other value
            // flags entries first and then deletes all flagged ones.
            if (deleteType == WorkingDayDeleteType.DontDelete)
            {
                return;
            }
            // Each branch matches one enum value, so at most one marking rule runs. Example: with
            // Position, only entries that have a Position object are flagged, while process-only
            // entries are left alone.
            if (deleteType == WorkingDayDeleteType.Any)
            {
                workingDays.ForEach(wd => wd.IsDeleted = true);
            }
            if (deleteType == WorkingDayDeleteType.Position)
            {
                workingDays.Where(wd => wd.Position != null).ToList().ForEach(wd => wd.IsDeleted = true);
            }
            if (deleteType == WorkingDayDeleteType.SubGroup)
            {
                workingDays.Where(wd => wd.PositionSubGroup != null).ToList().ForEach(wd => wd.IsDeleted = true);
            }
            if (deleteType == WorkingDayDeleteType.Process)
            {
                workingDays.Where(wd => wd.Process != null).ToList().ForEach(wd => wd.IsDeleted = true);
            }
            if (deleteType == WorkingDayDeleteType.ProcessProject)
            {
                workingDays.Where(wd => wd.ProcessProject != null).ToList().ForEach(wd => wd.IsDeleted = true);
            }
            // Entries flagged before this call are also deleted here, because only IsDeleted ==
            // true decides the set. With None this is the only effect.
            DataCollection.CurrentInstance.GenericStorableController.Delete(
            workingDays.Where(wd => wd.IsDeleted == true), null);
        }

        /// <summary>
        /// no working days deleted on DB for oldwds or newwds list
        /// only directly compared oldwds with newwds
        /// </summary>
        /// <param name="oldWorkingDays"></param>
        /// <param name="newWorkingDays"></param>
        /// <returns></returns>
        public static bool WorkingDaysHaveChanged(List<WorkingDay> oldWorkingDays, List<WorkingDay> newWorkingDays)
        {
            // The lists are compared as sets keyed by Date. Each new entry needs an old entry with
            // the same Date, type and DayFactor, and then the same holds the other way. After that
            // the counts must match and the time-of-day parts must match. Example: old [Mon 08:00
            // Charged] and new [Mon 08:00 Uncharged] give true in the first pass.
            bool hasChanged = false;

            //check if oldwds has an equal newwd value
            for (int i = 0; i < newWorkingDays.Count; i++)
            {
                var sameDateFound = false;
                // The inner loop stops at the first old entry with an equal Date. With duplicate
                // dates, only that first match is compared for type and factor.
                for (int m = 0; m < oldWorkingDays.Count; m++)
                {
                    if (newWorkingDays[i].Date == oldWorkingDays[m].Date)
                    {
                        sameDateFound = true;
                        if (newWorkingDays[i].WorkingDayType != oldWorkingDays[m].WorkingDayType)
                        {
                            hasChanged = true;
                        }
                        if (newWorkingDays[i].DayFactor != oldWorkingDays[m].DayFactor)
                        {
                            hasChanged = true;
                        }
                        break;
                    }
                }
                if (!sameDateFound)
                {
                    hasChanged = true;
                    // One new date that is missing from the old list is enough, so the scan stops
                    // here.
                    break;
                }
            }

            //check if newwds has an equal oldwd value
            if (!hasChanged)
            {
                // This reverse pass catches old dates that were dropped from the new list. The
                // first pass cannot see those.
                for (int i = 0; i < oldWorkingDays.Count; i++)
                {
                    var sameDateFound = false;
                    for (int m = 0; m < newWorkingDays.Count; m++)
                    {
                        if (oldWorkingDays[i].Date == newWorkingDays[m].Date)
                        {
                            sameDateFound = true;
                            if (newWorkingDays[m].WorkingDayType != oldWorkingDays[i].WorkingDayType)
                            {
                                hasChanged = true;
                            }
                            if (newWorkingDays[m].DayFactor != oldWorkingDays[i].DayFactor)
                            {
                                hasChanged = true;
                            }
                            break;
                        }
                    }
                    if (!sameDateFound)
                    {
                        hasChanged = true;
                        break;
                    }
                }
            }

            // The date sets match at this point; lists of different length count as a change,
            // otherwise the sorted lists can be paired by index to compare start and end times.
            if (!hasChanged && oldWorkingDays.Count != newWorkingDays.Count)
            {
                hasChanged = true;
            }
            if (!hasChanged)
            {
                // Both lists are sorted, so index i pairs entries with equal dates. Date already
                // matched exactly, so the added check here is EndDate hour and minute. An EndDate
                // on a different day with the same clock time still counts as equal.
                oldWorkingDays = oldWorkingDays.OrderBy(wd => wd.Date).ToList();
                newWorkingDays = newWorkingDays.OrderBy(wd => wd.Date).ToList();
                for (int i = 0; i < oldWorkingDays.Count; i++)
                {
                    //if the timings are not equal it is also a change
                    if (oldWorkingDays[i].Date.Hour != newWorkingDays[i].Date.Hour ||
                       oldWorkingDays[i].Date.Minute != newWorkingDays[i].Date.Minute ||
                       oldWorkingDays[i].EndDate.Hour != newWorkingDays[i].EndDate.Hour ||
                       oldWorkingDays[i].EndDate.Minute != newWorkingDays[i].EndDate.Minute)
                    {
                        hasChanged = true;
                        break;
                    }
                    if (hasChanged)
                    {
                        break;
                    }
                }
            }

            return hasChanged;
        }

        /// <summary>
        /// Get the first working day "Date" from listbox items.
        /// If list has no items till now we return date 9999 12 31 as minimum
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static DateTime GetStartTime(IEnumerable<WorkingDay> list)
        {
            // 9999-12-31 is the sentinel for an empty sequence, because any real Date is smaller.
            // Among the entries, the earliest Date wins.
            DateTime startDate = new DateTime(9999, 12, 31);
            foreach (var wd in list)
            {
                if (wd.Date < startDate)
                {
                    startDate = wd.Date;
                }
            }
            return startDate;
        }

        /// <summary>
        /// Get the last working day "EndDate" from listbox items
        /// If list has no items till now return year 1 as minimum
        /// (it is later corrected to startdate, we cannot set it to equal startdate now, because startdate is not set yet)
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static DateTime GetEndTime(IEnumerable<WorkingDay> list)
        {
            // The default DateTime (year 1, midnight) is the empty-sequence value. Any real
            // EndDate is larger, so the latest EndDate wins.
            DateTime endDate = new DateTime();
            foreach (var wd in list)
            {
                if (wd.EndDate > endDate)
                {
                    endDate = wd.EndDate;
                }
            }
            return endDate;
        }

        public static bool WorkingDaysOverlap(IEnumerable<WorkingDay> list1, IEnumerable<WorkingDay> list2)
        {
            // Each list is reduced to one span, from its earliest Date to its latest EndDate, so
            // gaps inside a list are ignored. If either list is empty, its sentinels (start
            // 9999-12-31, end year 1) pass the containment tests in DateRangeOverlap, and the
            // result is true.
            var wd1a = GetStartTime(list1);
            var wd1b = GetEndTime(list1);
            var wd2a = GetStartTime(list2);
            var wd2b = GetEndTime(list2);

            return DateRangeOverlap(wd1a, wd1b, wd2a, wd2b);
        }

        public static bool DateRangeOverlap(DateTime start1, DateTime end1, DateTime start2, DateTime end2)
        {
            // Bounds are inclusive. The first two tests check whether one start lies inside the
            // other range, and the last two check containment. Example: ranges 1–5 and 5–9 overlap
            // because start2 = 5 lies within [1, 5].
            if ((start1 <= end2 && start1 >= start2) ||
                (start2 <= end1 && start2 >= start1) ||
                (start1 <= start2 && end1 >= end2) ||
                (start1 >= start2 && end1 <= end2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Prepares working days for efficient storage
        /// </summary>
        /// <param name="process"></param>
        /// <param name="subGroups"></param>
        /// <param name="positions"></param>
        public static List<WorkingDay> PrepareWorkingDaysForStorage(Process process, List<PositionSubGroup> subGroups, IEnumerable<Position> positions)
        {
            // result collects the entries to store, and all collects the entries to delete. The
            // deletion happens only once, after every subgroup and position has been classified.
            List<WorkingDay> result = new List<WorkingDay>();
            List<WorkingDay> all = new List<WorkingDay>();

            // process.WorkingDays is replaced by a new list holding only entries with no position
            // or subgroup hashcode. Later Contains checks against process.WorkingDays therefore
            // see only process-level days.
            process.WorkingDays = process.WorkingDays.Where(
                wd => string.IsNullOrEmpty(wd.PositionHashcode) &&
                string.IsNullOrEmpty(wd.PositionSubGroupHashcode)
                ).ToList();
            result.AddRange(process.WorkingDays);

            // DedupWorkingDays removes same-day extras from process.WorkingDays in place and
            // returns them. They go onto the delete list.
            all.AddRange(DedupWorkingDays(process.WorkingDays, process.Identifier));
            
            foreach (PositionSubGroup subGroup in subGroups)
            {
                // Only removed entries that carry this subgroup's hashcode are queued for
                // deletion. The list is then cleared, so a later call does not queue them again.
                all.AddRange(subGroup.RemovedWorkingDays.Where(rwd => rwd.PositionSubGroupHashcode == subGroup.Hashcode).ToList());
                subGroup.RemovedWorkingDays.Clear();

                List<WorkingDay> wds = DedupWorkingDays(subGroup.WorkingDays, subGroup.Hashcode);
                all.AddRange(wds);
                
                // mare sure subgroup is set to own working days or process working days
                foreach (WorkingDay swd in subGroup.WorkingDays.Where(wd => !process.WorkingDays.Contains(wd)))
                {
                    // Only days that are not in the process list get their PositionSubGroup set.
                    // Days shared with the process keep their existing link.
                    swd.PositionSubGroup = subGroup;
                }
                // A subgroup with a null or empty list keeps its current
                // WorkingDaysUsageVariation, and none of its days are stored.
                if (subGroup.WorkingDays != null && subGroup.WorkingDays.Count>0)
                {
                    // HasChanged is raised only when the variation actually switches. A subgroup
                    // identical to the process stores nothing of its own, because the process days
                    // already cover it.
                    if (WorkingDaysListIdentical(process.WorkingDays, subGroup.WorkingDays))
                    {
                        if (subGroup.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseProcessWorkingDays) subGroup.HasChanged = true;
                        subGroup.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                    }
                    else
                    {
                        if (subGroup.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseOwnWorkingDays) subGroup.HasChanged = true;
                        subGroup.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;

                        // Own days are stamped with both owner hashcodes before they are stored,
                        // so the stored rows point back to the process and the subgroup.
                        foreach (WorkingDay wd in subGroup.WorkingDays)
                        {
                            wd.ProcessHashcode = process.Hashcode;
                            wd.PositionSubGroupHashcode = subGroup.Hashcode;
                        }
                        result.AddRange(subGroup.WorkingDays);
                    }
                }
            }

            // This flag allows at most one zero-working-days log entry per call, however many
            // positions qualify.
            bool dormantDbUpdateExceptionLogged = false;

            foreach (Position p in positions)
            {
                // Works as for subgroups: removed entries of this position are queued for
                // deletion, and the position's list of removed entries is cleared.
                all.AddRange(p.RemovedWorkingDays.Where(rwd => rwd.PositionHashcode == p.Hashcode).ToList());
                p.RemovedWorkingDays.Clear();

                List<WorkingDay> wds = DedupWorkingDays(p.WorkingDays, p.Hashcode);

                // DedupWorkingDays returns its input when that input is null or empty. So wds is
                // null only when p.WorkingDays is null, and an empty list adds nothing here.
                if (wds != null)
                {
                    all.AddRange(wds);
                    // Days that are not shared with the position's PositionSubGroup list or with
                    // the process list are linked to this position.
                    foreach (WorkingDay swd in p.WorkingDays.Where(wd => (p.PositionSubGroup == null || !p.PositionSubGroup.WorkingDays.Contains(wd)) && !process.WorkingDays.Contains(wd)))
                    {
                        swd.Position = p;
                    }
                }

                // The subgroup is looked up by SubGroupHashcode among the passed subgroups. If
                // there is no match, subGroup is null and only the process comparison and the
                // own-days path remain.
                PositionSubGroup subGroup = subGroups.FirstOrDefault(sg => sg.Hashcode == p.SubGroupHashcode);

                // check position working days: is identical to process working days, process subgroup working days or self
                if ((p.WorkingDays != null && p.WorkingDays.Count > 0) || !p.CanHaveWorkingDays)
                {
                    // Order matters here. A position whose list equals both the process list and
                    // the subgroup list is classified as UseProcessWorkingDays. Positions with
                    // CanHaveWorkingDays false also come through this chain, even with no days.
                    if (WorkingDaysListIdentical(process.WorkingDays, p.WorkingDays))
                    {
                        if (p.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseProcessWorkingDays) p.HasChanged = true;
                        p.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                    }
                    else if (subGroup != null && WorkingDaysListIdentical(subGroup.WorkingDays, p.WorkingDays))
                    {
                        if (p.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays) p.HasChanged = true;
                        p.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays;
                    }
                    else //have to save own working days on DB
                    {
                        // HasChanged is raised whenever the variation switches to own days.
                        if (p.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseOwnWorkingDays) p.HasChanged = true;
                        p.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;

                        foreach (WorkingDay wd in p.WorkingDays)
                        {
                            wd.ProcessHashcode = process.Hashcode;
                            // When no subgroup matched, the subgroup hashcode is cleared, so the
                            // stored rows link only to the process and the position.
                            wd.PositionSubGroupHashcode = subGroup != null ? subGroup.Hashcode : null;
                            wd.PositionHashcode = p.Hashcode;
                        }
                        result.AddRange(p.WorkingDays);
                    }
                }
                else //nothing found at all: position can never have 0 working days
                     //til now we save it as it is not already done
                {
                    // This branch is reached only for a position with a null or empty list that
                    // can have working days. It only writes a log entry: nothing is added to
                    // result and no variation changes. Helper positions, positions without a type,
                    // ProjectFee and DownPayment positions, and the RentalWithoutWorkingDays
                    // setting all suppress the log.
                    if (!DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays
                        && !p.IsHelperPosition && p.PositionType != null
                        && !p.PositionType.In(PositionType.ProjectFee, PositionType.DownPayment))
                    {
                        if (p.WorkingDays == null || p.WorkingDays.Count == 0)
                        {
                            if (process.ProcessType == ProcessType.CharterProcess
                            || process.ProcessType == ProcessType.RentalProcess
                            || process.ProcessType == ProcessType.InstallationProcess
                            || process.ProcessType == ProcessType.ManufacturingProcess)
                            {
                                // The log is written only for the four listed process types, only
                                // while LogZeroWorkingDays is on, only once per call, and only for
                                // positions not flagged WorkingDaysIntentionallyEmpty.
                                if (LogZeroWorkingDays && !dormantDbUpdateExceptionLogged && !p.WorkingDaysIntentionallyEmpty)
                                {
                                    ExceptionLog.LogAsync(string.Format("Es wurde versucht, eine Position mit 0 WorkingDays zu speichern ({0} - {1}). " +
                                        "Ein Speichern der Änderung wurde unterbunden und der Vorzustand beibehalten.",
                                        p.Hashcode, p.Name), process, true);
                                    dormantDbUpdateExceptionLogged = true;
                                }
                            }
                        }
                    }
                }
            }

            // CombineWorkingDays returns the same list instance, so result reaches the caller as
            // it was built.
            result = CombineWorkingDays(result);
            // The duplicates and removed entries of the process, the subgroups and the positions
            // are deleted in a single call, after classification has finished.
            DataCollection.CurrentInstance.GenericStorableController.Delete(all, null);
            return result;
        }

        public static List<WorkingDay> CombineWorkingDays(List<WorkingDay> wdToStore)
        {
            // Returns the list it receives, unchanged and as the same instance.
            return wdToStore;
        }

        private static bool ConsecutiveAndSimilar(WorkingDay current, WorkingDay wd)
        {
            // Two entries are similar when they have the same type and each of the four owner
            // hashcodes is either equal or empty on both sides, so null and "" count as equal.
            // They are consecutive when current ends exactly one second before wd starts. Example:
            // EndDate Mon 23:59:59 and Date Tue 00:00:00 give true. An end at 23:59:00 does not.
            if (current.WorkingDayType == wd.WorkingDayType
                && (string.IsNullOrEmpty(current.ProcessProjectHashcode) && string.IsNullOrEmpty(wd.ProcessProjectHashcode) || current.ProcessProjectHashcode == wd.ProcessProjectHashcode)
                && (string.IsNullOrEmpty(current.ProcessHashcode) && string.IsNullOrEmpty(wd.ProcessHashcode) || current.ProcessHashcode == wd.ProcessHashcode)
                && (string.IsNullOrEmpty(current.PositionSubGroupHashcode) && string.IsNullOrEmpty(wd.PositionSubGroupHashcode) || current.PositionSubGroupHashcode == wd.PositionSubGroupHashcode)
                && (string.IsNullOrEmpty(current.PositionHashcode) && string.IsNullOrEmpty(wd.PositionHashcode) || current.PositionHashcode == wd.PositionHashcode) )
            {
                if (current.EndDate == wd.Date.AddSeconds(-1))
                {
                    return true;
                }
            }
            return false;
        }

        public static List<WorkingDay> DedupWorkingDays(List<WorkingDay> workingDays, string logIdentifier)
        {
            // A null or empty input is returned as it is, not as a new empty list. Callers must
            // handle a null return.
            if (workingDays == null || workingDays.Count == 0) return workingDays;
            List<WorkingDay> removedWorkingDays = new List<WorkingDay>();

            //date user picked from datepicker without time
            var minDate = workingDays.Min(wd => wd.Date.Date);
            //date user picked from datepicker and the maximum time of the day or if there is no time selected for this working day
            var minDateMaxTime = workingDays.Where(wd => wd.Date.Date == minDate).Max(wd => wd.Date);
            // minDateWorkingDay is the latest-starting entry on the earliest day, and
            // maxDateWorkingDay is the earliest-starting entry on the latest day. These two
            // entries are protected on their days.
            var minDateWorkingDay = workingDays.FirstOrDefault(wd => wd.Date == minDateMaxTime);

            //date user picked from datepicker without time
            var maxDate = workingDays.Max(wd => wd.Date.Date);
            //date user picked from datepicker and the maximum time of the day or if there is no time selected for this working day
            var maxDateMinTime = workingDays.Where(wd => wd.Date.Date == maxDate).Min(wd => wd.Date);
            var maxDateWorkingDay = workingDays.FirstOrDefault(wd => wd.Date == maxDateMinTime);

            // Entries are grouped by calendar day. Entries already marked IsDeleted are filtered
            // out of each group, and they are not removed or returned.
            var workingDaysPerDay = workingDays.GroupBy(wd => new { day = wd.Date.Date });
            foreach (var perDay in workingDaysPerDay)
            {
                //will be ordered by date.date, then by date (to make sure that when having 2 timings for the same day, the first one is the one that has changed during plan editing)
                //then enddate (enddate does not matter, we just order by it to have a constant not changing sorting)
                List<WorkingDay> perDayOrdered = perDay.Where(wd => (wd.IsDeleted != true)).OrderBy(wd => wd.Date.Date).ThenBy(wd => wd.Date).ThenByDescending(wd => wd.EndDate).ToList();
                // A day with at most one active entry needs no dedup. Every other day writes one
                // log line that carries logIdentifier.
                if (perDayOrdered.Count() <= 1) continue;

                new ExceptionLog(string.Format("WorkingDays needed dedup. Hashcode: {0}", logIdentifier), Configuration.Instance.LogPath, null);

                bool specialWorkingDayFound = perDayOrdered.Contains(minDateWorkingDay) || perDayOrdered.Contains(maxDateWorkingDay);

                for (int i = 0; i < perDayOrdered.Count(); i++)
                {
                    var perd = perDayOrdered[i];

                    // On a day without a protected entry, index 0 is kept: the earliest start,
                    // with the latest end first on ties. On a day with a protected entry, only
                    // protected entries stay. Example for a one-day list with 08:00, 10:00 and
                    // 12:00: the minimum is 12:00 and the maximum is 08:00, so both stay and 10:00
                    // is removed.
                    if (!specialWorkingDayFound && i != 0 || specialWorkingDayFound && perd != minDateWorkingDay && perd != maxDateWorkingDay)
                    {
                        perd.IsDeleted = true;
                        // The entry is flagged, removed from the caller's list in place, and
                        // returned, so the caller can pass the returned list on for deletion.
                        workingDays.Remove(perd);
                        removedWorkingDays.Add(perd);
                    }
                }
            }
            return removedWorkingDays;
        }

        /// <summary>
        /// Is identical if both have the same working days and the correct days are charged with the correct type
        /// No working days (null) 
        /// is combined with an empty list (list count = 0) 
        /// and both are combined with zero working days / in an empty list (because zero working days position, limit working days are allowed)
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool WorkingDaysListIdentical(this List<WorkingDay> list1, List<WorkingDay> list2)
        {
            // Two null lists are identical. A null list and an empty list are not, because the
            // one-null test returns false first.
            if (list1 == null && list2 == null) return true;
            if ((list1 == null && list2 != null)
                || list1 != null && list2 == null
                || list1.Count != list2.Count) return false;             

            // OrderBy is stable, so entries with equal Dates keep their input order. The same
            // duplicates in a different order can pair up unequally and give false.
            List<WorkingDay> list1Orderd = list1.OrderBy(wd => wd.Date).ToList();
            List<WorkingDay> list2Orderd = list2.OrderBy(wd => wd.Date).ToList();

            for (int i = 0; i < list1Orderd.Count; i++)
            {
                // IsDeleted is part of the comparison, so a soft-deleted entry makes two otherwise
                // equal lists differ.
                if (list1Orderd[i].WorkingDayType != list2Orderd[i].WorkingDayType
                    || list1Orderd[i].DayFactor != list2Orderd[i].DayFactor
                    || list1Orderd[i].IsDeleted != list2Orderd[i].IsDeleted
                    || list1Orderd[i].Date != list2Orderd[i].Date
                    || list1Orderd[i].EndDate != list2Orderd[i].EndDate)
                {
                    return false;
                }
            }

            return true;
        }

        public static List<List<WorkingDay>> GetPeriods(List<WorkingDay> list)
        {
            // Entries are read in the given order without sorting. Consecutive entries of the same
            // type share a period. For ascending input, only a change of type starts a new one.
            // Example: Shipping Mon, Shipping Wed, Charged Thu gives two periods. An empty list
            // gives no periods.
            List<List<WorkingDay>> periods = new List<List<WorkingDay>>();
            foreach (var wd in list)
            {
                List<WorkingDay> last = periods.LastOrDefault();
                // The date test starts a new period only when the previous entry's day is later
                // than the day after wd, which needs input that is not ascending.
                if (last == null || last.Last().WorkingDayType != wd.WorkingDayType || last.Last().Date.Date > wd.Date.AddDays(1).Date)
                {
                    last = new List<WorkingDay>();
                    periods.Add(last);
                }
                last.Add(wd);
            }

            return periods;
        }

        public static string GetShippingTimesString(List<WorkingDay> list)
        {
            // A null list, an empty list or a list without Shipping periods gives an empty string.
            if (list == null) return string.Empty;
            if (list.Count == 0) return string.Empty;
            // Every entry in a period shares its type, so checking the first entry selects whole
            // Shipping periods.
            var shipping = GetPeriods(list).Where(p => p.First().WorkingDayType == WorkingDayType.Shipping).ToList();
            if (shipping.Count() == 0) return string.Empty;

            // FirstOrDefault and LastOrDefault on DateTime give DateTime.MinValue, not null, when
            // there is no Charged or Uncharged day. The MinValue test below relies on this.
            DateTime? backToStart = list.Where(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged)
                .OrderBy(wd => wd.Date).ThenBy(wd => wd.Date)
                .Select(wd => wd.Date).FirstOrDefault();
            DateTime? backToEnd = list.Where(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged)
                .OrderBy(wd => wd.Date).ThenBy(wd => wd.Date)
                .Select(wd => wd.Date).LastOrDefault();

            DateTime? startDate = shipping.First().First().Date;
            DateTime? endDate = shipping.Last().Last().EndDate;

            // A single shipping period inside the charged/uncharged range, or a list with no
            // charged or uncharged days, uses the ShippingTimesMoreThanTwoPeriods text with the
            // first and last day of the first period.
            if ((shipping.Count == 1 && startDate >= backToStart && endDate <= backToEnd) || (backToStart == DateTime.MinValue || backToEnd == DateTime.MinValue))
            {
                return string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesMoreThanTwoPeriods"), 
                    shipping[0].First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                    shipping[0].Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat));
            }
            // The remaining single-period cases are split by position. A period starting before
            // the charged range uses ShippingTimesOnePeriod. A later one uses
            // ShippingTimesTwoPeriods. Both print the day of the last entry's Date, not its
            // EndDate.
            if (shipping.Count == 1 && startDate < backToStart)
            {
                return string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesOnePeriod"),
                    shipping[0].First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                    shipping[0].Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat));
            }
            if (shipping.Count == 1 && endDate >= backToStart)
            {
                return string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesTwoPeriods"),
                    shipping[0].First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                    shipping[0].Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat));
            }
            // With exactly two periods, the first uses the OnePeriod text and the second uses the
            // TwoPeriods text, one line each. AppendLine leaves a trailing newline.
            if (shipping.Count() == 2)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesOnePeriod"), 
                    shipping[0].First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                    shipping[0].Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)));
                sb.AppendLine(string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesTwoPeriods"), 
                    shipping[1].First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                    shipping[1].Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)));

                return sb.ToString();
            }
            if (shipping.Count() > 2)
            {
                // With three or more periods, each one gets its own line with the
                // MoreThanTwoPeriods text.
                StringBuilder sb = new StringBuilder();
                foreach (List<WorkingDay> s in shipping)
                {
                    sb.AppendLine(string.Format(IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ShippingTimesMoreThanTwoPeriods"),
                        s.First().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), 
                        s.Last().Date.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)));
                }
                return sb.ToString();
            }
            return string.Empty;
        }


        public static List<WorkingDay> ExtendedWorkingDays(DataCollection dataCollection, List<WorkingDay> workingDays, 
            int daysToAddBefore = 2, int daysToAddAfter = 2)
        {
            // Works on clones, so the caller's entries are never modified. A null or empty input
            // returns a new empty list.
            List<WorkingDay> extendedWds = new List<WorkingDay>();
            if (workingDays != null && workingDays.Count > 0)
            {
                foreach (WorkingDay wd in workingDays)
                {
                    WorkingDay newWd = new WorkingDay();
                    wd.Clone(ref newWd);
                    extendedWds.Add(newWd);
                }

                extendedWds = extendedWds.OrderBy(wd => wd.Date).ToList();
                WorkingDay first = extendedWds.First();
                WorkingDay last = extendedWds.Last();

                // Each padding entry copies the first entry and moves it i calendar days earlier,
                // ignoring weekends. It spans 00:00 to 23:59, and Charged becomes Uncharged while
                // other types are kept. Example: first is Mon 08:00–17:00 Charged and
                // daysToAddBefore is 2, which adds Sat and Sun entries as Uncharged 00:00–23:59.
                for (int i = 1; i <= daysToAddBefore; i++)
                {
                    WorkingDay previous = new WorkingDay();
                    first.Clone(ref previous);
                    if (first.WorkingDayType == WorkingDayType.Charged)
                    {
                        previous.WorkingDayType = WorkingDayType.Uncharged;
                    }
                    previous.Date = previous.Date.Date.AddDays(-i);
                    previous.EndDate = previous.EndDate.Date.AddDays(-i).AddHours(23).AddMinutes(59);
                    extendedWds.Add(previous);
                }

                // Mirrors the padding before: clones of the last entry are added on the following
                // calendar days, with Charged turned into Uncharged.
                for (int i = 1; i <= daysToAddAfter; i++)
                {
                    WorkingDay next = new WorkingDay();
                    last.Clone(ref next);
                    if (last.WorkingDayType == WorkingDayType.Charged)
                    {
                        next.WorkingDayType = WorkingDayType.Uncharged;
                    }
                    next.Date = next.Date.Date.AddDays(i);
                    next.EndDate = next.EndDate.Date.AddDays(i).AddHours(23).AddMinutes(59);
                    extendedWds.Add(next);
                }

                extendedWds = extendedWds.OrderBy(wd => wd.Date).ToList();
                WorkingDay firstExtended = extendedWds.First();
                // The original start time moves onto the earliest padding entry, and the cloned
                // first entry now starts at midnight. In the example, Sat starts at 08:00 and Mon
                // at 00:00. With no padding before, firstExtended is first itself and ends at
                // midnight.
                firstExtended.Date = firstExtended.Date.AddHours(first.Date.Hour).AddMinutes(first.Date.Minute);
                first.Date = first.Date.Date;
                WorkingDay lastExtended = extendedWds.Last();
                // The original end time moves onto the last padding entry, and the cloned last
                // entry now ends at 23:59.
                lastExtended.EndDate = lastExtended.EndDate.Date.AddHours(last.EndDate.Hour).AddMinutes(last.EndDate.Minute);
                last.EndDate = last.EndDate.Date.AddHours(23).AddMinutes(59);
            }
            return extendedWds;
        }


        /// <summary>
        /// Returns list of all working days for all given positions
        /// where date is not containe on multiple times in list
        /// </summary>
        /// <param name="positions"></param>
        /// <returns></returns>
        public static List<WorkingDay> CollectWorkingDaysForPositions(this List<Position> positions)
        {
            // Entries are merged across positions by exact Date equality, including the time of
            // day. The first occurrence of a date is copied into the result. A later entry with
            // the same date only matters when it is Charged.
            List<WorkingDay> result = new List<WorkingDay>();
            for (int p = 0; p < positions.Count; p++)
            {
                for (int w = 0; w < positions[p].WorkingDays.Count(); w++)
                {
                    WorkingDay wd = null;
                    for (int i = 0; i < result.Count; i++)
                    {
                        // The search stops at the first result entry with this date. A match of
                        // the same type leaves that entry unchanged.
                        if (positions[p].WorkingDays[w].Date == result[i].Date)
                        {
                            wd = result[i];
                            if (wd.WorkingDayType == positions[p].WorkingDays[w].WorkingDayType)
                            {
                                break;
                            }
                            else
                            {
                                // WorkingDayType 'Uncharged' is already added to result-List and
                                // WorkingDayType 'Charged' for the same date is a part of current position
                                //so the total WorkingDayType for the specific date needs to be 'Charged' in any case
                                if (positions[p].WorkingDays[w].WorkingDayType == DataWarehouse.Models.Enum.WorkingDayType.Charged)
                                {
                                    // Only the copy held in result is upgraded, never the
                                    // position's own entry. Example: position A has Mon Uncharged
                                    // and position B has Mon Charged, giving one Mon entry of type
                                    // Charged. The reverse order also ends Charged.
                                    wd.WorkingDayType = DataWarehouse.Models.Enum.WorkingDayType.Charged;
                                }
                                break;
                            }
                        }
                    }

                    // new working day element is added into result-List, because its date isn't contained within result-List
                    if (wd == null)
                    {
                        // The entry added is a copy of the position's own instance.
                        WorkingDay copy = new WorkingDay();
                        positions[p].WorkingDays[w].Clone(ref copy);
                        result.Add(copy);
                    }
                }
            }
            return result;
        }

        public static bool CheckDefaultDaysAlreadyExists(List<WorkingDay> workingDays,
            Dictionary<WorkingDayType, int> defaultStartWorkingDays, Dictionary<WorkingDayType, int> defaultEndWorkingDays,
            List<Holiday> holidays = null, Country holidayCountry = null, County holidayCounty = null)
        {
            // Checks a sorted copy, so workingDays itself is never reordered. Start rules run in
            // ascending Key.Priority, and the sign of each count is ignored.
            bool allDefaultDaysExist = true;
            List<WorkingDay> wd = workingDays.OrderBy(d => d.Date).ToList();

            foreach (var startRunner in defaultStartWorkingDays.OrderBy(d => d.Key.Priority))
            {
                int startRunnerAbsolute = startRunner.Value;
                if (startRunnerAbsolute<0)
                {
                    startRunnerAbsolute *= -1;
                }

                // Entries are taken from the front, one per step, and each must have the rule's
                // type. Weekend and holiday entries are taken without counting. Example: for
                // {Uncharged: 2} with Fri, Sat, Sun and Mon all Uncharged, Fri counts once, Sat
                // and Sun are skipped, and Mon reaches 2.
                for (int c = 0; c < startRunnerAbsolute; c++)
                {
                    WorkingDay first = wd.FirstOrDefault();
                    if (first != null && first.WorkingDayType == startRunner.Key)
                    {
                        if (first.Date.DayOfWeek == DayOfWeek.Saturday || first.Date.DayOfWeek == DayOfWeek.Sunday || first.Date.IsHoliday(holidays, holidayCountry, holidayCounty))
                        {
                            c--;
                        }
                        wd.RemoveAt(0);
                    }
                    else
                    {
                        // A wrong type, or running out of entries, ends all checking with false.
                        allDefaultDaysExist = false;
                        break;
                    }

                    if (!allDefaultDaysExist)
                    {
                        break;
                    }
                }
            }

            if (allDefaultDaysExist)
            {
                // The end check starts from a new descending copy of every entry, so with a short
                // list an entry taken by a start rule can also count for an end rule.
                wd = workingDays.OrderByDescending(d => d.Date).ToList();
                foreach (var endRunner in defaultEndWorkingDays.OrderBy(d => d.Key.Priority))
                {
                    int endRunnerAbsolute = endRunner.Value;
                    if (endRunnerAbsolute < 0)
                    {
                        endRunnerAbsolute *= -1;
                    }

                    for (int c = 0; c < endRunnerAbsolute; c++)
                    {
                        WorkingDay last = wd.FirstOrDefault();
                        if (last != null && last.WorkingDayType == endRunner.Key)
                        {
                            if (last.Date.DayOfWeek == DayOfWeek.Saturday || last.Date.DayOfWeek == DayOfWeek.Sunday || last.Date.IsHoliday(holidays, holidayCountry, holidayCounty))
                            {
                                c--;
                            }
                            wd.RemoveAt(0);
                        }
                        else
                        {
                            allDefaultDaysExist = false;
                            break;
                        }

                        if (!allDefaultDaysExist)
                        {
                            break;
                        }
                    }
                }
            }

            return allDefaultDaysExist;
        }

        public static List<WorkingDay> SetDefaultDays(Configuration configuration, Database client, List<WorkingDay> workingDays,
            Dictionary<WorkingDayType, int> defaultStartWorkingDays, Dictionary<WorkingDayType, int> defaultEndWorkingDays,
            List<Holiday> holidays = null, Country holidayCountry = null, County holidayCounty = null)
        {
            // The sorted copy is used only to find the first and last entries. New entries are
            // appended to the caller's workingDays, which is returned as the same instance,
            // unsorted.
            List<WorkingDay> wd = workingDays.OrderBy(d => d.Date).ToList();

            WorkingDay first = wd.FirstOrDefault();
            WorkingDay last = wd.LastOrDefault();

            if (first != null && defaultStartWorkingDays != null && defaultStartWorkingDays.Count > 0)
            {
                foreach (var startRunner in defaultStartWorkingDays.OrderByDescending(d => d.Key.Priority))
                {
                    // Start counts are forced negative so AddBusinessDays moves backwards from the
                    // first Date. Rules run in descending Key.Priority.
                    int startRunnerAbsolute = startRunner.Value;
                    if (startRunnerAbsolute > 0)
                    {
                        startRunnerAbsolute *= -1;
                    }

                    DateTime start = first.Date.AddBusinessDays(startRunnerAbsolute, holidays, holidayCountry, holidayCounty);
                    // Every calendar day from start up to the first entry's day gets a midnight
                    // entry of the rule's type, including weekends between them. Example: if
                    // AddBusinessDays gives the Thursday before a Monday first day, Thursday
                    // through Sunday are added.
                    while (start.Date < first.Date.Date)
                    {
                        WorkingDay startWorkingDay = new WorkingDay();
                        startWorkingDay.Date = start.Date;
                        startWorkingDay.WorkingDayType = startRunner.Key;
                        workingDays.Add(startWorkingDay);

                        start = start.Date.AddDays(1);
                    }

                    // first becomes the new earliest entry, so the next rule extends before the
                    // days just added.
                    first = workingDays.OrderBy(d => d.Date).First();
                }
            }

            if (last != null && defaultEndWorkingDays != null && defaultEndWorkingDays.Count > 0)
            {
                foreach (var endRunner in defaultEndWorkingDays.OrderByDescending(d => d.Key.Priority))
                {
                    // End counts are forced positive so AddBusinessDays moves forward from the
                    // last Date.
                    int endRunnerAbsolute = endRunner.Value;
                    if (endRunnerAbsolute < 0)
                    {
                        endRunnerAbsolute *= -1;
                    }

                    DateTime end = last.Date.AddBusinessDays(endRunnerAbsolute, holidays, holidayCountry, holidayCounty);
                    // New end entries are added from end back to the day after last. Their Date is
                    // set to end itself, not end.Date, so they keep end's time of day. Only Date
                    // and type are set.
                    while (end.Date > last.Date.Date)
                    {
                        WorkingDay endWorkingDay = new WorkingDay();
                        endWorkingDay.Date = end;
                        endWorkingDay.WorkingDayType = endRunner.Key;
                        workingDays.Add(endWorkingDay);

                        end = end.AddDays(-1);
                    }

                    // last becomes the new latest entry, so the next end rule extends after the
                    // days just added.
                    last = workingDays.OrderBy(d => d.Date).Last();
                }
            }

            return workingDays;
        }
    }
}
