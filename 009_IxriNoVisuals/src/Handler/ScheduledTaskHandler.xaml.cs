/*
 * A WPF dialog that creates or edits a scheduled task, which pairs a scheduler type with a task
 * type, each with its own parameter list. Both constructors call Initialize to build the window,
 * fill the two type combo boxes and bind the commands; the edit constructor then fills the form
 * from the existing task. Choosing a type rebuilds that side's parameter controls from the
 * contexts returned by GetParameterContexts. Save, Apply and the close prompt all go through Save,
 * which validates, writes the form back into the task and hands it to StoringProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace IxriNo.Visuals.Handler
{
    public partial class ScheduledTaskHandler : Window
    {
        /// <summary>
        /// Shared configuration and current user, used for translations, rights checks and
        /// hashcodes; set once in Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true after any successful Save, whether from the Save button, Apply or the close
        /// prompt; it stays true afterwards.
        /// </summary>
        private bool _saved = false;

        /// <summary>
        /// Create from the first constructor, Edit from the second; Save only stamps the creator
        /// hashcode in Create mode.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Callers can read this after the window closes to learn whether anything was stored. An
        /// Apply followed by Cancel still reports true.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// The task being edited, changed in place: selection handlers swap its Scheduler and Task
        /// instances before Save runs.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.ScheduledTask _scheduledTask;
        public IxriNo.DataWarehouse.Models.STM.ScheduledTask ScheduledTask
        {
            get { return _scheduledTask; }
        }

        /// <summary>
        /// Matches one optional trailing period, colon, semicolon or comma at the end. In
        /// CheckParameterControls, "Invalid task." and "Invalid task" both become "Invalid task: ",
        /// and "Interval." becomes "Interval".
        /// </summary>
        private static readonly Regex PUNCTUATION_AT_END = new Regex(@"[\.:;,]?$", RegexOptions.Compiled | RegexOptions.RightToLeft);

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        /// <summary>
        /// Assigned in Initialize and used by TranslateControls to localize the window title,
        /// labels and buttons.
        /// </summary>
        private  ControlTranslator _controlTranslator;
        #region to create and Write


        /// <summary>
        /// Create mode: the new task is marked loaded, unchanged and not yet stored. It is assigned
        /// before Initialize, so selection changes raised while the combo boxes are filled already
        /// find a task to update.
        /// </summary>
        public ScheduledTaskHandler(DataCollection dataCollection)
        {
            _editMode = EditMode.Create;
            _scheduledTask = new DataWarehouse.Models.STM.ScheduledTask();
            _scheduledTask.IsLoaded = true;
            _scheduledTask.HasChanged = false;
            _scheduledTask.IsStored = false;

            Initialize(dataCollection);

            // Runs after Initialize so it wins over the designer state; CanApply mirrors this
            // flag, so Ctrl+S does nothing until something enables the button again.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode: Initialize runs before the task is assigned, so selection changes during
        /// setup meet a null task and are ignored by the handlers' null check. The task is flagged
        /// as stored and changed before the form is filled.
        /// </summary>
        public ScheduledTaskHandler(DataCollection dataCollection, DataWarehouse.Models.STM.ScheduledTask scheduledTask)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;

            _scheduledTask = scheduledTask;
            _scheduledTask.IsLoaded = true;
            _scheduledTask.HasChanged = true;
            _scheduledTask.IsStored = true;

            AugmentForm(scheduledTask);
        }

        /// <summary>
        /// Selects the combo box items whose type string equals the stored type names. If no item
        /// matches, FirstOrDefault gives null and the selection is cleared, which FormIsValid later
        /// reports. The explicit refreshes rebuild the parameter panels, because the selection
        /// handlers skip rebuilding when the type name is unchanged.
        /// </summary>
        private void AugmentForm(DataWarehouse.Models.STM.ScheduledTask scheduledTask)
        {
            var schedulerSelectionHelper = _schedulerSelectionHelper.FirstOrDefault(i => i.Content.ToString() == scheduledTask.SchedulerType);
            ComboBoxScheduler.SelectedItem = schedulerSelectionHelper;
            var taskSelectionHelper = _taskSelectionHelper.FirstOrDefault(i => i.Content.ToString() == scheduledTask.TaskType);
            ComboBoxTask.SelectedItem = taskSelectionHelper;

            TextBoxName.Text = _scheduledTask.Name;
            CheckBoxIsEnabled.IsChecked = _scheduledTask.IsEnabled;

            // RefreshSchedulerUI does not catch exceptions, so a failure here, such as a type name
            // missing from AvailableSchedulerTypes, leaves the constructor.
            RefreshSchedulerUI();
            RefreshTaskUI();
        }

        /// <summary>
        /// One entry per available scheduler or task type: DisplayName is the translated type
        /// string and Content is the Type itself. AugmentForm and Save identify types by
        /// Content.ToString().
        /// </summary>
        List<DataWarehouse.Models.SelectionHelper<Type>> _schedulerSelectionHelper;
        List<DataWarehouse.Models.SelectionHelper<Type>> _taskSelectionHelper;

        /// <summary>
        /// Contexts from the latest refresh of each panel. Save reads them to rebuild the parameter
        /// lists, so they must come from the refresh for the currently selected type.
        /// </summary>
        private Context[] _schedulerContexts;
        private Context[] _taskContexts;

        /// <summary>
        /// Wires the three commands to their handlers and buttons, and adds the shortcuts Ctrl+S
        /// for Apply, Ctrl+Return for Save and Escape for Cancel. Escape goes through Close, so the
        /// closing prompt still applies.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandsSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandsSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandsCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandsCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandsApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandsApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply is only executable while its button is enabled, which keeps the keyboard shortcut
        /// in step with the constructor and with EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent must run first, because every later step touches named controls.
        /// Setting SelectedIndex to 0 on each combo box gives both sides a default type before
        /// anything else runs.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            _schedulerSelectionHelper = STMController.AvailableSchedulerTypes.Select(kvp => new DataWarehouse.Models.SelectionHelper<Type>
            {
                DisplayName = _dataCollection.Configuration.TranslationCollection.GetTranslation(kvp.Value.ToString()),
                Content = kvp.Value
            }).ToList();

            ComboBoxScheduler.ItemsSource = _schedulerSelectionHelper;
            ComboBoxScheduler.SelectedIndex = 0;

            _taskSelectionHelper = STMController.AvailableTaskTypes.Select(kvp => new DataWarehouse.Models.SelectionHelper<Type>
            {
                DisplayName = _dataCollection.Configuration.TranslationCollection.GetTranslation(kvp.Value.ToString()),
                Content = kvp.Value
            }).ToList();

            ComboBoxTask.ItemsSource = _taskSelectionHelper;
            ComboBoxTask.SelectedIndex = 0;

            TranslateControls();

            HandleCommandBindings();
        }

        /// <summary>
        /// Indicates whether the form is in read-only mode.
        ///   When true, saving and applying are disabled;
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the form into or out of read-only mode.
        ///   Save and apply will be disabled. Optional: adds an info notice.
        /// </summary>
        /// <param name="isReadOnly">Tells if the form should be in read-only mode. When false; the form init as its default.</param>
        /// <param name="readOnlyMessage">Optional. A info-notice to show on non-editable forms. Ignored when not readonly. Shorthand for localized notices is recommended.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Calling with false re-enables both Save and Apply, including Apply in create mode
            // where the constructor had disabled it.
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Window_Closing keys its save question on ButtonSave.IsEnabled, so a read-only form
            // closes without asking.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleScheduledTaskHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelIsEnabled, "FormIsEnabled");
            _controlTranslator.TranslateLabel(LabelScheduler, "FormScheduler");
            _controlTranslator.TranslateLabel(LabelTask, "FormTask");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Runs every check instead of stopping at the first one, so the popup lists all problems
        /// at once, one translated line per failed check. Returns the joined text through
        /// errorMessage, which is empty when the form is valid.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            if (ComboBoxScheduler.SelectedItem == null)
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidScheduler"));
                isValid = false;
            }

            if (ComboBoxTask.SelectedItem == null)
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTask"));
                isValid = false;
            }

            // Enabling a task requires the EXECUTE right on the scheduled-task container; a
            // disabled task can be saved without it. IsChecked is cast to bool, so the checkbox
            // must hold true or false, not null.
            if ((bool)CheckBoxIsEnabled.IsChecked && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "EXECUTE"))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoUserRightForActivation"));
                isValid = false;
            }

            // Cast is lazy, so every child of both panels must implement
            // IStorableHandlerUserControl<Context>. The refresh methods only add such controls.
            CheckParameterControls(ref isValid, "ErrorMessageInvalidTask", StackPanelTask.Children.Cast<IStorableHandlerUserControl<Context>>(), errorMessageBuilder);
            CheckParameterControls(ref isValid, "ErrorMessageInvalidScheduler", StackPanelScheduler.Children.Cast<IStorableHandlerUserControl<Context>>(), errorMessageBuilder);

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Adds one line per panel that has invalid controls: the translated heading with its
        /// trailing punctuation turned into ": ", then the translated marshaller labels of the
        /// invalid contexts, joined by ", ". For example, "Invalid task: Interval, Start". Panels
        /// without invalid controls add nothing and leave isValid unchanged.
        /// </summary>
        private void CheckParameterControls(ref bool isValid, string contextObjectError, IEnumerable<IStorableHandlerUserControl<Context>> ParameterControls, StringBuilder errorMessageBuilder)
        {
            var invalidControls = ParameterControls.Where(c => !c.Validate());
            if (!invalidControls.Any())
                return;

            isValid = false;
            var invalidContexts = invalidControls.Where(c => !c.Validate()).Select(c => c.CurrentStorable);

            // Despite its name, the flag is false until the heading has been written; after that,
            // each further label is preceded by a comma.
            bool first = false;
            foreach (var context in invalidContexts)
            {
                if (!first) {
                    var messageTask = _dataCollection.Configuration.TranslationCollection.GetTranslation(contextObjectError);
                    errorMessageBuilder.Append(PUNCTUATION_AT_END.Replace(messageTask, ": "));
                    first = true;
                }
                else
                    errorMessageBuilder.Append(", ");

                var messageParameter = _dataCollection.Configuration.TranslationCollection.GetTranslation(context.Marshaller.Label);
                errorMessageBuilder.Append(PUNCTUATION_AT_END.Replace(messageParameter, ""));
            }
            errorMessageBuilder.AppendLine();
        }

        /// <summary>
        /// Closes only when Save reports success. Setting _saved first stops Window_Closing from
        /// asking again, and any exception is logged while the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false with nothing changed when validation fails, which shows the error popup,
        /// or when the user cancels the mass-processing warning. That warning only appears for
        /// enabled tasks.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = String.Empty;
            if (FormIsValid(ref errorMessage))
            {
                MessageBoxResult result = MessageBoxResult.OK;

                if ((bool)CheckBoxIsEnabled.IsChecked)
                {
                    result = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("WarningScheduledTasksMassDataProcessing"), _dataCollection.Configuration.TranslationCollection.GetTranslation("WarningScheduledTasksMassDataProcessingHeadline"));
                }

                if (result == MessageBoxResult.OK)
                {
                    if (_editMode == EditMode.Create)
                    {
                        _scheduledTask.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    }

                    _scheduledTask.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    // Each parameter control saves into the context it received in AugmentForm.
                    // This runs before the parameter lists are rebuilt from those same contexts.
                    foreach (IStorableHandlerUserControl<Context> modularControl in StackPanelScheduler.Children)
                    {
                        modularControl.Save();
                    }

                    foreach (IStorableHandlerUserControl<Context> modularControl in StackPanelTask.Children)
                    {
                        modularControl.Save();
                    }

                    _scheduledTask.Name = TextBoxName.Text;
                    _scheduledTask.IsEnabled = (bool)CheckBoxIsEnabled.IsChecked;
                    // Only contexts still bound to a property are kept. Parameters without one
                    // were already moved to RemovedParameters during the refresh.
                    _scheduledTask.SchedulerParameters = _schedulerContexts.Where(p => p.Property != null).Select(p => p.Parameter).ToList();
                    _scheduledTask.TaskParameters = _taskContexts.Where(p => p.Property != null).Select(p => p.Parameter).ToList();
                    _scheduledTask.SchedulerType = ((DataWarehouse.Models.SelectionHelper<Type>)ComboBoxScheduler.SelectedItem).Content.ToString();
                    _scheduledTask.TaskType = ((DataWarehouse.Models.SelectionHelper<Type>)ComboBoxTask.SelectedItem).Content.ToString();
                    // NextExecution is computed after PrepareForExecution, from the task's
                    // Scheduler and its LatestExecution.
                    _scheduledTask.PrepareForExecution();
                    _scheduledTask.NextExecution = _scheduledTask.Scheduler.NextExecution(_scheduledTask.LatestExecution);

                    StoringProcessor.HandleStorable(_scheduledTask);
                    saved = true;
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        }

        /// <summary>
        /// Close goes through Window_Closing, so cancelling can still lead to the save question and
        /// a save.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
        /// Like Save but keeps the window open; a successful apply marks the dialog as saved.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only rebuilds when the chosen type differs from the task's current type name.
        /// Re-selecting the same type keeps the entered parameters, while switching creates a fresh
        /// scheduler instance from AvailableSchedulerTypes, looked up by the type's FullName.
        /// </summary>
        private void ComboBoxScheduler_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxScheduler.SelectedItem != null)
                {
                    Type selectedType = ((DataWarehouse.Models.SelectionHelper<Type>)ComboBoxScheduler.SelectedItem).Content;

                    if (_scheduledTask != null && _scheduledTask.SchedulerType != selectedType.FullName)
                    {
                        _scheduledTask.Scheduler = (IScheduler)Activator.CreateInstance(STMController.AvailableSchedulerTypes[selectedType.FullName]);
                        _scheduledTask.SchedulerType = selectedType.FullName;

                        RefreshSchedulerUI();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the scheduler panel from the contexts that pair the scheduler's properties with
        /// the stored parameters. It creates the scheduler from SchedulerType when none exists; the
        /// dictionary lookup throws if that name is not a key.
        /// </summary>
        private void RefreshSchedulerUI()
        {
            StackPanelScheduler.Children.Clear();

            if (_scheduledTask.Scheduler == null)
                _scheduledTask.Scheduler = (IScheduler)Activator.CreateInstance(STMController.AvailableSchedulerTypes[_scheduledTask.SchedulerType]);

            _schedulerContexts = DataWarehouse.Models.STM.ScheduledTask.GetParameterContexts(_scheduledTask.Scheduler, _scheduledTask.SchedulerParameters);

            foreach (var context in _schedulerContexts)
            {
                // A context without a property is a stored parameter that the current scheduler no
                // longer has. It is taken out of SchedulerParameters and recorded in
                // RemovedParameters.
                if (context.Property == null) {
                    _scheduledTask.SchedulerParameters.Remove(context.Parameter);
                    _scheduledTask.RemovedParameters.Add(context.Parameter);
                }
                else if (context.Marshaller != null)
                {
                    // A property with no stored value gets a new parameter named after the
                    // property, so its control has something to edit.
                    if (context.Parameter == null)
                    {
                        context.Parameter = new DataWarehouse.Models.STM.Parameter("Scheduler.");
                        context.Parameter.Name = context.Property.Name;
                    }

                    // The control type comes from the marshaller's type, and the created object
                    // must be both an IStorableHandlerUserControl<Context> and a UIElement.
                    // Contexts without a marshaller get no control.
                    object userControl = Activator.CreateInstance(STMUIController.GetUITypeForType(context.Marshaller.GetType()));
                    ((IStorableHandlerUserControl<Context>)userControl).AugmentForm(context);
                    StackPanelScheduler.Children.Add((UIElement)userControl);
                }
            }
        }

        /// <summary>
        /// Same rule as the scheduler handler: a new task instance only when the type name changes.
        /// Unlike the scheduler handler it reads SelectedItem without a null check, so a cleared
        /// selection throws and is logged.
        /// </summary>
        private void ComboBoxTask_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                Type selectedType = ((DataWarehouse.Models.SelectionHelper<Type>)ComboBoxTask.SelectedItem).Content;

                if (_scheduledTask != null && _scheduledTask.TaskType != selectedType.FullName)
                {
                    _scheduledTask.Task = (ITask)Activator.CreateInstance(STMController.AvailableTaskTypes[selectedType.FullName]);
                    _scheduledTask.TaskType = selectedType.FullName;
                    RefreshTaskUI();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Mirrors RefreshSchedulerUI for the task side, but catches and logs its own exceptions. A
        /// failure part-way leaves the panel only partly rebuilt and _taskContexts from the last
        /// run that got that far.
        /// </summary>
        private void RefreshTaskUI()
        {
            try
            {
                StackPanelTask.Children.Clear();

                if (_scheduledTask.Task == null)
                    _scheduledTask.Task = (ITask)Activator.CreateInstance(STMController.AvailableTaskTypes[_scheduledTask.TaskType]);

                _taskContexts = DataWarehouse.Models.STM.ScheduledTask.GetParameterContexts(_scheduledTask.Task, _scheduledTask.TaskParameters);

                foreach (var context in _taskContexts)
                {
                    if (context.Property == null)
                    {
                        _scheduledTask.TaskParameters.Remove(context.Parameter);
                        _scheduledTask.RemovedParameters.Add(context.Parameter);
                    }
                    else if (context.Marshaller != null)
                    {
                        if (context.Parameter == null)
                        {
                            // Task parameters are created with an empty constructor argument,
                            // where scheduler parameters use "Scheduler.".
                            context.Parameter = new DataWarehouse.Models.STM.Parameter("");
                            context.Parameter.Name = context.Property.Name;
                        }

                        object userControl = Activator.CreateInstance(STMUIController.GetUITypeForType(context.Marshaller.GetType()));
                        ((IStorableHandlerUserControl<Context>)userControl).AugmentForm(context);
                        StackPanelTask.Children.Add((UIElement)userControl);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Window controls

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if one is set, once this dialog has closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks about saving only when Save is enabled, the current user has the question turned on
        /// and nothing has been saved yet. Yes keeps the window open unless Save succeeds, No
        /// closes without saving, and Cancel keeps it open. The user setting is read from
        /// DataCollection.CurrentInstance, not from _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                    {
                        if (!this.Saved)
                        {
                            MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                            if (result == MessageBoxResult.Yes)
                            {
                                // Cancelled first so that failed validation or a declined warning
                                // keeps the window open; the close is only allowed again after
                                // Save succeeds.
                                e.Cancel = true;
                                if (Save())
                                {
                                    _saved = true;
                                    e.Cancel = false;
                                }
                            }
                            else if (result == MessageBoxResult.Cancel)
                                e.Cancel = true;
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
    }
}
