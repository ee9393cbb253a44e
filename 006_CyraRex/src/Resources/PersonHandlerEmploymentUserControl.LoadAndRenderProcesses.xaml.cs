/*
 * Loads the processes for this Gantt view and draws them. RefreshProcessData narrows the process
 * types and runs the SQL filter, then applies in-memory filters for article type status,
 * production type, shipping, project manager, working days and date range. It sorts the result,
 * loads positions and time requests when a position display is on, stores the list in _processes
 * and calls RenderProcesses. RenderProcesses clears the chart for _startDate to _endDate, then
 * adds a row group with one task bar for each process, its sub-groups and positions, and prunes
 * empty sub-groups. _processes links the two halves, so it must be assigned before rendering.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using nGantt.GanttChart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {
        #region Load For Filter

        private void RefreshProcessData()
        {
            // Only these six types can be shown. A selection is intersected with this list, so
            // selected types outside it have no effect.
            List<ProcessType> availableProcessTypes = new List<ProcessType>() {
                ProcessType.RentalProcess,
                ProcessType.InstallationProcess,
                ProcessType.ManufacturingProcess,
                ProcessType.CharterProcess,
                ProcessType.AbsenceProcess,
                ProcessType.ServiceProcess };

            List<ProcessType> processTypes = new List<ProcessType>();

            // A null or empty selection means all six types. Otherwise Where keeps the order of
            // availableProcessTypes; for example, a selection of {ServiceProcess, RentalProcess}
            // yields [RentalProcess, ServiceProcess].
            if (_selectedProcessTypes == null || _selectedProcessTypes.Count == 0)
            {
                processTypes = availableProcessTypes;
            }
            else
            {
                processTypes = availableProcessTypes.Where(ppt => _selectedProcessTypes.Contains(ppt)).ToList();
            }

            int totalRecords = 0;
            // The show-archived and show-cancelled flags are passed negated. The working-days date
            // search mode matches the working-day fields that the later steps filter and sort on.
            List<Process> processes = IxriNo.DataWarehouse.Controller.Filter.ProcessSqlFilter.Filter(this._dataCollection,
                                        _filterText,
                                        !_showArchived,
                                        !_showCancelled,
                                        false,
                                        false,
                                        null,
                                        null,
                                        processTypes,
                                        _processVariations,
                                        null,
                                        null,
                                        null,
                                        ProcessFilterDateSearchMode.WorkingDays,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        0,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null, out totalRecords,
                                        null);
            // Each optional filter below runs only when its selection is non-empty, and each one
            // narrows the list returned by the step before it.
            if (_selectedProcessContainsArticleTypeStatus != null && _selectedProcessContainsArticleTypeStatus.Count > 0)
            {
                processes = CyraRex.ProcessScreenRentalUserControl.FilterForProcessContainsArticleTypeStatus(processes, _selectedProcessContainsArticleTypeStatus);
            }

            if (_selectedProductionTypes != null && _selectedProductionTypes.Count > 0)
            {
                // Production types are matched through their Hashcode against the process's
                // EventProductionTypeHashcode.
                var selectedProductionTypesHashcodes = _selectedProductionTypes.Select(spt => spt.Hashcode);

                processes = processes.Where(p => selectedProductionTypesHashcodes.Contains(p.EventProductionTypeHashcode)).ToList();
            }

            if (_selectedShippings != null && _selectedShippings.Count > 0)
            {
                var selectedShippingHashcodes = _selectedShippings.Select(ss => ss.Hashcode);

                // A process is kept when either its outbound or its return shipping has a matching
                // source hashcode.
                processes = processes.Where(p => selectedShippingHashcodes.Contains(p.Shipping?.SourceHashcode) || selectedShippingHashcodes.Contains(p.ShippingReturn?.SourceHashcode)).ToList();
            }

            if (_selectedProjectManager != null && _selectedProjectManager.Count > 0)
            {
                var selectedProjectManagersHashcodes = _selectedProjectManager.Select(spt => spt.Hashcode);

                // Matches the project manager's source hashcode. A process without a project
                // manager yields null here through ?.
                processes = processes.Where(p => selectedProjectManagersHashcodes.Contains(p.ProjectManager?.SourceHashcode)).ToList();
            }

            // Remove Processes without working days
            processes = processes.Where(p => p.FirstWorkingDay.HasValue && p.LastWorkingDay.HasValue).ToList();

            // Remove Processes that are not in date range
            if (_showOnlyProcessesInDateRange)
            {
                // Keeps only processes lying wholly inside the range. With a range of 1 to 31 May,
                // a process from 28 May to 2 June is dropped.
                processes = processes.Where(p => p.FirstWorkingDay >= this._startDate && p.LastWorkingDay <= this._endDate).ToList();
            }
            else if (_showOnlyStartingOrEnding)
            {
                // Keeps processes whose first or last working day falls in the range. A process
                // running from 20 April to 10 June spans the whole range but is dropped here.
                processes = processes.Where(p =>
                    (p.FirstWorkingDay >= this._startDate && p.FirstWorkingDay <= this._endDate) ||
                    (p.LastWorkingDay >= this._startDate && p.LastWorkingDay <= this._endDate)
                ).ToList();
            }
            else
            {
                // Overlap test: a process is dropped only when both days are before _startDate or
                // both are after _endDate. The 20 April to 10 June process is kept.
                processes = processes.Where(p => !((p.FirstWorkingDay < this._startDate && p.LastWorkingDay < this._startDate) || (p.FirstWorkingDay > this._endDate && p.LastWorkingDay > this._endDate))).ToList();
            }

            // RenderProcesses walks _processes in this order, so the sort decides the
            // top-to-bottom order of the Gantt rows. Ties on the first working day are broken by
            // type, then by variation.
            processes = processes
                .OrderBy(p => p.FirstWorkingDay)
                .ThenBy(p => p.ProcessType)
                .ThenBy(p => p.ProcessVariation)
                .ToList();

            // RefreshTimeRequests reads process.Positions, so positions must be loaded first. They
            // are loaded only when one of the position-based displays is switched on.
            if (_showCrew || _showTransport || _showArticlePosition)
            {
                Position.LoadPositionsForProcesses(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.Client,
                    processes.ToList(), false, false, true);

                RefreshTimeRequests(processes);
            }

            // RenderProcesses reads this field rather than taking a parameter, so the field is
            // assigned before the call.
            this._processes = processes;

            RenderProcesses();
        }

        private void RefreshTimeRequests(List<Process> processes)
        {
            // Collects positions from all three switched-on categories. A position may be added by
            // more than one category.
            List<Position> addedPositions = new List<Position>();

            foreach (Process process in processes)
            {
                if (_showCrew)
                {
                    // Besides crew positions, this also counts positions holding an article whose
                    // person's first name equals the translated "AssignedWithBrackets", but only
                    // when BelvidorOthersConfigured is set.
                    addedPositions.AddRange(process.Positions.Where(p => p.IsCrewPosition || (_dataCollection.BelvidorOthersConfigured && p.Articles != null && p.Articles.Count > 0 && p.Articles.Any(a => a.Article != null && a.Article.Person != null && a.Article.Person.Firstname == _dataCollection.GetTranslation("AssignedWithBrackets")))));
                }

                if (_showTransport)
                {
                    addedPositions.AddRange(process.Positions.Where(p => p.IsTransportPosition));
                }

                if (_showArticlePosition)
                {
                    // Article positions that are neither transport nor crew positions.
                    addedPositions.AddRange(process.Positions.Where(p => (!p.IsTransportPosition && !p.IsCrewPosition && p.PositionType == PositionType.Article)));
                }
            }

            var timeRequests = new List<TimeRequest>();
            foreach (Position position in addedPositions)
            {
                // Fetches the time requests of each position through the index keyed on
                // PositionHashcode.
                timeRequests.AddRange(_dataCollection.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, position.Hashcode));
            }

            // Only time requests whose Loaded flags are still false are recalculated, so requests
            // already processed by an earlier refresh are skipped. Concurrent time requests are
            // calculated before concurrent bookings.
            TimeRequestsController.CalculateConcurrentTimeRequests(_dataCollection, timeRequests.Where(t => !t.ConcurrentTimeRequestsLoaded).ToList());
            TimeRequestsController.CalculateConcurrentBookings(_dataCollection, timeRequests.Where(t => !t.ConcurrentBookingsLoaded).ToList());

            foreach (Position position in addedPositions)
            {
                // Queries the index again rather than reusing timeRequests. Every time request of
                // each position is augmented, including ones whose concurrency was loaded earlier,
                // and each is passed the position's own process.
                foreach (TimeRequest tr in _dataCollection.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, position.Hashcode))
                {
                    TimeRequestsController.AugmentTimeRequest(_dataCollection, position.Process, position, tr, false);
                }
            }
        }

        #endregion Load For Filter

        #region Render
        private void RenderGeneral()
        {
            // Clears the chart first, then initializes it with the current range, so every render
            // starts from an empty chart.
            GanttControl.ClearGantt();
            GanttControl.Initialize(_startDate, _endDate);
        }

        private void RenderProcesses()
        {
            var selectedGroups = GanttControl.SelectedGroups;
            var selectedItems = GanttControl.SelectedItems;

            RenderGeneral();
            // Top-level group without a name, holding one row with empty texts ahead of the
            // process groups.
            var mainGroup = GanttControl.CreateGanttRowGroup(null);

            var filler = GanttControl.CreateGanttRow(mainGroup, string.Empty, string.Empty, null);

            foreach (Process process in this._processes)
            {
                // RenderProcess dereferences both working days with .Value. This guard prevents a
                // null from throwing, even though RefreshProcessData already removes such
                // processes.
                if (process.FirstWorkingDay != null && process.LastWorkingDay != null)
                {
                    var processGroup = RenderProcess(process);
                    var subGroupDictionary = new Dictionary<string, GanttRowGroup>();

                    // Without position sub-groups the dictionary stays empty, and RenderPositions
                    // receives no sub-group rows.
                    if (process.UsePositionSubGroups)
                    {
                        subGroupDictionary = RenderSubGroups(processGroup, process.PositionSubGroups);
                    }

                    RenderPositions(process, processGroup, subGroupDictionary);

                    List<GanttRowGroup> groupsToRemove = new List<GanttRowGroup>();
                    // Prunes from the deepest sub-groups upward. For example, a depth-2 group G2
                    // with no rows is collected. Its parent G1 then removes G2 from RowGroups, and
                    // if G1 has nothing else it is collected too.
                    foreach (var subGroupPair in subGroupDictionary.OrderByDescending(s => s.Value.HierarchyDepth))
                    {
                        foreach (GanttRowGroup groupToRemove in groupsToRemove)
                        {
                            subGroupPair.Value.RowGroups.Remove(groupToRemove);
                        }

                        if (subGroupPair.Value.Rows.Count == 0 && subGroupPair.Value.RowGroups.Count == 0)
                        {
                            groupsToRemove.Add(subGroupPair.Value);
                        }
                    }

                    // Removes collected groups that sit directly under the process group; deeper
                    // ones were removed from their parents above.
                    foreach (GanttRowGroup groupToRemove in groupsToRemove)
                    {
                        processGroup.RowGroups.Remove(groupToRemove);
                    }
                }
            }
        }

        private GanttRowGroup RenderProcess(Process process)
        {
            // Confirmation and Order processes are blue and all others orange. Being archived
            // turns the brush gray, and being cancelled then fades it.
            Brush processBrush = process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order) ? _blueBrush : _orangeBrush;

            // The three texts use different translated format strings over the same values.
            // processName also inserts a line break as argument {3}, which moves Identifier to
            // {4}.
            string groupName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("GanttProcessExpanderName"),
                                process.ProcessType.ShortDisplayName,
                                process.ProcessVariation.DisplayShortName,
                                process.EventName,
                                process.Identifier);

            string processIcon = null;

            string processName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("GanttProcessIdentifierName"),
                                process.ProcessType.ShortDisplayName,
                                process.ProcessVariation.DisplayShortName,
                                process.EventName,
                                Environment.NewLine,
                                process.Identifier);

            string taskName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("GanttProcessDisplayName"),
                                process.ProcessType.ShortDisplayName,
                                process.ProcessVariation.DisplayShortName,
                                process.EventName,
                                process.Identifier);

            // A process can be both archived and cancelled. It then gets the gray brush at 0.4
            // opacity and the cancelled icon, because that block runs last.
            if(process.IsArchived)
            {
                processBrush = _grayBrush;
                processIcon = "pack://application:,,,/Ixrino.Visuals;component/Images/Icon/archived32.png";
            }

            if (process.IsCancelled)
            {
                // Clone keeps the opacity change off the brush field that every other process
                // shares.
                processBrush = processBrush.Clone();
                processBrush.Opacity = 0.4;

                processName = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("CANCELLED")} | {processName} ";
                processIcon = "pack://application:,,,/Ixrino.Visuals;component/Images/Icon/cancelled32.png";
            }


            // The group carries the process itself as its item.
            GanttRowGroup processRowGroup = GanttControl.CreateGanttRowGroup(groupName, true, processIcon, process);

            GanttRow processRow = GanttControl.CreateGanttRow(processRowGroup, processName, string.Empty, null);

            GanttTask processTask = new GanttTask()
            {
                ProcessHashcode = process.Hashcode,
                Item = process,
                Name = taskName,
                BackgroundBrush = processBrush
            };

            // FirstWorkingDay view: the bar runs from the first working day to 23:59:59 of that
            // date, for example 3 May 08:00 to 3 May 23:59:59. LastWorkingDay view: from midnight
            // of the last day to its time. Otherwise the bar spans first to last.
            if (ComboBoxViewType.SelectedItem == GanttWorkingDaysViewType.FirstWorkingDay)
            {
                processTask.Start = process.FirstWorkingDay.Value;
                processTask.End = process.FirstWorkingDay.Value.Date.AddDays(1).AddSeconds(-1);
            }
            else if (ComboBoxViewType.SelectedItem == GanttWorkingDaysViewType.LastWorkingDay)
            {
                processTask.Start = process.LastWorkingDay.Value.Date;
                processTask.End = process.LastWorkingDay.Value;
            }
            else
            {
                processTask.Start = process.FirstWorkingDay.Value;
                processTask.End = process.LastWorkingDay.Value;
            }

            GanttControl.AddGanttTask(processRow, processTask);

            return processRowGroup;
        }



        /// <summary>
        /// Sorts the sub-groups, by first working day's date or by Order, then groups them by
        /// ParentPositionSubGroupHashcode. A lookup keeps the sorted order within each key, so
        /// siblings render in that order. Sub-groups without working days get a null date, which
        /// OrderBy puts first.
        /// </summary>
        private Dictionary<string, GanttRowGroup> RenderSubGroups(GanttRowGroup rowGroup, List<PositionSubGroup> subGroups)
        {
            Dictionary<string, GanttRowGroup> result = new Dictionary<string, GanttRowGroup>();

            var subGroupDictionary = _orderSubGroupsByDate
            ? subGroups
                    .OrderBy(s => s.WorkingDays?.FirstOrDefault()?.Date)
                    .ToLookup(sg => sg.ParentPositionSubGroupHashcode)
            : subGroups
                    .OrderBy(s => s.Order)
                    .ToLookup(sg => sg.ParentPositionSubGroupHashcode);


            // Roots have a null parent hashcode. A lookup returns an empty sequence for a missing
            // key, so with no roots the returned dictionary is empty.
            foreach (PositionSubGroup subGroup in subGroupDictionary[null])
            {
                RenderSubGroup(rowGroup, subGroup, subGroupDictionary, ref result);
            }

            return result;
        }
        #endregion
    }
}
