/*
 * Manages a WPF panel that lists the documents attached to one owner object and, beside it, one
 * RequiredDocumentUserControl per required-document definition configured for that owner. A caller
 * sets Documents, calls Initialize once the data collection and owner are known, and later calls
 * IsValid and Save, then reads Documents and RemovedDocuments to persist changes. RefreshDataGrid
 * is the hub: blob documents without a required-definition hashcode go to the grid, and the rest
 * are handed to the matching required-document control. New, edit, view, download and delete run
 * as routed commands shared by buttons, key gestures and a context menu, and CleanUpGarbage
 * detaches them again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Window = System.Windows.Window;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für DocumentsUserControl.xaml
    /// </summary>
    public partial class DocumentsUserControl : UserControl
    {
        public const string DATAGRID_TEMPLATE_COLUMN_DOCUMENT_TYPE = "DataGridTemplateColumnDocumentType";
        #region Properties

        /// <summary>
        /// Stays false until Initialize has stored the data collection and rendered the grid, so
        /// RenderRequiredDocumentUserControls does nothing when called earlier.
        /// </summary>
        private bool _isInitialized;

        private List<Document> _documents;
        /// <summary>
        /// Setting the list re-renders at once; the setter keeps the caller's list instance, so
        /// additions and removals made here are visible to whoever passed it in.
        /// </summary>
        public List<Document> Documents {
            get => _documents;
            set {
                _documents = value;
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Stored documents the user deleted or replaced, for the caller to remove from storage;
        /// documents that were never stored are usually dropped without landing here, except when a
        /// group change discards required documents.
        /// </summary>
        public List<Document> RemovedDocuments { get; set; }

        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Passed to FileController for new documents and compared with each definition's OwnerType
        /// when building required-document controls.
        /// </summary>
        private OwnerType _documentOwnerType;
        /// <summary>
        /// The object the documents belong to; its Hashcode links required documents to their
        /// controls, and its runtime type decides which definition groups apply.
        /// </summary>
        private IStorableBase _documentOwner;

        /// <summary>
        /// One control per distinct required-document definition hashcode currently shown; cleared
        /// whenever the panel is hidden.
        /// </summary>
        private List<RequiredDocumentUserControl> RequiredDocumentsUserControl { get; set; }

        /// <summary>
        /// Set only by the ArticleGroup overload and reset on hide, so the grouping combo box
        /// handler can tell whether the chosen group really changed.
        /// </summary>
        private ArticleGroup _articleGroup;

        private SharepointController _sharepointController;

        /// <summary>
        /// Command names mapped to commands, read by DocumentContextMenu to build its items; filled
        /// in HandleCommandBindings before the menu is created.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNewDocument = new RoutedCommand();
        public RoutedCommand CommandEditDocument = new RoutedCommand();
        public RoutedCommand CommandViewDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();
        public RoutedCommand CommandDeleteDocument = new RoutedCommand();

        private DocumentContextMenu _contextMenu;
        /// <summary>
        /// Every context menu created here, kept so CleanUpGarbage can clear their commands.
        /// </summary>
        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();
        #endregion

        public DocumentsUserControl()
        {
            InitializeComponent();
            // Assigned first and while empty, so the refresh run by the setter finds no required
            // documents and never touches the control list created two lines later;
            // _dataCollection is still null, so creator lookup is skipped too.
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
            RequiredDocumentsUserControl = new List<RequiredDocumentUserControl>();
        }

        public void Initialize(DataCollection dataCollection, Window owner, OwnerType documentOwnerType, IStorableBase documentOwner = null, SharepointController sharepointController = null)
        {
            // Cleared during setup so no render runs against half-set fields; it becomes true just
            // before the final render call.
            _isInitialized = false;
            _dataCollection = dataCollection;
            _owner = owner;
            _documentOwnerType = documentOwnerType;
            _documentOwner = documentOwner;
            _sharepointController = sharepointController;

            HandleTranslation();

            // Columns are cleared before rendering from configuration, so a repeated Initialize
            // doesn't stack a second set.
            DataGridDocuments.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridDocuments, _dataCollection.Configuration.DocumentColumns);
            RenderButtons();
            // Every call adds new CommandBindings, while TryAdd keeps the first command registered
            // under each name.
            HandleCommandBindings();
            _isInitialized = true;
            // With a null documentOwner the render falls back to the stored owner, which is then
            // null as well, so the panel simply stays hidden.
            RenderRequiredDocumentUserControls(documentOwner);
        }

        /// <summary>
        /// Rebuilds the required-documents panel: hides and clears it, picks the owner's definition
        /// groups by its runtime type, then re-assigns existing required documents. The first
        /// matching type wins; an owner of any other type, or with null group links, leaves the
        /// panel hidden.
        /// </summary>
        public void RenderRequiredDocumentUserControls(IStorableBase documentOwner = null)
        {
            if (_isInitialized)
            {
                // A null argument means re-render for the stored owner; a non-null argument is
                // stored only when no owner is set yet, so a later call such as the group combo
                // box uses the new object to find definitions while FillRequiredDocumentGrid still
                // filters by the stored owner.
                if (documentOwner == null)
                {
                    documentOwner = _documentOwner;
                }
                else if (_documentOwner == null)
                {
                    _documentOwner = documentOwner;
                }

                // Every render starts from a collapsed, empty panel; the overloads reopen it only
                // when at least one definition group resolves.
                HideRequiredDocumentUserControls();

                if (documentOwner != null)
                {
                    // An article instance takes its definitions from its summary's article group,
                    // so every link in that chain must be non-null.
                    if (documentOwner is ArticleInstance articleInstance
                          && articleInstance.Summary != null
                          && articleInstance.Summary.ArticleGroup != null
                          && articleInstance.Summary.ArticleGroup.ArticleGroupRequiredDocumentDefinitionGroups != null)
                    {
                        RenderRequiredDocumentUserControl(articleInstance.Summary.ArticleGroup);
                    }
                    else if (documentOwner is ArticleSummary articleSummary)
                    {
                        if (articleSummary?.ArticleGroup != null && articleSummary.ArticleGroup.ArticleGroupRequiredDocumentDefinitionGroups != null)
                        {
                            RenderRequiredDocumentUserControl(articleSummary.ArticleGroup);
                        }
                    }
                    else if (documentOwner is ArticleGroup articleGroup
                        && articleGroup.ArticleGroupRequiredDocumentDefinitionGroups != null)
                    {
                        RenderRequiredDocumentUserControl(articleGroup);
                    }
                    else if (documentOwner is Process process
                        && process.ProcessRequiredDocumentDefinitionGroups != null)
                    {
                        RenderRequiredDocumentUserControl(process);
                    }
                    else if (documentOwner is ProcessProject processProject
                        && processProject.ProcessProjectRequiredDocumentDefinitionGroups != null)
                    {
                        RenderRequiredDocumentUserControl(processProject);
                    }
                    else if (documentOwner is Person person
                        && person.PersonRequiredDocumentDefinitionGroups != null)
                    {
                        RenderRequiredDocumentUserControl(person);
                    }
                }

                // Hands existing required documents to the newly created controls; with no
                // documents there is nothing to assign.
                if (_documents != null && _documents.Count > 0)
                {
                    RefreshDataGrid();
                }
            }
        }

        private void HideRequiredDocumentUserControls()
        {
            // Forgetting the group makes the next combo box selection count as a change.
            _articleGroup = null;
            ScrollViewerRequiredDocuments.Visibility = Visibility.Collapsed;
            TextBlockRequiredDocuments.Visibility = Visibility.Collapsed;
            DocumentBorder.Visibility = Visibility.Collapsed;
            // Auto height lets the collapsed row shrink to nothing, while the render overloads
            // give the row a star share.
            RequiredDocumentsRowDefinition.Height = GridLength.Auto;
            RequiredDocumentPanelLeft.Children.Clear();
            RequiredDocumentsUserControl.Clear();
        }

        public void HideButtonsForEmailAttachments()
        {
            ButtonNew.Visibility = Visibility.Collapsed;
            ButtonDelete.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Resolves each link's hashcode through the data collection; AddIfNotNull skips links
        /// whose group can't be found, so three links with one unknown hashcode yield two groups.
        /// </summary>
        private void RenderRequiredDocumentUserControl(ArticleGroup group)
        {
            // Recorded before resolving, so a group whose links all fail to resolve still counts
            // as the current selection.
            _articleGroup = group;
            List<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups = new List<RequiredDocumentDefinitionGroup>();
            foreach (ArticleGroupRequiredDocumentDefinitionGroup articleGroupRequiredDocumentDefinitionGroup in group.ArticleGroupRequiredDocumentDefinitionGroups)
            {
                requiredDocumentDefinitionGroups.AddIfNotNull(_dataCollection.GetRequiredDocumentDefinitionGroup(articleGroupRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode));
            }

            if (requiredDocumentDefinitionGroups.Count > 0)
            {
                ScrollViewerRequiredDocuments.Visibility = Visibility.Visible;
                TextBlockRequiredDocuments.Visibility = Visibility.Visible;
                DocumentBorder.Visibility = Visibility.Visible;
                // One star share of the parent grid's remaining height goes to the panel row.
                RequiredDocumentsRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                FillRequiredDocumentGrid(requiredDocumentDefinitionGroups);
            }
        }

        /// <summary>
        /// Same steps as the article group overload, but over process links and without touching
        /// _articleGroup.
        /// </summary>
        private void RenderRequiredDocumentUserControl(Process process)
        {
            List<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups = new List<RequiredDocumentDefinitionGroup>();
            foreach (ProcessRequiredDocumentDefinitionGroup processRequiredDocumentDefinitionGroup in process.ProcessRequiredDocumentDefinitionGroups)
            {
                requiredDocumentDefinitionGroups.AddIfNotNull(_dataCollection.GetRequiredDocumentDefinitionGroup(processRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode));
            }

            if (requiredDocumentDefinitionGroups.Count > 0)
            {
                ScrollViewerRequiredDocuments.Visibility = Visibility.Visible;
                TextBlockRequiredDocuments.Visibility = Visibility.Visible;
                DocumentBorder.Visibility = Visibility.Visible;
                RequiredDocumentsRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                FillRequiredDocumentGrid(requiredDocumentDefinitionGroups);
            }
        }

        /// <summary>
        /// Same steps as the article group overload, but over process project links and without
        /// touching _articleGroup.
        /// </summary>
        private void RenderRequiredDocumentUserControl(ProcessProject processProject)
        {
            List<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups = new List<RequiredDocumentDefinitionGroup>();
            foreach (ProcessProjectRequiredDocumentDefinitionGroup processProjectRequiredDocumentDefinitionGroup in processProject.ProcessProjectRequiredDocumentDefinitionGroups)
            {
                requiredDocumentDefinitionGroups.AddIfNotNull(_dataCollection.GetRequiredDocumentDefinitionGroup(processProjectRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode));
            }

            if (requiredDocumentDefinitionGroups.Count > 0)
            {
                ScrollViewerRequiredDocuments.Visibility = Visibility.Visible;
                TextBlockRequiredDocuments.Visibility = Visibility.Visible;
                DocumentBorder.Visibility = Visibility.Visible;
                RequiredDocumentsRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                FillRequiredDocumentGrid(requiredDocumentDefinitionGroups);
            }
        }

        /// <summary>
        /// Same steps as the article group overload, but over person links and without touching
        /// _articleGroup.
        /// </summary>
        private void RenderRequiredDocumentUserControl(Person person)
        {
            List<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups = new List<RequiredDocumentDefinitionGroup>();
            foreach (PersonRequiredDocumentDefinitionGroup personRequiredDocumentDefinitionGroup in person.PersonRequiredDocumentDefinitionGroups)
            {
                requiredDocumentDefinitionGroups.AddIfNotNull(_dataCollection.GetRequiredDocumentDefinitionGroup(personRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode));
            }

            if (requiredDocumentDefinitionGroups.Count > 0)
            {
                ScrollViewerRequiredDocuments.Visibility = Visibility.Visible;
                TextBlockRequiredDocuments.Visibility = Visibility.Visible;
                DocumentBorder.Visibility = Visibility.Visible;
                RequiredDocumentsRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                FillRequiredDocumentGrid(requiredDocumentDefinitionGroups);
            }
        }

        /// <summary>
        /// Builds one RequiredDocumentUserControl per applicable definition across all groups,
        /// keyed by definition hashcode so a definition listed in two groups appears once and the
        /// first occurrence wins. Does nothing without a stored owner.
        /// </summary>
        private void FillRequiredDocumentGrid(IList<RequiredDocumentDefinitionGroup> requiredDocumentDefinitionGroups)
        {
            if (_documentOwner != null)
            {
                RequiredDocumentPanelLeft.Children.Clear();
                RequiredDocumentsUserControl.Clear();

                // Base SharePoint location for article required documents, built once and combined
                // below with each instance's name-and-number path.
                var webSite = SharepointController.CombinePaths(_dataCollection.IxriNoSettings.SharepointArticleSharepointSite, _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath);

                // Null groups and groups without a definition list are skipped.
                foreach (RequiredDocumentDefinitionGroup groups in requiredDocumentDefinitionGroups.Where(r => r != null && r.RequiredDocumentDefinitions != null))
                {
                    foreach (RequiredDocumentDefinition requiredDocumentDefinition in groups.RequiredDocumentDefinitions)
                    {
                        // For an article instance only definitions aimed at article instances are
                        // built here; other definitions fall through to the owner-type comparison
                        // below.
                        if (_documentOwner is ArticleInstance articleInstance && requiredDocumentDefinition.OwnerType == OwnerType.ArticleInstance)
                        {
                            RequiredDocumentUserControl requiredDocumentUserControl = new RequiredDocumentUserControl();
                            requiredDocumentUserControl.Initialize(_dataCollection, _owner, requiredDocumentDefinition, (IExportable)_documentOwner, requiredDocumentDefinition.DocumentType);

                            // Directory documents get DirectoryDocumentPath, ArticleNumber and
                            // DocumentFolder joined with Path.Combine; with an empty
                            // DirectoryDocumentPath the folder path is left unset.
                            if (requiredDocumentDefinition.DocumentType == DocumentType.DirectoryDocument && !string.IsNullOrEmpty(articleInstance.DirectoryDocumentPath))
                            {
                                requiredDocumentUserControl.DocumentUserControl.DocumentFolderPath = Path.Combine(articleInstance.DirectoryDocumentPath, articleInstance.ArticleNumber, requiredDocumentDefinition.DocumentFolder);
                            }
                            else if (requiredDocumentDefinition.DocumentType == DocumentType.SharepointDocument)
                            {
                                requiredDocumentUserControl.DocumentUserControl.SharepointController = _sharepointController;
                                var directoryDocumentPath = SharepointController.CombinePaths(webSite, articleInstance.NameAndNumberPathOptimized);
                                // Writes the SharePoint article path back onto the instance, so
                                // rendering changes the owner's DirectoryDocumentPath; the folder
                                // path then appends the definition's DocumentFolder.
                                articleInstance.DirectoryDocumentPath = directoryDocumentPath;
                                directoryDocumentPath = SharepointController.CombinePaths(directoryDocumentPath, requiredDocumentDefinition.DocumentFolder);

                                requiredDocumentUserControl.DocumentUserControl.DocumentFolderPath = directoryDocumentPath;

                            }

                            // The control above is created and initialized even for a duplicate
                            // definition; only the first control per hashcode reaches the list and
                            // the panel.
                            if (RequiredDocumentsUserControl.Find(r => r.RequiredDocumentDefinition.Hashcode == requiredDocumentDefinition.Hashcode) == null)
                            {
                                RequiredDocumentsUserControl.Add(requiredDocumentUserControl);
                                RequiredDocumentPanelLeft.Children.Add(requiredDocumentUserControl);
                            }
                        }
                        else if (_documentOwnerType == requiredDocumentDefinition.OwnerType)
                        {
                            // Any other owner shows definitions whose OwnerType equals the type
                            // passed to Initialize; the as cast yields null when the owner isn't
                            // IExportable.
                            RequiredDocumentUserControl requiredDocumentUserControl = new RequiredDocumentUserControl();
                            requiredDocumentUserControl.Initialize(_dataCollection, _owner, requiredDocumentDefinition, _documentOwner as IExportable, requiredDocumentDefinition.DocumentType);

                            if (RequiredDocumentsUserControl.Find(r => r.RequiredDocumentDefinition.Hashcode == requiredDocumentDefinition.Hashcode) == null)
                            {
                                RequiredDocumentsUserControl.Add(requiredDocumentUserControl);
                                RequiredDocumentPanelLeft.Children.Add(requiredDocumentUserControl);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by EnableReadOnlyForm and checked by drop handling and by the create, edit and
        /// delete CanExecute handlers.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// View and download stay available in read-only mode; disabling drop plus the IsReadOnly
        /// checks block any new files.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
            ButtonEditDocument.IsEnabled = !isReadOnly;
            DataGridDocuments.AllowDrop = !isReadOnly;
        }

        private void HandleTranslation()
        {
            // Culture setup runs before any text below is looked up.
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEditDocument, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonView, "ButtonView");
            controlTranslator.TranslateButton(ButtonDownload, "ButtonDownload");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNewDocument");
            ButtonView.ToolTip = controlTranslator.TranslateCode("ToolTipViewDocument");
            ButtonDownload.ToolTip = controlTranslator.TranslateCode("ToolTipDownloadDocument");
            ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipDeleteDocument");
            TextBlockInfoNotice.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDescriptionDocuments");
            TextBlockRequiredDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("RequiredDocumentDefinition");
            LabelSignPdfLink.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSignPdfLink");
        }

        private void DataGridDocuments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only double-clicks that land inside a row open the document; clicks on headers
                // or empty grid space find no DataGridRow ancestor and are ignored.
                IInputElement obj = e.MouseDevice.DirectlyOver;
                if (obj != null && obj is FrameworkElement && ((FrameworkElement)obj).FindAncestor<DataGridRow>() != null)
                {
                    // Calls the view handler directly; it never reads its event arguments, so null
                    // is passed.
                    ButtonView_Executed(sender, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the selected document to disk through GeneralHandlerController; any failure shows
        /// the generic read-error popup and is logged.
        /// </summary>
        private void ButtonDownload_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridDocuments.SelectedItem != null)
                {
                    GeneralHandlerController.SaveFileToHarddrive(_dataCollection, (Document)DataGridDocuments.SelectedItem, true);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        private void ButtonView_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // For a selected document, loads its file content first, then writes it to a
                // temporary folder and opens it.
                if (DataGridDocuments.SelectedItem != null)
                {
                    ((Document)DataGridDocuments.SelectedItem).LoadFile(false);
                    GeneralHandlerController.SaveFileToTemporaryFolderAndOpen(_dataCollection, (Document)DataGridDocuments.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Serves both as click handler and as the new-document command's Executed handler, because
        /// a RoutedEventArgs parameter also accepts ExecutedRoutedEventArgs.
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the Windows Forms file dialog; cancelling leaves everything unchanged.
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);

                    // 5242880 bytes is 5 × 1024 × 1024, matching the 5 MB message; the check is
                    // strict, so a file of exactly 5242880 bytes is rejected.
                    if (fileInfo.Length < 5242880)
                    {
                        CreateDocumentFromFilePath(openFileDialog.FileName);
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                    }
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selected document in a modal DirectoryDocumentHandler owned by the host
        /// window; on save the handler's document goes to StoringProcessor and the grid refreshes.
        /// CanEditDocument limits this to exactly one selected row.
        /// </summary>
        private void CommandEditDocument_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Document document = (Document)DataGridDocuments.SelectedItem;
                DirectoryDocumentHandler documentHandler = new DirectoryDocumentHandler(_dataCollection, document, null, EditMode.Edit, null);
                documentHandler.Owner = _owner;
                documentHandler.ShowDialog();
                if (documentHandler.Saved)
                {
                    StoringProcessor.HandleStorable(documentHandler.Document);
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridDocuments.SelectedItem != null)
                {
                    // After confirmation only SelectedItem is removed, even when several rows are
                    // selected.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Document.DisplayName) == MessageBoxResult.OK)
                    {
                        // The grid isn't told about this removal until RefreshDataGrid replaces
                        // ItemsSource, so SelectedItem below still returns the removed document.
                        Documents.Remove((Document)DataGridDocuments.SelectedItem);

                        // Documents never stored are simply dropped; stored ones are queued for
                        // the caller to delete.
                        if (((Document)DataGridDocuments.SelectedItem).IsStored)
                        {
                            RemovedDocuments.Add((Document)DataGridDocuments.SelectedItem);
                        }

                        RefreshDataGrid();
                        // Re-evaluates delete and download enablement for the selection left after
                        // the refresh.
                        RenderButtons();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Accepts dropped file paths, or virtual file items carrying FileGroupDescriptorW names
        /// and FileContents streams; in read-only mode both are ignored.
        /// </summary>
        private void DataGridDocuments_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (!IsReadOnly && e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                    HandleDroppedFiles(files);
                }
                else if (!IsReadOnly && e.Data.GetDataPresent("FileGroupDescriptorW"))
                {
                    OutlookDataObject dataObject = new OutlookDataObject(e.Data);
                    string[] fileNames = (string[])dataObject.GetData("FileGroupDescriptorW");
                    MemoryStream[] fileContents = (MemoryStream[])dataObject.GetData("FileContents");

                    List<string> files = new List<string>();

                    // Names and streams are paired by index; each stream is written to a temp file
                    // named after its descriptor entry, and the temp paths then go through the
                    // same handling as dropped paths.
                    for (int i = 0; i < fileContents.Length; i++)
                    {
                        string tempFileName = TempFileController.GetTempFileName(fileNames[i]);

                        using (FileStream outFile = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                        {
                            fileContents[i].CopyTo(outFile);
                        }

                        files.Add(tempFileName);
                    }

                    HandleDroppedFiles(files.ToArray());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Each file is checked on its own: every oversized file raises its own popup, while the
        /// others are still added. Null or empty input does nothing.
        /// </summary>
        private void HandleDroppedFiles(string[] files)
        {
            if (files != null && files.Length > 0)
            {
                foreach (string file in files)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    if (fileInfo.Length < 5242880)
                    {
                        CreateDocumentFromFilePath(file);
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                    }
                }
            }
        }

        /// <summary>
        /// Public so the owning form can wire it to its group combo box; the selected
        /// ComboBoxItem's DataContext holds the article group hashcode, looked up in the data
        /// collection.
        /// </summary>
        public void MaterialGroupingCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is ComboBox && ((ComboBox)sender).SelectedItem != null)
                {
                    string responsibilityGroupHashcode = ((ComboBoxItem)((ComboBox)sender).SelectedItem).DataContext?.ToString();
                    ArticleGroup group = _dataCollection.GetArticleGroup(responsibilityGroupHashcode);

                    // Reference comparison with the group currently rendered, so re-selecting the
                    // same group does nothing.
                    if (_articleGroup != group)
                    {
                        // If required documents exist the user may discard them: all of them,
                        // stored or not, move to RemovedDocuments and out of Documents. Answering
                        // No keeps them, and they are re-assigned to the new group's controls
                        // where definitions match.
                        if (Documents.Any(d => d.IsRequiredDocument) && PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteRequiredDocuments"), _dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteRequiredDocumentsHeadline")) == MessageBoxResult.Yes)
                        {
                            RemovedDocuments.AddRange(Documents.Where(d => d.IsRequiredDocument));
                            // Walks the whole RemovedDocuments list; earlier entries already gone
                            // from Documents make Remove a no-op.
                            RemovedDocuments.ForEach(d => Documents.Remove(d));
                        }
                        // A stored owner is kept; only the source of definitions switches to the
                        // chosen group.
                        RenderRequiredDocumentUserControls(group);

                        AssignRequiredDocuments(Documents.Where(d => !string.IsNullOrEmpty(d.RequiredDocumentDefinitionHashcode)));
                    }
                }
                else
                {
                    // A cleared selection hides the panel without touching any documents.
                    HideRequiredDocumentUserControls();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// New documents are marked unsaved but loaded, with the current user as creator and last
        /// modifier; being unsaved, deleting one later doesn't queue it in RemovedDocuments.
        /// </summary>
        private void CreateDocumentFromFilePath(string file)
        {
            Document document = FileController.CreateDocument(_documentOwnerType, _dataCollection.Configuration, _dataCollection.Client, file);
            document.IsStored = false;
            document.IsLoaded = true;
            document.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            document.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            _documents.Add(document);
            RefreshDataGrid();
        }

        private void DataGridDocuments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RenderButtons();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A button with a Command is enabled only when both this flag and its command's CanExecute
        /// allow it.
        /// </summary>
        private void RenderButtons()
        {
            ButtonDelete.IsEnabled = DataGridDocuments.SelectedItem != null;
            ButtonDownload.IsEnabled = DataGridDocuments.SelectedItem != null;
        }

        /// <summary>
        /// The grid shows only blob documents not tied to a required definition; documents with a
        /// definition hashcode go to their required-document controls, and other document types
        /// appear in neither. ItemsSource is nulled first so the grid drops its old items before
        /// rebinding.
        /// </summary>
        public void RefreshDataGrid()
        {
            AddReferencesForPersonUser(Documents);
            DataGridDocuments.ItemsSource = null;

            DataGridDocuments.ItemsSource = Documents.Where(d => d.DocumentType == DocumentType.Blob && string.IsNullOrEmpty(d.RequiredDocumentDefinitionHashcode));
            AssignRequiredDocuments(Documents.Where(d => !string.IsNullOrEmpty(d.RequiredDocumentDefinitionHashcode)));
        }

        /// <summary>
        /// Gives each document to the first control whose definition hashcode matches and whose
        /// stored owner has the document's owner hashcode; a document with no matching control is
        /// shown nowhere.
        /// </summary>
        private void AssignRequiredDocuments(IEnumerable<Document> enumerable)
        {
            foreach (Document document in enumerable)
            {
                RequiredDocumentUserControl requiredDocumentUserControl = RequiredDocumentsUserControl.FirstOrDefault(uc => uc.RequiredDocumentDefinition.Hashcode == document.RequiredDocumentDefinitionHashcode && _documentOwner.Hashcode == document.OwnerHashcode);
                if (requiredDocumentUserControl != null)
                {
                    requiredDocumentUserControl.SetSelectedDocument(document);
                }
            }
        }

        /// <summary>
        /// Validates every control without stopping at the first failure, passing each the same
        /// errorMessage reference; with no controls the result is true.
        /// </summary>
        public bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            foreach (RequiredDocumentUserControl requiredDocumentUserControl in RequiredDocumentsUserControl)
            {
                if (!requiredDocumentUserControl.FormIsValid(ref errorMessage))
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Persists each required control, then keeps only its selected document for that
        /// definition. Example: Documents holds A and B for definition X and owner O, and B is
        /// selected; B stays via AddUnique, A goes to RemovedDocuments and leaves Documents.
        /// </summary>
        public void Save()
        {
            foreach (RequiredDocumentUserControl rduc in RequiredDocumentsUserControl)
            {
                rduc.Save();

                if (rduc.SelectedDocument != null)
                {
                    Documents.AddUnique(rduc.SelectedDocument);
                }

                // Queued removals cover only the stored owner's documents, while the RemoveAll
                // below drops every document with this definition hashcode other than the selected
                // one, whatever its owner; with no selection, every such document goes.
                RemovedDocuments.AddRange(Documents.Where(d => d.OwnerHashcode == _documentOwner.Hashcode && d.RequiredDocumentDefinitionHashcode == rduc.RequiredDocumentDefinition.Hashcode && d != rduc.SelectedDocument));
                Documents.RemoveAll(d => d.RequiredDocumentDefinitionHashcode == rduc.RequiredDocumentDefinition.Hashcode && d != rduc.SelectedDocument);
            }
        }

        /// <summary>
        /// Resolves each document's creator from the PersonUser lookup by CreatedByHashcode;
        /// skipped until Initialize has stored the data collection.
        /// </summary>
        private void AddReferencesForPersonUser(List<Document> documents)
        {
            if (_dataCollection != null && documents != null)
            {
                foreach (Document document in documents)
                {
                    document.CreatedBy = _dataCollection.PersonUser[document.CreatedByHashcode];
                }
            }
        }

        /// <summary>
        /// Call after Initialize, which supplies _dataCollection; unlike Initialize it doesn't
        /// clear the existing columns before rendering the process column set.
        /// </summary>
        public void RenderForProcess()
        {
            ButtonEditDocument.Visibility = Visibility.Visible;
            DataGridControls.RenderDataGridColumns(DataGridDocuments, _dataCollection.Configuration.DocumentProcessColumns);
        }

        /// <summary>
        /// A null or empty link leaves the label and text box as they are rather than hiding them.
        /// </summary>
        public void SetSignPdfLink(string link)
        {
            if (!string.IsNullOrEmpty(link))
            {
                LabelSignPdfLink.Visibility = Visibility.Visible;
                TextBoxSignPdfLink.Visibility = Visibility.Visible;
                TextBoxSignPdfLink.Text = link;    
            }
        }

        /// <summary>
        /// Each command is bound to this control with an execute and a CanExecute handler and
        /// registered by name for the context menu; N and E get key gestures on the whole control,
        /// Delete without modifiers only on the grid, and view and download have none.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbNewDocument = new CommandBinding(CommandNewDocument, ButtonNew_Click, CanCreateDocument);
            CommandBindings.Add(cbNewDocument);
            _commandCollection.TryAdd("CommandNewDocument", CommandNewDocument);
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNewDocument);

            CommandBinding cbEditSummary = new CommandBinding(CommandEditDocument, CommandEditDocument_Executed, CanEditDocument);
            CommandBindings.Add(cbEditSummary);
            _commandCollection.TryAdd("CommandEditDocument", CommandEditDocument);
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditDocument);

            CommandBinding cbViewDocument = new CommandBinding(CommandViewDocument, ButtonView_Executed, IsDocumentSelected);
            CommandBindings.Add(cbViewDocument);
            _commandCollection.TryAdd("CommandViewDocument", CommandViewDocument);

            CommandBinding cbDownloadDocument = new CommandBinding(CommandDownloadDocument, ButtonDownload_Executed, IsDocumentSelected);
            CommandBindings.Add(cbDownloadDocument);
            _commandCollection.TryAdd("CommandDownloadDocument", CommandDownloadDocument);



            CommandBinding cbCommandDeleteDocument = new CommandBinding(CommandDeleteDocument, ButtonDelete_Click, CanDeleteDocument);
            CommandBindings.Add(cbCommandDeleteDocument);
            _commandCollection.TryAdd("CommandDeleteDocument", CommandDeleteDocument);
            Auxiliaries.AddKeyGesture(DataGridDocuments, Key.Delete, ModifierKeys.None, CommandDeleteDocument);



            // Created only after all commands are registered, since the menu builds its items from
            // _commandCollection.
            _contextMenu = new DocumentContextMenu(_dataCollection, _commandCollection);
            System.Windows.Controls.ContextMenu contextMenuDocumentsTab = _contextMenu.GetContextMenuDocumentsTab(this);
            _contextMenus.Add(contextMenuDocumentsTab);
            DataGridDocuments.ContextMenu = contextMenuDocumentsTab;

            // Assigning commands makes each button run its command and follow its CanExecute
            // state.
            ButtonNew.Command = CommandNewDocument;
            ButtonEditDocument.Command = CommandEditDocument;
            ButtonView.Command = CommandViewDocument;
            ButtonDownload.Command = CommandDownloadDocument;
            ButtonDelete.Command = CommandDeleteDocument;
        }

        private void CanCreateDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanEditDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires exactly one selected row outside read-only mode.
            e.CanExecute = DataGridDocuments.SelectedItem != null && !IsReadOnly && DataGridDocuments.SelectedItems.Count == 1;
        }

        private void IsDocumentSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            // View and download need only a selection and ignore read-only mode.
            e.CanExecute = DataGridDocuments.SelectedItems.Count > 0;
        }

        private void CanDeleteDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && DataGridDocuments.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Clears commands from every tracked context menu's items recursively, empties the menu
        /// list, then clears the buttons' commands.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (System.Windows.Controls.ContextMenu contextMenu in _contextMenus)
            {
                contextMenu.Items.ClearCommandsForItemCollectionRecursive();
            }

            _contextMenus.Clear();

            CleanUpCommandBindings();
        }

        private void CleanUpCommandBindings()
        {
            ButtonNew.ClearCommandsForButton();
            ButtonView.ClearCommandsForButton();
            ButtonDownload.ClearCommandsForButton();
            ButtonDelete.ClearCommandsForButton();
        }

    }
}
