/*
 * Runs a WPF dialog that adds or edits one Salutation record held in a DataCollection. Either
 * constructor calls Initialize, which loads the XAML, translates captions and wires the Save,
 * Cancel and Apply commands with their key shortcuts. Save, Apply and the closing prompt all
 * validate the name, copy the form into the current record, add it to the collection's Salutation
 * list when new, queue it on Storables and write a history entry. _editMode moves from Add to Edit
 * after the first save, and _saved tells the Closing handler whether to ask about unsaved changes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class SalutationHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Record the form writes into. In Add mode it is a fresh instance that joins the
        /// collection only on its first save.
        /// </summary>
        private Salutation _currenSalutation;
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after any successful Save or Apply and read through Saved by Window_Closing to skip
        /// the unsaved-changes prompt.
        /// </summary>
        private bool _saved;

        public Salutation CurrentSalutation => _currenSalutation;
        public bool Saved => _saved;
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Apply starts disabled. CanApply mirrors ApplyButton.IsEnabled, so Ctrl+S does nothing
        /// too unless EnableReadOnlyForm(false) enables the button later.
        /// </summary>
        public SalutationHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _currenSalutation = new Salutation();
            _editMode = EditMode.Add;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Keeps the caller's instance rather than a copy, so a save writes the edited name
        /// straight into that object.
        /// </summary>
        public SalutationHandler(DataCollection dataCollection, Salutation selectedSalutation)
        {
            Initialize(dataCollection);
            _currenSalutation = selectedSalutation;
            _editMode = EditMode.Edit;
            RenderPropertiesContainerControl(selectedSalutation);
        }

        /// <summary>
        /// Shortcuts: Ctrl+S runs Apply, Ctrl+Return runs Save and Escape runs Cancel, all bound on
        /// this window.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Only Apply gets a CanExecute handler, so its shortcut follows the Apply button's
            // enabled state.
            var commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Because this reads the button, EnableReadOnlyForm(true) also blocks Ctrl+S.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent must run first, since the translation and binding steps touch named
        /// controls. _dataCollection is set before the translator is fetched from it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when read-only and a non-empty message is given; in every other
        /// case it is hidden. Disabling ButtonSave also makes Window_Closing skip its prompt,
        /// because that check starts with ButtonSave.IsEnabled.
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
        /// Duplicates a record without touching the form. It clones into a new instance, stamps the
        /// current user as creator and modifier, makes the clone current, and stores it as a new
        /// record with a Created history entry. A null input returns null and leaves the current
        /// record unchanged. _editMode is not changed.
        /// </summary>
        public Salutation Copy(Salutation originalSalutation)
        {
            Salutation copiedSalutation = null;
            if (originalSalutation != null)
            {
                copiedSalutation = new Salutation();
                originalSalutation.Clone(ref copiedSalutation);
                copiedSalutation.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copiedSalutation.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _currenSalutation = copiedSalutation;
                Save(copiedSalutation);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Salutation, _currenSalutation);
            }
            return copiedSalutation;
        }

        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleSalutationHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        private void RenderPropertiesContainerControl(Salutation warehouse)
        {
            TextBoxName.Text = warehouse.Name;
        }

        /// <summary>
        /// Only an empty or null name fails; a name of spaces passes. errorMessage gets one
        /// translated line per failure and is empty when valid. Example: a blank box returns false
        /// with the ErrorMessageInvalidName text plus a newline.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var isValid = true;
            StringBuilder stringBuilder = new StringBuilder();
            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            errorMessage = stringBuilder.ToString();
            return isValid;
        }

        private void Save()
        {
            // Form values are copied into the record before it is stored, so the queued object
            // carries the current text.
            AugmentProductionTypeByForm(ref _currenSalutation);
            // Apply can run more than once; after the first save in Add mode the mode switches to
            // Edit, so later runs update the same instance instead of adding it again.
            if (_editMode == EditMode.Add)
            {
                Save(_currenSalutation);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Salutation, _currenSalutation);
                _editMode = EditMode.Edit;
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currenSalutation, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Salutation, _currenSalutation);
            }
        }

        /// <summary>
        /// A new record is flagged not stored and appended to the Salutation list; an update only
        /// sets HasChanged. Both are marked loaded and enqueued, so Apply followed by Save enqueues
        /// the same instance twice.
        /// </summary>
        private void Save(Salutation salutationToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                salutationToSave.HasChanged = true;
            }
            else
            {
                salutationToSave.IsStored = false;
                _dataCollection.Salutation.Add(salutationToSave);
            }
            salutationToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(salutationToSave);
        }

        private void AugmentProductionTypeByForm(ref Salutation salutationToAugment)
        {
            salutationToAugment.Name = TextBoxName.Text;
            // The creator is stamped only when adding, so an edit keeps the original creator while
            // the modifier always becomes the current user.
            if (_editMode == EditMode.Add)
            {
                salutationToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            salutationToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        /// <summary>
        /// The window closes only after a valid save. A failed validation shows a popup and keeps
        /// it open. An exception is logged and swallowed, leaving the window open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = "";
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closing, which may still offer to save if nothing was
                // saved yet.
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same path as Save but the window stays open. Setting _saved here means later edits
        /// followed by closing will not trigger the prompt.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var errorMessage = "";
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the dialog is shown, and the dialog then takes
                // focus.
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owning window, if any, once this dialog is gone.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Prompts only when Save is enabled, the user setting is on and nothing has been
                // saved. The setting is read from DataCollection.CurrentInstance, not
                // _dataCollection. Example: type a name, press Escape, answer Yes: the record is
                // saved and the window closes.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        var errorMessage = "";
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            // Invalid input keeps the window open so the user can correct it;
                            // answering No closes without saving.
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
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
