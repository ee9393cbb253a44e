/*
 * A WPF dialog that creates, edits or duplicates a PersonGroup held in the shared DataCollection.
 * Each constructor runs Initialize, which builds the controls, translates them and binds the Save,
 * Cancel and Apply commands with their hotkeys. It then sets _current and _editMode. Save, Apply
 * and the closing prompt all run IsValid and then Save(), which copies the form into _current,
 * adds it to the collection or marks it changed according to _editMode, queues it for storage and
 * writes a history entry. _saved records a successful save so that closing does not ask again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonGroupHandler.xaml
    /// </summary>
    public partial class PersonGroupHandler : Window
    {
        #region MemberVariables

        /// <summary>
        /// Shared data for the dialog: settings, the current user, translations, the PersonGroups
        /// and customer lists, and the Storables queue.
        /// </summary>
        private DataCollection _dataCollection = null;
        /// <summary>
        /// The group the form writes into. In edit mode this is the caller's own instance, so saved
        /// values land on that object.
        /// </summary>
        private PersonGroup _current = null;
        /// <summary>
        /// Decides whether Save adds _current to PersonGroups (Create) or only flags it as changed
        /// (Edit). It also decides whether the creator hash is stamped.
        /// </summary>
        private EditMode _editMode;

        private ControlTranslator _controlTranslator = null;
        /// <summary>
        /// Set after any successful save or apply. Window_Closing reads it through Saved to skip
        /// the save question.
        /// </summary>
        private bool _saved = false;

        #endregion MemberVariables

        #region Properties

        /// <summary>
        /// After a save, callers read this to get the group that was created or edited.
        /// </summary>
        public PersonGroup CurrentPersonGroup
        {
            get
            {
                return _current;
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
        /// Routed commands wired to the buttons and hotkeys in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Creates a new person group.
        /// </summary>
        public PersonGroupHandler(DataCollection dataCollection)
        {
            // Initialize has to run before any control is touched, because it calls
            // InitializeComponent.
            Initialize(dataCollection);

            _current = new PersonGroup();
            _editMode = EditMode.Create;

            // CanApply mirrors this flag, so a disabled button also disables the Ctrl+S hotkey for
            // a new group.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Creates a new person group.
        /// </summary>
        public PersonGroupHandler(DataCollection dataCollection, PersonType type)
        {
            Initialize(dataCollection);

            _current = new PersonGroup();
            _current.PersonType = type;
            // Selecting the type can raise ComboBoxPersonType_SelectionChanged, which shows or
            // hides the margin controls to match the preset type.
            ComboBoxPersonType.SelectedItem = type;
            _editMode = EditMode.Create;

            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edits an existing person group.
        /// </summary>
        public PersonGroupHandler(DataCollection dataCollection, PersonGroup selected)
        {
            Initialize(dataCollection);

            _current = selected;
            // This must be set before RenderPropertiesContainerControl, which fills the form only
            // in Edit mode.
            _editMode = EditMode.Edit;

            RenderPropertiesContainerControl(selected);
        }

        public void HandleCommandBindings()
        {
            // Each button is given its command instead of a Click handler, so the button and its
            // hotkey share one handler and one CanExecute rule.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            //Handle Hotkeys
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // The hotkeys are Ctrl+S for apply, Ctrl+Enter for save and Escape for cancel.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion Constructors

        #region Command Handler

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is allowed exactly when ApplyButton is enabled. The button's IsEnabled
            // therefore controls both the click and the hotkey.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            // The type list comes from PersonType.GetTypes(false). The combo's selections are
            // compared against PersonType values elsewhere.
            ComboBoxPersonType.ItemsSource = PersonType.GetTypes(false);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }

        public void HandleControlVisibility(bool showMarginControls)
        {
            // Visibility changes only when the case configurator setting is on. Otherwise the
            // margin controls keep their XAML visibility.
            if(_dataCollection.IxriNoSettings.CaseConfigurator)
            {
                if (showMarginControls)
                {
                    LabelTargetMargin.Visibility = Visibility.Visible;
                    NumericUpDownTargetMargin.Visibility = Visibility.Visible;
                    LabelTargetMarginP.Visibility = Visibility.Visible;
                }
                else
                {
                    LabelTargetMargin.Visibility = Visibility.Collapsed;
                    NumericUpDownTargetMargin.Visibility = Visibility.Collapsed;
                    LabelTargetMarginP.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice is shown only when the form is read-only and a non-empty message is
            // given. In every other case it is hidden.
            if(isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Only the name box and the Save button are locked; the type combo and the margin
            // field stay editable. With Save disabled, Window_Closing also stops asking whether to
            // save.
            TextBoxName.IsReadOnly = isReadOnly;
            
            ButtonSave.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            // Each control text is looked up by key through the translator that Initialize
            // created.
            Title = _controlTranslator.TranslateCode("TitlePersonGroupHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelPersonType, "FormType");
            _controlTranslator.TranslateLabel(LabelTargetMargin, "FormTargetMargin");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Returns null for null input. The form is neither read nor validated.
        /// </summary>
        public PersonGroup Copy(PersonGroup originalPersonGroup)
        {
            PersonGroup duplicatedPersonGroup = null;

            if (originalPersonGroup != null)
            {
                duplicatedPersonGroup = new PersonGroup();
                // Clone fills the new instance from the original. The current user is then stamped
                // as both creator and last modifier.
                originalPersonGroup.Clone(ref duplicatedPersonGroup);
                duplicatedPersonGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                duplicatedPersonGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // The duplicate becomes _current, so CurrentPersonGroup returns the copy.
                _current = duplicatedPersonGroup;

                // The duplicate is stored as new: it is added to PersonGroups and queued. Its
                // history entry links it to the original.
                this.Save(duplicatedPersonGroup);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.PersonGroup, originalPersonGroup, duplicatedPersonGroup);
            }

            return duplicatedPersonGroup;
        }

        #endregion Command Handler

        #region Event Handler

        #region Private

        private void RenderPropertiesContainerControl(PersonGroup personGroup)
        {
            // Guards against a null group and against any mode other than Edit.
            if (personGroup != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = personGroup.Name;
                ComboBoxPersonType.SelectedItem = personGroup.PersonType;
                NumericUpDownTargetMargin.Value = personGroup.TargetMargin;
            }
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first failure, and adds one translated line
        /// per failure. For example, an empty name and an Undefined type give two lines and false.
        /// A valid form gives an empty string.
        /// </summary>
        private Boolean IsValid(ref string errorMessage)
        {
            Boolean isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            //Ensures that the Name is valid.
            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            //Ensures that the PersonType is valid.
            if (ComboBoxPersonType.SelectedItem == null || ComboBoxPersonType.SelectedItem == PersonType.Undefined)
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPersonType"));
                isValid = false;
            }

            errorMessage = errorMessageBuilder.ToString();

            return isValid;
        }

        private void Save()
        {
            // The form values are written into _current before it is stored, so the storage queue
            // and the history entry see the edited values.
            AugmentProductionTypeByForm(ref _current);

            if (_editMode == EditMode.Create)
            {
                this.Save(_current);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.PersonGroup, _current);
            }
            else if (_editMode == EditMode.Edit)
            {
                this.Save(_current, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.PersonGroup, _current);
            }
        }

        /// <summary>
        /// New groups are marked not stored and added to PersonGroups. Updated groups are only
        /// flagged HasChanged. Both kinds are marked loaded and queued in Storables.
        /// </summary>
        private void Save(PersonGroup personGroupToSave, Boolean isUpdated = false)
        {
            if (isUpdated)
            {
                personGroupToSave.HasChanged = true;
            }
            else
            {
                personGroupToSave.IsStored = false;
                _dataCollection.PersonGroups.Add(personGroupToSave);
            }

            personGroupToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(personGroupToSave);
        }

        private void AugmentProductionTypeByForm(ref PersonGroup personGroupToAugment)
        {
            personGroupToAugment.Name = TextBoxName.Text;
            // No selection becomes PersonType.Undefined. IsValid has already rejected that case
            // before any save.
            personGroupToAugment.PersonType = ComboBoxPersonType.SelectedItem != null ? (PersonType)ComboBoxPersonType.SelectedItem : PersonType.Undefined;

            //Case Configurator
            if (_dataCollection.IxriNoSettings.CaseConfigurator)
            {
                if(ComboBoxPersonType.SelectedItem == PersonType.Customer)
                {
                    // The customer prompt appears only when the entered margin differs from the
                    // stored one. For example, a stored 10 and an entered 15 lead to the question.
                    if(personGroupToAugment.TargetMargin != NumericUpDownTargetMargin.Value)
                    {
                        string messageTargetMarginForAllCustomers = _dataCollection.GetTranslation("QuestionTargetMarginForAllCustomers");
                        string buttonSaveToCustomerData = _dataCollection.GetTranslation("ButtonSaveToCustomerData");

                        if(PopupControls.YesNoDialogue(this, _dataCollection.Configuration, messageTargetMarginForAllCustomers, buttonSaveToCustomerData) == MessageBoxResult.Yes)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                            // Customers are matched by reference against _current. Those found get
                            // the new margin and HasChanged, and are passed straight to
                            // StoringProcessor, outside the Storables queue.
                            var customersInGroup = _dataCollection.PersonCustomer.Where(c => c.PersonGroup == _current).ToList();
                            customersInGroup.ForEach(c => c.TargetMargin = NumericUpDownTargetMargin.Value);
                            customersInGroup.ForEach(c => c.HasChanged = true);
                            StoringProcessor.HandleStorable(customersInGroup);

                            SplashScreenFactory.StopSplashScreen(false);
                        }
                    }

                    // The group takes the new margin whether the user answers yes or no. Answering
                    // no changes only the group, not its customers. Types other than Customer
                    // leave TargetMargin untouched.
                    personGroupToAugment.TargetMargin = NumericUpDownTargetMargin.Value;
                }
            }

            if (_editMode == EditMode.Create)
            {
                // The creator is stamped only in Create mode. The last modifier is stamped on
                // every save.
                personGroupToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            personGroupToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion Private

        #region Window

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string validationErrorMessage = null;

                if (IsValid(ref validationErrorMessage))
                {
                    // _saved is set before Close, so Window_Closing does not ask the save question
                    // again.
                    Save();
                    _saved = true;

                    Close();
                }
                else
                {
                    // On invalid input the errors are shown and the window stays open.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed save leaves the dialog open.
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing still passes through Window_Closing, which can ask to save unsaved
                // changes or cancel the close.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string validationErrorMessage = null;

                if (IsValid(ref validationErrorMessage))
                {
                    Save();
                    // Does the same as Save but keeps the window open. After a successful apply,
                    // _saved is true, so a later close does not ask the save question.
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationErrorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxPersonType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //Case Configurator
                if (_dataCollection.IxriNoSettings.CaseConfigurator)
                {
                    // The margin controls are shown only when Customer is selected. This handler
                    // also runs when a constructor or RenderPropertiesContainerControl sets the
                    // selection.
                    if (ComboBoxPersonType.SelectedItem == PersonType.Customer)
                    {
                        HandleControlVisibility(true);
                    }
                    else
                    {
                        HandleControlVisibility(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Window

        #region Control

        #endregion Control

        #region Others
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes a splash screen that may still be showing, then brings the dialog to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);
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
                // Returns focus to the owner window when there is one.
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only when Save is enabled (the form is not read-only), the
                // user's setting asks for it, and nothing has been saved yet. The setting is read
                // through DataCollection.CurrentInstance, not through _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult question = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if(question == MessageBoxResult.Yes)
                    {
                        string validationErrorMessage = null;

                        // Yes with valid input saves and lets the window close. Yes with invalid
                        // input shows the errors and cancels the close. No closes without saving.
                        if (IsValid(ref validationErrorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationErrorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if(question == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the dialog open with its edits intact.
                        e.Cancel = true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Others

        #endregion Event Handler
    }
}
