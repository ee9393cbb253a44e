namespace IxriNo.Visuals.Handler
{
    #region Using directives

    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for <see cref="ZipCodeHandler"/> data
    /// </summary>
    public partial class ZipCodeHandler : Window
    {
        #region Variables

        /// <summary>
        /// Instance of <see cref="DataCollection"/>
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Returns a value indicating if the <see cref="ZipCode"/> resource has been saved by user
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Stores the current <see cref="EditMode"/>
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// <see cref="ZipCode"/> to be edited or created
        /// </summary>
        private ZipCode _zipCode;

        /// <summary>
        /// <see cref="ControlTranslator"/> instance to translate the gui according the chosen culture
        /// </summary>
        private ControlTranslator _controlTranslator;

        #endregion

        #region Properties

        /// <summary>
        /// Returns a value indicating if the <see cref="ZipCode"/> has been saved by user
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Returns the <see cref="EditMode"/> of this form
        /// </summary>
        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// Returns the <see cref="ZipCode"/> to be edited
        /// </summary>
        public ZipCode ZipCode
        {
            get { return _zipCode; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Bound in HandleCommandBindings to ButtonSave and to Ctrl+Enter; executing it saves and
        /// then closes the window.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Bound to ApplyButton and Ctrl+S; it saves without closing. CanApply mirrors
        /// ApplyButton.IsEnabled, so this command is off whenever that button is disabled.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// CanExecute is checked against the current user's ASSIGNMENT CREATE right, so the plus
        /// button beside the assignment box is disabled for users without it.
        /// </summary>
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        /// <summary>
        /// CanExecute is checked against the current user's COUNTY CREATE right, in the same way as
        /// the assignment command.
        /// </summary>
        public RoutedCommand CommandNewCounty = new RoutedCommand();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to create a <see cref="ZipCode"/>
        /// </summary>
        /// <param name="dataCollection">App login</param>
        public ZipCodeHandler(DataCollection dataCollection)
        {
            // Initialize must run before any control is touched, because it calls
            // InitializeComponent, fills both combo boxes and binds the commands.
            Initialize(dataCollection);

            // Create a new zip code
            _editMode = EditMode.New;
            // A new zip code starts with HasChanged and IsStored false; Save later enqueues it and
            // adds it to ZipCodes.
            _zipCode = new ZipCode();
            _zipCode.IsLoaded = true;
            _zipCode.HasChanged = false;
            _zipCode.IsStored = false;
            // In create mode Apply starts disabled, and through CanApply this also disables
            // Ctrl+S.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Constructor to edit a <see cref="ZipCode"/>
        /// </summary>
        /// <param name="dataCollection">App login</param>
        /// <param name="ZipCode">The <see cref="ZipCode"/> to be edited</param>
        public ZipCodeHandler(DataCollection dataCollection, ZipCode ZipCode)
        {
            // Initialize fills the combo boxes first, so the selections made below can find the
            // stored assignment and county among the items.
            Initialize(dataCollection);

            // Edit the existing zip code
            _editMode = EditMode.Edit;
            // The passed instance is edited in place, so Save writes the form values straight into
            // the object the caller holds.
            _zipCode = ZipCode;
            _zipCode.IsLoaded = true;
            _zipCode.HasChanged = true;
            _zipCode.IsStored = true;

            TextBoxName.Text = _zipCode.Location;
            TextBoxCode.Text = _zipCode.Code;
            // SelectedItem is only applied if the stored object is among the items
            // GetAssignments(false) returned; otherwise the box stays empty, and saving writes
            // null back.
            ComboBoxAssignment.SelectedItem = _zipCode.Assignment;
            ComboBoxCounty.SelectedItem = _zipCode.County;
        }

        public void HandleCommandBindings()
        {
            // Create CommandBinding and attach to main window
            var CBSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => {
                e.CanExecute = !IsReadOnly;
            });
            CommandBindings.Add(CBSave);
            ButtonSave.Command = CommandSave;

            // Create CommandBinding and attach to main window
            var CBCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(CBCancel);
            ButtonCancel.Command = CommandCancel;

            // Create CommandBinding and attach to main window
            var CBApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(CBApply);
            ApplyButton.Command = CommandApply;

            // Create CommandBinding and attach to main window
            var CBNewAssignment = new CommandBinding(CommandNewAssignment, ImageNewAssignment_MouseLeftButtonUp, (s, e) => {
                // The right is checked again each time WPF requeries CanExecute, so a change to
                // the user's rights mask is picked up without reopening the form.
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ASSIGNMENT", "CREATE");
            });
            CommandBindings.Add(CBNewAssignment);
            ImageNewAssignment.Command = CommandNewAssignment;

            // Create CommandBinding and attach to main window
            var CBNewCounty = new CommandBinding(CommandNewCounty, CommandNewCounty_Executed, (s, e) => {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "COUNTY", "CREATE");
            });
            CommandBindings.Add(CBNewCounty);
            ImageNewCounty.Command = CommandNewCounty;

            // Bind Key Gesture to execute function to apply the changes
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);

            // Bind Key Gesture to execute function to save and close
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);

            // Bind Key Gesture to close form
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply availability follows the button state set in the constructor and in
            // EnableReadOnlyForm, not the form contents.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared initialization tasks
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Initialize(DataCollection dataCollection)
        {
            // Initialize controls
            InitializeComponent();

            // Assign the active login
            _dataCollection = dataCollection;

            // Initialize culture related settings
            CultureControls.InitializeCulture(dataCollection);

            // Create a new instance of the controltranslator instance
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Add ItemSource for Assignments
            ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments(false);
            ComboBoxAssignment.Items.Refresh();

            // Add ItemSource for County
            ComboBoxCounty.ItemsSource = _dataCollection.Counties.ToList();
            ComboBoxCounty.Items.Refresh();

            // Translate controls
            TranslateControls();

            // Handle commandbindings
            HandleCommandBindings();
        }

        #endregion

        #region Methods

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// In read-only mode Save and Apply are disabled. Because of that, Window_Closing never
        /// asks to save, and Ctrl+S is blocked through CanApply.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice shows only when a non-empty message comes with read-only mode; in every
            // other case it is hidden.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Disable editing controls
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxCode.IsReadOnly = isReadOnly;
            ComboBoxAssignment.IsEnabled = !isReadOnly;
            ComboBoxCounty.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        #region < Private Functions >

        #region GUI related

        /// <summary>
        /// Translate the controls
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleZipCodeHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelCode, "FormZipcode");
            _controlTranslator.TranslateLabel(LabelCounty, "FormCounty");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Verify if the form is valid
        /// </summary>
        /// <param name="errorMessage">Returns the error message if required fields are not filled</param>
        /// <returns></returns>
        private bool FormIsValid(ref string errorMessage)
        {
            // Both fields are always checked, so one popup lists every missing field, one
            // translated line each.
            bool formIsValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            // Check for the required fields
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;

                // Build the error message column by column
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (string.IsNullOrEmpty(TextBoxCode.Text))
            {
                formIsValid = false;

                // Build the error message column by column
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidZipcode"));
            }

            errorMessage = stringBuilder.ToString();
            return formIsValid;
        }

        /// <summary>
        /// Executed on the save button click
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save and close
                if (Save())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Save the resource
        /// </summary>
        /// <returns></returns>
        private bool Save()
        {
            bool saved = false;

            string errorMessage = string.Empty;

            // Validate form
            if (FormIsValid(ref errorMessage))
            {
                // Assign the remaining data
                _zipCode.Location = TextBoxName.Text;
                _zipCode.Code = TextBoxCode.Text;
                _zipCode.Assignment = ComboBoxAssignment.SelectedItem as Assignment;
                _zipCode.County = ComboBoxCounty.SelectedItem as County;

                // If its a new zip code set its creator
                if (_editMode == EditMode.New)
                {
                    // The creator is set only for new records; edits keep the original creator and
                    // update only the last modifier.
                    _zipCode.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                
                _zipCode.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // If its a new zip code add it to the zip code list
                if (_editMode == EditMode.New)
                {
                    // The record is added to ZipCodes only in New mode. _editMode is never
                    // switched to Edit after this, so pressing Apply again adds the same instance
                    // once more.
                    _dataCollection.ZipCodes.Add(_zipCode);
                }

                // Enqueue the item to get it stored
                _dataCollection.Storables.Enqueue(_zipCode);

                // Returns true
                saved = true;
            }
            else
            {
                // Show the popup with the validation error
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        }

        /// <summary>
        /// Cancels and closes the form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close form without saving
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Saved is set here even though the window stays open, so a later close will
                    // not ask to save.
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewAssignment_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create an handler form to get a new enitity
                AssignmentHandler assignmentHandler = new AssignmentHandler(_dataCollection);
                assignmentHandler.Owner = this;
                assignmentHandler.ShowDialog();

                // The list is reloaded only when the child dialog reports a save, and the new item
                // is selected only if it appears in the reloaded list.
                if (assignmentHandler.Saved)
                {
                    // Update the contents of the combobox
                    ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments(false);
                    ComboBoxAssignment.Items.Refresh();
                    if (ComboBoxAssignment.Items.Contains(assignmentHandler.Assignment))
                    {
                        ComboBoxAssignment.SelectedItem = assignmentHandler.Assignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewCounty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create an handler form to get a new enitity
                CountyHandler countyHandler = new CountyHandler(_dataCollection);
                countyHandler.Owner = this;
                countyHandler.ShowDialog();

                if (countyHandler.Saved)
                {
                    // Update the contents of the combobox
                    ComboBoxCounty.ItemsSource = _dataCollection.Counties.ToList();
                    ComboBoxCounty.Items.Refresh();
                    if (ComboBoxCounty.Items.Contains(countyHandler.County))
                    {
                        ComboBoxCounty.SelectedItem = countyHandler.County;
                    }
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
                SplashScreenFactory.StopSplashScreen();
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
                // Owner is set by whoever opened the dialog; without the null check, closing a
                // dialog opened with no owner would throw here.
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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Ask for saving only if the "Save"-Button is enabled
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    // Yes saves and closes, No closes without saving, and Cancel keeps the form
                    // open.
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Verify if the values should be saved
                    if (result == MessageBoxResult.Yes)
                    {
                        // Save or cancel the closing
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // A failed validation cancels the close, so the user can correct the
                            // fields shown in the popup.
                            e.Cancel = true;
                        }
                    }
                    // Cancel the closing procedure and return to the form
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, e.Cancel keeps whatever value it had, and the window
                // normally closes.
                ex.Log();
            }
        }

        #endregion

        #endregion
    }
}
