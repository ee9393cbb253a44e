/*
 * A WPF window that creates or renames a crew skill, writes the name into a shared DataCollection,
 * queues the object for storage and records a history entry. Both constructors run Initialize
 * first, which loads the XAML and then translates the controls and wires up the commands, so that
 * the controls exist before anything touches them. Save, Apply and the Yes answer of the closing
 * prompt each run IsValid and then the parameterless Save. That Save copies the form into
 * _currenCrewSkill and branches on _editMode. _saved and the text box are compared in
 * Window_Closing to decide whether to ask before closing.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources; 

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CrewSkillHandler.xaml
    /// </summary>
    public partial class CrewSkillHandler : Window
    {
        #region Variables

        /// <summary>
        /// Source of the current user, the translations, CrewSkillsCollection and the Storables
        /// queue used by every save path.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// In create mode a fresh object; in edit mode the caller's instance, changed in place.
        /// Copy replaces it with the clone it creates.
        /// </summary>
        private CrewSkill _currenCrewSkill;
        /// <summary>
        /// Chooses whether Save adds the object to the collection (Create) or only flags it as
        /// changed (Edit), and which history entry is written.
        /// </summary>
        private EditMode _editMode;

        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Set after a successful Save click, Apply or Yes in the closing prompt. Callers read it
        /// through Saved, and Window_Closing uses it to skip the prompt.
        /// </summary>
        private bool _saved;

        #endregion

        #region Properties

        public CrewSkill CurrentCrewSkill => _currenCrewSkill;

        public bool Saved => _saved;

        #endregion

        #region Commands

        /// <summary>
        /// Instance fields, so each window has its own commands, bound to handlers in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructors

        /// <summary>
        /// create mode
        /// </summary>
        public CrewSkillHandler(DataCollection dataCollection)
        {  
            // Initialize has to come first: it calls InitializeComponent, and ApplyButton is not
            // created before that.
            Initialize(dataCollection);
            _currenCrewSkill = new CrewSkill();
            _editMode = EditMode.Create;

            // A new skill cannot be applied. CanApply mirrors this flag, so Ctrl+S is blocked as
            // well.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        ///  edit mode
        /// </summary>
        public CrewSkillHandler(DataCollection dataCollection, CrewSkill selectedCrewSkill)
        {
            Initialize(dataCollection);
            _currenCrewSkill = selectedCrewSkill;
            _editMode = EditMode.Edit;
            // Only the name is shown; in create mode the box stays empty.
            RenderPropertiesContainerControl(selectedCrewSkill);
        }

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Only Apply gets a CanExecute handler. Save and Cancel can always run through their
            // commands.
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Definition of shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // Ctrl+Enter runs the Save button's handler, which closes the window after a valid
            // save; Ctrl+S applies without closing.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is gated by the button's own enabled state, so disabling the button also
            // disables the shortcut.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #region Methods

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            // The translator is obtained for this data collection and is used by TranslateControls
            // in the next step.
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when the form is read-only and a non-empty message is given. Any
        /// other call hides it, so calling with false also clears an earlier notice. Read-only
        /// disables the name box, Save and Apply together.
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
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Creates a clone owned by the current user, makes it the current skill and stores it as a
        /// new item with a Created history entry. A null original returns null and changes nothing.
        /// The form and _editMode are left untouched.
        /// </summary>
        public CrewSkill Copy(CrewSkill originalCrewSkill)
        {
            CrewSkill copiedCrewSkill = null;
            if (originalCrewSkill != null)
            {
                copiedCrewSkill = new CrewSkill();
                originalCrewSkill.Clone(ref copiedCrewSkill);
                copiedCrewSkill.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copiedCrewSkill.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _currenCrewSkill = copiedCrewSkill;

                Save(copiedCrewSkill);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.CrewSkill, _currenCrewSkill);
            }

            return copiedCrewSkill;
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleCrewSkillsHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        private void RenderPropertiesContainerControl(CrewSkill crewSkill)
        {
            TextBoxName.Text = crewSkill.Name;
        }

        /// <summary>
        /// Builds one line per failed rule. Only a null or empty name fails, so a name made only of
        /// spaces passes. When valid, errorMessage becomes an empty string.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errors = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                errors.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = errors.ToString();

            return isValid;
        }

        /// <summary>
        /// Saves the object
        /// </summary>
        private void Save()
        {
            // The form is written into the object first, so the stored object and the history
            // entry both carry the name currently typed.
            AugmentProductionTypeByForm(ref _currenCrewSkill);

            // Any EditMode value other than Create or Edit still writes the form into the object,
            // but it neither stores it nor records history.
            if (_editMode == EditMode.Create)
            {
                Save(_currenCrewSkill);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.CrewSkill, _currenCrewSkill);
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currenCrewSkill, true);

                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.CrewSkill, _currenCrewSkill);
            }
        }

        /// <summary>
        /// Saves the object in the data collection and queues it for storing
        /// </summary>
        private void Save(CrewSkill crewSkillToSave, bool isUpdated = false)
        {
            // An update only sets HasChanged. A new item is marked as not yet stored and is added
            // to CrewSkillsCollection. Every call enqueues the object, so two Apply clicks queue
            // the same instance twice.
            if (isUpdated)
            {
                crewSkillToSave.HasChanged = true;
            }
            else
            {
                crewSkillToSave.IsStored = false;
                _dataCollection.CrewSkillsCollection.Add(crewSkillToSave);
            }
            crewSkillToSave.IsLoaded = true;

            _dataCollection.Storables.Enqueue(crewSkillToSave);
        }

        /// <summary>
        /// Augment the object by the user interface content
        /// </summary>
        private void AugmentProductionTypeByForm(ref CrewSkill crewSkillToAugment)
        {
            // LastModifiedByHashcode is refreshed on every save; CreatedByHashcode is set only
            // when creating.
            crewSkillToAugment.Name = TextBoxName.Text;

            if (_editMode == EditMode.Create)
            {
                crewSkillToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            crewSkillToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }
        #endregion

        #region Event

        /// <summary>
        /// Button Save is clicked
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                // On a validation failure the popup appears and the window stays open. Exceptions
                // are logged and swallowed, so a failing save also leaves the window open.
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Set before Close, because Close raises Window_Closing. Saved is true there
                    // and the name matches, so no prompt appears.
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

        /// <summary>
        /// Button Cancel is clicked
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing still passes through Window_Closing, which may ask to save unsaved
                // changes and can cancel the close.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Button Apply is clicked
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Apply keeps the window open. Later edits of the name still lead to the
                    // question on closing.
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

        /// <summary>
        /// Windows is loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any running splash screen before this window is brought to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Window is closed
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the window that opened this one; a window shown without an
                // owner skips this.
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

        /// <summary>
        /// Window is closing
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when saving is possible, the current user has enabled
                // the question, and nothing has been saved through Save, Apply or a previous
                // prompt, or the name differs from the last saved one. The user setting is read
                // from DataCollection.CurrentInstance and not from _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (!Saved || TextBoxName.Text != _currenCrewSkill.Name))
                {
                    // Example: in edit mode the name "A" is changed to "B" and Escape is pressed.
                    // Save is enabled and nothing has been saved yet, so the prompt appears. After
                    // Apply with "B", Saved is true and the names match, so no prompt appears;
                    // typing "C" afterwards brings it back. No closes without saving.
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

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
                            // The close is cancelled so that the invalid name can be corrected
                            // instead of being lost.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open with the edits intact.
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
