/*
 * A WPF window for creating or editing one process export configuration, which holds a target
 * address or calendar ID, credentials, an active flag, a JSON template, a process variation and an
 * optional crew person. One constructor starts a new record and the other loads an existing one
 * into the controls through AugmentForm. Changing the export type shows or hides the fields that
 * type needs and turns Save and Apply on or off. Save, Apply, the close prompt and Ctrl shortcuts
 * all go through Save, which validates with FormIsValid and then writes the control values back
 * into the record before handing it to StoringProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Handler;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessExportConfigurationHandler.xaml
    /// </summary>
    public partial class ProcessExportConfigurationHandler : Window, IStorableHandlerUserControl<ProcessExportConfiguration>
    {
        /// <summary>
        /// The application's data, kept from Initialize. It supplies the translations, the list of
        /// existing export configurations and the crew lookup by hashcode.
        /// </summary>
        DataCollection _dataCollection;
        OwnerType _documentOwnerType;
        /// <summary>
        /// The record being edited. In existing mode this is the caller's own instance, so Save
        /// writes the control values straight into the object the caller passed in.
        /// </summary>
        ProcessExportConfiguration _processExportConfiguration;
        /// <summary>
        /// Becomes true after a successful save. Window_Closing reads it through Saved and skips
        /// the "save before closing?" prompt when it is set.
        /// </summary>
        bool _saved;
        /// <summary>
        /// Set once by the constructor in use. Save uses it to choose between adding a new record
        /// and marking an existing one as changed.
        /// </summary>
        EditMode _editMode;
        ControlTranslator _controlTranslator;

        /// <summary>
        /// Tells the caller after the window closes whether at least one save succeeded.
        /// </summary>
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

        /// <summary>
        /// The record this window edits: the new instance in new mode, or the instance passed to
        /// the constructor in existing mode.
        /// </summary>
        public ProcessExportConfiguration CurrentStorable
        {
            get
            {
                return _processExportConfiguration;
            }
        }

        /// <summary>
        /// Save adds a new record only while this is false.
        /// </summary>
        bool _newSaved = false;


        #region Command-Deklarationen

        /// <summary>
        /// Speichern und Handler schließen.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Schließen, ohne Änderungen zu speichern.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Speichern, ohne den Handler zu schließen.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Neuanlage.
        /// </summary>
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        /// <summary>
        /// Runs CommandTestGoogle_Executed, which checks the value in the domain box as a Google
        /// Calendar ID.
        /// </summary>
        public RoutedCommand CommandTestGoogle = new RoutedCommand();

        #endregion

        /// <summary>
        /// Starts a new, empty configuration marked as loaded, unchanged and not yet stored. The
        /// export type list leaves out Google when any existing configuration already uses it, so
        /// the user cannot pick that type a second time here.
        /// </summary>
        public ProcessExportConfigurationHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _editMode = EditMode.NewMode;
            _processExportConfiguration = new ProcessExportConfiguration();
            _processExportConfiguration.IsLoaded = true;
            _processExportConfiguration.HasChanged = false;
            _processExportConfiguration.IsStored = false;
            // ToList makes a separate list, so the Remove below changes only this window's combo
            // box items and not the shared enum collection.
            List<ProcessExportType> processExportTypeList = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessExportType>.GetObjects().ToList();
            if (_dataCollection.ProcessExportConfigurations.Any(p => p.ApiMethod == ProcessExportType.Google))
            {
                processExportTypeList.Remove(ProcessExportType.Google);
            }

            ComboBoxExportType.ItemsSource = processExportTypeList;
        }

        /// <summary>
        /// Opens an existing configuration for editing. The controls are filled by AugmentForm
        /// after Initialize has created them and set up translation and command bindings.
        /// </summary>
        public ProcessExportConfigurationHandler(DataCollection dataCollection,ProcessExportConfiguration processExportConfiguration)
        {
            Initialize(dataCollection);
            _editMode = EditMode.ExistingMode;
            _processExportConfiguration = processExportConfiguration;
            AugmentForm(_processExportConfiguration);
        }

        /// <summary>
        /// Copies the record's values into the controls. The text fields are filled before the
        /// export type is selected, so the SelectionChanged handler sees the stored domain. For
        /// Exchange, that means it does not put its placeholder address in place of a stored one.
        /// </summary>
        public void AugmentForm(ProcessExportConfiguration processExportConfiguration)
        {
            TextBoxDomain.Text = processExportConfiguration.ApiTarget;
            TextBoxUsername.Text = processExportConfiguration.ApiUsername;
            CheckBoxActivated.IsChecked = processExportConfiguration.IsActive;
            TextBoxJson.Text = processExportConfiguration.JsonTemplate;
            ComboBoxProcessVariation.SelectedItem = processExportConfiguration.ProcessVariation;

            // Google stays in the list when this record is itself the Google configuration, so the
            // combo box can still show its own type even though another Google entry exists.
            List<ProcessExportType> processExportTypeList = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessExportType>.GetObjects().ToList();
            if (_dataCollection.ProcessExportConfigurations.Any(p => p.ApiMethod == ProcessExportType.Google) && processExportConfiguration.ApiMethod != ProcessExportType.Google)
            {
                processExportTypeList.Remove(ProcessExportType.Google);
            }
            ComboBoxExportType.ItemsSource = processExportTypeList;

            // Selecting the export type below raises ComboBoxExportType_SelectionChanged, which
            // sets PersonHashcode to null and puts the "choose person" text back. The hashcode is
            // saved here so it can be restored afterwards.
            string hashcode = processExportConfiguration.PersonHashcode;
            // Finds the enum entry whose NumericValue equals the record's ApiMethod and selects
            // it. This also sets the field layout for that type.
            ComboBoxExportType.SelectedItem = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessExportType>.GetObjects().FirstOrDefault(p => p.NumericValue == processExportConfiguration.ApiMethod.NumericValue);
            if (!String.IsNullOrEmpty(hashcode))
            {
                processExportConfiguration.PersonHashcode = hashcode;
                // Puts back the value lost when the type was selected, and shows the stored crew
                // member's name in place of the placeholder.
                TextBoxCrew.Text = _dataCollection.PersonCrew[processExportConfiguration.PersonHashcode].ToString();
            }
            // The export type of an existing configuration cannot be changed. The user can only
            // edit the fields shown for that type.
            ComboBoxExportType.IsEnabled = false;
        }

        /// <summary>
        /// Connects each routed command to its handler and to its button. Called once from
        /// Initialize, after InitializeComponent has created the buttons.
        /// </summary>
        public void HandleCommandBindings()
        {
            #region Save
            /// <summary>
            /// Speichern und Handler schließen.
            /// </summary>
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            #endregion

            #region Cancel
            /// <summary>
            /// Schließen, ohne Änderungen zu speichern.
            /// </summary>
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
            #endregion

            #region Apply
            /// <summary>
            /// Speichern, ohne den Handler zu schließen.
            /// </summary>
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;
            #endregion

            #region Google Test
            /// <summary>
            /// Verbindung zum Google-Kalender testen.
            /// </summary>
            CommandBinding commandBindingGoogleTest = new CommandBinding(CommandTestGoogle, CommandTestGoogle_Executed);
            this.CommandBindings.Add(commandBindingGoogleTest);
            ButtonTestGoogleID.Command = CommandTestGoogle;
            #endregion

            #region KeyBindings
            // Ctrl+S applies without closing, Ctrl+Return saves and closes, and Escape cancels.
            // All three use the same command bindings as the buttons.
            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
            #endregion
        }

        /// <summary>
        /// Apply, and so Ctrl+S, can run only when ApplyButton.IsEnabled is true. That flag is set
        /// by the export type handler and by EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initialisierung des Handlers.
        /// </summary>
        /// <param name="dataCollection">DataCollection der Anwendung</param>
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first: every named control used below, and in
            // TranslateControls and HandleCommandBindings, exists only after it.
            InitializeComponent();
            _dataCollection = dataCollection;
            _documentOwnerType = OwnerType.ProcessExport;

            CultureControls.InitializeCulture(dataCollection);
            // Kept in a field because TranslateControls, called next, uses it for every label and
            // button.
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            ComboBoxProcessVariation.ItemsSource = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessVariation>.GetObjects();

            TranslateControls(_dataCollection);
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Shows the notice bar only when the form is read-only and a message was given. Otherwise
        /// the bar is hidden, for example when read-only mode is turned off again.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;

            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            // ComboBoxExportType_SelectionChanged also sets these two flags, so whichever of the
            // two runs last decides whether they are enabled.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Übersetzung der XAML-Controls.
        /// </summary>
        /// <param name="dataCollection">Das DataCollection.</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator.Instance(dataCollection);

            _controlTranslator.TranslateWindow(this, "ProcessExportConfiguration");

            _controlTranslator.TranslateLabel(LabelGoogleID, "LabelGoogleID");
            _controlTranslator.TranslateLabel(LabelUsername, "LabelUsername");
            _controlTranslator.TranslateLabel(LabelDomain, "LabelDomain");
            _controlTranslator.TranslateLabel(LabelActivated, "LabelActivated");
            _controlTranslator.TranslateLabel(LabelExportType, "LabelExportType");
            _controlTranslator.TranslateLabel(LabelProcessVariation, "ReportFilterFormProcessVariation");
            _controlTranslator.TranslateLabel(LabelCrew, "FormCrew");

            // The crew box starts with the "choose person" prompt. AugmentForm and the person
            // chooser later put a name in its place.
            TextBoxCrew.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");


            _controlTranslator.TranslateButton(ButtonExportablePropertyInfoProcess, "ButtonJsonHelperProcess");
            _controlTranslator.TranslateButton(ButtonExportablePropertyInfoPosition, "ButtonJsonHelperPosition");
            _controlTranslator.TranslateButton(ButtonExportablePropertyInfoArticle, "ButtonJsonHelperArticle");

            _controlTranslator.TranslateToolTipOfImage(ImageInfoJson, "InfoProcessExportJsonPositionBased");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Runs the same checks as Save but throws the error text away and shows no popup. The
        /// caller gets only the true or false result.
        /// </summary>
        public bool Validate()
        {
            string validationContentMessage = string.Empty;
            return FormIsValid(ref validationContentMessage);
        }

        /// <summary>
        /// Collects every failed check as one translated line, so one popup can show all problems
        /// together. The result is valid only if no check failed.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool form_is_valid = true;
            StringBuilder errorStringBuilder = new StringBuilder();
            if (String.IsNullOrEmpty(TextBoxDomain.Text))
            {
                form_is_valid = false;
                // An empty address box gets the domain error for the two JSON types. For any other
                // selection the same box holds a Google ID, so that error is used instead.
                if (ComboBoxExportType.SelectedItem.In(ProcessExportType.Json, ProcessExportType.JsonPositionBased))
                {
                    errorStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageEmptyDomainError"));
                }
                else
                {
                    errorStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageGoogleIDError"));
                }
            }

            // When no export type is chosen, this adds its own error line next to any address
            // error above.
            if (ComboBoxExportType.SelectedItem == null)
            {
                form_is_valid = false;
                errorStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageExportTypeError"));

            }

            // For address-based types the text must be an absolute URI with a scheme WebRequest
            // supports. For example, "[Domain]/EWS/Exchange.asmx", the Exchange placeholder, has
            // no scheme, so new Uri throws and the structure error is added. An empty box also
            // throws here, so an empty JSON address gives two error lines.
            if ((ComboBoxExportType.SelectedItem).In(ProcessExportType.Json, ProcessExportType.JsonPositionBased, ProcessExportType.Exchange) && TextBoxDomain != null)
            {
                try
                {
                    // Only the constructor calls are used, as a format check. The request object
                    // is thrown away and no connection is opened.
                    WebRequest.Create(new Uri(TextBoxDomain.Text));
                }
                catch (System.Exception e)
                {
                    e.Log();

                    form_is_valid = false;
                    errorStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageStructureDomainError"));

                }
            }

            // Every failed check added its own line, so the caller gets all messages separated by
            // line breaks.
            errorMessage = errorStringBuilder.ToString();
            return form_is_valid;
        }

        /// <summary>
        /// Speichern und schließen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // In new mode Save has already closed the window. In existing mode the window is
            // closed here after a successful save.
            try
            {
                if (Save())
                {
                    // _saved is set before Close so that Window_Closing does not ask again whether
                    // to save.
                    _saved = true;
                    this.Close();
                }
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Validates, copies the control values into the record and stores it. It returns true when
        /// validation passed; otherwise it shows the errors in a popup and returns false, and the
        /// record is not changed.
        /// </summary>
        public bool Save()
        {
            bool saveIsSuccessful = false;

            // Validate comboboxes: Error message if no selection was made.
            string validationContentMessage = string.Empty;
            if (FormIsValid(ref validationContentMessage))
            {
                _processExportConfiguration.ApiTarget = TextBoxDomain.Text;
                _processExportConfiguration.ApiUsername = TextBoxUsername.Text;
                // The password box is never filled from the record. A blank box therefore keeps
                // the stored encrypted password, and only newly typed text replaces it.
                if (!String.IsNullOrEmpty(PasswordBoxPassword.Password))
                {
                    _processExportConfiguration.ApiPassword = PasswordBoxPassword.Password.EncryptPassword();
                }
                // The type is stored as its numeric value, which AugmentForm uses later to find
                // the combo box entry again.
                _processExportConfiguration.ProcessExportTypeNumericValue = (ComboBoxExportType.SelectedItem as ProcessExportType).NumericValue;
                _processExportConfiguration.IsActive = CheckBoxActivated.IsChecked.Value;
                _processExportConfiguration.JsonTemplate = TextBoxJson.Text;
                _processExportConfiguration.ProcessVariation = ComboBoxProcessVariation.SelectedItem as ProcessVariation;

                // The new record is added to the shared collection and stored, and then the window
                // closes. This happens whether Save, Apply, Ctrl+S or the close prompt called
                // Save.
                if (_editMode == EditMode.NewMode && !_newSaved)
                {
                    _dataCollection.ProcessExportConfigurations.Add(_processExportConfiguration);
                    StoringProcessor.HandleStorable(_processExportConfiguration);
                    _saved = true;
                    this.Close();
                }
                else if (_editMode == EditMode.ExistingMode)
                {
                    // The change flag is set before storing so that StoringProcessor handles the
                    // existing record as modified.
                    _processExportConfiguration.HasChanged = true;
                    StoringProcessor.HandleStorable(_processExportConfiguration);
                }

                // Set for any valid form, even when neither branch above ran.
                saveIsSuccessful = true;
            }
            else
            {
                // Shows every message collected by FormIsValid together in one popup.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationContentMessage, false, 0, 0);
            }
            return saveIsSuccessful;
        }


        /// <summary>
        /// Handle des Button's, mit dem der/die Mitarbeiter gewählt wird/werden.
        /// Öffnet den Auswahl-Handler.
        /// </summary>
        /// <param name="sender">this handler</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The person is cleared before the chooser opens. If the chooser is cancelled, no
                // crew member is assigned and the prompt text is shown again.
                _processExportConfiguration.PersonHashcode = null;
                TextBoxCrew.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");

                // A modal chooser limited to crew persons. ShowDialog blocks until it closes, so
                // its result can be read straight after.
                PersonChooseHandler personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.Crew, null);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();

                // A person is taken only when the chooser reports a save and actually returns one.
                if (personChooseHandler.Saved && personChooseHandler.CurrentPerson != null)
                {
                    _processExportConfiguration.PersonHashcode = personChooseHandler.CurrentPerson.Hashcode;
                    TextBoxCrew.Text = personChooseHandler.CurrentPerson.ToString();
                }
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Closing raises Window_Closing, which may still ask whether to save unsaved changes and
        /// may stop the close.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Änderungen vermerken, ohne zu schließen.
        /// </summary>
        /// <param name="sender">Objekt, von dem aus die Methode aufgerufen wird</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Saves without closing. In new mode, however, Save itself closes the window after the
            // first successful save.
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Checks the domain box, which holds the Google Calendar ID for this type, and shows a
        /// translated success or error dialog. An empty box gets a warning instead and no check is
        /// run.
        /// </summary>
        private void CommandTestGoogle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(TextBoxDomain.Text))
                {
                    if (GoogleCalendarServiceController.TestCalendarService(TextBoxDomain.Text))
                    {
                        PopupControls.InformationDialogue(this,
                                                  _dataCollection.Configuration,
                                                  _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSuccessfulExportingToGoogleCalendar"),
                                                  _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionSuccessfulExportingToGoogleCalendar"));
                    }
                    else
                    {
                        PopupControls.ErrorDialogue(this,
                                                _dataCollection.Configuration,
                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"),
                                                _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionErrorExportingToGoogleCalendar"));
                    }
                }
                else
                {
                    // This warning gets its translations from DataCollection.CurrentInstance and
                    // not from the _dataCollection field.
                    MessageBox.Show(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageGoogleIDError"),
                               DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageDomainURLErrorCaption"),
                               MessageBoxButton.OK,
                               MessageBoxImage.Warning,
                               MessageBoxResult.OK,
                               MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Einstellungen nach dem Laden.
        /// </summary>
        /// <param name="sender">Objekt, von dem aus die Methode aufgerufen wird</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen once the window is shown and brings this window to the
                // front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Einstellungen beim Schließen.
        /// </summary>
        /// <param name="sender">Objekt, von dem aus die Methode aufgerufen wird</param>
        /// <param name="e">EventArgs</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // After this window closes, the owner window is brought to the front again when
                // there is one.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Handle change of ExportType-selection.
        /// DependingOn the choice, change fields and adjust layout accordingly.
        /// </summary>
        /// <param name="sender">The exporttype-combobox.</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void ComboBoxExportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every type change clears the chosen person and hides the JSON and process variation
            // controls. Each type block below then shows only what that type needs. If nothing is
            // selected, no block matches and only this reset applies. SelectedItem is typed
            // object, so the == checks below compare references with the ProcessExportType
            // instances.
            _processExportConfiguration.PersonHashcode = null;
            TextBoxCrew.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
            BorderJson.Visibility = Visibility.Collapsed;
            GridJson.Visibility = Visibility.Collapsed;
            LabelProcessVariation.Visibility = Visibility.Collapsed;
            ComboBoxProcessVariation.Visibility = Visibility.Collapsed;

            // Undefined
            if (ComboBoxExportType.SelectedItem == ProcessExportType.Undefined)
            {
                // Undefined clears the address, hides every input and disables Save and Apply, so
                // this type cannot be saved.
                TextBoxDomain.Text = "";
                TextBoxDomain.Visibility = Visibility.Collapsed;
                LabelDomain.Visibility = Visibility.Collapsed;
                TextBoxUsername.Visibility = Visibility.Collapsed;
                LabelUsername.Visibility = Visibility.Collapsed;
                PasswordBoxPassword.Visibility = Visibility.Collapsed;
                LabelPassword.Visibility = Visibility.Collapsed;
                LabelActivated.Visibility = Visibility.Collapsed;
                CheckBoxActivated.Visibility = Visibility.Collapsed;
                ButtonTestGoogleID.Visibility = Visibility.Collapsed;
                LabelGoogleID.Visibility = Visibility.Collapsed;
                LabelCrew.Visibility = Visibility.Collapsed;
                TextBoxCrew.Visibility = Visibility.Collapsed;
                ButtonSelectPerson.Visibility = Visibility.Collapsed;
                ButtonSave.IsEnabled = false;
                ApplyButton.IsEnabled = false;
            }

            // Json/JsonPosition
            if (ComboBoxExportType.SelectedItem == ProcessExportType.Json || ComboBoxExportType.SelectedItem == ProcessExportType.JsonPositionBased)
            {
                // Both JSON types use address, username, password and the active flag. They have
                // no Google ID or crew person.
                TextBoxDomain.Visibility = Visibility.Visible;
                LabelDomain.Visibility = Visibility.Visible;
                TextBoxUsername.Visibility = Visibility.Visible;
                LabelUsername.Visibility = Visibility.Visible;
                PasswordBoxPassword.Visibility = Visibility.Visible;
                LabelPassword.Visibility = Visibility.Visible;
                LabelActivated.Visibility = Visibility.Visible;
                CheckBoxActivated.Visibility = Visibility.Visible;
                ButtonSave.IsEnabled = true;
                ApplyButton.IsEnabled = true;

                LabelGoogleID.Visibility = Visibility.Collapsed;
                ButtonTestGoogleID.Visibility = Visibility.Collapsed;
                LabelCrew.Visibility = Visibility.Collapsed;
                TextBoxCrew.Visibility = Visibility.Collapsed;
                ButtonSelectPerson.Visibility = Visibility.Collapsed;

                // Only the position-based type shows the JSON template and process variation.
                // Plain Json hides them, but Save still writes whatever TextBoxJson contains.
                if (ComboBoxExportType.SelectedItem == ProcessExportType.JsonPositionBased)
                {
                    LabelProcessVariation.Visibility = Visibility.Visible;
                    ComboBoxProcessVariation.Visibility = Visibility.Visible;
                    BorderJson.Visibility = Visibility.Visible;
                    GridJson.Visibility = Visibility.Visible;
                }
            }

            // Google
            if (ComboBoxExportType.SelectedItem == ProcessExportType.Google)
            {
                // Google reuses the domain box as the calendar ID field: the Google ID label and
                // the test button are shown, and the domain label and credential fields are
                // hidden.
                TextBoxDomain.Visibility = Visibility.Visible;
                LabelGoogleID.Visibility = Visibility.Visible;
                LabelActivated.Visibility = Visibility.Visible;
                CheckBoxActivated.Visibility = Visibility.Visible;
                ButtonTestGoogleID.Visibility = Visibility.Visible;
                ButtonSave.IsEnabled = true;
                ApplyButton.IsEnabled = true;


                LabelDomain.Visibility = Visibility.Collapsed;
                TextBoxUsername.Visibility = Visibility.Collapsed;
                LabelUsername.Visibility = Visibility.Collapsed;
                PasswordBoxPassword.Visibility = Visibility.Collapsed;
                LabelPassword.Visibility = Visibility.Collapsed;

                LabelCrew.Visibility = Visibility.Collapsed;
                TextBoxCrew.Visibility = Visibility.Collapsed;
                ButtonSelectPerson.Visibility = Visibility.Collapsed;
            }

            // Exchange
            if (ComboBoxExportType.SelectedItem == ProcessExportType.Exchange)
            {
                // Exchange shows every field, including the crew person chooser.
                TextBoxDomain.Visibility = Visibility.Visible;
                if (String.IsNullOrEmpty(TextBoxDomain.Text))
                {
                    // Filled only when the box is empty, so an address that is already there is
                    // kept. The placeholder fails the URI check in FormIsValid until the user
                    // replaces it.
                    TextBoxDomain.Text = "[Domain]/EWS/Exchange.asmx";
                }
                LabelDomain.Visibility = Visibility.Visible;
                TextBoxUsername.Visibility = Visibility.Visible;
                LabelUsername.Visibility = Visibility.Visible;
                PasswordBoxPassword.Visibility = Visibility.Visible;
                LabelPassword.Visibility = Visibility.Visible;
                LabelActivated.Visibility = Visibility.Visible;
                CheckBoxActivated.Visibility = Visibility.Visible;
                LabelCrew.Visibility = Visibility.Visible;
                TextBoxCrew.Visibility = Visibility.Visible;
                ButtonSelectPerson.Visibility = Visibility.Visible;
                ButtonSave.IsEnabled = true;
                ApplyButton.IsEnabled = true;

                LabelGoogleID.Visibility = Visibility.Collapsed;
                ButtonTestGoogleID.Visibility = Visibility.Collapsed;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

            try
            {
                // The save prompt appears only when saving is possible, the current user has
                // turned the prompt on, and nothing has been saved yet.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                                                                          _dataCollection.Configuration,
                                                                          _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                                          _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves before closing. If validation fails, the close is stopped so the
                    // user can correct the form.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open. No lets it close without saving.
                        e.Cancel = true;
                    }
                }
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }

        }

        private void ButtonExportablePropertyInfoProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The static translation collection is set before the info window opens so that
                // property names show in the current language.
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;

                ExportablePropertyInfoHandler handler = new ExportablePropertyInfoHandler(_dataCollection);
                handler.AugmentForm(OwnerType.Process, null);
                handler.Owner = this;
                // Show without waiting for the window to close, so the info window can stay open
                // next to this one while the JSON template is edited.
                handler.Show();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonExportablePropertyInfoPosition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;

                ExportablePropertyInfoHandler handler = new ExportablePropertyInfoHandler(_dataCollection);
                // The same info window as the process button, listing the exportable properties of
                // positions.
                handler.AugmentForm(OwnerType.Position, null);
                handler.Owner = this;
                handler.Show();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonExportablePropertyInfoArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;

                ExportablePropertyInfoHandler handler = new ExportablePropertyInfoHandler(_dataCollection);
                // The same info window again, listing the properties of article summaries.
                handler.AugmentForm(OwnerType.ArticleSummary, null);
                handler.Owner = this;
                handler.Show();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }
    }
}
