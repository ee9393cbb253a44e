/*
 * Shows crew-type article positions from a set of processes on a variable-day calendar. The user
 * can filter them, load one into an embedded crew assignment control, or open it in a separate
 * assignment dialog. Callers construct the window, pass processes through InitializeForProcesses,
 * and show it. On load it tries to lock each process through the synchronizing log and switches to
 * read-only with a notice if any process is locked or open elsewhere. Filter is the one path that
 * rebuilds the calendar, and on close the window releases only the locks it took and refreshes the
 * owner's process and dashboard tabs.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für DetailedInstanceAssignmentHandler.xaml
    /// </summary>
    [Obsolete("ACHTUNG: Nicht mehr verwenden! Benutze stattdessen PositionCrewAssignmentHandler/PositionTransportAssignmentHandler.")]
    public partial class DetailedInstanceAssignmentHandler : Window
    {
        /// <summary>
        /// Processes whose positions are shown; the list instance is created once in Initialize and
        /// refilled in place by InitializeForProcesses.
        /// </summary>
        public List<Process> Processes { get; private set; }
        private List<SelectionHelper<Person>> PersonSelectionHelper { get; set; }

        private DataCollection _dataCollection;
        public RoutedCommand CommandReset = new RoutedCommand();
        public RoutedCommand CommandFilter = new RoutedCommand();
        public RoutedCommand CommandClose = new RoutedCommand();

        /// <summary>
        /// Processes this window itself locked in LockWindow; ReleaseWindow walks only this list,
        /// so locks held by other users are not released from here.
        /// </summary>
        private List<Process> _lockedProcessesByMe = new List<Process>();

        /// <summary>
        /// While true, Filter returns without doing anything; it is set around construction and
        /// reset so control events raised in between don't rebuild the calendar early.
        /// </summary>
        private bool _lockFilter = false;

        /// <summary>
        /// Re-entry guard for ChangeDate, in case setting the calendar bounds raises a change that
        /// calls back into it.
        /// </summary>
        private bool _preventEvent = false;

        private SynchronizingLogDataAccessObject _syncLogDao;

        public DetailedInstanceAssignmentHandler(DataCollection dataCollection)
        {
            // Filter is suppressed during InitializeComponent, because control events raised while
            // the XAML loads would otherwise reach Filter before _dataCollection and Processes are
            // set.
            _lockFilter = true;

            InitializeComponent();
            Initialize(dataCollection);

            _lockFilter = false;
        }

        private void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Data access object for lock checks, used by LockWindow and ReleaseWindow.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            Processes = new List<Process>();
            CrewAssignmentUserControl.Initialize(this, dataCollection);
            // Whenever the embedded control reports changed time requests, the calendar is rebuilt
            // through Filter.
            CrewAssignmentUserControl.TimeRequestsChanged += new RoutedEventHandler(CrewAssignmentUserControl_TimeRequestsChanged);

            HandleCommandBindings();
            TranslateControls();
        }

        /// <summary>
        /// Replaces the shown processes and rebuilds the calendar; a List argument binds to this
        /// overload, any other sequence to the IEnumerable one, and both behave the same.
        /// </summary>
        public void InitializeForProcesses(List<Process> processes)
        {
            Processes.Clear();
            Processes.AddRange(processes);

            Filter();
        }

        public void InitializeForProcesses(IEnumerable<Process> processes)
        {
            Processes.Clear();
            Processes.AddRange(processes);

            Filter();
        }

        private void Filter()
        {
            if (!_lockFilter)
            {
                // Only positions of article type whose summary is a crew article become
                // candidates.
                List<Position> positionsToDisplay = new List<Position>();

                foreach (Process p in Processes)
                    positionsToDisplay.AddRange(p.Positions.Where(pos => pos.PositionType.In(PositionType.Article) && pos.ArticleSummary != null && pos.ArticleSummary.ArticleType == ArticleType.Crew));

                // Case-insensitive substring match of the filter text against the article name,
                // the process event name or the process identifier; empty text keeps every
                // candidate.
                if (!string.IsNullOrEmpty(TextBoxFilter.Text))
                    positionsToDisplay = positionsToDisplay.Where(pos => (pos.ArticleSummary != null && pos.ArticleSummary.Name.ToLower().Contains(TextBoxFilter.Text.ToLower())) ||
                        (pos.Process != null && ((pos.Process.EventName.ToLower().Contains(TextBoxFilter.Text.ToLower())) || pos.Process.Identifier.ToLower().Contains(TextBoxFilter.Text.ToLower())))).ToList();

                // When checked, positions whose device assignment status is Full are dropped,
                // leaving only those not fully booked.
                if (CheckBoxShowNotBooked.IsChecked == true)
                    positionsToDisplay = positionsToDisplay.Where(pos => !pos.DeviceAssignmentStatus.Equals(DeviceAssignmentStatus.Full)).ToList();

                DateTime? firstWorkingDay = null;
                DateTime? lastWorkingDay = null;

                // A position replaces the running minimum only when its FirstWorkingDay is
                // strictly earlier; comparing against a null day yields false, so null days are
                // skipped once a value is held, and the loop ends with the earliest non-null day
                // or null.
                foreach (Position pos in positionsToDisplay)
                {
                    if (firstWorkingDay.HasValue)
                    {
                        if (!(pos.FirstWorkingDay < firstWorkingDay))
                            continue;
                    }

                    firstWorkingDay = pos.FirstWorkingDay;
                }

                // Same scan for the latest LastWorkingDay, keeping a value only when it is
                // strictly later.
                foreach (Position pos in positionsToDisplay)
                {
                    if (lastWorkingDay.HasValue)
                    {
                        if (!(pos.LastWorkingDay > lastWorkingDay))
                            continue;
                    }

                    lastWorkingDay = pos.LastWorkingDay;
                }

                // TotalDays is truncated, so bounds 3.5 days apart give 3; if either bound is
                // missing, both fall back to the current time.
                int timeSpan = 0;
                if (firstWorkingDay.HasValue && lastWorkingDay.HasValue)
                    timeSpan = (int)(lastWorkingDay - firstWorkingDay).Value.TotalDays;
                else
                {
                    firstWorkingDay = DateTime.Now;
                    lastWorkingDay = DateTime.Now;
                }

                // Keeps the calendar at least nine days wide: with bounds on day 1 and day 4,
                // timeSpan is 3 and the end moves 6 days later to day 10.
                if (timeSpan < 9)
                    lastWorkingDay = lastWorkingDay.Value.AddDays(9 - timeSpan);

                // Appointments and bounds are both set before ReRenderDays, so the calendar
                // redraws once with the new state.
                RefreshAppointments(positionsToDisplay);

                // Passing this as sender makes ChangeDate write the bounds to the calendar.
                this.ChangeDate(this, firstWorkingDay.Value, lastWorkingDay.Value);

                VariableDayCalendar.ReRenderDays();
            }
        }

        /// <summary>
        /// The calendar gets fresh select and open commands, both gated by CanOpenAppointment; the
        /// reset, filter and close buttons are bound to window commands, and Escape triggers close.
        /// </summary>
        private void HandleCommandBindings()
        {
            // calendar commands
            VariableDayCalendar.SelectAppointment = new RoutedCommand();
            CommandBinding selectAppointment = new CommandBinding(
                                        VariableDayCalendar.SelectAppointment,
                                        new ExecutedRoutedEventHandler(SelectAppointment_Executed),
                                        new CanExecuteRoutedEventHandler(CanOpenAppointment));
            VariableDayCalendar.CommandBindings.Add(selectAppointment);

            VariableDayCalendar.OpenAppointment = new RoutedCommand();
            CommandBinding openAppointment = new CommandBinding(
                                        VariableDayCalendar.OpenAppointment,
                                        new ExecutedRoutedEventHandler(OpenAppointment_Executed),
                                        new CanExecuteRoutedEventHandler(CanOpenAppointment));
            VariableDayCalendar.CommandBindings.Add(openAppointment);

            // other commands
            CommandBinding commandReset = new CommandBinding(
                                        CommandReset,
                                        new ExecutedRoutedEventHandler(CommandReset_Executed));
            ButtonReset.Command = CommandReset;
            this.CommandBindings.Add(commandReset);

            CommandBinding commandFilter = new CommandBinding(
                                        CommandFilter,
                                        new ExecutedRoutedEventHandler(CommandFilter_Executed));
            ButtonSearch.Command = CommandFilter;
            this.CommandBindings.Add(commandFilter);

            CommandBinding commandClose = new CommandBinding(
                                        CommandClose,
                                        new ExecutedRoutedEventHandler(CommandClose_Executed));
            ButtonClose.Command = CommandClose;
            this.CommandBindings.Add(commandClose);

            // key gestures
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        /// <summary>
        /// Both calendar commands are disabled while the form is read-only or when the current
        /// user's combined rights lack EDIT on PROCESS.
        /// </summary>
        private void CanOpenAppointment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Window, checkbox, legend, expander and close button texts are looked up by translation
        /// key through the shared translator.
        /// </summary>
        private void TranslateControls()
        {
            // translate controls
            ControlTranslator trans = ControlTranslator.Instance(_dataCollection);
            trans.TranslateWindow(this, "DetailedDeviceAssignmentHandler");
            trans.TranslateCheckbox(this.CheckBoxShowNotBooked, "CheckBoxShowNotFullBooked");

            this.TextBlockDefinitionScaleGreen.Text = trans.TranslateCode("DetailedInstanceAssignmentScaleGreen");
            this.TextBlockDefinitionScaleYellow.Text = trans.TranslateCode("DetailedInstanceAssignmentScaleYellow");
            this.TextBlockDefinitionScaleRed.Text = trans.TranslateCode("DetailedInstanceAssignmentScaleRed");
            this.ExpanderContent.Header = trans.TranslateCode("ExpanderHeaderQuickAssignment");
            trans.TranslateButton(this.ButtonClose, "ButtonClose");
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Sets IsReadOnly, which CanOpenAppointment reads; the notice panel is shown only for
        /// read-only with a non-empty message, and any other call hides it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string message)
        {
            this.IsReadOnly = isReadOnly;
            if (this.IsReadOnly && !string.IsNullOrEmpty(message))
            {
                LabelInfoNotice.Text = message;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Collapsed;
        }

        #region * EVENTHANDLERS

        /// <summary>
        /// Each handler below catches and logs exceptions so a failure is not thrown out of the WPF
        /// event.
        /// </summary>
        private void CommandClose_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandFilter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxShowNotBooked_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilter_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Filtering runs only when Return is pressed, not on each keystroke.
                if (e.Key.Equals(Key.Return))
                    this.Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CrewAssignmentUserControl_TimeRequestsChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandReset_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Filter is suppressed while both inputs are cleared, so it runs once afterwards
                // with both already reset.
                _lockFilter = true;
                this.TextBoxFilter.Text = null;
                this.CheckBoxShowNotBooked.IsChecked = false;
                _lockFilter = false;

                this.Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SelectAppointment_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The command source is the clicked element; its DataContext is the calendar
                // Appointment, whose own DataContext is the Position set in RefreshAppointments.
                FrameworkElement source = e.OriginalSource as FrameworkElement;
                if (source != null)
                {
                    Appointment tempAppointment = source.DataContext as Appointment;
                    if (tempAppointment != null)
                    {
                        if (tempAppointment.DataContext is Position)
                        {
                            // Loads the position into the embedded quick-assignment control
                            // without leaving the window.
                            CrewAssignmentUserControl.AugmentForm(tempAppointment.DataContext as Position);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OpenAppointment_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                FrameworkElement source = e.OriginalSource as FrameworkElement;
                if (source != null)
                {
                    Appointment tempAppointment = source.DataContext as Appointment;
                    if (tempAppointment != null)
                    {
                        Position pos = tempAppointment.DataContext as Position;
                        if (pos != null)
                        {
                            // Opens the position modally with this window as owner; Filter then
                            // rebuilds, since the dialog may change assignments and thus the Full
                            // status the checkbox filter uses.
                            PositionCrewAssignmentHandler pdah = new PositionCrewAssignmentHandler(_dataCollection) { Owner = this };
                            pdah.AugmentForm(pos.Process, pos);
                            pdah.ShowDialog();
                            this.Filter();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region * AUX METHODS

        /// <summary>
        /// Builds one appointment per position that has both a first and last working day;
        /// positions missing either are left off the calendar.
        /// </summary>
        private void RefreshAppointments(List<Position> positionsToDisplay)
        {
            List<Appointment> appointments = new List<Appointment>();

            foreach (Position pos in positionsToDisplay)
            {
                if (pos.FirstWorkingDay.HasValue)
                {
                    if (pos.LastWorkingDay.HasValue)
                    {
                        Appointment app = new Appointment();
                        app.StartTime = (DateTime)pos.FirstWorkingDay;
                        app.EndTime = (DateTime)pos.LastWorkingDay;

                        List<PositionArticle> positionArticlesOrdered = new List<PositionArticle>();
                        // Articles with a person come first, sorted by LastnameFirstname, followed
                        // by articles without a person or without an article in their existing
                        // order.
                        positionArticlesOrdered.AddRange(pos.Articles.Where(a => a.Article?.Person != null).OrderBy(a => a.Article?.Person.LastnameFirstname).ToList());
                        positionArticlesOrdered.AddRange(pos.Articles.Where(a => a.Article?.Person == null).ToList());

                        // The reordered list replaces the position's own Articles, so the new
                        // order is seen wherever that Position object is used.
                        pos.Articles = positionArticlesOrdered;

                        app.DataContext = pos;
                        appointments.Add(app);
                    }
                }
            }

            // Replaces the calendar's whole appointment set rather than merging.
            VariableDayCalendar.Appointments = appointments;
        }

        private bool PositionIsVisible(Position position)
        {
            bool result = true;

            bool contains = false;

            List<Person> selectedPersons = PersonSelectionHelper.Where(psh => psh.IsSelected).Select(psh => psh.Content).ToList();
            List<Person> personsInPosition = position.Articles.Select(pa => pa.Article?.Person).ToList();

            foreach (Person p in personsInPosition)
            {
                if (selectedPersons.Contains(p))
                    contains = true;
            }

            if (!contains)
                result = false;

            return result;
        }

        /// <summary>
        /// Writes the bounds to the calendar unless the calendar itself is the sender, in which
        /// case its bounds already hold the values.
        /// </summary>
        private void ChangeDate(object sender, DateTime dateTimeStart, DateTime dateTimeEnd)
        {
            if (!_preventEvent)
            {
                _preventEvent = true;
                if (!sender.Equals(this.VariableDayCalendar))
                {
                    this.VariableDayCalendar.DateTimeStart = dateTimeStart;
                    this.VariableDayCalendar.DateTimeEnd = dateTimeEnd;
                }
                _preventEvent = false;
            }
        }
        #endregion

        #region * EVENTHANDLER
        /// <summary>
        /// Closes the splash screen, brings this window forward and takes the process locks;
        /// Processes must therefore be supplied before the window is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The owner is activated first so focus returns to it once this window is gone.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
                // Releases the locks before the owner's tabs refresh, so the refreshed data no
                // longer shows these processes as held by this window.
                ReleaseWindow();

                // Refreshes the process and dashboard grids of the owner's tabs.
                TabManager tabManager = TabManager.Instance(this.Owner, null, _dataCollection);
                tabManager.RefreshDataGrid(TabManagerTabs.Process);
                tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
                // Cleans up the embedded assignment control.
                CrewAssignmentUserControl.CleanUp();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Walks every process: one locked or open by another user adds a line naming it and that
        /// user; otherwise it is locked and remembered. Processes that could be locked stay locked
        /// even when others fail, and the whole form becomes read-only on any failure.
        /// </summary>
        private void LockWindow()
        {
            if (Processes != null && Processes.Count > 0)
            {
                StringBuilder errorMessage = new StringBuilder();
                bool error = false;

                foreach (Process process in Processes)
                {
                    // Filled by the DAO check and shown in the message as the holder of the lock.
                    string lockedByUser = null;
                    if (_syncLogDao.ObjectIsLocked(process, ref lockedByUser))
                    {
                        string tempMessage = string.Format("{0} ({1} | {2})",
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"),
                            process.Identifier,
                            lockedByUser);
                        errorMessage.AppendLine(tempMessage);
                        error = true;
                    }
                    else if (_syncLogDao.ObjectIsOpen(process, ref lockedByUser))
                    {
                        string tempMessage = string.Format("{0} ({1} | {2})",
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"),
                            process.Identifier,
                            lockedByUser);
                        errorMessage.AppendLine(tempMessage);
                        error = true;
                    }
                    else
                    {
                        _syncLogDao.LockObject(process);
                        _lockedProcessesByMe.Add(process);
                    }
                }

                if (error)
                {
                    string resultMessage = errorMessage.ToString();
                    // Drops only the final line break so the notice has no trailing empty line,
                    // e.g. "A\r\nB\r\n" becomes "A\r\nB".
                    resultMessage = resultMessage.EndsWith(Environment.NewLine) ? resultMessage.Substring(0, resultMessage.Length - Environment.NewLine.Length) : resultMessage;

                    EnableReadOnlyForm(true, resultMessage);
                }
            }
        }

        /// <summary>
        /// Releases only what LockWindow recorded.
        /// </summary>
        private void ReleaseWindow()
        {
            foreach (Process process in _lockedProcessesByMe)
            {
                _syncLogDao.ReleaseObject(process);
            }
        }
    }
}
