/*
 * Shows reminders as a Gantt chart grouped by reminder category, with filters for period, status,
 * client, category, region, user group, user and search text. Initialize must be called once after
 * construction. It fills the filter lists, each with a placeholder entry for "none" at the top,
 * restores the last filter choices from the configuration and only then sets _isInitialized, which
 * RenderData requires. RenderData saves the current filters back to the configuration, fixes the
 * date range and calls CreateData, which filters the reminders in memory, groups them by category
 * and draws one row per reminder through RenderReminder. Date and period changes, commands and
 * context menu actions all end in RenderData, while the _filtering and _resetting flags suppress
 * the in-between renders when several controls are changed together.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using nGantt;
using nGantt.GanttChart;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ReminderGanttUserControl.xaml
    /// </summary>
    public partial class ReminderGanttUserControl : UserControl
    {
        #region Globale Variablen
        /// <summary>
        /// Routed commands that HandleCommandBindings binds to handlers on this control and assigns
        /// to the matching buttons; CommandNewReminder can also be reached with Ctrl+N.
        /// </summary>
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandReset = new RoutedCommand();
        public RoutedCommand CommandNewReminder = new RoutedCommand();
        public RoutedCommand CommandGetReminder = new RoutedCommand();
        public RoutedCommand CommandChangeTimeBackwards = new RoutedCommand();
        public RoutedCommand CommandChangeTimeForwards = new RoutedCommand();

        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// True only while CommandResetExecuted clears the filters, so
        /// ComboBoxPeriod_SelectionChanged ignores the null selection that the reset sets.
        /// </summary>
        private bool _resetting;
        /// <summary>
        /// True while both date pickers are changed together, so the render that each picker change
        /// would start is skipped and the caller renders once afterwards.
        /// </summary>
        private bool _filtering;

        /// <summary>
        /// Range used by CreateData: RenderData sets it from the date pickers with the end moved to
        /// 23:59:59, and RenderGeneral may narrow it to 06:00–22:00 of a single day.
        /// </summary>
        private DateTime _startDate { get; set; }
        private DateTime _endDate { get; set; }
        private string _filterText { get; set; }
        /// <summary>
        /// Set on the last line of Initialize; until then RenderData and the auto-refresh handlers
        /// do nothing.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Context menu entries handed to the Gantt control; InitializeGanttControl adds Edit and
        /// Delete to the task menu.
        /// </summary>
        private ObservableCollection<ContextMenuItem> _ganttTaskContextMenuItems = new ObservableCollection<ContextMenuItem>();
        private ObservableCollection<GroupContextMenuItem> _groupContextMenuItems = new ObservableCollection<GroupContextMenuItem>();
        /// <summary>
        /// Hashcode of the placeholder category put at the top of the category filter; the saved
        /// selection stores it like any real hashcode, so Initialize can add the placeholder back
        /// when restoring.
        /// </summary>
        private const string NO_REMINDER_CATEGORY_HASHCODE = "noremindercategory";
        /// <summary>
        /// Context menus whose commands CleanUpGarbage clears before emptying this list.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();
        private ReminderCategory _noReminderCategory;

        /// <summary>
        /// Same placeholder scheme as the category filter, here for reminders without a region
        /// (Assignment).
        /// </summary>
        private const string NO_REGION_HASHCODE = "noregion";
        private Assignment _noRegion;

        /// <summary>
        /// Same placeholder scheme, for reminders assigned to no user group.
        /// </summary>
        private const string NO_USER_GROUP_HASHCODE = "nousergroup";
        private PersonUserGroup _noPersonUserGroup;

        /// <summary>
        /// Same placeholder scheme, for reminders assigned to no user.
        /// </summary>
        private const string NO_USER_HASHCODE = "nouser";
        private PersonUser _noPersonUser;

        /// <summary>
        /// Brushes built once in InitializeGanttControl; RenderReminder picks orange, blue, gray or
        /// red from them by reminder status.
        /// </summary>
        private BrushConverter _brushConverter;
        private Brush _orangeBrush;
        private Brush _blueBrush;
        private Brush _grayBrush;
        private Brush _grayLightBrush;
        private Brush _greenBrush;
        private Brush _yellowBrush;
        private Brush _redBrush;
        private Brush _purpleblueBrush;
        private Brush _peachOrangeBrush;

        private Brush _greenLightBrush;
        private Brush _blackLightBrush;
        private Brush _blackLightBrush2;
        private Brush _purpleblueLightBrush;
        private Brush _blueLightBrush;
        private Brush _transparentBrush;
        private Brush _alertBrush;

        /// <summary>
        /// Last values taken from the date pickers by their change handlers.
        /// </summary>
        private DateTime? _currentStartDateTime = null;
        private DateTime? _currentEndDateTime = null;
        #endregion

        /// <summary>
        /// Only loads the XAML; Initialize must be called before the control is used, since
        /// filters, commands and the Gantt control are set up there.
        /// </summary>
        public ReminderGanttUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order of steps matters: texts and commands come first, the Gantt control is prepared
        /// before anything can render, and every filter list gets its ItemsSource before a saved
        /// selection is applied to it. Selecting the default period below does not render yet,
        /// because RenderData returns early until _isInitialized is set at the end.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            TranslateControls();

            HandleCommandBindings();

            //initialisiere Gantt

            InitializeGanttControl();

            //befülle ComboBoxes
            this.ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDatesWithEmptyEntry();
            // Default period; selecting it moves the date pickers, but no render happens while
            // Initialize is still running.
            this.ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus1Plus7;

            #region ComboBox Client
            // Only the current user's clients are offered as choices.
            var clients = GetClientsForPersonUser();
            this.ComboBoxFilterClient.ItemsSource = clients;
            #endregion

            #region ComboBoxFilterReminderCategory
            List<ReminderCategory> reminderCategories = DataCollection.CurrentInstance.ReminderCategories.OrderBy(rc => rc.Name).ToList();
            // The placeholder is created here rather than taken from the data collection;
            // selecting it keeps reminders that have no category (see CreateData).
            _noReminderCategory = new ReminderCategory { Hashcode = NO_REMINDER_CATEGORY_HASHCODE, Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoCategory") };
            // Inserted at index 0, so it comes ahead of the categories, which are sorted by name.
            reminderCategories.Insert(0, _noReminderCategory);

            this.ComboBoxFilterReminderCategory.ItemsSource = reminderCategories;
            #endregion

            #region ComboBoxFilterRegion
            List<Assignment> regions = DataCollection.CurrentInstance.Assignments.OrderBy(rc => rc.Name).ToList();
            // Region placeholder, inserted at the top in the same way as the category one.
            _noRegion = new Assignment { Hashcode = NO_REGION_HASHCODE, Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoRegion") };
            regions.Insert(0, _noRegion);

            this.ComboBoxFilterRegion.ItemsSource = regions;
            #endregion

            #region ComboBox UserGroup
            var personUserGroups = DataCollection.CurrentInstance.PersonUserGroups.OrderBy(pug => pug.Name).ToList();
            // User group placeholder, inserted at the top in the same way.
            _noPersonUserGroup = new PersonUserGroup { Hashcode = NO_USER_GROUP_HASHCODE, Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoUserGroup") };
            personUserGroups.Insert(0, _noPersonUserGroup);

            this.ComboBoxFilterUserGroup.ItemsSource = personUserGroups;
            #endregion

            #region ComboBox User
            var personsUser = DataCollection.CurrentInstance.PersonUser.OrderBy(pu => pu.Name).ToList();
            // The user placeholder carries its text in Lastname, the field CreateData compares to
            // recognise it.
            _noPersonUser = new PersonUser { Hashcode = NO_USER_HASHCODE, Lastname = _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoUser") };
            personsUser.Insert(0, _noPersonUser);

            this.ComboBoxFilterUser.ItemsSource = personsUser;

            #endregion

            //resette Filter auf letzte verwendete Filter
            if (_dataCollection.Configuration.ReminderGanttUserControlFilterShowDone != null)
            {
                // Saved filter values are applied only when present, so without them the XAML
                // defaults stay.
                CheckBoxShowDone.IsChecked = _dataCollection.Configuration.ReminderGanttUserControlFilterShowDone;
            }

            if (_dataCollection.Configuration.ReminderGanttUserControlFilterShowRejected != null)
            {
                CheckBoxShowRejected.IsChecked = _dataCollection.Configuration.ReminderGanttUserControlFilterShowRejected;
            }

            if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterClientSelected != null)
            {
               // Saved selections are lists of hashcodes; the data collection turns them back into
               // objects.
               var newClients = _dataCollection.GetClient(_dataCollection.Configuration.ReminderGanttUsercontrolFilterClientSelected);
                ComboBoxFilterClient.SelectedItems = newClients;
            }

            if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterReminderCategorySelected != null)
            {
                var newReminderCategories = _dataCollection.GetReminderCategory(_dataCollection.Configuration.ReminderGanttUsercontrolFilterReminderCategorySelected);
                // The placeholder was built in this method and is not part of the data
                // collection's categories, so it is added back by hand when its hashcode was
                // saved.
                if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterReminderCategorySelected.Contains(NO_REMINDER_CATEGORY_HASHCODE))
                {
                    newReminderCategories.Add(_noReminderCategory);
                }

                this.ComboBoxFilterReminderCategory.SelectedItems = newReminderCategories;
            }

            if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterRegionSelected != null)
            {
                var newRegions = _dataCollection.GetAssignment(_dataCollection.Configuration.ReminderGanttUsercontrolFilterRegionSelected);
                // Same restore step for the region placeholder; the user group and user restores
                // below repeat it.
                if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterRegionSelected.Contains(NO_REGION_HASHCODE))
                {
                    newRegions.Add(_noRegion);
                }

                this.ComboBoxFilterRegion.SelectedItems = newRegions;
            }

            if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserGroupSelected != null)
            {
                var newPersonUserGroup = _dataCollection.GetPersonUserGroup(_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserGroupSelected);
                if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserGroupSelected.Contains(NO_USER_GROUP_HASHCODE))
                {
                    newPersonUserGroup.Add(_noPersonUserGroup);
                }

                this.ComboBoxFilterUserGroup.SelectedItems = newPersonUserGroup;
            }

            if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserSelected != null)
            {
                var newPersonUser = _dataCollection.GetPersonUser(_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserSelected);
                if (_dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserSelected.Contains(NO_USER_HASHCODE))
                {
                    newPersonUser.Add(_noPersonUser);
                }

                this.ComboBoxFilterUser.SelectedItems = newPersonUser;
            }

            // The refresh interval is taken from the ProcessScreenEmploymentTimerTickSeconds
            // setting.
            NumericUpDownAutoRefreshInterval.Value = _dataCollection.Configuration.ProcessScreenEmploymentTimerTickSeconds;

            // An existing auto-refresh setting drives the checkbox; without one, the checkbox's
            // current state is written to the configuration instead. The Checked and Unchecked
            // handlers only save once _isInitialized is set, so this step does not write back
            // through them.
            if (_dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh.HasValue)
            {
                CheckBoxAutoRefresh.IsChecked = _dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh;
            }
            else
            {
                _dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh = CheckBoxAutoRefresh.IsChecked;
            }

            // Focus goes to the search box so the user can type a term and press Return at once.
            TextBoxSearchUserControl.TextBoxSearch.Focus();
            // From here on RenderData and the auto-refresh handlers take effect.
            _isInitialized = true;
        }

        /// <summary>
        /// Fills labels, check boxes, tool tips and button texts from the translation collection by
        /// key.
        /// </summary>
        private void TranslateControls()
        {
            LabelFirstDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormFirstDay");
            LabelLastDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormLastDay");

            // The translation keys name the 06:00–22:00 window that RenderGeneral applies.
            CheckBoxShowOnlyFrom0600Until2000.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxShowOnlyFrom0600Until2200");
            CheckBoxShowOnlyFrom0600Until2000.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowOnlyFrom0600Until2200");

            TextBoxSearchUserControl.TranslateControls(_dataCollection);

            LabelLegendOpen.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegendRemindersOpen");
            LabelLegendInProgress.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegendRemindersInProgress");

            CheckBoxShowDone.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxRemindersShowDone");
            CheckBoxShowRejected.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxRemindersShowRejected");

            ComboBoxFilterClient.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterForClient");
            ComboBoxFilterReminderCategory.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterForReminderCategory");
            ComboBoxFilterRegion.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterForRegion");
            ComboBoxFilterUserGroup.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterForUserGroup");
            ComboBoxFilterUser.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterForUser");

            CheckBoxAutoRefresh.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxAutoRefresh");
            CheckBoxAutoRefresh.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefresh");
            NumericUpDownAutoRefreshInterval.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefreshInterval");

            ButtonNewReminder.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNewReminder");
            ButtonNewReminder.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipNewReminderGantt");

            ButtonGetReminder.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonGetReminder");
            ButtonGetReminder.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGetReminderGantt");

            ButtonChangeTimeBackwards.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonChangeTimeBackwards");
            ButtonChangeTimeBackwards.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipChangeTimeBackwards");

            ButtonChangeTimeForwards.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonChangeTimeForwards");
            ButtonChangeTimeForwards.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipChangeTimeForwards");

            GanttControl.SliderToolTipImage.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGanttZoomInfo");
        }

        /// <summary>
        /// Returns the clients of the current user's PersonClients in their stored order; used both
        /// as the client list and as the default client filter in CreateData.
        /// </summary>
        private static List<Client> GetClientsForPersonUser()
        {
            var clients = new List<Client>();

            foreach (PersonClient personClient in DataCollection.CurrentInstance.CurrentUser.PersonClients)
            {
                clients.Add(personClient.Client);
            }
            return clients;
        }

        /// <summary>
        /// Binds each routed command to its handler on this control and gives it to its button; the
        /// search box KeyDown handler added here is removed again in
        /// EmploymentUserControl_Unloaded.
        /// </summary>
        private void HandleCommandBindings()
        {
            //Return in Textbox
            TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;

            var CommandBindingSearch = new CommandBinding(CommandSearch, CommandSearchExecuted);
            CommandBindings.Add(CommandBindingSearch);
            ButtonSearch.Command = CommandSearch;
            var CommandBindingReset = new CommandBinding(CommandReset, CommandResetExecuted);
            CommandBindings.Add(CommandBindingReset);
            ButtonReset.Command = CommandReset;

            var CommandBindingNewReminder = new CommandBinding(CommandNewReminder, CommandNewReminder_Executed);
            CommandBindings.Add(CommandBindingNewReminder);
            // Ctrl+N opens a new reminder while focus is inside this control.
            KeyGesture kgNew = new KeyGesture(Key.N, ModifierKeys.Control);
            InputBinding ibNew = new InputBinding(CommandNewReminder, kgNew);
            InputBindings.Add(ibNew);
            ButtonNewReminder.Command = CommandNewReminder;

            var CommandBindingGetReminder = new CommandBinding(CommandGetReminder, CommandGetReminder_Executed);
            CommandBindings.Add(CommandBindingGetReminder);
            ButtonGetReminder.Command = CommandGetReminder;

            var CommandBindingChangeTimeBackwards = new CommandBinding(CommandChangeTimeBackwards, CommandChangeTimeBackwards_Executed);
            CommandBindings.Add(CommandBindingChangeTimeBackwards);
            ButtonChangeTimeBackwards.Command = CommandChangeTimeBackwards;

            var CommandBindingChangeTimeForwards = new CommandBinding(CommandChangeTimeForwards, CommandChangeTimeForwards_Executed);
            CommandBindings.Add(CommandBindingChangeTimeForwards);
            ButtonChangeTimeForwards.Command = CommandChangeTimeForwards;
        }

        /// <summary>
        /// Return in the search box re-renders with the current filters and then puts focus back
        /// into the box.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    RenderData();
                    TextBoxSearchUserControl.TextBoxSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region CommandBindings
        /// <summary>
        /// Search button: renders with the current filters; errors are logged, not shown.
        /// </summary>
        private void CommandSearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears every filter to its default and then picks the default period again. The period
        /// is cleared while _resetting is true, so its handler ignores the null. The final
        /// selection is made after _resetting is false, so the handler sets both dates and renders
        /// once.
        /// </summary>
        private void CommandResetExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _resetting = true;
            this.ComboBoxPeriod.SelectedItem = null;
            TextBoxSearchUserControl.TextBoxSearch.Text = null;
            CheckBoxShowDone.IsChecked = true;
            CheckBoxShowRejected.IsChecked = true;
            // An empty selection means no filter in CreateData: all of the user's clients and
            // every category, region, group and user pass.
            ComboBoxFilterClient.SelectedItems = new List<Client>();
            ComboBoxFilterReminderCategory.SelectedItems = new List<ReminderCategory>();
            ComboBoxFilterRegion.SelectedItems = new List<Assignment>();
            ComboBoxFilterUserGroup.SelectedItems = new List<PersonUserGroup>();
            ComboBoxFilterUser.SelectedItems = new List<PersonUser>();
            _resetting = false;

            this.ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus1Plus7;
        }

        /// <summary>
        /// Opens the new-reminder dialog modally and re-renders only if it reports Saved; the
        /// splash screen is stopped in every case.
        /// </summary>
        private void CommandNewReminder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var newReminder = new NewReminderHandler(_owner, _dataCollection, ReminderType.Reminder, null, null)
                {
                    Owner = this._owner,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                newReminder.ShowDialog();
                if (newReminder.Saved) { RenderData(); }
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
        /// Command handler, hence async void. The splash screen stays up while the calendar sync is
        /// awaited and is stopped in finally. A false result shows the calendar error popup, but
        /// the chart is re-rendered either way.
        /// </summary>
        private async void CommandGetReminder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.General);
                bool onSuccess =  await CyraRex.Controller.ReminderController.SynchronizeRemindersCalendar();

                if (!onSuccess)
                {
                    IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this._owner, DataCollection.CurrentInstance, DataCollection.CurrentInstance.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
                }

                RenderData();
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
        /// Pulls calendar entries into reminders for every category with UseMicrosoftCalendar set.
        /// Each category has its own try, so a failure is logged, shows the error popup and the
        /// loop goes on with the next category. The service call gets all categories, all
        /// reminders, the reminders of that category and a limit of 9999.
        /// </summary>
        public static async Task SynchronizeRemindersCalendar(Window owner)
        {
            int limit = 9999;

            var reminderCategoriesWithMicrosoftCalendar = DataCollection.CurrentInstance.ReminderCategories.Where(rc => rc.UseMicrosoftCalendar == true).ToList();

            foreach (var reminderCategory in reminderCategoriesWithMicrosoftCalendar)
            {
                try
                {
                    // The ToList snapshots are taken inside the loop, once for each category.
                    var reminderCategories = DataCollection.CurrentInstance.ReminderCategories.ToList();
                    var reminders = DataCollection.CurrentInstance.Reminders.ToList();
                    var filteredReminders = DataCollection.CurrentInstance.Reminders.Where(r => r.ReminderCategory == reminderCategory).ToList();

                    var client = new MicrosoftCalendarServiceController(reminderCategory.ClientId, reminderCategory.ClientSecretDecrypted, reminderCategory.TenantId);
                    await client.SyncRemindersFromCalendarAsync(reminderCategory.UserAccount, reminderCategory.CalendarName, reminderCategories, reminders, filteredReminders, limit);
                }
                catch (Exception ex)
                {
                    ex.Log();
                    IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(owner, DataCollection.CurrentInstance, DataCollection.CurrentInstance.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
                }
            }
        }

        /// <summary>
        /// Moves both dates back by 7 days, so a range from day 10 to day 17 becomes day 3 to day
        /// 10. _filtering is set while the pickers change, so their handlers do not render a
        /// half-moved range, and a single render follows. If either date is empty nothing moves,
        /// and RenderData then returns early.
        /// </summary>
        private void CommandChangeTimeBackwards_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _filtering = true;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.General);
                DateTime? startDate = DatePickerStart.SelectedDate;
                DateTime? endDate = DatePickerEnd.SelectedDate;

                if (startDate.HasValue && endDate.HasValue)
                {
                    DatePickerStart.SelectedDate = startDate.Value.AddDays(-7);
                    DatePickerEnd.SelectedDate = endDate.Value.AddDays(-7);
                }
                _filtering = false;
                RenderData();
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
        /// Mirror of the backward shift: both dates move 7 days forward under the same _filtering
        /// guard, followed by one render.
        /// </summary>
        private void CommandChangeTimeForwards_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                _filtering = true;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.General);
                DateTime? startDate = DatePickerStart.SelectedDate;
                DateTime? endDate = DatePickerEnd.SelectedDate;

                if (startDate.HasValue && endDate.HasValue)
                {
                    DatePickerStart.SelectedDate = startDate.Value.AddDays(7);
                    DatePickerEnd.SelectedDate = endDate.Value.AddDays(7);
                }
                _filtering = false;
                RenderData();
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

        /// <summary>
        /// Prepares the Gantt control: translated month and day names, user selection, the task
        /// context menu and the brushes used by RenderReminder. Month and day names are assigned
        /// through the nGanttGeneralController type, not on this chart instance.
        /// </summary>
        private void InitializeGanttControl()
        {

            // Months are keyed from 0, so January is 0 and December is 11.
            var months = new Dictionary<int, string>();
            months.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("January"));
            months.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("February"));
            months.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("March"));
            months.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("April"));
            months.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("May"));
            months.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("June"));
            months.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("July"));
            months.Add(7, _dataCollection.Configuration.TranslationCollection.GetTranslation("August"));
            months.Add(8, _dataCollection.Configuration.TranslationCollection.GetTranslation("September"));
            months.Add(9, _dataCollection.Configuration.TranslationCollection.GetTranslation("October"));
            months.Add(10, _dataCollection.Configuration.TranslationCollection.GetTranslation("November"));
            months.Add(11, _dataCollection.Configuration.TranslationCollection.GetTranslation("December"));


            // Days are keyed from 0 for Sunday to 6 for Saturday, the same numbering as
            // System.DayOfWeek.
            var days = new Dictionary<int, string>();
            days.Add(0, _dataCollection.Configuration.TranslationCollection.GetTranslation("SundayShort"));
            days.Add(1, _dataCollection.Configuration.TranslationCollection.GetTranslation("MondayShort"));
            days.Add(2, _dataCollection.Configuration.TranslationCollection.GetTranslation("TuesdayShort"));
            days.Add(3, _dataCollection.Configuration.TranslationCollection.GetTranslation("WednesdayShort"));
            days.Add(4, _dataCollection.Configuration.TranslationCollection.GetTranslation("ThursdayShort"));
            days.Add(5, _dataCollection.Configuration.TranslationCollection.GetTranslation("FridayShort"));
            days.Add(6, _dataCollection.Configuration.TranslationCollection.GetTranslation("SaturdayShort"));

            nGantt.nGanttGeneralController.MonthNames = months;
            nGantt.nGanttGeneralController.DayNames = days;

            GanttControl.AllowUserSelection = true;
            // The handler attached here is empty, so selecting a row area has no effect beyond the
            // selection itself.
            GanttControl.GanttRowAreaSelected += ganttControl1_GanttRowAreaSelected;

            // Each item gets its click action, a rights check and its translated text.
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(EditClicked, CanEdit, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit")));
            _ganttTaskContextMenuItems.Add(new ContextMenuItem(DeleteClicked, CanDelete, _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete")));

            GanttControl.GanttTaskContextMenuItems = _ganttTaskContextMenuItems;
            GanttControl.GroupContextMenuItems = _groupContextMenuItems;
            GanttControl.ZoomTranslation = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridZoom");

            // Colours are hex strings whose first byte is alpha when eight digits are given: the
            // #77, #33 and #AA brushes are partly transparent and #00FFFFFF is fully transparent.
            // The six-digit #FAC89B has no alpha byte and is opaque.
            _brushConverter = new BrushConverter();
            _orangeBrush = (Brush)_brushConverter.ConvertFromString("#FFFFC900");
            _blueBrush = (Brush)_brushConverter.ConvertFromString("#FF83D0E4");
            _grayBrush = (Brush)_brushConverter.ConvertFromString("#77CCCCCC");
            _grayLightBrush = (Brush)_brushConverter.ConvertFromString("#33CCCCCC");
            _purpleblueBrush = (Brush)_brushConverter.ConvertFromString("#FF9698E3");

            _greenBrush = (Brush)_brushConverter.ConvertFromString("#FF96E39B");
            _yellowBrush = (Brush)_brushConverter.ConvertFromString("#FFFAF09B");
            _redBrush = (Brush)_brushConverter.ConvertFromString("#FFFA9B9D");
            _peachOrangeBrush = (Brush)_brushConverter.ConvertFromString("#FAC89B");
            _purpleblueLightBrush = (Brush)_brushConverter.ConvertFromString("#AA9698E3");

            _greenLightBrush = (Brush)_brushConverter.ConvertFromString("#AA96E3E2");
            _blackLightBrush = (Brush)_brushConverter.ConvertFromString("#AA181818");
            _blackLightBrush2 = (Brush)_brushConverter.ConvertFromString("#AA888888");
            _blueLightBrush = (Brush)_brushConverter.ConvertFromString("#AA9BDEFF");
            _transparentBrush = (Brush)_brushConverter.ConvertFromString("#00FFFFFF");
            _alertBrush = (Brush)_brushConverter.ConvertFromString("#FFFF0000");
        }

        #region ContextMenuProzeduren
        /// <summary>
        /// Ignores which tasks are selected; the result depends only on the current user's REMINDER
        /// right for EDIT.
        /// </summary>
        private bool CanEdit(List<GanttTask> selectedGanttTasks)
        {
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
        }

        /// <summary>
        /// Same as CanEdit, but checks the DELETE right.
        /// </summary>
        private bool CanDelete(List<GanttTask> selectedGanttTasks)
        {
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "DELETE");
        }

        /// <summary>
        /// Edits only the first selected task, and only if its Item is a Reminder; the chart is
        /// re-rendered only when the dialog saved.
        /// </summary>
        private void EditClicked(List<GanttTask> ganttTask)
        {
            try
            {
                if (ganttTask != null && ganttTask.Count > 0)
                {
                    var reminder = ganttTask[0].Item as Reminder;
                    if (reminder != null)
                    {
                        var editReminderHandler = new NewReminderHandler(this._owner, _dataCollection, reminder) { Owner = _owner };
                        editReminderHandler.ShowDialog();

                        if (editReminderHandler.Saved) { RenderData(); }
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
        /// Deletes all selected reminders after one confirmation. They are first stored with status
        /// Done, then stored again flagged IsDeleted, removed from the in-memory collection, and
        /// the chart is re-rendered. Calendar entries are deleted only afterwards, so a calendar
        /// failure is logged and reported per reminder but leaves the local deletion in place.
        /// </summary>
        private async void DeleteClicked(List<GanttTask> ganttTask)
        {
            try
            {
               var onSuccessMessageBoxDelete = PopupControls.DialogueDeleteObject(this._owner, _dataCollection.Configuration, OwnerType.Reminder.DisplayName);

                if (onSuccessMessageBoxDelete == MessageBoxResult.OK)
                {
                    var reminders = new List<Reminder>();
                    // Tasks whose Item is not a Reminder are skipped.
                    foreach (var task in ganttTask)
                    {
                        if (task.Item is Reminder)
                        {
                            reminders.Add((Reminder)task.Item);
                        }
                    }

                    foreach (var reminder in reminders)
                    {
                        reminder.ReminderStatus = ReminderStatus.Done;
                    }

                    StoringProcessor.HandleStorable(reminders);

                    foreach (var reminder in reminders)
                    {
                        reminder.IsDeleted = true;
                    }

                    StoringProcessor.HandleStorable(reminders);

                    _dataCollection.Reminders.Remove(reminders);
                    RenderData();

                    foreach (Reminder reminder in reminders)
                    {
                        // Only reminders in a calendar-linked category that also have a CalendarId
                        // have an entry to delete.
                        if (reminder.ReminderCategory != null && reminder.ReminderCategory.UseMicrosoftCalendar == true)
                        {
                            try
                            {
                                var client = new MicrosoftCalendarServiceController(reminder.ReminderCategory.ClientId, reminder.ReminderCategory.ClientSecretDecrypted, reminder.ReminderCategory.TenantId);

                                if (!string.IsNullOrEmpty(reminder.CalendarId))
                                {
                                    await client.DeleteCalendarEntryAsync(reminder.ReminderCategory.UserAccount, reminder.CalendarId);
                                }
                            }
                            catch (Exception ex)
                            {
                                ex.Log();
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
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
        #endregion

        /// <summary>
        /// Subscribed in InitializeGanttControl but has no body.
        /// </summary>
        private void ganttControl1_GanttRowAreaSelected(object sender, PeriodEventArgs e)
        {
        }

        /// <summary>
        /// Main refresh entry point. It does nothing until Initialize has finished, while
        /// _filtering is set, or while either date picker is empty. Otherwise it saves the filter
        /// state to the configuration, so the next Initialize restores it, fixes the date range and
        /// calls CreateData. The splash screen is stopped in finally even when rendering fails.
        /// </summary>
        public void RenderData()
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.General, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                if (!_filtering && _isInitialized)
                {
                    if (DatePickerStart.SelectedDate.HasValue)
                    {
                        if (DatePickerEnd.SelectedDate.HasValue)
                        {
                            _dataCollection.Configuration.ReminderGanttUserControlFilterShowDone = CheckBoxShowDone.IsChecked.Value;
                            _dataCollection.Configuration.ReminderGanttUserControlFilterShowRejected = CheckBoxShowRejected.IsChecked.Value;
                            // Selections are saved as hashcode lists, which is why each
                            // placeholder needs its own fixed hashcode.
                            _dataCollection.Configuration.ReminderGanttUsercontrolFilterClientSelected = ComboBoxFilterClient.SelectedItems != null ? ComboBoxFilterClient.SelectedItems.Cast<Client>().Select(s => s.Hashcode).ToList() : null;
                            _dataCollection.Configuration.ReminderGanttUsercontrolFilterReminderCategorySelected = ComboBoxFilterReminderCategory.SelectedItems != null ? ComboBoxFilterReminderCategory.SelectedItems.Cast<ReminderCategory>().Select(s => s.Hashcode).ToList() : null;
                            _dataCollection.Configuration.ReminderGanttUsercontrolFilterRegionSelected = ComboBoxFilterRegion.SelectedItems != null ? ComboBoxFilterRegion.SelectedItems.Cast<Assignment>().Select(s => s.Hashcode).ToList() : null;
                            _dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserGroupSelected = ComboBoxFilterUserGroup.SelectedItems != null ? ComboBoxFilterUserGroup.SelectedItems.Cast<PersonUserGroup>().Select(s => s.Hashcode).ToList() : null;
                            _dataCollection.Configuration.ReminderGanttUsercontrolFilterPersonUserSelected = ComboBoxFilterUser.SelectedItems != null ? ComboBoxFilterUser.SelectedItems.Cast<PersonUser>().Select(s => s.Hashcode).ToList() : null;

                            _startDate = DatePickerStart.SelectedDate.Value;
                            _endDate = DatePickerEnd.SelectedDate.Value;
                            // The end moves to 23:59:59 so that reminders later on the last day
                            // still pass the date filter; a reminder at 15:30 on that day would
                            // otherwise fall outside an end of 00:00.
                            _endDate = new DateTime(_endDate.Year, _endDate.Month, _endDate.Day, 23, 59, 59);
                            _filterText = TextBoxSearchUserControl.TextBoxSearch.Text;

                            CreateData();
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
                SplashScreenFactory.StopSplashScreen(true, this._owner);
            }
        }

        /// <summary>
        /// Clears the chart and sets its time axis. When the 06:00–22:00 box is checked and the
        /// range covers a single day, the range is narrowed: start 00:00 and end 23:59:59 of that
        /// day become 06:00 and 22:00. Ranges spanning several days stay unchanged. CreateData
        /// calls this before filtering, so reminders outside the narrowed window are also left out.
        /// </summary>
        private void RenderGeneral()
        {
            if (CheckBoxShowOnlyFrom0600Until2000 != null)
            {
                // The default value is 'false'. Therefore, if only the checkbox is checked and not null, then we are here.
                if (CheckBoxShowOnlyFrom0600Until2000.IsChecked.GetValueOrDefault() && this._startDate.Date == this._endDate.Date)
                {
                    if (CheckBoxShowOnlyFrom0600Until2000.IsChecked.GetValueOrDefault())
                    {
                        _startDate = new DateTime(_startDate.Year, _startDate.Month, _startDate.Day, 06, 00, 00);
                        _endDate = new DateTime(_endDate.Year, _endDate.Month, _endDate.Day, 22, 00, 00);
                    }
                }
            }

            GanttControl.ClearGantt();
            GanttControl.Initialize(_startDate, _endDate);
        }

        /// <summary>
        /// Builds the chart contents. RenderGeneral resets the axis, then the reminders are
        /// filtered in a fixed order: date range, Done, Rejected, client, category, region, user
        /// group, user and search text. They are then sorted and drawn in one expandable group per
        /// category.
        /// </summary>
        private void CreateData()
        {
            var res = this.GanttControl.SelectedGroups;
            var res2 = this.GanttControl.SelectedItems;

            RenderGeneral();
            // An unnamed group with one blank row is created before any category group.
            var rowGroup = GanttControl.CreateGanttRowGroup(null);
            var row = GanttControl.CreateGanttRow(rowGroup, string.Empty, string.Empty, null);

            List<Reminder> reminders = new List<Reminder>();

            // The SQL filter runs on the data collection before its Reminders are read.
            ReminderSqlFilter.Filter(_dataCollection);
            reminders = _dataCollection.Reminders.ToList();

            // Uses _startDate and _endDate as RenderGeneral left them, so a narrowed single-day
            // window also limits which reminders are shown.
            reminders = reminders.Where(r => r.Date >= _startDate && r.Date <= _endDate).ToList();

            if (CheckBoxShowDone.IsChecked == false)
            {
                reminders = reminders.Where(r => r.ReminderStatus != ReminderStatus.Done).ToList();
            }

            if (CheckBoxShowRejected.IsChecked == false)
            {
                reminders = reminders.Where(r => r.ReminderStatus != ReminderStatus.Rejected).ToList();
            }


            // The client filter always applies: with no selection it uses the current user's
            // clients, so reminders of other clients are never shown.
            var clients = GetClientsForPersonUser();

            if (ComboBoxFilterClient.SelectedItems != null && ComboBoxFilterClient.SelectedItems.Cast<object>().Any())
            {
                clients = ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList();
            }

            reminders = reminders.Where(r => clients.Contains(r.Client)).ToList();


            // For category, region, user group and user, an empty selection means no filter. With
            // a selection, reminders whose value is selected are kept, and if the placeholder is
            // selected, reminders with no value are appended after them. Selecting category A and
            // the placeholder on r1 (A), r2 (no category) and r3 (B) leaves r1 and r2.
            if (this.ComboBoxFilterReminderCategory.SelectedItems != null && this.ComboBoxFilterReminderCategory.SelectedItems.Cast<object>().Any())
            {
                List<ReminderCategory> reminderCategories = this.ComboBoxFilterReminderCategory.SelectedItems.Cast<ReminderCategory>().ToList();

                var reminderCategoryEmpty = new List<Reminder>();

                // The placeholder is recognised by its translated name, not by its hashcode.
                if (reminderCategories.Any(r => r.Name == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoCategory")))
                {
                    reminderCategoryEmpty = reminders.Where(r => r.ReminderCategory == null || r.ReminderCategory.Name == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoCategory")).ToList();
                }

                reminders = reminders.Where(r => reminderCategories.Contains(r.ReminderCategory)).ToList();
                reminders.AddRange(reminderCategoryEmpty);
            }

            if (this.ComboBoxFilterRegion.SelectedItems != null && this.ComboBoxFilterRegion.SelectedItems.Cast<object>().Any())
            {
                List<Assignment> regions = this.ComboBoxFilterRegion.SelectedItems.Cast<Assignment>().ToList();
                var regionEmpty = new List<Reminder>();

                if (regions.Any(r => r.Name == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoRegion")))
                {
                    regionEmpty = reminders.Where(r => r.Assignment == null || r.Assignment.Name == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoRegion")).ToList();
                }

                reminders = reminders.Where(r => regions.Contains(r.Assignment)).ToList();
                reminders.AddRange(regionEmpty);
            }

            if (this.ComboBoxFilterUserGroup.SelectedItems != null && this.ComboBoxFilterUserGroup.SelectedItems.Cast<object>().Any())
            {
                List<PersonUserGroup> personUserGroups = this.ComboBoxFilterUserGroup.SelectedItems.Cast<PersonUserGroup>().ToList();
                var personUserGroupsEmpty = new List<Reminder>();

                if (personUserGroups.Any(r => r.Name == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoUserGroup")))
                {
                    // For user groups, no value means a null or empty ForPersonUserGroups; other
                    // reminders pass if any one of their groups is selected.
                    personUserGroupsEmpty = reminders.Where(r => r.ForPersonUserGroups == null || r.ForPersonUserGroups.Count() == 0).ToList();
                }

                reminders = reminders.Where(r => r.ForPersonUserGroups.Any(g => personUserGroups.Contains(g))).ToList();
                reminders.AddRange(personUserGroupsEmpty);
            }

            if (this.ComboBoxFilterUser.SelectedItems != null && this.ComboBoxFilterUser.SelectedItems.Cast<object>().Any())
            {
                List<PersonUser> personUsers = this.ComboBoxFilterUser.SelectedItems.Cast<PersonUser>().ToList();
                var personUsersEmpty = new List<Reminder>();

                if (personUsers.Any(r => r.Lastname == _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoUser")))
                {
                    // For users, no value means a null or empty ForPersonUsers; other reminders
                    // pass if any one of their users is selected.
                    personUsersEmpty = reminders.Where(r => r.ForPersonUsers == null || r.ForPersonUsers.Count() == 0).ToList();
                }

                reminders = reminders.Where(r => r.ForPersonUsers.Any(p => personUsers.Contains(p))).ToList();
                reminders.AddRange(personUsersEmpty);
            }

            // Case-insensitive substring match on Subject or, when present, on Details.
            string searchText = TextBoxSearchUserControl.Text;
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                reminders = reminders.Where(r => r.Subject.ToLower().Contains(searchText.ToLower()) || (r.Details != null && r.Details.ToLower().Contains(searchText.ToLower()))).ToList();
            }

            // Sorting before grouping keeps the reminders inside each category group in date
            // order, then by category and subject.
            reminders = reminders.OrderBy(r => r.Date).ThenBy(r => r.ReminderCategory).ThenBy(r => r.Subject).ToList();

            // Groups are ordered by category name; reminders without a category share the null
            // key, which sorts first, and get the no-category text as their label.
            var reminderCategoryGroups = reminders.GroupBy(r => r.ReminderCategory?.Name).OrderBy(r => r.Key);

            foreach (var reminderCategoryGroup in reminderCategoryGroups)
            {
                string key = reminderCategoryGroup.Key;

                if (string.IsNullOrEmpty(key))
                {
                    key = _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindersGanttNoCategory");
                }

                // The label shows the count, so a category with three reminders is shown as "Name
                // (3)".
                key = string.Format("{0} ({1})", key, reminderCategoryGroup.Count());

                string link = null;
                var rowGroupCategory = GanttControl.CreateGanttRowGroup(key, true, link, null);

                foreach (Reminder reminder in reminderCategoryGroup)
                {
                    RenderReminder(rowGroupCategory, reminder);
                }


            }
        }

        /// <summary>
        /// Draws one reminder as its own row holding one task bar. InProgress is blue, Done gray
        /// and Rejected red; any other status stays orange.
        /// </summary>
        private void RenderReminder(ExpandableGanttRowGroup rowGroup, Reminder reminder)
        {
            var background = _orangeBrush;

            if (reminder.ReminderStatus == ReminderStatus.InProgress)
            {
                background = _blueBrush;
            }
            else if (reminder.ReminderStatus == ReminderStatus.Done)
            {
                background = _grayBrush;
            }
            else if (reminder.ReminderStatus == ReminderStatus.Rejected)
            {
                background = _redBrush;
            }

            // Column text is the subject, with its trailing newline removed by Trim, followed by "
            // | users" and " | region" when those are set; subject "Call", users "AB" and region
            // "North" give "Call | AB | North". The tool tip stacks subject, users, region and
            // details, separated by blank lines.
            string columnText = string.Format("{0}\n", reminder.Subject).Trim();
            string taskText = reminder.Subject;

            string forPersonUserColValue = reminder.ForPersonUsersShortColumn;
            string assignmentColValue = reminder.Assignment?.Name;
            string toolTipText = reminder.Subject;

            if (!string.IsNullOrEmpty(forPersonUserColValue))
            {
                toolTipText = string.Format("{0}\r\n\r\n{1}", toolTipText, forPersonUserColValue).Trim();
                columnText = string.Format("{0} | {1}", columnText, forPersonUserColValue).Trim();
            }

            if (!string.IsNullOrEmpty(assignmentColValue))
            {
                toolTipText = string.Format("{0}\r\n\r\n{1}", toolTipText, assignmentColValue).Trim();
                columnText = string.Format("{0} | {1}", columnText, assignmentColValue).Trim();
            }

            if (!string.IsNullOrEmpty(reminder.Details))
            {
                toolTipText = string.Format("{0}\r\n\r\n{1}", toolTipText, reminder.Details).Trim();
            }

            var row = GanttControl.CreateGanttRow(rowGroup, columnText, toolTipText, null);

            // Reminder.Date is read with .Value; a reminder without DateEnd is shown ending at
            // its start.
            var newTask = new GanttTask
            {
                Start = reminder.Date.Value,
                End = reminder.DateEnd ?? reminder.Date.Value,
                OverrideToolTip = toolTipText,
                Item = reminder,
                Name = taskText,
                BackgroundBrush = background,
            };

            // The task carries the reminder as Item, which EditClicked and DeleteClicked read
            // back.
            GanttControl.AddGanttTask(row, newTask);
        }

        /// <summary>
        /// Each start date change re-renders; during a period change or a week shift _filtering is
        /// set, so RenderData skips it and the caller renders once.
        /// </summary>
        private void DatePickerStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                this._currentStartDateTime = DatePickerStart.SelectedDate;
                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as the start picker handler, for the end date.
        /// </summary>
        private void DatePickerEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
               this._currentEndDateTime = DatePickerEnd.SelectedDate;
               RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Applies a preset period to both pickers. A null start or end delegate clears that
        /// picker, after which RenderData does nothing until both dates are set again. Ignored
        /// while resetting, and a null selection does nothing.
        /// </summary>
        private void ComboBoxPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_resetting)
                {
                    if (this.ComboBoxPeriod.SelectedItem != null)
                    {
                        SpecialDateRelativeToToday s = (SpecialDateRelativeToToday)this.ComboBoxPeriod.SelectedItem;

                        _filtering = true;

                        if (s.GetStart == null)
                        {
                            DatePickerStart.SelectedDate = null;
                        }
                        else
                        {
                            // The preset's delegates are called with null as their argument.
                            DatePickerStart.SelectedDate = s.GetStart(null);
                        }

                        if (s.GetEnd == null)
                        {
                            DatePickerEnd.SelectedDate = null;
                        }
                        else
                        {
                            DatePickerEnd.SelectedDate = s.GetEnd(null);
                        }

                        _filtering = false;

                        RenderData();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the auto-refresh choice only after Initialize has finished, so restoring the
        /// checkbox there does not write back to the configuration.
        /// </summary>
        private void CheckBoxAutoRefresh_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Counterpart of the Checked handler: stores false under the same _isInitialized guard.
        /// </summary>
        private void CheckBoxAutoRefresh_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dataCollection.Configuration.PersonHandlerEmploymentAutoRefresh = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the search box KeyDown handler that HandleCommandBindings attached.
        /// </summary>
        private void EmploymentUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxSearchUserControl.TextBoxSearch.KeyDown -= TextBoxSearch_KeyDown;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the commands of every item in each tracked context menu through
        /// Auxiliaries.ClearCommandsForItemCollectionRecursive, then empties the list of menus.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var menu in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(menu.Items);
            }

            _contextMenus.Clear();
        }
    }
}
