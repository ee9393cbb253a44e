/*
 * Shows a dialog for adding a new newsletter blacklist entry or editing an existing one, with an
 * email field and a reason field. Both constructors call Initialize, which builds and translates
 * the controls and wires the save, cancel and apply commands and their shortcuts. The constructor
 * that was used sets the edit mode and the entry being worked on. The save button, the apply
 * command and the closing prompt all go through Save, which checks that both fields are non-empty,
 * writes the text into the entry and hands it to StoringProcessor. The Saved flag tells the
 * opening window whether any save succeeded.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für NewsletterBlacklistHandler.xaml
    /// </summary>
    public partial class NewsletterBlacklistHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true after a successful Save from the save button, the apply command or the
        /// closing prompt, and never reset, so it stays true even if later edits are not saved.
        /// </summary>
        private bool _saved;
        private EditMode _editMode;
        /// <summary>
        /// In add mode this is a new entry made by the constructor; in edit mode it is the caller's
        /// own instance, so Save writes straight into the object the caller passed in.
        /// </summary>
        private NewsletterBlacklistEntry _currentStorable;
        public bool Saved => _saved;

        public EditMode EditMode => _editMode;
        public NewsletterBlacklistEntry CurrentStorable => _currentStorable;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// HandleCommandBindings binds these commands to their handlers, their buttons and the key
        /// gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public NewsletterBlacklistHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Add;
            // A fresh entry that is flagged as loaded, unchanged and not yet stored; Save adds it
            // to the blacklist because the mode is Add.
            _currentStorable = new NewsletterBlacklistEntry(_dataCollection.Configuration, _dataCollection.Client);
            _currentStorable.IsLoaded = true;
            _currentStorable.HasChanged = false;
            _currentStorable.IsStored = false;
            // CanApply mirrors this flag, so in add mode the apply button and Ctrl+S stay
            // unavailable until EnableReadOnlyForm(false) enables the button.
            ApplyButton.IsEnabled = false;
        }

        public NewsletterBlacklistHandler(DataCollection dataCollection, NewsletterBlacklistEntry newsletterBlacklistEntry)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;
            // Typed text is copied into this shared instance only when Save runs; closing without
            // saving leaves it as it was.
            _currentStorable = newsletterBlacklistEntry;
            _currentStorable.IsLoaded = true;
            // Fills the two text boxes from the entry; the entry's IsStored and HasChanged flags
            // are left as they are.
            AugmentForm(newsletterBlacklistEntry);
        }

        public void AugmentForm(NewsletterBlacklistEntry newsletterBlacklistEntry)
        {
            TextBoxEmail.Text = newsletterBlacklistEntry.Email;
            TextBoxReason.Text = newsletterBlacklistEntry.Reason;
        }

        public void HandleCommandBindings()
        {
            // add save button functionality
            CommandBinding binding1 = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(binding1);
            this.ButtonSave.Command = CommandSave;

            // add cancel button functionality
            CommandBinding binding2 = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(binding2);
            this.ButtonCancel.Command = CommandCancel;

            // add apply button functionality
            CommandBinding binding3 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(binding3);
            this.ApplyButton.Command = CommandApply;

            // Ctrl+S runs apply, which saves without closing; Ctrl+Enter saves and closes; Escape
            // closes.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// The apply command can execute exactly when the apply button's IsEnabled is true; the add
        /// constructor and EnableReadOnlyForm set that value.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent runs first because the named controls that the later steps use exist
        /// only after it. The culture is set before the translator instance is fetched.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();
            this.HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Read-only mode locks both text boxes and disables save and apply. The notice appears
        /// only when the form is read-only and the message is non-empty; otherwise it is hidden.
        /// Passing false also enables apply in add mode.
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

            TextBoxEmail.IsReadOnly = isReadOnly;
            TextBoxReason.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleNewsletterBlacklist");
            _controlTranslator.TranslateLabel(LabelEmail, "FormEmail");
            ImageInfoNoticeEmail.ToolTip = _controlTranslator.TranslateCode("ToolTipNewsletterBlacklist");
            _controlTranslator.TranslateLabel(LabelReason, "FormReason");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Both fields are always checked, so the message gets one translated line per empty field;
        /// if both are empty, both lines appear. Only emptiness is tested: whitespace counts as
        /// filled, and the email format is not checked.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxEmail.Text))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidEmail"));
            }

            if (string.IsNullOrEmpty(TextBoxReason.Text))
            {
                formIsValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidReason"));
            }
            
            errorMessage = errorMessageBuilder.ToString();
            return formIsValid;
        }

        /// <summary>
        /// The window closes only if Save succeeds; on a validation failure Save has already shown
        /// the error popup and the window stays open. _saved is set before Close so the closing
        /// handler skips its save question.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var saveSucceeded = Save();
                if (saveSucceeded)
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Runs the same checks as Save but discards the message and shows no popup.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return FormIsValid(ref errorMessage);
        }

        public bool Save()
        {
            bool executedSuccessfully = false;
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _currentStorable.Email = TextBoxEmail.Text;
                _currentStorable.Reason = TextBoxReason.Text;

                if (_editMode == EditMode.Add)
                {
                    _currentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.NewsletterBlacklist.Add(_currentStorable);
                }
                else if (_editMode == EditMode.Edit)
                {
                    // In edit mode HasChanged is set only for entries that are already stored; an
                    // entry that is not yet stored reaches StoringProcessor with its flags
                    // unchanged.
                    if (_currentStorable.IsStored)
                    {
                        _currentStorable.HasChanged = true;
                    }
                }
                // The current user is stamped as last modifier on every successful save, in both
                // modes.
                _currentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                StoringProcessor.HandleStorable(_currentStorable);
                executedSuccessfully = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return executedSuccessfully;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Saves like the save button but keeps the window open; a success also sets Saved, which
        /// suppresses the save question on closing.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var saveSucceeded = Save();
                if (saveSucceeded)
                {
                    _saved = true;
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
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, which the overview window sets before it shows
        /// this dialog.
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The question is asked only while the save button is enabled (not in read-only mode), the
        /// setting on DataCollection.CurrentInstance's user is on, and nothing has been saved. Yes
        /// cancels the close first and allows it again only if Save succeeds, so a validation
        /// failure keeps the window open. Cancel keeps it open, and No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                    {
                        var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        
                        switch (result)
                        {
                            case MessageBoxResult.Yes:
                                e.Cancel = true;
                                if (Save())
                                {
                                    _saved = true;
                                    e.Cancel = false;
                                }
                                break;

                            case MessageBoxResult.Cancel:
                                e.Cancel = true;
                                break;
                        }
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
