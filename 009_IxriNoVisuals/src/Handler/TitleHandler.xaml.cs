/*
 * Edits a single Title. The first constructor starts a new Title in CREATE mode with Apply
 * disabled, and the second edits a given Title in UPDATE mode, copying its name into the form.
 * Save, Apply and the closing question each validate the name, write it and the current user's
 * hash code into the held Title, queue the Title in the data collection's Storables and record a
 * history entry. The first save in create mode also adds the Title to Titles and switches to
 * UPDATE. Copy duplicates another Title through the same storage step, and EnableReadOnlyForm
 * locks the form.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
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
    /// Interaction logic for TitleHandler.xaml
    /// </summary>
    public partial class TitleHandler : Window
    {
        private DataCollection _dataCollection;
        private Title _current;
        /// <summary>
        /// Returns the Title the form works on, which after Copy is the duplicate rather than the
        /// title given to the constructor.
        /// </summary>
        public Title CurrentTitle { get => _current; }

        /// <summary>
        /// True once a save has run from Save, Apply or the closing question; callers read it after
        /// the dialog closes, and Window_Closing skips its question while it is true and the name
        /// box still matches the saved title.
        /// </summary>
        public bool Saved { get => _saved; }

        /// <summary>
        /// Decides whether Save adds the title to Titles and which history entry is written; it
        /// flips from CREATE to UPDATE after the first save.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        private bool _saved;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public TitleHandler(DataCollection dataCollection)
        {

            Initialize(dataCollection);
            _current = new Title();            
            _editMode = EditMode.CREATE;
            // CanApply mirrors this flag, so the Ctrl+S gesture cannot apply in create mode
            // either.
            ApplyButton.IsEnabled = false;
        }

        public TitleHandler(DataCollection dataCollection, Title selected)
        {

            Initialize(dataCollection);
            _current = selected;           
            _editMode = EditMode.UPDATE;
            // Must come after _editMode is set, because RenderPropertiesContainerControl writes
            // the name only in UPDATE mode.
            RenderPropertiesContainerControl(selected);
        }

        public void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            // Only the Apply binding has a CanExecute handler, and it ties the command and its
            // Ctrl+S gesture to whatever IsEnabled was last set on ApplyButton.
            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cbApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Form ist read only, wenn der aktuelle Titel noch angeschaut, aber nicht verändert werden darf!
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Form ist read only, wenn der aktuelle Titel noch angeschaut, aber nicht verändert werden darf!
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Read-only locks the name box and disables Save and Apply; the closing question
            // is skipped while the form is read-only.
            IsReadOnly = isReadOnly;
            // The notice grid is shown only when the form is read-only and a non-empty message is
            // given; every other call hides it.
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

            // Buttons anpassen
            ButtonSave.IsEnabled = !isReadOnly;
            // Because CanApply reads this flag, disabling the button here also blocks Ctrl+S.
            ApplyButton.IsEnabled = !isReadOnly;


        }
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleTitleHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");            
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Clones originalTitle into a new Title, makes the copy the current title, marks the
        /// current user as creator and last modifier, stores it as a new entry and writes a
        /// duplication history entry. A null input returns null and changes nothing. Unlike Save(),
        /// this neither reads the form nor changes _editMode.
        /// </summary>
        public Title Copy(Title originalTitle)
        {
            Title copiedTitle = null;

            if (originalTitle != null)
            {
                copiedTitle = new Title();
                originalTitle.Clone(ref copiedTitle);

                _current = copiedTitle;

                copiedTitle.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copiedTitle.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // Speichern
                Save(copiedTitle, false);

                // Historie erzeugen (dupliziert)
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Title, originalTitle, copiedTitle);
            }

            return copiedTitle;
        }

        /// <summary>
        /// Füllt die Felder der Form mit den übergebenen Daten
        /// </summary>
        private void RenderPropertiesContainerControl(Title title)
        {
            // In CREATE mode the name box stays empty even when a title is passed.
            if (title != null && _editMode == EditMode.UPDATE)
            {
                TextBoxName.Text = title.Name;
            }
        }

        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder sbErrorMessage = new StringBuilder();

            // Only a null or empty name fails. Example: "" gives one translated error line and
            // false, while "  " gives an empty message and true.
            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                sbErrorMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = sbErrorMessage.ToString();
            return isValid;
        }

        /// <summary>
        /// Example: two Apply presses on a new title first add it to Titles and write a created
        /// entry, then mark it changed and write an edited entry.
        /// </summary>
        private void Save()
        {
            AugmentProductionTypeByForm(ref _current);
            if (_editMode == EditMode.CREATE)
            {
                Save(_current);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Title, _current);
                _editMode = EditMode.UPDATE;
            }
            else if (_editMode == EditMode.UPDATE)
            {
                Save(_current, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Title, _current);
            }
        }

        /// <summary>
        /// Common storage step for Save() and Copy: new titles are flagged as not stored and added
        /// to Titles, updated ones are flagged HasChanged. Both kinds are flagged loaded and
        /// enqueued in Storables, so every call adds one queue entry, even for the same title.
        /// </summary>
        private void Save(Title titleToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {                
                titleToSave.HasChanged = true;
            }
            else
            {
                titleToSave.IsStored = false;
                // After Apply in create mode the edit mode switches to UPDATE, so a second Apply or
                // Save does not add the same title to Titles again.
                _dataCollection.Titles.Add(titleToSave);
            }
            titleToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(titleToSave);
        }

        /// <summary>
        /// The creator hash is set only in CREATE mode, so editing keeps the original creator,
        /// while the last-modifier hash always becomes the current user.
        /// </summary>
        private void AugmentProductionTypeByForm(ref Title titleToAugment)
        {
            titleToAugment.Name = TextBoxName.Text;

            if (_editMode == EditMode.CREATE)
            {                                
                titleToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            titleToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keeps a read-only form from saving even when the command arrives through the
                // Ctrl+Enter gesture rather than the disabled button.
                if (IsReadOnly) return;
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Must be true before Close, so Window_Closing, which runs inside Close, does
                    // not ask again.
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

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// There is no IsReadOnly check here; read-only mode disables ApplyButton, and CanApply
        /// turns that into a disabled command.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if(IsValid(ref errorMessage))
                {
                    Save();
                    // Apply sets _saved, so after an Apply the closing question appears only
                    // if the user edits the name again afterwards.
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any splash screen, then brings this window to the front.
                SplashScreenFactory.StopSplashScreen();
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The setting is read from DataCollection.CurrentInstance, not from
                // _dataCollection. Example: a new title is closed with Escape while the name box
                // is empty, so Saved is false and the question appears; Yes then fails validation
                // and the window stays open.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !IsReadOnly && (!Saved || TextBoxName.Text != _current.Name))
                {
                    MessageBoxResult question = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (question == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        // An invalid name shows the validation popup and cancels the close so it
                        // can be corrected; No closes without storing anything.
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
                    else if (question == MessageBoxResult.Cancel)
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
    }
}
