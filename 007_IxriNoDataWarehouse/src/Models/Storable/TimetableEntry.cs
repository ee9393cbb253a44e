/*
 * Stores one dated timetable item in the timetableentries table and ties it to a process or a
 * process project through hashcode strings rather than object references. The static Load methods
 * fetch entries for a batch of owners in a single query filtered by those hashcodes. They group
 * the results by hashcode and hand each owner its own list, so one round trip serves many owners.
 * The IExportable members expose the same data to an exporter, formatting Start and End with the
 * date format held by DataCollection.CurrentInstance.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(
        TableName = "timetableentries",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted")]
    public class TimetableEntry : StorableBase, IExportable
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { this.SetPropertyField(ref this._name, value, "Name"); }
        }

        private DateTime _start;
        [StorableProperty(ColumnOverrideName = "DateStart")]
        public DateTime Start
        {
            get { return _start; }
            set { this.SetPropertyField(ref this._start, value, "Start"); }
        }

        private DateTime _end;
        [StorableProperty(ColumnOverrideName = "DateEnd")]
        public DateTime End
        {
            get { return _end; }
            set { this.SetPropertyField(ref this._end, value, "End"); }
        }

        private TimeTableCategory _timeTableCategory;
        [StorableProperty]
        public TimeTableCategory TimeTableCategory
        {
            get { return _timeTableCategory; }
            set { this.SetPropertyField(ref this._timeTableCategory, value, "TimeTableCategory"); }
        }

        private bool _notRequired;
        [StorableProperty]
        public bool NotNeeded
        {
            get { return _notRequired; }
            set { this.SetPropertyField(ref this._notRequired, value, "NotNeeded"); }
        }


        private string _details;
        [StorableProperty]
        public string Details
        {
            get { return _details; }
            set { this.SetPropertyField(ref this._details, value, "Details"); }
        }

        private string _processProjectHashcode;
        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get { return _processProjectHashcode; }
            set { this.SetPropertyField(ref this._processProjectHashcode, value, "ProcessProjectHashcode"); }
        }

        private string _processHashcode;
        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { this.SetPropertyField(ref this._processHashcode, value, "ProcessHashcode"); }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// Fills an existing instance with category, name, times and NotNeeded; Details is not
        /// copied. Clearing keepProcess or keepProcessProject leaves that hashcode on the clone as
        /// it was, for example null on a fresh instance, which leaves the clone unlinked from that
        /// owner.
        /// </summary>
        public void Clone(ref TimetableEntry clonedTimeTableEntry, bool keepProcess = true, bool keepProcessProject = true)
        {
            clonedTimeTableEntry.TimeTableCategory = this.TimeTableCategory;
            clonedTimeTableEntry.Name = Name;
            clonedTimeTableEntry.Start = Start;
            clonedTimeTableEntry.End = End;
            clonedTimeTableEntry.NotNeeded = NotNeeded;

            if (keepProcess)
            {
                clonedTimeTableEntry.ProcessHashcode = ProcessHashcode;
            }

            if (keepProcessProject)
            {
                clonedTimeTableEntry.ProcessProjectHashcode = ProcessProjectHashcode;
            }
        }

        #region Process
        /// <summary>
        /// Wraps the single process in a one-item list so that both paths share the batch query.
        /// </summary>
        public static void LoadTimetableEntriesForProcess(DataCollection dataCollection, Process process)
        {
            LoadTimetableEntriesForProcesses(dataCollection, process.SingleObjectToList());
        }

        public static void LoadTimetableEntriesForProcesses(DataCollection dataCollection, List<Process> processes)
        {
            // A null or empty list returns at once, so in that case no process gets its Timetable
            // replaced or TimetableLoaded set.
            if (processes != null && processes.Count > 0)
            {
                // Builds the SQL IN list by wrapping each hashcode in single quotes and doubling
                // any quote inside it: hashcodes a1 and b'2 give 'a1', 'b''2'. A null hashcode
                // becomes '' because the null-conditional yields null and concatenation treats
                // null as empty.
                var hashcodes = string.Join(", ", processes.Select(p => "'" + p.Hashcode?.Replace("'", "''") + "'"));
                // Groups every loaded entry by ProcessHashcode so each process is served without
                // another query. Indexing the lookup with a key it lacks yields an empty sequence
                // rather than an exception.
                var loadedTimetableEntriesLookup =
                    dataCollection
                      .GenericStorableController
                      .LoadAll<TimetableEntry>(LoadingOptions.Default, null, $"ProcessHashcode IN ({hashcodes})")
                      .ToLookup(te => te.ProcessHashcode);

                foreach (var process in processes)
                {
                    // Each process gets a fresh list, empty when no entries matched, replacing
                    // whatever Timetable held before. TimetableLoaded then marks the list as
                    // filled.
                    process.Timetable = loadedTimetableEntriesLookup[process.Hashcode].ToList();
                    process.TimetableLoaded = true;
                }
            }
        }
        #endregion

        #region ProcessProject

        public static void LoadTimetableEntriesForProcessProject(DataCollection dataCollection, ProcessProject processProject)
        {
            LoadTimetableEntriesForProcessProjects(dataCollection, processProject.SingleObjectToList());
        }

        /// <summary>
        /// Uses the same batching and quoting as the process version, but filters and groups on
        /// ProcessProjectHashcode. Unlike that version, it sets no loaded flag on the project.
        /// </summary>
        public static void LoadTimetableEntriesForProcessProjects(DataCollection dataCollection, List<ProcessProject> processProjects)
        {
            if (processProjects != null && processProjects.Count > 0)
            {
                var hashcodes = string.Join(", ", processProjects.Select(p => "'" + p.Hashcode?.Replace("'", "''") + "'"));
                var loadedTimetableEntriesLookup =
                      dataCollection
                        .GenericStorableController
                        .LoadAll<TimetableEntry>(LoadingOptions.Default, null, $"ProcessProjectHashcode IN ({hashcodes})")
                        .ToLookup(te => te.ProcessProjectHashcode);

                foreach (var processProject in processProjects)
                {
                    processProject.TimeTableEntries = loadedTimetableEntriesLookup[processProject.Hashcode].ToList();
                }
            }
        }

        #endregion

        #region IExportable

        /// <summary>
        /// This export column's getter formats Start with the configured date format. Its setter
        /// only stores into _dummyColumn, so assigning it never changes Start.
        /// </summary>
        public string StartColumn
        {
            get
            {
                var startText = string.Empty;
                if (Start != null)
                {
                    // Reading this dereferences DataCollection.CurrentInstance and its
                    // Configuration, so both must be set whenever the column is read.
                    startText = Start.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                }

                return startText;
            }
            set
            {
                _dummyColumn = value;
            }
        }

        public string EndColumn
        {
            get
            {
                var endText = string.Empty;
                if (End != null)
                {
                    endText = End.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                }

                return endText;
            }
            set
            {
                _dummyColumn = value;
            }
        }

        public string ExportName => "TimetableEntry";

        /// <summary>
        /// Start and End come back as strings formatted like StartColumn and EndColumn, matched by
        /// exact case-sensitive key comparison. Any other key is resolved through
        /// GetPropertyByPath.
        /// </summary>
        public object GetProperty(string key)
        {
            var toReturn = new object();
            try
            {
                if (string.Compare(key, "Start") == 0)
                {
                    if (Start != null)
                    {
                        toReturn = Start.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                    }
                }
                else if (string.Compare(key, "End") == 0)
                {
                    if (End != null)
                    {
                        toReturn = End.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                    }
                }
                else
                {
                    toReturn = this.GetPropertyByPath(key);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }

            return toReturn;
        }

        /// <summary>
        /// Returns an empty string for every key and list, so this type adds nothing to list-valued
        /// export columns.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Receives the values assigned to StartColumn and EndColumn.
        /// </summary>
        private string _dummyColumn;
        #endregion

        /// <summary>
        /// Builds an unstored sample entry named Soundcheck that spans one day, starting seven days
        /// after the current local time. It has no owner hashcodes and no category.
        /// </summary>
        public static TimetableEntry GetDummyTimetableEntry()
        {
            return new TimetableEntry
            {
                Name = "Soundcheck",
                Start = DateTime.Now.AddDays(7),
                End = DateTime.Now.AddDays(8),
            };
        }
    }
}
