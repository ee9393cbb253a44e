/*
 * A WPF dialog that creates or edits one Terms record, made of a name, a text and a default
 * process type, against a shared DataCollection. Both constructors run Initialize, which builds
 * the controls, translates them, fills the language and default-type combo boxes and binds the
 * commands. The create constructor then starts from a new Terms, while the edit constructor loads
 * the given record into the form. Save validates the form, copies its values into _terms, queues
 * the record in Storables and writes a history entry. The Save button closes the window after a
 * successful save, Apply keeps it open, and closing asks whether to save while Save is enabled and
 * nothing has been saved yet.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für TermHandler.xaml
    /// </summary>
    public partial class TermHandler : Window
    {

        /// <summary>
        /// Shared data source, used for the collections, the current user's hashcode and
        /// translation lookups.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true after any successful save, whether from the Save button, Apply or the
        /// closing prompt. Window_Closing reads it through Saved so it does not ask again.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Decides whether Save adds the record to TermsCollection, sets CreatedByHashcode, and
        /// writes a Created or an Edited history entry.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// The record being edited. In create mode it is a fresh Terms that joins TermsCollection
        /// only when it is first saved.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Storable.Terms _terms;
        private ControlTranslator _controlTranslator;

        public bool Saved
        {
            get { return _saved; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
        }

        public IxriNo.DataWarehouse.Models.Storable.Terms Terms
        {
            get { return _terms; }
        }

        /// <summary>
        /// Public routed commands that HandleCommandBindings ties to the buttons and keyboard
        /// gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Create mode disables the Apply button, so CanApply reports false and Ctrl+S does nothing
        /// until the mode changes, for example through Copy.
        /// </summary>
        public TermHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Create;
            _terms = new Terms();
            _terms.IsLoaded = true;
            _terms.HasChanged = false;
            _terms.IsStored = false;

            ApplyButton.IsEnabled = false;

            ControlTranslator.ResetAndDisableLanguage(ComboBoxLanguage);
        }

        /// <summary>
        /// Edit mode marks the given record as loaded, changed and stored, then fills the form from
        /// it.
        /// </summary>
        public TermHandler(DataCollection dataCollection, Terms terms)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Edit;
            _terms = terms;
            _terms.IsLoaded = true;
            _terms.HasChanged = true;
            _terms.IsStored = true;

            AugmentForm(terms);
        }

        private void AugmentForm(Terms terms)
        {
            // Initialize drops every default type already claimed by a Terms in the collection, so
            // the record's own type may be missing from the list and is added back here before it
            // is selected. The Contains check avoids a second Undefined entry, because Undefined
            // is always kept.
            if (!ComboBoxDefaultForProcessType.Items.Contains(terms.DefaultForProcessType))
                ComboBoxDefaultForProcessType.Items.Add(terms.DefaultForProcessType);

            ComboBoxDefaultForProcessType.SelectedItem = terms.DefaultForProcessType;
            TextBoxName.Text = terms.NameTranslated;
            TextBoxText.Text = terms.TextTranslated;
        }

        /// <summary>
        /// Binds each routed command to its handler and button, then registers Ctrl+S for Apply,
        /// Ctrl+Enter for Save and close, and Escape for Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save CommandBinding
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // Cancel CommandBinding
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply CommandBinding
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, so the Ctrl+S gesture is blocked whenever the
        /// button is disabled, as in create mode or read-only mode.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because every later step reads or writes controls declared in the
            // XAML.
            InitializeComponent();

            _dataCollection = dataCollection;

            CultureControls.InitializeCulture(dataCollection);

            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();

            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);

            List<DefaultForType> defaultForTypes = DefaultForType.GetTypes();
            // Keeps Undefined plus each type that no existing Terms uses as its default. For
            // example, if one record is already the default for type A, type A is not offered
            // here.
            defaultForTypes = defaultForTypes.Where(t => t == DefaultForType.Undefined ||
                !_dataCollection.TermsCollection.Any(t2 => t2.DefaultForProcessType == t)).ToList();

            ComboBoxDefaultForProcessType.SetItems(defaultForTypes);

            HandleCommandBindings();
        }

        /// <summary>
        /// Switches the global UI language and reloads the translated name and text of _terms,
        /// which replaces anything typed into the boxes but not yet saved.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;

                if (this._terms != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        TextBoxName.Text = _terms.NameTranslated;
                        TextBoxText.Text = _terms.TextTranslated;
                    });
                }
            }
        }
        #region IsReadOnly Mode
        /// <summary>
        /// Set only by EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Passing false hides the notice and re-enables every input and both save buttons. In
        /// create mode Apply stays disabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice appears only in read-only mode with a non-empty message. In every other
            // case it is hidden.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Hidden;
            }

            ComboBoxDefaultForProcessType.IsEnabled = !isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxText.IsReadOnly = isReadOnly;
            ComboBoxLanguage.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly && _editMode != EditMode.Create;
        }
        #endregion
        private void TranslateControls()
        {
            // Each string argument is a translation key resolved by the translator.
            _controlTranslator.TranslateWindow(this, "TitleTermsHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelDefaultForProcessType, "FormDefaultFor");
            _controlTranslator.TranslateLabel(LabelDescription, "FormDescription");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Duplicates original into a new record stamped with the current user as creator and
        /// modifier. The copy is added to TermsCollection and queued for storage at once, before
        /// the user saves anything. The dialog then switches to Edit, so later saves update the
        /// copy instead of adding it again. A null original leaves the dialog unchanged.
        /// </summary>
        public void Copy(Terms original)
        {
            Terms newTerms = null;

            if (original != null)
            {
                newTerms = new Terms();

                original.Copy(ref newTerms);
                newTerms.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                newTerms.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                newTerms.IsLoaded = true;
                newTerms.HasChanged = false;
                newTerms.IsStored = false;

                _dataCollection.TermsCollection.Add(newTerms);

                _dataCollection.Storables.Enqueue(newTerms);

                this._terms = newTerms;
                this._editMode = EditMode.Edit;
                AugmentForm(newTerms);

                // The history entry links the source record to its duplicate.
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Terms, original, newTerms);
            }
        }

        /// <summary>
        /// Überprüft, ob das Formular valide ist. Ist die Funktion Valide, dann gibt die
        /// Funktion auch true zurück, ansonsten false. In der Variable errorMessage wird eine
        /// Fehlermeldung zurück gegeben, welche dem Nutzer angezeigt wird.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool FormIsValid(ref string errorMessage)
        {
            // Both checks always run, so the message can list both errors, one per line. Null or
            // empty text fails, while whitespace alone passes.
            bool isValid = true;

            StringBuilder errorMessages = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                isValid = false;
                errorMessages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (string.IsNullOrEmpty(this.TextBoxText.Text))
            {
                isValid = false;
                errorMessages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDescription"));
            }

            errorMessage = errorMessages.ToString();
            return isValid;
        }

        /// <summary>
        /// Closes only after a successful save. A failed validation leaves the window open with the
        /// popup shown, and an exception is logged without closing.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only after the form passes validation. Form values are copied into _terms
        /// before it is queued, so the queued object already holds the edited values.
        /// </summary>
        private bool Save()
        {
            bool isSaved = false;

            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                // Becomes null if no item is selected or the selection is not a DefaultForType.
                _terms.DefaultForProcessType = ComboBoxDefaultForProcessType.SelectedItem as DefaultForType;
                _terms.NameTranslated = TextBoxName.Text;
                _terms.TextTranslated = TextBoxText.Text;

                if (_editMode == EditMode.Create)
                    _terms.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                _terms.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // In create mode the record goes into TermsCollection, is queued in Storables and
                // gets a Created history entry. In edit mode it is only queued and gets an Edited
                // entry.
                if (this._editMode == EditMode.Create)
                    _dataCollection.TermsCollection.Add(_terms);

                _dataCollection.Storables.Enqueue(_terms);

                if (this._editMode == EditMode.Create)
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Terms, _terms);
                else
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Terms, _terms);

                isSaved = true;
            }
            else
            {
                // On failure _terms is left untouched and the translated error lines are shown in
                // a popup.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return isSaved;
        }

        /// <summary>
        /// Closing still raises Window_Closing, which may ask whether to save first.
        /// </summary>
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
        /// Saves without closing. Setting _saved means a later close will not ask whether to save.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    this._saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen and brings this window to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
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
                // Hands focus back to the owning window, if there is one.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only while Save is enabled, which means the form is not read-only, while the
        /// current user's setting asks for the question, and while nothing has been saved.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                        // Yes saves, and a failed validation cancels the close so the user can
                        // correct the form. No closes without saving. Cancel keeps the window
                        // open.
                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                                this._saved = true;
                            else
                                e.Cancel = true;
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the close goes ahead unless it was already cancelled.
                ex.Log();
            }
        }
    }
}
