/*
 * Creates or edits an absence record (a Process) for a crew person, a transport, or both, with a
 * client, an absence type, start and end date and time, and a comment. Every data constructor goes
 * through Initialize, which fills the combo boxes, translates labels, wires the commands and sets
 * both times to now; the overloads then preset a person, a transport, a time range or an existing
 * process through AugmentForm. Save and Apply both call Save, which validates the form, creates or
 * edits the process, checks crew overbooking, then stores and exports it. The chosen person and
 * transport live in _filterPerson and _filterTransport, which Save reads.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Controller;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using ValidationError = IxriNo.DataWarehouse.Models.ValidationError;

namespace CyraRex.Handler
{
    public partial class AbsenceProcessHandler : System.Windows.Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, IStorableHandlerUserControl, IWindow
    {
        /// <summary>
        /// Each command is bound to its handler and assigned to its button in
        /// HandleCommandBindings; every window instance has its own command objects.
        /// </summary>
        public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandSelectTransport = new RoutedCommand();
        public RoutedCommand CommandCreateReminder = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Set by Initialize before Translate and HandleCommandBindings run, because both read
        /// configuration, translations and the current user from it; the designer constructor
        /// leaves it null.
        /// </summary>
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        // The person to filter
        private Person _filterPerson;
        // The transport to filter
        private Transport _filterTransport;
        /// <summary>
        /// When true and Process is not yet stored, Save creates a vacation inquiry instead of an
        /// absence process, and no transport is passed. Only the three-argument person constructor
        /// sets it.
        /// </summary>
        private bool _vacationInquiry;

        #region - Properties -

        /// <summary>
        /// Becomes true after any successful Save, whether through Save or Apply, so a caller can
        /// read it after ShowDialog returns even if the user later cancelled.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Exposes Process to the storable handler interfaces; setting it replaces Process but does
        /// not refill the form fields.
        /// </summary>
        public Process CurrentStorable
        {
            get { return Process; }
            set { Process = value; }
        }

        /// <summary>
        /// Null until Save creates one, unless the process constructor supplied it; each save
        /// replaces it with the value returned by ProcessController.
        /// </summary>
        public Process Process { get; private set; }

        public Mail Mail { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The setter only writes the field; unlike the constructors it updates neither
        /// TextBoxPerson nor ButtonSelectPerson.
        /// </summary>
        public Person FilterPerson
        {
            get { return _filterPerson; }
            set { _filterPerson = value; }
        }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }
        #endregion

        #region - Command Bindings
        /// <summary>
        /// Adds a binding for each command to this window and assigns the command to its button,
        /// then adds keyboard shortcuts: Ctrl+S applies, Ctrl+Return saves and closes, Escape
        /// cancels. Initialize calls it once, after _dataCollection is set, since CanCreateReminder
        /// reads it.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandSelectPersonBinding = new CommandBinding(CommandSelectPerson, CommandSelectPerson_Executed);
            this.CommandBindings.Add(commandSelectPersonBinding);
            this.ButtonSelectPerson.Command = this.CommandSelectPerson;

            var commandSelectTransportBinding = new CommandBinding(CommandSelectTransport, CommandSelectTransport_Executed);
            this.CommandBindings.Add(commandSelectTransportBinding);
            this.ButtonSelectTransport.Command = this.CommandSelectTransport;

            var commandSaveBinding = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(commandSaveBinding);
            this.ButtonSave.Command = this.CommandSave;

            var commandCancelBinding = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(commandCancelBinding);
            this.ButtonCancel.Command = this.CommandCancel;

            // Apply is enabled through CanApply, which follows the button's own IsEnabled state.
            var commandApplyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandApplyBinding);
            this.ApplyButton.Command = this.CommandApply;

            var createReminderBinding = new CommandBinding(CommandCreateReminder, CommandCreateReminder_Executed, CanCreateReminder);
            this.CommandBindings.Add(createReminderBinding);
            this.ButtonCreateReminder.Command = this.CommandCreateReminder;

            #region Tastaturkombination
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
            #endregion

        }

        /// <summary>
        /// Allows a reminder only when the current user holds the REMINDER/CREATE right and the
        /// process has already been stored, so a form that has never been saved offers no reminder.
        /// </summary>
        private void CanCreateReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "REMINDER", "CREATE")
                               && Process != null
                               && Process.IsStored;
        }

        /// <summary>
        /// Opens a modal reminder dialog owned by this window, with a subject built from the stored
        /// process. Save also calls this directly with null arguments, bypassing CanExecute, so the
        /// stored check is repeated here. Any exception is logged together with the process.
        /// </summary>
        private void CommandCreateReminder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Process != null && Process.IsStored)
                {
                    NewReminderHandler handler = new NewReminderHandler(this, _dataCollection, ReminderController.CreateReminderSubjectAbsence(Process));
                    handler.Owner = this;
                    handler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log(Process);
            }
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion

        /// <summary>
        /// Only builds the controls; _dataCollection stays null and no commands, translations or
        /// item lists are set up.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public AbsenceProcessHandler()
        {
            InitializeComponent();
        }

        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            this.Initialize(dataCollection);
        }

        /// <summary>
        /// With a person, the name is shown and the choose button is disabled so the person stays
        /// fixed; with null, the text box keeps the prompt set by Translate and the button stays
        /// enabled.
        /// </summary>
        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Person filterPerson)
        {
            this.Initialize(dataCollection);
            this._filterPerson = filterPerson;

            if (_filterPerson != null)
                this.TextBoxPerson.Text = _filterPerson.ToString();

            this.ButtonSelectPerson.IsEnabled = (_filterPerson == null);
        }

        /// <summary>
        /// Same as the person constructor, but also marks the window as a vacation inquiry so that
        /// the first save creates an inquiry rather than an absence.
        /// </summary>
        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Person filterPerson, bool isVacationInquiry)
        {
            this.Initialize(dataCollection);
            this._filterPerson = filterPerson;

            if (_filterPerson != null)
                this.TextBoxPerson.Text = _filterPerson.ToString();

            this.ButtonSelectPerson.IsEnabled = (_filterPerson == null);

            this._vacationInquiry = isVacationInquiry;
        }

        /// <summary>
        /// With a transport, its text is shown and the choose button is disabled; with null, the
        /// button stays enabled.
        /// </summary>
        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Transport filterTransport)
        {
            this.Initialize(dataCollection);
            this._filterTransport = filterTransport;

            if (_filterTransport != null)
                this.TextBoxTransport.Text = _filterTransport.ToString();

            this.ButtonSelectTransport.IsEnabled = (_filterTransport == null);
        }

        /// <summary>
        /// Presets both dates and times; for example a start at 14:05 selects "14" and "05" in the
        /// start combo boxes.
        /// </summary>
        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, DateTime start, DateTime end)
        {
            this.Initialize(dataCollection);
            this.SetComboBoxesTime(start, end);
        }

        /// <summary>
        /// The client combo is disabled because the client of an existing process is not changed
        /// here. Process is assigned before AugmentForm, so once stored, Save takes the edit
        /// branch.
        /// </summary>
        public AbsenceProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Process process)
        {
            this.Initialize(dataCollection);
            this.ComboBoxClients.IsEnabled = false;
            this.Process = process;
            this.AugmentForm(this.Process);
        }

        /// <summary>
        /// Loads and augments the process, then finds its absence positions: the position whose
        /// article summary is the crew summary, and the one whose summary is the transport summary,
        /// both named Configuration.ABSENCE_ARTICLE_NAME. The first article of each position
        /// supplies the person or transport shown in the form. Dates, type and comment follow, and
        /// a released vacation inquiry makes the form read-only.
        /// </summary>
        public void AugmentForm(Process process)
        {
            process.Load(true, true, false, false, false, false, false, false, false, false, true);
            process.AugmentAll(_dataCollection);

            if (this.ComboBoxClients.Items.Contains(process.Client))
            {
                this.ComboBoxClients.SelectedItem = process.Client;
            }

            // Both names use the same constant; the ArticleType in each lookup below tells the
            // crew and transport summaries apart.
            string personArticleName = Configuration.ABSENCE_ARTICLE_NAME;
            string transportArticleName = Configuration.ABSENCE_ARTICLE_NAME;
            var summaries = _dataCollection.ArticleSummaries;
            var personSummary = summaries.FirstOrDefault(s => s?.ArticleType == ArticleType.Crew && s.Name == personArticleName);
            var transportSummary = summaries.FirstOrDefault(s => s?.ArticleType == ArticleType.Transport && s.Name == transportArticleName);

            // Positions are matched by comparing against the summary found above; if no summary
            // matched, the summary is null and only a position with a null summary would match.
            var personPosition = process.Positions.FirstOrDefault(p => p.ArticleSummary == personSummary);
            // With no matching position or an empty article list, _filterPerson becomes null,
            // replacing any earlier value, while the text box keeps whatever text it had.
            this._filterPerson = (personPosition != null && personPosition.Articles?.Count > 0) ? personPosition.Articles.First().Article?.Person : null;

            if (this._filterPerson != null)
                this.TextBoxPerson.Text = _filterPerson.ToString();

            var transportPosition = process.Positions.FirstOrDefault(p => p.ArticleSummary == transportSummary);
            // Same rule as for the person: the transport comes from the first article of the
            // matching position, or is null.
            this._filterTransport = (transportPosition != null && transportPosition.Articles?.Count > 0) ? transportPosition.Articles.First().Article?.Transport : null;

            if (this._filterTransport != null)
                this.TextBoxTransport.Text = _filterTransport.ToString();

            if (process.AbsenceProcessType != null)
            {
                this.ComboBoxAbsenceType.SelectedItem = process.AbsenceProcessType;
            }

            // A missing first or last working day shows today's date with hour and minute "00".
            this.SetComboBoxesTime(process);

            this.TextBoxCommentary.Text = process.Comment;

            // Only the controls are locked; the empty message is passed through.
            if (process.ReleasedVacationInquiry)
                EnableReadOnlyForm(true, "");
        }

        /// <summary>
        /// Formats hour and minute as two digits so they match the combo items, for example 9:05
        /// gives "09" and "05"; only the date part goes into the date pickers.
        /// </summary>
        private void SetComboBoxesTime(DateTime start, DateTime end)
        {
            string startHour = start.Hour.ToString("00");
            string startMinute = start.Minute.ToString("00");
            string endHour = end.Hour.ToString("00");
            string endMinute = end.Minute.ToString("00");

            this.DatepickerStart.SelectedDate = start.Date;
            this.SetComboBoxValue(ComboBoxStartHours, startHour);
            this.SetComboBoxValue(ComboBoxStartMinutes, startMinute);
            this.DatepickerEnd.SelectedDate = end.Date;
            this.SetComboBoxValue(ComboBoxEndHours, endHour);
            this.SetComboBoxValue(ComboBoxEndMinutes, endMinute);
        }

        /// <summary>
        /// Each missing bound falls back independently, so a process with only a first working day
        /// shows its start and today 00:00 as end.
        /// </summary>
        private void SetComboBoxesTime(Process process)
        {
            string startHour = process.FirstWorkingDay.HasValue ? process.FirstWorkingDay.Value.Hour.ToString("00") : "00";
            string startMinute = process.FirstWorkingDay.HasValue ? process.FirstWorkingDay.Value.Minute.ToString("00") : "00";
            string endHour = process.LastWorkingDay.HasValue ? process.LastWorkingDay.Value.Hour.ToString("00") : "00";
            string endMinute = process.LastWorkingDay.HasValue ? process.LastWorkingDay.Value.Minute.ToString("00") : "00";

            this.DatepickerStart.SelectedDate = process.FirstWorkingDay.HasValue ? process.FirstWorkingDay.Value.Date : DateTime.Now.Date;
            this.SetComboBoxValue(ComboBoxStartHours, startHour);
            this.SetComboBoxValue(ComboBoxStartMinutes, startMinute);
            this.DatepickerEnd.SelectedDate = process.LastWorkingDay.HasValue ? process.LastWorkingDay.Value.Date : DateTime.Now.Date;
            this.SetComboBoxValue(ComboBoxEndHours, endHour);
            this.SetComboBoxValue(ComboBoxEndMinutes, endMinute);
        }

        /// <summary>
        /// Selects the value only when the combo has an item list and the exact string is in it;
        /// otherwise the previous selection, such as the current time set by Initialize, stays.
        /// </summary>
        private void SetComboBoxValue(ComboBox comboBox, string value)
        {
            if (comboBox != null && comboBox.ItemsSource != null && comboBox.Items.Contains(value))
            {
                comboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// The order matters: InitializeComponent creates the controls, _dataCollection must be set
        /// before Translate and the command bindings read it, and the time lists must be filled
        /// before the current time is selected.
        /// </summary>
        private void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;

            // Client
            this.ComboBoxClients.ItemsSource = ClientController.GetClientsByPersonUser(dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
            // The default client is chosen only if the current user's client list contains it,
            // otherwise the first client is chosen. With no clients nothing is selected and
            // FormIsValid rejects the form.
            Client configurationDefaultClient = dataCollection.Clients[dataCollection.Configuration.DefaultClientHashcode];
            if (configurationDefaultClient != null && ComboBoxClients.Items.Contains(configurationDefaultClient))
                ComboBoxClients.SelectedItem = configurationDefaultClient;
            else if (ComboBoxClients.Items.Count > 0)
                ComboBoxClients.SelectedIndex = 0;

            // Abwesenheitsart
            this.ComboBoxAbsenceType.ItemsSource = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.AbsenceProcessType>.GetObjects();

            // Uhrzeiten
            this.InitializeTimes();

            // Translate also writes the choose-person prompt into TextBoxPerson, so it must run
            // before the constructors put a person's name there.
            Translate();

            HandleCommandBindings();

            // Both start and end default to the current moment, for example today 09:07 to today
            // 09:07, which passes the start-before-end check. Only the year, month and day of the
            // picker are read back when saving.
            var now = DateTime.Now;
            this.DatepickerStart.SelectedDate = now;
            this.ComboBoxStartHours.SelectedItem = now.Hour.ToString("00");
            this.ComboBoxStartMinutes.SelectedItem = now.Minute.ToString("00");
            this.DatepickerEnd.SelectedDate = now;
            this.ComboBoxEndHours.SelectedItem = now.Hour.ToString("00");
            this.ComboBoxEndMinutes.SelectedItem = now.Minute.ToString("00");
        }

        /// <summary>
        /// Each combo box gets its own list instance.
        /// </summary>
        private void InitializeTimes()
        {
            this.ComboBoxStartHours.ItemsSource = this.GetHours();
            this.ComboBoxStartMinutes.ItemsSource = this.GetMinutes();
            this.ComboBoxEndHours.ItemsSource = this.GetHours();
            this.ComboBoxEndMinutes.ItemsSource = this.GetMinutes();
        }

        /// <summary>
        /// Returns the 24 strings "00" to "23".
        /// </summary>
        private List<string> GetHours()
        {
            List<string> hourList = new List<string>();

            for (int i = 0; i < 24; i++)
            {
                hourList.Add(i.ToString("00"));
            }

            return hourList;
        }

        /// <summary>
        /// Returns the 60 strings "00" to "59".
        /// </summary>
        private List<string> GetMinutes()
        {
            List<string> minuteList = new List<string>();

            for (int i = 0; i < 60; i++)
            {
                minuteList.Add(i.ToString("00"));
            }

            return minuteList;
        }

        private List<string> GetMinutesBreak()
        {
            List<string> minuteList = new List<string>();

            for (int i = 0; i < 10 * 60; i = i + 5)
            {
                minuteList.Add(i.ToString("00"));
            }

            return minuteList;
        }

        /// <summary>
        /// Fills the title, labels and button texts from the configuration translation collection
        /// by key.
        /// </summary>
        private void Translate()
        {
            this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAbsenceProcessHandler");
            this.LabelClient.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormClient");
            this.LabelPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPerson");
            this.TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
            this.LabelAbsenceType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormAbsenceType");
            this.LabelStart.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormStart");
            this.LabelEnd.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormEnd");
            this.LabelCommentary.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTimeTrackingCommentary");
            this.ButtonCreateReminder.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonProcessCreateReminder");
            this.ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            this.ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            this.ApplyButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
        }

        /// <summary>
        /// Sets IsReadOnly and enables or disables the client, person, transport, type, date and
        /// time controls; the comment box and the save, apply and cancel buttons are left as they
        /// are.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
            this.ComboBoxClients.IsEnabled = !readOnly;
            this.ButtonSelectPerson.IsEnabled = !readOnly;
            this.ButtonSelectTransport.IsEnabled = !readOnly;
            this.ComboBoxAbsenceType.IsEnabled = !readOnly;
            this.ComboBoxEndHours.IsEnabled = !readOnly;
            this.ComboBoxEndMinutes.IsEnabled = !readOnly;
            this.ComboBoxStartHours.IsEnabled = !readOnly;
            this.ComboBoxStartMinutes.IsEnabled = !readOnly;
            this.DatepickerEnd.IsEnabled = !readOnly;
            this.DatepickerStart.IsEnabled = !readOnly;
        }

        #region - Button Events -
        /// <summary>
        /// Opens a modal crew chooser. The selection is taken only when the dialog reports Saved
        /// and the chosen person is a Crew; otherwise the previous person stays. Exceptions are
        /// logged.
        /// </summary>
        private void CommandSelectPerson_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler ph = new PersonChooseHandler(_dataCollection, PersonType.Crew, null, null, null, false, null, null, null);
                ph.Owner = this;
                ph.ShowDialog();

                if (ph.Saved)
                {
                    if (ph.CurrentPerson != null && ph.CurrentPerson is Crew)
                    {
                        _filterPerson = ph.CurrentPerson;
                        this.TextBoxPerson.Text = ph.CurrentPerson.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a modal transport chooser and takes its transport only when the dialog reports
        /// Saved and returns a non-null transport; otherwise the previous transport stays.
        /// </summary>
        private void CommandSelectTransport_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TransportChooseHandler tranch = new TransportChooseHandler(_dataCollection);
                tranch.Owner = this;
                tranch.ShowDialog();

                if (tranch.Saved)
                {
                    if (tranch.CurrentTransport != null)
                    {
                        _filterTransport = tranch.CurrentTransport;
                        this.TextBoxTransport.Text = tranch.CurrentTransport.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes only after a successful save; on a validation or overbooking error, Save has
        /// already shown a popup and the window stays open.
        /// </summary>
        private void CommandSave_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing raises Window_Closed, which refreshes the owner's tabs and clears the
        /// waiting-list entry.
        /// </summary>
        private void CommandCancel_Executed(object sender, System.Windows.RoutedEventArgs e)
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

        /// <summary>
        /// Keeps the window open after saving. The client combo is then locked, and if the process
        /// now counts as stored, later saves take the edit branch.
        /// </summary>
        private void CommandApply_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    this.ComboBoxClients.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only when the form is valid and no overbooking errors are found. An
        /// unstored process is created as an absence or, with _vacationInquiry, as a vacation
        /// inquiry; a stored one is edited whatever _vacationInquiry says. Process is replaced
        /// before the overbooking check, so after a failed check it holds the unstored result, and
        /// the next attempt creates it again.
        /// </summary>
        public bool Save()
        {
            bool isSuccess = false;
            string errorMessage = string.Empty;

            if (this.FormIsValid(out errorMessage))
            {
                AbsenceProcessType processType = (AbsenceProcessType)this.ComboBoxAbsenceType.SelectedItem;
                DateTime start = this.GetStartDateTimeValue();
                DateTime end = this.GetEndDateTimeValue();
                string commentary = this.TextBoxCommentary.Text;

                if (!this._vacationInquiry && (Process == null || !Process.IsStored))
                {
                    Process = ProcessController.CreateAbsenceProcess(_dataCollection, ComboBoxClients.SelectedItem as Client, _filterPerson, _filterTransport, processType, start, end, commentary);
                }
                else if (this._vacationInquiry && (Process == null || !Process.IsStored))
                {
                    Process = ProcessController.CreateVacationInquiryProcess(_dataCollection, ComboBoxClients.SelectedItem as Client, _filterPerson, processType, start, end, commentary);
                }
                else
                {
                    Process = ProcessController.EditAbsenceProcess(Process, _dataCollection, _filterPerson, _filterTransport, processType, start, end, commentary);
                }

                // Overbooking is checked on the new process's positions against
                // _dataCollection.Client; any error shows all descriptions, one per line, in a
                // popup and skips storing.
                List<ValidationError> errors = ValidationController.ValidateCrewAssignmentOverbooking(_dataCollection.Configuration, _dataCollection.Client, Process, Process.Positions);

                if (errors.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var error in errors)
                    {
                        sb.AppendLine(error.Description);
                    }
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, sb.ToString(), false, 500, 0);
                }
                else
                {
                    // Storing runs only without overbooking errors: the mail waiting list is
                    // handled for this hashcode, then the process is stored, added to the
                    // in-memory processes through AddUnique, and exported.
                    ProcessMailController.SaveFromWaitingList(_dataCollection, this.Process.Hashcode);
                    StoringProcessor.HandleStorable(Process);
                    _dataCollection.Processes.AddUnique(Process);
                    ProcessUIController.ExportProcessToTarget(this, this._dataCollection, this.Process);

                    // After storing, the user is asked whether to create a reminder; on yes, the
                    // reminder handler runs directly and its own stored check decides whether the
                    // dialog opens.
                    if (MessageBoxResult.Yes == PopupControls.YesNoDialogue(this, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupSendReminder"), _dataCollection.Configuration.TranslationCollection.GetTranslation("REMINDER")))
                    {
                        this.CommandCreateReminder_Executed(null, null);
                    }

                    isSuccess = true;
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage, false);
            }

            return isSuccess;
        }

        /// <summary>
        /// Combines the start picker's date with the selected hour and minute strings and zero
        /// seconds, for example the picked day with "08" and "30" gives that day at 08:30:00. With
        /// no date selected, reading SelectedDate.Value throws, and FormIsValid turns that into an
        /// error line.
        /// </summary>
        private DateTime GetStartDateTimeValue()
        {
            return new DateTime(this.DatepickerStart.SelectedDate.Value.Year, this.DatepickerStart.SelectedDate.Value.Month, this.DatepickerStart.SelectedDate.Value.Day, Convert.ToInt32(this.ComboBoxStartHours.SelectedItem), Convert.ToInt32(this.ComboBoxStartMinutes.SelectedItem), 0);
        }

        /// <summary>
        /// Builds the end moment the same way from the end picker and end combo boxes.
        /// </summary>
        private DateTime GetEndDateTimeValue()
        {
            return new DateTime(this.DatepickerEnd.SelectedDate.Value.Year, this.DatepickerEnd.SelectedDate.Value.Month, this.DatepickerEnd.SelectedDate.Value.Day, Convert.ToInt32(this.ComboBoxEndHours.SelectedItem), Convert.ToInt32(this.ComboBoxEndMinutes.SelectedItem), 0);
        }
        #endregion

        /// <summary>
        /// Runs the same checks as Save without showing any message.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = null;
            return this.FormIsValid(out errorMessage);
        }

        /// <summary>
        /// Collects every failure rather than stopping at the first, each as a translated line: a
        /// client must be selected, a person or a transport must be set, the type must not be
        /// Undefined, start and end must be buildable, and start must not be after end. Equal start
        /// and end pass; start 10:00 and end 09:59 on the same day fail.
        /// </summary>
        private bool FormIsValid(out string errorMessage)
        {
            bool isValid = true;
            StringBuilder sb = new StringBuilder();
            DateTime? start = null, end = null;

            if (ComboBoxClients.SelectedItem == null)
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidClient"));
            }
            if (this._filterPerson == null && this._filterTransport == null)
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPersonOrTransport"));
            }

            // The cast assumes the selected item is an AbsenceProcessType, which the item source
            // set in Initialize provides.
            if (this.ComboBoxAbsenceType.SelectedItem == null || (AbsenceProcessType)this.ComboBoxAbsenceType.SelectedItem == AbsenceProcessType.Undefined)
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAbsenceProcessType"));
            }

            try
            {
                start = this.GetStartDateTimeValue();
            }
            catch
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartDate"));
            }

            try
            {
                end = this.GetEndDateTimeValue();
            }
            catch
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidEndDate"));
            }

            // Order is compared only when both moments could be built, so a broken date reports
            // only its own error.
            if (start.HasValue && end.HasValue && start.Value > end.Value)
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartEndDates"));
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front; errors are logged.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Schließen des Splash Screens
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs on every close, after save or cancel. Only with an owner is that window activated
        /// and its process, dashboard and mail grids refreshed. The waiting-list removal runs in
        /// either case, with a null hashcode when no process exists.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Handler im dahinter befindlichen Tab aktualisieren
                if (this.Owner != null)
                {
                    this.Owner.Activate();

                    var tabManager = TabManager.Instance(Owner, null, _dataCollection);
                    tabManager.RefreshDataGrid(TabManagerTabs.Process);
                    tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
                    tabManager.RefreshDataGrid(TabManagerTabs.Mail);
                }

                //Buchung aus der Warteliste entfernen
                ProcessMailController.RemoveFromWaitingList(Process?.Hashcode);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
