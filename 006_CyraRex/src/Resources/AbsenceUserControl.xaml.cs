/*
 * A WPF control that lists the absence processes of one crew member or one transport, filters them
 * by search text and date range, and opens dialogs to create, edit or delete them. One of the
 * public Initialize overloads must run before use. It stores the crew or transport, binds the
 * buttons to commands and selects a default period, which runs the first Filter. Filter keeps only
 * those entries of the locally held Processes list that a SQL query for absence processes in the
 * chosen period also returns, and for a crew it fills the vacation and disease totals. The
 * _lockFilter flag holds Filter back while several inputs change, so it runs once they have all
 * settled.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for AbsenceUserControl.xaml
    /// </summary>
    public partial class AbsenceUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Set only by the crew overload of Initialize; when non-null, New creates processes for
        /// this crew and Filter fills the summary labels.
        /// </summary>
        private Crew _filterCrew;

        /// <summary>
        /// Set only by the transport overload; New uses it only when no crew is set.
        /// </summary>
        private Transport _filterTransport;

        /// <summary>
        /// The processes this control works on; Filter shows only those of them that also appear in
        /// the SQL filter result.
        /// </summary>
        private List<Process> _processes;

        private DataCollection _dataCollection;

        private Window _owner;

        private string _readOnlyMessage;

        /// <summary>
        /// While true, Filter returns at once and does nothing, so batch changes to the inputs
        /// trigger no intermediate queries.
        /// </summary>
        private bool _lockFilter;

        #endregion Fields

        #region Properties

        public List<Process> Processes
        {
            get => _processes;
            // Assigning a list runs Filter straight away, which queries the database unless the
            // lock is held.
            set
            {
                _processes = value;
                Filter();
            }
        }

        /// <summary>
        /// Collects processes deleted through this control; each is also taken out of Processes and
        /// out of the data collection's Processes.
        /// </summary>
        public List<Process> RemovedProcesses { get; set; }
        #endregion Properties

        #region Public

        public AbsenceUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lock covers the shared Initialize, so assigning Processes there does not query.
        /// Setting the period inside it raises ComboBoxPeriod_SelectionChanged, which clears the
        /// lock itself and runs the first Filter with the crew already set.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, Crew crew)
        {
            _lockFilter = true;

            _filterCrew = crew;

            Initialize(dataCollection, owner);

            _lockFilter = false;
        }

        /// <summary>
        /// Same as the crew overload, but the vacation summary is hidden because Filter only fills
        /// it when a crew is set.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, Transport transport)
        {
            _lockFilter = true;

            _filterTransport = transport;

            Initialize(dataCollection, owner);

            GridVacationSummary.Visibility = Visibility.Collapsed;
            BorderVacationSummary.Visibility = Visibility.Collapsed;

            _lockFilter = false;
        }

        /// <summary>
        /// Checked by the double-click path only; the buttons are switched separately in
        /// EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the New, Edit and Delete buttons and, through IsReadOnly, the double-click edit
        /// path.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Filled by HandleCommandBindings under fixed keys; Dictionary.Add throws on a duplicate
        /// key, so the shared Initialize may run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        #endregion Public

        #region Private

        /// <summary>
        /// Each of these commands is bound to its handler and set on the matching button in
        /// HandleCommandBindings, so button presses reach the handlers through the command.
        /// </summary>
        private RoutedCommand CommandNew = new RoutedCommand();

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandDelete = new RoutedCommand();

        private RoutedCommand CommandSearch = new RoutedCommand();

        private RoutedCommand CommandReset = new RoutedCommand();

        /// <summary>
        /// The data collection is stored first because the translation, column rendering and Filter
        /// all read it. The callers hold _lockFilter while this runs.
        /// </summary>
        private void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;

            _owner = owner;

            // Goes through the property, so Filter is called but returns early under the caller's
            // lock.
            Processes = new List<Process>();

            RemovedProcesses = new List<Process>();

            HandleTranslation();

            IxriNo.Visuals.Controller.DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ShortAbsenceProcessColumns, true);

            HandleCommandBindings();

            ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();

            // Raises ComboBoxPeriod_SelectionChanged, which sets both date pickers to the current
            // year and runs Filter.
            ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.ThisYear;
        }

        private void HandleTranslation()
        {
            // The culture is set up before any translation is looked up.
            CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            TextBoxSearchUserControl.TranslateControls(_dataCollection);

            controlTranslator.TranslateButton(ButtonSearch, "RibbonLargeSearch");
            controlTranslator.TranslateButton(ButtonReset, "RibbonLargeReset");
            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            controlTranslator.TranslateLabel(LabelTotalVacationDays, "FormTotalAnnualVacationDays");
            controlTranslator.TranslateLabel(LabelClaimedVacationDays, "FormClaimedVacationDays");
            controlTranslator.TranslateLabel(LabelClaimedDiseaseDays, "FormClaimedDiseaseDays");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion Private

        #region Interface

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement mousePosition = e.MouseDevice.DirectlyOver;

                // Editing starts only when the form is not read-only and the element under the
                // pointer lies inside a DataGridRow, so double-clicks on headers or empty grid
                // space do nothing.
                if (!IsReadOnly && mousePosition != null && mousePosition is FrameworkElement &&
                    ((FrameworkElement)mousePosition).FindAncestor<DataGridRow>() != null)
                {
                    // Null event args are passed, and ButtonEdit_Click does not read them.
                    ButtonEdit_Click(sender, null);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Handler.AbsenceProcessHandler handler = null;

                // A crew takes precedence over a transport; with neither set, no dialog opens.
                if (_filterCrew != null)
                {
                    handler = new Handler.AbsenceProcessHandler(_dataCollection, _filterCrew);
                }
                else if (_filterTransport != null)
                {
                    handler = new Handler.AbsenceProcessHandler(_dataCollection, _filterTransport);
                }

                if (handler != null)
                {
                    handler.Owner = _owner;

                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        // The new process is added locally, but Filter shows it only if the SQL
                        // query also returns it for the current text and dates.
                        Processes.Add(handler.Process);

                        Filter();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            // Only a single selected Process is edited; with no selection nothing happens.
            Process p = DataGrid.SelectedItem as Process;
            try
            {
                if (p != null)
                {
                    IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Centered);

                    // The process is loaded under a splash screen before the dialog opens. If Load
                    // throws, the finally block still closes the splash screen.
                    p.Load(true, true, false,
                           false, false, false, false, false, false, false, true);

                    IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();

                    Handler.AbsenceProcessHandler handler = new Handler.AbsenceProcessHandler(_dataCollection, p)
                    {
                        Owner = _owner,
                    };

                    handler.ShowDialog();

                    // The dialog works on the same object held in Processes, so re-filtering is
                    // enough to show the changes.
                    if (handler.Saved)
                    {
                        Filter();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process p = DataGrid.SelectedItem as Process;

                // Nothing happens without a selection or unless the user confirms with OK.
                if (p != null &&
                    PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Process.DisplayName) == MessageBoxResult.OK)
                {
                    // The history entry is written before the process is marked deleted, then it
                    // is removed from calendars and from the shared collection, and
                    // StoringProcessor handles the storable last.
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Process, p);

                    p.IsDeleted = true;

                    ProcessUIController.DeleteProcessFromCalendars(_owner, _dataCollection, p);
                    _dataCollection.Processes.Remove(p);
                    StoringProcessor.HandleStorable(p);

                    // Moving the process to RemovedProcesses lets the caller see what was deleted
                    // here.
                    Processes.Remove(p);
                    RemovedProcesses.Add(p);

                    Filter();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandReset_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the search text is cleared; the period and date pickers keep their values.
                TextBoxSearchUserControl.TextBoxSearch.Text = null;

                Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Queries absence processes matching the search text and the start and end dates in
        /// working-days mode, then intersects the result with Processes. Does nothing while
        /// _lockFilter is set.
        /// </summary>
        public void Filter()
        {
            if (!_lockFilter)
            {
                ProcessType type = ProcessType.AbsenceProcess;

                string filterText = TextBoxSearchUserControl.TextBoxSearch.Text;

                DateTime? dateFilter = default;
                dateFilter = DatePickerStart.SelectedDate;
                DateTime? endDateFilter = default;
                endDateFilter = DatePickerEnd.SelectedDate;
                int amountOfRecords = 0;

                List<Process> result = ProcessSqlFilter.Filter(_dataCollection, filterText, false,
                                                               false, false, false,
                                                               null, null, new List<ProcessType>() { type },
                                                               null, null, dateFilter, endDateFilter,
                                                               ProcessFilterDateSearchMode.WorkingDays,
                                                               null, null,
                                                               null, null, null,
                                                               null, null,
                                                               null, 0, null,
                                                               null, null, null, null,
                                                               null, null, null, out amountOfRecords, null);

                // The query result is only used as a membership test, so processes outside this
                // control's list never show. Sorting by the nullable FirstWorkingDay puts entries
                // without a first day at the top.
                List<Process> processes = Processes.Where(p => result.Contains(p)).OrderBy(p => p.FirstWorkingDay).ToList();

                DataGrid.ItemsSource = processes;
                // Refresh is needed because the grid may still hold the previous list instance.
                DataGrid.Items.Refresh();

                // The totals are computed from the filtered and displayed list only, so they
                // change with the search text and the period.
                if (_filterCrew != null)
                {
                    int vacationDays = 0;
                    // Only the first contract's VacationDays is used; with no contracts the total
                    // stays 0.
                    if (_filterCrew != null && _filterCrew.Contracts != null && _filterCrew.Contracts.Count > 0)
                    {
                        vacationDays = (int)_filterCrew?.Contracts?.FirstOrDefault()?.VacationDays;
                    }

                    int claimedDays = 0;

                    // Only confirmed vacation processes count. Days are counted inclusively in
                    // calendar days, weekends included. For example, 3 May to 5 May counts 1 plus
                    // 2 loop steps, which gives 3. A last day before the first still counts as 1.
                    foreach (Process p in processes.Where(p => p.AbsenceProcessType == AbsenceProcessType.Vacation &&
                                                               p.ProcessVariation == ProcessVariation.Confirmation))
                    {
                        if (p.FirstWorkingDay != null &&
                            p.LastWorkingDay != null)
                        {
                            int days = 1;

                            DateTime date = p.FirstWorkingDay.Value.Date;
                            DateTime lastDay = p.LastWorkingDay.Value.Date;

                            while (lastDay.Date > date.Date)
                            {
                                days++;

                                date = date.AddDays(1);
                            }

                            claimedDays += days;
                        }
                    }

                    int claimedDiseaseDays = 0;

                    // Disease processes are counted in every variation, using the same inclusive
                    // day count as vacation.
                    foreach (Process p in processes.Where(p => p.AbsenceProcessType == AbsenceProcessType.Disease))
                    {
                        if (p.FirstWorkingDay != null &&
                            p.LastWorkingDay != null)
                        {
                            int days = 1;

                            DateTime date = p.FirstWorkingDay.Value.Date;
                            DateTime lastDay = p.LastWorkingDay.Value.Date;

                            while (lastDay.Date > date.Date)
                            {
                                days++;

                                date = date.AddDays(1);
                            }

                            claimedDiseaseDays += days;
                        }
                    }

                    LabelTotalVacationDaysValue.Content = vacationDays.ToString();
                    LabelClaimedVacationDaysValue.Content = claimedDays.ToString();
                    LabelClaimedDiseaseDaysValue.Content = claimedDiseaseDays.ToString();
                }
            }
        }

        private void HandleCommandBindings()
        {
            // Each command is bound on this control, registered in _commandCollection under its
            // name and set on its button. Running this twice would fail on the dictionary keys.
            CommandBinding commandBindingNew = new CommandBinding(CommandNew, ButtonNew_Click);
            this.CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", CommandNew);
            ButtonNew.Command = CommandNew;

            CommandBinding commandBindingChange = new CommandBinding(CommandEdit, ButtonEdit_Click);
            this.CommandBindings.Add(commandBindingChange);
            _commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            CommandBinding commandBindingDelete = new CommandBinding(CommandDelete, ButtonDelete_Click);
            this.CommandBindings.Add(commandBindingDelete);
            _commandCollection.Add("CommandDelete", CommandDelete);
            ButtonDelete.Command = CommandDelete;

            CommandBinding commandBindingSearch = new CommandBinding(this.CommandSearch, this.CommandSearch_Executed);
            this.CommandBindings.Add(commandBindingSearch);
            _commandCollection.Add("CommandSearch", CommandSearch);
            ButtonSearch.Command = CommandSearch;

            CommandBinding commandBindingReset = new CommandBinding(this.CommandReset, this.CommandReset_Executed);
            this.CommandBindings.Add(commandBindingReset);
            _commandCollection.Add("CommandReset", CommandReset);
            ButtonReset.Command = CommandReset;
        }

        /// <summary>
        /// Clears the commands on the New, Edit and Delete buttons only; Search and Reset keep
        /// theirs.
        /// </summary>
        public void CleanUpGarbage()
        {
            CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(ButtonNew);
            Auxiliaries.ClearCommandsForButton(ButtonEdit);
            Auxiliaries.ClearCommandsForButton(ButtonDelete);
        }

        #endregion Interface

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // When the period combo box sets the pickers, the lock turns these calls into
                // no-ops.
                Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The lock keeps each date-picker change from running Filter, which would
                // otherwise query once with a new start and an old end. Filter then runs once with
                // both dates set. The lock is always released here, including a lock held by
                // Initialize.
                _lockFilter = true;

                DatePickerStart.SelectedDate = ((SpecialDateRelativeToToday)ComboBoxPeriod.SelectedItem).GetStart(null);
                DatePickerEnd.SelectedDate = ((SpecialDateRelativeToToday)ComboBoxPeriod.SelectedItem).GetEnd(null);

                _lockFilter = false;

                Filter();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
