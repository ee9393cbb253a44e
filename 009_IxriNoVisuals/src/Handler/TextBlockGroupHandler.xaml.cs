/*
 * Provides a window for creating or editing a TextBlockGroup, where the only editable field is its
 * name. Both constructors run Initialize, which builds the controls, translates their captions and
 * wires the Save, Cancel and Apply commands and their key gestures; each constructor then picks
 * New or Edit mode. Save and Apply validate the name and copy the form onto the current group. On
 * the first save they add it to the DataCollection, and afterwards they only flag it as changed;
 * either way they pass it to StoringProcessor and write a history entry. Closing the window before
 * anything was saved can ask whether to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class TextBlockGroupHandler : Window
    {
        #region Data
        private DataCollection _dataCollection;
        /// <summary>
        /// The group being worked on; in Edit mode this is the same instance the caller passed in,
        /// so saving writes the form values straight onto it.
        /// </summary>
        private TextBlockGroup _currenTextBlockGroup;
        /// <summary>
        /// Decides whether Save adds the group to the collection (New) or only flags it as changed
        /// (Edit).
        /// </summary>
        private EditMode _editMode;
        public TextBlockGroup CurrentTextBlockGroup { get { return this._currenTextBlockGroup; } }
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Becomes true once any save succeeds; Window_Closing skips its save question when it is
        /// set, and callers can read it through Saved after the window closes.
        /// </summary>
        private bool _saved;
        public bool Saved { get { return this._saved; } }
        #endregion Data

        #region Commands

        //Commands zum Auslösen des Events
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Commands


        #region Ctor

        public TextBlockGroupHandler(DataCollection dataCollection)
        {
            // Initialize must run first because it creates the controls this constructor touches
            // next.
            this.Initialize(dataCollection);
            //EditMode setzen
            this._currenTextBlockGroup = new TextBlockGroup();
            this._editMode = EditMode.New;
            // Apply starts disabled for a new group, and because CanApply mirrors this flag, the
            // Ctrl+S gesture is blocked as well.
            this.ApplyButton.IsEnabled = false;
        }

        public TextBlockGroupHandler(DataCollection dataCollection, TextBlockGroup selectedTextBlockGroup)
        {
            this.Initialize(dataCollection);
            this._currenTextBlockGroup = selectedTextBlockGroup;
            this._editMode = EditMode.Edit;
            // Fills the name box from the existing group so the form starts with its current
            // value.
            this.RenderPropertiesContainerControl(selectedTextBlockGroup);
        }
        #region EventHandling

        /// <summary>
        /// CommandBindings bzw. Event Handling
        /// </summary>
        public void HandleCommandBindings()
        {
            //Hinzufügen des Command Handledinng für das Speichern
            CommandBinding BindingSave = new CommandBinding(this.CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(BindingSave);
            this.ButtonSave.Command = this.CommandSave;

            //Hinzufügen des Command Handledinng für das Zurücksetzen
            CommandBinding BindingCancel = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(BindingCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            // Unlike Save and Cancel, Apply has a CanExecute handler, so the command follows
            // ApplyButton's enabled state.
            CommandBinding BindingApply = new CommandBinding(this.CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(BindingApply);
            this.ApplyButton.Command = this.CommandApply;

            //Hinzufügen der Shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            // Ctrl+Return and Escape run the same handlers as the Save and Cancel buttons, so the
            // closing question below still applies to them.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ties the Apply command to the button state, so disabling the button in New or
            // read-only mode also stops the keyboard shortcut.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion EventHandling
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must come before translation and command binding, since both
            // work on the named controls it creates.
            InitializeComponent();
            this._dataCollection = dataCollection;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();
            this.HandleCommandBindings();
        }

        #endregion Ctor
        public bool IsReadOnly { get; private set; } = false;
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The notice appears only when read-only is on and a non-empty message is given; in
            // every other case it is hidden.
            IsReadOnly = isReadOnly;

            // Show read-only notice
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Disable input controls
            this.TextBoxName.IsReadOnly = isReadOnly;

            // Disable save buttons
            this.ButtonSave.IsEnabled = !isReadOnly;
            // Turning ButtonSave off also stops Window_Closing from offering to save, because that
            // check reads the button's enabled state.
            this.ApplyButton.IsEnabled = !isReadOnly;
        }

        #region Methods

        /// <summary>
        /// Returns null and changes nothing when the original is null. Otherwise it clones into a
        /// fresh group, records the current user as creator and last modifier, makes the clone the
        /// current group and saves it with isUpdated false. That adds it to TextBlockGroups as a
        /// new item before a Created history entry is written.
        /// </summary>
        public TextBlockGroup Copy(TextBlockGroup originalTextBlockGroup)
        {
            TextBlockGroup newTextBlockGroup = null;

            if (originalTextBlockGroup != null)
            {
                newTextBlockGroup = new TextBlockGroup();
                originalTextBlockGroup.Clone(ref newTextBlockGroup);

                newTextBlockGroup.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                newTextBlockGroup.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;

                this._currenTextBlockGroup = newTextBlockGroup;
                this.Save(newTextBlockGroup);
                //History
                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.TextBlockGroup, _currenTextBlockGroup);
            }

            return newTextBlockGroup;
        }

        #endregion Methods

        #region IControlHandling

        private void TranslateControls()
        {
            this.Title = this._controlTranslator.TranslateCode("TitleTextBlockGroupHandler");
            this._controlTranslator.TranslateLabel(this.LabelName, "FormName");
            this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        private void RenderPropertiesContainerControl(TextBlockGroup warehouse)
        {
            this.TextBoxName.Text = warehouse.Name;
        }

        /// <summary>
        /// Only the name is checked: null or empty text fails, while whitespace-only text passes.
        /// errorMessage receives one translated line per failure and is an empty string when
        /// everything is valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool result = true;
            StringBuilder tempErrorMessageStringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                tempErrorMessageStringBuilder.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                result = false;
            }

            errorMessage = tempErrorMessageStringBuilder.ToString();
            return result;
        }

        private void Save()
        {
            // The form is copied onto the group before branching, so both the add and the update
            // path store the name as currently typed.
            this.AugmentProductionTypeByForm(ref this._currenTextBlockGroup);

            if (this._editMode == EditMode.New)
            {
                // A new group is added to the collection on the first save; after that the window
                // switches to Edit mode, so later saves only update it.
                this.Save(this._currenTextBlockGroup);
                //HistoryhandledController
                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.TextBlockGroup, this._currenTextBlockGroup);
                this._editMode = EditMode.Edit;
            }
            else if (this._editMode == EditMode.Edit)
            {
                // In Edit mode the group is already in the collection, so it is only flagged as
                // changed and recorded as edited.
                this.Save(this._currenTextBlockGroup, true);
                HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.TextBlockGroup, this._currenTextBlockGroup);
            }
            _saved = true;
        }


        /// <summary>
        /// With isUpdated true the group is just flagged HasChanged. With false, IsStored is reset
        /// and the group is appended to TextBlockGroups, and nothing here checks whether it is
        /// already listed. Callers therefore use that path only for groups not yet added, namely
        /// New mode and Copy. Both paths mark the group as loaded before handing it to
        /// StoringProcessor.
        /// </summary>
        private void Save(TextBlockGroup textBlockGroupToSave, bool isUpdated = false)
        {
            if (isUpdated == true)
            {
                textBlockGroupToSave.HasChanged = true;
            }
            else
            {
                textBlockGroupToSave.IsStored = false;
                this._dataCollection.TextBlockGroups.Add(textBlockGroupToSave);
            }
            textBlockGroupToSave.IsLoaded = true;
            StoringProcessor.HandleStorable(textBlockGroupToSave);
        }

        /// <summary>
        /// CreatedByHashcode is written only in New mode, so editing keeps the original creator,
        /// while LastModifiedByHashcode always becomes the current user.
        /// </summary>
        private void AugmentProductionTypeByForm(ref TextBlockGroup textBlockGroupToAugment)
        {
            textBlockGroupToAugment.Name = this.TextBoxName.Text;

            if (this._editMode == EditMode.New)
            {
                textBlockGroupToAugment.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
            }
            textBlockGroupToAugment.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
        }

        #endregion IControlHandling

        #region EventHandling

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                // A valid save closes the window; an invalid one shows the popup and leaves it
                // open for correction.
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    this._saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed save leaves the window open.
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
        /// Works like the Save button but keeps the window open; after the first Apply on a new
        /// group the mode is Edit, so a later Save updates the group instead of adding it again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    this._saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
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
                // The splash screen is closed once this window has loaded, and the window is then
                // brought to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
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
                if (this.Owner != null)
                {
                    // Hands activation back to the owning window, if there is one, after this
                    // dialog closes.
                    this.Owner.Activate();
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
                // The question appears only while ButtonSave is enabled, the current user's
                // ShowSaveQuestionOnClosing is on and nothing has been saved. ButtonSave_Click
                // sets the saved flag before calling Close, so a normal save never triggers it.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true && this.Saved == false)
                {
                    MessageBoxResult result = Controller.PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and lets the window close; No closes without saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (this.IsValid(ref errorMessage))
                        {
                            this.Save();
                            this._saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                            // Closing is cancelled when validation fails, so the user can fix the
                            // name instead of losing the input.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open with its current input.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If something throws before e.Cancel is set, the exception is only logged and the
                // window goes on closing.
                ex.Log();
            }
        }
        #endregion EventHandling
    }
}
