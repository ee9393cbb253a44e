/*
 * Hosts a tab that lists process projects in a filtered grid and shows the processes of the
 * selected project in an embedded processes control below it. The constructor and Initialize set
 * up translations, command bindings, the grid columns and the ribbon. The first query runs only
 * once every initial load has finished. Each ribbon or context-menu action is a RoutedCommand
 * whose CanExecute handler checks the selection size and the current user's rights for that
 * action. Its Executed handler changes the selected projects, stores them and then calls
 * FilterProcessProjects, which re-runs the ribbon's SQL filter and restores the previous
 * selection.
 */
namespace IxriNo.Visuals.Resources
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.Visuals.Commands;
    using IxriNo.Visuals.ContextMenu;
    using IxriNo.DataWarehouse.Controller.Filter;
    using IxriNo.Visuals.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Models;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Controller.Synchronizing;
    using IxriNo.Core.Storing.Models;
    using IxriNo.DataWarehouse.Models.Enum;

    /// <summary>
    /// Interaction logic for ProcessProjectUserControl.xaml
    /// </summary>
    public partial class ProcessProjectUserControl : UserControl, ITabUserControl
    {
        #region vars

        /// <summary>
        /// Window used as owner for every dialog, handler window and popup this control opens.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source: the configuration (rights, translations, grid heights, filter
        /// flags), the current user, the process project collection and the database client.
        /// </summary>
        private DataCollection _dataCollection;
        private IxriNo.DataWarehouse.Models.ThreadUtilities _threadUtilities;
        /// <summary>
        /// Tab manager given to ProcessProjectHandler windows. Some other calls look up an
        /// ITabManager through Di.Get instead of using this field.
        /// </summary>
        private ITabManager _tabManager;

        /// <summary>
        /// Name this tab is known by. It is set from the Initialize argument and not read elsewhere
        /// in this class.
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// View source over FilteredProcessProjects; the grid binds to its View, not to the
        /// collection itself.
        /// </summary>
        public CollectionViewSource DataGridProcessProjectsViewSource { get; set; }

        /// <summary>
        /// Rows currently shown in the grid. FilterProcessProjects clears and refills it, so it
        /// holds only the latest query result.
        /// </summary>
        public ObservableCollection<ProcessProject> FilteredProcessProjects { get; set; }

        /// <summary>
        /// Commands keyed by name, handed to ProcessProjectsContextMenu so menu items can reuse the
        /// same CanExecute and Executed logic as the ribbon.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get; private set; } = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Bindings dictionary passed to the context menu together with CommandCollection; this
        /// class adds nothing to it.
        /// </summary>
        public Dictionary<string, Binding> BindingCollection { get; private set; } = new Dictionary<string, Binding>();

        /// <summary>
        /// Each command below gets a CommandBinding in HandleCommandBindings that attaches its
        /// CanExecute and Executed handlers to this control.
        /// </summary>
        public RoutedCommand CommandNewProcessProject = new RoutedCommand();
        public RoutedCommand CommandEditProcessProject = new RoutedCommand();
        public RoutedCommand CommandCopyProcessProject = new RoutedCommand();
        public RoutedCommand CommandDeleteProcessProject = new RoutedCommand();
        public RoutedCommand CommandArchiveProcessProject = new RoutedCommand();
        public RoutedCommand CommandUnarchiveProcessProject = new RoutedCommand();
        public RoutedCommand CommandConvertToPartialRuntimeInvoice = new RoutedCommand();
        public RoutedCommand CommandConvertToReceiptNote = new RoutedCommand();
        public RoutedCommand CommandPdfPrintProcessProject = new RoutedCommand();
        public RoutedCommand CommandSetLastStatusConfirmation = new RoutedCommand();
        public RoutedCommand CommandExportOpenEquipmentPdf = new RoutedCommand();
        public RoutedCommand CommandRefreshProcessProjectProcesses = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();

        #endregion

        #region Init and Loading methods

        /// <summary>
        /// Hides the loading spinner once clients, persons and billings have loaded, then performs
        /// the full setup through Initialize.
        /// </summary>
        public ProcessProjectUserControl(
            Window owner,
            DataCollection dataCollection,
            ThreadUtilities threadUtilities,
            string identification,
            ITabManager tabManager)
        {
            InitializeComponent();

            // The completion callback goes through Dispatcher.Invoke because it changes a UI
            // element and may run off the UI thread.
            InitialLoading.CheckLoaded(this, () => InitialLoading.ClientsLoaded && InitialLoading.PersonLoaded && InitialLoading.BillingsLoaded, () =>
            {
                this.Dispatcher.Invoke(() => InitialLoadingSpinner.Visibility = Visibility.Collapsed);
            });

            // Runs after the spinner check has been registered, so the spinner stays visible while
            // the remaining data loads.
            Initialize(owner, dataCollection, threadUtilities, identification, tabManager);
        }

        /// <summary>
        /// The fields are assigned first because TranslateControls, HandleCommandBindings and the
        /// grid setup all read _dataCollection. Filtering is postponed until
        /// InitialLoading.AllLoaded, so the grid starts empty.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification, ITabManager tabManager)
        {
            Identification = identification;
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            _tabManager = tabManager;


            // Command bindings are made before the context menu exists; HandleCommandBindings
            // builds that menu from the command dictionary at its end.
            TranslateControls();
            HandleCommandBindings();

            // Created before the view source so the grid is bound to the same instance that
            // FilterProcessProjects later clears and refills.
            FilteredProcessProjects = new ObservableCollection<ProcessProject>();

            // Initialize Data Grids
            DataGridProcessProjectsViewSource = new CollectionViewSource();
            // Because the grid binds to the view, changes to FilteredProcessProjects appear in the
            // grid without re-setting ItemsSource.
            DataGridProcessProjectsViewSource.Source = this.FilteredProcessProjects;
            DataGridProcessProjects.ItemsSource = DataGridProcessProjectsViewSource.View;

            // Set Row hight
            if (_dataCollection.Configuration.ProcessProjectUserControl_ProcessProjectsGridHeight > 0
                && _dataCollection.Configuration.ProcessProjectUserControl_ProcessesGridHeight > 0)
            {
                // Stored heights are star values, so only their ratio matters: for example 2 and 1
                // give the project grid two thirds of the space. They are applied only when both
                // are positive, otherwise the XAML defaults remain.
                RowGridProcessProjects.Height = new GridLength(_dataCollection.Configuration.ProcessProjectUserControl_ProcessProjectsGridHeight, GridUnitType.Star);
                RowGridProcesses.Height = new GridLength(_dataCollection.Configuration.ProcessProjectUserControl_ProcessesGridHeight, GridUnitType.Star);
            }

            //init Ribbon
            InitializeRibbon();

            // Called now for the first layout and again once all data has loaded, before the first
            // filter runs.
            Ribbon.Initialize();

            // Init Process List
            InitializeDataGridProcessProjects();

            // The processes control starts read-only; DataGridProcessProjects_SelectionChanged
            // unlocks it only for a selected project that is not archived and not locked.
            ProcessesUserControl.Initialize(_owner, _dataCollection);
            ProcessesUserControl.EnableReadOnlyForm(true);

            // Init filter after initial loading
            InitialLoading.CheckLoaded(null, () => InitialLoading.AllLoaded, () =>
            {
                // Marshals to the UI thread because the ribbon and grid are changed here.
                // Ribbon.Initialize runs before FilterProcessProjects so the filter reads
                // initialised ribbon controls.
                this.Dispatcher.Invoke(() =>
                {
                    Ribbon.Initialize();
                    FilterProcessProjects();
                });
            });
        }

        /// <summary>
        /// Restores the saved hide-archived choice and subscribes to the ribbon's Filter event;
        /// CleanUpGarbage removes that subscription again.
        /// </summary>
        private void InitializeRibbon()
        {
            // FilterProcessProjects writes the checkbox state back to the same setting, so the
            // choice carries over to the next session.
            Ribbon.CheckBoxFilterHideArchived.IsChecked = _dataCollection.Configuration.HideArchivedProcessProjects;

            Ribbon.Filter += Ribbon_Filter;
        }

        /// <summary>
        /// Builds the grid columns from the configured column list.
        /// </summary>
        private void InitializeDataGridProcessProjects()
        {
            // Clears existing columns first so a repeated call does not add a second set.
            DataGridProcessProjects.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridProcessProjects, _dataCollection.Configuration.ProcessProjectColumns, true);
        }

        /// <summary>
        /// Sets the label texts and tooltip from translation keys through the shared
        /// ControlTranslator.
        /// </summary>
        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");
            controlTranslator.TranslateLabel(LabelProcesses, "FormProcesses");

            controlTranslator.TranslateToolTip(ButtonRefreshProcesses, "ButtonRefreshProcesses");
        }

        #endregion

        #region Command binding

        /// <summary>
        /// For each command: register a CommandBinding on this control, then attach the command to
        /// its ribbon button. Commands that are used only by the context menu go into
        /// CommandCollection instead.
        /// </summary>
        private void HandleCommandBindings()
        {
            // The binding is added to this control's CommandBindings, so it handles the command
            // when it is routed through this control.
            CommandBinding commandBindingNewProcessProjects = new CommandBinding(CommandNewProcessProject, CommandNewProcessProject_Executed, CommandNewProcessProject_CanExecute);
            CommandBindings.Add(commandBindingNewProcessProjects);

            Ribbon.ButtonNewProcessProject.Command = CommandNewProcessProject;

            CommandBinding commandBindingEditProcessProject = new CommandBinding(CommandEditProcessProject, CommandEditProcessProject_Executed, CommandEditProcessProject_CanExecute);
            CommandBindings.Add(commandBindingEditProcessProject);

            Ribbon.ButtonEditProcessProject.Command = CommandEditProcessProject;

            CommandBinding commandBindingCopyProcessProject = new CommandBinding(CommandCopyProcessProject, CommandCopyProcessProject_Executed, CommandCopyProcessProject_CanExecute);
            CommandBindings.Add(commandBindingCopyProcessProject);

            Ribbon.ButtonCopyProcessProject.Command = CommandCopyProcessProject;

            CommandBinding commandBindingDeleteProcessProject = new CommandBinding(CommandDeleteProcessProject, CommandDeleteProcessProject_Executed, CommandDeleteProcessProject_CanExecute);
            CommandBindings.Add(commandBindingDeleteProcessProject);

            Ribbon.ButtonDeleteProcessProject.Command = CommandDeleteProcessProject;
            // Pressing Delete in the grid routes to the same delete command, with the same rights
            // check and confirmation dialogue.
            Auxiliaries.AddKeyGesture(DataGridProcessProjects, Key.Delete, ModifierKeys.None, CommandDeleteProcessProject);

            CommandBinding commandBindingArchiveProcessProject = new CommandBinding(CommandArchiveProcessProject, CommandArchiveProcessProjectExecuted, CanArchiveProcessProject);
            CommandBindings.Add(commandBindingArchiveProcessProject);

            Ribbon.ButtonArchiveProcessProject.Command = CommandArchiveProcessProject;

            CommandBinding commandBindingUnarchiveProcessProject = new CommandBinding(CommandUnarchiveProcessProject, CommandUnarchiveProcessProjectExecuted, CanUnarchiveProcessProject);
            CommandBindings.Add(commandBindingUnarchiveProcessProject);

            Ribbon.ButtonUnarchiveProcessProject.Command = CommandUnarchiveProcessProject;

            CommandBinding commandBindingConvertToPartialRuntimeInvoice = new CommandBinding(CommandConvertToPartialRuntimeInvoice, CommandConvertToPartialRuntimeInvoiceExecuted, CanConvertToPartialRuntimeInvoice);
            CommandBindings.Add(commandBindingConvertToPartialRuntimeInvoice);

            Ribbon.ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Command = CommandConvertToPartialRuntimeInvoice;

            CommandBinding commandBindingConvertToReceiptNote = new CommandBinding(CommandConvertToReceiptNote, CommandConvertToReceiptNoteExecuted, CanConvertToReceiptNote);
            CommandBindings.Add(commandBindingConvertToReceiptNote);

            Ribbon.ProcessingProcessButton.ConvertToReceiptNote.Command = CommandConvertToReceiptNote;

            CommandBinding commandBindingPdfPrintProcessProject = new CommandBinding(CommandPdfPrintProcessProject, CommandPdfPrintProcessProject_Executed, CommandPdfPrintProcessProject_CanExecute);
            CommandBindings.Add(commandBindingPdfPrintProcessProject);

            Ribbon.ButtonPdfPrint.Command = CommandPdfPrintProcessProject;


            CommandBinding commandBindingSetLastStatusConfirmation = new CommandBinding(CommandSetLastStatusConfirmation, CommandSetLastStatusConfirmation_Executed, CommandSetLastStatusConfirmation_CanExecute);
            CommandBindings.Add(commandBindingSetLastStatusConfirmation);

            // The context menu finds this command by the key "CommandSetLastStatusConfirmation";
            // it has no ribbon button here.
            CommandCollection.Add("CommandSetLastStatusConfirmation", CommandSetLastStatusConfirmation);


            // Reuses the PDF print CanExecute handler, so the open-equipment export also needs
            // exactly one selected project and the EXPORT right.
            CommandBinding commandBindingExportOpenEquipmentPdf = new CommandBinding(CommandExportOpenEquipmentPdf, CommandExportOpenEquipmentPdf_Executed, CommandPdfPrintProcessProject_CanExecute);
            CommandBindings.Add(commandBindingExportOpenEquipmentPdf);


            // Refresh needs the READ right on processes, not on process projects, because it only
            // re-renders the lower processes list.
            CommandBinding commandBindingReloadProcessProjectProcesses = new CommandBinding(CommandRefreshProcessProjectProcesses, CommandRefreshProcessProjectProcesses_Executed, CommandRefreshProcessProjectProcesses_CanExecute);
            this.CommandBindings.Add(commandBindingReloadProcessProjectProcesses);
            this.ButtonRefreshProcesses.Command = CommandRefreshProcessProjectProcesses;


            // Both dictionary entries are added before the context menu is built from
            // CommandCollection below.
            CommandCollection.Add("CommandExportOpenEquipmentPdf", CommandExportOpenEquipmentPdf);

            // The menu is created with this control as argument and set on the project grid, so
            // right-clicking a row offers the commands registered above.
            ProcessProjectsContextMenu processProjectsContextMenu = new ProcessProjectsContextMenu(_dataCollection, CommandCollection, BindingCollection);
            ContextMenu contextMenuProcessProjects = processProjectsContextMenu.GetContextMenuProcessProjects(this);
            DataGridProcessProjects.ContextMenu = contextMenuProcessProjects;

            // This binding has no CanExecute handler; ExportProcessProjects does nothing when no
            // row is selected.
            CommandBinding commandBinding = new CommandBinding(CommandExportExcel, ExportExcelExecuted);
            this.CommandBindings.Add(commandBinding);
            this.Ribbon.ButtonExportExcel.Command = CommandExportExcel;
        }

        #region command handling

        /// <summary>
        /// Enabled only for exactly one selected project and a user with READ on processes; with
        /// zero or several rows it is unclear whose processes to reload.
        /// </summary>
        private void CommandRefreshProcessProjectProcesses_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    UserRightContainer.Process,
                    "READ"
                    );
        }

        /// <summary>
        /// Creating a project needs no selection, only the CREATE right on process projects.
        /// </summary>
        private void CommandNewProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "CREATE"
                );
        }

        /// <summary>
        /// Editing opens one project, so exactly one row must be selected along with the EDIT
        /// right.
        /// </summary>
        private void CommandEditProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "EDIT"
                );
        }

        /// <summary>
        /// Copying checks the CREATE right, not EDIT, because it produces a new stored project from
        /// the selected one.
        /// </summary>
        private void CommandCopyProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "CREATE"
                );
        }

        /// <summary>
        /// Delete works on one or more rows, unlike edit and copy, which need exactly one.
        /// </summary>
        private void CommandDeleteProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count >= 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "DELETE"
                );
        }

        /// <summary>
        /// Disabled as soon as any selected project is already archived. For example, two active
        /// rows plus one archived row disables it.
        /// </summary>
        private void CanArchiveProcessProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count >= 1
                && !DataGridProcessProjects.SelectedItems.OfType<ProcessProject>().Any(pp => pp.IsArchived)
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "ARCHIVE"
                );
        }

        /// <summary>
        /// The mirror rule: enabled only if none of the selected projects is still active, that is,
        /// all selected rows are archived.
        /// </summary>
        private void CanUnarchiveProcessProject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count >= 1
                && !DataGridProcessProjects.SelectedItems.OfType<ProcessProject>().Any(p => !p.IsArchived)
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "UNARCHIVE"
                );
        }

        /// <summary>
        /// Needs exactly one project, since the billing form is filled from a single project's
        /// processes.
        /// </summary>
        private void CanConvertToPartialRuntimeInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "CONVERT"
                );
        }

        /// <summary>
        /// Checks only the CONVERT right and not the selection; the Executed handler passes an
        /// empty process list when nothing suitable is selected.
        /// </summary>
        private void CanConvertToReceiptNote(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "CONVERT"
                );
        }

        /// <summary>
        /// No selection check here, so a context-menu item stays enabled with an empty grid; the
        /// Executed handler returns early when nothing is selected.
        /// </summary>
        private void CommandSetLastStatusConfirmation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "EDIT"
                );
        }

        /// <summary>
        /// Shared by PDF print and the open-equipment export: exactly one selected row plus the
        /// EXPORT right.
        /// </summary>
        private void CommandPdfPrintProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridProcessProjects.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.ProcessProject,
                "EXPORT"
                );
        }

        #endregion

        private void CommandConvertToProgressBillingInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessCommands.ConvertToProgressBillingInvoice_Executed(_owner, this, e, DataGridProcessProjects.SelectedItems.OfType<Process>());
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens a non-modal project handler window with no project passed, used to create a new
        /// one; the grid is not refreshed here.
        /// </summary>
        private void CommandNewProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var processProjectHandler = new ProcessProjectHandler(_dataCollection, _tabManager);
                processProjectHandler.Owner = _owner;
                processProjectHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Opens the handler window for the single selected project; a selection that is not a
        /// ProcessProject is ignored.
        /// </summary>
        private void CommandEditProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var processProject = DataGridProcessProjects.SelectedItem as ProcessProject;

                if (processProject is ProcessProject project)
                {
                    var processProjectHandler = new ProcessProjectHandler(_dataCollection, _tabManager, project);
                    processProjectHandler.Owner = _owner;
                    processProjectHandler.Show();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Duplicates the selected project, stores the copy and refreshes the grid so the copy
        /// appears if it matches the current filter.
        /// </summary>
        private void CommandCopyProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var processProject = DataGridProcessProjects.SelectedItem as ProcessProject;

                if (processProject is ProcessProject project)
                {
                    // A fresh instance is filled by Clone through the ref parameter.
                    ProcessProject processProject2 = new ProcessProject();
                    // Flags are set after cloning so the copy counts as loaded and not yet stored
                    // before HandleStorable runs.
                    project.Clone(_dataCollection, ref processProject2, false);
                    processProject2.IsLoaded = true;
                    processProject2.IsStored = false;

                    // Storing happens before the copy is added to the collection, so the later
                    // filter query can already find the stored row.
                    StoringProcessor.HandleStorable(processProject2);

                    _dataCollection.ProcessProjects.Add(processProject2);

                    FilterProcessProjects();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Deletes every selected project after one confirmation dialogue, marking each as deleted,
        /// storing it and removing it from the shared collection.
        /// </summary>
        private void CommandDeleteProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Cancelling the dialogue leaves everything unchanged.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ProcessProject") == MessageBoxResult.OK)
                {
                    // The selection is copied into a list first so the loop runs over a fixed set
                    // of projects while the collections change.
                    var processProjects = DataGridProcessProjects.SelectedItems.OfType<ProcessProject>().ToList();

                    foreach (ProcessProject processProject in processProjects)
                    {
                        // The deleted flag is set before storing, so HandleStorable persists the
                        // deletion.
                        processProject.IsDeleted = true;
                        StoringProcessor.HandleStorable(processProject);
                        // Remove ProcessProject from the collection
                        _dataCollection.ProcessProjects.Remove(processProject);
                    }

                    // Refreshes the grid so the deleted rows vanish; the reselect step in
                    // FilterProcessProjects skips rows that are no longer listed.
                    FilterProcessProjects();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Archives the selected active projects after confirmation. If any has processes, the user
        /// is asked once whether to archive those processes too; that single answer applies to
        /// every project in the loop.
        /// </summary>
        private void CommandArchiveProcessProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Repeats the ribbon button state and selection checks, because the command can
                // also be raised from outside the ribbon.
                if (this.Ribbon.ButtonArchiveProcessProject.IsEnabled)
                {
                    if (DataGridProcessProjects.SelectedItems != null && DataGridProcessProjects.SelectedItems.Count > 0)
                    {
                        if (PopupControls.OkCancelDialogue(
                            _owner,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArchive"));

                            // Starts as No, so when no selected project has processes the question
                            // is never shown and processes are left alone.
                            var resultMessageBox = MessageBoxResult.No;
                            // One question covers the whole selection: for example, with three
                            // projects of which one has processes, the user is asked once.
                            if (DataGridProcessProjects.SelectedItems.OfType<ProcessProject>().Any(pp => pp.Processes.Count() > 0))
                            {
                                resultMessageBox = PopupControls.YesNoDialogue(
                                    _owner,
                                    _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveConnectedProcessesAppendix"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader"),
                                    MessageBoxResult.None);
                            }

                            // Rows that are already archived are skipped, so a mixed selection
                            // only changes the active ones.
                            foreach (ProcessProject processProject in DataGridProcessProjects.SelectedItems)
                            {
                                if (processProject.IsArchived == false)
                                {
                                    ArchiveProcessProject(processProject);

                                    if (resultMessageBox == MessageBoxResult.Yes)
                                    {
                                        foreach (var process in processProject.Processes)
                                        {
                                            this.ArchiveAppendixProcess(process);
                                        }
                                    }
                                }
                            }

                            // Refreshes this grid; with hide-archived ticked the newly archived
                            // rows disappear.
                            FilterProcessProjects();

                            // Only when processes were archived is the separate Process tab
                            // refreshed as well, since only then did its data change.
                            if (resultMessageBox == MessageBoxResult.Yes)
                            {
                                // Refresh GridData of Process TabItem
                                Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Process);
                            }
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
                // Always closes the splash screen, including after an exception or a cancelled
                // dialogue.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Redraws the lower processes list for the selected project, identified by its Hashcode,
        /// behind a loading indicator.
        /// </summary>
        private void CommandRefreshProcessProjectProcesses_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                var processProject = DataGridProcessProjects.SelectedItem as ProcessProject;

                // Nothing is reloaded when the selection is not a ProcessProject.
                if (processProject != null)
                {
                    this.ProcessesUserControl.RerenderProcesses(processProject.Hashcode);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Archives a process and shows popup if not possible to do that.
        /// </summary>
        private void ArchiveAppendixProcess(Process process)
        {
            // allAppendicesArchived is filled by the check and then passed to ArchiveProcess, so
            // the archive step relies on what the check found.
            bool allAppendicesArchived = false;
            bool canArchiveProcess = true;
            string checkArchivePossibleMessage = String.Empty;

            // The check fills checkArchivePossibleMessage with the reason when archiving is not
            // possible; that text becomes the popup body below.
            if (ProcessController.ArchiveOfProcessIsPossible(_dataCollection, process, ref checkArchivePossibleMessage, out allAppendicesArchived))
            {
                ProcessController.ArchiveProcess(_dataCollection, process, allAppendicesArchived);
            }
            else
            {
                canArchiveProcess = false;
            }

            // Wenn keine Kinder archivierbar sind, Pop-Up anzeigen
            if (!canArchiveProcess)
            {
                // One information popup per process that could not be archived, so several blocked
                // processes produce several popups.
                PopupControls.InformationDialogue(
                    _owner,
                    _dataCollection.Configuration,
                    checkArchivePossibleMessage,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotAllProcessesArchivedHeadline"));
            }
        }

        /// <summary>
        /// Archives one project: sets the flag, records the current user as last modifier, stores
        /// it, makes sure it is in the shared collection and writes an archive history entry. An
        /// already archived project is left untouched, so repeated calls are harmless.
        /// </summary>
        public void ArchiveProcessProject(ProcessProject processProject)
        {
            if (processProject.IsArchived == false)
            {
                processProject.IsArchived = true;
                // The modifier comes from DataCollection.CurrentInstance rather than the
                // _dataCollection field.
                processProject.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
                StoringProcessor.HandleStorable(processProject);
                // AddUnique keeps the collection free of duplicates when the project is already in
                // it.
                _dataCollection.ProcessProjects.AddUnique(processProject);
                // The history entry is written after storing, so it records a completed archive.
                HistoryHandlerController.CreateHistoryArchived(DataCollection.CurrentInstance, HistoryParticipatorType.ProcessProject, processProject);
            }
        }

        /// <summary>
        /// Unarchives the selected archived projects after confirmation; their processes are not
        /// touched, unlike in archiving.
        /// </summary>
        private void CommandUnarchiveProcessProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Repeats the button and selection checks as in archiving.
                if (this.Ribbon.ButtonUnarchiveProcessProject.IsEnabled)
                {
                    if (DataGridProcessProjects.SelectedItems != null && DataGridProcessProjects.SelectedItems.Count > 0)
                    {
                        if (PopupControls.OkCancelDialogue(
                            _owner,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchive"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUnarchive"));

                            // Active rows are skipped, so only projects that are really archived
                            // are changed.
                            foreach (ProcessProject processProject in DataGridProcessProjects.SelectedItems)
                            {
                                if (processProject.IsArchived)
                                {
                                    UnarchiveProcessProject(processProject);
                                }
                            }

                            FilterProcessProjects();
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
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Reverse of ArchiveProcessProject: clears the flag, records the modifier, ensures
        /// collection membership, stores and writes an unarchive history entry. A project that is
        /// not archived is left untouched.
        /// </summary>
        public void UnarchiveProcessProject(ProcessProject processProject)
        {
            if (processProject.IsArchived)
            {
                // The flag is cleared first so the later store and history steps see the project
                // as active.
                processProject.IsArchived = false;

                processProject.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;

                // This method uses DataCollection.CurrentInstance for the collection, while
                // ArchiveProcessProject uses the _dataCollection field.
                DataCollection.CurrentInstance.ProcessProjects.AddUnique(processProject);

                StoringProcessor.HandleStorable(processProject);

                HistoryHandlerController.CreateHistoryUnarchived(DataCollection.CurrentInstance, HistoryParticipatorType.ProcessProject, processProject);
            }
        }

        /// <summary>
        /// Opens the billing form for the single selected project behind a loading indicator that
        /// is stopped in finally.
        /// </summary>
        private void CommandConvertToPartialRuntimeInvoiceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both null and non-ProcessProject selections are ignored.
                if (DataGridProcessProjects.SelectedItem != null && DataGridProcessProjects.SelectedItem is ProcessProject)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    ConvertToPartialRuntimeInvoice(DataGridProcessProjects.SelectedItem as ProcessProject);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens the billing form so that a invoice can be created
        /// </summary>
        /// <param name="processProject">The ProcessProject, which is used for the invoice.</param>
        private void ConvertToPartialRuntimeInvoice(ProcessProject processProject)
        {
            // The handler is initialised and filled with all of the project's processes and the
            // project itself, then shown modally, so this call returns only after the form closes.
            var billingHandler = new BillingHandler();
            billingHandler.Owner = _owner;
            billingHandler.Initialize(_dataCollection, false);
            billingHandler.AugmentForm(processProject.Processes, processProject);
            billingHandler.ShowDialog();
        }

        /// <summary>
        /// Converts the selected project's rental confirmations to a receipt note. Without a
        /// ProcessProject selection an empty list is passed on, leaving the outcome to
        /// ProcessCommands.
        /// </summary>
        private void CommandConvertToReceiptNoteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                if (DataGridProcessProjects.SelectedItem != null)
                {
                    if (DataGridProcessProjects.SelectedItem is ProcessProject processProject)
                    {
                        // Only processes that are both Confirmation variations and RentalProcess
                        // types are passed on; for example, an offer or a non-rental confirmation
                        // is left out.
                        var processOfProcessProject = processProject.Processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation && p.ProcessType == ProcessType.RentalProcess).ToList();

                        ProcessCommands.ConvertToReceiptNote_Executed(_owner, sender, e, processOfProcessProject);
                    }
                    else
                    {
                        // A selection that is not a ProcessProject is handled like no selection.
                        ProcessCommands.ConvertToReceiptNote_Executed(_owner, sender, e, new List<Process>());
                    }
                }
                else
                {
                    ProcessCommands.ConvertToReceiptNote_Executed(_owner, sender, e, new List<Process>());
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens the offer PDF print dialog for the first selected project; CanExecute already
        /// ensures there is exactly one.
        /// </summary>
        private void CommandPdfPrintProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // OfType filters out non-project rows, and FirstOrDefault gives null on an empty
                // selection, which the next check skips.
                ProcessProject processProject = DataGridProcessProjects.SelectedItems.OfType<ProcessProject>().FirstOrDefault();

                if (processProject is ProcessProject project)
                {
                    var processProjectPdfPrintHandler = new ProcessProjectOfferPdfPrintHandler(_dataCollection, project);
                    processProjectPdfPrintHandler.Owner = _owner;
                    processProjectPdfPrintHandler.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// After confirmation, sets LastStatusConfirmation to the database's current time and
        /// records the current user for every selected project in one UPDATE.
        /// </summary>
        private void CommandSetLastStatusConfirmation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Guards the empty case so the IN list below never ends up empty.
                if (DataGridProcessProjects.SelectedItems.Count > 0)
                {
                    if (PopupControls.OkCancelDialogue(
                        _owner,
                        _dataCollection.Configuration,
                        _dataCollection.GetTranslation("PopupSetLastStatusConfirmationMessage"),
                        _dataCollection.GetTranslation("PopupSetLastStatusConfirmationHeadline")) == MessageBoxResult.OK)
                    {


                        // The user hashcode is read before the command is queued, so the callback
                        // binds this value.
                        string currentUserHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
                        string comaSaparatedProcessProjectDatabaseIdentifiers = String.Empty;
                        List<string> hashcodes = new List<string>();

                        // The foreach casts each selected row to ProcessProject.
                        foreach (ProcessProject item in DataGridProcessProjects.SelectedItems)
                        {
                            hashcodes.Add(item.Hashcode);
                        }

                        // One parameter name per project: three selected projects give @hashcode0,
                        // @hashcode1 and @hashcode2.
                        List<string> hashcodeParameterNames = hashcodes.Select((x, index) => "@hashcode" + index).ToList();
                        // Joined with commas to form the IN list, for example "@hashcode0,
                        // @hashcode1, @hashcode2".
                        comaSaparatedProcessProjectDatabaseIdentifiers = string.Join(", ", hashcodeParameterNames);

                        // The IN clause holds a placeholder because a variable number of
                        // parameters cannot be bound to a single name.
                        string queryUpdateStation = @"UPDATE `processprojects` 
                            SET `LastStatusConfirmation` = NOW(),
                            `LastStatusConfirmationByHashcode` = @userHashcode
                            WHERE Hashcode IN (
	                            @hashcodesToUpdate
                            )
                            ;";
                        // Only the generated parameter names are inserted into the SQL text; the
                        // hashcode values are bound as parameters in the callback.
                        queryUpdateStation = queryUpdateStation.Replace("@hashcodesToUpdate", comaSaparatedProcessProjectDatabaseIdentifiers);
                        // The callback receives the command object, binds the user parameter and
                        // one parameter per hashcode in the same order as the names, then executes
                        // it.
                        _dataCollection.Client.QueueDbCommand(queryUpdateStation, (command) =>
                        {
                            AddDbParameter(command, "@userHashcode", currentUserHashcode);

                            for (int i = 0; i < hashcodes.Count; i++)
                            {
                                AddDbParameter(command, hashcodeParameterNames[i], hashcodes[i]);
                            }

                            // ExecuteNonQuery runs inside the callback after all parameters have
                            // been added.
                            command.ExecuteNonQuery();
                        });

                        // Refreshes the grid so the new confirmation values can be shown.
                        FilterProcessProjects();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Creates a parameter through the command's own provider so it matches whatever database
        /// client supplied the command.
        /// </summary>
        private static void AddDbParameter(IDbCommand command, string name, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value is stored as DBNull.Value, which the data provider writes as SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Collects the processes of all selected projects and, if any have open equipment, exports
        /// a PDF for them.
        /// </summary>
        private void CommandExportOpenEquipmentPdf_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                // Cast rather than OfType, so every selected row is expected to be a
                // ProcessProject. SelectMany flattens each project's processes into one list.
                List<Process> processes = DataGridProcessProjects.SelectedItems.Cast<ProcessProject>().SelectMany(p => p.Processes).ToList();

                if (processes != null && processes.Count > 0)
                {
                    // The helper turns the processes into exportable open-equipment items; the
                    // export runs only if at least one is returned.
                    var exportableOpenEquipment = ProcessOpenEquipmentHelperController.GetOpenEquipmentExportProcess(processes, false);

                    // Covers both a null and an empty result, so nothing is exported when no
                    // process has open equipment.
                    if (exportableOpenEquipment != null && exportableOpenEquipment.Count > 0)
                    {
                        // Uses the Process tab identifier and the ITabManager resolved through Di
                        // rather than the _tabManager field.
                        ExportHandlerController.ExportPdfPrint(
                            _owner,
                            _dataCollection,
                            exportableOpenEquipment,
                            0,
                            true,
                            Di.Get<ITabManager>(),
                            TabManagerTabs.Process.StringValue,
                            true
                            );
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Static entry point usable without an instance: loads every process of the given project,
        /// then exports their device checks as a PDF with the chosen print selector index.
        /// </summary>
        public static void ProcessProjectDeviceChecksExportPdfPrintExecuted(Window owner, DataCollection dataCollection, ProcessProject processProject, int pdfPrintSelectorSelectedIndex)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));


            // ToList takes a copy of the project's process list before loading, and the same list
            // is passed to the export.
            List<Process> processes = processProject.Processes.ToList();

            foreach (Process process in processes)
            {
                // Each process is loaded in full before export; the boolean arguments choose which
                // parts Load fetches.
                process.Load(true, true, false, false, false, false, false, true, false, false, true);
            }

            // The splash screen is stopped before the export call, so it is gone while the export
            // runs.
            SplashScreenFactory.StopSplashScreen();

            DeviceCheckExportController.DeviceChecksExportPdfPrint(owner, dataCollection, processes, pdfPrintSelectorSelectedIndex);
        }

        /// <summary>
        /// Opens the edit form when a row of the grid is double-clicked, using the same rights
        /// check as the ribbon.
        /// </summary>
        private void DataGridProcessProjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Uses the element directly under the mouse instead of SelectedItem, so
                // double-clicks on headers or empty space do not open a form.
                var element = e.MouseDevice.DirectlyOver as FrameworkElement;

                if (element != null)
                {
                    // Looks for an enclosing ListViewItem; without one the click was not on a row
                    // and nothing happens.
                    ListViewItem item = IxriNo.Visuals.Controller.Extensions.FindAncestor<ListViewItem>(element);

                    // With a null target, RoutedCommand checks and runs against the element with
                    // keyboard focus, so the edit bindings registered on this control apply when
                    // focus is inside it.
                    if (item != null && CommandEditProcessProject.CanExecute(null, null))
                    {
                        CommandEditProcessProject.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Saves both row heights after the splitter is dragged; Initialize restores them when both
        /// are positive.
        /// </summary>
        private void GridSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                // Only Height.Value is stored, not the unit, so the values are read back as star
                // sizes.
                _dataCollection.Configuration.ProcessProjectUserControl_ProcessProjectsGridHeight = RowGridProcessProjects.Height.Value;
                _dataCollection.Configuration.ProcessProjectUserControl_ProcessesGridHeight = RowGridProcesses.Height.Value;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Reacts to selection changes: loads the first selected project, switches between the
        /// archive and unarchive buttons, shows lock or archive notices, and fills the processes
        /// control. The processes control is read-only unless an unlocked active project is
        /// selected.
        /// </summary>
        private void DataGridProcessProjects_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Stays null for an empty selection, which clears the notice and leaves the
                // processes form read-only.
                ProcessProject processProject = null;

                if (DataGridProcessProjects.SelectedItems.Count > 0)
                {
                    processProject = DataGridProcessProjects.SelectedItems[0] as ProcessProject;
                }

                bool processProjectIsLockedByOtherDevice = false;

                if (processProject != null)
                {
                    // The project is loaded through the generic storable controller before its
                    // flags and processes are used below.
                    _dataCollection.GenericStorableController.Load(processProject);

                    // Only one of the two ribbon buttons is visible, chosen by the first selected
                    // project alone; CanExecute still checks the whole selection.
                    if (processProject.IsArchived)
                    {
                        this.Ribbon.ButtonArchiveProcessProject.Visibility = Visibility.Collapsed;
                        this.Ribbon.ButtonUnarchiveProcessProject.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.Ribbon.ButtonArchiveProcessProject.Visibility = Visibility.Visible;
                        this.Ribbon.ButtonUnarchiveProcessProject.Visibility = Visibility.Collapsed;
                    }


                    string nameBindingTab = null;

                    // nameBindingTab receives the name of the tab that holds the lock and is shown
                    // in brackets after the notice text.
                    processProjectIsLockedByOtherDevice = SynchronizingLogDataAccessObject.ObjectIsLocked(_dataCollection, processProject, ref nameBindingTab);

                    // A lock notice takes precedence over the archived notice when both apply.
                    if (processProjectIsLockedByOtherDevice)
                    {
                        this.InfoBlockUserControl.SetInfoNotice(
                            $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({nameBindingTab})",
                            false
                            );
                    }
                    else if (processProject.IsArchived)
                    {
                        this.InfoBlockUserControl.SetInfoNotice(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeProcessProjectArchived"), false);
                    }
                    else
                    {
                        this.InfoBlockUserControl.ClearInfoNotice();
                    }
                }
                else
                {
                    this.InfoBlockUserControl.ClearInfoNotice();
                }

                // Filled even with null, so the lower list reflects the current selection or
                // nothing.
                ProcessesUserControl.AugmentForm(processProject);
                // For example, an active project that is locked by another device still gives a
                // read-only form.
                ProcessesUserControl.EnableReadOnlyForm(processProject == null || processProject.IsArchived || processProjectIsLockedByOtherDevice);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Runs the Excel export; exceptions go to ExceptionLog directly, and finally makes sure
        /// the splash screen closes.
        /// </summary>
        private void ExportExcelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.ExportProcessProjects(true);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception, null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Exports the selected projects to Excel when isExcelMode is true, otherwise to CSV, then
        /// writes an export history entry per project if the dialog reports Saved.
        /// </summary>
        private void ExportProcessProjects(bool isExcelMode)
        {
            // Does nothing when nothing is selected.
            if (DataGridProcessProjects.SelectedItem != null && DataGridProcessProjects.SelectedItems.Count >= 1)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                var processProjects = new List<ProcessProject>();

                foreach (var item in DataGridProcessProjects.SelectedItems)
                {
                    // Non-project rows are silently skipped.
                    if (item is ProcessProject processProject)
                    {
                        processProjects.Add(processProject);
                    }
                }

                var exportableItems = new List<IExportable>();

                exportableItems.AddRange(processProjects);

                // The splash screen is stopped before the modal dialog opens so it does not stay
                // on screen during the export.
                SplashScreenFactory.StopSplashScreen();

                var csvAndExcelHandler = new CSVAndExcelHandler();

                // The same list and owner type are used in both modes; only the initialisation
                // method differs.
                if (isExcelMode)
                {
                    csvAndExcelHandler.InitializeExcelMode(_dataCollection, exportableItems, OwnerType.ProcessProject);
                }
                else
                {
                    csvAndExcelHandler.InitializeCsvMode(_dataCollection, exportableItems, OwnerType.ProcessProject);
                }

                csvAndExcelHandler.Owner = _owner;
                csvAndExcelHandler.ShowDialog();


                // No history is written when the dialog is closed without saving.
                if (csvAndExcelHandler.Saved)
                {
                    for (int i = 0; i < processProjects.Count; i++)
                    {
                        HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.ProcessProject, processProjects[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Handler for the ribbon's Filter event, subscribed in InitializeRibbon and removed in
        /// CleanUpGarbage.
        /// </summary>
        private void Ribbon_Filter(object sender, EventArgs e)
        {
            FilterProcessProjects();
        }

        /// <summary>
        /// Saves the hide-archived checkbox to the configuration, remembers the selection, queries
        /// projects with every ribbon criterion, replaces the grid contents and reselects the
        /// remembered rows that are still present.
        /// </summary>
        public void FilterProcessProjects()
        {
            // VORSICHT: COLLECTIONS SIND CLIENTSPEZIFISCH!!!!!

            _dataCollection.Configuration.HideArchivedProcessProjects = Ribbon.CheckBoxFilterHideArchived.IsChecked.GetValueOrDefault();


            // The selection is captured before FilteredProcessProjects is cleared, because
            // clearing drops the grid's selection.
            var selectedProcessprojects = DataGridProcessProjects.SelectedItems.Cast<ProcessProject>().ToList();

            List<Client> queryClients;
            // Limits the query to the clients linked to the current user.
            queryClients = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser);

            // The limit from NumericUpDownLimit is passed as queryMaxResults, capping how many
            // rows the SQL filter returns.
            string queryText = Ribbon.SearchTextBoxUserControl.TextBoxSearch.Text;
            int queryMaxResults = Ribbon.NumericUpDownLimit.Value;
            bool queryHideArchived = Ribbon.CheckBoxFilterHideArchived.IsChecked.GetValueOrDefault(false);
            List<ProcessProjectStatus> queryStatus = Ribbon.MutliSelectProcessProjectStatus.SelectedItems.OfType<ProcessProjectStatus>().ToList();
            List<ProcessProjectType> queryTypes = Ribbon.MutliSelectProcessProjectType.SelectedItems.OfType<ProcessProjectType>().ToList();
            DateTime? queryStartDate = Ribbon.DatePickerStartDate.SelectedDate;
            DateTime? queryEndDate = Ribbon.DatePickerEndDate.SelectedDate;
            ProcessFilterDateSearchMode querydateSearchMode = Ribbon.ComboBoxFilterDateType.SelectedItem as ProcessFilterDateSearchMode;
            List<Venue> queryVenues = Ribbon.MultiSelectComboBoxVenues.SelectedItems.OfType<Venue>().ToList();
            List<PersonUser> queryProjectManagers = Ribbon.MutliSelectProjectManager.SelectedItems.OfType<PersonUser>().ToList();

            // The actual search runs in ProcessProjectSqlFilter; this method only gathers the
            // ribbon values and displays the result.
            List<ProcessProject> resultProcessProjects = ProcessProjectSqlFilter.Filter(
                _dataCollection,
                queryClients,
                queryText,
                queryStatus,
                queryTypes,
                queryHideArchived,
                queryStartDate,
                queryEndDate,
                querydateSearchMode,
                queryVenues,
                queryProjectManagers,
                queryMaxResults);

            // Cleared and refilled in place rather than replaced, so the existing view source
            // binding stays valid.
            FilteredProcessProjects.Clear();
            FilteredProcessProjects.AddRange(resultProcessProjects);


            // reselect previous selected ProcessProject
            foreach (var selectedProcessProject in selectedProcessprojects)
            {
                // Rows that no longer match the filter are not reselected; remaining ones are
                // added to the selection again.
                if (DataGridProcessProjects.Items.Contains(selectedProcessProject))
                {
                    DataGridProcessProjects.SelectedItems.Add(selectedProcessProject);
                }
            }
        }


        /// <summary>
        /// Replaces the selection with the given project if it is currently listed; otherwise the
        /// selection ends up empty.
        /// </summary>
        public void SelectProcessProject(ProcessProject processProject)
        {
            DataGridProcessProjects.SelectedItems.Clear();

            // A null project or one hidden by the current filter just leaves the grid without a
            // selection.
            if (processProject != null && DataGridProcessProjects.Items.Contains(processProject) == true)
            {
                DataGridProcessProjects.SelectedItem = processProject;
            }
        }

        /// <summary>
        /// Undoes the Filter subscription from InitializeRibbon so ribbon filter events no longer
        /// reach this control.
        /// </summary>
        public void CleanUpGarbage()
        {
            Ribbon.Filter -= Ribbon_Filter;
        }

        #endregion
    }
}
