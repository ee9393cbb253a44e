/*
 * Applies bulk edits chosen on a Gantt chart of staff positions, either to their working days and
 * times or to their planning and disposition flags. The three working-day handlers follow one
 * pattern. They check that every selected bar belongs to one process, load that process fully, and
 * open a dialog. If the user saved, they rewrite each position's own working days, store each
 * position, save the process, and call CreateAddRemoveTimeRequestsForPositions before redrawing
 * the chart and the process grid. The disposition handlers group the selected positions by process
 * and flip or set flags on them, then hand each whole process to StoringProcessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using nGantt.GanttChart;

namespace CyraRex.Resources
{
    public partial class PersonHandlerEmploymentUserControl
    {
        #region

        /// <summary>
        /// Lets the user give all selected positions of one process a single new working-day list,
        /// using the first selected position's days as the dialog's starting value. It does nothing
        /// if the selection is empty, spans several processes, or resolves to no positions. Any
        /// exception is logged rather than rethrown.
        /// </summary>
        private void EditPositionWorkingDaysClicked(List<GanttTask> selectedGanttTasks)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    string selectedProcessHashcode = selectedGanttTasks[0].ProcessHashcode;

                    // The check runs over GanttControl.SelectedItems rather than the passed list,
                    // so one selected bar from another process stops the whole edit with no
                    // message.
                    if (GanttControl.SelectedItems.All(p => p.ProcessHashcode == selectedProcessHashcode))
                    {
                        Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);

                        if (selectedProcess != null && !String.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode))
                        {
                            // The process's positions and their related data must be loaded and
                            // augmented before the hashcode lookup below, or the positions and
                            // their working days may not be there to edit.
                            selectedProcess.Load(true, true);
                            selectedProcess.AugmentAll(_dataCollection);

                            // The positions are looked up by the hashcodes of every selected task,
                            // not only the first one.
                            List<Position> positionsToEdit = selectedProcess.Positions[selectedGanttTasks.Select(g => g.PositionHashcode).ToList()];

                            if (positionsToEdit != null && positionsToEdit.Count > 0)
                            {
                                // The dialog works on the first position's working days only, so
                                // with several positions selected the others' current days are
                                // never shown.
                                WorkingDayHandler workingDayHandler = new WorkingDayHandler(_dataCollection, selectedProcess?.Client, selectedProcess?.Person, positionsToEdit[0].WorkingDays);

                                workingDayHandler.Owner = _owner;
                                workingDayHandler.ShowDialog();

                                if (workingDayHandler.Saved)
                                {
                                    SplashScreenFactory.ShowSplashScreen();

                                    foreach (Position positionToEdit in positionsToEdit)
                                    {
                                        // A position's own old list is kept in RemovedWorkingDays
                                        // before it is replaced, so the old days stay tracked.
                                        if (positionToEdit.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
                                        {
                                            positionToEdit.RemovedWorkingDays.AddRange(positionToEdit.WorkingDays);
                                        }
                                        // Each position gets its own clone of the dialog result,
                                        // so the positions never share WorkingDay objects. Setting
                                        // Position on every clone points it back at its new owner.
                                        positionToEdit.WorkingDays = WorkingDayController.CloneWorkingDays(workingDayHandler.WorkingDays, WorkingDayDeleteType.DontDelete);
                                        positionToEdit.WorkingDays.ForEach(wd => wd.Position = positionToEdit);
                                        positionToEdit.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;
                                        // DayFactor is computed with the position's own rental
                                        // scale, while the purchasing-price factor passes null for
                                        // the scale. Both use the new day list.
                                        positionToEdit.DayFactor = RentalScale.CalculateFactor(positionToEdit.RentalScale, workingDayHandler.WorkingDays);
                                        positionToEdit.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, workingDayHandler.WorkingDays);
                                        positionToEdit.HasChanged = true;
                                        StoringProcessor.HandleStorable(positionToEdit);
                                    }

                                    // The process is saved only after every position has gone
                                    // through StoringProcessor. Time requests are rebuilt only
                                    // after that, so they are built from the stored days.
                                    DataCollection.CurrentInstance.GenericStorableController.Save(selectedProcess);
                                    CreateAddRemoveTimeRequestsForPositions(positionsToEdit);

                                    RenderData();

                                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                                    SplashScreenFactory.StopSplashScreen(true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Changes the daily start and end time of the selected positions of one process. The
        /// dialog is seeded from the working days of all selected positions together. If none of
        /// those positions has a working day, Min throws, and the catch below logs it.
        /// </summary>
        private void EditPositionWorkingHoursClicked(List<GanttTask> selectedGanttTasks)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    string selectedProcessHashcode = selectedGanttTasks[0].ProcessHashcode;

                    if (GanttControl.SelectedItems.All(p => p.ProcessHashcode == selectedProcessHashcode))
                    {
                        Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);

                        if (selectedProcess != null && !String.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode))
                        {
                            selectedProcess.Load(true, true);
                            selectedProcess.AugmentAll(_dataCollection);

                            List<Position> positionsToEdit = selectedProcess.Positions[selectedGanttTasks.Select(g => g.PositionHashcode).ToList()];

                            if (positionsToEdit != null && positionsToEdit.Count > 0)
                            {
                                // Both values take the time of day of an extreme date-time, not
                                // the extreme time of day. With days Mon 08:00–17:00 and Tue
                                // 07:30–16:00, the earliest Date is Mon 08:00, giving a start of
                                // 08:00, and the latest EndDate is Tue 16:00, giving an end of
                                // 16:00.
                                TimeSpan scheduledStartTime = positionsToEdit.SelectMany(p => p.WorkingDays.Select(w => w.Date)).Min().TimeOfDay;
                                TimeSpan scheduledEndTime = positionsToEdit.SelectMany(p => p.WorkingDays.Select(w => w.EndDate)).Max().TimeOfDay;

                                CyraRex.Handler.StartEndTimeHandler startEndTimeHandler = new CyraRex.Handler.StartEndTimeHandler(_dataCollection, scheduledStartTime, scheduledEndTime);

                                startEndTimeHandler.Owner = _owner;
                                startEndTimeHandler.ShowDialog();

                                if (startEndTimeHandler.Saved)
                                {
                                    SplashScreenFactory.ShowSplashScreen();

                                    foreach (Position positionToEdit in positionsToEdit)
                                    {
                                        // Positions that follow the process's working days first
                                        // get their own copy, so the time change stays with this
                                        // position. Other variations are edited in place.
                                        if (positionToEdit.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseProcessWorkingDays)
                                        {
                                            positionToEdit.WorkingDays = WorkingDayController.CloneWorkingDays(positionToEdit.WorkingDays, WorkingDayDeleteType.DontDelete);
                                            positionToEdit.WorkingDays.ForEach(wd => wd.Position = positionToEdit);
                                            positionToEdit.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;
                                        }

                                        // Only the earliest day's start and the latest day's end
                                        // are moved. With Mon and Tue both 08:00–17:00 and a new
                                        // range of 07:00–18:00, the result is Mon 07:00–17:00 and
                                        // Tue 08:00–18:00.
                                        WorkingDay minWorkingDay = positionToEdit.WorkingDays.OrderBy(wd => wd.Date).FirstOrDefault();

                                        if (minWorkingDay != null)
                                        {
                                            // Date.Date drops the old time of day, so the calendar
                                            // day stays and only the clock time is replaced.
                                            minWorkingDay.Date = minWorkingDay.Date.Date.Add(startEndTimeHandler.StartTime);
                                            minWorkingDay.HasChanged = true;
                                        }

                                        // After ordering by EndDate, LastOrDefault takes the day
                                        // that ends latest. If several days share that EndDate, it
                                        // takes the last of them in list order.
                                        WorkingDay maxWorkingDay = positionToEdit.WorkingDays.OrderBy(wd => wd.EndDate).LastOrDefault();

                                        if (maxWorkingDay != null)
                                        {
                                            maxWorkingDay.EndDate = maxWorkingDay.EndDate.Date.Add(startEndTimeHandler.EndTime);
                                            maxWorkingDay.HasChanged = true;
                                        }

                                        // Here the rental scale comes from
                                        // GetRentalScaleForPosition rather than from
                                        // positionToEdit.RentalScale. Both factors are recomputed
                                        // from the edited days.
                                        positionToEdit.DayFactor = RentalScale.CalculateFactor(RentalScale.GetRentalScaleForPosition(_dataCollection, positionToEdit), positionToEdit.WorkingDays);
                                        positionToEdit.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, positionToEdit.WorkingDays);
                                        positionToEdit.HasChanged = true;
                                        StoringProcessor.HandleStorable(positionToEdit);
                                    }

                                    DataCollection.CurrentInstance.GenericStorableController.Save(selectedProcess);
                                    CreateAddRemoveTimeRequestsForPositions(positionsToEdit);

                                    RenderData();

                                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                                    SplashScreenFactory.StopSplashScreen(true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Moves every working day of the selected positions of one process by the number of days
        /// chosen in the shift dialog. The count of days and their times of day stay the same.
        /// </summary>
        private void ShiftPositionWorkingDaysClicked(List<GanttTask> selectedGanttTasks)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    string selectedProcessHashcode = selectedGanttTasks[0].ProcessHashcode;

                    if (GanttControl.SelectedItems.All(p => p.ProcessHashcode == selectedProcessHashcode))
                    {
                        Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);

                        if (selectedProcess != null && !String.IsNullOrEmpty(selectedGanttTasks[0].PositionHashcode))
                        {
                            selectedProcess.Load(true, true);
                            selectedProcess.AugmentAll(_dataCollection);

                            List<Position> positionsToEdit = selectedProcess.Positions[selectedGanttTasks.Select(g => g.PositionHashcode).ToList()];

                            if (positionsToEdit != null && positionsToEdit.Count > 0)
                            {
                                ShiftRuntimeHandler workingDayShifting = new ShiftRuntimeHandler(_dataCollection);

                                workingDayShifting.Owner = _owner;
                                workingDayShifting.ShowDialog();

                                if (workingDayShifting.Saved)
                                {
                                    SplashScreenFactory.ShowSplashScreen();

                                    foreach (Position positionToEdit in positionsToEdit)
                                    {
                                        // Any variation other than own working days is turned into
                                        // an owned clone before shifting. This reaches more cases
                                        // than the UseProcessWorkingDays check in
                                        // EditPositionWorkingHoursClicked.
                                        if (positionToEdit.WorkingDaysUsageVariation != WorkingDaysUsageVariation.UseOwnWorkingDays)
                                        {
                                            positionToEdit.WorkingDays = WorkingDayController.CloneWorkingDays(positionToEdit.WorkingDays, WorkingDayDeleteType.DontDelete);
                                            positionToEdit.WorkingDays.ForEach(wd => wd.Position = positionToEdit);
                                            positionToEdit.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;
                                        }

                                        foreach (WorkingDay wd in positionToEdit.WorkingDays)
                                        {
                                            // Start and end move by the same amount, so each day
                                            // keeps its length. A ShiftDays of -2 moves a
                                            // Wednesday 08:00–17:00 day to Monday 08:00–17:00. The
                                            // day factors are not recomputed in this method.
                                            wd.Date = wd.Date.AddDays(workingDayShifting.ShiftDays);
                                            wd.EndDate = wd.EndDate.AddDays(workingDayShifting.ShiftDays);
                                            wd.HasChanged = true;
                                        }

                                        positionToEdit.HasChanged = true;
                                        StoringProcessor.HandleStorable(positionToEdit);
                                    }

                                    DataCollection.CurrentInstance.GenericStorableController.Save(selectedProcess);
                                    CreateAddRemoveTimeRequestsForPositions(positionsToEdit);

                                    RenderData();

                                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                                    SplashScreenFactory.StopSplashScreen(true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Rebuilds time requests for each position after its working days have changed. If any
        /// rebuilt request is already booking-confirmed, it also cancels and recreates the crew
        /// order for that position's requests.
        /// </summary>
        private void CreateAddRemoveTimeRequestsForPositions(List<Position> positions)
        {
            foreach (Position workingDaysToRecreate in positions)
            {
                // Employment is the default mode, and only positions flagged as transport use
                // Transport.
                TimeRequestMode timeRequestMode = TimeRequestMode.Employment;

                if (workingDaysToRecreate.IsTransportPosition)
                {
                    timeRequestMode = TimeRequestMode.Transport;
                }

                List<TimeRequest> createdTimeRequests = TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(_dataCollection, workingDaysToRecreate, mode: timeRequestMode);

                if (createdTimeRequests != null && createdTimeRequests.Count > 0)
                {
                    // A null or empty result skips the crew-order step. The cancel and recreate
                    // runs over the whole returned list once any single request in it is
                    // confirmed.
                    if (createdTimeRequests.Any(t => t.BookingStatusConfirmed))
                    {
                        TimeRequestsController.CancelAndRecreateCrewOrder(_dataCollection, createdTimeRequests);
                    }
                }
            }
        }

        #endregion

        #region Employment

        /// <summary>
        /// Opens the planning dialog for the first selected position only, with no same-process
        /// check over the rest of the selection. The chart and process grid are refreshed only when
        /// the dialog reports Saved.
        /// </summary>
        private void MarkPlanningPosition(List<GanttTask> ganttTask)
        {
            SplashScreenFactory.ShowSplashScreen();
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    string selectedProcessHashcode = ganttTask[0].ProcessHashcode;

                    Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);

                    if (selectedProcess != null && !String.IsNullOrEmpty(ganttTask[0].PositionHashcode))
                    {
                        selectedProcess.Load(true, true);
                        selectedProcess.AugmentAll(_dataCollection);

                        // The splash is stopped after loading and before the dialog opens.
                        SplashScreenFactory.StopSplashScreen(false);

                        // This lookup takes a single hashcode and returns one position, unlike the
                        // list lookup used by the working-day handlers.
                        Position selectedPosition = selectedProcess.Positions[ganttTask[0].PositionHashcode];

                        if (selectedPosition != null)
                        {
                            CyraRex.Handler.PlanningPositionHandler planningPositionHandler =
                                new CyraRex.Handler.PlanningPositionHandler(_dataCollection, selectedPosition) { Owner = _owner };

                            planningPositionHandler.ShowDialog();

                            if (planningPositionHandler.Saved)
                            {
                                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                                RenderData();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #endregion

        #region Disposition

        /// <summary>
        /// Toggles the not-required disposition flag on every selected position and clears its
        /// purchasing values. Positions may come from several processes, and each process is stored
        /// once.
        /// </summary>
        private void MarkDispositionPositionAsNotRequired(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                // Only task items that are Position objects take part. Grouping by ProcessHashcode
                // lets each process be loaded and stored once, however many of its positions are
                // selected.
                foreach (var g in selectedGanttTasks.Select(t => t.Item).OfType<Position>().GroupBy(p => p.ProcessHashcode))
                {
                    // A process missing from the collection gives null here, and its positions are
                    // skipped.
                    Process process = _dataCollection.Processes[g.Key];

                    if (process != null)
                    {
                        // Positions are loaded only when the process has not loaded them yet, so
                        // edits already held in memory are not reloaded over.
                        if (!process.PositionsLoaded)
                        {
                            process.Load(true, true);
                        }

                        foreach (Position position in g)
                        {
                            // The flag is flipped per position rather than set to one value. With
                            // a mixed selection, positions that were true become false and the
                            // others become true.
                            position.DispositionNotRequired = !position.DispositionNotRequired;
                            // Both purchasing values are zeroed on every toggle, in either
                            // direction.
                            position.PurchasingPriceDayFactor = 0;
                            position.PurchasingPriceNormalized = 0;
                        }

                        process.HasChanged = true;
                        // The process is marked changed and stored as a whole, not position by
                        // position as in the working-day handlers.
                        StoringProcessor.HandleStorable(process);
                    }
                }

                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Sets IgnoreForDispo to true on every selected position, grouped by process in the same
        /// way as MarkDispositionPositionAsNotRequired. Only the chart is redrawn; the process grid
        /// is not refreshed.
        /// </summary>
        private void SetIgnoreDispo(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                foreach (var g in selectedGanttTasks.Select(t => t.Item).OfType<Position>().GroupBy(p => p.ProcessHashcode))
                {
                    Process process = _dataCollection.Processes[g.Key];

                    if (process != null)
                    {
                        if (!process.PositionsLoaded)
                        {
                            process.Load(true, true);
                        }

                        foreach (Position position in g)
                        {
                            // Unlike the not-required toggle, this sets a fixed value, so running
                            // it again leaves the flag true.
                            position.IgnoreForDispo = true;
                        }

                        process.HasChanged = true;
                        StoringProcessor.HandleStorable(process);
                    }
                }

                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Counterpart of SetIgnoreDispo that sets IgnoreForDispo to false on every selected
        /// position and stores each affected process once.
        /// </summary>
        private void SetDontIgnoreDispo(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                foreach (var g in selectedGanttTasks.Select(t => t.Item).OfType<Position>().GroupBy(p => p.ProcessHashcode))
                {
                    Process process = _dataCollection.Processes[g.Key];

                    if (process != null)
                    {
                        if (!process.PositionsLoaded)
                        {
                            process.Load(true, true);
                        }

                        foreach (Position position in g)
                        {
                            position.IgnoreForDispo = false;
                        }

                        process.HasChanged = true;
                        StoringProcessor.HandleStorable(process);
                    }
                }

                // Only the Gantt chart is redrawn here, as in SetIgnoreDispo.
                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #endregion
    }
}
