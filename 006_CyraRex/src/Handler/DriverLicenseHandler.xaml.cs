/*
 * A WPF dialog for creating or editing one driver licence, where the only editable field is its
 * name. Both constructors run Initialize, which loads the XAML, translates the captions and wires
 * the commands. Each constructor then sets the edit mode and the licence being edited. Save, Apply
 * and a "Yes" in the closing prompt all validate the name and then call Save(). Save() writes the
 * form into the licence, queues it for storage and records a history entry. The Saved flag stops
 * the closing prompt from asking again after a successful save.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;


namespace CyraRex.Handler
{

    public partial class DriverLicenseHandler : Window
    {

        #region variables, constructors


        /// <summary>
        /// Shared data store that supplies the current user, the translations, the licence
        /// collection and the storage queue.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// In create mode this is a fresh instance, and in update mode it is the caller's own
        /// instance. Copy replaces it with the duplicate.
        /// </summary>
        private DriverLicence _currenDriverLicence;


        /// <summary>
        /// Decides in Save() whether the licence is added to the collection and logged as created,
        /// or flagged as changed and logged as edited.
        /// </summary>
        private EditMode _editMode;

        private ControlTranslator _controlTranslator;


        /// <summary>
        /// Set by a successful save from Save, Apply or the closing prompt. Window_Closing reads it
        /// through Saved to skip the save question.
        /// </summary>
        private bool _saved;

        public DriverLicence CurrentDriverLicence
        {
            get { return _currenDriverLicence; }
        }

        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Create mode starts with Apply disabled, so CanApply reports false and Ctrl+S does
        /// nothing until EnableReadOnlyForm(false) enables the button.
        /// </summary>
        public DriverLicenseHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _currenDriverLicence = new DriverLicence();

            _editMode = EditMode.CreateNew;

            ApplyButton.IsEnabled = false;
        }


        /// <summary>
        /// Update mode edits the passed instance in place, so the caller's object only receives the
        /// form's name when Save() runs.
        /// </summary>
        public DriverLicenseHandler(DataCollection dataCollection, DriverLicence selectedDriverLicence)
        {
            Initialize(dataCollection);

            _currenDriverLicence = selectedDriverLicence;

            _editMode = EditMode.Update;

            RenderPropertiesContainerControl(selectedDriverLicence);
        }

        /// <summary>
        /// Save can execute whenever the form is not read-only, while Apply follows the Apply
        /// button's IsEnabled. The key gestures are Ctrl+S for Apply, Ctrl+Enter for Save and
        /// close, and Escape for Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);

            this.CommandBindings.Add(commandSave);

            ButtonSave.Command = CommandSave;


            CommandBinding commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);

            this.CommandBindings.Add(commandCancel);

            ButtonCancel.Command = CommandCancel;

            CommandBinding commandApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);

            this.CommandBindings.Add(commandApply);

            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        /// <summary>
        /// Apply's availability mirrors the button state set by the create constructor and by
        /// EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent has to come first, because translation and command wiring both touch
        /// controls created by the XAML.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;

            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();

            HandleCommandBindings();

        }
        public bool IsReadOnly
        {
            get;
            private set;
        }
        /// <summary>
        /// The notice appears only when the form is read-only and the message is non-empty; in
        /// every other case it is collapsed. For example, EnableReadOnlyForm(true) locks the name
        /// box, Save and Apply but shows no notice.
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
            ButtonSave.IsEnabled = (!isReadOnly);
            ApplyButton.IsEnabled = (!isReadOnly);
        }

        private void TranslateControls()
        {
            // Every caption is looked up by key through the translator for the current
            // configuration.
            Title = _controlTranslator.TranslateCode("TitleDriverLicenceHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        /// <summary>
        /// Create a copy of the given driver licence.
        /// </summary>
        /// <param name="originalDriverLicence">Driver licence to duplicate.</param>
        /// <returns>Copy of the given driver licence or null.</returns>
        public DriverLicence Copy(DriverLicence originalDriverLicence)
        {
            // A null original returns null without touching any state, saving or history.
            DriverLicence duplicatedDriverLicence = null;

            if (originalDriverLicence != null)
            {
                duplicatedDriverLicence = new DriverLicence();

                // Clone fills the new instance, and then the creator and last modifier are
                // overwritten with the current user.
                originalDriverLicence.Clone(ref duplicatedDriverLicence);

                duplicatedDriverLicence.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                duplicatedDriverLicence.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // The copy becomes the current licence, so any later Save or Apply in this window
                // works on the copy.
                _currenDriverLicence = duplicatedDriverLicence;

                // Because isUpdated defaults to false, the copy is added to the collection and
                // queued whatever the edit mode is.
                Save(duplicatedDriverLicence);

                // The history entry references both the original and the duplicate.
                IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.TransportLicense, originalDriverLicence, duplicatedDriverLicence);
            }

            return duplicatedDriverLicence;
        }
        private void RenderPropertiesContainerControl(DriverLicence driverLicence)
        {
            TextBoxName.Text = driverLicence.Name;
        }

        /// <summary>
        /// The only rule is a non-empty name, so a name of spaces passes. When the input is valid,
        /// errorMessage comes back as an empty string.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));

                isValid = false;
            }

            errorMessage = sb.ToString();

            return isValid;
        }

        private void Save()
        {
            // The form values are copied into the licence before storing, so the stored object and
            // the history entry carry the typed name.
            AugmentProductionTypeByForm(ref _currenDriverLicence);

            switch (_editMode)
            {
                case EditMode.CreateNew:

                    Save(_currenDriverLicence);

                    IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.TransportLicense, _currenDriverLicence);

                    break;
                case EditMode.Update:

                    Save(_currenDriverLicence, true);

                    IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.TransportLicense, _currenDriverLicence);

                    break;
            }
        }
        private void Save(DriverLicence driverLicenceToSave, bool isUpdated = false)
        {
            // An update only flags the licence as changed. A new licence is marked as not yet
            // stored and added to the collection, so adding it twice would put it in the
            // collection twice.
            if (isUpdated)
            {
                driverLicenceToSave.HasChanged = true;
            }
            else
            {
                driverLicenceToSave.IsStored = false;

                _dataCollection.DriverLicenceCollection.Add(driverLicenceToSave);
            }

            driverLicenceToSave.IsLoaded = true;

            // In both cases the licence is marked as loaded and queued in Storables for writing.
            _dataCollection.Storables.Enqueue(driverLicenceToSave);
        }

        private void AugmentProductionTypeByForm(ref DriverLicence driverLicenceToAugment)
        {
            driverLicenceToAugment.Name = TextBoxName.Text;

            // The creator is set only in create mode, and the last modifier is refreshed on every
            // save.
            if (_editMode == EditMode.CreateNew)
            {
                driverLicenceToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            driverLicenceToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }
        #endregion

        #region event handlers

        /// <summary>
        /// A valid name saves the licence, sets Saved and closes the window, and Window_Closing
        /// then skips its question. An invalid name shows the errors and keeps the window open.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();

                    this._saved = true;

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

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
        /// This works like Save but leaves the window open; the edit mode does not change after the
        /// save.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();

                    this._saved = true;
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
        /// Ends the splash screen and brings this dialog to the front once its content has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if there is one, after this dialog closes.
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only if Save is enabled, the current user of
                // DataCollection.CurrentInstance wants the prompt, and nothing has been saved yet.
                bool saveChangeQuestion =  ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved; 

                if (saveChangeQuestion)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // "Yes" saves and closes, but a validation failure cancels the close. "No"
                    // closes without saving, and "Cancel" keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            Save();

                            this._saved = true;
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

        #endregion
    }
}
