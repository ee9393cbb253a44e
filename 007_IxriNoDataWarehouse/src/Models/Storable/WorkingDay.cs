/*
 * Defines a stored working-day record with a start (Date), an end (EndDate) and a type that drives
 * its day factor, plus static helpers around it. Each record points by hashcode to a position, a
 * process, a process project or a position sub group. The navigation setters copy the referenced
 * object's hashcode into those stored fields. The static helpers load, save and delete records by
 * reference, and merge days from several positions into one list per calendar date. They also
 * check that a period is continuous and that its priorities make sense, format date ranges, and
 * build day lists from start and end times.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DatabaseApi.Adapter;
    using IxriNo.Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable.Generic;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// Maps to the workingdays table. The loaders below filter on the Deleted column explicitly,
    /// and IsDeleted is bound to that column by its own override name.
    /// </summary>
    [StorableClass(TableName = "workingdays", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = null)]
    public class WorkingDay : Generator.StorableBase
    {
        // Fields
        private string _positionHashcode;
        private string _processHashcode;
        private string _processProjectHashcode;
        private string _positionSubGroupHashcode;
        private DateTime _date;
        private DateTime _endDate;
        private WorkingDayType _workingDayType;
        private decimal _dayFactor;

        /// <summary>
        /// Navigation objects are kept apart from the hashcode fields. Setting a hashcode property
        /// directly does not update or clear these.
        /// </summary>
        private Position _position;
        private Process _process;
        private ProcessProject _processProject;
        private PositionSubGroup _positionSubGroup;
        [StorableProperty]
        public string PositionHashcode
        {
            get
            {
                return _positionHashcode;
            }
            set
            {
                this.SetPropertyField(ref _positionHashcode, value, "PositionHashcode");
            }
        }
        [StorableProperty]
        public string ProcessHashcode
        {
            get
            {
                return _processHashcode;
            }
            set
            {
                this.SetPropertyField(ref _processHashcode, value, "ProcessHashcode");
            }
        }
        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get
            {
                return _processProjectHashcode;
            }
            set
            {
                this.SetPropertyField(ref _processProjectHashcode, value, "ProcessProjectHashcode");
            }
        }
        [StorableProperty]
        public string PositionSubGroupHashcode
        {
            get
            {
                return _positionSubGroupHashcode;
            }
            set
            {
                this.SetPropertyField(ref _positionSubGroupHashcode, value, "PositionSubGroupHashcode");
            }
        }
        [StorableProperty]
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                this.SetPropertyField(ref _date, value, "Date");
            }
        }
        [StorableProperty]
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                this.SetPropertyField(ref _endDate, value, "EndDate");
            }
        }
        /// <summary>
        /// Stored in the IsRollDay column even though the value is a full WorkingDayType.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IsRollDay")]
        public WorkingDayType WorkingDayType
        {
            get
            {
                return _workingDayType;
            }
            set
            {
                // Charged forces DayFactor to 1, Configurable keeps whatever factor is already
                // set, and any other type forces 0. For example, switching a day with factor 0.5
                // from Configurable to Charged leaves it at 1. Because DayFactor is assigned
                // before the type field, code that sets a custom factor must set it after the
                // type.
                if (value == WorkingDayType.Charged)
                {
                    DayFactor = 1;
                }
                else if (value != WorkingDayType.Configurable)
                {
                    DayFactor = 0;
                }

                this.SetPropertyField(ref _workingDayType, value, "WorkingDayType");
            }
        }
        [StorableProperty]
        public decimal DayFactor
        {
            get
            {
                return _dayFactor;
            }
            set
            {
                this.SetPropertyField(ref _dayFactor, value, "DayFactor");
            }
        }

        /// <summary>
        /// The new members hide the base members so the base values can be bound to this table's
        /// column names.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        // Navigation Properties
        public Position Position {
            get
            {
                return _position;
            }
            set
            {
                // Keeps PositionHashcode in step with the object: a null position clears the
                // stored hashcode.
                _position = value;
                if (_position != null)
                    this.PositionHashcode = _position.Hashcode;
                else
                    this.PositionHashcode = null; }
        }
        public Process Process {
            get
            {
                return _process;
            }
            set
            {
                _process = value;
                if (_process != null)
                    ProcessHashcode = _process.Hashcode;
                else
                    ProcessHashcode = null;
            }
        }
        public ProcessProject ProcessProject {
            get
            {
                return _processProject;
            }
            set
            {
                _processProject = value;
                ProcessProjectHashcode = _processProject?.Hashcode;
            }
        }
        public PositionSubGroup PositionSubGroup
        {
            get
            {
                return _positionSubGroup;
            }
            set
            {
                _positionSubGroup = value;
                PositionSubGroupHashcode = _positionSubGroup?.Hashcode;
            }
        }

        // IsEventDay Indicates if the workinday is one of the WorkingDayType defined as IsEventDay
        public bool IsEventDay { get { return (this.WorkingDayType == WorkingDayType.Charged || this.WorkingDayType == WorkingDayType.Configurable); } set { } }
        /// <summary>
        /// The exact complement of IsEventDay: true for every type other than Charged and
        /// Configurable.
        /// </summary>
        public bool IsRollDay { get { return (this.WorkingDayType != WorkingDayType.Charged && this.WorkingDayType != WorkingDayType.Configurable); } set { } }


        // GeneratedProperty
        public string TimeColumn
        {
            get
            {
                StringBuilder string_TimeColumn = new StringBuilder();
                // Joins the start time and the end time with " - ", both in the configured time
                // format. The calendar date is left out.
                string_TimeColumn.Append(string.Format("{0} - {1}", this.Date.ToString(Configuration.Instance.DateFormat.TimeFormat), this.EndDate.ToString(Configuration.Instance.DateFormat.TimeFormat)));
                return string_TimeColumn.ToString();
            }
        }

        // GeneratedProperty
        public string EndTimeColumn
        {
            get
            {
                return this.EndDate.ToString(Configuration.Instance.DateFormat.TimeFormat);
            }
        }

        public decimal? RentalScaleDayFactor
        {
            get; set;
        }

        /// <summary>
        /// Null until RentalScaleDayFactor is set. For example, a rental scale of 0.5 on a Charged
        /// day (factor 1) gives 0.5.
        /// </summary>
        public decimal? FactoredDayFactor
        {
            get
            {
                if (RentalScaleDayFactor == null)
                    return null;
                return RentalScaleDayFactor * this.DayFactor;
            }
        }

        public WorkingDay()
        {
            // Going through the setter makes a new day Charged with DayFactor 1.
            this.WorkingDayType = WorkingDayType.Charged;
        }

        /// <summary>
        /// Copies only the times, the type and the factor; hashcodes, navigation objects and
        /// RentalScaleDayFactor are not copied. The type is set before the factor, so the source's
        /// factor wins over the 1 or 0 the type setter would impose.
        /// </summary>
        public void Clone(ref WorkingDay clonedWorkingDay)
        {
            clonedWorkingDay.Date = this.Date;
            clonedWorkingDay.EndDate = this.EndDate;
            clonedWorkingDay.WorkingDayType = this.WorkingDayType;
            clonedWorkingDay.DayFactor = DayFactor;
        }

        public static List<WorkingDay> LoadWorkingDaysForProcessProject(ProcessProject processProject)
        {
            // A null argument gives null rather than an empty list.
            if (processProject == null) { return null; }
            // Single quotes in the hashcode are doubled before it is embedded in the filter text,
            // and deleted rows are excluded.
            return DataCollection.CurrentInstance.GenericStorableController.LoadAll<WorkingDay>(IxriNo.Core.Storing.Models.LoadingOptions.Default, null, $"ProcessProjectHashcode='{processProject.Hashcode?.Replace("'", "''")}' AND Deleted=0", true);
        }

        public static List<WorkingDay> LoadWorkingDaysForPosition(Position position)
        {
            if (position == null) { return null; }
            return DataCollection.CurrentInstance.GenericStorableController.LoadAll<WorkingDay>(IxriNo.Core.Storing.Models.LoadingOptions.Default, null, $"PositionHashcode='{position.Hashcode?.Replace("'", "''")}' AND Deleted=0", true);
        }
        
        public static async Task BulkSaveAsync(Database client, IEnumerable<WorkingDay> wds)
        {
            // Runs the synchronous BulkSave on the thread pool, so exceptions surface when the
            // task is awaited.
            await Task.Run(() => BulkSave(client, wds));
        }

        public static void BulkSave(Database client, IEnumerable<WorkingDay> wds)
        {
            try
            {
                // A day with none of the four hashcodes only produces a critical log entry; the
                // save below still goes ahead.
                if (wds.Where(wd => string.IsNullOrEmpty(wd.ProcessProjectHashcode) &&
                                    string.IsNullOrEmpty(wd.ProcessHashcode) &&
                                    string.IsNullOrEmpty(wd.PositionHashcode) &&
                                    string.IsNullOrEmpty(wd.PositionSubGroupHashcode)).ToList().Count > 0)
                {
                    var _ = new ExceptionLog("Critical: Trying to store working days without a reference to a processproject nor to a process nor to a position.",
                                             DataCollection.CurrentInstance.Configuration.LogPath);
                }

                // Saving is skipped for an empty sequence. The sequence is enumerated more than
                // once, so a lazy query is evaluated again each time.
                if (wds.Count() > 0)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Save(wds);
                }
            }
            catch (Exception e)
            {
                // Logs, then rethrows with the original stack trace.
                e.Log();
                throw;
            }
        }


        public static void DeleteForProcessProject(Database client, string processProjectHashcode)
        {
            try
            {
                // The stored procedure does the actual delete, matching on the process project
                // hashcode passed as its parameter.
                client.QueueDbStoredProcCommand("PUBLIC_WORKINGDAY_DELETE_DEFINITION_FOR_PROCESSPROJECT", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@processProjectHashcode", processProjectHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        public static void DeleteForPosition(Database client, string positionHashcode)
        {
            try
            {
                // The position variant of the stored-procedure delete; the database decides which
                // rows go.
                client.QueueDbStoredProcCommand("PUBLIC_WORKINGDAY_DELETE_DEFINITION_FOR_POSITION", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@positionHashcode", positionHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        public static void DeleteForPositionSubGroup(Database client, string positionSubGroupHashcode)
        {
            try
            {
                // The position sub group variant of the stored-procedure delete.
                client.QueueDbStoredProcCommand("PUBLIC_WORKINGDAY_DELETE_DEFINITION_FOR_POSITIONSUBGROUP", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@positionSubGroupHashcode", positionSubGroupHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Merges the WorkingDays of every position into one entry per calendar date, sorts the
        /// entries by start and then removes duplicates with WorkingDayComparer. A null or empty
        /// positions argument gives an empty list.
        /// </summary>
        public static List<WorkingDay> GetWorkingDaysForProcessFromPositions(Configuration configuration, Database client, IEnumerable<Position> positions)
        {
            List<WorkingDay> wds = new List<WorkingDay>();

            if (positions != null && positions.Count() > 0)
            {
                foreach (Position p in positions)
                {
                    // The target list starts empty, so every entry in it is a clone. Widening an
                    // entry while merging therefore never changes a position's own days.
                    GetUniqueWorkingDays(wds, p.WorkingDays);
                }
            }

            //order return
            wds.Sort(delegate (WorkingDay a, WorkingDay b)
            {
                return a.Date.CompareTo(b.Date);
            });

            wds = wds.Distinct(new WorkingDayComparer()).Cast<WorkingDay>().ToList();

            return wds;
        }

        /// <summary>
        /// Merges workingDaysToAdd into workingDays in place. A day whose calendar date is new is
        /// cloned and appended. A day matching an existing entry widens that entry's times, and if
        /// the two types differ the entry becomes Undefined.
        /// </summary>
        public static void GetUniqueWorkingDays(List<WorkingDay> workingDays, List<WorkingDay> workingDaysToAdd)
        {
            for (int j = 0; j < workingDaysToAdd.Count; j++)
            {
                WorkingDay wd = null;
                for (int i = 0; i < workingDays.Count; i++)
                {
                    // Days match on the calendar date of Date, ignoring the time. Two entries on
                    // the same calendar date with different start times are therefore merged. On a
                    // match, the existing entry takes the earlier start and the later end.
                    if (workingDaysToAdd[j]?.Date.Date == workingDays[i]?.Date.Date)
                    {
                        if (workingDaysToAdd[j].Date < workingDays[i].Date)
                        {
                            workingDays[i].Date = workingDaysToAdd[j].Date;
                        }
                        if (workingDaysToAdd[j].EndDate > workingDays[i].EndDate)
                        {
                            workingDays[i].EndDate = workingDaysToAdd[j].EndDate;
                        }
                        wd = workingDays[i];
                        break;
                    }
                }
                if (wd == null)
                {
                    wd = new WorkingDay();
                    workingDaysToAdd[j]?.Clone(ref wd);

                    // Appended without any hashcode or navigation reference, because Clone copies
                    // neither.
                    workingDays.Add(wd);
                }
                else
                {
                    if (wd.WorkingDayType != workingDaysToAdd[j].WorkingDayType)
                        wd.WorkingDayType = WorkingDayType.Undefined;
                }
            }
        }

        /// <summary>
        /// True when the sorted, de-duplicated days fall on consecutive calendar dates with no gap;
        /// times of day are ignored. For example, the 1st, 2nd and 3rd give true, while the 1st and
        /// 3rd give false. Zero or one day is always continuous.
        /// </summary>
        public static bool PeriodIsContinuous(List<WorkingDay> workingDays)
        {
            bool ret = true;

            if (workingDays.Count > 1)
            {
                List<WorkingDay> ws = new List<WorkingDay>();
                ws = workingDays.OrderBy(w => w.Date).ToList();

                ws = ws.Distinct(new WorkingDayComparer()).Cast<WorkingDay>().ToList();

                for (int i = 0; i < ws.Count; i++)
                {
                    if (i + 1 < ws.Count)
                    {
                        var wd = ws[i];
                        var wdNext = ws[i+1];

                        // AddDays(1).Date compares calendar dates only, so the 1st at 23:00
                        // followed by the 2nd at 08:00 still counts as adjacent.
                        if (wd.Date.AddDays(1).Date != wdNext.Date.Date)
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// False when some inner day has a lower priority than both of its neighbours. For example,
        /// priorities 2, 1, 2 fail, while 1, 2, 1 and 3, 2, 1 pass. Lists of fewer than three days
        /// always pass.
        /// </summary>
        public static bool PeriodPrioritiesAreMeaningful(List<WorkingDay> workingDays)
        {
            bool ret = true;

            if (workingDays.Count > 2) // i.e.: we don't block for first and last day, but for all days between them
            {
                List<WorkingDay> ws = new List<WorkingDay>();
                ws = workingDays.OrderBy(w => w.Date).ToList();

                // Remove possible duplicated working days
                ws = ws.Distinct(new WorkingDayComparer()).Cast<WorkingDay>().ToList();

                // Start Iteration from second day. Iterate to second last day
                for (int i = 1; i < ws.Count - 1; i++)
                {
                    var wdPrevious = ws[i - 1];
                    var wd = ws[i];
                    var wdNext = ws[i + 1];

                    // Check Priority Incoherence
                    if (wdPrevious.WorkingDayType.Priority > wd.WorkingDayType.Priority &&
                        wdNext.WorkingDayType.Priority > wd.WorkingDayType.Priority)
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Gives a single short date when both values fall on the same calendar date; otherwise it
        /// gives "first - last".
        /// </summary>
        public static string GetWorkingDaysDatesString(DateTime firstDate, DateTime lastDate)
        {
            if (firstDate.Date != lastDate.Date)
            {
                return $"{firstDate.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)} - {lastDate.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)}";
            }
            else
            {
                return $"{firstDate.Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat)}";
            }
        }

        /// <summary>
        /// Builds a readable span. An empty list gives "". A single day gives its date with its
        /// start and end times. A continuous period gives "first start date - last end date".
        /// Otherwise each run of consecutive days is written as a single date or a range, and the
        /// runs are separated by ", " on separate lines unless oneLine is set.
        /// </summary>
        public static string GetWorkingDaysTimeSpanString(List<WorkingDay> workingDays, bool oneLine = false)
        {
            StringBuilder sb = new StringBuilder();
            if (workingDays.Count > 1)
            {
                // Reassigns the local variable only, so the caller's list keeps its order.
                workingDays = workingDays.OrderBy(w => w.Date).ToList();
                if (PeriodIsContinuous(workingDays))
                {
                    sb.Append(string.Format("{0} - {1}", workingDays[0].Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), workingDays[workingDays.Count - 1].EndDate.ToString(Configuration.Instance.DateFormat.ShortDateFormat)));
                }
                else
                {
                    for (int i = 0; i < workingDays.Count; i++)
                    {
                        var start = workingDays[i].Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat);

                        int j = i;
                        for (; j < workingDays.Count; j++)
                        {
                            if (j + 1 < workingDays.Count)
                            {
                                // Unlike PeriodIsContinuous, a run continues only when the next
                                // Date is exactly one day later, time included. Days with
                                // different start times therefore break a run.
                                if (workingDays[j + 1].Date == workingDays[j].Date.AddDays(1))
                                {
                                    continue;
                                }

                            }

                            // The run ended on the day it started, so only the single date is
                            // kept.
                            if (start == workingDays[j].Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat))
                            {
                                break;
                            }

                            start = start + " - " + workingDays[j].Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat);

                            break;
                        }

                        // Resumes after the run. For example, the 1st, 2nd, 3rd and 5th at equal
                        // times give "1st - 3rd, " and then "5th".
                        i = j;
                        if (i + 1 < workingDays.Count)
                        {
                            start = $"{start}, ";
                        }
                        if (oneLine)
                            sb.Append(start);
                        else
                            sb.AppendLine(start);
                    }
                }
            }
            else if (workingDays.Count == 1)
                sb.Append(string.Format("{0} {1} - {2}", workingDays[0].Date.ToString(Configuration.Instance.DateFormat.ShortDateFormat), workingDays[0].Date.ToString(Configuration.Instance.DateFormat.TimeFormat), workingDays[0].EndDate.ToString(Configuration.Instance.DateFormat.TimeFormat)));
            return sb.ToString();
        }

        private static string _separator = "','";

        public static decimal GetAmountChargedDays(List<WorkingDay> workingDays)
        {
            // Adds up the factors, e.g. a Charged day (1), a Configurable day at 0.5 and an
            // Uncharged day (0) give 1.5.
            return workingDays.Sum(wd => wd.DayFactor);
        }

        public static int GetAmountRollDays(List<WorkingDay> workingDays)
        {
            // Counts only Uncharged days, which is narrower than IsRollDay: that property covers
            // every type other than Charged and Configurable.
            return workingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Uncharged);
        }

        /// <summary>
        /// Returns one day running from midnight of start's date to 23:59:59 of end's date, or null
        /// when either value is missing.
        /// </summary>
        public static WorkingDay GetWorkingDayFromDateTime(Configuration configuration, Database client, DateTime? start, DateTime? end)
        {
            WorkingDay wd = null;
            if (start != null && end != null)
            {
                wd = new WorkingDay();
                wd.Date = new DateTime(start.Value.Year, start.Value.Month, start.Value.Day, 0, 0, 0);
                wd.EndDate = new DateTime(end.Value.Year, end.Value.Month, end.Value.Day, 23, 59, 59);
            }
            return wd;
        }

        /// <summary>
        /// Creates one full-day entry, 00:00:00 to 23:59:59, per calendar date from start to end
        /// inclusive. A start after the end, or a missing value, gives an empty list.
        /// </summary>
        public static List<WorkingDay> GetWorkingDaysFromDateTime(DateTime? start, DateTime? end)
        {
            List<WorkingDay> wds = new List<WorkingDay>();
            if (start != null && end != null)
            {
                for (var date = start.Value.Date; date <= end.Value.Date; date = date.AddDays(1))
                {
                    WorkingDay wd = new WorkingDay();
                    wd.Date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                    wd.EndDate = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
                    wds.Add(wd);
                }
            }
            return wds;
        }

        public static List<WorkingDay> GetWorkingDaysFromDateTimeDetailed(Configuration configuration, Database client, DateTime? start, DateTime? end, int startHoursOffset = 0, int startMinutesOffset = 0, int startSecondsOffset = 0, int endHoursOffset = 0, int endMinutesOffset = 0, int endSecondsOffset = 0, bool createMinimunOneDay = false)
        {
            List<WorkingDay> wds = new List<WorkingDay>();
            // When set, a missing range or one whose start is not before its end is replaced by
            // today from midnight to now, so at least one day comes out.
            if (createMinimunOneDay)
                if ((start == null || end == null) || (start != null && end != null && start >= end))
                {
                    start = DateTime.Now.Date;
                    end = DateTime.Now;
                }
            if (start != null && end != null)
            {
                for (var date = start.Value.Date; date <= end.Value.Date; date = date.AddDays(1))
                {
                    int s_hour = 0;
                    int s_mlinute = 0;
                    int s_second = 0;
                    int e_hour = 23;
                    int e_mlinute = 59;
                    int e_second = 59;
                    // Only the clock part of the shifted time is used, and the calendar date stays
                    // fixed. For example, a start at 22:00 with a 3-hour offset gives 01:00 on the
                    // start date.
                    if (date == start.Value.Date)
                    {
                        var t = start.Value.AddHours(startHoursOffset).AddMinutes(startMinutesOffset).AddSeconds(startSecondsOffset);
                        s_hour = t.Hour;
                        s_mlinute = t.Minute;
                        s_second = t.Second;
                    }
                    // When start and end share a date, both branches apply to that one day. For
                    // example, Monday 10:15 to Wednesday 14:30 gives Monday 10:15–23:59:59,
                    // Tuesday as a full day and Wednesday 00:00–14:30.
                    if (date == end.Value.Date)
                    {
                        var t = end.Value.AddHours(endHoursOffset).AddMinutes(endMinutesOffset).AddSeconds(endSecondsOffset);
                        e_hour = t.Hour;
                        e_mlinute = t.Minute;
                        e_second = t.Second;
                    }
                    WorkingDay wd = new WorkingDay();
                    wd.Date = new DateTime(date.Year, date.Month, date.Day, s_hour, s_mlinute, s_second);
                    wd.EndDate = new DateTime(date.Year, date.Month, date.Day, e_hour, e_mlinute, e_second);

                    wds.Add(wd);
                }
            }
            return wds;
        }

        public override string ToString()
        {
            // Falls back to the base text when there is no current collection, since the formats
            // come from its configuration.
            var s = base.ToString();
            if (DataCollection.CurrentInstance != null)
            {
                s = string.Format("{0} - {1}", Date.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat),
                    EndDate.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.TimeFormat));
            }

            return s;
        }
    }
}
