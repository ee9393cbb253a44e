/*
 * Dialog window for creating or editing a single ArticleLocationProtocolEntry whose only edited
 * field is the scanned barcode. The constructor used decides the mode: New starts from an empty
 * entry with Apply disabled, Edit fills the form from the given entry. Save, Apply and Yes on the
 * closing question all run IsValid, copy the form into CurrentStorable and mark it as new or
 * changed; nothing beyond these flags is written here. Save and Cancel close the window, Apply
 * keeps it open, and Ctrl+S, Ctrl+Enter and Escape are bound to Apply, Save and Cancel.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleLocationProtocolEntryHandler.xaml
    /// </summary>
    public partial class ArticleLocationProtocolEntryHandler : Window, IStorableHandlerUserControl<ArticleLocationProtocolEntry>
    {
        #region fields

        private DataCollection _dataCollection;                         //Globale Parameter
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set once a save has succeeded through Save, Apply or the closing question; exposed as
        /// Saved and checked in Window_Closing so the save question is not asked again.
        /// </summary>
        private bool _saved;
        #endregion


        #region IStorableHandler

        /// <summary>
        /// Always passes; the form check the buttons actually use is IsValid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Aktueller Eintrag.
        /// </summary>
        public ArticleLocationProtocolEntry CurrentStorable { get; set; }

        public bool Saved
        {
            get { return _saved; }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Command für den SaveButton.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Command für den CancelButton.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Command für den ApplyButton.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion


        #region constructors

        /// <summary>
        /// Constructors.
        /// </summary>
        public ArticleLocationProtocolEntryHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            CurrentStorable = new ArticleLocationProtocolEntry();
            _editMode = EditMode.New;
            // Disabling Apply also makes CanApply report false, so Ctrl+S does nothing for a new
            // entry.
            ApplyButton.IsEnabled = false;
        }

        public ArticleLocationProtocolEntryHandler(DataCollection dataCollection, ArticleLocationProtocolEntry selected)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;
            // AugmentForm sets CurrentStorable to the passed entry; a null entry leaves the
            // barcode box empty.
            AugmentForm(selected);
        }

        /// <summary>
        /// Add Commands to Windows Commands.
        /// </summary>
        public void HandleCommandBindings()
        {
            //Save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            //Cancel
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            //Apply
            CommandBinding commandBindingApply = new CommandBinding(
                CommandApply, CommandApply_Executed, CanApply);
            // Only Apply gets a CanExecute handler; the Save and Cancel bindings have none.
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            //shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ties the command to the button's enabled state, so when the New constructor or
            // EnableReadOnlyForm turns the button off, the shortcut is blocked too.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initialisierung der Eigenschaften, welche für beide Konstruktoren gebraucht werden.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first so the named controls exist before translation
            // and command binding touch them.
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The tab that should be opened.
        /// </summary>
        public object TabToOpen
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The object to select in each tab (e.g. An employee working times or a journal entry absence).
        /// </summary>
        public object ObjectToSelect
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice appears only when the form is read-only and a non-empty message is given;
            // making the form editable again always hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxBarcode.IsReadOnly = isReadOnly;

            // Disabling ButtonSave also stops Window_Closing from asking the save question.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion


        #region translation

        /// <summary>
        /// Übersetzen aller Inhalte.
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleEntryHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormScanCode");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion


        #region methods

        /// <summary>
        /// Formular anhand des Eintrags füllen.
        /// </summary>
        public void AugmentForm(ArticleLocationProtocolEntry trade)
        {
            // CurrentStorable is replaced even when trade is null.
            CurrentStorable = trade;
            if (trade != null)
            {
                TextBoxBarcode.Text = trade.Barcode;
            }
        }

        /// <summary>
        /// Validation of form.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            // An empty or null barcode is the only failure; errorMessage then holds one translated
            // line, otherwise it is an empty string.
            var valid = true;
            var stringBuilder = new StringBuilder();

            //TextBoxBarcode is empty.
            if (string.IsNullOrEmpty(TextBoxBarcode.Text))
            {
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidScanCode"));
                valid = false;
            }
            errorMessage = stringBuilder.ToString();
            return valid;
        }

        /// <summary>
        /// Speichern des Eintrags.
        /// </summary>
        public bool Save()
        {
            // The form is copied into the entry first, so both modes save the current barcode and
            // modifier.
            AugmentStorableByForm(CurrentStorable);
            if (_editMode == EditMode.New)
            {
                Save(CurrentStorable);
            }
            else if (_editMode == EditMode.Edit)
            {
                #region Updaten

                Save(CurrentStorable, true);

                #endregion
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Markiert ein Objekt als neu oder geändert.
        /// </summary>
        private void Save(ArticleLocationProtocolEntry storableToSave, bool isUpdated = false)
        {
            //Wenn Element ein change ist, wird es als geändert markiert.
            //Wenn es ein neues Element ist, wird es als noch nicht gespeichert markiert.
            //Daher Unterscheidung mit Variable isUpdated.
            if (isUpdated)
            {
                storableToSave.HasChanged = true;
            }
            else
            {
                storableToSave.IsStored = false;
            }

            storableToSave.IsLoaded = true;
        }

        /// <summary>
        /// Overrides the current Storable with the values currently in the form.
        /// </summary>
        /// <param name="storableToAugment"></param>
        private void AugmentStorableByForm(ArticleLocationProtocolEntry storableToAugment)
        {
            storableToAugment.Barcode = TextBoxBarcode.Text;
            if (_editMode == EditMode.New)
            {
                // The creator is recorded only for new entries, while the last modifier is
                // overwritten on every save, including each Apply.
                storableToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            storableToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            
        }

        #endregion


        #region events

        /// <summary>
        /// Eingabe bestätigt.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                // An invalid form shows the collected message and leaves the window open; any
                // exception is logged with the current entry, and the window also stays open.
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    // Close raises Window_Closing, which skips its question because _saved is
                    // already true.
                    Close();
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

        /// <summary>
        /// Eingabe abgebrochen.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, so unsaved changes may still be offered for saving
                // there.
                Close();
            }

            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                //Speichern
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Once this is set, closing later asks nothing, even if the barcode is edited
                    // again after Apply.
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen shown while the window was opening and brings this window
                // to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }

            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window, if there is one.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }

            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible, the current user of
                // DataCollection.CurrentInstance wants the question, and nothing has been saved
                // yet.
                if (ButtonSave.IsEnabled
                    && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                    && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(
                        this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                         _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and closes unless validation fails, in which case closing is
                    // cancelled; No closes without saving; Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        //Speichern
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
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }

            catch (Exception ex)
            {
                // An exception here is logged and does not cancel the close.
                ex.Log(CurrentStorable);
            }
        }

        #endregion
    }
}
