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
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PersonUserGroupHandler.xaml
    /// </summary>
    public partial class PersonUserGroupHandler : Window
    {
        #region members

        /// <summary>
        /// Set once by Initialize; every translation, history entry and current-user lookup in this
        /// window reads through it.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// Decides the save path: Add appends the group to the collection and records its creator,
        /// while Edit marks it changed and records an edited-history entry.
        /// </summary>
        EditMode _editMode;
        ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after a save or apply succeeds; callers read it through Saved to refresh.
        /// </summary>
        bool _saved;
        /// <summary>
        /// Set only by the save button before it closes, so Window_Closing skips the
        /// unsaved-changes prompt then, but still asks after an Apply.
        /// </summary>
        bool _closingAfterSave;
        #endregion members

        #region properties

        public PersonUserGroup CurrentPersonUserGroup
        {
            get; set;
        }

        public bool Saved => _saved;
        #endregion properties

        #region cons

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Add mode: the window starts with an empty group that joins the collection only when it
        /// is saved.
        /// </summary>
        public PersonUserGroupHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            // in add mode a new object is created
            CurrentPersonUserGroup = new();

            // Set after Initialize has run, so Initialize and the user controls it prepares see
            // the mode's default value rather than Add.
            _editMode = EditMode.Add;

            // disable Apply button
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// initialization for edit / delete
        /// </summary>
        /// <param name="selected">the person user group selected by the user</param>
        public PersonUserGroupHandler(DataCollection dataCollection, PersonUserGroup selected)
        {
            // Initialize must run first, because AugmentForm fills controls that
            // InitializeComponent creates.
            Initialize(dataCollection);

            CurrentPersonUserGroup = selected;

            // Must be Edit before AugmentForm runs, because AugmentForm fills the form only in
            // edit mode.
            _editMode = EditMode.Edit;

            AugmentForm(selected);
        }

        /// <summary>
        /// Each button gets the same routed command as its shortcut, so a click and a key press
        /// reach the same handler.
        /// </summary>
        public void HandleCommandBindings()
        {
            // key bindings -> CommandSave
            var cmdBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, args) => args.CanExecute = !IsReadOnly);
            CommandBindings.Add(cmdBindingSave);
            ButtonSave.Command = CommandSave;

            // key bindings -> CommandCancel
            var cmdBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cmdBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // key bindings -> CommandApply
            var cmdBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cmdBindingApply);
            ApplyButton.Command = CommandApply;

            // add key bindings for apply, save and cancel
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }


        /// <summary>
        /// Ties the Apply command to the button's enabled state, so the shortcut is available
        /// exactly when the button is.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        #endregion cons

        #region methods

        void Initialize(DataCollection dataCollection)
        {
            // Creates the named controls; every later step in this method uses them.
            InitializeComponent();

            // The splash screen is stopped in Window_Loaded.
            SplashScreenFactory.ShowSplashScreen();

            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            UserRightsUserControl.Initialize(this, _dataCollection, UserRightContainer.GetContainers(), _editMode);
            PersonUserUserControl.Initialize(_dataCollection);

            TranslateControls();

            HandleCommandBindings();
        }

        #region properties, methods

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Only the name box and the Save and Apply buttons are locked here; Apply stays off in add
        /// mode. A disabled Save also switches off the unsaved-changes prompt in Window_Closing.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            // The notice is shown only when the form is read-only and a non-empty message is
            // given; otherwise it stays hidden.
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
            ApplyButton.IsEnabled = !isReadOnly && _editMode == EditMode.Edit;
        }

        #endregion methods

        /// <summary>
        /// Translate the user interface
        /// </summary>
        void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitlePersonUserGroupHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");

            _controlTranslator.TranslateTabItem(TabItemRights, "TabItemRights");
            _controlTranslator.TranslateTabItem(TabItemUser, "TabItemUser");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Augment input elements with data
        /// </summary>
        /// <param name="personUserGroup"></param>
        void AugmentForm(PersonUserGroup personUserGroup)
        {
            // A null group still replaces the current one, but the form is left unfilled.
            CurrentPersonUserGroup = personUserGroup;

            // only for edit - add does not need more
            if (personUserGroup != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = personUserGroup.Name;
                UserRightsUserControl.AugmentForm(personUserGroup);
                // Re-initializes the rights control with the containers marked from the group's
                // stored rights bit mask.
                UserRightsUserControl.Initialize(this, _dataCollection, UserRightsController.ConvertUserRightContainersWithBitMask(UserRightContainer.GetContainers(), CurrentPersonUserGroup.RightsBitMask), _editMode);
                PersonUserUserControl.AugmentForm(personUserGroup);
            }
        }

        /// <summary>
        /// is the form valid? -> if not: return false, otherwise true
        /// error msg will be returned
        /// </summary>
        /// <returns></returns>
        private bool IsValid(ref string errorMessage)
        {
            // Only the name is checked here. Each failed rule adds one translated line to the
            // message, which is empty when the form is valid.
            bool isValid = true;
            StringBuilder invalidMessage = new StringBuilder();

            // name
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                invalidMessage.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = invalidMessage.ToString();

            return isValid;
        }

        /// <summary>
        /// Save object // call save method
        /// </summary>
        void Save()
        {
            if (_editMode == EditMode.Add)
            {
                Save(CurrentPersonUserGroup);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.PersonUserGroup, CurrentPersonUserGroup);
            }

            else if (_editMode == EditMode.Edit)
            {
                Save(CurrentPersonUserGroup, true);

                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.PersonUserGroup, CurrentPersonUserGroup);
            }

        }

        /// <summary>
        /// caretakes the storing of the person user group
        /// </summary>
        void Save(PersonUserGroup personUserGroupToSave, bool isUpdated = false)
        {
            // name
            personUserGroupToSave.Name = TextBoxName.Text;

            // Both user controls write their edits before the storage flags are set and the group
            // is handed to the storing processor.
            UserRightsUserControl.Save(personUserGroupToSave);
            PersonUserUserControl.Save();

            if (_editMode == EditMode.Add)
            {
                // The creator is recorded only on first save. The last modifier is updated on
                // every save.
                personUserGroupToSave.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            personUserGroupToSave.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            if (isUpdated)
            {
                personUserGroupToSave.HasChanged = true;
            }
            else
            {
                // A new group is marked as not yet stored and added to the shared collection. An
                // edited group only gets its changed flag.
                personUserGroupToSave.IsStored = false;
                _dataCollection.PersonUserGroups.Add(personUserGroupToSave);
            }

            personUserGroupToSave.IsLoaded = true;

            // Called last, after all fields and flags are set.
            StoringProcessor.HandleStorable(personUserGroupToSave);
        }

        #endregion methods

        #region eventhandling

        /// <summary>
        /// save button clicked
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    // _closingAfterSave must be set before Close, or Window_Closing would ask
                    // again about unsaved changes.
                    _saved = true;
                    _closingAfterSave = true;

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

        /// <summary>
        /// cancel button clicked
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing goes through Window_Closing, which may ask about saving and can cancel
                // the close.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// apply button clicked
        /// </summary>
        void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    // The window stays open; closing afterwards still asks about unsaved changes.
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

        /// <summary>
        /// window loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// window closed
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window when one was set.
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

        /// <summary>
        /// handling window closing controller
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is allowed, the current user wants the question, and the
                // window is not closing right after the save button; after Apply it still asks.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !_closingAfterSave)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves and closes, No closes without saving, and Cancel keeps the window
                    // open.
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
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            // The close is cancelled when validation fails, so the user can
                            // correct the input.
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

        #endregion eventhandling
    }
}
