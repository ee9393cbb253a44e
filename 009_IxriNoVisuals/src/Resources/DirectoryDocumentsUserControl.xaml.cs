/*
 * Shows the files and subfolders of one folder in a grid, either a local directory or a SharePoint
 * folder, and lets the user navigate, open, edit, create, drop and delete entries. Callers first
 * call Initialize, which wires translations, command bindings, the context menu and grid columns,
 * and then give it SourceDocuments, a Storable or a SelectedPath. RefreshPathContent is the one
 * place that rebuilds the grid: it resolves the folder, merges caller documents, pending edits and
 * the folder listing into _temporaryDocuments, and marks entries whose file is missing. Every
 * command handler ends by calling it again, and becoming visible triggers it too. Deleted stored
 * documents are gathered in RemovedDocuments, and Documents returns pending entries, for the owner
 * to read back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for DirectoryDocumentsUserControl.xaml
    /// </summary>
    public partial class DirectoryDocumentsUserControl : IReadOnlyUserControl
    {
        public const string DATAGRID_TEMPLATE_COLUMN_DOCUMENT_TYPE = "DataGridTemplateColumnDocumentType";

        /// <summary>
        /// Supplies configuration, settings and translations to every method, so Initialize must
        /// run before any other member is used.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;

        private bool _webBrowserEnabled;
        /// <summary>
        /// Folder whose content is currently shown, as a local path or a SharePoint path; it is
        /// overwritten by each RefreshPathContent call even when the folder turns out to be
        /// invalid.
        /// </summary>
        private string _pathExtention;

        /// <summary>
        /// Used only to derive a default folder from its root folder when no path is known yet.
        /// </summary>
        private IStorableBase _storable = null;

        public IStorableBase Storable
        {
            set { _storable = value; }
        }

        private string _selectedPath;

        /// <summary>
        /// Root folder chosen by the user or the caller; back navigation stops once the current
        /// folder is no longer longer than this path.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
            }
        }

        private string _filePath;
        private bool _enableSelectButton;
        private DirectoryDocumentContextMenu _contextMenu;
        private bool _isSideBar;
        /// <summary>
        /// Filename of the selected row, remembered across a refresh so the same entry can be
        /// selected again after the list is rebuilt.
        /// </summary>
        private string _selectedItem;
        /// <summary>
        /// Rows bound to the grid; besides the folder listing it also holds added or edited
        /// documents, which survive a refresh through the Documents snapshot.
        /// </summary>
        private List<Document> _temporaryDocuments;

        /// <summary>
        /// Documents handed in by the caller; RefreshPathContent stores its documents argument back
        /// here, so later refreshes reuse it.
        /// </summary>
        public List<Document> SourceDocuments { get; set; }

        public SharepointController SharepointController { get; set; }

        /// <summary>
        /// Maps command names to commands so the context menu builder can attach the same commands
        /// the toolbar buttons use.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNavigateBack = new RoutedCommand();
        public RoutedCommand CommandNavigateForth = new RoutedCommand();
        public RoutedCommand CommandSelectPath = new RoutedCommand();
        public RoutedCommand CommandOpenInBrowser = new RoutedCommand();
        public RoutedCommand CommandOpenInFileExplorer = new RoutedCommand();
        public RoutedCommand CommandRefreshPath = new RoutedCommand();
        public RoutedCommand CommandNewDirectoryDocument = new RoutedCommand();
        public RoutedCommand CommandNewFolder = new RoutedCommand();
        public RoutedCommand CommandOpenDocument = new RoutedCommand();
        public RoutedCommand CommandEditDocument = new RoutedCommand();
        public RoutedCommand CommandDeleteDocument = new RoutedCommand();

        /// <summary>
        /// Context menus built by this control, kept so CleanUpGarbage can detach their commands.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        /// <summary>
        /// Binds each command to its Executed and CanExecute handler on this control, registers it
        /// by name, then builds the grid's context menu from that registry and assigns the commands
        /// to the toolbar buttons. The context menu must be built after all TryAdd calls, because
        /// it receives the filled dictionary; TryAdd leaves an existing entry in place when a name
        /// is already registered.
        /// </summary>
        private void HandleCommandBindings()
        {
            var cbNavigateBack = new CommandBinding(CommandNavigateBack, CommandNavigateBack_Executed, CanNavigateBack);
            CommandBindings.Add(cbNavigateBack);
            _commandCollection.TryAdd("CommandNavigateBack", CommandNavigateBack);

            var cbSelectPath = new CommandBinding(CommandSelectPath, CommandSelectPath_Executed, CanSelectPath);
            CommandBindings.Add(cbSelectPath);
            _commandCollection.TryAdd("CommandSelectPath", CommandSelectPath);

            var cbOpenInBrowser = new CommandBinding(CommandOpenInBrowser, CommandOpenInBrowser_Executed, CanOpenInBrowser);
            CommandBindings.Add(cbOpenInBrowser);
            _commandCollection.TryAdd("CommandOpenInBrowser", CommandOpenInBrowser);

            var cbOpenInFileExplorer = new CommandBinding(CommandOpenInFileExplorer, CommandOpenInFileExplorer_Executed, CanOpenInFileExplorer);
            CommandBindings.Add(cbOpenInFileExplorer);
            _commandCollection.TryAdd("CommandOpenInFileExplorer", CommandOpenInFileExplorer);

            // No CanExecute handler is given, so WPF treats refresh as always executable.
            var cbRefreshPath = new CommandBinding(CommandRefreshPath, CommandRefreshPath_Executed);
            CommandBindings.Add(cbRefreshPath);
            _commandCollection.TryAdd("CommandRefreshPath", CommandRefreshPath);

            var cbNewDirectoryDocument = new CommandBinding(CommandNewDirectoryDocument, CommandNewDirectoryDocument_Executed, CanCreateDocumentFolder);
            CommandBindings.Add(cbNewDirectoryDocument);
            _commandCollection.TryAdd("CommandNewDirectoryDocument", CommandNewDirectoryDocument);

            var cbNewFolder = new CommandBinding(CommandNewFolder, CommandNewFolder_Executed, CanCreateDocumentFolder);
            CommandBindings.Add(cbNewFolder);
            _commandCollection.TryAdd("CommandNewFolder", CommandNewFolder);

            var cbOpenDocument = new CommandBinding(CommandOpenDocument, CommandOpenDocument_Executed, CanOpenDocument);
            CommandBindings.Add(cbOpenDocument);
            _commandCollection.TryAdd("CommandOpenDocument", CommandOpenDocument);

            var cbEditDocument = new CommandBinding(CommandEditDocument, CommandEditDocument_Executed, CanEditDocument);
            CommandBindings.Add(cbEditDocument);
            _commandCollection.TryAdd("CommandEditDocument", CommandEditDocument);

            var cbDeleteDocument = new CommandBinding(CommandDeleteDocument, CommandDeleteDocument_Executed, CanDeleteDocument);
            CommandBindings.Add(cbDeleteDocument);
            _commandCollection.TryAdd("CommandDeleteDocument", CommandDeleteDocument);
            
            // Context menu is created from the finished command registry, so its items enable and
            // disable through the same CanExecute handlers as the buttons.
            _contextMenu = new DirectoryDocumentContextMenu(_dataCollection, _commandCollection);
            var contextMenu = _contextMenu.GetContextMenuDirectoryDocumentsTab(this);
            _contextMenus.Add(contextMenu);
            
            
            DataGridBrowser.ContextMenu = contextMenu;

            // Binding commands to buttons makes each button's enabled state follow the CanExecute
            // handler registered above.
            ButtonNavigateBack.Command = CommandNavigateBack;
            ButtonSelectFilePath.Command = CommandSelectPath;
            ButtonOpenInBrowser.Command = CommandOpenInBrowser;
            ButtonOpenInFileExplorer.Command = CommandOpenInFileExplorer;
            ButtonResetFilePath.Command = CommandRefreshPath;
            ButtonNewDirectoryDocument.Command = CommandNewDirectoryDocument;
            ButtonNewFolder.Command = CommandNewFolder;
            ButtonOpenDocument.Command = CommandOpenDocument;
            ButtonEditDocument.Command = CommandEditDocument;
            ButtonDeleteDocument.Command = CommandDeleteDocument;
        }

        /// <summary>
        /// Back navigation is allowed only while the current folder is longer than the root path;
        /// with root C:\Docs and current C:\Docs\A it is allowed, at C:\Docs itself it is not.
        /// </summary>
        private void CanNavigateBack(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(_filePath) && SelectedPath != null && _filePath.Length > SelectedPath.Length;
        }

        private void CanSelectPath(object sender, CanExecuteRoutedEventArgs e)
        {
            // Picking a local folder is offered only outside SharePoint mode, when not read-only
            // and when the caller enabled the select button.
            e.CanExecute = !IsReadOnly && _enableSelectButton && SharepointController == null;
        }

        private void CanOpenInBrowser(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a current folder and a SharePoint site to open, besides not being read-only.
            e.CanExecute = !IsReadOnly && !string.IsNullOrEmpty(_filePath) && SharepointController != null && !string.IsNullOrEmpty(SharepointController.SharepointSite);
        }

        private void CanOpenInFileExplorer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !string.IsNullOrEmpty(_filePath);
        }

        /// <summary>
        /// Shared by the new-document and new-folder commands: both need a current folder to create
        /// into.
        /// </summary>
        private void CanCreateDocumentFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !string.IsNullOrEmpty(_filePath);
        }

        /// <summary>
        /// Only file entries, local or SharePoint, can be opened; folders and an empty selection
        /// disable the command.
        /// </summary>
        private void CanOpenDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridBrowser.SelectedItem != null && ((Document)DataGridBrowser.SelectedItem).DocumentType == DocumentType.DirectoryDocument ||
                           DataGridBrowser.SelectedItem != null && ((Document)DataGridBrowser.SelectedItem).DocumentType == DocumentType.SharepointDocument;
        }

        /// <summary>
        /// Edit also serves as navigation into a folder, so a selected folder stays editable even
        /// in read-only mode, while files need write access.
        /// </summary>
        private void CanEditDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridBrowser.SelectedItem != null && (!IsReadOnly || ((Document)DataGridBrowser.SelectedItem).DocumentType == DocumentType.Folder);
        }

        private void CanDeleteDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGridBrowser.SelectedItem != null;
        }

        public DirectoryDocumentsUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Stores the shared data, owner window and select-button flag, resets RemovedDocuments,
        /// then sets texts, commands and grid columns in that order. HandleCommandBindings needs
        /// _dataCollection for the context menu, so the fields must be assigned first.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, bool enableSelectButton = true)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _enableSelectButton = enableSelectButton;
            RemovedDocuments = new List<Document>();

            HandleTranslation();
            HandleCommandBindings();
            InitializeDataGrid();
        }

        /// <summary>
        /// Reduces the control to a browser for a side bar: removes the context menu and hides
        /// every action button except back navigation and open in file explorer. The _isSideBar
        /// flag keeps UserControl_IsVisibleChanged from showing the select and browser buttons
        /// again.
        /// </summary>
        public void InitializeForSideBar()
        {
            _isSideBar = true;
            DataGridBrowser.ContextMenu = null;
            ButtonSelectFilePath.Visibility = Visibility.Collapsed;
            ButtonOpenInBrowser.Visibility = Visibility.Collapsed;
            ButtonDeleteDocument.Visibility = Visibility.Collapsed;
            ButtonEditDocument.Visibility = Visibility.Collapsed;
            ButtonOpenDocument.Visibility = Visibility.Collapsed;
            ButtonNewFolder.Visibility = Visibility.Collapsed;
            ButtonNewDirectoryDocument.Visibility = Visibility.Collapsed;
            ButtonResetFilePath.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the grid columns from the configured directory document column list, clearing
        /// existing columns first so a repeated call does not add them twice.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridBrowser.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridBrowser, _dataCollection.Configuration.DirectoryDocumentColumns, true, 0);
        }

        /// <summary>
        /// Collects the file entries from the current list that carry unsaved state: stored
        /// documents that were changed or deleted, and documents with a commentary, the attachment
        /// flag or a sort number above zero. Folders and untouched listing entries are left out.
        /// Names are deduplicated with the first entry winning, so of two entries named report.pdf
        /// only the earlier one is returned. Returns an empty list when nothing has been loaded
        /// yet.
        /// </summary>
        public List<Document> Documents
        {
            get
            {
                List<Document> documents = new List<Document>();

                if (_temporaryDocuments != null)
                {
                    foreach (var tempDoc in _temporaryDocuments)
                    {
                        if (tempDoc.DocumentType == DocumentType.DirectoryDocument ||
                            tempDoc.DocumentType == DocumentType.SharepointDocument)
                        {
                            bool storable = (tempDoc.IsStored && (tempDoc.HasChanged || tempDoc.IsDeleted));
                            bool newAttachment = !string.IsNullOrEmpty(tempDoc.Commentary) ||
                                                 tempDoc.IsAttachment ||
                                                 tempDoc.AttachmentSortNumber > 0;

                            if (storable || newAttachment)
                            {
                                //Prüft ob Dokumentname bereits in der Liste aufgestaucht
                                if (documents.Count(d => d.Filename == tempDoc.Filename) == 0)
                                {
                                    documents.Add(tempDoc);
                                }
                            }
                        }
                    }
                }

                return documents;
            }
        }
        /// <summary>
        /// Rebuilds the grid for a folder. The path comes from the argument, else from _filePath,
        /// else from SelectedPath, and may be derived from the storable's root folder when
        /// automatic directory creation is enabled. Rows are merged in priority order (caller
        /// documents of this folder, pending edits, subfolders, files), a name already present is
        /// skipped, so earlier sources keep their metadata. Failures are logged and swallowed,
        /// leaving the previous grid content or the invalid-path panel.
        /// </summary>
        public void RefreshPathContent(List<Document> documents = null, string filePath = null)
        {
            try
            {
                if (filePath == null)
                {
                    filePath = DirectoryPathController.ReplacePlaceholder(_filePath);
                }

                // Reached only when placeholder replacement of _filePath gave null, so
                // SelectedPath is the fallback.
                if (filePath == null)
                {
                    filePath = DirectoryPathController.ReplacePlaceholder(SelectedPath);
                }

                if (_dataCollection.IxriNoSettings.EnableAutomaticDirectoryCreation)
                {
                    // A storable-based path is derived when there is no path at all, or when the
                    // resolved path does not exist locally and a storable is set.
                    if (filePath == null || (!Directory.Exists(filePath) && _storable != null))
                    {
                        var pathStorableNameProperty = "";

                        var rootFolder = DirectoryPathController.ReplacePlaceholder(
                            DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, _storable,
                                ref pathStorableNameProperty));

                        // An empty root folder leaves filePath unchanged, so the folder validity
                        // check below decides what is shown.
                        if (!string.IsNullOrEmpty(rootFolder))
                        {
                            filePath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
                                pathStorableNameProperty, rootFolder, string.Empty, null, null);
                        }
                    }
                }

                // Stored before validation, so commands operate on this path even when the
                // invalid-path panel is shown next.
                _filePath = filePath;

                // In SharePoint mode the local existence check is skipped; the folder is validated
                // by loading its content below instead.
                if (!string.IsNullOrEmpty(filePath) && (SharepointController != null || Directory.Exists(filePath)))
                {
                    GridWebBrowser.Visibility = Visibility.Visible;
                    GridPathNotValid.Visibility = Visibility.Collapsed;

                    GridWebBrowser.AllowDrop = true;

                    TextBoxFilePath.Text = filePath;

                    // Remembers the selected filename before ItemsSource is replaced, since the
                    // old row objects are discarded.
                    if (DataGridBrowser.SelectedItem != null)
                    {
                        _selectedItem = ((Document)DataGridBrowser.SelectedItem).Filename;
                    }

                    List<Document> memoListDocuments = new List<Document>();
                    // Pending edits must be snapshotted before _temporaryDocuments is replaced on
                    // the next line, because Documents reads that list; without this order they
                    // would be lost on every refresh.
                    memoListDocuments.AddRange(Documents);

                    _temporaryDocuments = new List<Document>();

                    //Getting operational documents, which are already there
                    if (documents == null)
                    {
                        // Falls back to the last known caller documents, then to an empty list,
                        // and stores the result so later refreshes without arguments reuse it.
                        documents = SourceDocuments;
                    }

                    if (documents == null)
                    {
                        documents = new List<Document>();
                    }

                    SourceDocuments = documents;

                    // Only file entries from the caller's documents are considered; folders come
                    // from the listing.
                    var source_operDocuments_documents = documents.Where(d => d.DocumentType == DocumentType.DirectoryDocument || d.DocumentType == DocumentType.SharepointDocument)
                        .ToList();

                    foreach (var sourceDirectoryDocument in source_operDocuments_documents)
                    {
                        if (_temporaryDocuments.Count(d => d.Filename == sourceDirectoryDocument.Filename) == 0)
                        {
                            if (!string.IsNullOrEmpty(sourceDirectoryDocument.FilePath))
                            {
                                // A caller document belongs to this folder when its parent, local
                                // or SharePoint, equals the current path exactly as a string.
                                if (Path.GetDirectoryName(sourceDirectoryDocument.FilePath) == _filePath || SharepointController.GetParentFolderFromPath(sourceDirectoryDocument.FilePath) == _filePath)
                                {
                                    _temporaryDocuments.Add(sourceDirectoryDocument);
                                }
                            }
                        }
                    }

                    //Getting the edited directoryDocuments
                    foreach (var tempEditDoc in memoListDocuments)
                    {
                        // Pending edits are added only if no caller document of the same name was
                        // taken, so caller metadata wins over the snapshot.
                        if (_temporaryDocuments.Count(d => d.Filename == tempEditDoc.Filename) == 0)
                        {
                            if (!string.IsNullOrEmpty(tempEditDoc.FilePath))
                            {
                                if ((Path.GetDirectoryName(tempEditDoc.FilePath) == _filePath || SharepointController.GetParentFolderFromPath(tempEditDoc.FilePath) == _filePath))
                                {
                                    _temporaryDocuments.Add(tempEditDoc);
                                }
                            }
                        }
                    }

                    string[] strDirectories;
                    string[] strFiles;

                    // SharePoint content is loaded through the controller; any failure shows the
                    // invalid-path panel and returns before the grid is touched, keeping the
                    // previous rows bound.
                    if (SharepointController != null)
                    {
                        try
                        {
                            List<string> sharepointDirectories;
                            List<string> sharepointFiles;
                            SharepointController.LoadFolderContent(_filePath, out sharepointDirectories, out sharepointFiles);
                            strDirectories = sharepointDirectories.ToArray();
                            strFiles = sharepointFiles.ToArray();
                        }
                        catch
                        {
                            GridWebBrowser.Visibility = Visibility.Collapsed;
                            GridPathNotValid.Visibility = Visibility.Visible;

                            GridWebBrowser.AllowDrop = false;
                            _webBrowserEnabled = false;
                            _selectedItem = null;

                            return;
                        }
                    }
                    else
                    {
                        // Local listing returns full paths, which later serve as the reference for
                        // the missing-file check.
                        strDirectories = Directory.GetDirectories(filePath);
                        strFiles = Directory.GetFiles(filePath);
                    }

                    // Each subfolder becomes a Folder entry holding only its name; a document
                    // already using that name hides the folder.
                    foreach (var strDirectory in strDirectories)
                    {
                        Document document = new Document()
                        {
                            DocumentType = DocumentType.Folder
                        };

                        var directoryName = Path.GetFileName(strDirectory);

                        document.Filename = directoryName;


                        if (_temporaryDocuments.Count(d => d.Filename == document.Filename) == 0)
                        {
                            _temporaryDocuments.Add(document);
                        }
                    }

                    // Listed files become DirectoryDocument or SharePointDocument entries by mode;
                    // a name already present, for example from a caller document, suppresses the
                    // listed file so its metadata is kept.
                    foreach (var path in strFiles)
                    {
                        FileInfo file = new FileInfo(path);

                        Document document = new Document();
                        if (SharepointController == null)
                        {
                            document.DocumentType = DocumentType.DirectoryDocument;
                        }
                        else
                        {
                            document.DocumentType = DocumentType.SharepointDocument;
                        }

                        document.FilePath = path;
                        document.Filename = file.Name;


                        if (_temporaryDocuments.Count(d => d.Filename == document.Filename) == 0)
                        {
                            _temporaryDocuments.Add(document);
                        }
                    }

                    // File entries whose FilePath is not among the listed files get Block set, for
                    // example a registered document whose file was removed from the folder;
                    // folders and present files are unblocked. The comparison is an exact string
                    // match against the listing.
                    foreach (var document in _temporaryDocuments)
                    {
                        if (document.DocumentType == DocumentType.DirectoryDocument || document.DocumentType == DocumentType.SharepointDocument)
                        {
                            if (!strFiles.Contains(document.FilePath))
                            {
                                document.Block = true;
                            }
                            else
                            {
                                document.Block = false;
                            }
                        }
                        else
                        {
                            document.Block = false;
                        }
                    }

                    // Entries with IsFolderDocument true come first, each group ordered by
                    // Filename.
                    _temporaryDocuments = _temporaryDocuments.OrderByDescending(d => d.IsFolderDocument)
                        .ThenBy(d => d.Filename)
                        .ToList();

                    DataGridBrowser.ItemsSource = _temporaryDocuments;

                    // Restores the selection by filename; ScrollIntoView followed by UpdateLayout
                    // makes the grid generate the row container, which ContainerFromItem needs to
                    // return the row that then takes focus.
                    if (!string.IsNullOrEmpty(_selectedItem))
                    {
                        var selectedDocument = _temporaryDocuments.FirstOrDefault(d => d.Filename == _selectedItem);
                        if (selectedDocument != null)
                        {
                            DataGridBrowser.ScrollIntoView(selectedDocument);
                            DataGridBrowser.UpdateLayout();
                            DataGridBrowser.SelectedItem = selectedDocument;
                            var row = (DataGridRow)DataGridBrowser.ItemContainerGenerator.ContainerFromItem(selectedDocument);
                            row.Focusable = true;
                            row.Focus();
                        }
                    }

                    _webBrowserEnabled = true;

                    return;
                }

                // Reached when no usable path was found: hides the grid, shows the invalid-path
                // panel and puts the no-path message into the path box.
                GridWebBrowser.Visibility = Visibility.Collapsed;
                GridPathNotValid.Visibility = Visibility.Visible;
                TextBoxFilePath.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoPathSelected");

                GridWebBrowser.AllowDrop = false;
                _webBrowserEnabled = false;
                _selectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return;
        }

        /// <summary>
        /// Fills button texts, tooltips and info texts from the translation collection; the path
        /// box starts with the no-path message until a refresh shows a folder.
        /// </summary>
        private void HandleTranslation()
        {
            TextBoxFilePath.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                "InfoMessageNoPathSelected");
            TextBlockPathNotValid.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation(
                    "InfoMessageInvalidFilePath");

            ButtonNavigateBack.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                "ToolTipButtonNavigateBack");
            ButtonSelectFilePath.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                "ToolTipButtonSelectFilePath");
            ButtonResetFilePath.ToolTip =
                _dataCollection.Configuration.TranslationCollection.GetTranslation(
                    "ToolTipButtonResetFilePath");
            ButtonNewDirectoryDocument.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNewDocument");
            ButtonNewFolder.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNewFolder");
            ButtonOpenDocument.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOpen");
            ButtonEditDocument.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
            ButtonDeleteDocument.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDelete");

            TextBlockInfoNotice.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation(
                    "InfoMessageDescriptionDirectoryDocuments");
        }

        /// <summary>
        /// Moves one level up and refreshes. Locally it uses the parent directory and stops at the
        /// root, e.g. C:\Docs\A\B with root C:\Docs goes to C:\Docs\A. In SharePoint mode it cuts
        /// at the last slash, so site/lib/folder becomes site/lib, and only proceeds while the
        /// result is still longer than the site address.
        /// </summary>
        private void CommandNavigateBack_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_filePath))
                {
                    if (SharepointController == null)
                    {
                        var newFilePath = Directory.GetParent(_filePath)
                            .ToString();
                        if (!string.IsNullOrEmpty(newFilePath) && _filePath.Length > SelectedPath.Length)
                        {
                            RefreshPathContent(SourceDocuments, newFilePath);
                        }
                    }
                    else
                    {
                        int lastSlashIndex = _filePath.LastIndexOf('/');
                        string newFilePath = _filePath.Substring(0, lastSlashIndex);
                        if (!string.IsNullOrEmpty(newFilePath) && newFilePath.Length > SharepointController.SharepointSite.Length)
                        {
                            RefreshPathContent(SourceDocuments, newFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the folder picker; a confirmed choice becomes both the root for back navigation
        /// and the current folder, then the grid is rebuilt for it.
        /// </summary>
        private void CommandSelectPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _selectedPath = folderDialog.SelectedPath;
                    _filePath = folderDialog.SelectedPath;
                    RefreshPathContent(SourceDocuments, _filePath);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the current SharePoint folder in the browser through the controller, passing an
        /// empty first argument.
        /// </summary>
        private void CommandOpenInBrowser_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SharepointController.OpenSharepointInBrowser("", _filePath);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Starts Windows Explorer with the current folder as its argument.
        /// </summary>
        private void CommandOpenInFileExplorer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("explorer.exe", _filePath);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reloads the current folder; when none is set and a storable exists, the folder is
        /// derived from the storable's root folder, SelectedPath and the SharePoint controller
        /// first. With no path and no storable the refresh falls back to its own path resolution.
        /// </summary>
        private void CommandRefreshPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var filePath = _filePath;

                if (string.IsNullOrEmpty(filePath) && _storable != null)
                {
                    var pathStorableNameProperty = "";

                    var rootFolder = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, _storable,
                        ref pathStorableNameProperty);

                    filePath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection,
                        pathStorableNameProperty, rootFolder, SelectedPath,
                        SharepointController);
                }

                RefreshPathContent(SourceDocuments, filePath);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the new-document dialog for the current folder. A saved document is added to the
        /// list before the refresh, so the Documents snapshot can carry it over when it meets that
        /// property's criteria; otherwise it reappears only if the folder listing contains it.
        /// </summary>
        private void CommandNewDirectoryDocument_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var directoryDocumentHandler =
                    new DirectoryDocumentHandler(_dataCollection, _filePath, SharepointController) {Owner = _owner};
                directoryDocumentHandler.ShowDialog();

                if (directoryDocumentHandler.Saved)
                {
                    _temporaryDocuments.Add(directoryDocumentHandler.Document);
                    RefreshPathContent(SourceDocuments, _filePath);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the new-folder dialog for the current folder and rebuilds the grid when it was
        /// saved, so the new folder appears from the listing.
        /// </summary>
        private void CommandNewFolder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DocumentFolderHandler documentFolderHandler =
                    new DocumentFolderHandler(_dataCollection, _filePath, SharepointController)
                        {Owner = _owner};
                documentFolderHandler.ShowDialog();

                if (documentFolderHandler.Saved)
                {
                    RefreshPathContent(SourceDocuments, _filePath);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selected file entry, locally with its default application or through the
        /// SharePoint controller; folders and entries without FilePath are ignored.
        /// </summary>
        private void CommandOpenDocument_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridBrowser.SelectedItem != null)
                {
                    var document = (Document) DataGridBrowser.SelectedItem;

                    if (document.DocumentType == DocumentType.DirectoryDocument ||
                        document.DocumentType == DocumentType.SharepointDocument)
                    {
                        if (!string.IsNullOrEmpty(document.FilePath))
                        {
                            if (SharepointController == null)
                            {
                                FileController.OpenFileByDefaultApplication(document.FilePath);
                            }
                            else
                            {
                                SharepointController.OpenFile(document.FilePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// For a file entry, opens the edit dialog and refreshes after a save. For a folder, this
        /// is navigation: the folder name is joined to the current path, with Path.Combine locally
        /// or the controller's CombinePaths in SharePoint mode, and that folder is shown.
        /// </summary>
        private void CommandEditDocument_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridBrowser.SelectedItem != null)
                {
                    var document = (Document) DataGridBrowser.SelectedItem;

                    if (document.DocumentType == DocumentType.DirectoryDocument ||
                        document.DocumentType == DocumentType.SharepointDocument)
                    {
                        var directoryDocumentHandler =
                            new DirectoryDocumentHandler(_dataCollection, document, SharepointController,
                                EditMode.Edit) {Owner = _owner};
                        directoryDocumentHandler.ShowDialog();

                        if (directoryDocumentHandler.Saved)
                        {
                            RefreshPathContent(SourceDocuments, _filePath);
                        }
                    }
                    else if (document.DocumentType == DocumentType.Folder)
                    {
                        if (SharepointController == null)
                        {
                            RefreshPathContent(SourceDocuments, Path.Combine(_filePath, document.Filename));
                        }
                        else
                        {
                            RefreshPathContent(SourceDocuments,
                                SharepointController.CombinePaths(_filePath, document.Filename));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stored documents deleted by the user, collected for the owner; reset to an empty list by
        /// Initialize.
        /// </summary>
        public List<Document> RemovedDocuments { get; set; }

        /// <summary>
        /// Deletes the selected entry after confirmation. For a file, a stored document is recorded
        /// in RemovedDocuments, then removed from both lists before the refresh so the merge cannot
        /// bring it back from SourceDocuments, and finally the file itself is deleted. For a
        /// folder, the folder is deleted together with its content. Both paths rebuild the grid;
        /// cancelling does nothing.
        /// </summary>
        private void CommandDeleteDocument_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridBrowser.SelectedItem != null)
                {
                    var document = (Document) DataGridBrowser.SelectedItem;

                    if (document.DocumentType == DocumentType.DirectoryDocument ||
                        document.DocumentType == DocumentType.SharepointDocument)
                    {
                        if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDeleteFile"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineDeleteFile")) == MessageBoxResult.OK)
                        {

                            if (document.IsStored)
                            {
                                RemovedDocuments.Add(document);
                            }

                            if (_temporaryDocuments.Contains(document))
                            {
                                _temporaryDocuments.Remove(document);
                            }

                            if (SourceDocuments.Contains(document))
                            {
                                SourceDocuments.Remove(document);
                            }

                            if (SharepointController == null)
                            {
                                if (File.Exists(document.FilePath))
                                {
                                    File.Delete(document.FilePath);
                                }
                            }
                            else
                            {
                                SharepointController.DeleteFile(document.FilePath);
                            }

                            RefreshPathContent(SourceDocuments, _filePath);
                        }
                    }
                    else if (document.DocumentType == DocumentType.Folder)
                    {
                        if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDeleteDirectory"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineDeleteDirectory")) == MessageBoxResult.OK)
                        {
                            if (SharepointController == null)
                            {
                                string path = Path.Combine(_filePath, document.Filename);
                                if (Directory.Exists(path))
                                {
                                    // The true argument deletes the directory recursively,
                                    // including all files and subfolders.
                                    Directory.Delete(path, true);
                                }
                            }
                            else
                            {
                                SharepointController.DeleteFolder(SharepointController.CombinePaths(_filePath, document.Filename));
                            }

                            RefreshPathContent(SourceDocuments, _filePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        bool _isReadOnly = false;

        /// <summary>
        /// Setting disables the write buttons directly; the CanExecute handlers also read this
        /// flag, so commands from the context menu respect it as well.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                ButtonDeleteDocument.IsEnabled = !value;
                ButtonEditDocument.IsEnabled = !value;
                ButtonNewDirectoryDocument.IsEnabled = !value;
                ButtonNewFolder.IsEnabled = !value;
                ButtonResetFilePath.IsEnabled = !value;
                ButtonSelectFilePath.IsEnabled = !value;
                ButtonOpenInBrowser.IsEnabled = !value;

                _isReadOnly = value;
            }
        }

        /// <summary>
        /// Runs the edit command only when the double click landed inside a grid row, so
        /// double-clicking a header or empty space does nothing. For files this opens the editor
        /// and for folders it navigates into them. With a null target, WPF routes the command from
        /// the element with keyboard focus up to this control's binding.
        /// </summary>
        private void DataGridBrowser_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var targetElement = e.MouseDevice.DirectlyOver;
                if (targetElement != null && targetElement is FrameworkElement &&
                    ((FrameworkElement) targetElement).FindAncestor<DataGridRow>() != null)
                    CommandEditDocument.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Accepts two kinds of drops: ordinary files as paths, and virtual files in
        /// FileGroupDescriptorW format, where names and contents arrive separately. Virtual files
        /// are written to temporary files first so both kinds reach HandleDroppedFiles as paths.
        /// </summary>
        private void DataGridBrowser_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
                {
                    string[] strFiles = (string[]) e.Data.GetData(DataFormats.FileDrop, false);

                    HandleDroppedFiles(strFiles);
                }
                else if (e.Data.GetDataPresent("FileGroupDescriptorW"))
                {
                    OutlookDataObject outlookDataObject = new OutlookDataObject(e.Data);

                    string[] strFileNames = (string[]) outlookDataObject.GetData("FileGroupDescriptorW");
                    MemoryStream[] arrFileStreams = (MemoryStream[]) outlookDataObject.GetData("FileContents");

                    List<string> pathFiles = new List<string>();

                    // Name and stream are paired by index; each stream is copied from its current
                    // position into a new temporary file named after the dropped file.
                    for (int i = 0; i < arrFileStreams.Length; i++)
                    {
                        var pathFile = TempFileController.GetTempFileName(strFileNames[i]);

                        using (var fileStream = new FileStream(pathFile, FileMode.Create, FileAccess.Write))
                        {
                            arrFileStreams[i].CopyTo(fileStream);
                        }

                        pathFiles.Add(pathFile);
                    }

                    HandleDroppedFiles(pathFiles.ToArray());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a new-document dialog per dropped file, targeting the current folder under the
        /// file's own name, with the dropped path passed as the source. Saved documents are added
        /// to the list, and a single refresh runs after all dialogs. A null or empty array does
        /// nothing and skips the refresh.
        /// </summary>
        private void HandleDroppedFiles(string[] files, bool overwriteFiles = false)
        {
            if (files != null && files.Length > 0)
            {
                foreach (var path in files)
                {
                    string filePath = "";

                    DataWarehouse.Models.Storable.Document document = new Document();
                    FileInfo file = new FileInfo(path);

                    if (SharepointController == null)
                    {
                        document.DocumentType = DocumentType.DirectoryDocument;
                        filePath = Path.Combine(_filePath, file.Name);
                    }
                    else
                    {
                        document.DocumentType = DocumentType.SharepointDocument;
                        filePath = SharepointController.CombinePaths(_filePath, file.Name);
                    }

                    document.FilePath = filePath;
                    document.Filename = file.Name;
                    // The new entry counts as loaded, unchanged and not stored.
                    document.IsLoaded = true;
                    document.HasChanged = false;
                    document.IsStored = false;

                    DirectoryDocumentHandler directoryDocumentHandler =
                        new DirectoryDocumentHandler(_dataCollection, document, SharepointController,
                            EditMode.New, path)
                            {Owner = _owner};

                    directoryDocumentHandler.ShowDialog();

                    if (directoryDocumentHandler.Saved)
                    {
                        _temporaryDocuments.Add(directoryDocumentHandler.Document);
                    }
                }

                RefreshPathContent(SourceDocuments, _filePath);
            }
        }

        /// <summary>
        /// Lets the owner add a document to the current list; it survives the next refresh only
        /// through the Documents criteria or the folder listing.
        /// </summary>
        public void AddTemporaryDocument(Document document)
        {
            _temporaryDocuments.Add(document);
        }

        /// <summary>
        /// On becoming visible, shows a loading indicator, rebuilds the grid and switches between
        /// the browser button in SharePoint mode and the folder picker in local mode, except in the
        /// side bar. The finally block stops the indicator on every visibility change, hidden ones
        /// included.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if ((bool)e.NewValue)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    RefreshPathContent(SourceDocuments, _filePath);

                    if (!_isSideBar)
                    {
                        if (SharepointController != null)
                        {
                            ButtonOpenInBrowser.Visibility = Visibility.Visible;
                            ButtonSelectFilePath.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            ButtonOpenInBrowser.Visibility = Visibility.Collapsed;
                            ButtonSelectFilePath.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }

        /// <summary>
        /// Detaches the commands from all items of the context menus this control built,
        /// recursively, and forgets the menus.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var contextMenu in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }

            _contextMenus.Clear();
        }
    }
}
