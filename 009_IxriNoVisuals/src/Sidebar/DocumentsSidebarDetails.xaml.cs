/*
 * Shows the documents attached to a record in a sidebar grid and lets the user open or download
 * the selected one. Initialize must run after construction: it stores the data collection, builds
 * the open and download routed commands and the context menu that uses them, and renders the
 * configured columns. Each time RenderExpanderContentDetails is called, creators are resolved and
 * only plain blob documents without a required-document definition are displayed. Opening and
 * downloading both go through GeneralHandlerController, and file errors are shown to the user as a
 * translated popup and logged.
 */
namespace IxriNo.Visuals.Sidebar
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.ContextMenu;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;

    /// <summary>
    /// Interaction logic for DocumentsSidebarDetails.xaml
    /// </summary>
    public partial class DocumentsSidebarDetails : UserControl
    {
        public const string DATAGRID_TEMPLATE_COLUMN_DOCUMENT_TYPE = "DataGridTemplateColumnDocumentType";


        private DataCollection _dataCollection;

        /// <summary>
        /// Names under which the two commands are handed to DocumentContextMenu in
        /// HandleCommandBindings.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandOpenDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();

        private Window _owner;

        private DocumentContextMenu _contextMenu;

        public DocumentsSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // Must follow the assignment of _dataCollection, because the context menu built inside
            // is created with it.
            HandleCommandBindings();

            DataGridControls.RenderDataGridColumns(DataGridDocuments, _dataCollection.Configuration.DocumentColumns, true);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void HandleCommandBindings()
        {
            // Both commands share CanOpenDocument, so the context menu and key routing enable them
            // only while at least one row is selected.
            var b = new CommandBinding(CommandOpenDocument, ViewDocument_Executed, CanOpenDocument);
            this.CommandBindings.Add(b);

            _commandCollection.Add("CommandOpenDocument", CommandOpenDocument);

            var b2 = new CommandBinding(CommandDownloadDocument, DownloadDocument, CanOpenDocument);
            this.CommandBindings.Add(b2);
            _commandCollection.Add("CommandDownloadDocument", CommandDownloadDocument);

            _contextMenu = new DocumentContextMenu(_dataCollection, _commandCollection);
            DataGridDocuments.ContextMenu = _contextMenu.GetContextMenuDocumentsSidebar(this);
        }

        private void CanOpenDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridDocuments.SelectedItems.Count > 0;
        }

        public void ResetExpanderContentDetails()
        {
            DataGridDocuments.ItemsSource = null;
        }

        /// <summary>
        /// Creators are resolved for every document passed in, including those the filter then
        /// hides. For example, of three documents where one has a
        /// RequiredDocumentDefinitionHashcode and one is not a Blob, only the third is shown. The
        /// Where query is deferred and only runs when the grid enumerates it; clearing the source
        /// and calling Items.Refresh make the grid read it anew.
        /// </summary>
        public void RenderExpanderContentDetails(DataCollection dataCollection, List<Document> documents)
        {

            AddReferencesForPersonUser(documents);

            DataGridDocuments.ItemsSource = null;
            DataGridDocuments.ItemsSource = documents.Where(d => d.DocumentType == DocumentType.Blob && string.IsNullOrEmpty(d.RequiredDocumentDefinitionHashcode));
            DataGridDocuments.Items.Refresh();
        }

        private void DataGridDocuments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataGridDocuments.SelectedItem != null)
                {
                    // Reuses the command handler; it only reads the grid's selection, so the null
                    // sender and arguments are not used.
                    ViewDocument_Executed(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the selected document to a temporary folder and opens it from there. Any failure,
        /// such as unreadable file content, becomes the translated ErrorMessageErrorReadingFile
        /// popup over the owner window, and is also logged.
        /// </summary>
        private void ViewDocument_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridDocuments.SelectedItem != null)
                {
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
        /// Same flow as viewing, but saves to a location on disk through SaveFileToHarddrive; the
        /// false flag is passed on unchanged.
        /// </summary>
        private void DownloadDocument(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridDocuments.SelectedItem != null)
                {
                    GeneralHandlerController.SaveFileToHarddrive(_dataCollection, (Document)DataGridDocuments.SelectedItem, false);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Sets each document's CreatedBy by looking up CreatedByHashcode in PersonUser, so the
        /// grid columns can show the creator object.
        /// </summary>
        private void AddReferencesForPersonUser(List<Document> documents)
        {
            foreach (var document in documents)
            {
                document.CreatedBy = _dataCollection.PersonUser[document.CreatedByHashcode];
            }
        }
    }
}
