/*
 * A WPF dialog that creates a new Project or edits an existing one inside a shared DataCollection,
 * plus a Copy path that duplicates a project without using the form. The two constructors both run
 * Initialize and then choose Create or Edit mode; only Edit mode loads the project into the
 * controls. Save, Apply and the closing question all run IsValid and then the parameterless Save.
 * That Save copies the form into _currentProject, stores it through the Save overload and writes a
 * history entry. The Saved and Project properties tell the caller after closing whether anything
 * was stored and which instance.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProjectHandler.xaml
    /// </summary>
    public partial class ProjectHandler : Window
    {
        /// <summary>
        /// Set to true after a successful Save, Apply or closing save; the closing handler reads it
        /// to skip the save question.
        /// </summary>
        private bool _saved = false;
        private DataCollection _dataCollection;
        private Project _currentProject;
        /// <summary>
        /// Chooses the path in Save and AugmentProductionTypeByForm: Create adds a new project with
        /// a reserved number, Edit marks the existing one as changed.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Set only by Copy, together with _isCopied.
        /// </summary>
        private Project _original;
        private bool _isCopied;

        public bool Saved
        {
            get
            {
                return this._saved;
            }
        }

        /// <summary>
        /// In Create mode this is the instance made by the constructor, after Copy it is the copy,
        /// otherwise the project passed in.
        /// </summary>
        public Project Project
        {
            get
            {
                return this._currentProject;
            }
        }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Create mode: the identifier box is disabled and shows a translated notice text instead
        /// of a number. That text passes the non-empty check in IsValid, and the Save overload
        /// replaces it with a reserved number.
        /// </summary>
        public ProjectHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);

            TextBoxProjectIdentifier.IsEnabled = false;
            TextBoxProjectIdentifier.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");
            this._currentProject = new Project();
            this._editMode = EditMode.Create;

            // CanApply reads this flag, so Ctrl+S cannot apply either. Each Create-mode Save adds
            // the project to Projects, so a repeated Apply would add it again.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode keeps the caller's instance, so saving changes that same object rather than a
        /// copy.
        /// </summary>
        public ProjectHandler(DataCollection dataCollection, Project project)
        {
            this.Initialize(dataCollection);
            this._currentProject = project;
            this._editMode = EditMode.Edit;
            this.RenderPropertiesContainerControl(project);
        }

        /// <summary>
        /// Binds each button to a RoutedCommand so that the button and its key gesture run the same
        /// handler with the same enablement rule.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save is allowed only while the form is not read-only; this also disables
            // Ctrl+Return.
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            base.CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            base.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding cbApplay = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            base.CommandBindings.Add(cbApplay);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Return saves and closes, and Escape goes
            // through Cancel, which still triggers the closing question.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, so whatever disables the button also blocks
        /// the command.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared by both constructors and must run first: InitializeComponent creates the controls
        /// that the translation, command wiring and combo setup below use.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();
            this.HandleCommandBindings();

            this.ComboBoxType.ItemsSource = StaticTranslatableEnumCollection<ProjectType>.GetObjects();
            // Starts on the first type; in Edit mode RenderPropertiesContainerControl then selects
            // the project's own type.
            this.ComboBoxType.SelectedIndex = 0;
        }

        public bool IsReadOnly { get; private set; }


        /// <summary>
        /// The notice grid appears only when the form is read-only and a non-empty message is
        /// given; otherwise it is hidden.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxDescription.IsReadOnly = isReadOnly;
            this.TextBoxName.IsReadOnly = isReadOnly;
            this.TextBoxProjectIdentifier.IsReadOnly = isReadOnly;
            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;

        }
        private void TranslateControls()
        {
            this.Title = this._controlTranslator.TranslateCode("TitleProjectHandler");

            this._controlTranslator.TranslateLabel(LabelName, "FormName");
            this._controlTranslator.TranslateLabel(LabelNumber, "FormNumber");
            this._controlTranslator.TranslateLabel(LabelType, "FormType");
            this._controlTranslator.TranslateCheckbox(this.CheckBoxActivateReleaseWorkflowForStorageMonitors, "ActivateReleaseWorkflowForStorageMonitors");

            this._controlTranslator.TranslateLabel(LabelDescription, "FormDescription");
            this._controlTranslator.TranslateLabel(LabelPopUp, "FormPopup");
            this._controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Duplicates a project and stores it immediately, independent of the form fields; a null
        /// original returns null and stores nothing.
        /// </summary>
        public Project Copy(Project original)
        {
            this._original = original;

            Project copy = null;
            if (original != null)
            {
                copy = new Project();
                // Clone fills the new instance through the ref parameter; the copy then gets its
                // own number and the current user as creator and last modifier.
                original.Clone(ref copy);

                GenericNumber number = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.Project);
                copy.ProjectNumber = number.ReserveNumber();
                copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                this._currentProject = copy;
                this._isCopied = true;
                // Stored as a new project, so it is added to Projects, and the history entry links
                // the original to the copy.
                this.Save(copy);

                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Project, original, copy);
            }

            return copy;
        }

        private void RenderPropertiesContainerControl(Project project)
        {
            // Only Edit mode with a project fills the controls; in Create mode the defaults from
            // Initialize and the constructor stay.
            if (project != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = project.Name;

                this.TextBoxProjectIdentifier.IsEnabled = false;
                this.TextBoxProjectIdentifier.Text = project.ProjectNumber;
                this.ComboBoxType.SelectedItem = project.ProjectType;
                this.CheckBoxActivateReleaseWorkflowForStorageMonitors.IsChecked = project.ActivateReleaseWorkflowForStorageMonitors;
                this.TextBoxDescription.Text = project.Description;

                this.TextBoxPopUp.Text = project.PopUp;
            }
        }

        /// <summary>
        /// Collects one translated line per failed check instead of stopping at the first. For
        /// example, an empty name and an empty identifier give two lines and false. In Create mode
        /// the identifier holds the notice text, so only the name can fail unless that box is
        /// cleared.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder messages = new StringBuilder();

            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                messages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            if (String.IsNullOrEmpty(TextBoxProjectIdentifier.Text))
            {
                messages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
                isValid = false;
            }

            errorMessage = messages.ToString();
            return isValid;
        }

        private void Save()
        {
            // The form is written into the project before either branch, so both persist what the
            // user entered.
            this.AugmentProductionTypeByForm(ref this._currentProject);
            if (this._editMode == EditMode.Create)
            {
                this.Save(_currentProject);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Project, _currentProject);
            }
            else if (this._editMode == EditMode.Edit)
            {
                this.Save(_currentProject, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Project, _currentProject);
            }
        }

        /// <summary>
        /// isUpdated only marks an existing project as changed. A new project gets a fresh number
        /// that overwrites the form value, is flagged as not yet stored and is added to Projects.
        /// Both paths then hand the project to StoringProcessor.
        /// </summary>
        private void Save(Project project, bool isUpdated = false)
        {
            if (isUpdated)
            {
                project.HasChanged = true;
            }
            else
            {
                //Neue Nummer nur bei Neuanlg
                GenericNumber number = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.Project);
                project.ProjectNumber = number.ReserveNumber();

                project.IsStored = false;
                _dataCollection.Projects.Add(project);
            }

            project.IsLoaded = true;
            StoringProcessor.HandleStorable(project);
        }

        /// <summary>
        /// Writes every form field into the project. A missing selection gives a null ProjectType,
        /// and an indeterminate checkbox becomes false. The creator is set only on creation, while
        /// the last modifier is set on every save.
        /// </summary>
        private void AugmentProductionTypeByForm(ref Project project)
        {
            project.Name = TextBoxName.Text;
            project.ProjectNumber = this.TextBoxProjectIdentifier.Text;
            project.ProjectType = this.ComboBoxType.SelectedItem as ProjectType;
            project.ActivateReleaseWorkflowForStorageMonitors = this.CheckBoxActivateReleaseWorkflowForStorageMonitors.IsChecked.GetValueOrDefault();
            project.Description = TextBoxDescription.Text;
            project.PopUp = TextBoxPopUp.Text;
            if (_editMode == EditMode.Create)
            {
                project.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            project.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        /// <summary>
        /// Reserves a number and shows it in the identifier box; failures are logged, so the dialog
        /// stays usable.
        /// </summary>
        private void ImageGetProjectNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenericNumber number = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.Project);
                this.TextBoxProjectIdentifier.Text = number.ReserveNumber();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Closes only after a valid save. Invalid input shows the collected messages and keeps the
        /// window open. _saved is set before Close, so the closing handler does not ask again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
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
            catch (Exception exception)
            {
                exception.Log();
            }

        }

        /// <summary>
        /// Closing still runs Window_Closing, which may ask whether to save or cancel the close.
        /// </summary>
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
        /// Same validation and save as ButtonSave_Click but the window stays open; _saved
        /// suppresses the closing question afterwards.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                bool isValid = IsValid(ref errorMessage);

                if (isValid)
                {
                    Save();
                    this._saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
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
                // Stops the splash screen and brings this dialog to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owning window, if any, after the dialog closes.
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible (not read-only), the user's setting asks for
                // it, nothing has been saved yet and a project exists.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && Project != null)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves when valid and otherwise cancels the close so the errors can be
                    // fixed. No closes without saving, and Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = string.Empty;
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
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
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
