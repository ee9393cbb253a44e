/*
 * Part of the employment user control that sets up its Gantt chart and decides which context-menu
 * commands apply to the current selection. InitializeGanttControl gives the Gantt controller
 * translated month and day names and turns on row-area selection. It then registers task,
 * selection and group menu items, each pairing a click handler with a translated caption and, for
 * most items, a Can* predicate. Last it builds the colour brushes. Every Can* predicate ignores
 * its argument and reads GanttControl.SelectedItems, then checks item types (Position, Process,
 * helper), hashcodes, process type or variation, settings and user rights.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using nGantt;
using nGantt.GanttChart;
using nGantt.PeriodSplitter;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using System.Data.SqlClient;
using System.Data;
using ProcessType = IxriNo.DataWarehouse.Models.Enum.ProcessType;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using System.Windows.Media.TextFormatting;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {
        #region Gantt Controls

        /// <summary>
        /// Adds to the three context-menu lists and then hands each list to GanttControl, so items
        /// exist only after this method has run. Captions are translated once here, so a language
        /// change after it has run does not reach the menu.
        /// </summary>
        private void InitializeGanttControl()
        {
            // Month keys run from 0 for January to 11 for December, so they are one lower than
            // DateTime.Month.
            Dictionary<int, string> monthNames = new Dictionary<int, string>();
            monthNames.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("January"));
            monthNames.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("February"));
            monthNames.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("March"));
            monthNames.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("April"));
            monthNames.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("May"));
            monthNames.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("June"));
            monthNames.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("July"));
            monthNames.Add(7, _dataCollection.Configuration.TranslationCollection.GetTranslation("August"));
            monthNames.Add(8, _dataCollection.Configuration.TranslationCollection.GetTranslation("September"));
            monthNames.Add(9, _dataCollection.Configuration.TranslationCollection.GetTranslation("October"));
            monthNames.Add(10, _dataCollection.Configuration.TranslationCollection.GetTranslation("November"));
            monthNames.Add(11, _dataCollection.Configuration.TranslationCollection.GetTranslation("December"));

            // Day keys start at 0 for Sunday and end at 6 for Saturday, the same numbering as the
            // DayOfWeek enum.
            Dictionary<int, string> dayNames = new Dictionary<int, string>();
            dayNames.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("SundayShort"));
            dayNames.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("MondayShort"));
            dayNames.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("TuesdayShort"));
            dayNames.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("WednesdayShort"));
            dayNames.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("ThursdayShort"));
            dayNames.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("FridayShort"));
            dayNames.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("SaturdayShort"));
            // The name tables are assigned as static members of the controller type, not to this
            // control instance.
            nGanttGeneralController.MonthNames = monthNames;
            nGanttGeneralController.DayNames = dayNames;

            // Area selection on a row raises GanttRowAreaSelected, which drives the selection
            // context menu registered further down.
            GanttControl.AllowUserSelection = true;
            GanttControl.GanttRowAreaSelected += ganttControl1_GanttRowAreaSelected;

            // Task menu items are added in display order. Each one gets the click handler, the
            // predicate that enables it and the translated caption.
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditClicked, CanEdit, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditPositionComment, CanEditPosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPositionComment")));
            // Only this task item is built without a predicate.
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(TakeOverRuntimeClicked, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuTakeOverRuntime")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(CopyPosition, CanCopyPosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopyPosition")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(SplitPosition, CanSplitPosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSplitPosition")));
            // The working-days, working-hours and shift items share CanEditPositionWorkingDays, so
            // they become available under the same selection rules.
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditPositionWorkingDaysClicked, CanEditPositionWorkingDays, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPositionWorkingDays")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditPositionWorkingHoursClicked, CanEditPositionWorkingDays, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPositionWorkingHours")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(ShiftPositionWorkingDaysClicked, CanEditPositionWorkingDays, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuShiftPositionWorkingDays")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditPositionAmountClicked, CanEditPositionAmount, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditPositionAmount")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(DeletePositionClicked, CanDeletePosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRemovePosition")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(DeleteProcessClicked, CanDeleteProcess, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRemoveProcess")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(ArchiveProcessClicked, CanArchiveProcess, _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionArchiveProcess")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(MarkPlanningPosition, CanMarkPlanningPosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMarkPlanningPosition")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(MarkDispositionPositionAsNotRequired, CanMarkDisposalPositionAsNotRequired, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuMarkDispositionPositionAsNotRequired")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(SetIgnoreDispo, CanSetPositionVisibility, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuIgnoreDispo")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(SetDontIgnoreDispo, CanSetPositionVisibility, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDontIgnoreDispo")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(SetCharged, CanSetPositionVisibility, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetCharged")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(SetNotCharged, CanSetPositionVisibility, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetNotCharged")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(PositionAssignmentClicked, CanPositionAssignment, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditAssignment")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(ReleaseVacationInquiryClicked, CanReleaseVacationInquiry, _dataCollection.Configuration.TranslationCollection.GetTranslation("ReleaseVacationInquiry")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(ConvertVacationInquiryClicked, CanConvertVacationInquiry, _dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertVacationInquiry")));
            // The list is assigned only after all task items have been added to it.
            GanttControl.GanttTaskContextMenuItems = _ganttTaskContextMenuItems;

            // Items shown for a row-area selection rather than for selected tasks; CanAddProcess
            // gates the new absence process entry.
            _selectionContextMenuItems.Add(new SelectionContextMenuItem(NewAbsenceProcessClicked, CanAddProcess, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewAbsenceProcess")));
            GanttControl.SelectionContextMenuItems = _selectionContextMenuItems;

            // Items shown for a Gantt group row; CanAddPosition gates the new position entry.
            _groupContextMenuItems.Add(new GroupContextMenuItem(NewPositionClicked, CanAddPosition, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPosition")));
            GanttControl.GroupContextMenuItems = _groupContextMenuItems;

            // Caption text for the zoom control, drawn from the same translation collection as the
            // menu captions.
            GanttControl.ZoomTranslation = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridZoom");

            // Gantt colors

            _brushConverter = new BrushConverter();
            // The colour strings use #AARRGGBB; the first byte is opacity, so FF is opaque and 00
            // is fully transparent.
            _orangeBrush = (Brush)_brushConverter.ConvertFromString("#FFFFC900");//orange
            _blueBrush = (Brush)_brushConverter.ConvertFromString("#FF83D0E4");//blue
            // The two gray brushes share a colour and differ only in opacity: 77 is denser and 33
            // fainter.
            _grayBrush = (Brush)_brushConverter.ConvertFromString("#77CCCCCC");//gray
            _grayLightBrush = (Brush)_brushConverter.ConvertFromString("#33CCCCCC");//gray
            _purpleblueBrush = (Brush)_brushConverter.ConvertFromString("#FF9698E3");//purpleblue
            _greenBrush = (Brush)_brushConverter.ConvertFromString("#FF96E39B");//green
            _yellowBrush = (Brush)_brushConverter.ConvertFromString("#FFFAF09B");//yellow
            _redBrush = (Brush)_brushConverter.ConvertFromString("#FFFA9B9D");//red
            // This string has only six hex digits, and BrushConverter reads that #RRGGBB form as
            // fully opaque.
            _peachOrangeBrush = (Brush)_brushConverter.ConvertFromString("#FAC89B");//orange
            _purpleblueLightBrush = (Brush)_brushConverter.ConvertFromString("#AA9698E3");//purpleblue
            _greenLightBrush = (Brush)_brushConverter.ConvertFromString("#AA96E3E2");//green
            _blackLightBrush = (Brush)_brushConverter.ConvertFromString("#AA181818");//black
            _blackLightBrush2 = (Brush)_brushConverter.ConvertFromString("#AA888888");//black 2
            _blueLightBrush = (Brush)_brushConverter.ConvertFromString("#AA9BDEFF");//blue
            _transparentBrush = (Brush)_brushConverter.ConvertFromString("#00FFFFFF");//trans
            _alertBrush = (Brush)_brushConverter.ConvertFromString("#FFFF0000");//red
        }

        /// <summary>
        /// Enabled for exactly one selected item: a Process, a Position whose Process is set and is
        /// not an absence process, or a helper whose process is an absence process. For example, a
        /// Position in an absence process returns false, while a helper tied to an absence process
        /// returns true.
        /// </summary>
        private bool CanEdit(List<GanttTask> selectedGanttTasks)
        {
            // The argument is replaced here by the control's live selection, as in every predicate
            // below, so callers cannot pass in a different list.
            selectedGanttTasks = GanttControl.SelectedItems;

            if (GanttControl.SelectedItems != null && selectedGanttTasks.Count == 1)
            {
                // Taken when the single item is neither a Position with a non-absence Process nor
                // a Process. This covers Positions with a null Process, Positions in absence
                // processes, helpers and anything else.
                if (!(selectedGanttTasks[0].Item is Position position && position.Process != null && position.Process.ProcessType != ProcessType.AbsenceProcess) && !(selectedGanttTasks[0].Item is Process))
                {
                    // A helper qualifies only through its ProcessHashcode; a helper with an empty
                    // hashcode falls through to false.
                    if (selectedGanttTasks[0].Item is ArticlePersonTransportEmploymentHelper helper && !string.IsNullOrEmpty(helper.ProcessHashcode))
                    {
                        // If _dataCollection or the looked-up process is null, the
                        // null-conditional chain yields null, and null compared with
                        // AbsenceProcess gives false.
                        return _dataCollection?.Processes[helper.ProcessHashcode]?.ProcessType == ProcessType.AbsenceProcess;
                    }

                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Enabled for exactly one selected task that has a position hashcode; the item's type is
        /// not checked.
        /// </summary>
        private bool CanEditPosition(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            return selectedGanttTasks != null && selectedGanttTasks.Count == 1 && !string.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode);
        }

        /// <summary>
        /// Same test as CanEditPosition, but the task's Item must also be a Position object and not
        /// only carry a position hashcode.
        /// </summary>
        private bool CanEditPositionAmount(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            return selectedGanttTasks != null && selectedGanttTasks.Count == 1 && !string.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode) && selectedGanttTasks[0].Item is Position;
        }

        /// <summary>
        /// Same single-Position test as CanEditPositionAmount.
        /// </summary>
        private bool CanMarkPlanningPosition(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            return selectedGanttTasks != null && selectedGanttTasks.Count == 1 && !string.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode) && selectedGanttTasks[0].Item is Position;
        }

        /// <summary>
        /// Each selected item must be a Position that is not a planning position. A non-null but
        /// empty selection returns true, because All holds on an empty list.
        /// </summary>
        private bool CanMarkDisposalPositionAsNotRequired(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            if (selectedGanttTasks != null)
            {
                // A single planning position, or any non-Position item, makes the whole result
                // false.
                return selectedGanttTasks.All(p => p.Item is Position position && !position.IsPlanningPosition);
            }

            return false;
        }

        /// <summary>
        /// Used by the four ignore-dispo and charged items. It needs every selected item to be a
        /// Position and, like All, returns true for an empty list.
        /// </summary>
        private bool CanSetPositionVisibility(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            if (selectedGanttTasks != null)
            {
                return selectedGanttTasks.All(p => p.Item is Position);
            }

            return false;
        }

        /// <summary>
        /// Same all-Position test as CanSetPositionVisibility, including true for an empty,
        /// non-null selection.
        /// </summary>
        private bool CanCopyPosition(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            if (selectedGanttTasks != null)
            {
                return selectedGanttTasks.All(p => p.Item is Position);
            }

            return false;
        }
        /// <summary>
        /// Splitting needs a non-empty selection of Positions that all belong to the first task's
        /// process. Each Position must be either a planning position or one with no parent planning
        /// position.
        /// </summary>
        private bool CanSplitPosition(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            // The first task's process hashcode is the reference the rest of the selection is
            // compared against; a null list yields null here, and the Count check below then
            // returns false.
            string processHashcode = selectedGanttTasks?.FirstOrDefault()?.ProcessHashcode;
            // Example: two Positions of one process, one a planning position and one with a
            // ParentPlanningPositionHashcode set, give false because the second is a child
            // position.
            return selectedGanttTasks != null && selectedGanttTasks.Count > 0 && selectedGanttTasks.All(p => !string.IsNullOrEmpty(p.PositionHashcode) && p.ProcessHashcode == processHashcode && p.Item is Position position && (position.IsPlanningPosition || string.IsNullOrEmpty(position.ParentPlanningPositionHashcode)));
        }

        /// <summary>
        /// Unlike the all-Position checks above, this one needs at least one selected item, so an
        /// empty selection gives false.
        /// </summary>
        private bool CanDeletePosition(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
            {
                result = selectedGanttTasks.All(g => g.Item is Position);
            }
            return result;
        }

        /// <summary>
        /// Needs a non-empty selection that is either all Processes or all Positions, plus the
        /// PROCESS/DELETE right. A mix of Processes and Positions gives false.
        /// </summary>
        private bool CanDeleteProcess(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
            {
                // The two All checks are separate, so a selection of one Process and one Position
                // fails both and gives false.
                result = selectedGanttTasks.All(g => g.Item is Process) || selectedGanttTasks.All(g => g.Item is Position);
                // The right is read from DataCollection.CurrentInstance and its current user's
                // combined rights bitmask, not from _dataCollection.
                result &= IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "DELETE");
            }

            return result;
        }
        /// <summary>
        /// Same selection rule as CanDeleteProcess, but it checks the PROCESS/ARCHIVE right.
        /// </summary>
        private bool CanArchiveProcess(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
            {
                result = selectedGanttTasks.All(g => g.Item is Process) || selectedGanttTasks.All(g => g.Item is Position);
                result &= IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE");
            }

            return result;
        }

        /// <summary>
        /// Needs a non-empty selection where every task has a position hashcode and all tasks share
        /// the first task's process hashcode. The item's type is not checked.
        /// </summary>
        private bool CanEditPositionWorkingDays(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
            {
                result = selectedGanttTasks.All(g => !string.IsNullOrEmpty(g.PositionHashcode));
                // FirstOrDefault cannot return null here because Count is above zero.
                string processHashcode = selectedGanttTasks.FirstOrDefault().ProcessHashcode;
                result &= selectedGanttTasks.All(p => p.ProcessHashcode == processHashcode);
            }

            return result;
        }

        /// <summary>
        /// The result is built in stages: all tasks need position hashcodes, and absence processes
        /// are excluded. When the release setting is on, the process must be released. All tasks
        /// must share one process, and every selected Position needs the same article summary,
        /// managed per instance, with rights for restricted articles.
        /// </summary>
        private bool CanPositionAssignment(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;

            if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
            {
                // Only the first task's process is looked up, and the check further down ties the
                // other tasks to that same hashcode.
                result = selectedGanttTasks.All(g => !string.IsNullOrEmpty(g.PositionHashcode));

                string processHashcode = selectedGanttTasks.FirstOrDefault().ProcessHashcode;

                Process process = _dataCollection.Processes[processHashcode];
                if (process != null && process.ProcessType == ProcessType.AbsenceProcess)
                {
                    // Setting false here, instead of combining with &=, means no later step can
                    // turn the result back to true.
                    result = false;
                }

                if (_dataCollection.IxriNoSettings.UseReleaseProcessForDispo)
                {
                    // With UseReleaseProcessForDispo on, the process must also be released for
                    // dispo. A missing process counts as not released.
                    result &= process != null && process.ReleasedForDispo;
                }

                // Example: tasks from processes A and A give true here, while A and B give false
                // even if every other check passed.
                result &= selectedGanttTasks.All(p => p.ProcessHashcode == processHashcode);

                // Only items that are Position objects are checked; if there are none, All over
                // the empty list leaves the result unchanged.
                var selectedPositions = selectedGanttTasks.Select(s => s.Item).OfType<Position>().ToList();
                result &= selectedPositions.All(p =>
                {
                    // Each Position's ArticleSummary is compared with == against the first
                    // Position's, so a null summary or a different summary gives false.
                    if (p.ArticleSummary != null && p.ArticleSummary == selectedPositions[0].ArticleSummary)
                    {
                        // Restricted articles need the DISPOSE_RESTRICTED_ARTICLES right in the
                        // Article container, checked against _dataCollection's configuration and
                        // current user.
                        if (!p.ArticleSummary.IsRestrictedDisposable || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "DISPOSE_RESTRICTED_ARTICLES"))
                        {
                            // Even with rights granted, the summary must be managed per instance;
                            // any other management type gives false.
                            return p.ArticleSummary.ManagementType == ArticleManagementType.Instance;
                        }
                    }

                    return false;
                });
            }

            return result;
        }

        /// <summary>
        /// Needs exactly one selected task whose process is an absence process. The user must then
        /// hold the release-all right, or the crew-group right when the process's person is in the
        /// same person group as the user's linked person.
        /// </summary>
        private bool CanReleaseVacationInquiry(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count == 1)
            {
                Process process = _dataCollection.Processes[selectedGanttTasks.FirstOrDefault().ProcessHashcode];

                // A missing process or any non-absence type gives false, and the rights checks are
                // skipped.
                result = process != null && process.ProcessType == ProcessType.AbsenceProcess;

                if (result)
                {
                    // With the release-all right, the person-group check below is not needed.
                    result = IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "VACATION_INQUIRY_RELEASE_ALL");
                    if (!result)
                    {
                        // The current user's SynchronizedWith person is the reference for the
                        // group comparison; if it is null the result stays false.
                        var person = IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.SynchronizedWith;

                        if (process.Person != null && person != null)
                        {
                            // The process person is looked up again by its source hashcode, and
                            // that person's PersonGroup is compared with ==.
                            Person personRelation = IxriNo.DataWarehouse.DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true);
                            if (personRelation != null && personRelation.PersonGroup == person.PersonGroup)
                            {
                                result = IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "VACATION_INQUIRY_RELEASE_CREW_GROUP");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Needs exactly one selected task whose process is an absence process with variation
        /// Offer, plus the CONVERT_VACATION_INQUIRY_TO_CONFIRMATION right.
        /// </summary>
        private bool CanConvertVacationInquiry(List<GanttTask> selectedGanttTasks)
        {
            selectedGanttTasks = GanttControl.SelectedItems;

            bool result = false;
            if (selectedGanttTasks != null && selectedGanttTasks.Count == 1)
            {
                Process process = (_dataCollection.Processes[selectedGanttTasks.FirstOrDefault().ProcessHashcode]);

                // If process is null, the lifted comparison gives false, and && then skips reading
                // ProcessVariation.
                result = process?.ProcessType == ProcessType.AbsenceProcess && process.ProcessVariation == ProcessVariation.Offer;

                if (result)
                {
                    // The right is checked only after the process test passes, so non-absence or
                    // non-Offer processes return false without a rights lookup.
                    result = IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT_VACATION_INQUIRY_TO_CONFIRMATION");
                }
            }

            return result;
        }
        #endregion
    }
}
