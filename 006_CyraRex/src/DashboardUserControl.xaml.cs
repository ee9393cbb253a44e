/*
 * Builds the dashboard tab. It has navigation buttons that ask the owner window to open other
 * tabs, and three collapsible rows: upcoming processes, the current user's call history and
 * reminders. The constructor binds every button to a routed command whose CanExecute handler
 * checks user rights, applies interface restrictions that can hide rows, and translates labels.
 * The two data grids are filled only after the control first has a real size. After that,
 * expanding or collapsing a row resizes it and stores its state in the shared configuration.
 * Editing a process locks it in the sync log while the modal dialog is open and releases the lock
 * afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.Generic;

using IxriNo.Visuals;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.Synchronizing;

using CyraRex.Handler;
using IxriNo.Visuals.Resources;
using System.Threading.Tasks;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex
{
    public partial class DashboardUserControl : UserControl, ITabUserControl
    {
        #region Private Fields

        /// <summary>
        /// Opening a tab casts this to Main, so the owner must be a Main window; it is also the
        /// Owner of every window opened from here.
        /// </summary>
        Window _owner;
        /// <summary>
        /// The shared source of configuration, translations, the current user, processes and
        /// history that every handler here reads.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Checks, takes and releases the edit lock on a process opened from the coming-events
        /// grid.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Becomes true only after OnLayoutUpdated has built both grids. ExpanderContent_Expanded
        /// ignores events until then, so applying the stored expand state during setup does not
        /// resize rows or write the flag back.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Each navigation button has its own command instance so it can have its own CanExecute
        /// rule. All six share CommandOpenContentExecuted, which tells them apart by the button's
        /// Uid.
        /// </summary>
        public RoutedCommand CommandOpenContentCustomer = new RoutedCommand();
        public RoutedCommand CommandOpenContentSupplier = new RoutedCommand();
        public RoutedCommand CommandOpenContentArticle = new RoutedCommand();
        public RoutedCommand CommandOpenContentProcess = new RoutedCommand();
        public RoutedCommand CommandOpenContentRessources = new RoutedCommand();
        public RoutedCommand CommandOpenContentHistory = new RoutedCommand();
        /// <summary>
        /// These three are bound in HandleCommandBindings rather than InitializeCommands.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandShowCalendar = new RoutedCommand();
        public RoutedCommand CommandOpenCallingHandler = new RoutedCommand();

        #endregion Private Fields

        #region Public Properties

        public string Identification { get; set; }

        #endregion Public Properties

        #region ITabUserControl

        /// <summary>
        /// The order matters. InitializeComponent creates the named controls that every later step
        /// uses. Uids are set before commands are bound so the shared Executed handler can read
        /// them. Building the grids is left to the first sized layout pass.
        /// </summary>
        public DashboardUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            // One lock accessor per dashboard instance, built on the same data collection the
            // grids read from.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            InitializeButtons();
            InitializeCommands();

            // Restriction checks set row heights and missed-call visibility from
            // _dataCollection.Configuration, so they must run after the fields above are assigned.
            EnableRestrictionChecks();
            TranslateControls();
            HandleCommandBindings();
            // The reminder grid gets the same owner and data collection; the true flag is passed
            // through to its own Initialize.
            ReminderGridUserControl.Initialize(owner, dataCollection, true);
            ReminderGridUserControl.AugmentControl();

            // Columns and rows are not built here; OnLayoutUpdated builds them once the control
            // has been measured.
            this.LayoutUpdated += OnLayoutUpdated;

            // subscribe for reminder loading
            if(!InitialLoading.UserReminderLoaded)
                InitialLoading.LoadingStatusChanged += LoadingStatusChanged;
        }

        /// <summary>
        /// Marshals to the UI thread with Dispatcher.Invoke, because the grids and label can only
        /// be touched there. It acts only while user reminders are loaded but loading as a whole is
        /// not finished. The handler stays subscribed, so every status change in that window
        /// refreshes both lists again.
        /// </summary>
        private void LoadingStatusChanged(object sender, IxriNo.Core.Storing.StorableEventArgs e)
        {
            if (InitialLoading.UserReminderLoaded && !InitialLoading.AllLoaded)
                Dispatcher.Invoke(new Action(() =>
                {
                    FilterComingEvents();
                    ReminderGridUserControl.FilterReminder();
                    ReminderGridUserControl.LabelOwnReminder.Visibility = Visibility.Visible;
                }));
        }

        /// <summary>
        /// LayoutUpdated fires many times. The handler removes itself on the first call where both
        /// dimensions are non-zero, so the grids are built exactly once and only after the control
        /// is really shown.
        /// </summary>
        private void OnLayoutUpdated(object o, object e)
        {
            if(this.ActualHeight > 0 && this.ActualWidth > 0)
            {
                this.LayoutUpdated -= OnLayoutUpdated;
                InitializeDataGridComingEvents();
                InitializeDataGridMissedCalls();
                // Set last, so the Expanded events raised while the grids apply stored expand
                // flags are still ignored.
                _isInitialized = true;
            }
        }
        #endregion ITabUserControl

        #region Private Methods

        /// <summary>
        /// Enables the restrictions for the specified controls
        /// </summary>
        public void EnableRestrictionChecks()
        {
            // Each control is registered under a dashboard restriction key. A border takes the
            // keys of the buttons it groups. For the expanders the returned restriction, which may
            // be null, then decides row heights.
            var ownerType = OwnerType.Dashboard;

            // set restrictions for buttons
            RestrictionController.EnableRestrictionChecks(ButtonCustomer, ownerType, "ButtonCustomer");
            RestrictionController.EnableRestrictionChecks(ButtonSupplier, ownerType, "ButtonSupplier");
            RestrictionController.EnableRestrictionChecks(BorderPerson, ownerType, new List<string> { "ButtonCustomer", "ButtonSupplier" });

            RestrictionController.EnableRestrictionChecks(ButtonArticle, ownerType, "ButtonArticle");
            RestrictionController.EnableRestrictionChecks(ButtonProcesses, ownerType, "ButtonProcesses");
            RestrictionController.EnableRestrictionChecks(BorderArticleProcess, ownerType, new List<string> { "ButtonArticle", "ButtonProcesses" });

            RestrictionController.EnableRestrictionChecks(ButtonRessources, ownerType, "ButtonRessources");
            RestrictionController.EnableRestrictionChecks(BorderRessources, ownerType, "ButtonRessources");

            RestrictionController.EnableRestrictionChecks(ButtonHistory, ownerType, "ButtonHistory");

            var ctHidden = RestrictionController.EnableRestrictionChecks(ExpanderContentComingEvents, ownerType, "ExpanderComingEvents");

            // Only an explicit Hidden collapses the coming-events row to height 0. Null or any
            // other value gives it a star share of the space.
            if (ctHidden != null && ctHidden == InterfaceRestriction.Hidden)
                ExpanderContentComingEventsGridRow.Height = new GridLength(0);
            else
                ExpanderContentComingEventsGridRow.Height = new GridLength(1, GridUnitType.Star);

            // Missed calls need telephony (UseTapi) and a restriction that is Visible or null.
            // Traced cases: UseTapi true with null or Visible shows the row at star height.
            // Hidden, or null with UseTapi false, collapses it. Visible with UseTapi false, or any
            // other restriction value, leaves the row and visibility as the XAML defines them.
            var cmHidden = RestrictionController.EnableRestrictionChecks(ExpanderContentMissedCalls, ownerType, "ExpanderCalls");

            // The reminder row follows the same rule as coming events below: only Hidden collapses
            // it.
            var erHidden = RestrictionController.EnableRestrictionChecks(ExpanderContentReminder, ownerType, "ExpanderReminder");

            // show missed calls in 2nd row if UseTapi == true or restriction visible
            if ((cmHidden != null && cmHidden == InterfaceRestriction.Visible && _dataCollection.Configuration.UseTapi) || (cmHidden == null && _dataCollection.Configuration.UseTapi))
            {
                ExpanderContentMissedCalls.Visibility = Visibility.Visible;
                ExpanderContentMissedCallsGridRow.Height = new GridLength(1, GridUnitType.Star);
            }
            else if ((cmHidden != null && cmHidden == InterfaceRestriction.Hidden) || cmHidden == null)
            {
                ExpanderContentMissedCallsGridRow.Height = new GridLength(0);
                ExpanderContentMissedCalls.Visibility = Visibility.Collapsed;
            }

            // show reminder in 3rd row if restriction visible
            if (erHidden != null && erHidden == InterfaceRestriction.Hidden)
                ExpanderContentReminderGridRow.Height = new GridLength(0);
            else
                ExpanderContentReminderGridRow.Height = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Translation of the controls of the tab
        /// </summary>
        private void TranslateControls()
        {
            // Each button's Content must be a Grid whose second child is the label TextBlock. If a
            // cast or lookup throws, the exception is logged and every control after it keeps its
            // untranslated text.
            try
            {
                ((TextBlock)((Grid)ButtonCustomer.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCustomer");
                ((TextBlock)((Grid)ButtonSupplier.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSupplier");
                ((TextBlock)((Grid)ButtonArticle.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonArticle");
                ((TextBlock)((Grid)ButtonProcesses.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProcesses");
                ((TextBlock)((Grid)ButtonRessources.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRessources");
                ((TextBlock)((Grid)ButtonHistory.Content).Children[1]).Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonHistory");
                // The expander headers use the same keys as their restriction checks.
                ExpanderContentComingEvents.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderComingEvents");
                ExpanderContentMissedCalls.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderCalls");
                ExpanderContentReminder.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderReminder");
                ButtonEditProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
                ButtonEditProcess.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEditProcess");
                ButtonShowCalendar.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonShowCalendar");
                ButtonShowCalendar.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmployment");
                ButtonRecall.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRecall");
                ButtonRecall.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRecall");
                // Both empty-grid labels share one translation key.
                NoDataLabelComingEvents.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
                NoDataLabelMissedCalls.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The bindings are added to this control, so commands raised by buttons inside it find
        /// their handlers while routing up the tree.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding _commandBinding = new CommandBinding(CommandEditProcess, CommandEditProcessExecuted, CanEditProcess);
            this.CommandBindings.Add(_commandBinding);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding _commandBindingShow = new CommandBinding(CommandShowCalendar, CommandShowCalendarExecuted, CanShowAndEditProcess);
            this.CommandBindings.Add(_commandBindingShow);
            ButtonShowCalendar.Command = CommandShowCalendar;

            CommandBinding _commandCallMissedCall = new CommandBinding(CommandOpenCallingHandler, CommandOpenCallingHandlerExecuted, CanCallMissedCall);
            this.CommandBindings.Add(_commandCallMissedCall);
            ButtonRecall.Command = CommandOpenCallingHandler;
        }

        /// <summary>
        /// The calendar only needs the PROCESS/EDIT right; no grid selection is required.
        /// </summary>
        private void CanShowAndEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires exactly one selected upcoming process as well as the edit right. With zero
            // or several rows selected the edit button is disabled.
            e.CanExecute = DataGridComingEvents.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanCallMissedCall(object sender, CanExecuteRoutedEventArgs e)
        {
            // Calling back needs exactly one selected history row and telephony enabled in the
            // configuration.
            e.CanExecute = DataGridMissedCalls.SelectedItems.Count == 1 && _dataCollection.Configuration.UseTapi;
        }

        /// <summary>
        /// Each Uid carries the tab identifier that CommandOpenContentExecuted later passes to
        /// Main.OpenTab.
        /// </summary>
        private void InitializeButtons()
        {
            ButtonCustomer.Uid = TabManagerTabs.Customer.StringValue;
            ButtonSupplier.Uid = TabManagerTabs.Supplier.StringValue;
            ButtonArticle.Uid = TabManagerTabs.Article.StringValue;
            ButtonProcesses.Uid = TabManagerTabs.Process.StringValue;
            ButtonRessources.Uid = TabManagerTabs.Ressources.StringValue;
            ButtonHistory.Uid = TabManagerTabs.History.StringValue;
        }

        private void InitializeCommands()
        {
            CommandBinding _commandBindingCustomer = new CommandBinding(CommandOpenContentCustomer, CommandOpenContentExecuted, CanReadCustomer);
            this.CommandBindings.Add(_commandBindingCustomer);

            CommandBinding _commandBindingSupplier = new CommandBinding(CommandOpenContentSupplier, CommandOpenContentExecuted, CanReadSupplier);
            this.CommandBindings.Add(_commandBindingSupplier);

            CommandBinding _commandBindingArticle = new CommandBinding(CommandOpenContentArticle, CommandOpenContentExecuted, CanReadArticle);
            this.CommandBindings.Add(_commandBindingArticle);

            CommandBinding _commandBindingProcess = new CommandBinding(CommandOpenContentProcess, CommandOpenContentExecuted, CanReadProcess);
            this.CommandBindings.Add(_commandBindingProcess);

            // Without a CanExecute handler, WPF treats this command as executable, so the
            // resources button is not gated by any user right here.
            CommandBinding _commandBindingRessources = new CommandBinding(CommandOpenContentRessources, CommandOpenContentExecuted);
            this.CommandBindings.Add(_commandBindingRessources);

            CommandBinding _commandBindingHistory = new CommandBinding(CommandOpenContentHistory, CommandOpenContentExecuted, CanReadHistory);
            this.CommandBindings.Add(_commandBindingHistory);

            ButtonCustomer.Command = CommandOpenContentCustomer;
            ButtonSupplier.Command = CommandOpenContentSupplier;
            ButtonArticle.Command = CommandOpenContentArticle;
            ButtonProcesses.Command = CommandOpenContentProcess;
            ButtonRessources.Command = CommandOpenContentRessources;
            ButtonHistory.Command = CommandOpenContentHistory;
        }

        private void CanReadCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "READ");
        }

        private void CanReadSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "READ");
        }

        private void CanReadArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ");
        }

        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The process tab needs both the READ and the USEPROCESSTAB rights.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ") && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "USEPROCESSTAB");
        }

        private void CanReadHistory(object sender, CanExecuteRoutedEventArgs e)
        {
            // Either history right is enough: READ_ALL or READ_OWN.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "HISTORY", "READ_ALL") || UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "HISTORY", "READ_OWN");
        }

        private void CommandOpenContentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // OriginalSource is the clicked button, and its Uid from InitializeButtons names
                // the tab. A source that is not a Button, or an owner that is not Main, throws and
                // is only logged.
                string identif = ((Button)e.OriginalSource).Uid;
                ((Main)_owner).OpenTab(identif);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shared by all three expanders. GetRowIndex turns the expander's name into its grid row.
        /// Any failure is swallowed.
        /// </summary>
        private void ExpanderContent_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsInitialized)
                {
                    var rowIndex = GetRowIndex(e);

                    // set row height to auto
                    var converter = new GridLengthConverter();
                    // Auto shrinks the row to the collapsed expander's header, so the other
                    // star-sized rows take the freed space.
                    GridDashboardOverview.RowDefinitions[rowIndex].Height = (GridLength)converter.ConvertFromString("Auto");

                    // The stored flag is read back when the coming-events and missed-calls grids
                    // are set up, so a row reopens in the state the user left it.
                    if (rowIndex == 0)
                        _dataCollection.Configuration.ExpanderDashboardUserControlComingEventsIsExpanded = false;
                    else if (rowIndex == 1)
                        _dataCollection.Configuration.ExpanderDashboardUserControlMissedCallsIsExpanded = false;
                    else if (rowIndex == 2)
                        _dataCollection.Configuration.ExpanderDashboardUserControlReminderIsExpanded = false;
                }
            }
            catch { }
        }

        private void ExpanderContent_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var rowIndex = GetRowIndex(e);

                    // set row height to relative
                    var converter = new GridLengthConverter();
                    // A star height gives the expanded row an equal share with the other star rows
                    // again.
                    GridDashboardOverview.RowDefinitions[rowIndex].Height = (GridLength)converter.ConvertFromString("*");

                    if (rowIndex == 0)
                        _dataCollection.Configuration.ExpanderDashboardUserControlComingEventsIsExpanded = true;
                    else if (rowIndex == 1)
                        _dataCollection.Configuration.ExpanderDashboardUserControlMissedCallsIsExpanded = true;
                    else if (rowIndex == 2)
                        _dataCollection.Configuration.ExpanderDashboardUserControlReminderIsExpanded = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps an expander's name to its row in GridDashboardOverview: coming events 0, missed
        /// calls 1, reminder 2. An unrecognized name falls back to 0.
        /// </summary>
        private static int GetRowIndex(RoutedEventArgs e)
        {
            var rowIndex = 0;

            if (((Expander)e.OriginalSource).Name == "ExpanderContentComingEvents")
                rowIndex = 0;
            else if (((Expander)e.OriginalSource).Name == "ExpanderContentMissedCalls")
                rowIndex = 1;
            else if (((Expander)e.OriginalSource).Name == "ExpanderContentReminder")
                rowIndex = 2;

            return rowIndex;
        }

        /// <summary>
        /// Runs the edit command only when the double-click lands on an element inside a
        /// DataGridRow. Clicks on headers or on empty grid space do nothing.
        /// </summary>
        private void ExpanderContentComingEvents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.MouseDevice.DirectlyOver;

                if (dependencyObject != null && dependencyObject is FrameworkElement && (dependencyObject as FrameworkElement).FindAncestor<DataGridRow>() != null)
                    CommandEditProcess.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InitializeDataGridComingEvents()
        {
            try
            {
                DataGridComingEvents.Columns.Clear();
                // Columns are cleared first so they are never added twice. They are then rendered
                // from the configured process column set.
                DataGridControls.RenderDataGridColumns(DataGridComingEvents, _dataCollection.Configuration.ProcessColumns, true);

                //Expand
                ExpanderContentComingEvents.IsExpanded = _dataCollection.Configuration.ExpanderDashboardUserControlComingEventsIsExpanded;

                // Applied after setting IsExpanded, so the data load starts after the row state is
                // restored.
                FilterComingEvents();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs the query on a background task and returns at once; the grid updates later. The
        /// query is limited to rental, installation, manufacturing and charter processes whose
        /// variation is confirmation or order. The positional flags and null arguments are
        /// interpreted by ProcessSqlFilter.Filter.
        /// </summary>
        public void FilterComingEvents()
        {
            List<Process> comingEvents = null;

            if (_dataCollection != null)
                Task.Run(() =>
                {
                    int totalResult;
                    // get all processes
                    var processes = ProcessSqlFilter.Filter(_dataCollection,
                        null,
                        true,
                        true,
                        false,
                        true,
                        null,
                        null,
                        new List<ProcessType> 
                        { 
                            ProcessType.RentalProcess,
                            ProcessType.InstallationProcess, 
                            ProcessType.ManufacturingProcess,
                            ProcessType.CharterProcess
                        },
                        new List<ProcessVariation>
                        {
                            ProcessVariation.Confirmation,
                            ProcessVariation.Order
                        },
                        null, null, null, null, null, null, null, null, null, null, null, null,
                        0,
                        null, null, null, null, null, null, null, null,
                        out totalResult);

                    // Ascending by FirstWorkingDay, so the earliest upcoming process is listed
                    // first.
                    comingEvents = processes.OrderBy(p => p.FirstWorkingDay).ToList();

                    // The grid belongs to the UI thread, so the result is handed back through the
                    // Dispatcher before being assigned.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        DataGridComingEvents.ItemsSource = comingEvents;
                        DataGridComingEvents.Items.Refresh();
                    }));
                });
        }

        private void CommandShowCalendarExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A short splash screen covers building the employment overview. The finally block
            // stops the splash even if the constructor throws; in that case overviewHandler stays
            // null and nothing is shown.
            try
            {
                EmploymentOverviewHandler overviewHandler = null;

                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Short, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    overviewHandler = new EmploymentOverviewHandler(_dataCollection);
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false, null);
                }

                if (overviewHandler != null)
                {
                    overviewHandler.Owner = _owner;
                    // Show rather than ShowDialog, so the calendar window stays open alongside the
                    // dashboard.
                    overviewHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // CanEditProcess allows this only with exactly one selected row; the null check covers
            // a direct call with nothing selected.
            var process = (Process)DataGridComingEvents.SelectedItem;
            bool processLocked = false;

            try
            {
                if (process != null)
                {
                    Window handler = null;

                    // A process whose type value is LETTER opens in the letter handler; every
                    // other type uses the general process handler.
                    if(process.ProcessType.Value == "LETTER")
                        handler = new ProcessLetterHandler(_dataCollection, process);
                    else
                        handler = new ProcessHandler(_dataCollection, process);

                    handler.Owner = _owner;

                    // Both handler types are used through IStorableHandlerUserControl here. If the
                    // process is already locked, the dialog opens read-only with a translated
                    // notice and no lock is taken. Otherwise this control takes the lock and
                    // records that in processLocked.
                    if (_syncLogDao.ObjectIsLocked(process))
                        (handler as IxriNo.Visuals.Models.IStorableHandlerUserControl<Process>).EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    else
                    {
                        _syncLogDao.LockObject(process);
                        processLocked = true;
                    }

                    // ShowDialog blocks until the dialog closes, so the finally block releases the
                    // lock only after the user is done.
                    handler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Only a lock taken by this call is released, so a lock that was already held is
                // left in place.
                if (processLocked)
                    _syncLogDao.ReleaseObject(process);
            }
        } 
       
        private void InitializeDataGridMissedCalls()
        {
            try
            {
                DataGridMissedCalls.Columns.Clear();
                // Columns come from the configured history column set, cleared first so repeated
                // calls do not duplicate them.
                DataGridControls.RenderDataGridColumns(DataGridMissedCalls, _dataCollection.Configuration.HistoryColumns, true);
                ExpanderContentMissedCalls.IsExpanded = _dataCollection.Configuration.ExpanderDashboardUserControlMissedCallsIsExpanded;
                FilterMissedCalls();
            }
            catch { }
        }

        /// <summary>
        /// Unlike FilterComingEvents, this works synchronously on the calling thread over a new
        /// list built from _dataCollection.History. It keeps entries with one of four call actions
        /// (missed, incoming, outgoing, unanswered) whose user matches the current user by
        /// Hashcode, newest first. Entries lacking an action, an action value or a user are
        /// skipped.
        /// </summary>
        public void FilterMissedCalls()
        {
            // if connection for current database alive
            if (_dataCollection != null)
            {
                // init inbox list
                var noInbox = _dataCollection.History.ToList().Where(h => h.Action != null 
                    && h.Action.Value != null 
                    && (h.Action.Value == "MISSEDCALL" 
                        || h.Action.Value == "INCOMINGCALL" 
                        || h.Action.Value == "OUTGOINGCALL" 
                        || h.Action.Value == "UNANSWEREDCALL")
                    && h.PersonUser != null 
                    && h.PersonUser.Hashcode == _dataCollection.CurrentUser.Hashcode).OrderByDescending(h => h.DateTime).ToList();

                // Refresh forces the grid to redraw even if the same list instance is assigned
                // again.
                DataGridMissedCalls.ItemsSource = noInbox;
                DataGridMissedCalls.Items.Refresh();
            }
        }

        /// <summary>
        /// Dials the ContactVia value of the selected history entry. Nothing happens when no row is
        /// selected or the number is null or empty.
        /// </summary>
        private void CommandOpenCallingHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(DataGridMissedCalls.SelectedItem != null)
                {
                    History history = (History)DataGridMissedCalls.SelectedItem;

                    if (!String.IsNullOrEmpty(history.ContactVia))
                        CallingHandler.CallPhoneNumber(_owner, history.ContactVia);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ignores double-clicks on the scrollbar and reacts only inside a ListViewItem. It calls
        /// the Executed handler directly, so CanCallMissedCall's selection and UseTapi checks are
        /// not consulted on this path.
        /// </summary>
        private void DataGridMissedCalls_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.MouseDevice.DirectlyOver;

                if (dependencyObject != null && dependencyObject is FrameworkElement && (dependencyObject as FrameworkElement).FindAncestor<ScrollBar>() == null && (dependencyObject as FrameworkElement).FindAncestor<ListViewItem>() != null)
                    this.CommandOpenCallingHandlerExecuted(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
 
        #endregion Private Methods
    }
}
