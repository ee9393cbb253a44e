/*
 * A WPF dialog that creates a county or edits an existing one from a name text box and a country
 * combo box. Both constructors go through Initialize, which builds the controls, fills the country
 * list, translates captions and wires the Save, Cancel and Apply commands with their keyboard
 * shortcuts. Save, Apply and the Yes answer of the closing prompt all call Save. Save validates
 * the name, copies the form into the County, stamps the user hashcodes and passes the county to
 * StoringProcessor. Saved, EditMode and County expose the outcome to the caller.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class CountyHandler : Window
    {
        #region Private members

        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true after any successful Save, whether from the Save button, Apply or the
        /// closing prompt, and never reset; Window_Closing reads it to skip the save question.
        /// </summary>
        private bool _saved;
        private EditMode _editMode;
        private County _county;
        /// <summary>
        /// Starts true so an edited county allows Apply; the New constructor and EnableReadOnlyForm
        /// overwrite it, and CanApply reads it.
        /// </summary>
        private bool _applyEnabled = true;

        private ControlTranslator _controlTranslator;

        #endregion

        #region Public members

        /// <summary>
        /// Indicates whether the created or changed County shall be stored when closing the window.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
        }


        public County County
        {
            get { return _county; }
        }

        #endregion

        #region Command Fields

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        #endregion

        #region CommandHandling

        /// <summary>
        /// Ctrl+S runs Apply (save and stay open), Ctrl+Enter runs Save (save and close) and Escape
        /// cancels. Because each button's Command is set, clicks go through these bindings.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cmdSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cmdSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cmdCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdCancel);
            ButtonCancel.Command = CommandCancel;

            // Only Apply has a CanExecute handler, so Save and Cancel fall back to the binding's
            // default of executable.
            CommandBinding cmdApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cmdApply);
            ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is allowed exactly when the constructor or EnableReadOnlyForm enabled its
            // button. The flag is read, not ApplyButton.IsEnabled, which this result coerces.
            e.CanExecute = _applyEnabled;
        }


        #endregion

        #region Constructors

        //new
        public CountyHandler(DataCollection dataCollection)
        {

            Initialize(dataCollection);

            // Apply starts disabled for a new county. In New mode each Save call adds the county
            // to Counties, and the window closes after the first successful Save.
            _editMode = EditMode.New;
            _county = new County();
            _county.IsLoaded = true;
            _county.HasChanged = false;
            _county.IsStored = false;
            ApplyButton.IsEnabled = false;
            _applyEnabled = false;

        }

        //change/show
        public CountyHandler(DataCollection dataCollection, County County)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Change;
            // The passed instance itself is edited, so Save writes straight into the caller's
            // object.
            _county = County;
            _county.IsLoaded = true;
            _county.HasChanged = true;
            _county.IsStored = true;

            TextBoxName.Text = County.Name;
            // The combo box only shows a selection if the county's Country equals an item returned
            // by GetCountries; otherwise nothing is selected, and Save would then store null.
            ComboBoxCountry.SelectedItem = _county.Country;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // This must run first because every following step uses named controls;
            // HandleCommandBindings comes last, once the buttons exist.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);

            _controlTranslator = ControlTranslator.Instance(dataCollection);

            ComboBoxCountry.ItemsSource = Country.GetCountries();
            ComboBoxCountry.Items.Refresh();

            TranslateControls();
            HandleCommandBindings();
        }

        #endregion

        #region Properties

        public bool IsReadOnly { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The notice is shown only when isReadOnly is true and the message is non-empty; in every
        /// other case it is hidden. For example, (true, null) locks the form without a notice.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {

            IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else { GridInfoNotice.Visibility = Visibility.Collapsed; }

            TextBoxName.IsReadOnly = isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            _applyEnabled = !isReadOnly;
            // This forces WPF to run CanApply again so that the Apply command picks up the new
            // flag immediately.
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Translates form
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleCountyHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelCountry, "FormCountry");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Handles the validation of all controls of the windows. Sets the help text which indicates the user whats wrong with the data he entered.
        /// </summary>
        /// <param name="errorMessage">Empty, if there is no error message.</param>
        /// <returns>A boolean value, indicating whether the entered input is valid.</returns>
        private bool FormIsValid(ref string errorMessage)
        {
            // check whether a valid name was given
            bool isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            // This is the only check, and it rejects just null or empty. A name of "  " passes and
            // is stored as typed.
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                // Each failure adds one line, so errorMessage stays empty when the form is valid.
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Close is called only after Save succeeds, and _saved is set before it so Window_Closing
        /// does not ask again. Any exception is logged and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // save object
            try
            {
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
        /// Saves the values of the controls in the class.
        /// </summary>
        /// <returns>A boolean value, indicating whether the input was valid and could be saved.</returns>
        private bool Save()
        {
            bool saved = false;

            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _county.Name = TextBoxName.Text;
                // The cast yields null when nothing is selected; the country is not validated.
                _county.Country = ComboBoxCountry.SelectedItem as Country;

                // The creator is recorded only for a new county, while the modifier is updated on
                // every save.
                if (_editMode == EditMode.New)
                    _county.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _county.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // An edited county is already in the collection, so only a new one is added before
                // storing.
                if (_editMode == EditMode.New) _dataCollection.Counties.Add(_county);
                StoringProcessor.HandleStorable(_county);

                saved = true;
            }
            else
            {
                // Invalid input shows the popup and returns false, so every caller leaves the
                // window open.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            return saved;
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
        /// Saves without closing. Because _saved becomes true, later edits made before closing no
        /// longer trigger the save question.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // save object
            try
            {
                if (Save())
                {
                    _saved = true;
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
                // Ends any splash screen and brings this dialog to the front once it has loaded.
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
                // Returns focus to the owning window, if any, after this dialog has closed.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the Window_Closing event.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // A disabled Save button means the form is read-only, so no question is asked. The
                // question also depends on the current user's setting and on nothing having been
                // saved yet.
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        // Yes saves and cancels the close if validation fails; Cancel keeps the
                        // window open; No closes without saving.
                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                _saved = true;
                            }
                            else e.Cancel = true;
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
                ex.Log();
            }
        }


        #endregion
    }
}
