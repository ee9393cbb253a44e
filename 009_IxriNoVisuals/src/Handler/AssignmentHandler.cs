/*
 * Dialog window that creates a new assignment or edits an existing one, holding a name, a text, a
 * client and two key account managers picked through a separate person chooser. Both constructors
 * run Initialize, which builds the controls, loads the client list, translates labels and wires
 * the commands and key gestures. They then set the edit mode and fill the form. Chosen managers
 * are kept in fields apart from the assignment until Save, so Save can see that they changed and
 * offer to hand over responsibilities. Save is reached from the Save button, from Apply and from
 * the closing question; it copies the form into the assignment, adds a new one to the collection
 * once, stores it and writes a history entry, and the Saved, EditMode and Assignment properties
 * expose the result.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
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
    /// Interaction logic for AssignmentHandler.xaml
    /// </summary>
    public partial class AssignmentHandler : Window
    {
        #region Member Variables

        private DataCollection _dataCollection;
        /// <summary>
        /// True once any Save succeeds, including through Apply; Window_Closing skips its save
        /// question when this is set.
        /// </summary>
        private bool _saved;
        private EditMode _editMode;
        private Assignment _assignment;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Managers chosen in the form, one per service; they are copied to the assignment only by
        /// Save, which first compares them with the assignment's current values.
        /// </summary>
        private Person _keyAccountManagerIndoorService;
        private Person _keyAccountManagerFieldService;
        /// <summary>
        /// CanApply reports this flag for the Apply command and its Ctrl+S gesture; WPF does not
        /// watch a plain field, so a change needs a requery as EnableReadOnlyForm does.
        /// </summary>
        private bool _applyEnabled = true;
        /// <summary>
        /// Set after the first successful Save; it keeps a new assignment from being added to the
        /// collection or given a created entry a second time when it is saved again.
        /// </summary>
        private bool _inserted;

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the assignment has been saved or not
        /// </summary>
        public bool Saved
        {
            get
            {
                return this._saved;
            }
        }

        /// <summary>
        /// Gets whether the assignment has be insert or updated
        /// </summary>
        public EditMode EditMode
        {
            get
            {
                return this._editMode;
            }
        }

        /// <summary>
        /// Gets the inserted or edited assignment.
        /// </summary>
        public Assignment Assignment
        {
            get
            {
                return this._assignment;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each window has its own command instances; HandleCommandBindings gives them handlers and
        /// points the buttons and key gestures at them.
        /// </summary>
        public RoutedCommand CommandSelectKeyAccountManagerIndoorService = new RoutedCommand();
        public RoutedCommand CommandSelectKeyAccountManagerFieldService = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Construction

        /// <summary>
        /// Create a new AssignmentHandler object to add a new assignment.
        /// </summary>
        /// <param name="dataCollection">The available dataCollection.</param>
        public AssignmentHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);

            // A fresh assignment counts as loaded but neither changed nor stored yet.
            this._editMode = EditMode.New;
            this._assignment = new Assignment();
            this._assignment.IsLoaded = true;
            this._assignment.HasChanged = false;
            this._assignment.IsStored = false;

            // Apply starts disabled for a new assignment; in this class only EnableReadOnlyForm
            // sets _applyEnabled back to true.
            ApplyButton.IsEnabled = false;
            _applyEnabled = false;
        }

        /// <summary>
        /// Create a new AssignmentHandler objekt to edit the given assignment
        /// </summary>
        /// <param name="dataCollection">The available dataCollection.</param>
        /// <param name="assignment">The assignment to edit.</param>
        public AssignmentHandler(DataCollection dataCollection, Assignment assignment)
        {
            this.Initialize(dataCollection);

            this._editMode = EditMode.Update;

            // The caller's object is edited in place: its flags change here at once, while the
            // form values reach it only when Save runs.
            this._assignment = assignment;
            this._assignment.IsLoaded = true;
            this._assignment.HasChanged = true;
            this._assignment.IsStored = true;

            this.TextBoxName.Text = this._assignment.Name;
            this.TextBoxText.Text = this._assignment.Text;
            // Managers go through SetTextBoxKeyAccountManager so that a missing one shows the
            // translated placeholder instead of an empty box.
            _keyAccountManagerIndoorService = _assignment.KeyAccountManagerIndoorService;
            SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, _keyAccountManagerIndoorService);
            _keyAccountManagerFieldService = _assignment.KeyAccountManagerFieldService;
            SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, _keyAccountManagerFieldService);

            // Init client
            this.ComboBoxClient.SelectedItem = assignment.Client;
        }
        #endregion

        #region CommandBindings

        /// <summary>
        /// Binds each command to its handler on this window and adds key gestures: Ctrl+S applies,
        /// Ctrl+Return saves and closes, Escape cancels. Save and Cancel have no CanExecute
        /// handler, so those commands are always executable.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Select key account manager indoor service
            CommandBinding commandSelectKeyAccountManagerIndoorService = new CommandBinding(
                CommandSelectKeyAccountManagerIndoorService,
                CommandSelectKeyAccountManagerIndoorServiceExecuted,
                CanSelectPersonUser);

            this.CommandBindings.Add(commandSelectKeyAccountManagerIndoorService);
            ButtonSelectKeyAccountManagerIndoorService.Command = CommandSelectKeyAccountManagerIndoorService;

            // Select key account manager field service
            CommandBinding commandSelectKeyAccountManagerFieldService = new CommandBinding(
                CommandSelectKeyAccountManagerFieldService,
                CommandSelectKeyAccountManagerFieldServiceExecuted,
                CanSelectPersonUser);

            this.CommandBindings.Add(commandSelectKeyAccountManagerFieldService);
            ButtonSelectKeyAccountManagerFieldService.Command = CommandSelectKeyAccountManagerFieldService;

            // Save command
            CommandBinding commandSave = new CommandBinding(
                CommandSave,
                this.ButtonSave_Click);

            this.CommandBindings.Add(commandSave);
            ButtonSave.Command = CommandSave;

            // Cancel command
            CommandBinding commandCancel = new CommandBinding(
                CommandCancel,
                this.ButtonCancel_Click);

            this.CommandBindings.Add(commandCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply command
            CommandBinding commandApply = new CommandBinding(
                CommandApply,
                CommandApply_Executed,
                CanApply);

            this.CommandBindings.Add(commandApply);
            ApplyButton.Command = CommandApply;

            // Keygestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Both person pickers are executable only if the current user's combined rights bit mask
        /// grants READ on PersonUser under the configured rules.
        /// </summary>
        private void CanSelectPersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.PersonUser, "READ");
        }
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _applyEnabled;
        }
        #endregion

        #region Initialize

        /// <summary>
        /// Order matters here: controls must exist before they are filled, _dataCollection must be
        /// set before InitializeClients reads its clients, and the translator must be obtained
        /// before TranslateControls uses it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();
            this._dataCollection = dataCollection;
            InitializeClients();
            CultureControls.InitializeCulture(dataCollection);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();

        }
        private void InitializeClients()
        {
            // Clearing ItemsSource first makes the combo box rebind even when the same collection
            // is assigned again.
            ComboBoxClient.ItemsSource = null;
            ComboBoxClient.ItemsSource = _dataCollection.Clients;
        }
        #endregion

        #region FormReadOnly
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the form between editable and read-only. The notice strip appears only when the
        /// form is read-only and a non-empty message is given; otherwise it is collapsed. Name and
        /// text boxes become read-only, while the manager boxes, the client list and the Save and
        /// Apply buttons are disabled.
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

            TextBoxKeyAccountManagerIndoorService.IsEnabled = !isReadOnly;
            TextBoxKeyAccountManagerFieldService.IsEnabled = !isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxText.IsReadOnly = isReadOnly;
            ComboBoxClient.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            _applyEnabled = !isReadOnly;
            // Makes WPF ask CanApply again, since it cannot notice the change to _applyEnabled;
            // without this the Apply command could keep its old state until the next requery.
            CommandManager.InvalidateRequerySuggested();

        }
        #endregion

        #region Translation

        /// <summary>
        /// Refresh the translation of each control in the Window.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleRegionHandler");
            _controlTranslator.TranslateLabel(this.LabelName, "FormName");
            _controlTranslator.TranslateLabel(this.LabelKeyAccountManagerIndoorService, "FormKeyAccountManagerIndoorService");
            _controlTranslator.TranslateLabel(LabelKeyAccountManagerFieldService, "FormKeyAccountManagerFieldService");
            _controlTranslator.TranslateLabel(this.LabelDescription, "FormDescription");
            _controlTranslator.TranslateLabel(this.LabelClient, "FormClient");
            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        #endregion

        #region Commands

        /// <summary>
        /// Open a new PersoChooseHandler window. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandSelectKeyAccountManagerIndoorServiceExecuted(object sender,
               RoutedEventArgs e)
        {
            try
            {
                // The chooser is modal; only a confirmed choice replaces the pending manager, and
                // the assignment itself stays untouched until Save.
                var personChooseHandler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(_dataCollection, PersonType.User);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();

                if (personChooseHandler.Saved)
                {
                    _keyAccountManagerIndoorService = personChooseHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerIndoorService, _keyAccountManagerIndoorService);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Open a new PersoChooseHandler window. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandSelectKeyAccountManagerFieldServiceExecuted(object sender,
                RoutedEventArgs e)
        {
            try
            {
                // Same flow as the indoor service picker, for the field service manager.
                var personChooseHandler = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(_dataCollection, PersonType.User);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();

                if (personChooseHandler.Saved)
                {
                    _keyAccountManagerFieldService = personChooseHandler.CurrentPerson;
                    SetTextBoxKeyAccountManager(TextBoxKeyAccountManagerFieldService, _keyAccountManagerFieldService);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A null manager shows the translated SelectAgent text, so the box is never left blank.
        /// </summary>
        private void SetTextBoxKeyAccountManager(InvisibleTextBox textBox, Person keyAccountManager)
        {
            if (keyAccountManager != null)
            {
                textBox.Text = keyAccountManager.FirstnameLastname;
            }
            else
            {
                textBox.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SelectAgent");
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// Checks if the form is valid.
        /// </summary>
        /// <param name="errorMessage">The current error message if any.</param>
        /// <returns>Returns true if the form is valid otherwise it returns false.</returns>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder();

            // Only the name is checked, and IsNullOrEmpty lets a name made of spaces pass; each
            // failed check appends one translated line to the text later shown in the validation
            // popup.
            if (String.IsNullOrEmpty(this.TextBoxName.Text))
            {
                isValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = sb.ToString();

            return isValid;
        }

        /// <summary>
        /// _saved is set before Close so that Window_Closing sees Saved and does not ask to save a
        /// second time.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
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
        /// Validates the form, settles manager changes, writes the form values into the assignment,
        /// stores it and records history; it returns true only when all of that ran. Invalid input
        /// shows the collected messages and returns false. The splash screen is stopped at the end
        /// on every path that returns, whether or not it was shown.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = String.Empty;

            if (this.FormIsValid(ref errorMessage) == true)
            {
                bool canceled = false;
                // If either pending manager differs from the assignment's own, the user must
                // choose. Cancel aborts the whole save. Yes shows a loading indicator and passes
                // the change to AssignmentController first. No only sets the new managers on the
                // assignment further down.
                if ((_assignment.KeyAccountManagerIndoorService != _keyAccountManagerIndoorService
                    || _assignment.KeyAccountManagerFieldService != _keyAccountManagerFieldService))
                {
                    var title = _dataCollection.GetTranslation("AssignmentTakeOverResponsibilities");
                    var message = _dataCollection.GetTranslation("AssignmentResponsibilitiesChanged");
                    var answer = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration,
                                                                   title, message);
                    if (answer == MessageBoxResult.Cancel)
                    {
                        canceled = true;
                    }

                    else if (answer == MessageBoxResult.Yes)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        AssignmentController.ChangeKeyAccountManagerForAssignment(_dataCollection,
                            _assignment, _keyAccountManagerIndoorService, _keyAccountManagerFieldService);
                   
                    }
                }

                if (canceled == false)
                {
                    _assignment.Name = this.TextBoxName.Text;
                    _assignment.Text = this.TextBoxText.Text;
                    _assignment.KeyAccountManagerIndoorService = _keyAccountManagerIndoorService;
                    _assignment.KeyAccountManagerFieldService = _keyAccountManagerFieldService;
                    _assignment.Client = (Client)this.ComboBoxClient.SelectedItem;

                    // Example: in New mode the first Save sees _inserted false, so firstInsert is
                    // true; the creator is set, the assignment is added and a created entry is
                    // written. A later Apply sees _inserted true, so firstInsert is false and,
                    // with the mode still New, no history entry is written. In Update mode
                    // firstInsert is always false, so every save writes an edited entry.
                    bool firstInsert = this._editMode == EditMode.New && !this._inserted;
                    if (firstInsert)
                        this._assignment.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;

                    // The last modifier is set on every successful save, in both modes.
                    this._assignment.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;


                    // A new assignment is added to the collection exactly once, before it is
                    // stored. Saving again through Apply finds it already inserted and skips this.
                    if (firstInsert)
                        this._dataCollection.Assignments.Add(this._assignment);

                    // HandleStorable runs on every successful save, after a new assignment has
                    // been added to the collection.
                    StoringProcessor.HandleStorable(_assignment);

                    // A new assignment gets a "created" history entry, an edited one a "changed"
                    // entry.
                    if (firstInsert)
                    {
                        HistoryHandlerController.CreateHistoryCreated(
                            _dataCollection,
                            HistoryParticipatorType.Assignment,
                            _assignment);
                    }
                    else if (this._editMode != EditMode.New)
                        HistoryHandlerController.CreateHistoryEdited(_dataCollection,                            HistoryParticipatorType.Assignment,                            _assignment);

                    this._inserted = true;
                    saved = true;
                }

            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            }
            SplashScreenFactory.StopSplashScreen(true, this);

            return saved;



        }

        #endregion

        #region Cancel

        /// <summary>
        /// Close raises Window_Closing, which may still ask whether to save unsaved input.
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

        #endregion

        #region Apply

        /// <summary>
        /// Saves without closing the window. Saved then becomes true, which stops the closing
        /// question from appearing later even if the form is edited again.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save()) this._saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Stops any splash screen still running once the window has loaded, then brings the window
        /// to the front.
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
        /// Gives focus back to the owner window, if one was set.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks to save only when the Save button is enabled, the user's setting asks for the
        /// question and nothing has been saved yet. Yes closes only if Save succeeds and otherwise
        /// cancels the closing; Cancel keeps the window open; No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The user setting is read from DataCollection.CurrentInstance rather than from
                // _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult answer = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    switch (answer)
                    {
                        case MessageBoxResult.Yes:
                            if (Save() == true)
                                _saved = true;
                            else
                                e.Cancel = true;
                            break;
                        case MessageBoxResult.Cancel:
                            e.Cancel = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
