/*
 * Runs a window for creating or editing a language item's text override. The form shows the
 * notification code, the standard text and the override text, and saving copies the override, the
 * code and the chosen language back onto the item before passing it to StoringProcessor. One
 * constructor starts a new item in creation mode with Apply disabled, and the other fills the form
 * from an existing item in normal mode. The save button, Apply, Cancel and their keyboard
 * shortcuts all run through routed commands bound in HandleCommandBindings, and the save button,
 * Apply and the closing question all call Save. The _saved and _closingAfterSave flags carry state
 * from the save handlers to Window_Closing, so closing right after the save button asks nothing
 * more.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for LanguageItemHandler.xaml
    /// </summary>
    public partial class LanguageItemHandler : Window, IStorableHandlerUserControl<LanguageItem>
    {
        /// <summary>
        /// Set in Initialize; it supplies the language list used by Save and the configuration
        /// whose translations fill every dialogue.
        /// </summary>
        private DataCollection _dataCollection;
        private LanguageItem _languageItem;
        /// <summary>
        /// Set to true by any successful Save path and never reset, so Saved stays true even if a
        /// later save fails.
        /// </summary>
        private bool _saved;
        // Set only by the save button before it closes; Apply leaves it false, so the close
        // question still guards edits made after an Apply.
        private bool _closingAfterSave;
        /// <summary>
        /// Creation comes from the one-argument constructor and Normal from the constructor that
        /// takes an existing item.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        private List<SelectionHelper<County>> _selectionHelper;

        public bool Saved => _saved;

        public EditMode EditMode => _editMode;

        public LanguageItem CurrentStorable => _languageItem;

        /// <summary>
        /// Each window instance creates its own commands; HandleCommandBindings ties them to the
        /// handlers, the buttons and the shortcuts.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        public LanguageItemHandler(DataCollection dataCollection)
        {
            // Initialize runs before _languageItem is assigned, so its language lookup sees null
            // and the language box starts empty for a new item.
            Initialize(dataCollection);
            _editMode = EditMode.Creation;

            _languageItem = new LanguageItem
            {
                IsLoaded = true,
                HasChanged = false,
                IsStored = false
            };

            // Disabling the button also blocks the Ctrl+S shortcut, because CanApply reads this
            // flag.
            ApplyButton.IsEnabled = false;
        }

        public LanguageItemHandler(DataCollection dataCollection, LanguageItem languageItem)
        {
            // Assigned before Initialize so that Initialize can put the item's language name into
            // the language box.
            _languageItem = languageItem;
            Initialize(dataCollection);
            _editMode = EditMode.Normal;
            // The form is filled after Initialize because the text boxes exist only once
            // InitializeComponent has run.
            AugmentForm(languageItem);
        }

        /// <summary>
        /// Content goes to the override box and OriginalContent to the standard box; Save writes
        /// back only Content and Code, so the standard text is display only.
        /// </summary>
        public void AugmentForm(LanguageItem languageItem)
        {
            TextBoxTextOverride.Text = languageItem.Content;
            TextBoxNotificationCode.Text = languageItem.Code;
            TextBoxTextStandard.Text = languageItem.OriginalContent;
        }

        public void HandleCommandBindings()
        {
            // Setting the button's Command sends clicks through the same binding as the shortcut,
            // so a click and a key press run one handler.
            var bindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;
            var bindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;
            var bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(bindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // closes, which still goes through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ties the command to the button, so a disabled Apply button, in creation mode or
            // read-only mode, also stops Ctrl+S.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must come first, since every later step touches controls that the XAML creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // The null-conditional leaves the box empty when no item has been assigned yet, as in
            // the creation constructor.
            ComboBoxLanguage.Text = _languageItem?.LanguageNameColumn;
            TranslateControls(_dataCollection);
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// The notice grid is shown only when the form is read-only and a non-empty message is
        /// given; in every other case it is collapsed. Disabling the save button also stops
        /// Window_Closing from asking about unsaved changes.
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
            ComboBoxLanguage.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);

            // The window and each control get their text by translation key from the shared
            // translator.
            _controlTranslator.TranslateWindow(this, "LanguageItemOverrideHandler");
            _controlTranslator.TranslateLabel(LabelLanguage, "FormLanguage");
            _controlTranslator.TranslateLabel(LabelNotification, "FormNotification");
            _controlTranslator.TranslateLabel(LabelTextStandard, "FormStandardText");
            _controlTranslator.TranslateLabel(LabelTextOverride, "FormTextOverride");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        private void ImageChooseNotificationCode_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Public check for callers; the error text is discarded and only the result is returned.
        /// </summary>
        public bool Validate()
        {
            var errorMessage = string.Empty;
            return FormIsValid(ref errorMessage);
        }

        private bool FormIsValid(ref string errorMessage)
        {
            bool returnValue = true;
            var error = new System.Text.StringBuilder();

            errorMessage = error.ToString();
            return returnValue;
        }

        /// <summary>
        /// After a successful save the user is told to restart, because the override is only stored
        /// here and not applied to the running interface. The window then closes, and since
        /// _closingAfterSave is already true, Closing asks nothing more.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When validation fails, Save has already shown the error popup, and the window
                // stays open with both flags unchanged.
                if (Save())
                {
                    _saved = true;
                    // Set before Close so that Window_Closing skips the unsaved-changes question.
                    _closingAfterSave = true;
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
                    Close();
                }
            }
            catch (System.Exception ex)
            {
                // Errors from saving or from the dialogue are logged with the item, and the window
                // stays open.
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The override text, the notification code and the language named in the language field
        /// are copied back; a name that matches no language keeps the item's language. HasChanged
        /// is forced to true so the storing step always treats the item as modified. Returns false
        /// only when validation fails.
        /// </summary>
        public bool Save()
        {
            bool returnValue = false;
            string error = string.Empty;

            if (FormIsValid(ref error))
            {
                _languageItem.Content = TextBoxTextOverride.Text;
                _languageItem.Code = TextBoxNotificationCode.Text;
                // Matching is on the exact display name; if several languages share a name,
                // FirstOrDefault takes the first one.
                var language = _dataCollection.Languages.FirstOrDefault(l => l.Name == ComboBoxLanguage.Text);
                if (language != null)
                {
                    _languageItem.LanguageID = language.NumericValue;
                }
                _languageItem.HasChanged = true;
                StoringProcessor.HandleStorable(_languageItem);
                returnValue = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, error);
            }

            return returnValue;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, so Cancel and Escape can still ask whether to save.
                Close();
            }
            catch (System.Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
               
                    // Unlike the save button, this leaves _closingAfterSave false and the window
                    // open, so a later close still asks the question.
                    if (Save())
                    {
                        _saved = true;
                    }

                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, 
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
        }
            catch (System.Exception ex)
            {
                ex.Log(CurrentStorable);
            }
}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any splash screen that is still showing and brings this window to the
                // front once it is loaded.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (System.Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // Returns focus to the window that opened this one; a window without an owner
                // skips this step.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks about unsaved changes only when saving is allowed, the current user wants the
        /// question and the window is not closing right after the save button; after Apply it
        /// still asks. Yes with a failed save, or Cancel, keeps the window open; No closes without
        /// saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // In read-only mode the save button is disabled, so the window closes without
                // asking.
                if (ButtonSave.IsEnabled &&
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing &&
                    !_closingAfterSave)
                {
                    var result = PopupControls.YesNoCancelDialogue(
                        this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // A failed save keeps the window open; Save has already shown the
                            // validation popup.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
