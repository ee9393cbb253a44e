/*
 * Hosts a Gantt timetable in Multi mode and handles its edit, delete and new-entry events, storing
 * changes through StoringProcessor and rebuilding the chart with AugmentForm after each change.
 * Process locks come from SynchronizingLogDataAccessObject. Deleting only checks that a process is
 * unlocked, while creating an entry locks the process for the length of the dialog and releases it
 * in a finally block. Editing an existing entry checks no lock and stores only the entry, not its
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using nGantt;
using System.Windows.Threading;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessScreenTimeTableUserControl.xaml
    /// </summary>
    public partial class ProcessScreenTimeTableUserControl : UserControl
    {
        #region Constructor\Destructor

        public ProcessScreenTimeTableUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            // The Gantt control must be initialised in Multi mode before AugmentForm fills it.
            TimeTableGanttUserControl.Initialize(dataCollection, ProcessTimeTableGanttUserControl.TimeTableMode.Multi);
            TimeTableGanttUserControl.AugmentForm();
        }

        #endregion

        #region ipMembers

        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;

        public string Identification { get; set; }

        #endregion

        #region TimeTableGanttUserControl

        /// <summary>
        /// The entry's process is looked up by ProcessHashcode only to supply its
        /// EventProductionType to the dialog; a null entry or an unknown hashcode does nothing. If
        /// the dialog reports Saved, the handler's entry is stored and the chart rebuilt.
        /// </summary>
        private void TimeTableGanttUserControl_OnEditTimeTableEntry(object sender, TimetableEntry selectedTimeTableEntry)
        {
            try
            {
                if (selectedTimeTableEntry != null)
                {
                    var process = _dataCollection.Processes[selectedTimeTableEntry.ProcessHashcode];

                    if (process != null)
                    {
                        ProcessEventTimeTableHandler processEventTimeTableHandler = new ProcessEventTimeTableHandler(_dataCollection, process.EventProductionType, selectedTimeTableEntry);
                        processEventTimeTableHandler.Owner = _owner;
                        processEventTimeTableHandler.ShowDialog();

                        if (processEventTimeTableHandler.Saved)
                        {
                            StoringProcessor.HandleStorable(processEventTimeTableHandler.TimeTableEntry);
                            TimeTableGanttUserControl.AugmentForm();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TimeTableGanttUserControl_OnDeleteTimeTableEntries(object sender, List<TimetableEntry> selectedTimeTableEntries)
        {
            try
            {
                // Nothing is deleted unless the user confirms with OK.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TimeTableEntry") == MessageBoxResult.OK)
                {
                    var logDataAccessObject = new SynchronizingLogDataAccessObject(_dataCollection);
                    var nonDeletableProcesses = new Dictionary<Process, string>();

                    // Grouping by ProcessHashcode checks each process's lock once and stores each
                    // process once, however many of its entries are selected. For example, three
                    // entries spread over two processes give two lock checks and two saves.
                    foreach (var group in selectedTimeTableEntries.GroupBy(e => e.ProcessHashcode))
                    {
                        var process = _dataCollection.Processes[group.Key];

                        if (process != null)
                        {
                            string lockingUserIdentifier = null;

                            if (!logDataAccessObject.ObjectIsLocked(process, ref lockingUserIdentifier))
                            {
                                foreach (var timeTableEntry in group)
                                {
                                    // Each entry is flagged deleted, moved from the process's
                                    // Timetable to its RemovedTimetable and dropped from the
                                    // shared TimetableEntries collection; the process is then
                                    // stored once after the loop.
                                    timeTableEntry.IsDeleted = true;
                                    process.Timetable.Remove(timeTableEntry);
                                    process.RemovedTimetable.Add(timeTableEntry);
                                    _dataCollection.TimetableEntries.Remove(timeTableEntry);
                                }
                            
                                StoringProcessor.HandleStorable(process);
                            }
                            else
                            {
                                // A locked process keeps all its entries, and the locking user's
                                // identifier is kept for the report. Each key is added once,
                                // because there is one group per hashcode.
                                nonDeletableProcesses.Add(process, lockingUserIdentifier);
                            }
                        }
                    }

                    // All locked processes are reported together in a single dialog after the
                    // loop.
                    if (nonDeletableProcesses.Count > 0)
                    {
                        var sb = new StringBuilder();
                        sb.AppendLine("ErrorMessageMultiTimeTableLockedObjects");
                        sb.AppendLine();

                        foreach (var kv in nonDeletableProcesses)
                        {
                            sb.AppendLine(string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeProcessIsLocked"),
                                kv.Key.Identifier,
                                kv.Value));
                        }

                        PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, sb.ToString(), "", false);
                    }

                    // The chart is rebuilt whenever deletion was confirmed, even if some processes
                    // were locked.
                    TimeTableGanttUserControl.AugmentForm();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TimeTableGanttUserControl_OnNewTimeTableEntry(object sender, nGantt.PeriodSplitter.Period period)
        {
            // Created outside the try so the finally block can reach it.
            var logDataAccessObject = new SynchronizingLogDataAccessObject(_dataCollection);
            // Assigned only after this handler has locked the process, so finally passes null on
            // every path where no lock was taken.
            Process process = null;

            try
            {
                // Only rows whose item is a Process can receive new entries; clicks on other rows
                // do nothing.
                if (period.GanttRow?.Item != null)
                {
                    var p = period.GanttRow.Item as Process;

                    if (p != null)
                    {
                        string lockingUserIdentifier = null;

                        if (!logDataAccessObject.ObjectIsLocked(p, ref lockingUserIdentifier))
                        {
                            // The lock is held while the dialog is open, so other lock checks see
                            // this process as locked until finally releases it.
                            logDataAccessObject.LockObject(p);
                            process = p;

                            ProcessEventTimeTableHandler processEventTimeTableHandler = new ProcessEventTimeTableHandler(_dataCollection, p.EventProductionType);
                            // The dragged period's start and end go through ToNearestHalfHour
                            // before they prefill the dialog.
                            processEventTimeTableHandler.SetStart(period.Start.ToNearestHalfHour());
                            processEventTimeTableHandler.SetEnd(period.End.ToNearestHalfHour());
                            processEventTimeTableHandler.Owner = _owner;
                            processEventTimeTableHandler.ShowDialog();

                            if (processEventTimeTableHandler.Saved)
                            {
                                // The new entry is stored first, then added to the shared
                                // TimetableEntries (AddUnique avoids a second copy) and to the
                                // process's Timetable, and then the process itself is stored.
                                StoringProcessor.HandleStorable(processEventTimeTableHandler.TimeTableEntry);
                                _dataCollection.TimetableEntries.AddUnique(processEventTimeTableHandler.TimeTableEntry);
                                p.Timetable.Add(processEventTimeTableHandler.TimeTableEntry);
                                StoringProcessor.HandleStorable(p);
                                TimeTableGanttUserControl.AugmentForm();
                            }
                        }
                        else
                        {
                            // The message is the translated locked notice followed by the process
                            // identifier in parentheses.
                            var message = string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeProcessIsLocked"), p.Identifier, lockingUserIdentifier);

                            PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, "", false);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs on every path, including after an exception or a cancelled dialog.
                logDataAccessObject.ReleaseObject(process);
            }
        }

        #endregion
    }
}
