/*
 * Shows the documents of one process in a sidebar by configuring an embedded directory-documents
 * control. Call Initialize once with the owner window before rendering; each call to
 * RenderExpanderContentDetails then points the control at a process's document directory and
 * documents.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Sidebar {
    public partial class ProcessDirectoryDocumentsSidebarDetails : UserControl {
        
        public ProcessDirectoryDocumentsSidebarDetails() {
            InitializeComponent();
        }

        public void Initialize(Window owner) {
            // Uses the shared DataCollection instance, then switches the control into its sidebar
            // mode.
            DirectoryDocumentsUserControl.Initialize(DataCollection.CurrentInstance, owner,true);
            this.DirectoryDocumentsUserControl.InitializeForSideBar();
        }

        public void TranslateControls(DataCollection dataCollection) {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator.Instance(dataCollection);
        }

        public void RenderExpanderContentDetails(Process process) {
            
            DirectoryDocumentsUserControl.SelectedPath = process.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = process.Documents;
            DirectoryDocumentsUserControl.Storable = process;
            // Runs after the path, documents and storable are set, so the refresh sees the new
            // process; a null process throws.
            DirectoryDocumentsUserControl.RefreshPathContent(process.Documents, process.DirectoryDocumentPath);

        }

    }
}
