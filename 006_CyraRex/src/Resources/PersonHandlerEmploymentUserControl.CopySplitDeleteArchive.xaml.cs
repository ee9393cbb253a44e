/*
 * Carries out the context-menu actions of the employment Gantt chart: copying, splitting, deleting
 * and re-pricing positions, deleting and archiving processes, and opening a reminder for a
 * process. The Gantt actions take the selected GanttTask list and resolve each task's Item or
 * hashcodes to processes in _dataCollection. They load positions where needed, change them, and
 * persist through StoringProcessor.HandleStorable, or Position.Delete for deletions, then call
 * RenderData and refresh the Process tab grid. A splash screen covers the work and is stopped in
 * each action's finally block. Exceptions are logged and not rethrown, so a failure leaves earlier
 * stored changes in place.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using nGantt.GanttChart;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {
        #region Private methods

        /// <summary>
        /// Builds an absence reminder for the process and prefixes its details with the translated
        /// VacationConfirmation text. It addresses the reminder to the process creator alone and
        /// opens it in a modal NewReminderHandler owned by _owner, where the user edits or saves
        /// it.
        /// </summary>
        private void CreateReminder(Process process)
        {
            Reminder reminder = ReminderController.CreateReminderSubjectAbsence(process);
            StringBuilder sb = new StringBuilder();
            // AppendLine adds a line break after each part, so the result reads as the
            // confirmation text, a new line, the generated details, and a trailing newline.
            sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("VacationConfirmation"));
            sb.AppendLine(reminder.Details);
            reminder.Details = sb.ToString();
            reminder.ForPersonUsers = process.CreatedBy.SingleObjectToStorableDictionary();
            NewReminderHandler newReminderHandler = new NewReminderHandler(_owner, _dataCollection, reminder);
            newReminderHandler.Owner = _owner;
            newReminderHandler.ShowDialog();
        }

        /// <summary>
        /// Duplicates every selected Position and inserts each copy just after its original in the
        /// same process; selected items that are not positions are ignored.
        /// </summary>
        private void CopyPosition(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                // Grouping by ProcessHashcode means each process is loaded and stored once,
                // however many of its positions are selected; for example, three positions from
                // two processes give two groups and two store calls.
                var positionsGrouped = from t in selectedGanttTasks where t.Item is Position select t.Item as Position into p group p by p.ProcessHashcode;
                foreach (var posProcessgroups in positionsGrouped)
                {
                    Process process = _dataCollection.Processes[posProcessgroups.Key];
                    // Positions whose process is not in the collection are skipped without a
                    // message.
                    if (process == null) continue;
                    // Positions are loaded only when they are not loaded yet, so the copies are
                    // added to the process's full position list.
                    if (!process.PositionsLoaded)
                    {
                        process.Load(true, true, false, false, false, false, false, false, false, false, false);
                    }
                    foreach (Position position in posProcessgroups)
                    {

                        Position clonedPosition = new Position();
                        // The fresh Position is filled by Clone through the ref parameter; only
                        // the first option flag is set.
                        position.Clone(ref clonedPosition, true, false, false, false, false, false);
                        // The copy is marked loaded and changed so it is treated as a new object
                        // when the process is stored.
                        clonedPosition.IsLoaded = true;
                        clonedPosition.HasChanged = true;
                        // The copy goes one slot after its original, e.g. an original with Order 4
                        // gets its copy inserted at 5.
                        process.Positions.AddAtPosition(clonedPosition, position.Order + 1);
                    }
                    // The process is flagged and stored once, after all copies of its group are in
                    // place.
                    process.HasChanged = true;
                    StoringProcessor.HandleStorable(process);
                }
                // The view and grid are refreshed once, after every group has been handled.
                RenderData();
                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Splits the selected positions of a single process into several positions, driven by a
        /// working-days dialog and a split-settings dialog, and stores the process once at the end.
        /// </summary>
        private void SplitPosition(List<GanttTask> ganttTask)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    // Every selected task must point at a position; if any has no
                    // PositionHashcode, nothing happens.
                    if (ganttTask.All(gt => !string.IsNullOrEmpty(gt.PositionHashcode)))
                    {
                        // The process is taken from the first task only, so tasks from other
                        // processes are not found in its Positions below and drop out.
                        string processHashcode = ganttTask.First().ProcessHashcode;
                        Process process = _dataCollection.Processes[processHashcode];
                        if (process != null)
                        {
                            // Unlike copying, the process is loaded every time and with the final
                            // option set, then augmented from the data collection before the split
                            // runs.
                            process.Load(true, true, false, false, false, false, false, false, false, false, true);
                            process.AugmentAll(_dataCollection);

                            List<Position> positions = new List<Position>();
                            List<WorkingDay> workingDays = new List<WorkingDay>();
                            foreach (GanttTask task in ganttTask)
                            {
                                Position position = process.Positions[task.PositionHashcode];
                                // Hashcodes not present in this process are skipped, so positions
                                // can hold fewer entries than tasks.
                                if (position != null) positions.Add(position);
                            }
                            if (positions.Count > 0)
                            {
                                // Splitting continues only when every position is either a
                                // planning position or has no parent planning position, so a child
                                // of a planning position blocks the whole split.
                                if (positions.All(p => p.IsPlanningPosition || string.IsNullOrEmpty(p.ParentPlanningPositionHashcode)))
                                {
                                    // The working-days dialog starts from the first position's
                                    // working days; the days chosen there apply to every position
                                    // split.
                                    WorkingDayHandler workingDayHandler = new WorkingDayHandler(_dataCollection, process?.Client, process?.Person, positions.FirstOrDefault().WorkingDays, false);
                                    workingDayHandler.Owner = _owner;
                                    workingDayHandler.ShowDialog();
                                    // Closing the working-days dialog without saving ends the
                                    // action with no change.
                                    if (workingDayHandler.Saved)
                                    {
                                        // The settings dialog gets the largest ChargedAmount among
                                        // the positions, cast to int, so any fractional part is
                                        // dropped, e.g. amounts 7.5 and 3 give 7.
                                        SplitPositionsSettingsHandler splitPositionsSettingsHandler = new SplitPositionsSettingsHandler(_dataCollection, (int)positions.Max(p => p.ChargedAmount));
                                        splitPositionsSettingsHandler.Owner = _owner;
                                        splitPositionsSettingsHandler.ShowDialog();
                                        if (splitPositionsSettingsHandler.OK)
                                        {
                                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                                            // Positions are split in ascending Pos order, and each
                                            // set of pieces returned by
                                            // ProcessController.SplitPosition is inserted directly
                                            // after its source position.
                                            foreach (Position position in positions.OrderBy(p => p.Pos).ToList())
                                            {
                                                List<Position> splitPositions = ProcessController.SplitPosition(process, position, workingDayHandler.WorkingDays, splitPositionsSettingsHandler.SplitByWorkingDays, splitPositionsSettingsHandler.SplitByChargedAmount, splitPositionsSettingsHandler.SplitAmount);
                                                process.Positions.AddAtPosition(splitPositions, position.Order + 1);
                                            }
                                            // The process is flagged and stored once, after all
                                            // positions have been split.
                                            process.HasChanged = true;
                                            StoringProcessor.HandleStorable(process);
                                            RenderData();
                                            TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                                            SplashScreenFactory.StopSplashScreen();
                                        }


                                    }
                                }

                            }

                        }
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// After confirmation, deletes the selected positions, but only if no process involved
        /// fails the checks below; it deletes all of them or none.
        /// </summary>
        private void DeletePositionClicked(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    #region Ask if you want to delete

                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Position") == MessageBoxResult.OK)
                    {

                    #endregion Ask if you want to delete

                        // Only Position items are collected; other selected items are ignored.
                        List<Position> positions = (from t in selectedGanttTasks where t.Item is Position select t.Item as Position).ToList();
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        // The progress bar runs from zero to the number of positions to delete.
                        SplashScreenFactory.SetProgress(0, positions.Count);
                        var positionsGrouped = from p in positions group p by p.ProcessHashcode;

                        // Starts true and turns false at the first blocking check; the break then
                        // stops checking further processes, so no position from any process is
                        // deleted.
                        bool deleted = true;

                        foreach (var posProcessgroups in positionsGrouped)
                        {
                            Process process = _dataCollection.Processes[posProcessgroups.Key];
                            // A missing process is skipped without checks, yet its positions are
                            // still in the list deleted below.
                            if (process == null) continue;
                            // Loading positions is needed so the child check below sees the
                            // process's full position list.
                            if (!process.PositionsLoaded)
                            {
                                process.Load(true, true, false, false, false, false, false, false, false, false, false);
                            }

                            // Crew or transport positions that still hold articles block deletion,
                            // and the user is told why.
                            if(posProcessgroups.Any(p => (p.ArticleSummary is ArticleSummary && p.ArticleSummary.ArticleType.In(ArticleType.Crew, ArticleType.Transport) && p.Articles != null && p.Articles.Count > 0)))
                            {
                                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                                deleted = false;
                                break;
                            }

                            // A planning position that has child positions in its process blocks
                            // deletion, because the children reference it through
                            // ParentPlanningPositionHashcode.
                            if(posProcessgroups.Any(p => p.IsPlanningPosition && process.Positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode)))
                            {
                                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"));
                                deleted = false;
                                break;
                            }
                        }

                        if (deleted)
                        {
                            // Each position deletes itself; the process is not passed to
                            // StoringProcessor here. Progress is reported by index, so the last
                            // value shown is the count minus one.
                            for (int i = 0; i < positions.Count; i++)
                            {
                                positions[i].Delete();
                                SplashScreenFactory.SetProgress(i);
                            }

                            SplashScreenFactory.StopSplashScreen();
                            TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                            RenderData();
                        }

                    }
                }

                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }


        /// <summary>
        /// After confirmation, marks the chosen processes deleted and stores each one.
        /// </summary>
        private void DeleteProcessClicked(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    #region Ask if you want to delete

                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Process") == MessageBoxResult.OK)
                    {

                        #endregion Ask if you want to delete

                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        // Processes come directly from selected Process items, and from helper
                        // items through their ProcessHashcode.
                        List<Process> processes = (from t in selectedGanttTasks where t.Item is Process select t.Item as Process).ToList();
                        List<string> processPositions = (from t in selectedGanttTasks where t.Item is ArticlePersonTransportEmploymentHelper select ((ArticlePersonTransportEmploymentHelper) t.Item).ProcessHashcode).ToList();
                        foreach (string processPosition in processPositions)
                        {
                            Process process = _dataCollection.Processes[processPosition];
                            if (process != null)
                            {
                                // No duplicates are removed, so a process selected both directly
                                // and through a helper, or through two helpers, is flagged and
                                // stored more than once.
                                processes.Add(process);
                            }
                        }
                        foreach (Process processItem in processes)
                        {
                            processItem.IsDeleted = true;
                            StoringProcessor.HandleStorable(processItem);
                        }
                        RenderData();
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// After confirmation, archives the chosen processes, collected the same way as for
        /// deletion.
        /// </summary>
        private void ArchiveProcessClicked(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    #region Ask if you want to archive

                    if (PopupControls.DialogueArchiveObject(_owner, _dataCollection.Configuration, "Process") == MessageBoxResult.OK)
                    {

                        #endregion Ask if you want to archive

                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        // Processes come directly from selected Process items, and from helper
                        // items through their ProcessHashcode; hashcodes not found in the
                        // collection are skipped.
                        List<Process> processes = (from t in selectedGanttTasks where t.Item is Process select t.Item as Process).ToList();
                        List<string> processPositions = (from t in selectedGanttTasks where t.Item is ArticlePersonTransportEmploymentHelper select ((ArticlePersonTransportEmploymentHelper)t.Item).ProcessHashcode).ToList();
                        foreach (string processPosition in processPositions)
                        {
                            Process process = _dataCollection.Processes[processPosition];
                            if (process != null)
                            {
                                processes.Add(process);
                            }
                        }
                        foreach (Process processItem in processes)
                        {
                            // Each process is flagged archived and changed, then stored on its
                            // own.
                            processItem.IsArchived = true;
                            processItem.HasChanged = true;
                            StoringProcessor.HandleStorable(processItem);
                        }
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                        RenderData();

                    }
                }

                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Opens an amount dialog for one position and, if saved, writes the new ChargedAmount back
        /// and stores its process.
        /// </summary>
        private void EditPositionAmountClicked(List<GanttTask> ganttTask)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    //// This method only affects the first selected GanttTask
                    string processHashcode = ganttTask[0].ProcessHashcode;
                    // The process is looked up with GetProcess rather than the Processes indexer
                    // used by the other actions.
                    Process process = _dataCollection.GetProcess(processHashcode);

                    if (process != null)
                    {
                        // A selected task with no position, such as a process bar, leaves the
                        // method with no change.
                        if (!string.IsNullOrEmpty(ganttTask[0].PositionHashcode))
                        {
                            // Positions are loaded and augmented so the dialog works on a complete
                            // position.
                            process.Load(true, true, false, false, false, false, false, false, false, false, true);
                            process.AugmentAll(_dataCollection);
                            // The splash screen is stopped once loading ends, before the modal
                            // dialog opens.
                            SplashScreenFactory.StopSplashScreen();
                            Position positionOriginal = process.Positions[ganttTask[0].PositionHashcode];
                            if (positionOriginal != null)
                            {
                                PositionAmountHandler positionAmountHandler = new PositionAmountHandler(_dataCollection, positionOriginal);
                                positionAmountHandler.Owner = _owner;
                                positionAmountHandler.ShowDialog();
                                // Only a saved dialog changes data; the position and its process
                                // are both flagged so the process store includes the new amount.
                                if (positionAmountHandler.Saved)
                                {
                                    positionOriginal.ChargedAmount = positionAmountHandler.Amount;
                                    positionOriginal.HasChanged = true;
                                    process.HasChanged = true;
                                    StoringProcessor.HandleStorable(process);
                                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                                    RenderData();
                                }
                            }
                        }
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion Private methods
    }
}
