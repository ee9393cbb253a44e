using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The slot for one required document of an owner: the definition's name and a single
    /// document. A file taken into the slot is named by the definition's pattern, whose
    /// placeholders are filled from the owner; Save ties the chosen document to the definition
    /// and the owner.
    /// </summary>
    public partial class RequiredDocumentUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private IExportable _documentOwner;

        public RequiredDocumentUserControl()
        {
            InitializeComponent();
        }

        public RequiredDocumentDefinition RequiredDocumentDefinition { get; private set; }

        public Document SelectedDocument => DocumentUserControl.SelectedDocument;

        public void Initialize(DataCollection dataCollection, Window owner, RequiredDocumentDefinition requiredDocumentDefinition, IExportable documentOwner, DocumentType documentType)
        {
            _dataCollection = dataCollection;
            _documentOwner = documentOwner;
            RequiredDocumentDefinition = requiredDocumentDefinition;

            LabelName.Content = requiredDocumentDefinition.Name;
            DocumentUserControl.Initialize(dataCollection, owner, requiredDocumentDefinition.OwnerType, documentType);
            if (!string.IsNullOrEmpty(requiredDocumentDefinition.Pattern))
            {
                DocumentUserControl.FileNamePattern = fileName =>
                    ExportableController.ReplacePlaceholders(_dataCollection, _documentOwner, requiredDocumentDefinition.Pattern) + Path.GetExtension(fileName);
            }
        }

        public void SetSelectedDocument(Document document)
        {
            DocumentUserControl.SelectedDocument = document;
        }

        /// <summary>
        /// A missing document is allowed here (the process validation reports it); a folder
        /// document needs the folder it is kept in.
        /// </summary>
        public bool FormIsValid(ref string errorMessage)
        {
            var document = SelectedDocument;
            if (document != null && !document.IsStored
                && (document.DocumentType == DocumentType.DirectoryDocument || document.DocumentType == DocumentType.SharepointDocument)
                && string.IsNullOrEmpty(DocumentUserControl.DocumentFolderPath))
            {
                var sb = new StringBuilder(errorMessage);
                sb.AppendLine(RequiredDocumentDefinition.Name + ": " + _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDirectoryDocumentsPath"));
                errorMessage = sb.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ties the chosen document to the definition and to the owner.
        /// </summary>
        public void Save()
        {
            var document = SelectedDocument;
            if (document == null)
                return;

            string ownerHashcode = (_documentOwner as IStorableBase)?.Hashcode ?? document.OwnerHashcode;
            if (document.RequiredDocumentDefinitionHashcode == RequiredDocumentDefinition.Hashcode && document.OwnerHashcode == ownerHashcode
                && document.OwnerType == RequiredDocumentDefinition.OwnerType)
                return;

            document.RequiredDocumentDefinitionHashcode = RequiredDocumentDefinition.Hashcode;
            document.OwnerHashcode = ownerHashcode;
            document.OwnerType = RequiredDocumentDefinition.OwnerType;
            if (document.IsStored)
                document.HasChanged = true;
        }
    }
}
