/*
 * Shows every person user together with their current session in a grid, and re-reads the sessions
 * on a background thread every 5 seconds. An administrator can end the sessions of the selected
 * users, which writes a LOGOUT synchronizing log and a SESSION_CLOSED history entry for each of
 * them. The administrator can also open a notification reminder addressed to those users. Both
 * commands share one enable check: the right must be granted and every selected row must be logged
 * in. Closing the window sets a flag that ends the refresh loop.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für AdministratePersonUserHandler.xaml
    /// </summary>
    public partial class AdministratePersonUserHandler
    {
        /// <summary>
        /// Assigned in Initialize before TranslateControls runs, and used later again when the
        /// reminder texts are built.
        /// </summary>
        private ControlTranslator _controlTranslator;
        private Thread _thread;
        /// <summary>
        /// Read by the refresh loop once per pass, so after Window_Closed sets it the thread can
        /// still finish one refresh and sleep before it exits.
        /// </summary>
        private bool _endThread = false;

        #region routed commands

        /// <summary>
        /// Closes the sessions of the selected users
        /// </summary>
        public RoutedCommand CommandCloseSession = new RoutedCommand();

        /// <summary>
        /// Uses the same CanCloseSession check as CommandCloseSession, so a reminder is offered
        /// only when every selected user is logged in.
        /// </summary>
        public RoutedCommand CommandCloseSessionReminder = new RoutedCommand();

        #endregion //Routed Commands

        public AdministratePersonUserHandler()
        {
            Initialize();
        }

        /// <summary>
        /// Handles the keyboard commands
        /// </summary>
        public void HandleCommandBindings()
        {
            // Setting the button's Command makes its enabled state follow CanCloseSession whenever
            // WPF queries the command again.
            var bindingSessionClose = new CommandBinding(CommandCloseSession, ButtonCloseSession_Click, CanCloseSession);
            CommandBindings.Add(bindingSessionClose);
            ButtonCloseSession.Command = CommandCloseSession;

            var bindingSessionReminderr = new CommandBinding(CommandCloseSessionReminder, ButtonCloseSessionReminder_Click, CanCloseSession);
            CommandBindings.Add(bindingSessionReminderr);
            ButtonCloseSessionReminder.Command = CommandCloseSessionReminder;

        }

        private void CanCloseSession(object sender, CanExecuteRoutedEventArgs e)
        {
            // Null SelectedItems makes the `?.Count > 0` test false, so an empty or missing
            // selection disables both commands even when the user holds the right.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE") &&
                DataGridPersonUser.SelectedItems?.Count > 0 && DataGridPersonUser.SelectedItems.Cast<PersonUser>().All(u => u.LoggedInColumn);
        }

        private void ButtonCloseSession_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only rows with LoggedInColumn true get an entry, and the selection is copied to
                // a list before the loop starts.
                var personUserList = DataGridPersonUser.SelectedItems.Cast<PersonUser>().ToList().Where(u => u.LoggedInColumn).ToList();

                foreach (var p in personUserList)
                {
                    // For each user this writes a LOGOUT synchronizing log first, then a history
                    // entry with the current user as the acting agent and p as the affected agent.
                    var synchronizingLogDao = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(IxriNo.DataWarehouse.DataCollection.CurrentInstance);
                    synchronizingLogDao.CreateSynchronizingLog(p, "LOGOUT");

                    HistoryHandlerController.CreateHistory(
                        DataCollection.CurrentInstance,
                        "SESSION_CLOSED",
                        HistoryParticipatorType.Agent,
                        DataCollection.CurrentInstance.CurrentUser,
                        HistoryParticipatorType.Agent,
                        p,
                        true);
                }
            }
            catch (Exception exp)
            {
                // An exception inside the loop stops it, so users before the failing one keep
                // their entries and the rest get none.
                exp.Log();
            }
        }

        private void ButtonCloseSessionReminder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var personUsers = DataGridPersonUser.SelectedItems.Cast<PersonUser>().ToStorableDictionary();

                // Builds a Notification reminder dated now, with a translated subject and details,
                // and passes the selected users as a dictionary.
                var reminder = ReminderController.CreateAndReturnReminder(
                    DataCollection.CurrentInstance,
                    ReminderType.Notification,
                    _controlTranslator.TranslateCode("ReminderCloseSessionSubject"),
                    DateTime.Now,
                    _controlTranslator.TranslateCode("ReminderCloseSessionDetails"),
                    personUsers);

                // The dialog is modal and owned by this window, so this window stays blocked until
                // the reminder dialog closes.
                var handler = new NewReminderHandler(this, DataCollection.CurrentInstance, reminder) { Owner = this };
                handler.ShowDialog();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        /// <summary>
        /// Can only be changed through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables readonly view of the form.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        #region support methods

        /// <summary>
        /// Initializes the form
        /// </summary>
        private void Initialize()
        {
            // Must run first so the named controls exist. The translator is assigned before the
            // texts are translated, and the bindings are set before the grid thread starts.
            InitializeComponent();

            _controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            TranslateControls();
            HandleCommandBindings();
            InitializeSessionsDataGrid();
        }
        
        private void InitializeSessionsDataGrid()
        {
            // Columns are rebuilt from the configured column list, so none defined in XAML remain.
            DataGridPersonUser.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPersonUser,
                 DataCollection.CurrentInstance.Configuration.AdministratePersonUserColumns, true);

            // Being a background thread, it does not keep the process alive after the application
            // ends.
            _thread = new Thread(() =>
            {
                while (!_endThread)
                {
                    try
                    {
                        RefreshUser();
                    }
                    catch (Exception exp)
                    {
                        exp.Log();
                    }
                    // The sleep runs after failed passes as well, so a repeating error is logged
                    // at most once every 5 seconds.
                    Thread.Sleep(5000);
                }
            });
            _thread.Name = "RefeshPersonUser";
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void RefreshUser()
        {
            var fullActiveSessions = SessionController.GetFullActiveSessions(DataCollection.CurrentInstance.Client);

            // Works on a copied list, and each pass assigns a fresh list as the grid source.
            var users = DataCollection.CurrentInstance.PersonUser.ToList();

            foreach (var u in users)
            {
                // A user with no matching Hashcode gets a null Session. If several sessions match,
                // the first one wins.
                u.Session = fullActiveSessions.FirstOrDefault(s => s.User.Hashcode == u.Hashcode);
            }

            // The grid must be touched on the UI thread, and Invoke blocks the worker until the
            // assignment is done.
            this.Dispatcher.Invoke(new Action(() => { DataGridPersonUser.ItemsSource = users; }));            
        }
        /// <summary>
        /// Translates all controls
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("AdministratePersonUserHandler");
            ButtonClose.Text = _controlTranslator.TranslateCode("ButtonClose");
            ButtonCloseSession.Text = _controlTranslator.TranslateCode("ButtonCloseSession");
            ButtonCloseSessionReminder.Text = _controlTranslator.TranslateCode("ButtenCloseSessionReminder");
        }

        #endregion //support methods

        #region control event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Stops the refresh loop and hands the focus back to the owner window, if there is
                // one.
                _endThread = true;
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }
        #endregion //control event handlers

    }
}
