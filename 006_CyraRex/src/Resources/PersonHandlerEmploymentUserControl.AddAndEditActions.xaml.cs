/*
 * Backs the context actions of the person-employment Gantt chart: checks that decide whether
 * adding is allowed, creating absence processes and positions, editing processes, positions and
 * comments, narrowing the date filter, assigning positions, and releasing or confirming vacation
 * inquiries. Most actions turn the selected row group's or task's Item into a Process or Position,
 * either by a type cast or by looking up a hashcode in _dataCollection. They then load it, open a
 * modal dialog owned by _owner, and when the dialog reports Saved or the change is made, they
 * store it through StoringProcessor and call RenderData to redraw the chart. Exceptions are logged
 * with ex.Log and not rethrown. Where a please-wait splash screen is shown, a finally block stops
 * it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using nGantt;
using nGantt.GanttChart;
using nGantt.PeriodSplitter;
using CyraRex.Controller;
using CyraRex.Handler;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static IxriNo.Visuals.Resources.SplashScreenFactory;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {


        #region Gantt Controller

        /// <summary>
        /// True if new process clicked is allowed considering the user selection.
        /// </summary>
        bool CanAddProcess(Period selectionPeriod)
        {
            // Adding a process is allowed only on a row that carries no Item, that is, a row not
            // yet bound to a process or other model object.
            return selectionPeriod.GanttRow.Item == null;
        }

        /// <summary>
        /// True if new position clicked is allowed considering the user selection.
        /// </summary>
        bool CanAddPosition(List<GanttRowGroup> rowGroups)
        {
            // The list passed in is replaced by the chart's current SelectedGroups, so the check
            // always reflects the live selection rather than the caller's argument.
            rowGroups = GanttControl.SelectedGroups;
            // Exactly one selected group is required, because NewPositionClicked adds positions to
            // a single process. A null list, an empty list or two or more groups all give false.
            if (rowGroups != null && 
                rowGroups.Count == 1)
            {
                // With the count fixed at one, All just tests whether that single group is bound
                // to an object. NewPositionClicked then accepts either a Process or a
                // PositionSubGroup there.
                return rowGroups.All(r => r.Item != null);
            }
            return false;
        }

        /// <summary>
        /// User created vacation process for selected period.
        /// </summary>
        void NewAbsenceProcessClicked(Period selectionPeriod)
        {
            // Any failure while building or showing the absence dialog is only logged, and the
            // chart is left as it was.
            try
            {
                // The absence dialog is pre-filled with the start and end of the period the user
                // dragged out on the chart.
                AbsenceProcessHandler absenceHandler = new AbsenceProcessHandler(_dataCollection,
                    selectionPeriod.Start, selectionPeriod.End);
                absenceHandler.Owner = this._owner;
                absenceHandler.ShowDialog();
                // The chart is redrawn only when the dialog reports a save, so a cancelled dialog
                // leaves the current rendering untouched.
                if (absenceHandler.Saved)
                {
                    RenderData();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// User created position from selected task.
        /// </summary>
        void NewPositionClicked(List<GanttRowGroup> rowGroups)
        {
            try
            {
                // Only a single selected group is handled. Any other count falls through silently,
                // matching CanAddPosition.
                if (rowGroups != null && rowGroups.Count == 1)
                {
                    GanttRowGroup rowGroup = rowGroups.FirstOrDefault();

                    Process selectedProcess = null;
                    PositionSubGroup selectedPositionSubGroup = null;

                    // The group's Item is either the Process itself or a PositionSubGroup. A
                    // subgroup only holds its process's hashcode, so the Process is looked up in
                    // _dataCollection.Processes and the subgroup is passed to the editor as well.
                    Process processFromRow = rowGroup.Item as Process;
                    if (processFromRow != null)
                    {
                        selectedProcess = processFromRow;
                    }
                    else
                    {
                        PositionSubGroup positionSubGroupFromRow = rowGroup.Item as PositionSubGroup;
                        if (positionSubGroupFromRow != null)
                        {
                            selectedPositionSubGroup = positionSubGroupFromRow;
                            selectedProcess = _dataCollection.Processes[positionSubGroupFromRow.ProcessHashcode];
                        }
                    }

                    // If the Item was neither type, selectedProcess stays null and nothing
                    // happens.
                    if (selectedProcess != null)
                    {
                        // The process is loaded under a please-wait splash before the editor
                        // opens. The finally block stops the splash again if Load throws.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
                        selectedProcess.Load(true, true, false, false, false, false, false, false, false, false,
                            false);
                        SplashScreenFactory.StopSplashScreen();

                        PersonHandlerEmploymentNewPositionHandler editor =
                            new PersonHandlerEmploymentNewPositionHandler(_dataCollection, selectedProcess, selectedPositionSubGroup);

                        editor.Owner = _owner;
                        editor.ShowDialog();
                        if (editor.Saved)
                        {
                            // The process is flagged as changed before new positions are appended,
                            // so that the later HandleStorable call treats it as modified.
                            selectedProcess.HasChanged = true;

                            foreach (Position position in editor.Positions)
                            {
                                if (position != null)
                                {
                                    // For charter and purchase processes a position's notice text
                                    // comes from its Supply. For every other process type it comes
                                    // from its ArticleSummary. Each non-empty text is shown in an
                                    // OK dialog, one per position.
                                    if (selectedProcess.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess ||
                                        selectedProcess.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess)
                                    {
                                        if (position.Supply != null)
                                        {
                                            if (!string.IsNullOrEmpty(position.Supply.Popup))
                                            {
                                                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, position.Supply.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                                                // After a supply notice is shown, continue moves
                                                // straight to the next position. The ArticleSummary
                                                // check below could not apply here anyway, because
                                                // it excludes these two process types.
                                                continue;
                                            }
                                        }
                                    }

                                    if (selectedProcess.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess &&
                                        selectedProcess.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess)
                                    {
                                        if (position.ArticleSummary != null)
                                        {
                                            if (!string.IsNullOrEmpty(position.ArticleSummary.Popup))
                                            {
                                                PopupControls.OkDialogue(_owner, _dataCollection.Configuration, position.ArticleSummary.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                                            }
                                        }
                                    }

                                }
                            }

                            // A second splash covers renumbering and storing. The finally block
                            // stops it whether or not storing throws.
                            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
                            // Existing positions are renumbered first, so the maximum taken below
                            // is based on their cleaned-up order numbers.
                            OrderableController.CleanUpOrderNumbers(selectedProcess.Positions.ToList());
                            // New positions are numbered after the highest existing order, with 1
                            // used when the process has no positions. Example: existing orders 1,
                            // 2 and 3 give a start value of 4, so two new positions get 4 and 5.
                            int maxOrderNumber = 1;
                            if (selectedProcess.Positions.Count > 0)
                            {
                                maxOrderNumber = selectedProcess.Positions.Max(p => p.Order) + 1;
                            }
                            editor.Positions.ForEach(pos => pos.Order = maxOrderNumber++);

                            // The new positions are appended only after they have their order
                            // numbers. Storing the process then persists them together with it.
                            selectedProcess.Positions.AddRange(editor.Positions);
                            StoringProcessor.HandleStorable(selectedProcess);

                            // The process tab's grid is refreshed as well, because the new
                            // positions also appear there, not only in this chart.
                            TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);

                            RenderData();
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
                SplashScreenFactory.StopSplashScreen();
            }

        }

        /// <summary>
        /// User edits selected process from selected task:
        /// </summary>
        void EditClicked(List<GanttTask> ganttTask)
        {
            try
            {
                // Only the first selected task is inspected. Its Item is tried as a Process, then
                // as a Position, then as a transport helper, and the first match opens its editor
                // and returns.
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    Process selectedProcess = ganttTask[0].Item as Process;
                    if (selectedProcess != null)
                    {
                        // The process is loaded before the edit dialog opens. Stopping the splash
                        // here, and again in finally, keeps it from staying up if Load throws.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
                        selectedProcess.Load(true, true, false, false, false, false, false, false, false, false,
                            false);
                        SplashScreenFactory.StopSplashScreen();
                        EditProcess(selectedProcess);
                        return;
                    }

                    // A position is edited in the context of its owning process, so a position
                    // without a Process is skipped.
                    Position selectedPosition = ganttTask[0].Item as Position;
                    if (selectedPosition != null)
                    {
                        if (selectedPosition.Process != null)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
                            selectedPosition.Process.Load(true, true, false, false, false, false, false, false, false, false,
                                false);
                            SplashScreenFactory.StopSplashScreen();
                            EditPosition(selectedPosition.Process, selectedPosition);
                            return;
                        }
                    }

                    // A transport helper only carries hashcodes. Its process is resolved from
                    // _dataCollection.Processes and opened in the full process editor rather than
                    // the position editor.
                    ArticlePersonTransportEmploymentHelper transportTask = ganttTask[0].Item as ArticlePersonTransportEmploymentHelper;
                    if (transportTask != null)
                    {
                        Process selectedTransportProcess = _dataCollection.Processes[transportTask.ProcessHashcode];
                        if (selectedTransportProcess != null)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
                            selectedTransportProcess.Load(true, true, false, false, false, false, false, false, false, false, false);
                            SplashScreenFactory.StopSplashScreen();
                            EditProcess(selectedTransportProcess);
                            return;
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
                // StopSplashScreen is called again here so the splash never outlives an exception
                // thrown between Show and Stop above.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Opens process edit dialog for selected process.
        /// </summary>
        private void EditProcess(Process selectedProcess)
        {
            // Editing is handed to TabManager.EditProcess, which opens the dialog for the given
            // owner window and data collection.
            if (selectedProcess != null)
            {
                TabManager.EditProcess(_owner, _dataCollection, selectedProcess);
            }
        }

        /// <summary>
        /// Opens position edit dialog for selected process and position.
        /// </summary>
        private void EditPosition(Process selectedProcess, Position selectedPosition)
        {
            if (selectedProcess != null && selectedPosition != null)
            {
                // A synchronizing lock marks the position as being edited. If someone already
                // holds the lock, the editor opens read-only and the lock is left alone. Otherwise
                // this method takes the lock and releases it in the finally block below.
                SynchronizingLogDataAccessObject synchronizingService = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                bool positionIsLocked = false;
                try
                {
                    if (selectedPosition != null)
                    {
                        if (synchronizingService.ObjectIsLocked(selectedPosition))
                        {
                            positionIsLocked = true;
                        }
                        else
                        {
                            synchronizingService.LockObject(selectedPosition);
                        }
                    }
                    INotificationWindow editor = null;
                    bool offerPathWasEmpty = false;
                    // The editor needs the full Person record, which is fetched by the process
                    // person's SourceHashcode. Its discounts are then taken from it through
                    // GetDiscountsForPerson.
                    Person person = _dataCollection.GetPerson((selectedProcess.Person.SourceHashcode), true);
                    // Crew and Transport are passed to both editors as the article types that are
                    // offered for positions.
                    List<ArticleType> skilledPositionTypes = new List<ArticleType>() { IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew, IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport };

                    #region process - Person
                    // Rental, installation, manufacturing and service processes are edited with
                    // the customer-side position editor, which receives the person, date, tax,
                    // currency, discounts and source warehouse.
                    if (selectedProcess.ProcessType.In(IxriNo.DataWarehouse.Models.Enum.ProcessType.RentalProcess,
                        IxriNo.DataWarehouse.Models.Enum.ProcessType.InstallationProcess,
                        IxriNo.DataWarehouse.Models.Enum.ProcessType.ManufacturingProcess,
                        IxriNo.DataWarehouse.Models.Enum.ProcessType.ServiceProcess))
                    {
                        try
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);

                            editor = new ProcessArticlePositionHandler(_dataCollection
                            , selectedProcess.ProcessType
                            , selectedProcess.ProcessVariation
                            , skilledPositionTypes
                            , selectedProcess.Date
                            , person
                            , selectedProcess.Tax
                            , selectedProcess.Currency
                            , GetDiscountsForPerson(person)
                            , selectedProcess.CurrencyExchangeFactor
                            , selectedPosition
                            , selectedProcess
                            , selectedProcess.SourceWarehouse
                            );
                            ((ProcessArticlePositionHandler)editor).SetFullEditStatus(true);
                        }
                        catch(Exception ex)
                        {
                            // A failure while building the editor is logged here so the splash is
                            // still stopped. The outer handler then catches whatever follows.
                            ex.Log();
                        }
                        finally
                        {
                            SplashScreenFactory.StopSplashScreen();
                        }

                        // A position locked by someone else is opened read-only instead of being
                        // blocked, so it can still be viewed.
                        if (positionIsLocked)
                            ((ProcessArticlePositionHandler)editor).EnableReadOnlyForm(true, null);
                    }
                    #endregion

                    #region process - Company or Office
                    else if (selectedProcess.ProcessType.In(IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess,
                        IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess))
                    {
                        // Before editing, it is recorded whether the offer path was empty, so a
                        // reminder can be sent only when this edit fills it for the first time.
                        offerPathWasEmpty = string.IsNullOrEmpty(selectedPosition.FileSystemOfferPath);


                        // Charter and purchase processes use the supply-side position editor,
                        // which takes no person, date, discounts or warehouse.
                        editor = new ProcessSupplyArticlePositionHandler(_dataCollection
                        , selectedProcess.ProcessType
                        , selectedProcess.ProcessVariation
                        , skilledPositionTypes
                        , selectedProcess.Tax
                        , selectedProcess.Currency
                        , selectedProcess.CurrencyExchangeFactor
                        , selectedPosition
                        , selectedProcess
                        );

                        ((ProcessSupplyArticlePositionHandler)editor).SetFullEditStatus(true);

                        // A position of which any amount has already been received is shown
                        // read-only, like a locked one.
                        bool received = false;
                        if (ArticleReceiptController.GetReceivedAmountForPosition(_dataCollection, selectedPosition) > 0)
                            received = true;

                        if (positionIsLocked || received)
                            ((ProcessSupplyArticlePositionHandler)editor).EnableReadOnlyForm(true);
                    }
                    #endregion

                    ((Window)editor).Owner = _owner;
                    ((Window)editor).ShowDialog();
                    // On save the position itself is marked changed and stored, not the whole
                    // process.
                    if (editor.Saved)
                    {
                        selectedPosition.HasChanged = true;
                        StoringProcessor.HandleStorable(selectedPosition);

                        // The reminder fires only when the offer path went from empty to filled
                        // during this edit. offerPathWasEmpty is set only in the charter and
                        // purchase branch, so other process types never send it.
                        if (offerPathWasEmpty && !string.IsNullOrEmpty(selectedPosition.FileSystemOfferPath))
                        {
                            SettingsReminderSettingName settingName = SettingsReminderSettingName.ReleaseStatusChanged;
                            // The reminder setting is looked up by name and may be null when none
                            // is configured. It is passed to CreateAndStoreReminder as it is.
                            var setting = _dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == settingName);
                            var title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderReleaseStatusChanged");
                            var body = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderReleaseStatusChangedContent");
                            var receivers = new StorableDictionary<PersonUser>();
                            // The receivers are every user whom
                            // ProcessController.AuthorisedForProcess accepts for this process with
                            // the "USEPLANNINGTAB" right.
                            receivers.AddRange(_dataCollection.PersonUser.Where(pu => ProcessController.AuthorisedForProcess(_dataCollection, selectedProcess, pu, "USEPLANNINGTAB")));
                            ReminderController.CreateAndStoreReminder(_dataCollection, ReminderType.Notification, title, DateTime.Now, body, receivers, null, selectedProcess, null, null, null, null, setting);
                        }

                        RenderData();
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    // The lock is released only if this method took it. A lock already held by
                    // someone else is left in place.
                    if (!positionIsLocked)
                    {
                        synchronizingService.ReleaseObject(selectedPosition);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the person's own discount table, or Person.DefaultDiscounts when no person was
        /// found, so the editor always gets a dictionary from one of the two.
        /// </summary>
        private Dictionary<ArticleType, decimal> GetDiscountsForPerson(Person person)
        {
            Dictionary<ArticleType, decimal> discounts = Person.DefaultDiscounts;
            if(person != null)
            {
                discounts = person.Discounts;
            }
            return discounts;
        }

        /// <summary>
        /// User edits selected position comment from selected task.
        /// </summary>
        void EditPositionComment(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                // Exactly one task must be selected. Any other count does nothing.
                if (selectedGanttTasks != null && selectedGanttTasks.Count == 1)
                {
                    Position selectedPosition = null;
                    Position positionFromTask = selectedGanttTasks[0].Item as Position;
                    if (positionFromTask != null)
                    {
                        selectedPosition = positionFromTask;
                    }
                    else
                    {
                        // For a transport helper, the process is looked up and loaded, and the
                        // position is then found in its Positions by the helper's
                        // PositionHashcode.
                        ArticlePersonTransportEmploymentHelper transportTask = selectedGanttTasks[0].Item as ArticlePersonTransportEmploymentHelper;
                        if (transportTask != null)
                        {
                            Process selectedTransportProcess = _dataCollection.Processes[transportTask.ProcessHashcode];
                            selectedTransportProcess.Load(true, true, false, false, false, false, false, false, false, false, false);
                            selectedPosition = selectedTransportProcess.Positions[transportTask.PositionHashcode];
                        }
                    }

                    if (selectedPosition != null)
                    {
                        // The text editor reads and writes the comment through the two lambdas,
                        // which close over selectedPosition. No other storing call follows here,
                        // and a save only triggers a redraw.
                        SimpleTextHandler ganttCommentEditor = new SimpleTextHandler(_dataCollection.Configuration.TranslationCollection.GetTranslation("TitleEditComment"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("FormComment"), selectedPosition,
                                    () => selectedPosition.Comment, s => selectedPosition.Comment = s);

                        ganttCommentEditor.Owner = this._owner;
                        ganttCommentEditor.ShowDialog();
                        if (ganttCommentEditor.Saved)
                        {
                            RenderData();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// User sets selected dates as dates range.
        /// </summary>
        void TakeOverRuntimeClicked(List<GanttTask> selectedGanttTasks)
        {
            try
            {
                if (selectedGanttTasks != null && selectedGanttTasks.Count > 0)
                {
                    // _filtering is held true while both date pickers are set and cleared before
                    // the single explicit RenderData call.
                    _filtering = true;
                    // The range is widened by one day on each side of the selected tasks. Example:
                    // tasks from day 10 to day 14 give a start of day 9 and an end of day 15, so
                    // the bars do not sit on the chart's edges.
                    DatePickerStart.SelectedDate = selectedGanttTasks.Min(g => g.Start).AddDays(-1);
                    DatePickerEnd.SelectedDate = selectedGanttTasks.Max(g => g.End).AddDays(1);
                    _filtering = false;
                    RenderData();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// User assigns article to person on selected task.
        /// </summary>
        void PositionAssignmentClicked(List<GanttTask> ganttTask)
        {
            // The splash is shown before the try block and stopped in finally, so it covers
            // loading, augmenting and the assignment dialogs.
            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    // The process is taken from the first task's ProcessHashcode. All selected
                    // tasks are assumed to belong to that process, because the positions are
                    // searched only within it.
                    string selectedProcessHashcode = ganttTask[0].ProcessHashcode;
                    Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);
                    if (selectedProcess != null)
                    {
                        // This Load call differs from the others in this file only in its last
                        // flag, and AugmentAll then completes the loaded process with data from
                        // _dataCollection before positions are matched.
                        selectedProcess.Load(true, true, false, false, false, false, false, false, false, false, true);
                        selectedProcess.AugmentAll(_dataCollection, null);
                        bool success = false;

                        // Only the first task is checked for a position hashcode. Positions are
                        // then collected for every selected task whose PositionHashcode matches.
                        if (!string.IsNullOrEmpty(ganttTask[0].PositionHashcode))
                        {
                            var positions = selectedProcess.Positions.Where(p => ganttTask.Any(g => g.PositionHashcode == p.Hashcode)).ToList();
                            if (positions != null && positions.Count > 0)
                            {
                                // The assignment dialog depends on the positions sharing one
                                // article type: all Crew, all Transport or all Rental. A mixed
                                // selection, or one with a missing ArticleSummary, opens nothing
                                // and leaves success false.
                                if (positions.All(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew))
                                {
                                    PositionCrewAssignmentHandler crewHandler = new PositionCrewAssignmentHandler(_dataCollection);
                                    crewHandler.Owner = this._owner;
                                    // The crew and transport dialogs are shown only if AugmentForm
                                    // reports that it could fill the form. The same result also
                                    // decides whether the grid and chart are refreshed.
                                    success = crewHandler.AugmentForm(selectedProcess, positions);
                                    if (success)
                                    {
                                        crewHandler.ShowDialog();
                                    }
                                }
                                else if (positions.All(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport))
                                {
                                    PositionTransportAssignmentHandler transportCrewHandler = new PositionTransportAssignmentHandler(_dataCollection);
                                    transportCrewHandler.Owner = this._owner;
                                    success = transportCrewHandler.AugmentForm(selectedProcess, positions);
                                    if (success)
                                    {
                                        transportCrewHandler.ShowDialog();
                                    }
                                }
                                else if (positions.All(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental))
                                {
                                    InstanceChooseHandler instanceChooser = 
                                        new InstanceChooseHandler(_owner, _dataCollection);
                                    instanceChooser.Owner = _owner;
                                    instanceChooser.AugmentForm(selectedProcess, new List<ArticleType>() { IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental }, positions);
                                    // For rental positions success is set before the instance
                                    // chooser opens, so the refresh below always runs, whatever
                                    // the user does in the dialog.
                                    success = true;
                                    instanceChooser.ShowDialog();
                                }


                                if (success)
                                {
                                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                                    RenderData();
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
                SplashScreenFactory.StopSplashScreen();
            }

        }

        /// <summary>
        /// User locks/unlocks release status of inquiry for release.
        /// </summary>
        void ReleaseVacationInquiryClicked(List<GanttTask> ganttTask)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    string selectedProcessHashcode = ganttTask[0].ProcessHashcode;
                    Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);
                    if (selectedProcess != null)
                    {
                        // Each click flips the release flag of the inquiry's process, stores it at
                        // once and redraws, so clicking twice restores the previous state.
                        selectedProcess.ReleasedVacationInquiry = !selectedProcess.ReleasedVacationInquiry;
                        StoringProcessor.HandleStorable(selectedProcess);

                        RenderData();
                    }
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
        /// User confirms inquiry.
        /// </summary>
        void ConvertVacationInquiryClicked(List<GanttTask> ganttTask)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenType.PleaseWait);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    string selectedProcessHashcode = ganttTask[0].ProcessHashcode;
                    Process selectedProcess = _dataCollection.GetProcess(selectedProcessHashcode);
                    if (selectedProcess != null)
                    {
                        // Confirming changes the process variation to Confirmation, records the
                        // current user as approver and stores the process before time trackings
                        // are created.
                        selectedProcess.ProcessVariation = ProcessVariation.Confirmation;

                        string translationReqestet = _dataCollection.GetTranslation("VaccationRequested");
                        string translationConfirmed = _dataCollection.GetTranslation("VaccationConfirmed");

                        // The event name is updated by replacing the translated "requested" text
                        // with the translated "confirmed" one. A name that does not contain the
                        // first text is left unchanged.
                        selectedProcess.EventName = selectedProcess.EventName.Replace(translationReqestet, translationConfirmed);

                        selectedProcess.AbsenceApprovalPersonHashcode = _dataCollection.CurrentUser.Hashcode;

                        StoringProcessor.HandleStorable(selectedProcess);

                        var person = _dataCollection.GetPerson((selectedProcess.Person != null) ? selectedProcess.Person.SourceHashcode : selectedProcess.Person.Hashcode, true);
                        // Time tracking entries for the confirmed absence are created from the
                        // process and the person looked up for it.
                        ProcessController.CreateTimeTrackingsForAbsence(_dataCollection, selectedProcess, person);

                        RenderData();

                        // Reminder
                        bool sendReminder = PopupControls.YesNoDialogue(_owner, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupSendReminder"), 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("REMINDER")) == MessageBoxResult.Yes;
                        // On No the method returns and the finally block still stops the splash.
                        // On Yes, CreateReminder is called with the confirmed process.
                        if (!sendReminder)
                            return;
                        else
                            CreateReminder(selectedProcess);
                    }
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

        #endregion
    }
}
