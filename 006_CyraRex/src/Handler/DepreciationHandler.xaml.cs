/*
 * Provides a dialog window to create a new depreciation or edit an existing one, with a name and a
 * period in years. Each constructor runs Initialize, then sets the working object in _current and
 * the edit mode. The edit mode later decides whether saving adds the object to the data collection
 * or only flags it as changed. Save, Apply and the closing prompt all run IsValid first and then
 * Save(), which copies the form values into _current, queues it in Storables and writes a history
 * entry. Copy is a separate path that clones a given depreciation and stores the clone as new,
 * without reading or validating the form.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    public partial class DepreciationHandler
    {
        #region Constructor

        /// <summary>
        /// Shared data store that supplies the current user, translations, the Depreciations list
        /// and the Storables queue used by every save.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Object being created or edited; the form values are written into it on each save, and
        /// Copy replaces it with the clone.
        /// </summary>
        private Depreciation _current;
        /// <summary>
        /// Chosen once by the constructor; Create adds _current to the collection on save, while
        /// Edit only marks it as changed.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after any successful save or apply, so closing the window does not ask again whether
        /// to save.
        /// </summary>
        private bool _saved;

        public Depreciation CurrentDepreciation => _current;

        public bool Saved => _saved;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Create mode. Initialize must run first because InitializeComponent builds ApplyButton.
        /// Apply starts disabled, and since its CanExecute reads ApplyButton.IsEnabled, its Ctrl+S
        /// gesture is blocked as well; EnableReadOnlyForm(false) is what turns it back on.
        /// </summary>
        public DepreciationHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _current = new Depreciation();
            _editMode = EditMode.Create;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode. _editMode is set before rendering because RenderPropertiesContainerControl
        /// fills the fields only in Edit mode.
        /// </summary>
        public DepreciationHandler(DataCollection dataCollection, Depreciation selected)
        {
            Initialize(dataCollection);
            _current = selected;
            _editMode = EditMode.Edit;
            RenderPropertiesContainerControl(selected);
        }

        /// <summary>
        /// Binds the three commands to their handlers and buttons and adds keyboard gestures:
        /// Ctrl+S applies, Ctrl+Enter saves and closes, and Escape cancels. Save can execute only
        /// while the form is not read-only.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandBinding = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            commandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBinding);
            ButtonCancel.Command = CommandCancel;

            commandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties the Apply command's availability to the button's enabled state, so disabling the
        /// button also blocks its Ctrl+S gesture.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared by both constructors. InitializeComponent must come first because translation and
        /// command binding use the generated controls.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }

        #endregion

        #region ChangeContext Actions

        //IsReadOnly belongs to the ChangeContext and is not bound to the current architecture jet.
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the form between editable and read-only. The notice grid is shown only when the
        /// form is read-only and the message is non-empty; otherwise it is collapsed. Disabling
        /// ButtonSave also suppresses the unsaved-changes question in Window_Closing, which checks
        /// ButtonSave.IsEnabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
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

            TextBoxName.IsReadOnly = isReadOnly;
            NumericUpDownPeriodYears.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        #region Works

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleDepreciationHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelPeriodYears, "FormPeriodYears");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Clones the given depreciation, makes the current user its creator and last editor,
        /// stores it as a new entry and records a duplication history entry. On null input it does
        /// nothing and returns null. The clone becomes _current, so later saves from this window
        /// act on the copy.
        /// </summary>
        public Depreciation Copy(Depreciation original)
        {
            Depreciation duplicateGroup = null;
            if (original != null)
            {
                duplicateGroup = new Depreciation();
                original.Clone(ref duplicateGroup);
                duplicateGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                duplicateGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _current = duplicateGroup;
                Save(duplicateGroup);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Depreciation,
                    original, duplicateGroup);
            }

            return duplicateGroup;
        }

        private void RenderPropertiesContainerControl(Depreciation depreciation)
        {
            if (depreciation != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = depreciation.Name;
                NumericUpDownPeriodYears.Value = depreciation.PeriodYears;
            }
        }

        /// <summary>
        /// Collects one translated line per failed rule into errorMessage: a null or empty name,
        /// and a negative period. For example, an empty name with period -1 yields two lines and
        /// false, while period 0 is accepted. errorMessage is always overwritten and is empty when
        /// the form is valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;
            var sb = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation(
                    @"ErrorMessageInvalidName"));
                result = false;
            }

            if (NumericUpDownPeriodYears.Value < 0)
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation(
                    @"ErrorMessageInvalidPeriod"));
                result = false;
            }

            errorMessage = sb.ToString();
            return result;
        }

        /// <summary>
        /// Copies the form values into _current, stores it according to the edit mode and writes a
        /// Created or Edited history entry. Callers run IsValid first; this method itself always
        /// returns true.
        /// </summary>
        private bool Save()
        {
            AugmentDepreciationByForm(ref _current);

            if (_editMode == EditMode.Create)
            {
                Save(_current);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Depreciation,
                    _current);
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_current, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Depreciation,
                    _current);
            }

            return true;
        }

        /// <summary>
        /// New objects are marked as not stored and added to Depreciations, while updates only set
        /// HasChanged. Both kinds are then marked loaded and queued in Storables.
        /// </summary>
        private void Save(Depreciation depreciationToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                depreciationToSave.HasChanged = true;
            }
            else
            {
                depreciationToSave.IsStored = false;
                _dataCollection.Depreciations.Add(depreciationToSave);
            }

            depreciationToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(depreciationToSave);
        }

        /// <summary>
        /// The creator hash is written only when creating, so editing keeps the original creator;
        /// the last modifier is always the current user.
        /// </summary>
        private void AugmentDepreciationByForm(ref Depreciation depreciationToAugment)
        {
            depreciationToAugment.Name = TextBoxName.Text;
            depreciationToAugment.PeriodYears = NumericUpDownPeriodYears.Value;

            if (_editMode == EditMode.Create)
                depreciationToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

            depreciationToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion

        #region Button events

        /// <summary>
        /// Validates, saves and closes. Setting _saved before Close keeps Window_Closing from
        /// asking again. On invalid input the window stays open and shows the errors. Exceptions
        /// are logged, not rethrown.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    Close();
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
        /// Works like the save button but leaves the window open, so the user can keep editing
        /// after the data is queued.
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
                ex.Log();
            }
        }

        #endregion

        #region Window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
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
                //Needs to be invoked because the activate on this window dis not invoke the activate on parent window.
                if (Owner != null) Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks whether to save only when the form is editable, the current user wants the
        /// question, and nothing has been saved yet. Yes saves when the input is valid, or
        /// otherwise shows the errors and keeps the window open. Cancel keeps the window open. No
        /// closes it without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing &&
                    !Saved)
                {
                    var messageResult = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(@"QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            @"HeadlineCloseAndSave"));

                    if (messageResult == MessageBoxResult.Yes)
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
                            e.Cancel = true;
                        }
                    }
                    else if (messageResult == MessageBoxResult.Cancel)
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

        #endregion
    }
}
