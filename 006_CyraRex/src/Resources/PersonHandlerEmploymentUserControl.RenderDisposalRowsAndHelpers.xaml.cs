/*
 * Draws disposal positions and per-person employment helpers as tasks on an nGantt chart.
 * RenderDisposalPositionRow filters a position through the control's filter flags, picks
 * background and border brushes from its article assignments and time requests, builds the label
 * and tooltip, and puts the task into the first reusable row of the caller's shared row list,
 * adding a row when none fits. Helpers are packed into rows by AddHelperLooped and
 * ConcurrentHelperExistsInRow so that overlapping helpers never share a row, then each is drawn by
 * CreateGanttTaskForHelper. All methods read the shared _dataCollection, the brush fields and the
 * show/exclude flags.
 */
using IxriNo;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using nGantt.GanttChart;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using UserControl = System.Windows.Controls.UserControl;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {
        #region Methods

        #region Rendering

        /// <summary>
        /// Adds one task for a position to the row group. currentGanttRows is shared with the
        /// caller and with later calls, so a row created here can be reused by the next position.
        /// </summary>
        private void RenderDisposalPositionRow(Process process, Position pos, GanttRowGroup ganttRowGroup, ref List<GanttRow> currentGanttRows, string hirarchyString)
        {
            // Both working days are required because the overlap test and the task's Start and End
            // read .Value from them.
            if (pos.FirstWorkingDay != null && pos.LastWorkingDay != null)
            {
                // Planung Position
                var timeRequests = DataCollection.CurrentInstance.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, pos.Hashcode)
                    .Where(tr => tr.BookingConfirmationStatus != IxriNo.DataWarehouse.Models.Enum.BookingConfirmationStatus.Declined)
                    .OrderBy(tr => tr.CrewConfirmationStatus)
                    .ThenBy(tr => tr.Person?.LastnameFirstname).ToList();
                // timeRequests holds the position's requests with declined bookings removed,
                // sorted by crew confirmation status and then by name. That order is the order of
                // names in the label and in the tooltip.
                bool showPosition = false;
                // For example, ChargedAmount 2 with two assigned articles counts as fulfilled.
                bool isFullfilled = pos.ChargedAmount == pos.Articles.Count;
                bool requestedChanged = Position.CheckTimeRequestStartEndErrorExists(_dataCollection, pos, timeRequests);

                // In changed-only mode, visibility depends only on the request check, and the
                // exclude-assigned flag is ignored. The not-required filter below still applies in
                // both modes.
                if (_onlyRequestedChangedPositions)
                {
                    showPosition = requestedChanged;
                }
                else
                {
                    // Equivalent to: hide only when the position is fulfilled and assigned
                    // positions are excluded.
                    showPosition = (isFullfilled == false || (isFullfilled == true && _excludeAssignedDisposalPositions == false));
                }
                // A position marked DispositionNotRequired is hidden while
                // _excludeNotRequiredDisposalPositions is set.
                showPosition = showPosition && (_excludeNotRequiredDisposalPositions == false || (_excludeNotRequiredDisposalPositions == true && pos.DispositionNotRequired == false));

                if (showPosition)
                {
                    // Defaults are a transparent border and a red background. Later assignments
                    // win: the count or request colour, then peach for not-required, then gray for
                    // archived, then reduced opacity for cancelled.
                    Brush positionBorderBrush = _transparentBrush;
                    Brush positionBackgroundBrush = _redBrush;

                    // The purple-blue crew colour survives only when the position has no articles
                    // and no reserved or candidate request, because both of those branches replace
                    // it.
                    if (pos.ArticleSummary?.ArticleType == ArticleType.Crew &&
                        timeRequests.Any(tr => tr.CrewConfirmationStatus == IxriNo.DataWarehouse.Models.Enum.BookingConfirmationStatus.Open ||
                        tr.CrewConfirmationStatus == IxriNo.DataWarehouse.Models.Enum.BookingConfirmationStatus.Confirmed))
                    {
                        // blue
                        positionBackgroundBrush = _purpleblueBrush;
                    }

                    // Row title made of the hierarchy prefix, the translated short label, the
                    // charged amount with two decimals in the current culture (3 becomes "3.00" in
                    // an English culture), the unit short name and the position name.
                    var name = string.Format("{0} {1} | {2}x {3} {4}", hirarchyString, _dataCollection.Configuration.TranslationCollection.GetTranslation("EmploymentDispositionPositionShort"), pos.ChargedAmount.ToString("N2"), pos.Unit?.ShortName, pos.Name);
                    string ganttName = string.Empty;
                    var strBuilder = new StringBuilder();

                    // With assigned articles, the label lists each article as the person's name,
                    // else the transport name, else the article number, joined by " | ".
                    if (pos.Articles != null && pos.Articles.Count > 0)
                    {
                        for (int i = 0; i < pos.Articles.Count; i++)
                        {
                            if (pos.Articles[i].Article?.Person != null)
                            {
                                strBuilder.Append(pos.Articles[i].Article?.Person?.LastnameFirstname);
                            }
                            else if (pos.Articles[i].Article?.Transport != null)
                            {
                                strBuilder.Append(pos.Articles[i].Article?.Transport?.Name);
                            }
                            else
                            {
                                strBuilder.Append(pos.Articles[i].Article?.ArticleNumber);
                            }
                            if (i + 1 < pos.Articles.Count)
                            {
                                strBuilder.Append(" | ");
                            }
                        }
                        // The colour compares the charged amount with the number of assigned
                        // articles. Charged 3 with 2 articles gives yellow, 2 with 2 gives green,
                        // and 1 with 2 gives red.
                        if (pos.ChargedAmount > pos.Articles.Count)
                        {
                            // not ok
                            positionBackgroundBrush = _yellowBrush;
                        }
                        else if (pos.ChargedAmount == pos.Articles.Count)
                        {
                            // ok
                            positionBackgroundBrush = _greenBrush;
                            isFullfilled = true;
                        }
                        else if (pos.ChargedAmount < pos.Articles.Count)
                        {
                            // too many
                            positionBackgroundBrush = _redBrush;
                        }
                    }
                    else if (timeRequests.Any(t => t.BookingStatusReserved || t.BookingStatusCandidateOfChoice))
                    {
                        // requested
                        if (timeRequests.Any(t => t.BookingStatusCandidateOfChoice))
                        {
                            // light blue
                            positionBackgroundBrush = _blueLightBrush;
                        }
                        else if (timeRequests.Any(t => t.BookingStatusReserved))
                        {
                            // black light
                            positionBackgroundBrush = _blackLightBrush2;
                        }

                        // With no articles but reserved or candidate requests, the label lists the
                        // request names in the sorted order. Candidate of choice takes colour
                        // precedence over reserved.
                        for (int i = 0; i < timeRequests.Count; i++)
                        {
                            if (timeRequests[i].Person != null)
                            {
                                strBuilder.Append(timeRequests[i].Person?.LastnameFirstname);
                            }
                            else if (timeRequests[i].Transport != null)
                            {
                                strBuilder.Append(timeRequests[i].Transport?.Name);
                            }
                            else if (timeRequests[i].Article != null)
                            {
                                strBuilder.Append(timeRequests[i].Article?.ArticleNumber);
                            }

                            if (i + 1 < timeRequests.Count)
                            {
                                strBuilder.Append(" | ");
                            }
                        }
                    }
                    else
                    {
                        // no article
                        strBuilder.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("MessageNoAssignment"));

                        // With neither articles nor such requests, the label shows the translated
                        // no-assignment message, followed by Comment2 when it is set.
                        if (!string.IsNullOrEmpty(pos.Comment2))
                        {
                            strBuilder.Append(" | " + pos.Comment2);
                        }
                    }

                    // DispositionNotRequired
                    if (pos.DispositionNotRequired)
                    {
                        // A position that does not need disposition is peach whatever its
                        // assignment state.
                        positionBackgroundBrush = _peachOrangeBrush;
                    }

                    // Alert-Override
                    if (requestedChanged || 
                        (pos.DispositionNotRequired && pos.Articles.Any()))
                    {
                        // The alert border flags request dates reported by the check, and
                        // not-required positions that still have articles assigned.
                        positionBorderBrush = _alertBrush;
                    }

                    ganttName = strBuilder.ToString();
                    // The tooltip starts with the label and the position number. Optional blocks
                    // follow, each after a blank line: the planning commentary, the request status
                    // list and the translated comment.
                    string positionToolTip = string.Format("{0} | {1} {2}", ganttName, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridPositionNumber"), pos.Pos);

                    if (!string.IsNullOrEmpty(pos.PlanningPositionCommentary))
                    {
                        positionToolTip = string.Format("{0}{1}{2}{3}", positionToolTip, Environment.NewLine, Environment.NewLine, pos.PlanningPositionCommentary);
                    }

                    // Requests whose crew status is Undefined are left out of the status block.
                    var toolTipForTimeRequestsExisting = GetToolTipForTimeRequests(pos, timeRequests.Where(tr => tr.CrewConfirmationStatus != IxriNo.DataWarehouse.Models.Enum.BookingConfirmationStatus.Undefined).ToList());
                    if (!string.IsNullOrEmpty(toolTipForTimeRequestsExisting))
                    {
                        positionToolTip = string.Format("{0}{1}{2}{3}", positionToolTip, Environment.NewLine, Environment.NewLine, toolTipForTimeRequestsExisting);
                    }
                    if (!string.IsNullOrEmpty(pos.Comment))
                    {
                        positionToolTip = string.Format("{0}{1}{2}{3}{4}{5}", positionToolTip, Environment.NewLine, Environment.NewLine, _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositionComment"), Environment.NewLine, pos.Comment);
                    }

                    // Gray for archived overrides every earlier colour. The cancelled step runs
                    // after it, so an archived cancelled process shows translucent gray.
                    if (process.IsArchived)
                    {
                        positionBackgroundBrush = _grayBrush;
                    }

                    if (process.IsCancelled)
                    {
                        // Transparentness for cancelled processes
                        positionBackgroundBrush = positionBackgroundBrush.Clone();
                        // Clone gives a modifiable copy, so setting Opacity does not change the
                        // shared brush field that other tasks also use.
                        positionBackgroundBrush.Opacity = 0.4;
                    }

                    GanttRow ganttRow = null;

                    // find first ganttrow without intersection
                    foreach (var item in currentGanttRows)
                    {
                        // First-fit placement. For example, with rows holding days 1–5 and 3–8, a
                        // position on days 6–7 goes into the first row when IsDateRangeOverlapping
                        // returns false for it.
                        if (!item.IsDateRangeOverlapping(pos.FirstWorkingDay.Value, pos.LastWorkingDay.Value))
                        {
                            ganttRow = item;
                            break;
                        }
                    }

                    if (ganttRow == null)
                    {
                        // A new row takes this position's name as its title. Positions placed into
                        // it later keep that title, and adding it to the shared list lets later
                        // calls reuse it.
                        ganttRow = GanttControl.CreateGanttRow(ganttRowGroup, name, string.Empty, null);
                        currentGanttRows.Add(ganttRow);
                    }

                    var gantTask = new GanttTask()
                    {
                        Start = pos.FirstWorkingDay.Value,
                        End = pos.LastWorkingDay.Value,
                        ProcessHashcode = pos.Process?.Hashcode,
                        PositionHashcode = pos.Hashcode,
                        Item = pos,
                        Name = ganttName,
                        OverrideToolTip = positionToolTip,
                        BackgroundBrush = positionBackgroundBrush,
                        BorderBrush = positionBorderBrush
                    };
                    GanttControl.AddGanttTask(ganttRow, gantTask);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for an empty list, which the caller reads as "no status block".
        /// Otherwise it writes a translated header and then one entry per request.
        /// </summary>
        private string GetToolTipForTimeRequests(Position position, List<TimeRequest> timeRequests)
        {
            string toolTip = string.Empty;
            if (timeRequests.Count > 0)
            {
                var sb = new StringBuilder();
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormEmploymentRequestStatus"));

                for (int i = 0; i < timeRequests.Count; i++)
                {
                    TimeRequest request = timeRequests[i];
                    // Entries are separated by line breaks. When a runtime line was written with a
                    // trailing break, this adds a second break and leaves a blank line before the
                    // next entry.
                    if (i > 0)
                    {
                        sb.AppendLine();
                    }
                    // Requests with a person show the status and the name; transports show the
                    // status, the name and the licence number. Requests with neither show only the
                    // notice, if any.
                    if (request.Person != null)
                    {
                        sb.Append(string.Format("{0} | {1}", request.CrewConfirmationStatus?.DisplayName, request.Person?.LastnameFirstname));
                    }
                    else if (request.Transport != null)
                    {
                        sb.Append(string.Format("{0} | {1} {2}", request.CrewConfirmationStatus?.DisplayName, request.Transport?.Name, request.Transport?.LicenceNumber));
                    }
                    if (!string.IsNullOrEmpty(request.Notice))
                    {
                        sb.Append(" | " + _dataCollection.Configuration.TranslationCollection.GetTranslation("FormNotice") + " " + request.Notice);
                    }

                    // Start and End are compared with the position's working days. A request with
                    // the same runtime adds nothing more, while a differing one adds the
                    // translated runtime line, unless it is declined.
                    if (request.Start == position.FirstWorkingDay && request.End == position.LastWorkingDay)
                    {
                        // do nothing. no further info needed.
                    }
                    else
                    {
                        if (request.BookingStatusDeclined == false)
                        {
                            sb.AppendLine();
                            sb.Append(string.Format("{0} {1} - {2}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormEmploymentRequestDifferentRuntime"), request.Start, request.End));
                            if (i + 1 < timeRequests.Count)
                            {
                                sb.AppendLine();
                            }
                        }
                    }
                }
                toolTip = sb.ToString();
            }
            return toolTip;
        }

        /// <summary>
        /// Uses the group registered for the position's subgroup hashcode, and the process group
        /// when the dictionary has no entry for it.
        /// </summary>
        private GanttRowGroup GetGanttRowGroupByPosition(Position pos, GanttRowGroup processRowGroup, Dictionary<string, GanttRowGroup> subGroupRowGroups)
        {
            return subGroupRowGroups.GetValueOrDefault(pos?.SubGroupHashcode, processRowGroup);
        }

        /// <summary>
        /// Packs the helpers into rows in input order so that no two overlapping helpers share a
        /// row, then adds one untitled Gantt row per packed row and a task for each helper in it.
        /// </summary>
        private void CreateGanttTaskForHelperNonConcurrent(IEnumerable<ArticlePersonTransportEmploymentHelper> helperForPerson, ExpandableGanttRowGroup ganttRowGroup)
        {
            var helperRowLists = new List<List<ArticlePersonTransportEmploymentHelper>>();
            foreach (var helper in helperForPerson)
            {
                AddHelperLooped(helperRowLists, helper);
            }

            foreach (var helperRow in helperRowLists)
            {
                var ganttSubRowTitle = string.Empty;
                var ganttRow = GanttControl.CreateGanttRow(ganttRowGroup, ganttSubRowTitle, string.Empty, null);

                foreach (var helper in helperRow)
                {
                    CreateGanttTaskForHelper(ganttRow, helper);
                }
            }
        }

        /// <summary>
        /// Tries the first row, then every other row in list order, and opens a new row only when
        /// all of them hold an overlapping helper. For example, A 1–5, B 2–4, C 6–9 and D 6–8 give
        /// a first row with A and C and a second row with B and D.
        /// </summary>
        private static void AddHelperLooped(List<List<ArticlePersonTransportEmploymentHelper>> helperRowLists, ArticlePersonTransportEmploymentHelper helperToAdd)
        {
            List<ArticlePersonTransportEmploymentHelper> helperRow = null;

            if (helperRowLists.Count == 0)
            {
                helperRow = new List<ArticlePersonTransportEmploymentHelper>();
                helperRowLists.Add(helperRow);
            }
            else
            {
                helperRow = helperRowLists.First();
            }

            if (!ConcurrentHelperExistsInRow(helperToAdd, helperRow))
            {
                helperRow.Add(helperToAdd);
            }
            else
            {
                var addNewRow = true;
                // The first row is excluded by reference because it was already tested above.
                var otherRows = helperRowLists.Where(hrl => hrl != helperRow).ToList();
                if (otherRows != null && otherRows.Count > 0)
                {
                    foreach (var item in otherRows)
                    {
                        if (!ConcurrentHelperExistsInRow(helperToAdd, item))
                        {
                            addNewRow = false;
                            item.Add(helperToAdd);
                            break;
                        }
                    }
                }

                if (addNewRow)
                {
                    var newHepler = new List<ArticlePersonTransportEmploymentHelper>();
                    helperRowLists.Add(newHepler);
                    newHepler.Add(helperToAdd);
                }
            }
        }

        /// <summary>
        /// True as soon as any helper in the row overlaps helperToAdd according to
        /// WorkingDayController.DateRangeOverlap, and false for an empty row. Both helpers need
        /// non-null working days because .Value is read.
        /// </summary>
        private static bool ConcurrentHelperExistsInRow(ArticlePersonTransportEmploymentHelper helperToAdd, List<ArticlePersonTransportEmploymentHelper> helperRow)
        {
            bool result = false;
            if (helperRow.Count > 0)
            {
                foreach (var helper in helperRow)
                {
                    if (WorkingDayController.DateRangeOverlap(helperToAdd.FirstWorkingDay.Value, helperToAdd.LastWorkingDay.Value, helper.FirstWorkingDay.Value, helper.LastWorkingDay.Value))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws nothing when the process cannot be found, or when it is archived or cancelled and
        /// the matching show flag is off.
        /// </summary>
        private void CreateGanttTaskForHelper(GanttRow ganttRow, ArticlePersonTransportEmploymentHelper helper)
        {
            Process process = _dataCollection.GetProcess(helper.ProcessHashcode);
            if (process != null)
            {
                if ((process.IsArchived && _showArchived == false) ||
                    (process.IsCancelled && _showCancelled == false))
                {
                    process = null;
                }
            }

            if (process != null)
            {
                // Confirmation and Order processes are blue and every other variation is orange.
                // Declined is red, and archived (checked later) overrides both with gray.
                Brush processBackgroundBrush = process.ProcessVariation == ProcessVariation.Confirmation || process.ProcessVariation == ProcessVariation.Order ? _blueBrush : _orangeBrush;
                Brush positionBorderBrush = null;

                if (helper.IsDeclined)
                {
                    processBackgroundBrush = _redBrush;
                }

                if (process.IsArchived)
                {
                    processBackgroundBrush = _grayBrush;
                }

                // With a custom colour code, the code becomes the background, and the colour
                // worked out so far moves to the border so that status stays visible.
                if (!string.IsNullOrEmpty(helper.BackgroundColorCode))
                {
                    positionBorderBrush = processBackgroundBrush;
                    processBackgroundBrush = (Brush)_brushConverter.ConvertFromString(helper.BackgroundColorCode);
                }

                if (process.IsCancelled)
                {
                    // Transparentness for cancelled processes
                    processBackgroundBrush = processBackgroundBrush.Clone();
                    processBackgroundBrush.Opacity = 0.4;
                }

                // The translated format string receives seven arguments: event name, identifier,
                // position name, process type short name, variation short name, and the first and
                // last working days.
                string name = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("GanttHelperIdentifierName"), process.EventName, process.Identifier, helper.PositionName, process.ProcessType.ShortDisplayName, process.ProcessVariation.DisplayShortName, helper.FirstWorkingDay, helper.LastWorkingDay);

                // Prefixes are added in the order declined, cancelled, released, so the released
                // label ends up first when several apply.
                if (helper.IsDeclined)
                {
                    name = string.Format("{0} | {1} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("Declined"), name);
                }
                if (process.IsCancelled)
                {
                    name = string.Format("{0} | {1} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("CANCELLED"), name);
                }

                if (process.ReleasedVacationInquiry)
                {
                    name = string.Format("{0} | {1} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridReleased"), name);
                }

                string tooltip = name;
                // Absence processes with a comment show that comment. Otherwise the position
                // comment is appended under its translated heading, and format slot {1} is reused
                // for each line break.
                if (process.ProcessType == ProcessType.AbsenceProcess && !string.IsNullOrEmpty(process.Comment))
                {
                    tooltip = string.Format("{0}{1}{1}{2}{1}", tooltip, Environment.NewLine, process.Comment);
                }
                else if (!string.IsNullOrEmpty(helper.PositionComment))
                {
                    tooltip = string.Format("{0}{1}{1}{2}{1}{3}", tooltip, Environment.NewLine, _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositionComment"), helper.PositionComment);
                }

                var gantTask = new GanttTask()
                {
                    Start = helper.FirstWorkingDay.Value,
                    End = helper.LastWorkingDay.Value,
                    ProcessHashcode = helper.ProcessHashcode,
                    PositionHashcode = helper.PositionHashcode,
                    Item = helper,
                    OverrideToolTip = tooltip,
                    Name = name,
                    BackgroundBrush = processBackgroundBrush,
                    BorderBrush = positionBorderBrush
                };
                GanttControl.AddGanttTask(ganttRow, gantTask);
            }
        }

        #endregion
        #endregion
    }
}
