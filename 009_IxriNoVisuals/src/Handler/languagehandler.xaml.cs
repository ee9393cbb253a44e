/*
 * Dialog window for creating a new UI language or editing an existing one: its ISO culture code,
 * display name, base language and optional flag image. Both constructors run Initialize, which
 * builds the controls, fills and translates them and wires the save, cancel and apply commands.
 * The editing constructor then copies the given language into the form through AugmentForm. Save
 * checks the form with FormIsValid, writes the fields back into the language held in _language and
 * hands it, and any picked image, to StoringProcessor. A new language also gets a reserved number
 * and a copy of its base language's items through CopyLangPack. The _saved flag links the save
 * paths to Window_Closing, which asks about unsaved changes only while the flag is false.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Runtime;
using Binding = System.Windows.Data.Binding;

namespace IxriNo.Visuals.Handler
{
    using System.Windows.Controls;
    using DataWarehouse.Models.Enum;
    using Image = IxriNo.DataWarehouse.Models.Storable.Image;

    /// <summary>
    /// Interaktionslogik für LanguageHandler.xaml
    /// </summary>
    public partial class LanguageHandler : Window, IStorableHandlerUserControl<TranslationCollection>
    {
        #region private Attributes

        /// <summary>
        /// Shared source of languages, configuration, current user and database client, set once in
        /// Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The language being created or edited; Save fills and stores it and CurrentStorable
        /// returns it.
        /// </summary>
        private TranslationCollection _language;
        /// <summary>
        /// Flag image picked through ButtonImage_Click; Save stores it only when its Filename is
        /// set, so the empty Image from Initialize means no image change.
        /// </summary>
        private Image _image;
        private OwnerType _documentOwnerType;

        #endregion private Attributes

        public Image Image { get { return _image; } set { _image = value; } }

        /// <summary>
        /// Flag which determines if the user made any committed changes by pressing save
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Set by the constructor that was used, AddNew or Edit, and decides which branch Save
        /// takes.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;

        #region ICommands

        /// <summary>
        /// Routed commands bound in HandleCommandBindings to the buttons and keyboard shortcuts.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        #endregion ICommands

        #region constructors

        /// <summary>
        /// Prepares an empty, loaded, unchanged and not yet stored language; the apply button
        /// starts disabled, so Ctrl+S does nothing here because CanApply reads that flag.
        /// </summary>
        public LanguageHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _editMode = EditMode.AddNew;
            _language = new TranslationCollection();
            _language.IsLoaded = true;
            _language.HasChanged = false;
            _language.IsStored = false;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit path; language images are set up before the form is filled from the given language.
        /// </summary>
        public LanguageHandler(DataCollection dataCollection, TranslationCollection language)
        {
            Initialize(dataCollection);

            TranslationCollection.SetupLanguageImages(dataCollection);

            _editMode = EditMode.Edit;
            _language = language;
            
            // Languages that cannot be deleted keep their ISO code and name fixed, while base
            // language and image can still change.
            if (_language.IsDeletable == false)
            {
                TextBoxIsoCode.IsReadOnly = true;
                TextBoxLanguage.IsReadOnly = true;
            }

            AugmentForm(language);
        }

        #endregion constructors

        /// <summary>
        /// Selects the base language whose NumericValue equals BaseLanguageID, replacing the
        /// default chosen in InitializeComponents; with no match nothing stays selected.
        /// </summary>
        public void AugmentForm(TranslationCollection language)
        {
            TextBoxIsoCode.Text = language.IsoCode;
            TextBoxLanguage.Text = language.Name;

            if (language.FlagInfo.ToString() != null)
            {
                ImageTextBox.Text = language.FlagInfo.ToString();
            }

            ComboBoxBaseLanguage.SelectedItem = _dataCollection.Languages.FirstOrDefault(uil => uil.NumericValue == language.BaseLanguageID);
        }

        /// <summary>
        /// Add Command bindings and handler methods to the respective command bindings
        /// </summary>
        public void HandleCommandBindings()
        {
            // Each button gets its command, so clicking and the key gestures below run the same
            // handler.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click));
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply is the only command with a CanExecute check, so its shortcut follows
            // ApplyButton.IsEnabled.
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Key Mapping for shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // Ctrl+Enter saves and closes, Escape cancels, Ctrl+S applies without closing.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }


        /// <summary>
        ///  Special boolean for readonly editing - sort of read only
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Order matters: InitializeComponent must run first so the named controls exist, and the
        /// culture is set before the translator is fetched and the controls are translated.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            _documentOwnerType = OwnerType.Language;
            _image = new Image();

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            InitializeComponents();
            TranslateControls(_dataCollection);

            HandleCommandBindings();
        }

        private void InitializeComponents()
        {
            ComboBoxBaseLanguage.ItemsSource = _dataCollection.Languages;
            // Preselects the language whose DisplayName equals the configured default; with no
            // match the box stays empty.
            ComboBoxBaseLanguage.SelectedItem = _dataCollection.Languages
                .FirstOrDefault(uil => uil.DisplayName == _dataCollection.Configuration.DefaultLanguage);
            // Apply is hidden in both modes, so applying is reached only through its shortcut.
            ApplyButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the notice grid only when read-only with a non-empty message and disables save and
        /// apply while read-only; the text boxes are not locked here.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Hidden;
            }

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator.Instance(dataCollection);

            // Each control is looked up by a fixed translation key; the window title uses
            // "LanguageHandler".
            _controlTranslator.TranslateWindow(this, "LanguageHandler");

            _controlTranslator.TranslateLabel(LabelLanguage, "FormLanguage");
            _controlTranslator.TranslateLabel(LabelIsoCode, "FormIsoCode");
            _controlTranslator.TranslateLabel(LabelImage, "FormImage");
            _controlTranslator.TranslateLabel(LabelBaseLanguage, "FormBaseLanguage");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Runs the same checks as Save but drops the collected messages and returns only the
        /// result.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;

            return FormIsValid(ref errorMessage);
        }

        /// <summary>
        /// Every check runs rather than stopping at the first failure, so errorMessage gets one
        /// translated line per failed check and can hold the ISO message twice.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;
            var invalidFormMessage = new StringBuilder();

            // Check for valid ISO culture
            try
            {
                // The CultureInfo constructor throws for names it does not recognise, which is how
                // the ISO code is checked; the object itself is not kept.
                var culture = new CultureInfo(TextBoxIsoCode.Text);
            }
            catch
            {
                formIsValid = false;
                invalidFormMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageIsoCodeError"));
            }

            if (string.IsNullOrEmpty(TextBoxLanguage.Text))
            {
                formIsValid = false;
                invalidFormMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLanguageError"));
            }
            else
            {
                // The name must be unique, ignoring case, among all languages except the one being
                // edited: "english" fails beside an existing "English", while saving German
                // unchanged passes because that entry is the reference in _language.
                if (_dataCollection.Languages.Any(l => l != _language && l.DisplayName.ToLower() == TextBoxLanguage.Text.ToLower()))
                {
                    formIsValid = false;
                    invalidFormMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNameExists"));
                }
            }

            // An empty name does not throw in the CultureInfo constructor (it yields the invariant
            // culture), so an empty ISO code needs this separate check.
            if (string.IsNullOrEmpty(TextBoxIsoCode.Text))
            {
                formIsValid = false;
                invalidFormMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageIsoCodeError"));
            }

            errorMessage = invalidFormMessage.ToString();
            return formIsValid;
        }

        /// <summary>
        /// _saved is set before Close so that Window_Closing does not ask again; the language lists
        /// are reloaded so the new data is visible.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
                {
                    _saved = true;

                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));

                    _dataCollection.GetAllLanguages();
                    _dataCollection.GetAllLanguageItems();
                    Close();
                   
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the current language rather than shown, and the window
                // stays open.
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// When the form is invalid, shows the collected messages and returns false; otherwise
        /// writes name and ISO code into _language, stores it for the current mode and returns
        /// true.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                _language.DisplayName = TextBoxLanguage.Text;
                _language.IsoCode = TextBoxIsoCode.Text;

                if (_editMode == EditMode.AddNew)
                {
                    // Reserves the next generic number for UI languages as the new ID, before
                    // CopyLangPack uses it.
                    _language.NumericValue = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.UILanguage).ReserveNumber().ToInt();

                    _language.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _language.IsDeletable = true;


                    // The base language is found by comparing DisplayName with the selected item's
                    // ToString text.
                    _language.BaseLanguageID = _dataCollection.Languages.FirstOrDefault(
                        lang => lang.DisplayName == ComboBoxBaseLanguage.SelectedItem.ToString()).NumericValue;

                    if (_image.Filename != null)
                    {
                        StoringProcessor.HandleStorable(_image);
                        TranslationCollection.SetupLanguageImages(_dataCollection);
                    }

                    _dataCollection.Languages.Add(_language);
                    
                    // Clones the base language's items under the new ID, finding the base by Name
                    // against the selected item's text.
                    CopyLangPack(_dataCollection,
                        _dataCollection.Languages
                            .FirstOrDefault(lang => lang.Name == ComboBoxBaseLanguage.SelectedItem
                                .ToString()).NumericValue, _language.NumericValue);

                    StoringProcessor.HandleStorable(_language);
                    _language.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                else if (_editMode == EditMode.Edit)
                {
                    _language.HasChanged = true;
                    var selectedBaseLanguage = ComboBoxBaseLanguage.SelectedItem as TranslationCollection;
                    // When the combo box holds no TranslationCollection, the previous
                    // BaseLanguageID is kept.
                    if (selectedBaseLanguage != null)
                    {
                        _language.BaseLanguageID = selectedBaseLanguage.NumericValue;
                    }
                    StoringProcessor.HandleStorable(_language);

                    // A newly picked image replaces the stored one: the old image is loaded by the
                    // language's Hashcode and deleted if it has a filename, then the new one is
                    // stored and language images are set up again.
                    if (_image.Filename != null)
                    {
                        Image oldImage = Image.LoadImageForOwner(_dataCollection.Configuration, _dataCollection.Client,
                            _language.Hashcode);

                        if (oldImage.Filename != null)
                        {
                            oldImage.Delete();
                        }

                        StoringProcessor.HandleStorable(Image);
                        TranslationCollection.SetupLanguageImages(_dataCollection);
                    }
                }

                success = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Hands the client a callback that runs the clone stored procedure with the base ID, the
        /// new ID and the current user's Hashcode as both creator and last modifier.
        /// </summary>
        public void CopyLangPack(DataCollection dataCollection, int idBaseLanguage, int idNew)
        {
            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_CLONELANGUAGE_DEFINITION", (command) =>
            {
                command.Parameters.Add(dataCollection.Client.CreateParameter("@id", idBaseLanguage));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@newID", idNew));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@createdByHashcode", dataCollection.CurrentUser.Hashcode));
                command.Parameters.Add(dataCollection.Client.CreateParameter("@lastModifiedByHashcode", dataCollection.CurrentUser.Hashcode));
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Close raises Window_Closing, so unsaved changes can still bring up the save question.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// Saves and keeps the window open; a successful save sets _saved, so closing later does
        /// not ask again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        public EditMode EditMode
        {
            get
            {
                return _editMode;
            }
        }

        public TranslationCollection CurrentStorable
        {
            get
            {
                return _language;
            }
        }

        /// <summary>
        /// Ends the splash screen shown while opening and brings this window to the front.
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
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owning window once this one has closed.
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
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {

                // Asks only when saving is allowed, the current user wants the question and
                // nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        // Cancel is set before saving, so an invalid form keeps the window open
                        // behind the validation popup and only a successful save lets it close; No
                        // closes without saving.
                        e.Cancel = true;
                        if (Save())
                        {
                            _saved = true;
                            e.Cancel = false;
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
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// Lets the user pick a JPEG, PNG or GIF flag, which becomes the pending _image owned by
        /// this language; nothing is stored until Save.
        /// </summary>
        private void ButtonImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = string.Format("{0} (*.jpg, *.jpeg, *.png, *.gif) | *.jpg; *.jpeg; *.png; *.gif", _dataCollection.Configuration.TranslationCollection.GetTranslation("ImageFiles"));

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var tmpImage = new FileInfo(openFileDialog.FileName);

                    // 5242880 bytes is 5 × 1024 × 1024, so files of 5 MiB or more get the size
                    // message instead.
                    if (tmpImage.Length < 5242880)
                    {
                        Image image = FileController.CreateImage(_dataCollection.Configuration, _dataCollection.Client, openFileDialog.FileName);

                        if (_image != null)
                        {
                            _image = image;
                            _image.OwnerHashcode = _language.Hashcode;
                            _image.OwnerType = OwnerType.GetType("Language");
                        }
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                    }
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ExceptionLogExtensions.Log(ex, CurrentStorable);
            }

            // Shows the pending image's filename, which stays the earlier one when the dialog is
            // cancelled, the file is too large or reading fails.
            ImageTextBox.Text = _image.Filename;
        }
    }
}
