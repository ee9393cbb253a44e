/*
 * Dialog that turns a required description and a positive amount into a single credit-note
 * position on a target process. One constructor takes the person, working days and client from a
 * source process, uses the given target process and hides the type and working-day choice. The
 * other constructor creates a new target process for a person under the current client and offers
 * rental, selling or service as the type. Both constructors run Initialize first, which builds,
 * translates and binds the controls. The save command and the closing prompt both go through
 * IsValid and Save and set the public Saved flag, so the opener can tell whether TargetProcess was
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
	public partial class ConfigurableCreditNoteHandler : Window
	{
		private DataCollection _dataCollection;
		private ControlTranslator _controlTranslator;

		public Person Person { get; private set; }
		private Client _client;

		/// <summary>
		/// Defaults to a single working day for today. The source-process constructor replaces it
		/// when the source has working days, and the working-day chooser replaces it when that
		/// chooser is saved.
		/// </summary>
		private List<WorkingDay> _workingDays = new List<WorkingDay>() { SpecialDateRelativeToToday.Today.ToWorkingDay() };
		public Process TargetProcess { get; private set; }

		/// <summary>
		/// Set only after Save ran, whether from the save command or from the closing prompt.
		/// Window_Closing reads it so it does not ask about saving a second time.
		/// </summary>
		public bool Saved { get; private set; }

		#region Binding

		public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();

		/// <summary>
		/// Ctrl+S and Ctrl+Return both save, and Escape cancels. Each button shares its command
		/// with the key gestures, so every route runs the same handler.
		/// </summary>
		private void HandleCommandBindings()
		{
			CommandBinding cbSave = new CommandBinding(CommandSave, CommandSaveExecuted);
			CommandBindings.Add(cbSave);
			ButtonSave.Command = CommandSave;

			CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancelExecuted);
			CommandBindings.Add(cbCancel);
			ButtonCancel.Command = CommandCancel;

			IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
			IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize must come first because it calls InitializeComponent, which creates the combo
        /// box and grids used below.
        /// </summary>
        public ConfigurableCreditNoteHandler(DataCollection dataCollection, Process sourceProcess, Process targetProcess)
        {
            Initialize(dataCollection, sourceProcess.Person);

            // A source process without working days leaves the default of today in place.
            if (sourceProcess.WorkingDays != null)
            {
                _workingDays = sourceProcess.WorkingDays;
            }

            _client = sourceProcess.Client;

            this.TargetProcess = targetProcess;

            // Here the combo box lists every ProcessType from the static translatable collection.
            // The target's own type is selected when it has one.
            ComboBoxProcessType.ItemsSource = StaticTranslatableEnumCollection<ProcessType>.GetObjects();
            ComboBoxProcessType.SelectedIndex = 0;

            if (this.TargetProcess != null && this.TargetProcess.ProcessType != null)
            {
                ComboBoxProcessType.SelectedItem = this.TargetProcess.ProcessType;
            }
            else
            {
                ComboBoxProcessType.SelectedIndex = 0;
            }

            // Called after the selection is made, so both grids end up collapsed whatever type is
            // selected. The type then comes only from the target process.
            DisableTypeSelection();
        }

        public ConfigurableCreditNoteHandler(DataCollection dataCollection, Person person)
        {
            Initialize(dataCollection, person);

            // The new process is created for dataCollection.CurrentClient rather than for a source
            // process's client.
            this.TargetProcess = ProcessController.CreateTargetProcessForCustomer(dataCollection, dataCollection.CurrentClient, person);

            // ItemsSource is cleared before the three allowed types are set. Index 0 makes rental
            // the default choice.
            ComboBoxProcessType.ItemsSource = null;
            ComboBoxProcessType.ItemsSource = new List<ProcessType>() { ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ServiceProcess };
            ComboBoxProcessType.SelectedIndex = 0;
        }

		/// <summary>
		/// InitializeComponent must run before anything touches named controls. TranslateControls
		/// also sets _controlTranslator, which IsValid later uses for its error text.
		/// </summary>
		private void Initialize(DataCollection dataCollection, Person person)
		{
			InitializeComponent();

			this._dataCollection = dataCollection;
            this.Person = person;

			TranslateControls();
            HandleCommandBindings();

            // The amount box accepts only positive decimals. It starts at zero with two decimals,
            // for example 0.00 under a culture that uses a point separator.
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxAmount);
            TextBoxAmount.Text = 0.ToString("N2");

            RefreshWorkingDayTextBlock();
		}

        private void DisableTypeSelection()
        {
            ProcessTypeGrid.Visibility = Visibility.Collapsed;
            WorkingDayGrid.Visibility = Visibility.Collapsed;
        }

        private void TranslateControls()
		{
			_controlTranslator = ControlTranslator.Instance(_dataCollection);

			// If no translator instance is returned, the controls keep their default texts.
			if (_controlTranslator != null)
			{
				this.Title = _controlTranslator.TranslateCode("TitleConfigurableCreditNoteHandler");

                _controlTranslator.TranslateLabel(LabelAmount, "FormCreditAmount");
                _controlTranslator.TranslateLabel(LabelComment, "FormDescription");

                _controlTranslator.TranslateLabel(LabelProcessType, "FormProcessType");
                _controlTranslator.TranslateLabel(LabelWorkingDays, "FormWorkingDays");

                _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
                _controlTranslator.TranslateButton(ButtonChooseWorkingDays, "ButtonChoose");
                _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
			}
		}

        #endregion

        /// <summary>
        /// Working days only matter for rental, charter, installation and manufacturing processes,
        /// the same four types Save checks before copying the days. Any other type, or no selection
        /// (the cast then yields null), hides the grid.
        /// </summary>
        private void ComboBoxProcessType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ProcessType type = ComboBoxProcessType.SelectedItem as ProcessType;

                if (type == ProcessType.RentalProcess ||
                    type == ProcessType.CharterProcess ||
                    type == ProcessType.InstallationProcess ||
                    type == ProcessType.ManufacturingProcess)
                {
                    WorkingDayGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    WorkingDayGrid.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saved is set before Close so that Window_Closing skips the save question. An invalid
        /// form shows the collected message and leaves the window open. If Save throws, the
        /// exception is logged and Saved stays false.
        /// </summary>
        private void CommandSaveExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    this.Saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the description is required; the amount is guarded by the text box validation set
        /// up in Initialize. Messages are appended to whatever errorMessage already held. A null
        /// input, as passed from Window_Closing, starts an empty StringBuilder.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxComment.Text))
            {
                isValid = false;
                sb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidDescription"));
            }

            errorMessage = sb.ToString();
            return isValid;
        }

		/// <summary>
		/// If the person, the target process or a selected type is missing, the method returns
		/// without changing the process.
		/// </summary>
		private void Save()
		{
            if (Person != null && TargetProcess != null && ComboBoxProcessType.SelectedItem != null)
            {
                // SetAuxiliariesForProcess receives the selected type. The type check below reads
                // TargetProcess.ProcessType after that call has run.
                ProcessController.SetAuxiliariesForProcess(_dataCollection, (ProcessType)ComboBoxProcessType.SelectedItem, TargetProcess.ProcessVariation, TargetProcess, Person, _dataCollection.CurrentUser);

                if (TargetProcess.ProcessType == ProcessType.RentalProcess ||
                            TargetProcess.ProcessType == ProcessType.CharterProcess ||
                            TargetProcess.ProcessType == ProcessType.InstallationProcess ||
                            TargetProcess.ProcessType == ProcessType.ManufacturingProcess)
                {
                    // Copies the list so the target process does not share the list object held in
                    // _workingDays, which may be the source process's own list. The WorkingDay
                    // objects themselves are still shared.
                    TargetProcess.WorkingDays = new List<WorkingDay>(_workingDays);
                }

                // Existing positions are removed, so the process ends with exactly one position.
                // That position is the credit note built from the description, the parsed amount
                // and the process's working days.
                TargetProcess.Positions.Clear();

                TargetProcess.Positions.Add(ProcessController.CreateConfigurableCreditNotePosition(_dataCollection, TargetProcess, TextBoxComment.Text, TextBoxAmount.Text.ToDecimal(), TargetProcess.WorkingDays));
            }
        }

        private void CommandCancelExecuted(object sender, RoutedEventArgs e)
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
        /// The chooser opens modally with the current days. Its result is taken only when it was
        /// saved, while the text block is refreshed either way.
        /// </summary>
        private void ButtonChooseWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var wdh = new WorkingDayHandler(_dataCollection, TargetProcess?.Client, TargetProcess?.Person, _workingDays);
                wdh.Owner = this;
                wdh.ShowDialog();

                if (wdh.Saved)
                {
                    _workingDays = wdh.WorkingDays;
                }

                RefreshWorkingDayTextBlock();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Renders the current _workingDays as a time span string. A failure is logged and leaves
        /// the previous text in place.
        /// </summary>
        private void RefreshWorkingDayTextBlock()
        {
            try
            {
                TextBlockWorkingDays.Text = WorkingDay.GetWorkingDaysTimeSpanString(_workingDays, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any splash screen through SplashScreenFactory and brings this dialog to the front.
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
        /// Reactivates the owner so focus returns to the window that opened the dialog.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The question appears only while the save button is enabled, the current user has
        /// ShowSaveQuestionOnClosing set and nothing has been saved yet. Yes validates and saves,
        /// but keeps the window open with the error popup when the form is invalid. Cancel keeps
        /// the window open. No closes it without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            this.Saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
