/*
 * Lets the user attach, view, download and remove one document, stored as a blob, as a file in a
 * local folder, or as a SharePoint document. A file picked in the dialog or dropped on the control
 * goes through HandleNewFile. That method either creates a blob document directly or opens a
 * DirectoryDocumentHandler dialog to save it, and the result becomes SelectedDocument. The setter
 * of SelectedDocument updates the file name box, takes over the document's type and raises
 * SelectedDocumentChanged. Initialize must run before any button is used, because it sets the
 * shared data collection and wires the commands to the buttons.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataFormats = System.Windows.Forms.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.MessageBox;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für SingleDocumentUserControl.xaml
    /// </summary>
    public partial class SingleDocumentUserControl : UserControl, IReadOnlyUserControl
    {
        /// <summary>
        /// Public delegate field rather than an event; HandleNewFile invokes it with null event
        /// args after each attempt to attach a file.
        /// </summary>
        public SelectionChangedEventHandler SelectionChanged;
        /// <summary>
        /// Raised on every assignment to SelectedDocument, including assignments of null after a
        /// delete.
        /// </summary>
        public event EventHandler SelectedDocumentChanged;

        #region privat Members

        DataCollection _dataCollection;
        /// <summary>
        /// Owner window for the popups and for the DirectoryDocumentHandler dialogs opened from
        /// this control.
        /// </summary>
        Window _owner;
        /// <summary>
        /// Passed to FileController.CreateDocument when a blob document is created.
        /// </summary>
        OwnerType _ownerType;
        Document _selectedDocument;
        string _documentFolderPath;
        SharepointController _sharepointController;
        bool _isReadOnly;
        #endregion

        #region Properties
        public string Filter { get; set; }
        public FileNamePatternHandler FileNamePattern { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// Assigning a document also switches DocumentType to that document's type, so a later
        /// replacement file is handled the same way as the current one.
        /// </summary>
        public Document SelectedDocument
        {
            get { return _selectedDocument; }
            set
            {
                _selectedDocument = value;
                if (_selectedDocument != null)
                {
                    TextBoxFilename.Text = _selectedDocument.Filename;
                    DocumentType = _selectedDocument.DocumentType;
                }
                else
                {
                    // DocumentType is left unchanged on null, so the next file added keeps the
                    // type last in use.
                    TextBoxFilename.Text = string.Empty;
                }
                SelectedDocumentChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Holds the first stored document removed through DeleteExistingDocument; later deletions
        /// do not overwrite it while it is set.
        /// </summary>
        public Document RemovedDocument { get; set; }
        public DocumentType DocumentType { get; set; }
        public string DocumentFolderPath { get => _documentFolderPath; set => _documentFolderPath = value; }
        public SharepointController SharepointController
        {
            get => _sharepointController; set
            {
                // A controller is kept only if it is logged in; anything else, including a
                // logged-out controller, clears it. Accepting one forces DocumentType to
                // SharepointDocument, whether this happens before or after Initialize.
                if(value is not null && value.IsLoggedIn)
                {
                    _sharepointController = value;
                    DocumentType = DocumentType.SharepointDocument;
                }
                else
                {
                    _sharepointController = null;
                }
            }
        }
        public bool IsReadOnly
        {
            get => _isReadOnly; set
            {
                // Only Select and Delete are disabled; View and Download stay usable in read-only
                // mode.
                ButtonDelete.IsEnabled = !value;
                ButtonSelect.IsEnabled = !value;
                _isReadOnly = value;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is bound to its button in HandleCommandBindings; Delete, View and Download
        /// get CanDo as their can-execute check.
        /// </summary>
        public RoutedCommand CommandSelectDocument = new RoutedCommand();
        public RoutedCommand CommandDeleteDocument = new RoutedCommand();
        public RoutedCommand CommandViewDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();

        #endregion

        /// <summary>
        /// Initializes a new instance of the SingleDocumentUserControl.
        /// </summary>
        public SingleDocumentUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        /// <param name="dataCollection">Informations</param>
        public void Initialize(DataCollection dataCollection, Window owner, OwnerType ownerType, DocumentType documentType = null)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _ownerType = ownerType;
            // If no type is passed, a controller already set selects SharepointDocument and
            // otherwise Blob. An explicit type always wins, even when a SharePoint controller is
            // present.
            if(documentType == null && SharepointController is not null)
            {
                DocumentType = DocumentType.SharepointDocument;
            }
            else if(documentType == null)
            {
                DocumentType = DocumentType.Blob;
            }
            else
            {
                DocumentType = documentType;
            }
            
            // Runs after the fields are set, because TranslateControls reads _dataCollection.
            HandleCommandBindings();
            TranslateControls();
        }

        private void HandleCommandBindings()
        {
            // Select has no can-execute handler, so it stays executable without a selected
            // document.
            var bindingButtonSelect = new CommandBinding(CommandSelectDocument, ButtonSelect_Click);
            CommandBindings.Add(bindingButtonSelect);
            ButtonSelect.Command = CommandSelectDocument;

            var customFinceBindingButtonDelete = new CommandBinding(CommandDeleteDocument, ButtonDelete_Click, CanDo);
            CommandBindings.Add(customFinceBindingButtonDelete);
            ButtonDelete.Command = CommandDeleteDocument;

            var customFinceBindingButtonView = new CommandBinding(CommandViewDocument, ButtonView_Click, CanDo);
            CommandBindings.Add(customFinceBindingButtonView);
            ButtonView.Command = CommandViewDocument;

            var customFinceBindingButtonDownload = new CommandBinding(CommandDownloadDocument, ButtonDownload_Click, CanDo);
            CommandBindings.Add(customFinceBindingButtonDownload);
            ButtonDownload.Command = CommandDownloadDocument;
        }

        private void CanDo(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete, View and Download are executable only while a document is selected.
            e.CanExecute = _selectedDocument is not null;
        }

        private void TranslateControls()
        {
            // Sets the culture before the translator fetches the tooltip texts.
            CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateToolTipOfButton(ButtonSelect, "ToolTipSelectDocument");
            controlTranslator.TranslateToolTipOfButton(ButtonDelete, "ToolTipDeleteDocument");
            controlTranslator.TranslateToolTipOfButton(ButtonView, "ToolTipViewDocument");
            controlTranslator.TranslateToolTipOfButton(ButtonDownload, "ToolTipDownloadDocument");
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The replace prompt appears only when a document is already selected and no
                // SharePoint controller is set. If the user cancels it, DeleteExistingDocument
                // returns false and no file dialog opens.
                if(SelectedDocument is null
                    || SharepointController is not null
                    || DeleteExistingDocument(_dataCollection.Configuration.TranslationCollection.GetTranslation("MessageExistingDocumentWillBeDeleted")))
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    // An empty Filter leaves the dialog's default and shows all files.
                    if (!string.IsNullOrEmpty(Filter))
                    {
                        openFileDialog.Filter = Filter;
                    }
                    DialogResult result = openFileDialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        string sourceFilePathAndName = openFileDialog.FileName;
                        HandleNewFile(sourceFilePathAndName);
                    }
                }
            }
            catch(Exception exception)
            {
                // Any failure while picking or adding the file is shown to the user as a read
                // error and logged.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                exception.Log();
            }
        }
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The return value is not needed here; cancelling the dialog just leaves the
                // document in place.
                DeleteExistingDocument();
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns true when nothing is selected or the user confirms the deletion, and false only
        /// when the user cancels. The optional message is passed to the confirmation dialog.
        /// </summary>
        private bool DeleteExistingDocument(string message = null)
        {
            bool result = true;
            if(SelectedDocument != null)
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Document.DisplayName, message) == MessageBoxResult.OK)
                {
                    // Only documents already persisted are recorded in RemovedDocument; unsaved
                    // ones are simply dropped.
                    if (SelectedDocument.IsStored)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        try
                        {
                            if(RemovedDocument == null)
                            {
                                RemovedDocument = SelectedDocument;
                            }
                        }
                        catch (Exception exception)
                        {
                            exception.Log();
                        }
                        finally
                        {
                            SplashScreenFactory.StopSplashScreen();
                        }
                    }
                    // Also deletes the document's local file if its path points to an existing
                    // file, for example a file in the document folder.
                    if(!string.IsNullOrEmpty(SelectedDocument.FilePath) && File.Exists(SelectedDocument.FilePath))
                    {
                        File.Delete(SelectedDocument.FilePath);
                    }
                    // Clearing the selection empties the file name box and raises
                    // SelectedDocumentChanged.
                    SelectedDocument = null;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(SelectedDocument != null)
                {
                    // SharePoint documents open in a read-only DirectoryDocumentHandler when a
                    // controller is available. If the dialog reports Saved, its document is marked
                    // as changed and replaces the selection.
                    if(SelectedDocument.DocumentType == DocumentType.SharepointDocument
                        && SharepointController != null)
                    {
                        var window = new DirectoryDocumentHandler(_dataCollection, SelectedDocument, SharepointController, EditMode.ReadOnly);
                        window.Owner = _owner;
                        window.ShowDialog();
                        if (window.Saved)
                        {
                            window.Document.HasChanged = true;
                            SelectedDocument = window.Document;
                        }
                    }
                    else if (string.IsNullOrEmpty(DocumentFolderPath))
                    {
                        // Without a folder path the content is loaded and opened from a temporary
                        // copy.
                        SelectedDocument.LoadFile(false);
                        GeneralHandlerController.SaveFileToTemporaryFolderAndOpen(_dataCollection, SelectedDocument);
                    }
                    else
                    {
                        // With a folder path the file at FilePath is opened through the shell, so
                        // the system's default application for its type is used.
                        Process.Start(new ProcessStartInfo(SelectedDocument.FilePath) { UseShellExecute = true });
                    }
                }
            }
            catch(Exception exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                exception.Log();
            }
        }

        private void ButtonDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(SelectedDocument != null)
                {
                    // The content is loaded before it is written to a location on the hard drive.
                    SelectedDocument.LoadFile(false);
                    GeneralHandlerController.SaveFileToHarddrive(_dataCollection, SelectedDocument, false);
                }
            }
            catch(Exception exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                exception.Log();
            }
        }
        /// <summary>
        /// Leaves ButtonSelect and AllowDrop unchanged, so adding a file still depends on
        /// EnableButtons or IsReadOnly.
        /// </summary>
        public void ValidateControls(bool enabled)
        {
            TextBoxFilename.IsEnabled = enabled;
            ButtonDelete.IsEnabled = enabled;
            ButtonView.IsEnabled = enabled;
            ButtonDownload.IsEnabled = enabled;
        }

        public void EnableButtons(bool enableButtonSelect, bool enableButtonDelete, bool enableButtonView, bool enableButtonDownload)
        {
            ButtonSelect.IsEnabled = enableButtonSelect;
            ButtonDelete.IsEnabled = enableButtonDelete;
            ButtonView.IsEnabled = enableButtonView;
            ButtonDownload.IsEnabled = enableButtonDownload;
            // Dropping files is allowed exactly when selecting files is, and Grid_Drop checks
            // ButtonSelect.IsEnabled as well.
            if(enableButtonSelect)
            {
                AllowDrop = true;
            }
            else
            {
                AllowDrop = false;
            }
        }

        #region DragnDrop
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if(ButtonSelect.IsEnabled)
                {
                    // && binds tighter than ||, so only a Blob control with a selected document
                    // and no SharePoint controller asks to delete the existing document. A
                    // DirectoryDocument control with a selection gets no prompt and goes on to
                    // HandleNewFile.
                    if(SelectedDocument == null
                        || SharepointController != null
                        || DocumentType == DocumentType.DirectoryDocument
                        || DocumentType == DocumentType.Blob && DeleteExistingDocument(_dataCollection.Configuration.TranslationCollection.GetTranslation("MessageExistingDocumentWillBeDeleted")))
                    {
                        if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, true))
                        {
                            // Only the first dropped file is used; any further files are ignored.
                            string[] array = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);
                            HandleNewFile(array[0]);
                        }
                        else if (e.Data.GetDataPresent("FileGroupDescriptorW"))
                        {
                            // Virtual files carry a name in FileGroupDescriptorW and their content
                            // as streams in FileContents. The first stream is written to a
                            // temporary file named after the first descriptor, then handled like a
                            // normal file.
                            OutlookDataObject outlookDataObject = new OutlookDataObject(e.Data);
                            string[] array = (string[])outlookDataObject.GetData("FileGroupDescriptorW");
                            MemoryStream[] array2 = (MemoryStream[])outlookDataObject.GetData("FileContents");
                            string tempFileName = TempFileController.GetTempFileName(array[0]);
                            using (FileStream destination = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                            {
                                array2[0].CopyTo(destination);
                            }
                            HandleNewFile(tempFileName);
                        }
                    }
                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxFilename_PreviewDragOver(object sender, DragEventArgs e)
        {
            try
            {
                // Marking the drag as handled keeps the text box's own drag handling from taking
                // the drag, so the drop can reach Grid_Drop.
                e.Handled = true;
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }

        private void HandleNewFile(string sourceFilePathAndName)
        {
            // Directory documents need a target folder; without one the user sees an error, and
            // SelectionChanged is not invoked.
            if(DocumentType == DocumentType.DirectoryDocument && string.IsNullOrEmpty(DocumentFolderPath))
            {
                string errorMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDirectoryDocumentsPath");
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage);
                return;
            }

            FileInfo fileInfo = new FileInfo(sourceFilePathAndName);
            if(DocumentType == DocumentType.Blob)
            {
                // 5242880 is 5 × 1024 × 1024 bytes. A blob of that size or larger is rejected with
                // the 5 MB message and the selection stays as it was.
                if (fileInfo.Length < 5242880L)
                {
                    SelectedDocument = FileController.CreateDocument(_ownerType, _dataCollection.Configuration, _dataCollection.Client, sourceFilePathAndName, FileNamePattern);
                    // New blob documents are stamped with the current user as creator.
                    SelectedDocument.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                }
            }
            else
            {
                Document document = new Document();
                string fileName = fileInfo.Name;

                // The pattern has priority over Filename. Filename keeps the source file's
                // extension, so Filename "Contract" with source "scan.pdf" gives "Contract.pdf".
                // With neither set, the source name is kept.
                if (FileNamePattern != null)
                {
                    fileName = FileNamePattern(fileName);
                }
                else if (!string.IsNullOrEmpty(Filename))
                {
                    fileName = Filename + fileInfo.Extension;
                }

                string newFilePathAndName = string.Empty;
                if (DocumentType == DocumentType.DirectoryDocument)
                {
                    document.DocumentType = DocumentType.DirectoryDocument;
                    // Creates the folder if it is missing before the target path is built.
                    Directory.CreateDirectory(DocumentFolderPath);
                    newFilePathAndName = System.IO.Path.Combine(DocumentFolderPath, fileName);
                }
                else if (DocumentType == DocumentType.SharepointDocument)
                {
                    document.DocumentType = DocumentType.SharepointDocument;
                    newFilePathAndName = SharepointController.CombinePaths(DocumentFolderPath, fileName);

                }
                document.FilePath = newFilePathAndName;
                document.Filename = fileName;
                // The new document counts as loaded, unchanged and not yet stored until the dialog
                // saves it.
                document.IsLoaded = true;
                document.HasChanged = false;
                document.IsStored = false;
                // The dialog gets the source path and decides whether the file is saved; only a
                // Saved result replaces the selection.
                DirectoryDocumentHandler window = new DirectoryDocumentHandler(_dataCollection, document, SharepointController, EditMode.New, sourceFilePathAndName);
                window.Owner = _owner;
                window.ShowDialog();

                if (window.Saved)
                {
                    SelectedDocument = window.Document;
                }
            }
            // Invoked whether or not a document was created, including after the size error.
            SelectionChanged?.Invoke(this, null);
        }
        #endregion
    }
}
