/*
 * Runs a WPF dialog that creates or edits one TimeTracking record: person, process with optional
 * position subgroup and position, trade, start and end built from a date picker plus hour and
 * minute combo boxes, break minutes, hourly rate, commentary and flags. One constructor builds a
 * new record that starts and ends at the current minute, and the other loads an existing record
 * into the form through AugmentForm. Once _isInitialized is set, edits to dates, times, break or
 * rate recalculate charged hours and total cost, and date edits also look up a process for the
 * person and time frame. Save checks open reminders, validates the form, copies the controls into
 * TimeTracking, offers to cut overlapping records, then stores the record and adds it to the data
 * collection, with Saved telling the caller it happened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

using CyraRex.Controller;

using Binding = System.Windows.Data.Binding;
using CommandBinding = System.Windows.Input.CommandBinding;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for TimeTrackingHandler.xaml
    /// </summary>
    public partial class TimeTrackingHandler : Window
    {
        /// <summary>
        /// Stays false until the end of either data constructor; every date, time, break and rate
        /// handler checks it, so the many control updates made during setup do not recalculate or
        /// run the process lookup before all combo boxes hold values.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// While true, GetEndDateTimeValue returns null, so no minutes or costs are charged and the
        /// end controls stay locked; it starts as the record's IsRunning, only StopTracking changes
        /// it (to false), and Save copies it back into TimeTracking.IsRunning.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Set by Initialize before anything else reads it; supplies configuration, translations,
        /// the current user, trades, reminders and the database client.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The form's current selections; Save copies them into TimeTracking only after validation
        /// passes, and the new-record constructor is the one place that writes the person into the
        /// record earlier.
        /// </summary>
        private Person _filterPerson;
        private Process _filterProcess;
        private Position _filterProcessPosition;

        /// <summary>
        /// Set to true by a successful Save or Apply and never reset, so after several applies it
        /// still reports that at least one store happened.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Either a fresh instance from the new-record constructor or the caller's own instance
        /// from the edit constructor; Save fills this same object in place before storing it.
        /// </summary>
        public TimeTracking TimeTracking { get; private set; }

        /// <summary>
        /// Connects each RoutedCommand field to its Executed handler through the window's
        /// CommandBindings and assigns it to its button, then adds shortcuts for the same commands:
        /// Ctrl+S applies, Ctrl+Enter saves and closes, Escape cancels. Initialize calls it once,
        /// after InitializeComponent has created the buttons it touches.
        /// </summary>
        public void HandleCommandBindings()
        {
	        CommandBinding commandBindingSelectPerson = new CommandBinding(CommandSelectPerson, CommandSelectPerson_Executed);
            CommandBindings.Add(commandBindingSelectPerson);
	        ButtonSelectPerson.Command = CommandSelectPerson;

            CommandBinding commandBindingSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed);
            CommandBindings.Add(commandBindingSelectProcess);
            ButtonSelectProcess.Command = CommandSelectProcess;

            CommandBinding commandBindingDeselectPerson = new CommandBinding(CommandDeselectPerson, CommandDeselectPerson_Executed);
            CommandBindings.Add(commandBindingDeselectPerson);
            ButtonDeselectPerson.Command = CommandDeselectPerson;

            CommandBinding commandBindingDeselectProcess = new CommandBinding(CommandDeselectProcess, CommandDeselectProcess_Executed);
            CommandBindings.Add(commandBindingDeselectProcess);
            ButtonDeselectProcess.Command = CommandDeselectProcess;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply is the only binding with a CanExecute handler, so it is the only command whose
            // availability depends on a control state.
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            CommandBinding commandBindingStop = new CommandBinding(CommandStop, CommandStop_Executed);
            CommandBindings.Add(commandBindingStop);
            ButtonStopTracking.Command = CommandStop;

			// The gestures route to the same commands as the buttons, so a shortcut and a click
			// run the same handler.
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

	    /// <summary>
	    /// Reports ApplyButton's own IsEnabled state as the command's availability, so the Ctrl+S
	    /// gesture follows that button.
	    /// </summary>
	    private void CanApply(object sender, CanExecuteRoutedEventArgs e)
	    {
		    e.CanExecute = ApplyButton.IsEnabled;
	    }

	    /// <summary>
	    /// Instance field initializers run before any constructor body, so these commands exist
	    /// when Initialize calls HandleCommandBindings.
	    /// </summary>
	    public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandDeselectPerson = new RoutedCommand();
        public RoutedCommand CommandDeselectProcess = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandStop = new RoutedCommand();

        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public TimeTrackingHandler()
        {
            // Only builds the controls: no data collection, bindings or translations are set up,
            // and _isInitialized stays false, so every change handler that checks it does nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new record stamped with the current user as creator and last modifier,
        /// preselects the optional person and process, and fills start and end with the same
        /// current minute and a zero break, so the form opens with zero duration.
        /// </summary>
        public TimeTrackingHandler(DataCollection dataCollection, Process process = null, Person person = null)
        {
            Initialize(dataCollection);

            // Holders of the TIMETRACKING/ADMINISTRATE right may pick any person; without it the
            // person buttons are disabled further down.
            var allowTimeTackingAdministration = UserRightsController.ProoveUserRight(
               _dataCollection.Configuration,
               _dataCollection.CurrentUser.CombinedRightsBitMask,
               "TIMETRACKING", "ADMINISTRATE");

            TimeTracking = new TimeTracking();
            TimeTracking.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            TimeTracking.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            _isRunning = false;

            // && binds tighter than ||, so the first branch runs when the user has a synchronized
            // person and either no person was passed or the passed person equals it; that person
            // is then used. Otherwise, a user without the administrate right gets a disabled
            // window with Cancel's own IsEnabled set. Example: user synchronized with A, caller
            // passes B, no right: first branch false, window disabled. A user with no synchronized
            // person and no right also takes the else branch.
            if (dataCollection.CurrentUser.SynchronizedWith != null && person == null || (dataCollection.CurrentUser.SynchronizedWith != null && person != null && dataCollection.CurrentUser.SynchronizedWith == person))
            {
                person = dataCollection.CurrentUser.SynchronizedWith;
            }
            else if (!allowTimeTackingAdministration)
            {
                IsEnabled = false;
                ButtonCancel.IsEnabled = true;
            }
            
            // The person goes into TimeTracking right away, and its name replaces the placeholder
            // that Translate put into the text box.
            _filterPerson = person;
            if (_filterPerson != null)
            {
                TimeTracking.Person = _filterPerson;
                TextBoxPerson.Text = _filterPerson.ToString();
            }

            _filterProcess = process;
            if (_filterProcess != null)
            {
                TextBoxProcess.Text = _filterProcess.ToString();
            }

            // Positions are loaded before the combo boxes are filled because
            // UpdatePositionComboBox reads _filterProcess.Positions; with no process both boxes
            // are disabled and emptied.
            EnablePositionComboBoxes(_filterProcess != null);
            _filterProcess?.Load(positions: true);
            UpdatePositionSubgroupAndPositionComboBox();

            ButtonSelectPerson.IsEnabled = allowTimeTackingAdministration;
            ButtonDeselectPerson.IsEnabled = allowTimeTackingAdministration;

            // One DateTime.Now read feeds start and end, so both show the same minute. The items
            // are "00"–"23" and "00"–"59" strings, so the "00"-formatted values match them, e.g.
            // 09:05 selects "09" and "05".
            DateTime dateTime = DateTime.Now;
            DatepickerStart.SelectedDate = dateTime;
            ComboBoxStartHours.SelectedItem = dateTime.Hour.ToString("00");
            ComboBoxStartMinutes.SelectedItem = dateTime.Minute.ToString("00");

            DatepickerEnd.SelectedDate = dateTime;
            ComboBoxEndHours.SelectedItem = dateTime.Hour.ToString("00");
            ComboBoxEndMinutes.SelectedItem = dateTime.Minute.ToString("00");

            // "00" is the first item of the five-minute break list.
            ComboBoxMinutesBreak.SelectedItem = 0.ToString("00");

            // _isRunning was set to false above, so a new record has nothing to stop.
            ButtonStopTracking.Visibility = Visibility.Hidden;

            // _isInitialized is still false, so the assignments above triggered no recalculation;
            // this call fills the totals and rounded labels once. FindAssignedProcess only queries
            // when a person is set and no process was passed.
            CalculateTimeAndCosts();
            FindAssignedProcess();

            _isInitialized = true;
        }

        /// <summary>
        /// Edits the caller's record in place: the running state comes from it and AugmentForm
        /// copies its fields into the controls.
        /// </summary>
        public TimeTrackingHandler(DataCollection dataCollection, TimeTracking timeTracking)
        {
            Initialize(dataCollection);
            TimeTracking = timeTracking;
            _isRunning = timeTracking.IsRunning;

            // Without the administrate right the person select button is disabled, and the whole
            // window is disabled unless the user has a synchronized person and the record's person
            // equals it under !=.
            bool allowTimeTackingAdministration = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "TIMETRACKING", "ADMINISTRATE");

            // Ohne Administrationsrecht darf der Benutzer nur seine eigenen Einträge bearbeiten
            if (!allowTimeTackingAdministration)
            {
                ButtonSelectPerson.IsEnabled = false;
                if (dataCollection.CurrentUser.SynchronizedWith != null)
                {
                    if (TimeTracking.Person != dataCollection.CurrentUser.SynchronizedWith)
                    {
                        IsEnabled = false;
                    }
                }
                else
                {
                    IsEnabled = false;
                }
            }

            // Runs after the rights checks and does not touch the window's IsEnabled, so the form
            // is filled even when it stays read-only.
            AugmentForm(TimeTracking);
            CalculateTimeAndCosts();
            FindAssignedProcess();
            _isInitialized = true;
        }

        /// <summary>
        /// Copies a stored record into the controls and the selection fields. Positions are loaded
        /// before the position boxes are filled, and the subgroup is taken from the record's
        /// position, so the subgroup box shows that position's group.
        /// </summary>
        private void AugmentForm(TimeTracking timeTracking)
        {
            _filterPerson = timeTracking.Person;
            if (_filterPerson != null)
            {
                TextBoxPerson.Text = _filterPerson.ToString();
            }
            
            _filterProcess = timeTracking.Process;
            if (_filterProcess != null)
            {
                TextBoxProcess.Text = _filterProcess.ToString();
            }

            _filterProcessPosition = timeTracking.Position;
            EnablePositionComboBoxes(_filterProcess != null);
            _filterProcess?.Load(positions: true);
            // The position box is filled first, while no subgroup is selected, so it lists all
            // positions; selecting the subgroup afterwards can refilter it through
            // ComboBoxProcessPositionSubgroup_SelectionChanged, which passes
            // _filterProcessPosition again so the stored position is reselected.
            UpdatePositionSubgroupAndPositionComboBox(_filterProcessPosition, _filterProcessPosition?.PositionSubGroup);

            // Shows a trade only when the record's trade is found among the items of the trade
            // list.
            ComboBoxTrade.SelectedItem = TimeTracking.Trade;

            // Expects Start to have a value, because SetComboBoxesTime reads Start.Value.
            SetComboBoxesTime(timeTracking);

            ComboBoxMinutesBreak.SelectedItem = timeTracking.MinutesBreak.ToString("00");
            // Uses the same "N2" text that Save later reads back with ToDecimal.
            TextBoxCostsPerHour.Text = timeTracking.CostsPerHour.ToString("N2");
            TextBoxCommentary.Text = timeTracking.Commentary;
            CheckBoxReleased.IsChecked = timeTracking.IsReleased;
            CheckboxIsPaid.IsChecked = timeTracking.IsPaid;

            // For a running record the end controls are locked and show the current time from
            // SetComboBoxesTime, but GetEndDateTimeValue ignores them until StopTracking clears
            // _isRunning.
            if (timeTracking.IsRunning)
            {
                DatepickerEnd.IsEnabled = false;
                ComboBoxEndHours.IsEnabled = false;
                ComboBoxEndMinutes.IsEnabled = false;
                ButtonStopTracking.Visibility = Visibility.Visible;
            }
            else
            { 
                DatepickerEnd.IsEnabled = true;
                ComboBoxEndHours.IsEnabled = true;
                ComboBoxEndMinutes.IsEnabled = true;
                ButtonStopTracking.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Start comes from the record. End hour and minute come from the record only when it is
        /// stopped and has an End; otherwise they come from the clock. Example: a running record
        /// started at 08:30, opened at 11:47, shows start "08"/"30" and end "11"/"47".
        /// </summary>
        private void SetComboBoxesTime(TimeTracking timeTracking)
        {
            string hourStart = timeTracking.Start.Value.Hour.ToString("00");
            string minuteStart = timeTracking.Start.Value.Minute.ToString("00");
            string hourEnd = DateTime.Now.Hour.ToString("00");
            string minuteEnd = DateTime.Now.Minute.ToString("00");
            if (!timeTracking.IsRunning && timeTracking.End.HasValue)
            {
                hourEnd = timeTracking.End.Value.Hour.ToString("00");
                minuteEnd = timeTracking.End.Value.Minute.ToString("00");
            }

            DatepickerStart.SelectedDate = timeTracking.Start.Value.Date;
            SetComboBoxValue(ComboBoxStartHours, hourStart);
            SetComboBoxValue(ComboBoxStartMinutes, minuteStart);

            // The end date uses End whenever it has a value, even for a running record, while the
            // end hour and minute then come from the clock.
            DatepickerEnd.SelectedDate = timeTracking.End.HasValue ? timeTracking.End.Value.Date : DateTime.Now.Date;
            SetComboBoxValue(ComboBoxEndHours, hourEnd);
            SetComboBoxValue(ComboBoxEndMinutes, minuteEnd);
        }

        /// <summary>
        /// Leaves the selection unchanged when the box has no ItemsSource or the value is not one
        /// of its items. Items.Contains compares strings by value, so "07" matches the "07" created
        /// by GetMinutes.
        /// </summary>
        private void SetComboBoxValue(ComboBox comboBox, string value)
        {
            if (comboBox != null && comboBox.ItemsSource != null)
            {
                // Aktualisiere die ComboBox-Auswahl
                if (comboBox.Items.Contains(value))
                {
                    comboBox.SelectedItem = value;
               }
            }
        }

        /// <summary>
        /// Shared setup for both data constructors; it must run first because InitializeComponent
        /// creates every control they touch. Translate writes placeholders into the person and
        /// process boxes before the constructors overwrite them, and the command bindings come
        /// last.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
	        InitializeComponent();
            _dataCollection = dataCollection;

            InitializeTimes();
            // Trades are listed by name, and ComboBoxTrade's selection is what Save stores as the
            // trade.
            ComboBoxTrade.ItemsSource = _dataCollection.Trades.OrderBy(t => t.Name);

            // The three decimal boxes get validation with the full decimal range, and their
            // "0.00"-style defaults keep CalculateTotalCosts working before any rate is entered.
            ValidationController.EnableTextBoxValidationDecimal(TextBoxCostsPerHour, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxTotalHours, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxTotalCosts, decimal.MinValue, decimal.MaxValue);
            TextBoxCostsPerHour.Text = 0.ToString("N2");
            TextBoxTotalHours.Text = 0.ToString("N2");
            TextBoxTotalCosts.Text = 0.ToString("N2");

            // The released checkbox can be edited only with the RELEASE_TIME_SHEET right from the
            // TimeTracking container; otherwise it still shows the stored value.
            CheckBoxReleased.IsEnabled = UserRightsController.ProoveUserRight(Configuration.Instance, _dataCollection.CurrentUser.RightsBitMask, UserRightContainer.TimeTracking, "RELEASE_TIME_SHEET");

            Translate();

            HandleCommandBindings();
        }

        private void InitializeTimes()
        {
            // Each combo box gets its own list from the Get methods, so no two boxes share an
            // items collection.
            ComboBoxStartHours.ItemsSource = GetHours();
            ComboBoxStartMinutes.ItemsSource = GetMinutes();
            ComboBoxEndHours.ItemsSource = GetHours();
            ComboBoxEndMinutes.ItemsSource = GetMinutes();
            ComboBoxMinutesBreak.ItemsSource = GetMinutesBreak();
        }

        /// <summary>
        /// Returns 24 strings, "00" to "23", in the same format the constructors and
        /// SetComboBoxesTime use for selection.
        /// </summary>
        private List<string> GetHours()
        {
            List<string> hours = new List<string>();

            for (int i = 0; i < 24; i++)
            {
                hours.Add(i.ToString("00"));
            }

            return hours;
        }
        /// <summary>
        /// Returns 60 strings, "00" to "59".
        /// </summary>
        private List<string> GetMinutes()
        {
            List<string> minutes = new List<string>();

            for (int i = 0; i < 60; i++)
            {
                minutes.Add(i.ToString("00"));
            }

            return minutes;
        }

        /// <summary>
        /// Steps by 5 from 0 to 595, giving 120 items; "00" pads to at least two digits, so 5
        /// becomes "05" and 120 stays "120". Only multiples of 5 can be selected as a break.
        /// </summary>
        private List<string> GetMinutesBreak()
        {
            List<string> minutesBreak = new List<string>();

            for (int i = 0; i < 600; i = i + 5)
            {
                minutesBreak.Add(i.ToString("00"));
            }

            return minutesBreak;
        }

        /// <summary>
        /// Fills labels and buttons from the translation collection; the two currency labels show
        /// the default currency's ISO code instead of a translation. The person and process boxes
        /// get "choose" placeholders, which the deselect handlers restore.
        /// </summary>
        private void Translate()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleTimeTrackingHandler");

            LabelPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPerson");
            LabelProcess.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
            LabelProcessPosition.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPosition");
            LabelTrade.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTrade");
            LabelStart.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormStart");
	        LabelEnd.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormEnd");
            LabelMinutesBreak.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormMinutesBreak");
	        LabelCostsPerHour.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCostsPerHour");
            LabelCostsPerHourCurrency.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelTotalHours.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalHours");
            LabelTotalHoursUnit.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("HourShort");
            LabelTotalCosts.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalCosts");
            LabelTotalCostsCurrency.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelCommentary.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTimeTrackingCommentary");
            LabelIsPaid.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsPaid");
            CheckBoxReleased.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridReleaseTimeSheet");
            ButtonStopTracking.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridStop");

            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }

        /// <summary>
        /// Only toggles the two boxes; their items and selections are left as they are.
        /// </summary>
        private void EnablePositionComboBoxes(bool enable)
        {
	        ComboBoxProcessPosition.IsEnabled = enable;
            ComboBoxProcessPositionSubgroup.IsEnabled = enable;
        }

        /// <summary>
        /// The position box is refreshed before the subgroup box, so its filter uses whichever
        /// subgroup is selected at that moment; called with no arguments, both selections end up
        /// empty.
        /// </summary>
        private void UpdatePositionSubgroupAndPositionComboBox(Position position = null, PositionSubGroup subgroup = null)
        {
            UpdatePositionComboBox(position);
            UpdatePositionSubgroupComboBox(subgroup);
        }

        /// <summary>
        /// Leaves out Line and Wrap positions and sorts the rest by Order. When a subgroup is
        /// selected, only positions whose SubGroupHashcode equals that subgroup's Hashcode remain;
        /// if the requested position is not among them, the box ends up with no selection.
        /// </summary>
        private void UpdatePositionComboBox(Position position = null)
        {
            if (_filterProcess != null)
            {
                var filteredPositions = _filterProcess.Positions.Where(p => !p.PositionType.In(PositionType.Line, PositionType.Wrap)).OrderBy(p => p.Order).ToList();
                if (ComboBoxProcessPositionSubgroup.SelectedItem == null)
                {
                    ComboBoxProcessPosition.ItemsSource = filteredPositions;
                }
                else
                {
                    ComboBoxProcessPosition.ItemsSource = filteredPositions.Where(p => p.SubGroupHashcode == (ComboBoxProcessPositionSubgroup.SelectedItem as PositionSubGroup).Hashcode).ToList();                    
                }

                // Replacing ItemsSource can drop the current selection, and
                // ComboBoxProcessPosition_SelectionChanged then resets _filterProcessPosition;
                // selecting the passed position afterwards writes it back.
                ComboBoxProcessPosition.SelectedItem = position;
            }
            else
            {
                ComboBoxProcessPosition.ItemsSource = null;
            }
        }

        /// <summary>
        /// The subgroup box is shown only for processes with UsePositionSubGroups, sorted by Order;
        /// otherwise it is emptied and collapsed, so the position box stays unfiltered.
        /// </summary>
        private void UpdatePositionSubgroupComboBox(PositionSubGroup subgroup = null)
        {
            if (_filterProcess != null && _filterProcess.UsePositionSubGroups)
            {
                ComboBoxProcessPositionSubgroup.Visibility = Visibility.Visible;
                ComboBoxProcessPositionSubgroup.ItemsSource = _filterProcess.PositionSubGroups.OrderBy(sg => sg.Order).ToList();
                ComboBoxProcessPositionSubgroup.SelectedItem = subgroup;
            }
            else
            {
                ComboBoxProcessPositionSubgroup.ItemsSource = null;
                ComboBoxProcessPositionSubgroup.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the crew person chooser modally and accepts the result only when it was saved and
        /// is a Crew. The rate box is overwritten with that crew's CalculatedAverageHourlyRate, and
        /// its TextChanged handler then recalculates the totals.
        /// </summary>
        private void CommandSelectPerson_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var personChooseHandler = new PersonChooseHandler(_dataCollection,
                PersonType.Crew);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();
                if (personChooseHandler.Saved && personChooseHandler.CurrentPerson != null && personChooseHandler.CurrentPerson is Crew)
                {
                    _filterPerson = personChooseHandler.CurrentPerson;
                    TextBoxPerson.Text = personChooseHandler.CurrentPerson.ToString();
                    TextBoxCostsPerHour.Text = ((Crew)_filterPerson).CalculatedAverageHourlyRate.ToString("N2");
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the process chooser with closed processes included. On save the new process
        /// replaces the old one, its positions are loaded and both position boxes are refilled with
        /// nothing selected.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var processChooseHandler = new ProcessChooseHandler(_dataCollection, hideClosed:false);
                processChooseHandler.Owner = this;
                processChooseHandler.ShowDialog();
                if (processChooseHandler.Saved)
                {
                    _filterProcess = processChooseHandler.CurrentProcess;
                    TextBoxProcess.Text = processChooseHandler.CurrentProcess.ToString();

                    EnablePositionComboBoxes(_filterProcess != null);
                    _filterProcess?.Load(positions: true);
                    UpdatePositionSubgroupAndPositionComboBox();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resets the rate to zero along with the person; once initialized, the rate box's
        /// TextChanged handler recalculates, so total costs drop to zero.
        /// </summary>
        private void CommandDeselectPerson_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _filterPerson = null;
                TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
                TextBoxCostsPerHour.Text = 0.ToString("N2");
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// With the process cleared, Save stores no process, project or position, and the next date
        /// change lets FindAssignedProcess search again because it only runs while no process is
        /// set.
        /// </summary>
        private void CommandDeselectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                _filterProcess = null;
                _filterProcessPosition = null;
                TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
                // Clearing the process disables the position boxes and clears the stored position,
                // but leaves their items as they were.
                EnablePositionComboBoxes(_filterProcess != null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Date changes recalculate and also rerun the process lookup, since the lookup depends on
        /// the time frame.
        /// </summary>
        private void DatepickerStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                    FindAssignedProcess();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatepickerEnd_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                    FindAssignedProcess();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxMinutesBreak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hour and minute changes only recalculate; the process lookup sees the new times only
        /// after a date changes.
        /// </summary>
        private void ComboBoxStartHours_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxStartMinutes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxEndHours_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxEndMinutes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Any rate edit recalculates total costs from the text as typed.
        /// </summary>
        private void TextBoxCostsPerHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTimeAndCosts();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes only when Save returns true; after a validation error, a declined reminder
        /// warning or a cancelled overlap dialog the window stays open.
        /// </summary>
        private void CommandSave_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes without saving, and Saved keeps whatever an earlier Apply set.
        /// </summary>
        private void CommandCancel_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores like Save but keeps the window open for further edits to the same TimeTracking
        /// object.
        /// </summary>
        private void CommandApply_Executed(object sender, System.Windows.RoutedEventArgs e)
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

        private void CommandStop_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                StopTracking();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Refilters the position list for the new subgroup; _filterProcessPosition is read as the
        /// argument before ItemsSource is replaced, so the stored position can be reselected when
        /// it belongs to the subgroup.
        /// </summary>
        private void ComboBoxProcessPositionSubgroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdatePositionComboBox(_filterProcessPosition);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxProcessPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Becomes null whenever the box loses its selection, for example when a refill
                // drops it.
                _filterProcessPosition = ComboBoxProcessPosition.SelectedItem as Position;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs only when a person is chosen and no process is set. It queues a stored procedure
        /// call with the person's hashcode and the form's start and end. Inside the callback each
        /// returned row replaces _filterProcess, so the last row wins; afterwards the position
        /// boxes are reset with no selection, and they are disabled when no process results.
        /// </summary>
        private void FindAssignedProcess()
        {
            if (_filterPerson == null || _filterProcess != null)
                return;

            // Checken, ob wir einen aktiven Prozess für diese Person zum angegebenen Zeitrahmen finden,
            // und diesen als Prozess anzeigen, sofern vorhanden
            _dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_FOR_CREW_AND_TIMEFRAME", (command) =>
            {
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@hashcode", _filterPerson.Hashcode));
                // The values are read inside the callback, so they reflect the form at the moment
                // the queued command runs; the end is null while tracking is running.
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@start", GetStartDateTimeValue()));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@end", GetEndDateTimeValue()));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string processHashcode = ReaderConversion.ToString(reader, "ProcessHashcode");
                        _filterProcess = _dataCollection.GetProcess(processHashcode);
                        TextBoxProcess.Text = _filterProcess?.ToString();
                    }
                }

                EnablePositionComboBoxes(_filterProcess != null);
                _filterProcess?.Load(positions: true);
                UpdatePositionSubgroupAndPositionComboBox();
            });
        }

        /// <summary>
        /// Writes charged hours and total cost into their boxes and then refreshes the rounded time
        /// labels.
        /// </summary>
        private void CalculateTimeAndCosts()
        {
            decimal hoursToCharge = CalculateHoursToCharge();
            TextBoxTotalHours.Text = hoursToCharge.ToString("N2");

            decimal totalCosts = CalculateTotalCosts();
            TextBoxTotalCosts.Text = totalCosts.ToString("N2");

            SetRoundedLabels();
        }

        private decimal CalculateHoursToCharge()
        {
            // Decimal division keeps fractions, e.g. 135 minutes gives 2.25 hours; a break longer
            // than the span yields negative hours.
            return (decimal)CalculateMinutesToCharge() / 60;
        }

        /// <summary>
        /// Shows the quarter-hour values that CalculateMinutesToCharge uses when rounding is on:
        /// start goes through RoundToNearestQuarterHour and end through
        /// RoundUpToNearestQuarterHour. The labels are filled whether or not the rounding setting
        /// is active, and the end label stays empty while tracking is running.
        /// </summary>
        private void SetRoundedLabels()
        {
	        LabelStartRounded.Content = "";
	        LabelEndRounded.Content = "";

	        DateTime start = GetStartDateTimeValue();
	        DateTime? end = GetEndDateTimeValue();

	        start = TimeTrackingController.RoundToNearestQuarterHour(start);
            if (end != null)
	            end = TimeTrackingController.RoundUpToNearestQuarterHour(end.Value);

            LabelStartRounded.Content = start.Hour.ToString("00") + ":" + start.Minute.ToString("00");
	        if (end != null)
	        {
		        LabelEndRounded.Content = end.Value.Hour.ToString("00") + ":" + end.Value.Minute.ToString("00");

		        // An end that reads "00:00" after rounding is shown as "23:59 + 1" to mark
		        // midnight at the end of the day.
		        if (LabelEndRounded.Content.ToString() == "00:00")
		        {
			        LabelEndRounded.Content = "23:59 + 1";
		        }
	        }
        }

        /// <summary>
        /// Returns zero while tracking is running because the end is null. The setting comes from
        /// DataCollection.CurrentInstance. Without rounding, 08:10 to 12:40 with a 30-minute break
        /// gives 270 − 30 = 240 minutes; seconds are always zero, so the int cast drops nothing.
        /// </summary>
        private int CalculateMinutesToCharge()
        {
            DateTime start = GetStartDateTimeValue();
            DateTime? end = GetEndDateTimeValue();
            int minutesBreak = GetMinutesBreakValue();

            int minutesToCharge = 0;

            if (DataCollection.CurrentInstance.IxriNoSettings.TimeTrackingRoundToQuarterHours)
            {
                if (end != null)
                {
                    DateTime roundedStart = TimeTrackingController.RoundToNearestQuarterHour(start);
                    // With rounding on, the break is subtracted from the span between the rounded
                    // start and the rounded-up end.
                    minutesToCharge = (int)(TimeTrackingController.RoundUpToNearestQuarterHour(end.Value) - roundedStart).TotalMinutes - minutesBreak;
                }
            }
            else
            {
                if (end != null)
                {
                    minutesToCharge = (int)(end.Value - start).TotalMinutes - minutesBreak;
                }
            }

            return minutesToCharge;
        }

        /// <summary>
        /// Reads the rate from the text box with ToDecimal and multiplies it by freshly computed
        /// hours, e.g. 4.00 hours at 45.00 gives 180.00.
        /// </summary>
        private decimal CalculateTotalCosts()
        {
            decimal costsPerHour = TextBoxCostsPerHour.Text.ToDecimal();
            return CalculateHoursToCharge() * costsPerHour;
        }

        /// <summary>
        /// Returns true only when the record was stored. The order matters: the open-reminder check
        /// comes first, then validation, then the controls are copied into TimeTracking, then
        /// overlaps are handled, and only then is the record stored.
        /// </summary>
        private bool Save()
        {
            bool saveResult = false;
            string errorMessage = string.Empty;

            // Prüfen, ob eine nicht laufende Arbeitszeiterfassung für eine Person gespeichert wird
            if (!TimeTracking.IsRunning && _filterPerson != null)
            {
                // Prüfen, ob die Person zum aktuellen Benutzer, welcher offene Reminder nicht ignorieren darf, ungeöffnete Reminders hat!
                if (_filterPerson.Hashcode == _dataCollection.CurrentUser.SynchronizedWith?.Hashcode && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TimeTracking, "IGNORE_OPEN_REMINDERS") && Reminder.GetReadyReminders(_dataCollection.Reminders, _dataCollection.CurrentUser, GetEndDateTimeValue().Value).Any())
                {
                    // This warning appears only when the stored record is not running, the chosen
                    // person is the user's synchronized person, the user lacks
                    // IGNORE_OPEN_REMINDERS, and reminders are ready as of the end time.
                    // _isRunning can only go from true to false, so the end has a value here. Yes
                    // creates a notification reminder and a CONFIRMED history entry and continues;
                    // No returns false before validation.
                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NotifyTimeTrackingOpenReminders"), Reminder.GetReadyReminders(_dataCollection.Reminders, _dataCollection.CurrentUser, GetEndDateTimeValue().Value).Count), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleFormularWarning")) == MessageBoxResult.Yes)
                    {
                        // Reminder erstellen, dass diese angebrochen wurden
                        ReminderController.CreateAndStoreReminderForReminderSettings(_dataCollection, ReminderType.Notification, _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTracking"), null, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("LeftWithOpenReminders"), _dataCollection.CurrentUser.FirstnameLastname, Reminder.GetReadyReminders(_dataCollection.Reminders, _dataCollection.CurrentUser, GetEndDateTimeValue().Value).Count), DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.NumericValue == SettingsReminderSettingName.OpenReminderTimeTracking.NumericValue).SettingName);

                        // Ereignis in der History erstellen
                        HistoryHandlerController.CreateHistory(_dataCollection, "CONFIRMED", HistoryParticipatorType.Agent, _dataCollection.CurrentUser, HistoryParticipatorType.TimeTracking, TimeTracking, true);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Fields are copied only when every check in FormIsValid passes; otherwise the
            // collected messages are shown and nothing is written.
            if (FormIsValid(out errorMessage))
            {
                TimeTracking.Person = _filterPerson;
                TimeTracking.Process = _filterProcess;
                // The project is always taken from the chosen process, so it is cleared whenever
                // no process is set.
                TimeTracking.Project = _filterProcess?.Project;
                TimeTracking.Position = _filterProcessPosition;
                TimeTracking.Trade = ComboBoxTrade.SelectedItem as Trade;
                TimeTracking.Start = GetStartDateTimeValue();
                TimeTracking.End = GetEndDateTimeValue();
                TimeTracking.MinutesBreak = GetMinutesBreakValue();
                TimeTracking.MinutesToCharge = CalculateMinutesToCharge();
                TimeTracking.CostsPerHour = TextBoxCostsPerHour.Text.ToDecimal();
                TimeTracking.CostsTotal = CalculateTotalCosts();
                TimeTracking.Commentary = TextBoxCommentary.Text;
                // IsChecked.Value expects both checkboxes to hold true or false, not an
                // indeterminate null.
                TimeTracking.IsReleased = CheckBoxReleased.IsChecked.Value;
                TimeTracking.IsRunning = _isRunning;
                TimeTracking.IsPaid = CheckboxIsPaid.IsChecked.Value;

                // Prüfen, ob diese Arbeitszeiterfassung Überschneidungen zu anderen hat
                // Wenn ja, kann Sie diese auftrennen, überschreiben oder den Vorgang abbrechen
                if (TimeTracking.Start.HasValue && TimeTracking.End.HasValue)
                {
                    // Only records with both start and end are checked, so a running record skips
                    // this. Yes conforms the overlapping records into objPackage and stores them,
                    // No saves while leaving the overlaps, and Cancel leaves saveResult false. In
                    // every case, the record's fields are already overwritten in memory.
                    var overlaps = TimeTrackingController.GetOverlappingTimeTrackingsForPerson(_dataCollection, TimeTracking);
                    if (overlaps.Count > 0)
                    {
                        var result = PopupControls.YesNoCancelDialogue(Owner, _dataCollection.Configuration,
                            _dataCollection.GetTranslation("QuestionCutExistingTimeTrackingMessage"),
                            _dataCollection.GetTranslation("QuestionCutExistingTimeTrackingHeadline"));

                        if (result == MessageBoxResult.Yes)
                        {
                            var objPackage = new List<IStorableBase>();
                            TimeTrackingController.ConformOverlappingTimeTrackings(TimeTracking, overlaps, objPackage);
                            StoringProcessor.HandleStorable(objPackage);
                            _dataCollection.AddUniqueRange(objPackage);

                            saveResult = true;
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            saveResult = true;
                        }
                    }
                    else
                    {
                        saveResult = true;
                    }
                }
                else
                {
                    saveResult = true;
                }

                if (saveResult)
                {
                    // The record is stored, and the same object is then added to the collection's
                    // TimeTrackings.
                    StoringProcessor.HandleStorable(TimeTracking);
                    _dataCollection.TimeTrackings.Add(TimeTracking);
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saveResult;
        }

        /// <summary>
        /// Builds the start from the picker's date plus the hour and minute strings, with seconds
        /// set to zero. With no date selected, SelectedDate.Value throws, which FormIsValid turns
        /// into an error message.
        /// </summary>
        private DateTime GetStartDateTimeValue()
        {
            return new DateTime(DatepickerStart.SelectedDate.Value.Year, DatepickerStart.SelectedDate.Value.Month, DatepickerStart.SelectedDate.Value.Day,
                Convert.ToInt32(ComboBoxStartHours.SelectedItem),
                Convert.ToInt32(ComboBoxStartMinutes.SelectedItem),
                00);
        }

        /// <summary>
        /// Returns null while tracking is running, whatever the end controls show.
        /// </summary>
        private DateTime? GetEndDateTimeValue()
        {
            if (_isRunning)
                return null;

            return new DateTime(DatepickerEnd.SelectedDate.Value.Year, DatepickerEnd.SelectedDate.Value.Month, DatepickerEnd.SelectedDate.Value.Day,
                Convert.ToInt32(ComboBoxEndHours.SelectedItem),
                Convert.ToInt32(ComboBoxEndMinutes.SelectedItem),
                00);
        }

        /// <summary>
        /// A missing selection converts to 0.
        /// </summary>
        private int GetMinutesBreakValue()
        {
            return Convert.ToInt32(ComboBoxMinutesBreak.SelectedItem);
        }

        /// <summary>
        /// Collects every failing check, one translated line each, rather than stopping at the
        /// first. A missing end (running) skips the order check, and equal start and end pass.
        /// </summary>
        private bool FormIsValid(out string errorMessage)
        {
            bool valid = true;
            StringBuilder sbErrors = new StringBuilder();
            DateTime start = default(DateTime);
            DateTime? end = null;

            if (_filterPerson == null)
            {
                valid = false;
                sbErrors.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPerson"));
            }

            try
            {
                start = GetStartDateTimeValue();
            }
            catch
            {
                valid = false;
                sbErrors.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartDate"));
            }

            try
            {
                end = GetEndDateTimeValue();
            }
            catch
            {
                valid = false;
                sbErrors.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidEndDate"));
            }

            // Start later than end is rejected, e.g. 14:00 to 13:30 on the same day.
            if (end.HasValue && start > end.Value)
            {
                valid = false;
                sbErrors.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartEndDates"));
            }

            errorMessage = sbErrors.ToString();

            return valid;
        }

        /// <summary>
        /// Fills the end with the current date and minute, unlocks the end controls, hides the stop
        /// button and clears _isRunning, so later calculations and Save use a real end. The total
        /// boxes refresh only if one of these assignments changes a selection and raises its
        /// handler; Save recomputes minutes and costs on its own.
        /// </summary>
        private void StopTracking()
        {
            string hourEnd = DateTime.Now.Hour.ToString("00");
            string minuteEnd = DateTime.Now.Minute.ToString("00");

            DatepickerEnd.SelectedDate = DateTime.Now.Date;
            SetComboBoxValue(ComboBoxEndHours, hourEnd);
            SetComboBoxValue(ComboBoxEndMinutes, minuteEnd);

            DatepickerEnd.IsEnabled = true;
            ComboBoxEndHours.IsEnabled = true;
            ComboBoxEndMinutes.IsEnabled = true;
            ButtonStopTracking.Visibility = Visibility.Hidden;

            _isRunning = false;

            SetRoundedLabels();
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs after every close, whether through Save, Cancel or Escape, handing focus back to
        /// the owner.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus wieder auf den Owner setzen
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
