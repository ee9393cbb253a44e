/*
 * Shows the current user's reminders in a grid and lets the user snooze, complete or open one or
 * more of them. The constructor first loads the XAML, translates labels, registers commands and
 * starts a background loop that re-renders the grid every five seconds on the UI thread. Only
 * after that are the data collection fields, grid columns and snooze combo box set up. Each action
 * is enabled only when the selection count fits and ProoveUserRight passes for REMINDER/EDIT.
 * Snoozed reminders are queued on the collection's Storables queue, while completed ones go
 * straight to StoringProcessor; both paths then re-render the grid and keep any selection that is
 * still listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using DatabaseApi.Adapter;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ReminderMultiHandler.xaml
    /// </summary>
    public partial class ReminderMultiHandler : Window
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private Configuration _configuration;
        private ControlTranslator _controlTranslator;
        private Person _callingPerson;
        private Database _client;
        private bool _saved;
        /// <summary>
        /// Read by the refresh thread on each loop pass and cleared on the UI thread in
        /// Window_Closing; this is the only stop signal for that thread.
        /// </summary>
        private bool _keepRunning;

        public Person CallingPerson
        {
            get
            {
                return _callingPerson;
            }
        }

        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance. It is set true in Initialize and false in
        /// Window_Closing, which tells other code whether a handler window is open.
        /// </summary>
        public static bool IsAlive { get; set; }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandEditReminder = new RoutedCommand();
        public RoutedCommand CommandRemindMeAgain = new RoutedCommand();
        public RoutedCommand CommandMarkAsDone = new RoutedCommand();
        public RoutedCommand CommandOpenReminder = new RoutedCommand();

        /// <summary>
        /// Initialize runs before the fields are assigned, which is why it takes dataCollection as
        /// a parameter instead of reading _dataCollection.
        /// </summary>
        public ReminderMultiHandler(Window owner, DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _owner = owner;
            _dataCollection = dataCollection;
            _configuration = _dataCollection.Configuration;
            _client = dataCollection.Client;
            InitializeDataGrid();
            FillComboBoxWithItems();
        }

        private void InitializeDataGrid()
        {
            try
            {
                // Builds the columns from the configured ReminderColumns and then fills the rows.
                // Any failure here is logged instead of thrown, so the window still opens,
                // possibly with an empty grid.
                DataGridControls.RenderDataGridColumns(DataGridReminder, _dataCollection.Configuration.ReminderColumns, true, 0);
                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Binds each command to its handler and CanExecute check. A button whose Command is set is
        /// disabled by WPF whenever that check fails. Open and Edit share one executed handler and
        /// one check.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cb0 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cb0);

            CommandBinding cb1 = new CommandBinding(CommandEditReminder, CommandEditReminderExecuted, CanEditReminder);
            this.CommandBindings.Add(cb1);

            CommandBinding cb2 = new CommandBinding(CommandRemindMeAgain, ButtonRemindMeAgain_Click, CanRemindMeAgain);
            ButtonRemindMeAgain.Command = CommandRemindMeAgain;
            this.CommandBindings.Add(cb2);

            CommandBinding cb3 = new CommandBinding(CommandMarkAsDone, ButtonMarkAsDone_Click, CanMarkAsDoneReminder);
            ButtonMarkAsDone.Command = CommandMarkAsDone;
            this.CommandBindings.Add(cb3);

            CommandBinding cb4 = new CommandBinding(CommandOpenReminder, CommandEditReminderExecuted, CanEditReminder);
            ButtonOpenReminder.Command = CommandOpenReminder;
            this.CommandBindings.Add(cb4);

            // Escape routes to the cancel binding, which closes the window.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanEditReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row, because the editor opens a single reminder.
            // Two selected rows disable it even when the user has the right.
            e.CanExecute = DataGridReminder.SelectedItems.Count == 1 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
        }

        private void CanRemindMeAgain(object sender, CanExecuteRoutedEventArgs e)
        {
            // Snoozing accepts any number of selected rows (one or more), since each selected
            // reminder gets the same new time.
            e.CanExecute = DataGridReminder.SelectedItems.Count >= 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
        }

        private void CanMarkAsDoneReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridReminder.SelectedItems.Count >= 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "EDIT");
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            // Commands are bound before the refresh thread starts. Dispatcher.Invoke queues the
            // first render on the UI thread, so it can only run once the UI thread is free again.
            this.HandleCommandBindings();
            IsAlive = true;
            RefreshDataGridContinously();
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleReminderHandler");
            _controlTranslator.TranslateLabel(LabelReminder, "LabelYourReminders");
            _controlTranslator.TranslateButton(ButtonMarkAsDone, "ButtonMarkAsDone");
            _controlTranslator.TranslateButton(ButtonOpenReminder, "ButtonOpenReminder");
            _controlTranslator.TranslateButton(ButtonRemindMeAgain, "ButtonRemindMeAgain");
        }

        private bool Validate(ref String errorMessage)
        {
            Boolean validated = true;
            StringBuilder stringBuilder = new StringBuilder();
            errorMessage = stringBuilder.ToString();

            return validated;
        }

        /// <summary>
        /// Builds 15 snooze choices from 5 minutes up to 2 weeks. TimeSpan(h, m, s) means
        /// TimeSpan(0, 5, 0) is 5 minutes and TimeSpan(336, 0, 0) is 14 days. Labels come from the
        /// translation collection, and the list order is the display order.
        /// </summary>
        public void FillComboBoxWithItems()
        {
            List<ReminderTimes> reminderTimes = new List<ReminderTimes>();

            var rem_1 = new ReminderTimes(new TimeSpan(0, 5, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn5Min"));
            reminderTimes.Add(rem_1);

            var rem_2 = new ReminderTimes(new TimeSpan(0, 10, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn10Min"));
            reminderTimes.Add(rem_2);

            var rem_3 = new ReminderTimes(new TimeSpan(0, 15, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn15Min"));
            reminderTimes.Add(rem_3);

            var rem_4 = new ReminderTimes(new TimeSpan(0, 30, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn30Min"));
            reminderTimes.Add(rem_4);

            var rem_5 = new ReminderTimes(new TimeSpan(1, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn1Hours"));
            reminderTimes.Add(rem_5);

            var rem_6 = new ReminderTimes(new TimeSpan(2, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn2Hours"));
            reminderTimes.Add(rem_6);

            var rem_7 = new ReminderTimes(new TimeSpan(4, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn4Hours"));
            reminderTimes.Add(rem_7);

            var rem_8 = new ReminderTimes(new TimeSpan(8, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn8Hours"));
            reminderTimes.Add(rem_8);

            var rem_9 = new ReminderTimes(new TimeSpan(12, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn12Hours"));
            reminderTimes.Add(rem_9);

            var rem_10 = new ReminderTimes(new TimeSpan(24, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn1Days"));
            reminderTimes.Add(rem_10);

            var rem_11 = new ReminderTimes(new TimeSpan(48, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn2Days"));
            reminderTimes.Add(rem_11);

            var rem_12 = new ReminderTimes(new TimeSpan(72, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn3Days"));
            reminderTimes.Add(rem_12);

            var rem_13 = new ReminderTimes(new TimeSpan(96, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn4Days"));
            reminderTimes.Add(rem_13);

            var rem_14 = new ReminderTimes(new TimeSpan(168, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn1Weeks"));
            reminderTimes.Add(rem_14);

            var rem_15 = new ReminderTimes(new TimeSpan(336, 0, 0), _dataCollection.Configuration.TranslationCollection.GetTranslation("RemindMeAgainIn2Weeks"));
            reminderTimes.Add(rem_15);

            ComboBoxRemindMeIn.ItemsSource = reminderTimes;
            // Defaults to the shortest option, so ButtonRemindMeAgain_Click always finds a
            // selected item unless the user clears it.
            ComboBoxRemindMeIn.SelectedItem = rem_1;
        }

        private void ButtonRemindMeAgain_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridReminder.SelectedItems != null && DataGridReminder.SelectedItems.Count > 0)
                {
                    // Each selected reminder is moved to now plus the chosen span. For example, at
                    // 14:00 with the 30-minute option the new Date is 14:30. DateTime.Now is read
                    // again on each pass, so reminders in one batch can differ by a few
                    // milliseconds.
                    foreach (Reminder reminder in DataGridReminder.SelectedItems)
                    {
                        DateTime dateTime = DateTime.Now;
                        DateTime reminderDateTime = dateTime.Add(((ReminderTimes)ComboBoxRemindMeIn.SelectedItem).Time);
                        reminder.Date = reminderDateTime;
                        // HasChanged is set and the reminder is queued on Storables for later
                        // storing rather than being written here. The grid is then re-rendered
                        // from the in-memory reminders.
                        reminder.HasChanged = true;
                        _dataCollection.Storables.Enqueue(reminder);
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonMarkAsDone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridReminder.SelectedItems != null && DataGridReminder.SelectedItems.Count > 0)
                {
                    // OfType skips any selected item that is not a Reminder. ToList fixes the set
                    // before ReRenderDataGrid replaces the grid's items and selection.
                    var reminders = DataGridReminder.SelectedItems.OfType<Reminder>().ToList();
                    foreach (Reminder reminder in reminders)
                    {
                        reminder.ReminderStatus = ReminderStatus.Done;
                    }
                    // All completed reminders are passed to the storing processor as one list,
                    // after every status has been set to Done.
                    StoringProcessor.HandleStorable(reminders);
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ReRenderDataGrid()
        {
            // Replacing ItemsSource drops the current selection, so the selected reminders that are
            // still listed afterwards are selected again.
            var selectedReminders = DataGridReminder.SelectedItems.OfType<Reminder>().ToList();
            // The rows always come from GetStartupReminders for the current user, so a reminder
            // that changed state shows or disappears according to that method.
            DataGridReminder.ItemsSource = Reminder.GetStartupReminders(_dataCollection.Reminders, _dataCollection.CurrentUser);
            // Refresh forces the rows to be rebuilt even when the same collection instance is
            // returned again.
            DataGridReminder.Items.Refresh();
            foreach (Reminder selectedReminder in selectedReminders)
            {
                // Only reminders that are still listed are reselected. One that dropped out after
                // being snoozed or completed simply loses its selection.
                if (DataGridReminder.Items.Contains(selectedReminder))
                {
                    DataGridReminder.SelectedItems.Add(selectedReminder);
                }
            }
        }

        /// <summary>
        /// Handles both the edit and open commands. It opens a non-modal editor owned by this
        /// window for the primary SelectedItem, so this grid stays usable and keeps refreshing
        /// while the editor is open.
        /// </summary>
        private void CommandEditReminderExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridReminder.SelectedItem != null)
                {
                    Reminder selectedReminder = (Reminder)DataGridReminder.SelectedItem;
                    var newReminderHandler = new NewReminderHandler(this, _dataCollection, selectedReminder);
                    newReminderHandler.Owner = this;
                    newReminderHandler.Show();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void RefreshDataGridContinously()
        {
            _keepRunning = true;
            // The thread is a background thread, so it does not keep the process alive. It checks
            // _keepRunning only at the top of each pass, so after closing it may sleep up to 5
            // seconds more before exiting.
            new Thread(() =>
            {
                while (_keepRunning)
                {
                    // Invoke marshals the render onto the UI thread and blocks this thread until
                    // the render finishes. Renders therefore never overlap, and the 5-second sleep
                    // is counted from the end of each one.
                    Dispatcher.Invoke(() =>
                    {
                        ReRenderDataGrid();
                    });
                    Thread.Sleep(5000);
                }
            })
            {IsBackground = true, Name = "ReminderMultiHandler_RefreshDataGridContinously"}.Start();
        }

        private void DataGridReminder_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is DataGrid)
                {
                    // Only double-clicks whose target lies inside a DataGridRow open the editor.
                    // Clicks on headers or on the empty area below the rows do nothing.
                    IInputElement ie = e.MouseDevice.DirectlyOver;
                    if (ie != null && ie is FrameworkElement)
                    {
                        if (((FrameworkElement)ie).FindAncestor<DataGridRow>() != null)
                        {
                            // Raises the edit command so a double-click takes the same routed path
                            // as the open button.
                            this.CommandEditReminder.Execute(null, null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // This reactivates the Window.Owner property set by the code that opened the
                // window. That property is separate from the _owner field assigned in the
                // constructor.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Both flags are cleared in Closing rather than Closed, so the refresh loop stops
                // as early as possible. IsAlive reads false even if the close is later cancelled.
                _keepRunning = false;
                IsAlive = false;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }

    /// <summary>
    /// Pairs a snooze span with its translated label. The combo box stores the whole object, and
    /// ButtonRemindMeAgain_Click reads Time back from the selected item.
    /// </summary>
    public class ReminderTimes
    {
        public TimeSpan Time { get; set; }
        public String Name { get; set; }

        public ReminderTimes(TimeSpan time, string name)
        {
            Time = time;
            Name = name;
        }

        /// <summary>
        /// The combo box shows items through ToString, so this returns the translated label rather
        /// than the type name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
