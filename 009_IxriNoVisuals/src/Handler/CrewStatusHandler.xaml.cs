/*
 * A WPF dialog that creates a new HireStatus or edits an existing one, taking its name and
 * setup-time price from two text boxes. Both constructors run Initialize, which loads the XAML,
 * translates captions and binds Save, Cancel and Apply to buttons and keys, and then set the edit
 * mode that decides how Save stores the object. Save, Apply and the save prompt on closing all run
 * IsValid, copy the form values into the object, store it, and write a history entry. After the
 * window closes, the caller can read Saved and CurrentStatus to see the outcome.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für CrewStatusHandler.xaml
    /// </summary>
    public partial class CrewStatusHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// The object the form writes into; in edit mode this is the caller's own instance,
        /// assigned without copying, so changes land on it directly.
        /// </summary>
        private HireStatus _currentHireStatus;
        public HireStatus CurrentStatus { get { return _currentHireStatus; } }

        /// <summary>
        /// Read by Save() and AugmentProductionTypeByForm to choose between adding a new entry
        /// (with creator stamp and a created history item) and flagging an existing one as changed.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Set after any successful save, including Apply, so Window_Closing skips its save prompt;
        /// nothing resets it to false.
        /// </summary>
        private bool _saved;
        public bool Saved { get { return _saved; } }

        private ControlTranslator _controlTranslator;

        // Command handling for key strokes
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Backs CanApply; the create constructor turns it off, so Apply stays unavailable for a
        /// new entry unless EnableReadOnlyForm(false) is called later.
        /// </summary>
        private bool _applyEnabled = true;

        /// <summary>
        /// Create mode starts from a blank HireStatus; nothing is rendered, so the text boxes keep
        /// whatever the XAML gives them.
        /// </summary>
        public CrewStatusHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _currentHireStatus = new HireStatus();
            _editMode = EditMode.Create;
            _applyEnabled = false;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode fills the text boxes from the passed object, which is later modified in place.
        /// </summary>
        public CrewStatusHandler(DataCollection dataCollection, HireStatus selectedHireStatus)
        {
            Initialize(dataCollection);

            _currentHireStatus = selectedHireStatus;
            _editMode = EditMode.Edit;

            RenderPropertiesContainerControl(selectedHireStatus);
        }

        /// <summary>
        /// Each button's Command is the RoutedCommand bound to its click handler, so mouse clicks
        /// and key gestures run the same code: Ctrl+S applies and stays open, Ctrl+Return saves and
        /// closes, Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding CommandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(CommandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Queried by WPF's command system; EnableReadOnlyForm calls InvalidateRequerySuggested so
        /// a change to _applyEnabled is picked up at once.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _applyEnabled;
        }

        /// <summary>
        /// InitializeComponent must come first because translation and command wiring touch
        /// controls created by the XAML. The setup grid is only made visible when the
        /// CaseConfigurator setting is on; otherwise it keeps its XAML visibility.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
            if (_dataCollection.IxriNoSettings.CaseConfigurator)
            {
                GridSetUp.Visibility = Visibility.Visible;
            }
        }

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The notice shows only when read-only is on and a non-empty message is given; any other
        /// call hides it. Disabling ButtonSave also suppresses the save prompt in Window_Closing,
        /// since that prompt checks ButtonSave.IsEnabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // Show read-only notice
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Disable controls
            TextBoxName.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            _applyEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            // Makes WPF re-run CanApply now rather than waiting for the next input event.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Captions come from two sources: most go through ControlTranslator, while the two
        /// setup-time labels are read straight from the translation collection.
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleHireStatusHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            LabelSetUpTimePrice.Content= _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSetUpTimePrice");
            LabelSetUpTimePriceUnit.Content= _dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTimePriceUnit");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");

        }

        /// <summary>
        /// Clones the given status into a new object, stamps the current user as creator and
        /// modifier, stores it as a new entry through Save(hireStatus) and records a duplicated
        /// history item linking original and copy. A null input returns null and stores nothing;
        /// the form and _currentHireStatus are not touched.
        /// </summary>
        public HireStatus Copy(HireStatus originalHireStatus)
        {
            HireStatus copiedHireStatus = null;
            if (originalHireStatus != null)
            {
                copiedHireStatus = new HireStatus();
                originalHireStatus.Clone(ref copiedHireStatus);
                copiedHireStatus.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copiedHireStatus.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                Save(copiedHireStatus);

                // Create history item
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.HireStatus, originalHireStatus, copiedHireStatus);
            }


            return copiedHireStatus;
        }

        private void RenderPropertiesContainerControl(HireStatus hireStatus)
        {
            TextBoxName.Text = hireStatus.Name;
            // "N2" uses the current culture with two decimals and group separators, e.g. 1234.5
            // becomes "1,234.50" under en-US; AugmentProductionTypeByForm parses it back with
            // decimal.TryParse, whose default style accepts those separators.
            TextBoxSetupTimePrice.Text = hireStatus.SetupTimePrice.ToString("N2");
        }

        /// <summary>
        /// Only the name is checked: null or empty fails, while whitespace passes. errorMessage
        /// receives one translated line per failed field, or an empty string when all pass.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var valid = true;
            var invalidFields = new StringBuilder();

            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                invalidFields.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                valid = false;
            }

            errorMessage = invalidFields.ToString();
            return valid;
        }

        /// <summary>
        /// Form values are copied into the object before it is stored, so the queued object carries
        /// the edited name and price; the edit mode then picks the store path and the matching
        /// history entry.
        /// </summary>
        private void Save()
        {
            AugmentProductionTypeByForm(ref _currentHireStatus);

            if (_editMode == EditMode.Create)
            {
                Save(_currentHireStatus);
                // Create history item
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.HireStatus, _currentHireStatus);
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currentHireStatus, true);
                // Create history item
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.HireStatus, _currentHireStatus);
            }
        }

        /// <summary>
        /// New entries are marked not yet stored and appended to HireStatusCollection; updates are
        /// only flagged HasChanged. Both paths mark the object loaded and queue it in Storables.
        /// </summary>
        private void Save(HireStatus hireStatusToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                hireStatusToSave.HasChanged = true;
            }
            else
            {
                hireStatusToSave.IsStored = false;
                _dataCollection.HireStatusCollection.Add(hireStatusToSave);
            }

            hireStatusToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(hireStatusToSave); // Will be saved to data base by threads
        }

        /// <summary>
        /// The name is taken as typed, but the price is replaced only when the text parses, so
        /// input like "abc" leaves the previous SetupTimePrice unchanged. CreatedByHashcode is set
        /// only in create mode, so edits keep the original creator.
        /// </summary>
        private void AugmentProductionTypeByForm(ref HireStatus hireStatusToAugment)
        {
            hireStatusToAugment.Name = TextBoxName.Text;
            decimal tempProductionTime;
            if (decimal.TryParse(TextBoxSetupTimePrice.Text, out tempProductionTime))
            {
                hireStatusToAugment.SetupTimePrice = tempProductionTime;
            }

            if (_editMode == EditMode.Create)
            {
                hireStatusToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            hireStatusToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        /// <summary>
        /// Saved is set before Close so that Window_Closing, which runs during Close, does not ask
        /// again; invalid input shows a popup and keeps the window open, and exceptions are logged,
        /// not rethrown.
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
                    // Display error message
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Cancel button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same validation and save as ButtonSave_Click, but the window stays open for further
        /// edits.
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
                    // Display error message
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still showing from opening the window, then brings this
                // window to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if any, once this one has closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The prompt appears only when Save is enabled, the current user has the save question
        /// turned on, and nothing has been saved yet. Yes saves and closes, unless validation
        /// fails, which shows the errors and cancels the close; No closes without saving; Cancel
        /// keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Ask if user wants to save entry before closing
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result =
                        PopupControls.YesNoCancelDialogue(
                            this, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "HeadlineCloseAndSave"));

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
                            // Display error message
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
