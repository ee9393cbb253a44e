/*
 * Shows one position's document identifier, its date and its attached document, using labels and
 * an embedded document control. Initialize must run first: it keeps the data collection, which
 * RenderPosition later needs for the date format, translates the labels and sets up the document
 * control for the position owner type. RenderPosition then fills the text fields. It either hands
 * the position's document to the document control or, when there is none, chooses where a new
 * document would be kept.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessSupplyArticleDocumentUserControl.xaml
    /// </summary>
    public partial class ProcessSupplyArticleDocumentUserControl : UserControl
    {
        private DataCollection _dataCollection;

        public ProcessSupplyArticleDocumentUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, bool activateButtons, bool activateViewDownloadButton)
        {
            this._dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator ControlTranslator = ControlTranslator.Instance(dataCollection);
            ControlTranslator.TranslateLabel(LabelDocumentIdentifier, "FormDocumentIdentifier");
            ControlTranslator.TranslateLabel(LabelDocumentDate, "FormDocumentDate");
            ControlTranslator.TranslateLabel(LabelDocument, "FormDocument");

            // The document control is set up for the Position owner type before its buttons are
            // switched, so that EnableButtons acts on a control that is already set up.
            SingleDocumentUserControl.Initialize(dataCollection, owner, IxriNo.DataWarehouse.Models.Enum.OwnerType.Position, null);
            // The first two button flags follow activateButtons and the last two follow
            // activateViewDownloadButton.
            SingleDocumentUserControl.EnableButtons(activateButtons, activateButtons, activateViewDownloadButton, activateViewDownloadButton);
        }

        public void RenderPosition(Position position)
        {
            LabelDocumentIdentifierValue.Text = position.DocumentIdentifier;

            // A null date or DateTime.MinValue counts as no date, and in that case the date
            // label's text is not set.
            if ((position.DocumentDate != null) && position.DocumentDate > DateTime.MinValue)
            {
                // This reads _dataCollection, so Initialize must have run before any position with
                // a date is rendered.
                LabelDocumentDateValue.Text = (position.DocumentDate ?? default).ToString(this._dataCollection.Configuration.DateFormat.ShortDateFormat);
            }
            SingleDocumentUserControl.SelectedDocument = position.Document;
            // Storage choice when there is no document: a SharePoint controller on the process
            // wins over a directory path, and Blob is used if neither is present. For example, a
            // position with no controller and a path set gets DirectoryDocument, with that path as
            // the folder.
            if (position.Document == null)
            {
                var DocumentType = IxriNo.DataWarehouse.Models.Enum.DocumentType.Blob;
                if (position.Process.SharepointController != null)
                {
                    SingleDocumentUserControl.SharepointController = position.Process.SharepointController;
                    DocumentType = IxriNo.DataWarehouse.Models.Enum.DocumentType.SharepointDocument;
                }
                else if(!string.IsNullOrEmpty(position.DirectoryDocumentPath))
                {
                    DocumentType = IxriNo.DataWarehouse.Models.Enum.DocumentType.DirectoryDocument;
                    SingleDocumentUserControl.DocumentFolderPath = position.DirectoryDocumentPath;
                }
                SingleDocumentUserControl.DocumentType = DocumentType;
            }
        }
    }
}
