/*
 * Provides the editor window for a single ProcessProject, with one tab per area (general data,
 * events, time table, processes, documents, production team and more), each filled, saved and
 * switched to read-only by its own child user control. The constructors call Initialize, which
 * wires every child control to the shared DataCollection, and then AugmentForm, which loads the
 * project and pushes it into each tab. Save runs the tabs' save steps in a fixed order, stops at
 * the first one that fails and selects that tab, and only then hands the project to
 * StoringProcessor. Window_Loaded takes a synchronizing lock on the project, or switches to
 * read-only if another user holds it. Window_Closed releases that lock only when this window took
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessProjectHandler.xaml
    /// </summary>
    public partial class ProcessProjectHandler 
    { 
        /// <summary>
        /// Assigned only in AugmentForm, after the project has been loaded. It stays null if the
        /// second constructor receives null, which is why the refresh commands, LockWindow and
        /// ReleaseWindow check it first.
        /// </summary>
        public ProcessProject CurrentStorable { get; private set; }
        /// <summary>
        /// Set to true after a successful Save from the Save command, the Apply command or the
        /// close dialog. While it is true, Window_Closing skips the save question.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Normally set through EnableReadOnlyForm, which also passes the flag to the child
        /// controls. Setting the property directly only affects the Save and Apply CanExecute
        /// checks.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Each command is bound to its handler and button in HandleCommandBindings. Apply and Save
        /// also get keyboard gestures there.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandRefreshProcesses = new RoutedCommand();
        public RoutedCommand CommandRefreshLockedProcesses = new RoutedCommand();
        public RoutedCommand CommandRefreshProcessGroups = new RoutedCommand();

        private DataCollection _dataCollection;
        /// <summary>
        /// True only when LockWindow acquired the lock itself. ReleaseWindow checks it, so a window
        /// opened read-only because someone else holds the lock does not release that lock.
        /// </summary>
        private bool _lockedByMe = false;
        private ITabManager _tabManager;
        /// <summary>
        /// False while Initialize wires the child controls. The change handlers test it so they
        /// ignore events raised during that setup. It is already true when AugmentForm fills the
        /// tabs.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Creates the window for a new, empty ProcessProject. Initialize must run before
        /// AugmentForm, because AugmentForm relies on _dataCollection and on the child controls
        /// having been wired.
        /// </summary>
        public ProcessProjectHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            // Must come first, because Initialize and AugmentForm both use the named controls that
            // InitializeComponent creates.
            InitializeComponent();
            var currentStorable = new ProcessProject();

            Initialize(dataCollection, tabManager);
            AugmentForm(currentStorable);
        }

        public ProcessProjectHandler(DataCollection dataCollection, ITabManager tabManager,
            ProcessProject processProject)
        {
            InitializeComponent();
            Initialize(dataCollection, tabManager);
            AugmentForm(processProject);
        }

        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            // Reset here so that change events raised by the child controls' Initialize calls
            // below are ignored by the guarded handlers.
            _isInitialized = false;
            _dataCollection = dataCollection;
            _tabManager = tabManager;

            InfoBlockUserControl.Initialize(this, _dataCollection);

            EventTabUserControl.Initialize(this, _dataCollection, OwnerType.ProcessProject);
            TimeTableUserControl.Initialize(this, dataCollection);
            ProcessProjectGeneralTabUserControl.Initialize(this, dataCollection);
            ProductionTeamUserControl.Initialize(this, _dataCollection);
            ProcessProjectRequiredDocumentDefinitionGroupUserControl.Initialize(_dataCollection);

            // The EDIT right for process projects is evaluated once, here, and passed to the
            // directory documents control as a flag. Later changes to the user's rights are not
            // picked up by that control.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, 
                UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProject, "EDIT"));

            ProcessProjectProcessesUserControl.Initialize(this, _dataCollection);
            ProcessProjectLockedProcessesUserControl.Initialize(this, _dataCollection);
            ProcessProjectProcessesGroupsUserControl.Initialize(this, _dataCollection);
            ProcessUserUserControl.Initialize(_dataCollection);
            ArticleReservationsUserControl.Initialize(_dataCollection);

            // Calls the parameterless Initialize overload, a different method from this one, only
            // after every child control has been initialized.
            Initialize();
            _isInitialized = true;
        }

        /// <summary>
        /// Maps each tab, button and the window title to a translation key. The three refresh
        /// buttons share the key "ButtonRefreshProcesses".
        /// </summary>
        protected override void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);

            ct.TranslateWindow(this, "TitleProcessProjectHandler");

            ct.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            ct.TranslateTabItem(TabItemTimeTableEntries, "TabItemTimeTable");
            ct.TranslateTabItem(TabItemEvent, "TabItemEvent");
            ct.TranslateTabItem(TabItemProcesses, "TabItemProcessProjectProcesses");
            ct.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            ct.TranslateTabItem(TabItemProcessProjectRequiredDocumentDefinitionGroup,
                "TabItemProcessProjectRequiredDocumentDefinitionGroup");
            ct.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            ct.TranslateTabItem(TabItemProcessesTabItemProcesses, "TabItemProcesses");
            ct.TranslateTabItem(TabItemProcessesTabItemLockedProcesses, "TabItemLockedProcesses");
            ct.TranslateTabItem(TabItemProcessesTabItemProcessGroups, "TabItemProcessesGroups");
            ct.TranslateTabItem(TabItemProcessUser, "TabItemProcessUser");
            ct.TranslateTabItem(TabItemProductionTeam, "TabItemProductionTeam");
            ct.TranslateTabItem(TabItemArticleReservations, "TabItemArticleReservations");

            ct.TranslateButton(ButtonRefreshProcesses, "ButtonRefreshProcesses");
            ct.TranslateButton(ButtonRefreshLockedProcesses, "ButtonRefreshProcesses");
            ct.TranslateButton(ButtonRefreshProcessGroups, "ButtonRefreshProcesses");

            ct.TranslateButton(ButtonSave, "ButtonSave");
            ct.TranslateButton(ButtonApply, "ButtonApply");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Does nothing when given null. Otherwise it loads the project with default options before
        /// any child reads it, sets CurrentStorable, and fills each tab. The archive check runs
        /// last, so read-only mode applies to controls that are already filled.
        /// </summary>
        private void AugmentForm(ProcessProject processProject)
        {
            if (processProject != null)
            {          
                _dataCollection.GenericStorableController.Load(processProject, LoadingOptions.Default);

                CurrentStorable = processProject;

                InfoBlockUserControl.AugmentForm(processProject);
                ProcessProjectGeneralTabUserControl.AugmentForm(processProject);
                EventTabUserControl.AugmentForm(processProject);
                TimeTableUserControl.AugmentForm(processProject);

                ProcessProjectProcessesUserControl.AugmentForm(processProject);
                ProcessProjectLockedProcessesUserControl.AugmentForm(processProject);
                ProcessProjectProcessesGroupsUserControl.AugmentForm(processProject);
                ProcessUserUserControl.AugmentForm(processProject.Client, processProject);
                ProductionTeamUserControl.AugmentForm(processProject?.Customer, processProject.ProductionTeams);
                ArticleReservationsUserControl.AugmentForm(processProject);
                ProcessProjectRequiredDocumentDefinitionGroupUserControl.AugmentForm(processProject);

                // The directory documents control receives processProject.Documents as its source
                // list, the same list handed to the documents tab just before.
                RenderFormDocuments(processProject);
                RenderFormDirectoryDocuments(processProject);

                // An archived project opens read-only and shows a notice. The false argument is
                // passed as it stands.
                if (processProject.IsArchived)
                {
                    EnableReadOnlyForm(true);
                    InfoBlockUserControl.SetInfoNotice(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeProcessProjectArchived"), false);
                }
            }
        }

        /// <summary>
        /// Calls the base checks first, then runs restriction checks for each tab under the
        /// ProcessProject owner type. The locked-processes sub-tab uses the same "TabItemProcesses"
        /// key as the processes tab and its processes sub-tab.
        /// </summary>
        protected override void EnableRestrictionChecks()
        {
            base.EnableRestrictionChecks();

            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.ProcessProject, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemEvent, OwnerType.ProcessProject, "TabItemEvent");
            RestrictionController.EnableRestrictionChecks(TabItemTimeTableEntries, OwnerType.ProcessProject, "TabItemTimeTableEntries");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.ProcessProject, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemProcessesTabItemProcesses, OwnerType.ProcessProject, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemProcessesTabItemLockedProcesses, OwnerType.ProcessProject, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemProductionTeam, OwnerType.ProcessProject, "TabItemProductionTeam");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.ProcessProject, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.ProcessProject, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemProcessUser, OwnerType.ProcessProject, "TabItemProcessUser");
            RestrictionController.EnableRestrictionChecks(TabItemArticleReservations, OwnerType.ProcessProject, "TabItemArticleReservations");
            RestrictionController.EnableRestrictionChecks(TabItemProcessProjectRequiredDocumentDefinitionGroup, OwnerType.ProcessProject, "TabItemProcessProjectRequiredDocumentDefinitionGroup");

            // On top of the restriction check, the required-document-group tab is collapsed when
            // the user lacks EDIT on RequiredDocumentDefinitionGroup. The right check is skipped
            // if the tab is already hidden.
            if (TabItemProcessProjectRequiredDocumentDefinitionGroup.Visibility == Visibility.Visible &&
                !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                    UserRightContainer.RequiredDocumentDefinitionGroup, "EDIT"))
            {
                TabItemProcessProjectRequiredDocumentDefinitionGroup.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stores the flag and pushes it to each editable child control. The directory documents
        /// control takes it through its IsReadOnly property rather than a method, and the event tab
        /// gets null as its second argument.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly)
        {
            IsReadOnly = readOnly;
            ProcessProjectGeneralTabUserControl.EnableReadOnlyForm(readOnly);
            EventTabUserControl.EnableReadOnlyForm(readOnly, null);
            TimeTableUserControl.EnableReadOnlyForm(readOnly);
            ProcessProjectProcessesUserControl.EnableReadOnlyForm(readOnly);
            ProcessProjectProcessesGroupsUserControl.EnableReadOnlyForm(readOnly);
            ProductionTeamUserControl.EnableReadOnlyForm(readOnly);
            DocumentsUserControl.EnableReadOnlyForm(readOnly);
            ProcessProjectRequiredDocumentDefinitionGroupUserControl.EnableReadOnlyForm(readOnly);
            DirectoryDocumentsUserControl.IsReadOnly = readOnly;
            ProcessUserUserControl.EnableReadOnlyForm(readOnly);
            ArticleReservationsUserControl.EnableReadOnlyForm(readOnly);
        }

        /// <summary>
        /// Calls the base bindings first, then binds each command to its handler and button. Only
        /// Save and Apply get a CanExecute handler, so Cancel and the three refresh commands are
        /// always enabled.
        /// </summary>
        protected override void HandleCommandBindings()
        {
            base.HandleCommandBindings();

            var commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed, CommandSave_CanExecute);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            var commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CommandApply_CanExecute);
            CommandBindings.Add(commandBindingApply);
            ButtonApply.Command = CommandApply;

            var commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            var commandBindingRefreshProcesses = new CommandBinding(CommandRefreshProcesses, CommandRefreshProcesses_Executed);
            CommandBindings.Add(commandBindingRefreshProcesses);
            ButtonRefreshProcesses.Command = CommandRefreshProcesses;

            var commandBindingRefreshLockedProcesses = new CommandBinding(CommandRefreshLockedProcesses, CommandRefreshLockedProcesses_Executed);
            CommandBindings.Add(commandBindingRefreshLockedProcesses);
            ButtonRefreshLockedProcesses.Command = CommandRefreshLockedProcesses;

            var commandBindingRefreshProcessGroups = new CommandBinding(CommandRefreshProcessGroups, CommandRefreshProcessGroups_Executed);
            CommandBindings.Add(commandBindingRefreshProcessGroups);
            ButtonRefreshProcessGroups.Command = CommandRefreshProcessGroups;

            // Combi key bindings
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels through the same path as the Cancel button.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Re-renders the processes list for the current project, using its Hashcode, behind a
        /// loading indicator. The finally block stops the indicator even if rendering throws, and
        /// exceptions are only logged.
        /// </summary>
        private void CommandRefreshProcesses_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (CurrentStorable != null)
                {
                    ProcessProjectProcessesUserControl.RerenderProcesses(CurrentStorable.Hashcode);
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

        private void CommandRefreshLockedProcesses_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (CurrentStorable != null)
                {
                    // The locked-processes refresh calls a different re-render method than the
                    // processes refresh, but passes the Hashcode in the same way.
                    ProcessProjectLockedProcessesUserControl.RerenderDataGridProcesses(CurrentStorable.Hashcode);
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

        private void CommandRefreshProcessGroups_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (CurrentStorable != null)
                {
                    // The process groups have no re-render method, so this refresh runs that
                    // control's AugmentForm again with the whole project.
                    ProcessProjectProcessesGroupsUserControl.AugmentForm(CurrentStorable);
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
        /// Enabled only when the form is not read-only and the user has the CREATE right on process
        /// projects. The same right is checked for new and existing projects, and
        /// CommandApply_CanExecute applies exactly the same rule.
        /// </summary>
        private void CommandSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (!IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProject, "CREATE"))
            {
                e.CanExecute = true;
            }
        }

        private void CommandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (!IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProject, "CREATE"))
            {
                e.CanExecute = true;
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Set before Close, so Window_Closing sees Saved and does not ask the save
                    // question again.
                    Saved = true;
                    Close(); // Effectively calls CleanUpGarbage
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as Save but leaves the window open. Later edits do not reset Saved, so a close
        /// after Apply skips the save question.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing goes through Window_Closing, so any unsaved-changes question comes from there,
        /// not from this handler.
        /// </summary>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close(); // Effectively calls CleanUpGarbage
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When the user leaves the General tab of a project that has not been stored yet, only
        /// that tab is saved and the project is stored. This gives it a stored identity before the
        /// other tabs are used. Once IsStored is true, leaving the General tab no longer triggers
        /// this.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && !CurrentStorable.IsStored &&
                    e.RemovedItems.Contains(TabItemGeneral))
                {
                    // Focus moves to the TabControl before the General tab is saved, so the
                    // control that had focus loses it first.
                    TabControl.Focus();

                    // If the General tab fails to save, SaveGeneralTab selects it again, which
                    // sends the user back to the tab they just left.
                    if (SaveGeneralTab())
                    {
                        _dataCollection.ProcessProjects.AddUnique(CurrentStorable);
                        StoringProcessor.HandleStorable(CurrentStorable);

                        // Saved is not set because only the General tab was stored, so closing
                        // afterwards still asks the save question in Window_Closing.
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs each tab's save in a fixed order and returns false at the first failure, after
        /// selecting the tab that failed. For example, if the time table fails, the general and
        /// event data have already been written into CurrentStorable. The time table tab is then
        /// selected and nothing is handed to StoringProcessor. There is no catch block, so
        /// exceptions reach the callers, which log them. The finally block always stops the loading
        /// indicator.
        /// </summary>
        public bool Save()
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (!SaveGeneralTab())
                {
                    return false;
                }

                if (!EventTabUserControl.SaveEvent(CurrentStorable))
                {
                    TabItemEvent.IsSelected = true;
                    return false;
                }

                if (!TimeTableUserControl.Save(CurrentStorable))
                {
                    TabItemTimeTableEntries.IsSelected = true;
                    return false;
                }

                if (!ProcessProjectProcessesUserControl.Save(CurrentStorable))
                {
                    // A failing step inside the nested processes area selects both the outer
                    // Processes tab and the inner sub-tab, so the failing control becomes visible.
                    TabItemProcesses.IsSelected = true;
                    TabItemProcessesTabItemProcesses.IsSelected = true;
                    return false;
                }

                if (!ProcessProjectProcessesGroupsUserControl.Save(CurrentStorable))
                {
                    TabItemProcesses.IsSelected = true;
                    TabItemProcessesTabItemProcessGroups.IsSelected = true;
                    return false;
                }

                if (!ProductionTeamUserControl.Save(CurrentStorable))
                {
                    TabItemProductionTeam.IsSelected = true;
                    return false;
                }

                if (!SaveProcessProjectRequiredDocumentDefinitionGroups(CurrentStorable))
                {
                    TabItemProcessProjectRequiredDocumentDefinitionGroup.IsSelected = true;
                    return false;
                }

                if (!SaveDocuments(CurrentStorable))
                {
                    TabItemDocuments.IsSelected = true;
                    return false;
                }
                // After documents are saved, the required-document controls are rendered again
                // from the updated state.
                DocumentsUserControl.RenderRequiredDocumentUserControls();

                if (!SaveDirectoryDocuments(CurrentStorable))
                {
                    TabItemDirectoryDocuments.IsSelected = true;
                    return false;
                }

                if (!ArticleReservationsUserControl.Save(CurrentStorable))
                {
                    TabItemArticleReservations.IsSelected = true;
                    return false;
                }

                // This step reports no success or failure. Its result is copied onto the project
                // afterwards.
                ProcessUserUserControl.Save();
                CurrentStorable.ProcessUser = ProcessUserUserControl.CurrentStorable;

                // Needed for APRs
                CurrentStorable.HasChanged = true;

                // Only reached when every tab saved successfully. The project is registered in the
                // shared ProcessProjects collection and handed to StoringProcessor, the same two
                // steps the tab-leave handler uses.
                _dataCollection.ProcessProjects.AddUnique(CurrentStorable);
                StoringProcessor.HandleStorable(CurrentStorable);

                return true;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Shared by Save and the tab-leave handler. On failure it selects the General tab so the
        /// user sees the invalid input.
        /// </summary>
        private bool SaveGeneralTab()
        {
            if (!ProcessProjectGeneralTabUserControl.Save(CurrentStorable))
            {
                TabItemGeneral.IsSelected = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only after initialization, and only when the new working-day list differs from the
        /// project's current one. For example, if the project has three processes and only one is a
        /// rental process that is neither cancelled nor archived, the dialog receives just that
        /// one. If no process qualifies, no dialog is shown. The time table and article
        /// reservations get the new days either way.
        /// </summary>
        private void ProcessProjectGeneralTabUserControl_OnWorkingDaysChanged(object sender,
                List<WorkingDay> newWorkingDays)
        {
            try
            {
                if (_isInitialized && !WorkingDayController.WorkingDaysListIdentical(CurrentStorable.WorkingDays, newWorkingDays))
                {
                    if (ProcessProjectProcessesUserControl.Processes != null && ProcessProjectProcessesUserControl.Processes.Count > 0)
                    {
                        List<Process> processes = ProcessProjectProcessesUserControl.Processes.Where(p => !p.IsCancelled && !p.IsArchived && 
                            p.ProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess)).ToList();

                        if (processes.Any())
                        {
                            var workingDaysChangedHandler = new ProcessProjectWorkingDaysChangedHandler(_dataCollection, processes,
                                CurrentStorable.WorkingDays, newWorkingDays) {Owner = this};
                            // ShowDialog blocks until the user closes the working-days dialog.
                            // Owner = this keeps it over this window.
                            workingDaysChangedHandler.ShowDialog();

                            if (workingDaysChangedHandler.Saved)
                            {
                                // Both lists are re-rendered only when the dialog reports that it
                                // saved, here without a Hashcode argument, unlike the refresh
                                // commands.
                                ProcessProjectProcessesUserControl.RerenderProcesses();
                                ProcessProjectLockedProcessesUserControl.RerenderDataGridProcesses();
                            }
                        }
                    }

                    TimeTableUserControl.AugmentWorkingDays(newWorkingDays);
                    ArticleReservationsUserControl.AugmentWorkingDays(newWorkingDays);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessProjectGeneralTabUserControl_OnDayFactorTypeChanged(object sender,
            PositionDayFactorType e)
        {
            // Not needed, still here for further modifications
        }

        /// <summary>
        /// Acts only after initialization and when the day-factor type combo is set to
        /// OverrideDayFactor. It uses the same process filter as the working-days handler. If there
        /// are no qualifying processes, or the first question is answered No (the default), nothing
        /// changes. Example: with factor 1.5, two matching processes and No to the second question,
        /// both processes get OverrideDayFactor 1.5 and their positions are left as they were.
        /// </summary>
        private void ProcessProjectGeneralTabUserControl_OnDayFactorChanged(object sender, decimal overwrittenDayFactor)
        {
            try
            {
                if (_isInitialized &&
                    Equals(ProcessProjectGeneralTabUserControl.ProcessWorkingDaysUserControl.ComboBoxDayFactorType
                        .SelectedItem, PositionDayFactorType.OverrideDayFactor))

                {
                    List<Process> processes = ProcessProjectProcessesUserControl.Processes.Where(p => !p.IsCancelled && !p.IsArchived &&
                        p.ProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess)).ToList();

                    if (processes.Any() &&
                        PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverrideProcessesDayFactors"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineResetFactorOverride"), MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // The second question decides whether positions are overridden too. Its
                        // answer is read inside the loop for every process.
                        MessageBoxResult setAllPositionFactors = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionOverridePositionsDayFactors"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineResetFactorOverride"), MessageBoxResult.No);

                        // Shown only after both questions, so it does not cover the dialogs. The
                        // finally block stops it on every path through the handler.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        foreach (Process process in processes)
                        {
                            // Each process is loaded before its Positions are read. The boolean
                            // flags are passed as they stand.
                            process.Load(true, true, false, false, false, false, false, false, false, false, false);

                            if (setAllPositionFactors == MessageBoxResult.Yes)
                            {
                                // Only positions whose CanHaveWorkingDays is true receive the
                                // override.
                                foreach (Position position in process.Positions.Where(pos => pos.CanHaveWorkingDays).ToList())
                                {
                                    position.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                                    position.DayFactorOverrideValue = overwrittenDayFactor;  
                                }
                            }

                            process.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                            process.OverwrittenDayFactor = overwrittenDayFactor;  
                        }

                        // These process changes are stored immediately as one batch, independent
                        // of the project's own Save. They stay stored even if the project window
                        // is later closed without saving.
                        StoringProcessor.HandleStorable(processes);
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

        private void ProcessProjectGeneralTabUserControl_OnNameChanged(object sender, string name)
        {
            try
            {
                // Mirrors the project name into the event tab's name box on every change,
                // overwriting whatever was typed there.
                EventTabUserControl.TextBoxNameEvent.Text = name;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessProjectGeneralTabUserControl_OnCustomerChanged(object sender, Person customer)
        {
            try
            {
                // Hands the newly chosen customer to the production team tab, which was first
                // filled with the customer in AugmentForm.
                ProductionTeamUserControl.AugmentCurrentCustomer(customer);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps the locked-processes and process-groups tabs in step with the processes tab
        /// whenever its list changes.
        /// </summary>
        protected void ProcessProjectProcessesUserControl_OnProcessesChanged(object sender, List<Process> processes)
        {
            try
            {
                ProcessProjectLockedProcessesUserControl.AugmentForm(processes);
                ProcessProjectProcessesGroupsUserControl.AugmentProcesses(processes);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        // ------- Documents & Directory Documents ------- //
        private void RenderFormDocuments(ProcessProject processProject)
        {
            // Initialize is called here on each render, not in the window's Initialize, because it
            // needs the project itself.
            DocumentsUserControl.Initialize(_dataCollection, this, OwnerType.ProcessProject, processProject);
            // Needed for change detection of non required documents
            DocumentsUserControl.Documents = processProject.Documents;
        }

        /// <summary>
        /// Saves the documents control, then copies its current and removed documents onto the
        /// project before UpdateDocuments runs. Returns true in every case. It runs before
        /// SaveDirectoryDocuments, which then merges into the list assigned here.
        /// </summary>
        private bool SaveDocuments(ProcessProject processProject)
        {
            DocumentsUserControl.Save();
            processProject.Documents = DocumentsUserControl.Documents;
            processProject.RemovedDocuments = DocumentsUserControl.RemovedDocuments;
            processProject.UpdateDocuments();
            return true;
        }

        /// <summary>
        /// Delegates entirely to the child control, which received the project in AugmentForm, and
        /// returns true in every case.
        /// </summary>
        private bool SaveProcessProjectRequiredDocumentDefinitionGroups(ProcessProject processProject)
        {
            ProcessProjectRequiredDocumentDefinitionGroupUserControl.Save();
            return true;
        }

        /// <summary>
        /// Re-syncs the directory documents control from the project's path and documents. Used
        /// when the form is filled and again after each directory save.
        /// </summary>
        private void RenderFormDirectoryDocuments(ProcessProject processProject)
        {
            DirectoryDocumentsUserControl.SelectedPath = processProject.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = processProject.Documents;
        }

        /// <summary>
        /// Uses the network path from the general settings unless the client sets
        /// OverwriteGeneralNetworkPathSettings, in which case the client's own path is used.
        /// Documents are merged by Hashcode: if the control holds A and B and the project already
        /// holds a document with A's Hashcode, only B is added. Removed documents are merged the
        /// same way. Returns true in every case.
        /// </summary>
        private bool SaveDirectoryDocuments(ProcessProject processProject)
        {
            string number = processProject.Number;
            string defaultNetworkPath = _dataCollection.IxriNoSettings.DefaultNetworkPathProcessProject;
            if (processProject.Client != null && processProject.Client.OverwriteGeneralNetworkPathSettings)
            {
                defaultNetworkPath = processProject.Client.DefaultNetworkPathProcessProject;
            }

            foreach (Document doc in DirectoryDocumentsUserControl.Documents)
            {
                if (processProject.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    processProject.Documents.Add(doc);
                }
            }

            foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (processProject.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    processProject.RemovedDocuments.Add(doc);
                }
            }


            // The stored path is derived from the project number, the chosen default network path
            // and the path selected in the control.
            processProject.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
                number, defaultNetworkPath, DirectoryDocumentsUserControl.SelectedPath);

            // Re-renders so the control sees the merged document list and the derived path.
            RenderFormDirectoryDocuments(processProject);

            return true;
        }

        /// <summary>
        /// Takes the lock or switches to read-only before the base load logic runs. Exceptions are
        /// only logged, so the window still opens.
        /// </summary>
        protected override void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LockWindow();
                base.Window_Loaded(sender, e);
               
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks the save question only when the user's setting asks for it and nothing has been
        /// saved. On Yes, the close is cancelled first and allowed again only if Save succeeds, so
        /// a failed save keeps the window open on the failing tab. No closes without saving, and
        /// Cancel keeps the window open. If Save throws, e.Cancel is still true and the base
        /// handler is skipped, so the window stays open. Errors here go to ExceptionLog with the
        /// log path and the project, not to ex.Log.
        /// </summary>
        protected override void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                       _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        if (Save())
                        {
                            Saved = true;
                            e.Cancel = false;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                base.Window_Closing(sender, e);
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _dataCollection.Configuration.LogPath, CurrentStorable);
            }
        }

        /// <summary>
        /// Cleans up the child controls, then refreshes the process project, process and dashboard
        /// grids of the main tab manager. The finally block releases the lock even if cleanup or a
        /// refresh throws.
        /// </summary>
        protected override void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                CleanUpGarbage();
                base.Window_Closed(sender, e);

                _tabManager.RefreshDataGrid(TabManagerTabs.ProcessProject);
                _tabManager.RefreshDataGrid(TabManagerTabs.Process);
                _tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                ReleaseWindow();
            }
        }

        /// <summary>
        /// Called from Window_Closed, which the Close calls in the command handlers lead to.
        /// </summary>
        private void CleanUpGarbage()
        {
            DirectoryDocumentsUserControl.CleanUpGarbage();
            ProcessProjectProcessesUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// Does nothing for a null project. An existing lock is checked first, then whether the
        /// object is open elsewhere. Either case makes the form read-only and shows the translated
        /// notice followed by the user name in parentheses, filled through the ref argument. Only
        /// when neither applies does this window take the lock and remember that it did.
        /// </summary>
        private void LockWindow()
        {
            if (CurrentStorable != null)
            {

                var syncDataAccessObject = new SynchronizingLogDataAccessObject(_dataCollection);
                string lockedByUserName = null;
                if (syncDataAccessObject.ObjectIsLocked(CurrentStorable, ref lockedByUserName))
                {
                    EnableReadOnlyForm(true);
                    InfoBlockUserControl.SetInfoNotice($"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedByUserName})", true);
                }
                else if (syncDataAccessObject.ObjectIsOpen(CurrentStorable, ref lockedByUserName))
                {
                    EnableReadOnlyForm(true);
                    InfoBlockUserControl.SetInfoNotice($"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockedByUserName})", true);
                }
                else
                {
                    syncDataAccessObject.LockObject(CurrentStorable);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock only if this window took it in LockWindow, so locks held by other
        /// users are left in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (CurrentStorable != null && _lockedByMe)
            {
                new SynchronizingLogDataAccessObject(_dataCollection).ReleaseObject(CurrentStorable);
            }
        }

       
    }
}
