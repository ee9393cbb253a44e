/*
 * A WPF dialog that creates or edits a RequiredDocumentDefinition and stores it. The first
 * constructor starts an insert with a fresh definition and default selections. The second starts
 * an edit of an existing definition, fills the controls from it and locks the owner type. Both
 * constructors run Initialize first, which loads the controls, translations, command bindings and
 * list sources. Save copies the form into the held definition, records the user hashes, adds a new
 * definition to the DataCollection list and hands it to StoringProcessor. The save button, the
 * Apply command and the closing prompt all go through Save and set _saved when it succeeds, while
 * the two selection handlers switch which fields are visible and editable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for RequiredDocumentDefinitionHandler.xaml
    /// </summary>
    public partial class RequiredDocumentDefinitionHandler : Window, IStorableHandlerUserControl<RequiredDocumentDefinition>
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true after any successful Save; Window_Closing reads it through Saved and skips
        /// the save prompt once it is set.
        /// </summary>
        private bool _saved = false;
        /// <summary>
        /// Insert makes Save set CreatedByHashcode and add the definition to the collection; Edit
        /// makes Save flag HasChanged instead.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// In edit mode this is the caller's instance, so Save writes the form values straight into
        /// that object.
        /// </summary>
        private RequiredDocumentDefinition _requiredDocumentDefinition;
        ControlTranslator _controlTranslator;
        #region Commands

        /// <summary>
        /// Each command is bound to its handler and button in HandleCommandBindings, and three of
        /// them also get key gestures there.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandShowHelp = new RoutedCommand();

        #endregion

        private bool _ownerTypeArticleInstanceSummaryManagementTypeRequired;

        #region Properties
        public bool Saved => _saved;

        public EditMode EditMode => _editMode;

        public RequiredDocumentDefinition CurrentStorable => _requiredDocumentDefinition;

        #endregion

        #region Initializations

        public RequiredDocumentDefinitionHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Insert;
            _requiredDocumentDefinition = new RequiredDocumentDefinition();
            // A new definition starts as loaded, unchanged and not yet stored; Save adds it to the
            // collection the first time it succeeds.
            _requiredDocumentDefinition.IsLoaded = true;
            _requiredDocumentDefinition.HasChanged = false;
            _requiredDocumentDefinition.IsStored = false;
            // CanApply mirrors this flag, so the Apply command and its Ctrl+S gesture stay
            // unavailable while the button is disabled.
            ApplyButton.IsEnabled = false;
            // Pre-selects the first owner type and first document type, so Save has a selection in
            // each combo box to cast.
            ComboBoxOwnerType.SelectedIndex = 0;
            ComboBoxDocumentType.SelectedIndex = 0;
        }

        public RequiredDocumentDefinitionHandler(DataCollection dataCollection, RequiredDocumentDefinition requiredDocumentDefinition)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;
            _requiredDocumentDefinition = requiredDocumentDefinition;
            // AugmentForm reads the _requiredDocumentDefinition field rather than its parameter
            // for most values, so the field must be assigned before this call.
            AugmentForm(requiredDocumentDefinition);
        }

        /// <summary>
        /// Fills the controls from the held definition, with only Client read from the parameter.
        /// It then disables the owner type box, because edit mode does not allow the owner type to
        /// change.
        /// </summary>
        public void AugmentForm(RequiredDocumentDefinition requiredDocumentDefinition)
        {
            TextBoxName.Text = _requiredDocumentDefinition.Name;
            TextBoxPattern.Text = _requiredDocumentDefinition.Pattern;
            TextBoxDocumentFolder.Text = _requiredDocumentDefinition.DocumentFolder;
            ComboBoxOwnerType.SelectedItem = _requiredDocumentDefinition.OwnerType;
            ComboBoxDocumentType.SelectedItem = _requiredDocumentDefinition.DocumentType;
            // The template list is turned into the multi-selection form the combo box expects, and
            // Save writes it back with SetObjectList.
            ComboBoxTemplates.SelectedItems = _requiredDocumentDefinition.Templates.GetObjectList();
            ComboBoxOwnerType.IsEnabled = false;
            // ComboBoxClient gets its items only in ComboBoxOwnerType_SelectionChanged for
            // ArticleSummary, so the client can only be matched against that list.
            ComboBoxClient.SelectedItem = requiredDocumentDefinition.Client;  
        }

        #endregion
        /// <summary>
        /// Connects each routed command to its handler and button. Only the Apply binding has a
        /// CanExecute check, which is CanApply.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(saveCommandBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancelCommandBinding);
            ButtonCancel.Command = CommandCancel;

            CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyCommandBinding);
            ApplyButton.Command = CommandApply;

            CommandBinding commandShowHelp = new CommandBinding(CommandShowHelp, CommandShowHelp_Executed);
            CommandBindings.Add(commandShowHelp);
            ButtonHelpDefaultNamePattern.Command = CommandShowHelp;

            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
            // cancels, which still passes through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties the Apply command to the button's enabled state, which the insert constructor and
        /// EnableReadOnlyForm set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because every later step touches controls that the markup creates
            // here.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // The pattern and document folder text boxes get file-path validation; the name box
            // does not.
            ValidationController.EnableTextBoxValidationFilePathValid(TextBoxPattern);
            ValidationController.EnableTextBoxValidationFilePathValid(TextBoxDocumentFolder);

            TranslateControls();
            HandleCommandBindings();
            ComboBoxOwnerType.ItemsSource = OwnerType.GetRequiredDocumentOwnerTypes(true);
            // Which document types are offered depends on whether SharePoint is activated in the
            // settings.
            ComboBoxDocumentType.ItemsSource = DocumentType.GetTypesWithoutFolder(dataCollection.IxriNoSettings.SharepointActivated);
            // Offers only non-archived templates owned by Process, sorted by name, which matches
            // enabling the templates box only for the Process owner type.
            ComboBoxTemplates.ItemsSource = _dataCollection.Templates.Where(t => t.IsArchived == false && t.OwnerType == OwnerType.Process).OrderBy(t => t.Name);
        }


        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Switches every input between editable and read-only. The notice strip is shown only when
        /// the form is read-only and a non-empty message is given, and it is hidden in every other
        /// case.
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
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxPattern.IsReadOnly = isReadOnly;
            TextBoxDocumentFolder.IsReadOnly = IsReadOnly;
            ComboBoxOwnerType.IsEnabled = !isReadOnly;
            ComboBoxClient.IsReadOnly = isReadOnly;
            ComboBoxDocumentType.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            // Enabling the button also lets CanApply allow the Apply command and its Ctrl+S
            // gesture.
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #region Translations

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleRequiredDocumentHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelOwnerType, "FormOwnerType");
            _controlTranslator.TranslateLabel(LabelClient, "FormClient");
            _controlTranslator.TranslateLabel(LabelPattern, "FormPattern");
            _controlTranslator.TranslateLabel(LabelDocumentType, "FormDocumentType");
            _controlTranslator.TranslateLabel(LabelDocumentFolder, "FormDocumentFolder");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        /// <summary>
        /// Runs the same checks as Save but throws away the message and shows no popup.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return FormIsValid(ref errorMessage);
        }

        /// <summary>
        /// Collects one translated line for each failing check, so that both errors can be reported
        /// together. Only the name and the pattern are required, and null or empty fails while
        /// whitespace passes. Example: an empty name with the pattern "x" returns false with a
        /// single error line.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            var formIsValid = true;
            StringBuilder stringBuilderError = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;
                stringBuilderError.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (string.IsNullOrEmpty(TextBoxPattern.Text))
            {
                formIsValid = false;
                stringBuilderError.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPattern"));
            }

            errorMessage = stringBuilderError.ToString();
            return formIsValid;
        }
        #region EventMethods

        /// <summary>
        /// The window closes only if Save returns true, and _saved is set before Close so
        /// Window_Closing does not ask again. On an exception, the error is logged with the current
        /// definition and the window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves the RequiredDocument
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // If validation fails, the definition is left untouched, a popup lists the errors and
            // false is returned.
            var saved = false;
            // get the user-input data from the form
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _requiredDocumentDefinition.Name = TextBoxName.Text;
                _requiredDocumentDefinition.Pattern = TextBoxPattern.Text;
                _requiredDocumentDefinition.DocumentFolder = TextBoxDocumentFolder.Text;
                // These casts rely on both combo boxes having a selection, which the insert
                // constructor and AugmentForm provide.
                _requiredDocumentDefinition.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
                _requiredDocumentDefinition.DocumentType = (DocumentType)ComboBoxDocumentType.SelectedItem;
                _requiredDocumentDefinition.Templates.SetObjectList(ComboBoxTemplates.SelectedItems);


                // if new item, set created by
                if (_editMode == EditMode.Insert)
                {
                    // The creator hash is written only on insert, while the last-modifier hash
                    // below is refreshed on every successful save.
                    _requiredDocumentDefinition.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                }
                _requiredDocumentDefinition.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // if new item, add to dict
                if (_editMode == EditMode.Insert)
                {
                    _dataCollection.RequiredDocumentDefinitions.Add(_requiredDocumentDefinition);
                }
                else
                {
                    // Only existing definitions are flagged as changed; a new one keeps the
                    // HasChanged false set in its constructor.
                    _requiredDocumentDefinition.HasChanged = true;
                }

                // The client combo box is visible only for the ArticleSummary owner type, so every
                // other owner type clears any earlier client to null.
                if (ComboBoxClient.Visibility == Visibility.Visible)
                {
                    // The as-cast yields null when no client is selected.
                    _requiredDocumentDefinition.Client = ComboBoxClient.SelectedItem as Client;
                }
                else
                {
                    _requiredDocumentDefinition.Client = null;
                }

                // finally, send it to the DB
                StoringProcessor.HandleStorable(_requiredDocumentDefinition);
                // Reached only after HandleStorable returns; an exception it throws goes up to the
                // calling handler, which logs it.
                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
            }

            return saved;
        }


        /// <summary>
        /// Cancels the form, close it w/o saving to DB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close still raises Window_Closing, so cancelling a form that has not been saved
                // can bring up the save prompt and may be cancelled.
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves like the save button but keeps the window open. Setting _saved means a later close
        /// does not ask to save.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandShowHelp_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the translations on Property before the info window opens.
                Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;

                var exportablePropertyInfoWindow = new ExportablePropertyInfoHandler(_dataCollection) { Owner = this };
                // The help window is non-modal and owned by this dialog, and its content follows
                // the currently selected owner type.
                exportablePropertyInfoWindow.AugmentForm((OwnerType)ComboBoxOwnerType.SelectedItem);
                exportablePropertyInfoWindow.Show();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }


        #endregion EventMethods

        private void ComboBoxDocumentType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Directory and SharePoint documents need a folder, so the folder field is shown
                // for them. Every other type clears the folder text, so Save stores an empty
                // folder.
                if ((DocumentType)ComboBoxDocumentType.SelectedItem == DocumentType.DirectoryDocument || (DocumentType)ComboBoxDocumentType.SelectedItem == DocumentType.SharepointDocument)
                {
                    // if local directory document was chosen, check if automatic directory creation is enabled
                    if (!_dataCollection.IxriNoSettings.EnableAutomaticDirectoryCreation && !_dataCollection.IxriNoSettings.SharepointActivated)
                    {
                        var errorMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorAutomaticDirectoryCreationDisabled");
                        PopupControls.ShowValidationErrorPopup(Owner, _dataCollection, errorMessage, false, 0, 0);
                        // set Blob document type             
                        ComboBoxDocumentType.SelectedItem = DocumentType.Blob;
                        e.Handled = true;
                        return;
                    }
                    // make document folder editable
                    TextBoxDocumentFolder.Visibility = Visibility.Visible;
                    LabelDocumentFolder.Visibility = Visibility.Visible;
                }
                else
                {
                    // make document folder invisible
                    TextBoxDocumentFolder.Text = string.Empty;
                    TextBoxDocumentFolder.Visibility = Visibility.Collapsed;
                    LabelDocumentFolder.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void ComboBoxOwnerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Resets the client field, document type and templates to hidden or disabled
                // first, so switching away from ArticleSummary or Process leaves no stale state.
                LabelClient.Visibility = Visibility.Collapsed;
                ComboBoxClient.Visibility = Visibility.Collapsed;
                ComboBoxDocumentType.IsEnabled = false;
                ComboBoxTemplates.IsEnabled = false;
                if ((OwnerType)ComboBoxOwnerType.SelectedItem == OwnerType.ArticleInstance || (OwnerType)ComboBoxOwnerType.SelectedItem == OwnerType.ArticleSummary)
                {
                    // ArticleInstance and ArticleSummary owners are fixed to Blob documents.
                    ComboBoxDocumentType.SelectedItem = DocumentType.Blob;
                    ComboBoxDocumentType.IsEnabled = false;
                    if ((OwnerType)ComboBoxOwnerType.SelectedItem == OwnerType.ArticleSummary)
                    {
                        LabelClient.Visibility = Visibility.Visible;
                        ComboBoxClient.Visibility = Visibility.Visible;
                        // The client list is copied from the collection each time ArticleSummary
                        // is selected.
                        ComboBoxClient.ItemsSource = _dataCollection.Clients.ToList();
                    }
                }
                else if ((OwnerType)ComboBoxOwnerType.SelectedItem == OwnerType.Process)
                {
                    // Only Process owners may choose the document type and templates.
                    ComboBoxDocumentType.IsEnabled = true;
                    ComboBoxTemplates.IsEnabled = true;
                }
                else
                {
                    ComboBoxDocumentType.IsEnabled = false;
                    // Any other owner type is locked to Blob documents.
                    ComboBoxDocumentType.SelectedItem = DocumentType.Blob;
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings this window to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // Brings the owning window back to the front after this one closes.
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when the form is editable (the save button is enabled),
                // the current user wants the question and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // A failed Save keeps the window open so the user can fix the reported
                            // errors; answering No closes the window without saving.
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
                exception.Log(CurrentStorable);
            }
        }
    }
}
