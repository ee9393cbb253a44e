/*
 * Shows a filterable, sorted grid of processes that belong to one entity (a person, crew, agent,
 * transport, article or article summary) and offers commands to open, relate and export them.
 * Initialize must run first: it stores the data collection, tab manager and owner, fills the
 * filter combos, builds the grid columns and then wires the routed commands and the context menu.
 * Process lists arrive either directly through DisplayProcesses or through the
 * DisplayProcessesFor* methods, which remember the entity but put off loading until the control is
 * first visible. Each list is kept in _processes and passed through RenderDataGrid, which applies
 * the variation, type and archive filters from the UI, sorts the rows and restores the previous
 * selection. Relation changes are not made here; they are announced through PropertyChanged, with
 * LastTouchedProcess holding the affected process.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources {
    /// <summary>
    /// Interaction logic for ProcessTabUserControl.xaml
    /// </summary>
    public partial class ProcessTabUserControl : UserControl {
        /// <summary>
        /// Source of configuration, translations, the current user's rights and the process
        /// queries; assigned in Initialize and read by the filters, commands and can-execute
        /// checks.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Unfiltered processes last loaded or passed in; RenderDataGrid never writes back here, so
        /// each filter change is applied again to this full list.
        /// </summary>
        private List<Process> _processes;
        private bool _hideArchivedProcesses;
        public bool HideArchivedProcesses {
            get { return _hideArchivedProcesses; }
            set { _hideArchivedProcesses = value; }
        }
        private Window _owner;
        private ITabManager _tabManager;
        /// <summary>
        /// Not used by this control itself; passed unchanged to the export controller together with
        /// _tabManager.
        /// </summary>
        private string _tabIdToRefresh;
        /// <summary>
        /// Also forwarded to every export call; Initialize defaults it to true.
        /// </summary>
        private bool _enablePrintOverride;
        /// <summary>
        /// Entity fields set by the DisplayProcessesFor* methods; GetProcesses reloads from
        /// whichever of them are non-null, and a later non-null field overrides an earlier one.
        /// </summary>
        private Person _person;
        private Crew _crew;
        private PersonUser _personUser;
        private Transport _transport;
        private ArticleInstance _article;
        private ArticleSummary _articleSummary;
        /// <summary>
        /// Builds the grid's context menu from _commandCollection in HandleCommandBindings.
        /// </summary>
        private ProcessContextMenu _contextMenu;
        /// <summary>
        /// Listeners read this after the ProcessRelationAdded or ProcessRelationRemoved
        /// notification to learn which process the user picked.
        /// </summary>
        public Process LastTouchedProcess { get; set; } //Zuletzt von dieser Oberfläche gewählter Prozess
        /// <summary>
        /// Works here as a signal rather than a real property notification: the names
        /// ProcessRelationAdded and ProcessRelationRemoved tell subscribers that a relation action
        /// was confirmed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on every grid selection change with the primary selected process, or null when
        /// the selection becomes empty.
        /// </summary>
        public event GenericEventHandler<Process> SelectionChanged;
        public const string DATAGRID_TEMPLATE_COLUMN_ARCHIVED_STYLE = "DataGridTemplateColumnArchived";
        public const string DATAGRID_TEMPLATE_COLUMN_CANCELLED_STYLE = "DataGridTemplateColumnCancelled";

        //Zugreifbare Commands
        public RoutedCommand CommandShowProcess = new RoutedCommand();
        public RoutedCommand CommandOpenProcess = new RoutedCommand();
        public RoutedCommand CommandAddProcessRelation = new RoutedCommand();
        public RoutedCommand CommandRemoveProcessRelation = new RoutedCommand();
        public RoutedCommand CommandShowAgent = new RoutedCommand();
        public RoutedCommand CommandOpenAgent = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportMail = new RoutedCommand();


        /// <summary>
        /// Maps each command's name to its instance so ProcessContextMenu gets the same commands as
        /// the buttons; it is created anew on each HandleCommandBindings call.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection;

        /// <summary>
        /// Speichert die ContextMenus, um sie im garbage collector einsammeln zu können.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        /// <summary>
        /// Only builds the XAML tree; the control cannot be used until Initialize has supplied the
        /// data collection and wired the commands.
        /// </summary>
        public ProcessTabUserControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Binds each routed command to its execute and can-execute handlers on this control, so
        /// the commands resolve when raised from the buttons or the context menu inside it. It must
        /// run after _dataCollection is set, because the context menu is created from it.
        /// </summary>
        private void HandleCommandBindings() {
            _commandCollection = new Dictionary<string, RoutedCommand>();

            //Prozess auswählen
            CommandBinding bindingProzessShow = new CommandBinding(this.CommandShowProcess, SelectProcess, CanReadProcess);
            this.CommandBindings.Add(bindingProzessShow);
            _commandCollection.Add("CommandShowProcess", CommandShowProcess);

            //Prozess im neuen Tab bearbeiten
            CommandBinding bindingProcessOpen = new CommandBinding(this.CommandOpenProcess, OpenProcess, CanEditProcess);
            this.CommandBindings.Add(bindingProcessOpen);
            // With the command assigned, the button's enabled state follows CanEditProcess
            // automatically.
            this.ButtonEdit.Command = this.CommandOpenProcess;
            _commandCollection.Add("CommandOpenProcess", CommandOpenProcess);

            //Prozess zu Prozess-Gruppe hinzufügen
            CommandBinding bindingProcessRelationAdd = new CommandBinding(this.CommandAddProcessRelation, AddProcessRelation, CanEditProcessNoSelection);
            this.CommandBindings.Add(bindingProcessRelationAdd);
            this.ButtonAddRelation.Command = this.CommandAddProcessRelation;
            _commandCollection.Add("CommandAddProcessRelation", CommandAddProcessRelation);

            //Prozess aus Prozess-Gruppe entfernen
            CommandBinding bindingProcessRelationRemove = new CommandBinding(this.CommandRemoveProcessRelation, RemoveProcessRelation, CanEditProcess);
            this.CommandBindings.Add(bindingProcessRelationRemove);
            this.ButtonRemoveRelation.Command = this.CommandRemoveProcessRelation;
            _commandCollection.Add("CommandRemoveProcessRelation", CommandRemoveProcessRelation);

            //Agent auswählen
            CommandBinding bindingAgentShow = new CommandBinding(this.CommandShowAgent, SelectAgent, CanReadPersonUser);
            this.CommandBindings.Add(bindingAgentShow);
            _commandCollection.Add("CommandShowAgent", CommandShowAgent);

            //Agent im neuen Tab bearbeiten
            CommandBinding bindingAgentOpen = new CommandBinding(this.CommandOpenAgent, OpenAgent, CanEditPersonUser);
            this.CommandBindings.Add(bindingAgentOpen);
            _commandCollection.Add("CommandOpenAgent", CommandOpenAgent);

            //Exports
            CommandBinding bindingPdfExport = new CommandBinding(CommandExportPdf, ExportPdf_Executed, CanExport);
            this.CommandBindings.Add(bindingPdfExport);
            this.ButtonExportPdf.Command = this.CommandExportPdf;
            _commandCollection.Add("CommandExportPdf", CommandExportPdf);

            CommandBinding bindingPrintExport = new CommandBinding(CommandExportPrint, ExportPrint_Executed, CanExport);
            this.CommandBindings.Add(bindingPrintExport);
            this.ButtonExportPrint.Command = this.CommandExportPrint;
            _commandCollection.Add("CommandExportPrint", CommandExportPrint);

            // Email export has its own check because it sends exactly one process.
            CommandBinding bindingMailExport = new CommandBinding(CommandExportMail, ExportMail_Executed, CanExportEmail);
            this.CommandBindings.Add(bindingMailExport);
            this.ButtonExportEmail.Command = this.CommandExportMail;
            _commandCollection.Add("CommandExportMail", CommandExportMail);

            //Contextmenus
            _contextMenu = new ProcessContextMenu(_dataCollection, _commandCollection, null);
            // The menu is also stored in _contextMenus so CleanUpGarbage can strip its commands
            // later.
            System.Windows.Controls.ContextMenu proccessMenu = _contextMenu.GetContextMenuProcessSidebar(this);
            _contextMenus.Add(proccessMenu);
            DataGridProcesses.ContextMenu = proccessMenu;

        }

        public void ShowRelationButtons() {
            this.GridRelationButtons.Visibility = Visibility.Visible;
        }



        /// <summary>
        /// Asks the tab manager to select the highlighted process; CanReadProcess keeps the command
        /// disabled until a row is selected. Does nothing when no tab manager was supplied.
        /// </summary>
        private void SelectProcess(object sender, ExecutedRoutedEventArgs e) {
            if(_tabManager != null) {
                _tabManager.SelectObject(_owner, this._dataCollection, (Process)this.DataGridProcesses.SelectedItem);
            }
        }

        /// <summary>
        /// Must be called before the control is used: the other methods rely on _dataCollection and
        /// on the command bindings created at its end. gridColumns replaces the configured
        /// ProcessColumns layout; either way the existing columns are cleared first, so a repeated
        /// call does not stack columns.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager, string tabIdToRefresh, bool enablePrintOverride = true, List<GridColumnRepresentative> gridColumns = null) {
            _dataCollection = dataCollection;
            _owner = owner;
            _tabManager = tabManager;
            _tabIdToRefresh = tabIdToRefresh;
            _enablePrintOverride = enablePrintOverride;
            // The initial checkbox state comes from the stored configuration;
            // CheckBoxHideArchivedProcesses_Checked writes changes back.
            this.CheckBoxHideArchivedProcesses.IsChecked = _dataCollection.Configuration.HideArchivedProcesses;

            // Create process types for Comboboxes
            List<ProcessVariation> processVariations = new List<ProcessVariation>();
            processVariations.AddRange(StaticTranslatableEnumCollection<ProcessVariation>.GetObjects());
            // Undefined at index 0 is the no-filter entry: RenderDataGrid skips the variation
            // filter when the value is UNDEFINED.
            processVariations.Insert(0, ProcessVariation.Undefined);
            this.ComboBoxProcessVariations.ItemsSource = processVariations;

            // Only process types the current user is allowed are offered; with no type selected,
            // RenderDataGrid restricts the rows to this same allowed set.
            this.ComboBoxProcessTypes.ItemsSource = dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(true);

            DataGridProcesses.Columns.Clear();

            if (gridColumns == null)
            {
                //Datagrid-Spalten rendern
                DataGridControls.RenderDataGridColumns(this.DataGridProcesses, dataCollection.Configuration.ProcessColumns);
            }
            else
            {
                //Datagrid-Spalten rendern
                DataGridControls.RenderDataGridColumns(this.DataGridProcesses, gridColumns);
            }
            //Zusätliche Spalten einfügen (Nicht in Konfiguration enthalten)
            DataGridControls.AddTextColumn(this.DataGridProcesses, null, dataCollection.Configuration.TranslationCollection.GetTranslation("GridAmount"), "ArticleSummaryAmountCache", -1, 0);

            this.LabelProcessVariations.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessVariation");
            this.LabelProcessTypes.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessType");
            this.LabelHideArchivedProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormHideArchivedProcesses");
            this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.ButtonEdit.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            this.ButtonExportPrint.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPrint");

            this.ButtonAddRelation.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonAddRelation");
            this.ButtonRemoveRelation.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDeleteRelation");

            // Runs last because ProcessContextMenu needs the data collection assigned above.
            HandleCommandBindings();
        }

        /// <summary>
        /// Filters, sorts and shows processes while keeping the user's selection. It drops other
        /// variations unless the variation is null or UNDEFINED, keeps only the allowed types when
        /// no type is chosen (null becomes Undefined) and otherwise the exact type, then drops
        /// archived rows if hideArchived is set. Rows are sorted by FirstWorkingDay descending,
        /// ties by Date descending: A (first day 10, date 2), B (first day 10, date 5) and C (first
        /// day 12) show as C, B, A. A null list stays null and empties the grid.
        /// </summary>
        private void RenderDataGrid(List<Process> processes, ProcessVariation processVariation,
            ProcessType processType, bool hideArchived) {
            //Lässt sich die Selection aus der letzten Aktion wiederherstellen?
            List<Process> temporarySelectedItems = DataGridProcesses.SelectedItems.Cast<Process>().ToList();

            //filter
            List<Process> queryResult = processes;
            if (queryResult != null && processVariation != null && processVariation.Value != "UNDEFINED") {
                queryResult = queryResult.Where(p => p.ProcessVariation.Value == processVariation.Value).ToList();
            }
            if (queryResult != null) {
                if (processType == null) {
                    processType = ProcessType.Undefined;
                }
                if (processType == ProcessType.Undefined) {
                    List<ProcessType> allowedPorcessTypes = this._dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(true);
                    queryResult = queryResult.Where(p => allowedPorcessTypes.Contains(p.ProcessType)).ToList();
                } else {
                    queryResult = queryResult.Where(p => p.ProcessType == processType).ToList();
                }
            }
            if (queryResult != null && hideArchived) {
                queryResult = queryResult.Where(p => p.IsArchived == false).ToList();
            }
            if (queryResult != null) {
                queryResult = (from process in queryResult orderby process.FirstWorkingDay descending, process.Date descending select process).ToList();
            }

            // Clearing the binding first drops the old rows before the filtered list is bound.
            this.DataGridProcesses.ItemsSource = null;
            this.DataGridProcesses.ItemsSource = queryResult;

            // Only processes still present after filtering are selected again: all of them in
            // Extended mode, otherwise just the first one previously selected.
            if (this.DataGridProcesses.SelectionMode == SelectionMode.Extended) {
                foreach (var item in temporarySelectedItems) {
                    if (item != null && this.DataGridProcesses.Items.Contains(item)) {
                        this.DataGridProcesses.SelectedItems.Add(item);
                    }
                }
            } else {
                if (temporarySelectedItems.FirstOrDefault() != null && this.DataGridProcesses.Items.Contains(temporarySelectedItems.FirstOrDefault())) {
                    this.DataGridProcesses.SelectedItem = temporarySelectedItems.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// CLears the processes list
        /// </summary>
        public void ResetProcesses() {
            this.DataGridProcesses.ItemsSource = null;
        }

        /// <summary>
        /// Display processes for ArticleSummary and ProcessType from specific time period
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="processType"></param>
        /// <param name="workingDays"></param>
        /// <param name="hideArchived"></param>
        public void DisplayProcesses(ArticleSummary summary, ProcessType processType, List<WorkingDay> workingDays, bool? hideArchived = null) {
            if (workingDays == null || workingDays.Count == 0) {
                return;
            }
            workingDays = workingDays.OrderBy(wd => wd.Date).ToList();
            DateTime StartDate = workingDays.First().Date.Date;
            DateTime EndDate = workingDays.Last().EndDate.Date;
            var workingDaysList = new List<DateTime>();
            var start = StartDate;
            workingDaysList.Add(start);
            // Both ends are set to midnight, so stepping one day at a time reaches EndDate exactly
            // and the list holds midnight values that match day.Date below.
            while (start.Date != EndDate.Date) {
                start = start.AddDays(1);
                workingDaysList.Add(start);
            }

            var processesForArticle = _dataCollection.GetProcessesForArticleSummary(summary).Where(p => p.ProcessType == processType).ToList();
            var processesResult = new List<Process>();
            foreach (var process in processesForArticle) {
                var daysInProcess = new List<DateTime>();
                DateTime _start = (DateTime)process.FirstWorkingDay;
                daysInProcess.Add(_start);
                while (_start.Date != ((DateTime)process.LastWorkingDay).Date) {
                    _start = _start.AddDays(1);
                    daysInProcess.Add(_start);
                }
                foreach (var day in daysInProcess) {
                    // The check on processesResult adds each process once, even when several of
                    // its days overlap the range.
                    if (workingDaysList.Contains(day.Date) && !processesResult.Contains(process)) {
                        processesResult.Add(process);
                    }
                }
            }
            // The matched list then goes through the usual combo and archive filters.
            DisplayProcesses(processesResult, hideArchived);
        }


        /// <summary>
        /// Display processes without default filtering
        /// </summary>
        /// <param name="processes"></param>
        /// <param name="hideArchived"></param>
        public void DisplayProcesses(List<Process> processes, bool? hideArchived = null) {
            _processes = processes;
            DisplayProcesses(hideArchived);
        }

        /// <summary>
        /// Reads the current filter controls and renders _processes; a null hideArchived falls back
        /// to the checkbox state.
        /// </summary>
        private void DisplayProcesses(bool? hideArchived = null) {
            ProcessVariation processVariation = null;
            if (this.ComboBoxProcessVariations.SelectedItem != null)
                processVariation = (ProcessVariation)this.ComboBoxProcessVariations.SelectedItem;

            // The as cast yields null for any item that is not a ProcessType, and RenderDataGrid
            // treats null as Undefined.
            var processType = this.ComboBoxProcessTypes.SelectedItem as ProcessType;

            if (hideArchived == null) {
                hideArchived = this.CheckBoxHideArchivedProcesses.IsChecked.Value;
            }

            RenderDataGrid(_processes, processVariation, processType, hideArchived.Value);
        }

        /// <summary>
        /// Saves the new archive setting to the configuration and, when archived processes must now
        /// be shown but the data collection's loaded processes exclude them, refetches them before
        /// rendering again. The splash screen is stopped in finally, so it closes even when loading
        /// fails.
        /// </summary>
        private void CheckBoxHideArchivedProcesses_Checked(object sender, RoutedEventArgs e) {
            try {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                //Settings speichern
                _dataCollection.Configuration.HideArchivedProcesses = this.CheckBoxHideArchivedProcesses.IsChecked.Value;

                if (!_dataCollection.Configuration.HideArchivedProcesses && !_dataCollection.ProcessesIncludeArchived) {
                    GetProcesses();
                }

                DisplayProcesses();

            } catch (Exception exception) {
                exception.Log();
            } finally {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Reloads _processes from the data collection for the remembered entity. The checks are
        /// independent, so when several fields are set the later check wins and articleSummary
        /// takes precedence over article, transport, agent, crew and person; with none set,
        /// _processes keeps its value.
        /// </summary>
        private void GetProcesses() {
            if (_person != null) {
                this._processes = this._dataCollection.GetProcessesForPerson(this._person);
            }
            if (_crew != null) {
                _processes = _dataCollection.GetProcessesForCrew(this._crew);
            }
            if (_personUser != null) {
                this._processes = this._dataCollection.GetProcessesForAgent(this._personUser);
            }
            if (_transport != null) {
                _processes = _dataCollection.GetProcessesForTransport(this._transport);
            }
            if (_article != null) {
                _processes = _dataCollection.GetProcessesForArticle(this._article);
            }
            if (_articleSummary != null) {
                _processes = _dataCollection.GetProcessesForArticleSummary(this._articleSummary);
            }
        }

        /// <summary>
        /// Any combo change renders again from the stored list; exceptions are logged and do not
        /// leave the event handler.
        /// </summary>
        private void ComboBoxProcessVariations_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                DisplayProcesses();

            } catch (Exception exception) {
                exception.Log();
            }
        }

        private void ComboBoxProcessTypes_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                DisplayProcesses();

            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Remembers the person and, once the control has been visible, loads and renders that
        /// person's processes at once. Before that, only the field is set, and
        /// UserControl_IsVisibleChanged loads the processes on first display through GetProcesses.
        /// A null person still overwrites _person but leaves the grid as it is.
        /// </summary>
        public void DisplayProcessesForPerson(DataCollection dataCollection, Person person) {
            try {
                _person = person;
                if (person != null && _controlSeen) {
                    this._processes = dataCollection.GetProcessesForPerson(person);
                    DisplayProcesses();

                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Follows the same deferred pattern as DisplayProcessesForPerson, for a crew.
        /// </summary>
        public void DisplayProcessesForCrew(DataCollection dataCollection, Crew crew) {
            try {
                _crew = crew;
                if (crew != null && _controlSeen) {
                    this._processes = dataCollection.GetProcessesForCrew(crew);
                    DisplayProcesses();
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// The agent is kept in _personUser, which is also the field GetProcesses uses when the
        /// archive checkbox forces a reload.
        /// </summary>
        public void DisplayProcessesForPersonUser(DataCollection dataCollection, PersonUser agent) {
            try {
                _personUser = agent;
                if (agent != null && _controlSeen) {
                    this._processes = dataCollection.GetProcessesForAgent(agent);
                    DisplayProcesses();
                }

            } catch (Exception exception) {
                exception.Log();
            }
        }
        /// <summary>
        /// Other entity fields are not cleared here; if more than one is set, GetProcesses applies
        /// its precedence order on a later reload.
        /// </summary>
        public void DisplayProcessesForTransport(DataCollection dataCollection, Transport transport) {
            try {
                _transport = transport;
                if (transport != null && _controlSeen) {
                   this._processes = dataCollection.GetProcessesForTransport(transport);

                    DisplayProcesses();
                }

            } catch (Exception exception) {
                exception.Log();
            }
        }

        public void DisplayProcessesForArticle(DataCollection dataCollection, ArticleInstance article) {
            try {
                _article = article;
                if (article != null && _controlSeen) {
                    this._processes = dataCollection.GetProcessesForArticle(article);
                    DisplayProcesses();
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Same deferred pattern; the article summary field has the highest precedence in
        /// GetProcesses.
        /// </summary>
        public void DisplayProcessesForArticleSummary(DataCollection dataCollection, ArticleSummary articleSummary) {
            try {
                _articleSummary = articleSummary;
                if (articleSummary != null && _controlSeen) {
                    this._processes = dataCollection.GetProcessesForArticleSummary(articleSummary);
                    DisplayProcesses();
                }
            } catch (Exception exception) {
                exception.Log();
            }

        }

        /// <summary>
        /// Becomes true the first time the control turns visible and is never reset; it gates
        /// loading in the DisplayProcessesFor* methods so a hidden control does not query
        /// processes.
        /// </summary>
        private bool _controlSeen = false;
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // The splash is shown on every visibility change in either direction, but loading
            // happens only on the first change to visible.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try {
                if (_controlSeen == false && (bool)e.NewValue) {
                    _controlSeen = true;

                    GetProcesses();
                    DisplayProcesses();
                }
            } catch (Exception exception) {
                exception.Log();
            }
            // Stopped outside the try, so it closes both after success and after a logged
            // exception.
            SplashScreenFactory.StopSplashScreen(true, _owner);
        }

        public bool IsReadOnly { get; private set; }
        public void EnableReadOnlyForm(bool isReadOnly) {
            this.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// ItemsSource is cleared before Items, because WPF does not allow the Items collection to
        /// be changed while a source is bound.
        /// </summary>
        internal void Clear()
        {
            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.Items.Clear();
        }

        
        /// <summary>
        /// Opens the selected process for editing through the tab manager; the null-conditional
        /// call does nothing without one. The double-click handler also calls it directly with null
        /// arguments, which it ignores.
        /// </summary>
        public void OpenProcess(object sender, ExecutedRoutedEventArgs e) {
            _tabManager?.EditObject(_owner, _dataCollection, (Process)this.DataGridProcesses.SelectedItem);
        }      

        /// <summary>
        /// Opens the process only when the double-click landed on an element inside a ListViewItem;
        /// clicks elsewhere are ignored.
        /// </summary>
        private void DataGridProcesses_MouseDoubleClick_1(object sender, MouseButtonEventArgs e) {
            try {
                var item = e.MouseDevice.DirectlyOver;
                if (item != null && item is FrameworkElement) {
                    var itemline = ((FrameworkElement)item).FindAncestor<ListViewItem>();
                    if (itemline != null) {
                        OpenProcess(null, null);
                    }
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Shows the process chooser from the DI container as a modal dialog; on save, the chosen
        /// process goes into LastTouchedProcess and ProcessRelationAdded is raised, leaving the
        /// actual linking to the subscriber. Cancelling raises nothing.
        /// </summary>
        public void AddProcessRelation(object sender, ExecutedRoutedEventArgs e) {
            try {
                IProcessChooseHandler chooseControl = Di.Get<IProcessChooseHandler>();
                chooseControl.Owner = this._owner;
                chooseControl.ShowDialog();

                if (chooseControl.Saved) {
                    var result = chooseControl.SelectedItem;
                    this.LastTouchedProcess = result;
                    this.NotifyPropertyChanged("ProcessRelationAdded");
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        public void RemoveProcessRelation(object sender, ExecutedRoutedEventArgs e) {
            try {
                // The user must confirm the deletion; only OK stores the selected row and raises
                // ProcessRelationRemoved, and the removal itself is left to the subscriber.
                MessageBoxResult result = PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, "ProcessLink");

                if (result == MessageBoxResult.OK) {
                    this.LastTouchedProcess = (Process)this.DataGridProcesses.SelectedItem;
                    this.NotifyPropertyChanged("ProcessRelationRemoved");
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }


        /// <summary>
        /// Selects the agent of the selected process; CanReadPersonUser keeps this disabled until a
        /// row is selected.
        /// </summary>
        private void SelectAgent(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_tabManager != null) {
                    this._tabManager.SelectObject(_owner, this._dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Opens the agent of the selected process for editing, guarded by CanEditPersonUser.
        /// </summary>
        private void OpenAgent(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_tabManager != null) {
                    _tabManager.EditObject(_owner, this._dataCollection, ((Process)this.DataGridProcesses.SelectedItem).Agent);
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Collects every selected process, not only the current one, and passes them to the export
        /// controller; the fourth argument, 0 here and 1 in ExportPrint_Executed, is the only
        /// difference between the two exports.
        /// </summary>
        private void ExportPdf_Executed(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (this.DataGridProcesses.SelectedItems.Count > 0) {
                    List<Process> processes = new List<Process>();
                    foreach (Process process in this.DataGridProcesses.SelectedItems) {
                        processes.Add(process);
                    }

                    ExportHandlerController.ExportPdfPrint(_owner, this._dataCollection, processes, 0,
                        this._enablePrintOverride, this._tabManager, this._tabIdToRefresh, true, true, true);
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Raises PropertyChanged with the given name, or does nothing when there are no
        /// subscribers.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName = "") {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Forwards the grid's primary selected item, so with several rows selected subscribers
        /// still receive one process.
        /// </summary>
        private void DataGridProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                this.SelectionChanged?.Invoke(this, DataGridProcesses.SelectedItem as Process);
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Shows or hides the three export buttons together.
        /// </summary>
        public void SetExportButtonVisibility(Visibility visibility) {
            this.ButtonExportEmail.Visibility = visibility;
            this.ButtonExportPrint.Visibility = visibility;
            this.ButtonExportPdf.Visibility = visibility;
        }

        public void SetEditButtonVisibility(Visibility visibility) {
            this.ButtonEdit.Visibility = visibility;
        }

        /// <summary>
        /// Replaces the variation choices; a list without ProcessVariation.Undefined has no
        /// unfiltered entry.
        /// </summary>
        public void LimitVariations(List<ProcessVariation> variations) {
            this.ComboBoxProcessVariations.ItemsSource = null;
            this.ComboBoxProcessVariations.ItemsSource = variations;
        }

        /// <summary>
        /// Same selection handling as ExportPdf_Executed, with 1 as the fourth argument.
        /// </summary>
        private void ExportPrint_Executed(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (this.DataGridProcesses.SelectedItems.Count > 0) {
                    List<Process> processes = new List<Process>();
                    foreach (Process process in this.DataGridProcesses.SelectedItems) {
                        processes.Add(process);
                    }

                    ExportHandlerController.ExportPdfPrint(_owner, this._dataCollection, processes, 1, this._enablePrintOverride,
                        this._tabManager, this._tabIdToRefresh, true, true, true);
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }

        /// <summary>
        /// Sends the single selected process to the email export, passing its person's email
        /// address.
        /// </summary>
        private void ExportMail_Executed(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (this.DataGridProcesses.SelectedItem != null) {
                    Process process = (Process)this.DataGridProcesses.SelectedItem;
                    ExportHandlerController.ExportEmail(_owner, this._dataCollection, process, process.Person.Email,
                        0, this._enablePrintOverride, this._tabManager, this._tabIdToRefresh);
                }
            } catch (Exception exception) {
                exception.Log();
            }
        }


        #region CanExecute


        /// <summary>
        /// Enabled only with a selection and the PROCESS READ right from the user's combined rights
        /// bitmask.
        /// </summary>
        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.DataGridProcesses.SelectedItems.Count > 0 &&
                            UserRightsController.ProoveUserRight(this._dataCollection.Configuration,
                                this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ"));
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.DataGridProcesses.SelectedItems.Count > 0 &&
                            UserRightsController.ProoveUserRight(this._dataCollection.Configuration,
                                this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"));
        }

        /// <summary>
        /// Unlike CanEditProcess, this ignores the selection, because adding a relation picks the
        /// process in a dialog.
        /// </summary>
        private void CanEditProcessNoSelection(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Needs a selected row, since SelectAgent reads the agent from it, plus the AGENT READ
        /// right.
        /// </summary>
        private void CanReadPersonUser(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.DataGridProcesses.SelectedItems.Count > 0 &&
                            UserRightsController.ProoveUserRight(this._dataCollection.Configuration,
                                this._dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "READ"));
        }

        private void CanEditPersonUser(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.DataGridProcesses.SelectedItems.Count > 0 &&
                            UserRightsController.ProoveUserRight(this._dataCollection.Configuration,
                                this._dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT"));
        }

        /// <summary>
        /// Enabled when at least one row is selected, none of them is ExportLocked and the user has
        /// PROCESS EXPORT. With no selection CanExecute is never assigned and keeps its default of
        /// false. Example: three selected rows with the second one locked disable PDF and print
        /// export.
        /// </summary>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e) {
            bool canExport = true;
            if (this.DataGridProcesses.SelectedItems != null && this.DataGridProcesses.SelectedItems.Count > 0) {
                foreach (object process in this.DataGridProcesses.SelectedItems) {
                    if (((Process)process).ExportLocked) {
                        canExport = false;
                    }
                }
                e.CanExecute = (canExport && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT"));
            }
        }

        /// <summary>
        /// Requires exactly one selected row; the &amp;&amp; order checks the lock only after the
        /// count check has passed.
        /// </summary>
        private void CanExportEmail(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.DataGridProcesses.SelectedItems.Count == 1
                           && (!((Process)this.DataGridProcesses.SelectedItem).ExportLocked)
                           && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT"));
        }

        /// <summary>
        /// Strips the commands from the items of each stored context menu, recursively, and from
        /// the export buttons, then empties the menu list.
        /// </summary>
        public void CleanUpGarbage() {
            foreach (var con in _contextMenus) {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(con.Items);
            }
            _contextMenus.Clear();
            CleanUpCommandBindings();
        }

        /// <summary>
        /// Detaches the commands from the three export buttons.
        /// </summary>
        private void CleanUpCommandBindings() {
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPdf);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPrint);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportEmail);
        }

        #endregion
    }
}
