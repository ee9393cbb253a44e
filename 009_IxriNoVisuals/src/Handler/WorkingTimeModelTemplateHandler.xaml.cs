/*
 * Provides a dialog window for creating or editing a working time model template: a name, hourly
 * wage, vacation days, target rate of paid time and work hours for each weekday. Both constructors
 * share Initialize, which builds the control lists, resolves the translator, client and mapper
 * from the data collection's service provider, translates the labels and binds commands. Save,
 * Apply and the closing prompt all run IsValid, then Save, which copies the form into
 * CurrentStorable and sends it to the server without waiting for the reply. The _saved flag links
 * those paths, so closing after a save skips the save question.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using AutoMapper;
using RenreTra.LocalData.Clients;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class WorkingTimeModelTemplateHandler : Window
    {
        /// <summary>
        /// Source of the translations for validation messages and dialog texts, and of the service
        /// provider used to resolve the client and mapper.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Chosen by the constructor and never changed afterwards; it decides whether Save creates
        /// a new template or updates an existing one.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// The seven daily hour inputs, ordered Monday to Sunday; AugmentForm and
        /// AugmentStorableByForm depend on this index order.
        /// </summary>
        private List<NumericUpDownDecimal> _numericUpDownList;
        /// <summary>
        /// Eight pickers each: Monday to Sunday, then the week picker last.
        /// </summary>
        private List<TimePicker> _timePickerStartList;
        private List<TimePicker> _timePickerEndList;
        private WorkingTimeModelTemplateClient _workingTimeModelTemplateClient;
        private IMapper _mapper;
        /// <summary>
        /// Set to true by the button and closing handlers right after Save returns, and set back to
        /// false if the background server call throws.
        /// </summary>
        private bool _saved;
        public WorkingTimeModelTemplate? CurrentStorable { get; set; }
        public bool IsReadOnly { get; private set; }
        public bool Saved => _saved;

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Create mode: the form starts from an empty template, and Apply is turned off.
        /// </summary>
        public WorkingTimeModelTemplateHandler(DataCollection dataCollection, bool isTemplate = true)
        {
            Initialize(dataCollection, isTemplate);
            CurrentStorable = new WorkingTimeModelTemplate();
            _editMode = EditMode.Create;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode: the form is filled from the given template, which also becomes
        /// CurrentStorable.
        /// </summary>
        public WorkingTimeModelTemplateHandler(DataCollection dataCollection, WorkingTimeModelTemplate selected, bool isTemplate = true)
        {
            Initialize(dataCollection, isTemplate);
            _editMode = EditMode.Edit;
            AugmentForm(selected);
        }

        /// <summary>
        /// InitializeComponent must run first, because the lists below hold the controls it
        /// creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection, bool isTemplate)
        {
            InitializeComponent();
            _numericUpDownList = new List<NumericUpDownDecimal>() { NumericUpDownDecimalMonday, NumericUpDownDecimalTuesday, NumericUpDownDecimalWednesday, NumericUpDownDecimalThursday, NumericUpDownDecimalFriday, NumericUpDownDecimalSaturday, NumericUpDownDecimalSunday };
            _timePickerStartList = new List<TimePicker>() { TimerPickerStartMonday, TimerPickerStartTuesday, TimerPickerStartWednesday, TimerPickerStartThursday, TimerPickerStartFriday, TimerPickerStartSaturday, TimerPickerStartSunday, TimerPickerStartWeek };
            _timePickerEndList = new List<TimePicker>() { TimerPickerEndMonday, TimerPickerEndTuesday, TimerPickerEndWednesday, TimerPickerEndThursday, TimerPickerEndFriday, TimerPickerEndSaturday, TimerPickerEndSunday, TimerPickerEndWeek };
            foreach(var timePicker in _timePickerStartList)
            {
                timePicker.SetTime(DateTime.Today);
            }
            foreach (var timePicker in _timePickerEndList)
            {
                // DateTime.Today.AddSeconds(-1) is 23:59:59 on the previous day, while the start
                // pickers are set to 00:00:00 today.
                timePicker.SetTime(DateTime.Today.AddSeconds(-1));
            }
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // GetRequiredService throws InvalidOperationException if the client or IMapper is not
            // registered, so the window cannot be built without them.
            _workingTimeModelTemplateClient = dataCollection.ServiceProviderOwnDatabase.GetRequiredService<WorkingTimeModelTemplateClient>();
            _mapper = dataCollection.ServiceProviderOwnDatabase.GetRequiredService<IMapper>();
            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Switches the name, vacation days and daily hour inputs, and the Save and Apply buttons.
        /// Because Window_Closing checks ButtonSave.IsEnabled, a read-only form never asks to save
        /// on close.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;
            NumericUpDownDecimalVacationDays.IsReadOnly = isReadOnly;
            foreach(var numericUpDown in _numericUpDownList)
            {
                numericUpDown.IsReadOnly = isReadOnly;
            }
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        #region Commands

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave,
                ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel,
                ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;
            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties the command to the button state, so the Ctrl+S gesture does nothing while Apply is
        /// disabled, for example in Create mode or on a read-only form.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion

        #region Translations

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleWorkingTimeModelTemplateHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelWagePerHour, "FormWagePerHour");
            _controlTranslator.TranslateLabel(LabelVacationDays, "FormVacationDays");
            _controlTranslator.TranslateLabel(LabelTargetRatePaidTime, "FormTargetRatePaidTime");
            _controlTranslator.TranslateLabel(LabelMonday, "FormMonday");
            _controlTranslator.TranslateLabel(LabelTuesday, "FormTuesday");
            _controlTranslator.TranslateLabel(LabelWednesday, "FormWednesday");
            _controlTranslator.TranslateLabel(LabelThursday, "FormThursday");
            _controlTranslator.TranslateLabel(LabelFriday, "FormFriday");
            _controlTranslator.TranslateLabel(LabelSaturday, "FormSaturday");
            _controlTranslator.TranslateLabel(LabelSunday, "FormSunday");
            _controlTranslator.TranslateLabel(LabelTotal, "FormWeekTotal");
            _controlTranslator.TranslateLabel(LabelHours, "FormWorkHours");
            // Buttons
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion

        #region Save and augment the form

        /// <summary>
        /// Copies the template into the controls. Index 0 is Monday and index 6 is Sunday, matching
        /// the list order set up in Initialize. A null template leaves the controls as they are,
        /// but it still replaces CurrentStorable.
        /// </summary>
        public void AugmentForm(WorkingTimeModelTemplate storable)
        {
            this.CurrentStorable = storable;
            if(CurrentStorable is not null)
            {
                TextBoxName.Text = storable.Name;
                _numericUpDownList[0].Value = storable.WorkHoursMonday;
                _numericUpDownList[1].Value = storable.WorkHoursTuesday;
                _numericUpDownList[2].Value = storable.WorkHoursWednesday;
                _numericUpDownList[3].Value = storable.WorkHoursThursday;
                _numericUpDownList[4].Value = storable.WorkHoursFriday;
                _numericUpDownList[5].Value = storable.WorkHoursSaturday;
                _numericUpDownList[6].Value = storable.WorkHoursSunday;
                NumericUpDownDecimalWagePerHour.Value = storable.WagePerHour;
                NumericUpDownDecimalVacationDays.Value = storable.VacationDays;
                NumericUpDownDecimalTargetRatePaidTime.Value = storable.TargetRatePaidTime;
                // The total is taken from the template's own calculation here. The focus handlers
                // recompute it from the inputs instead.
                LabelHoursTotal.Content = storable.GetTotalWorkingHours();
            }
        }

        /// <summary>
        /// The only rule checked is a non-empty name. Each failure adds one translated line to
        /// errorMessage, which is always assigned, even to an empty string when the form is valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;
            StringBuilder error = new StringBuilder();
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                result = false;
            }
            errorMessage = error.ToString();
            return result;
        }

        /// <summary>
        /// Writes the form into CurrentStorable before branching, so the object sent to the server
        /// matches what the user sees. It always returns true, because the server call finishes
        /// later and any failure is logged rather than reported back.
        /// </summary>
        public bool Save()
        {
            // write back of form columns
            AugmentStorableByForm(CurrentStorable);
            if(this._editMode == EditMode.Create)
            {
                Save(CurrentStorable);
            }
            else if(this._editMode == EditMode.Edit)
            {
                Save(CurrentStorable, true);
            }
            return true;
        }

        /// <summary>
        /// This is async void, so the caller gets control back at the first await, before the
        /// server call finishes. An exception thrown after that point does not reach the try/catch
        /// in the button or closing handlers, so it is caught and logged here.
        /// </summary>
        private async void Save(WorkingTimeModelTemplate storableToSave, bool isUpdated = false)
        {
            try
            {
                var dto = _mapper.Map<WorkingTimeModelTemplateDto>(storableToSave);
                if(isUpdated)
                {
                    await _workingTimeModelTemplateClient.UpdateAsync(dto);
                }
                else
                {
                    var workingTimeModelTemplateDto = await _workingTimeModelTemplateClient.CreateAsync(dto);
                    var workngTimeModelTemplate = _mapper.Map<WorkingTimeModelTemplate>(workingTimeModelTemplateDto);
                    // Only a created template is added to the shared collection, and it is built
                    // from the DTO the server returns rather than from the local object.
                    DataCollection.CurrentInstance.WorkingTimeModelTemplates.Add(workngTimeModelTemplate);
                }
            }
            catch (Exception ex)
            {
                // Runs after the caller has already set _saved to true if the failure comes after
                // the first await, so a later close will ask again.
                _saved = false;
                ex.Log(storableToSave);
            }
        }

        /// <summary>
        /// Mirror of AugmentForm: the control values are written into the template under the same
        /// index-to-weekday mapping.
        /// </summary>
        private void AugmentStorableByForm(WorkingTimeModelTemplate storableToAugment)
        {
            storableToAugment.Name = TextBoxName.Text;
            storableToAugment.WagePerHour = NumericUpDownDecimalWagePerHour.Value;
            storableToAugment.VacationDays = NumericUpDownDecimalVacationDays.Value;
            storableToAugment.TargetRatePaidTime = NumericUpDownDecimalTargetRatePaidTime.Value;
            storableToAugment.WorkHoursMonday = _numericUpDownList[0].Value;
            storableToAugment.WorkHoursTuesday = _numericUpDownList[1].Value;
            storableToAugment.WorkHoursWednesday = _numericUpDownList[2].Value;
            storableToAugment.WorkHoursThursday = _numericUpDownList[3].Value;
            storableToAugment.WorkHoursFriday = _numericUpDownList[4].Value;
            storableToAugment.WorkHoursSaturday = _numericUpDownList[5].Value;
            storableToAugment.WorkHoursSunday = _numericUpDownList[6].Value;
        }

        #endregion

        /// <summary>
        /// Recomputes the weekly total from the seven daily inputs. For example, 8, 8, 8, 8, 6, 0
        /// and 0 gives 38, shown as "38.00" with the N2 format and the current culture's
        /// separators.
        /// </summary>
        private void TextboxLostFocus(object sender, RoutedEventArgs e)
        {
            decimal sum = 0;
            foreach(var numericUpDown in _numericUpDownList)
            {
                sum += numericUpDown.Value;
            }
            LabelHoursTotal.Content = sum.ToString("N2");
        }

        /// <summary>
        /// The cast throws InvalidCastException if this handler is raised by anything other than a
        /// NumericUpDownDecimal; the result of the cast is discarded.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            _ = (NumericUpDownDecimal)sender;
            decimal sum = 0;
            foreach(var numericUpDown in _numericUpDownList)
            {
                sum += numericUpDown.Value;
            }
            LabelHoursTotal.Content = sum.ToString("N2");
        }

        #region Button events

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Set before Close so that Window_Closing sees Saved as true and does not ask
                    // again.
                    _saved = true;
                    Close();
                }
                else
                {
                    // The window stays open, so the user can correct the name.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same steps as Save but keeps the window open, so the user can continue editing after the
        /// data is sent.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        #region Form events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any splash screen still showing while the window loaded, and then brings
                // this window to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // Returns focus to the owner window, if one was set, once this dialog has closed.
                if (Owner is not null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only when saving is possible, the current user has turned
                // the prompt on, and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            // Cancelling the close keeps the window open after an invalid Yes, so
                            // the unsaved entries are not lost.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Choosing No falls through and lets the window close without saving,
                        // while Cancel keeps the window open.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion  
    }
}
