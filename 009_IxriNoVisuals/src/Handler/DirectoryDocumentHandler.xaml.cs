/*
 * Hosts a WPF dialog that creates or edits a document record, which points either at a local file
 * or at a SharePoint file depending on whether a SharepointController was passed in. Both
 * constructors run Initialize, which loads the XAML, translates labels and binds the five
 * commands, and then set the edit mode and either fill or reset the form. The select-file command
 * picks the source file or a new location. Save checks the name, then renames, copies or uploads
 * the file, and finally copies the form values back into the Document. Save is reached from the
 * save button, the apply command and the closing question, and the _saved flag it leads to lets
 * the closing handler skip that question.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for DirectoryDocumentHandler.xaml
    /// </summary>
    public partial class DirectoryDocumentHandler : Window
    {
        /// <summary>
        /// Used in Save and the closing question for translations, the current user's hashcode and
        /// the dialogs' configuration.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// A null value means the document lives on the local file system; every file operation in
        /// this class branches on this.
        /// </summary>
        private SharepointController _sharepointController;

        /// <summary>
        /// Becomes true only after a Save call returns true; Window_Closing reads it through Saved
        /// to decide whether to ask about unsaved changes.
        /// </summary>
        private bool _saved;
        public bool Saved { get { return _saved; } }

        /// <summary>
        /// CreateNew makes Save copy or upload the source file and Edit makes it rename the
        /// existing one; any other value skips both file steps and only updates the document
        /// fields.
        /// </summary>
        private EditMode _editMode;
        public EditMode EditMode { get { return _editMode; } }

        /// <summary>
        /// Either the instance passed in for editing or the one built here for creation; Save
        /// writes the form values into it, and callers read it back through Document.
        /// </summary>
        private Document _document;
        public Document Document { get { return _document; } }

        private IxriNo.Visuals.Controller.ControlTranslator _controlTranslator;

        /// <summary>
        /// In edit mode this is the file the document points to. In create mode it first holds the
        /// folder passed to the constructor, and after a file is picked it holds that picked file's
        /// path, which Save copies or uploads from.
        /// </summary>
        private string _sourceFilePath;
        /// <summary>
        /// The file name as it was when the document was loaded or a file was picked; Save compares
        /// the name box against it to detect a rename.
        /// </summary>
        private string _sourceFileName;

        #region Commands

        /// <summary>
        /// Command that is invoked by the save button.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Command that is invoked by the cancel button.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The command that is invoked by the apply button.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Command that opens a file dialog to select a file.
        /// </summary>
        public RoutedCommand CommandSelectFile = new RoutedCommand();

        /// <summary>
        /// Command that opens the selected file.
        /// </summary>
        public RoutedCommand CommandOpenFile = new RoutedCommand();

        #endregion Commands

        /// <summary>
        /// Constructor for creating new document. Must be Directory or Sharepoint document type.
        /// </summary>
        /// <param name="dataCollection">The data collection to be provided to this handler.</param>
        public DirectoryDocumentHandler(DataCollection dataCollection, string sourceFilePath, SharepointController sharepointController)
        {
            // Must come first: it calls InitializeComponent, so the controls used below exist only
            // after it.
            Initialize(dataCollection);

            _editMode = EditMode.CreateNew;
            _document = new Document();
            _sharepointController = sharepointController;
            // A null controller selects a directory document; any controller selects a SharePoint
            // document.
            if (_sharepointController == null)
                _document.DocumentType = DocumentType.DirectoryDocument;
            else
                _document.DocumentType = DocumentType.SharepointDocument;
            // A new document counts as loaded but neither stored nor changed, and Save leaves
            // HasChanged untouched for it because it is not stored.
            _document.IsLoaded = true;
            _document.HasChanged = false;
            _document.IsStored = false;

            // Apply stays unavailable for a new document, and because CanApply reads this flag
            // Ctrl+S is blocked too, until EnableReadOnlyForm(false) or one of the commentary
            // modes turns it back on.
            ApplyButton.IsEnabled = false;

            // Here the path acts as a folder: the select-file command joins it with the picked
            // file's name to form the target path.
            _sourceFilePath = sourceFilePath;
        }

        /// <summary>
        /// Constructor for handling existing document.
        /// </summary>
        /// <param name="dataCollection">The data collection to be provided to this handler.</param>
        /// <param name="document">The document to be edited.</param>
        /// <param name="editMode">The mode for editing this document.</param>
        public DirectoryDocumentHandler(DataCollection dataCollection, Document document, SharepointController sharepointController, EditMode editMode, string sourceFilePath = null)
        {
            Initialize(dataCollection);

            _editMode = editMode;
            _document = document;

            // The form starts from the stored values, so an unchanged name box means Save performs
            // no rename.
            TextBoxFilePath.Text = _document.FilePath;
            TextBoxName.Text = _document.Filename;
            CheckBoxIsAttachment.IsChecked = _document.IsAttachment;
            NumericAttachmentSortNumber.Value = _document.AttachmentSortNumber;
            TextBoxText.Text = _document.Commentary;

            // Example: with no override and FilePath "C:\Docs\a.pdf", that path is both the one
            // shown and the one treated as the source.
            if (string.IsNullOrEmpty(sourceFilePath))
                _sourceFilePath = _document.FilePath;
            else
                _sourceFilePath = sourceFilePath;
            // Keeping the stored name lets Save treat any later change of the name box as a
            // rename.
            _sourceFileName = _document.Filename;

            _sharepointController = sharepointController;

            RenderForDocumentType(_document.DocumentType);
        }

        /// <summary>
        /// Depending on the type of the document, different controls should be shown.
        /// </summary>
        /// <param name="documentType">The type of the document.</param>
        private void RenderForDocumentType(DocumentType documentType)
        {
            // Blob documents are not tied to a file path, so the path grid is collapsed; all other
            // types leave it as the XAML defines it.
            if (documentType == DocumentType.Blob)
                GridPathStuff.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Bind the command to certain events based on the commands to the buttons.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Each binding attaches a handler to a command on the window, and assigning the
            // command to a button makes a click raise it, so buttons and keyboard gestures share
            // one handler.
            CommandBinding aCommandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(aCommandBinding);
            ButtonSave.Command = CommandSave;

            aCommandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(aCommandBinding);
            ButtonCancel.Command = CommandCancel;

            // Only Apply gets a can-execute handler.
            aCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(aCommandBinding);
            ApplyButton.Command = CommandApply;

            aCommandBinding = new CommandBinding(CommandSelectFile, CommandSelectFile_Executed);
            this.CommandBindings.Add(aCommandBinding);
            ButtonSelectFile.Command = CommandSelectFile;

            aCommandBinding = new CommandBinding(CommandOpenFile, CommandOpenFile_Executed);
            this.CommandBindings.Add(aCommandBinding);
            ButtonViewFile.Command = CommandOpenFile;


            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels;
            // each gesture goes through the same command as its button.
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Single point of truth for checking if a command can be executed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the Apply button's own enabled state, so the constructor and the read-only
            // modes control both the button and the Ctrl+S gesture through one flag.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initializes controls in a safe manner ensuring that anything is properly instantiated.
        /// </summary>
        /// <param name="dataCollection">The data collection to be set.</param>
        private void Initialize(DataCollection dataCollection)
        {
            // Builds the XAML controls; every later line here and in the constructors touches
            // them.
            this.InitializeComponent();

            _dataCollection = dataCollection;

            // Runs before the translator is created and the controls are translated, so the labels
            // are set after the culture is in place.
            IxriNo.Visuals.Controller.CultureControls.InitializeCulture(dataCollection);

            _controlTranslator = IxriNo.Visuals.Controller.ControlTranslator.Instance(dataCollection);
            TranslateControls();

            // Commands are bound last, once every button they attach to exists.
            HandleCommandBindings();
        }

        /// <summary>
        /// Enables read only form but leaves the commentary field editable.
        /// </summary>
        public void EnableCommentaryOnlyMode()
        {
            // No message is passed, so the info notice is collapsed; IsReadOnly stays true even
            // though the comment field and both save buttons become usable again.
            EnableReadOnlyForm(true);
            TextBoxText.IsReadOnly = false;
            ButtonSave.IsEnabled = true;
            ApplyButton.IsEnabled = true;
        }

        /// <summary>
        /// Enable read only form but leaves commentary and name fields editable.
        /// </summary>
        public void EnableCommentaryAndNameOnlyMode()
        {
            // Builds on the commentary mode, so Save and Apply are already enabled and only the
            // name box is opened up in addition.
            EnableCommentaryOnlyMode();
            TextBoxName.IsReadOnly = false;
        }

        /// <summary>
        /// Set only by EnableReadOnlyForm; the commentary modes leave it true.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Sets the form to read only and shows the given notice, if any.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice appears only when the form is read-only and a non-empty message is given;
            // switching back to editable always hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Collapsed;
            // Save and Apply follow the read-only flag, so a read-only form cannot be saved, and
            // Window_Closing then skips its save question because ButtonSave is disabled.
            ButtonSelectFile.IsEnabled = !isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxText.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates the controls on this handler.
        /// </summary>
        private void TranslateControls()
        {
            // Each control is paired with a translation key; the select and view buttons get no
            // key here.
            _controlTranslator.TranslateWindow(this, "TitleDocumentHandler");

            _controlTranslator.TranslateLabel(LabelFilePath, "FormFilePath");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelIsAttachment, "FormIsAttachment");
            _controlTranslator.TranslateLabel(LabelAttachmentSortNumber, "FormAttachmentSortNumber");
            _controlTranslator.TranslateLabel(LabelCommentary, "FormComment");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Validates the form on input errors a user can make.
        /// </summary>
        /// <param name="errorMessage">The error message to be filled on validation errors.</param>
        /// <returns>True if the form is valid, false if not.</returns>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;

            StringBuilder aStringBulder = new StringBuilder();

            // This is the only rule: the name must not be empty. A name made only of spaces
            // passes.
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;
                aStringBulder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }
            // The ref argument is always overwritten, with an empty string when nothing failed or
            // with one translated line per failed rule.
            errorMessage = aStringBulder.ToString();
            return formIsValid;
        }

        /// <summary>
        /// Saves the form and closes it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Set before Close so that Window_Closing, which Close raises, sees Saved and
                    // does not ask again.
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those escaping Save's own retries, are logged and the
                // window stays open.
                ex.Log();
            }
        }

        /// <summary>
        /// Validates the name, performs the file step that the edit mode and storage require, then
        /// copies the form into _document. Returns false on invalid input, a declined overwrite or
        /// a handled error, and returns true otherwise.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;

            // For the purposes to prevent malformed and erroneous data, the form is created out if two parts: Validation and saving itself.
            // This prevents creating crippled data in the database and manages all potential mistakes a user can make when filling out the form.
            if (FormIsValid(ref errorMessage))
            {
                if (_editMode == EditMode.Edit)
                {
                    // A rename happens only when the name box differs from the loaded name and the
                    // document is not a blob; otherwise the shown path is kept.
                    if (_sourceFileName != TextBoxName.Text && _document.DocumentType != DocumentType.Blob)
                    {
                        string betweenPath = TextBoxFilePath.Text;
                        string destinationPath = "";
                        if (_sharepointController == null)
                        {
                            // Example: path "C:\Docs\a.pdf" with name "b.pdf" gives
                            // "C:\Docs\b.pdf". File.Move throws if the target exists, and that
                            // exception leaves Save and reaches the caller's catch.
                            destinationPath = Path.Combine(Path.GetDirectoryName(TextBoxFilePath.Text), TextBoxName.Text);
                            File.Move(betweenPath, destinationPath);
                        }
                        else
                        {
                            // For a blocked document the remote file is not touched, and only the
                            // new path is computed in the else branch.
                            if (!Document.Block && _editMode != EditMode.CreateNew)
                            {
                                try
                                {
                                    // The first call passes false for overwrite; an
                                    // OperationCanceledException leads to a question about
                                    // overwriting.
                                    destinationPath = _sharepointController.RenameFile(betweenPath, TextBoxName.Text, false);
                                }
                                catch (OperationCanceledException oce)
                                {
                                    string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridOverwrite") + "?";
                                    if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, oce.Message + "\n\n" + message, message) == MessageBoxResult.OK)
                                    {
                                        // If the user confirms, the rename is retried with
                                        // overwrite set to true; an exception from this retry is
                                        // not caught here and reaches the caller's catch.
                                        destinationPath = _sharepointController.RenameFile(betweenPath, TextBoxName.Text, true);
                                    }
                                    else
                                        return false;
                                }
                                catch (Exception ex)
                                {
                                    IxriNo.Visuals.Controller.PopupControls.OkDialogue(this, _dataCollection.Configuration, ex.Message, "Error");
                                    return false;
                                }
                            }
                            else
                            {
                                // The parent folder of the current path is joined with the new
                                // name, without any remote call.
                                destinationPath = SharepointController.GetParentFolderFromPath(betweenPath);
                                destinationPath = SharepointController.CombinePaths(destinationPath, TextBoxName.Text);
                            }
                        }
                        // The new path goes back into the box so the document fields below pick it
                        // up.
                        TextBoxFilePath.Text = destinationPath;
                    }
                }
                else if (_editMode == EditMode.CreateNew)
                {
                    if (_sharepointController == null)
                    {
                        try
                        {
                            // Create a copy of the original file.
                            FileInfo originalFileInfo = new FileInfo(TextBoxFilePath.Text);
                            // The copy target is the folder of the shown path plus the name box.
                            // Example: source "D:\In\scan.pdf", shown path "C:\Docs\scan.pdf" and
                            // name "x.pdf" copy to "C:\Docs\x.pdf", and that path is then shown.
                            // When the target already equals the source, nothing is copied.
                            if (_sourceFilePath != Path.Combine(originalFileInfo.DirectoryName, TextBoxName.Text))
                            {
                                File.Copy(_sourceFilePath, Path.Combine(originalFileInfo.DirectoryName, TextBoxName.Text));
                                TextBoxFilePath.Text = Path.Combine(originalFileInfo.DirectoryName, TextBoxName.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure of the first copy, such as an existing target file,
                            // leads to the overwrite question; on OK the copy is retried with
                            // overwrite set to true.
                            string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridOverwrite") + "?";
                            if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, ex.Message + "\n\n" + message, message) == MessageBoxResult.OK)
                            {
                                TextBoxFilePath.Text = Path.Combine(Path.GetDirectoryName(TextBoxFilePath.Text), TextBoxName.Text);
                                File.Copy(_sourceFilePath, TextBoxFilePath.Text, true);
                            }
                            else
                                return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // A loading indicator stays visible during the upload; every exit path
                            // stops it, with the finally block as the last stop.
                            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);

                            // Build the destination path with the new name.
                            if (_sourceFileName != TextBoxName.Text)
                            {
                                string destinationFilePath = TextBoxFilePath.Text;
                                destinationFilePath = SharepointController.GetParentFolderFromPath(destinationFilePath);
                                destinationFilePath = SharepointController.CombinePaths(destinationFilePath, TextBoxName.Text);
                                TextBoxFilePath.Text = destinationFilePath;
                            }
                            // Uploads the local source file into the parent folder of the target
                            // path under the name in the box, without overwriting.
                            _sharepointController.UploadFile(_sourceFilePath, SharepointController.GetParentFolderFromPath(TextBoxFilePath.Text), TextBoxName.Text, false);
                        }
                        catch (OperationCanceledException oce)
                        {
                            // The indicator is hidden while the question is shown and is shown
                            // again for the retry with overwrite set to true; an exception from
                            // that retry leaves Save after the finally block runs.
                            IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(false, null);
                            string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridOverwrite") + "?";
                            if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, oce.Message + "\n\n" + message, message) == MessageBoxResult.OK)
                            {
                                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                                _sharepointController.UploadFile(_sourceFilePath, SharepointController.GetParentFolderFromPath(TextBoxFilePath.Text), TextBoxName.Text, true);
                            }
                            else
                                return false;
                        }
                        catch (Exception ex)
                        {
                            IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(false, null);
                            IxriNo.Visuals.Controller.PopupControls.OkDialogue(this, _dataCollection.Configuration, ex.Message, "Error");
                            return false;
                        }
                        finally
                        {
                            IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(false, null);
                        }
                    }

                }

                // now prepare the document.
                _document.FilePath = TextBoxFilePath.Text;
                // Fields are copied from the form after the file steps, so they hold the renamed,
                // copied or uploaded path and name.
                _document.Filename = TextBoxName.Text;
                // An unset check box counts as not an attachment.
                _document.IsAttachment = CheckBoxIsAttachment.IsChecked.GetValueOrDefault();
                _document.AttachmentSortNumber = NumericAttachmentSortNumber.Value;
                _document.Commentary = TextBoxText.Text;

                // The creator is recorded only on creation, while the last modifier is written on
                // every successful save, including Apply.
                if (_editMode == EditMode.CreateNew)
                    _document.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _document.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // Only stored documents being edited get HasChanged set; new documents keep the
                // IsStored false and HasChanged false values from the constructor.
                if (_editMode == EditMode.Edit && _document.IsStored == true)
                    _document.HasChanged = true;


                // no errors so far, so mark as saved.
                saved = true;
            }
            else
            {
                // The popup shows the collected messages, and Save returns false so the window
                // stays open.
                IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return saved;
        }

        /// <summary>
        /// Cancels the form and closes it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing still raises Window_Closing, which may ask to save and can cancel the
                // close.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves without closing, so the window stays open for further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                    _saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edit mode picks a new location for the existing file with a save dialog; create mode
        /// picks the source file with an open dialog.
        /// </summary>
        private void CommandSelectFile_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_editMode == EditMode.Edit)
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();

                    // For SharePoint the dialog starts without a folder or name, because the box
                    // holds a remote path.
                    if (!string.IsNullOrEmpty(TextBoxFilePath.Text) && _sharepointController == null)
                    {
                        saveFileDialog.InitialDirectory = Path.GetDirectoryName(TextBoxFilePath.Text);
                        saveFileDialog.FileName = Path.GetFileName(TextBoxFilePath.Text);
                    }

                    if (saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        // Choosing the current source path again changes nothing.
                        if (_sourceFilePath != saveFileDialog.FileName)
                        {
                            if (_sharepointController == null)
                            {

                                // The local file is moved only if it exists; the boxes take the
                                // chosen path and name in either case.
                                if (File.Exists(TextBoxFilePath.Text))
                                    File.Move(TextBoxFilePath.Text, saveFileDialog.FileName);
                                TextBoxFilePath.Text = saveFileDialog.FileName;
                                TextBoxName.Text = Path.GetFileName(saveFileDialog.FileName);
                            }
                            else
                            {
                                try
                                {
                                    IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                                    // The remote file is deleted before the chosen local file is
                                    // uploaded to the same parent folder under its own name; if
                                    // either step throws, the error is logged and the boxes keep
                                    // their old values.
                                    _sharepointController.DeleteFile(TextBoxFilePath.Text);
                                    _sharepointController.UploadFile(saveFileDialog.FileName, SharepointController.GetParentFolderFromPath(TextBoxFilePath.Text), Path.GetFileName(saveFileDialog.FileName), false);
                                    TextBoxFilePath.Text = SharepointController.CombinePaths(SharepointController.GetParentFolderFromPath(TextBoxFilePath.Text), Path.GetFileName(saveFileDialog.FileName));
                                    TextBoxName.Text = Path.GetFileName(saveFileDialog.FileName);
                                }
                                catch (Exception ex)
                                {
                                    ex.Log();
                                }
                                finally
                                {
                                    IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(false, null);
                                }
                            }
                        }
                    }
                }
                else if (_editMode == EditMode.CreateNew)
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    if (!string.IsNullOrEmpty(_sourceFilePath) && _sharepointController == null)
                    {
                        // For local documents, the folder passed to the constructor becomes the
                        // dialog's starting folder.
                        openFileDialog.InitialDirectory = _sourceFilePath;
                    }

                    if (openFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        try
                        {
                            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                            var newSourceFilePath = openFileDialog.FileName;
                            string textBoxFilePath;
                            if (_sharepointController == null)
                            {
                                // The target is the constructor's folder plus the picked file's
                                // name; for example, folder "C:\Docs" and picked "D:\In\scan.pdf"
                                // give "C:\Docs\scan.pdf".
                                textBoxFilePath = Path.Combine(_sourceFilePath, Path.GetFileName(openFileDialog.FileName));
                            }
                            else
                            {
                                textBoxFilePath = SharepointController.CombinePaths(_sourceFilePath, Path.GetFileName(openFileDialog.FileName));
                            }
                            // From here on _sourceFilePath is the picked file, which Save copies
                            // or uploads from, and both name fields start as the picked name.
                            _sourceFilePath = newSourceFilePath;
                            TextBoxFilePath.Text = textBoxFilePath;
                            _sourceFileName = Path.GetFileName(openFileDialog.FileName);
                            TextBoxName.Text = _sourceFileName;
                        }
                        catch (Exception ex)
                        {
                            ex.Log();
                        }
                        finally
                        {
                            IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(false, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandOpenFile_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty path does nothing.
                if (!string.IsNullOrEmpty(TextBoxFilePath.Text))
                {
                    if (_sharepointController == null)
                    {
                        // Local files open in their default application, and remote files are
                        // handed to the controller.
                        IxriNo.DataWarehouse.Controller.FileController.OpenFileByDefaultApplication(TextBoxFilePath.Text);
                    }
                    else
                        _sharepointController.OpenFile(TextBoxFilePath.Text);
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
                // Hides any splash screen still showing while the window opened and brings this
                // window to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true, null);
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
                // Returns focus to the owner window, if one was set.
                if (this.Owner != null)
                    this.Owner.Activate();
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
                // The question appears only while saving is possible, the user setting asks for it
                // and nothing has been saved yet; that setting is read from
                // DataCollection.CurrentInstance rather than from _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false)
                {
                    var result = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        // Yes saves and closes, and a failed save cancels the close; No closes
                        // without saving; Cancel keeps the window open.
                        if (Save())
                            _saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
