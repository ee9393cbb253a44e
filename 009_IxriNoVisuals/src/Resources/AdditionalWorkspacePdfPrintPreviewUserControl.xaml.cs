namespace IxriNo.Visuals.Resources
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models;

    /// <summary>
    /// Provides methods to interact with a zsätzliche zur Kalkulation angezeigte Pdf-Vorschau.
    /// </summary>
    public partial class AdditionalWorkspacePdfPrintPreviewUserControl : UserControl, ITabUserControl
    {
        #region Fields

        private DataCollection _dataCollection;
        private Window _owner;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// The last applyExecuting flag is kept so that a re-render from the live preview switch
        /// can repeat it.
        /// </summary>
        private bool _applyExecuting = false;

        #endregion

        #region Properties

        /// <inheritdoc cref="IxriNo.DataWarehouse.Models.Storable.Process"/>
        public Process CurrentProcess { get; set; }

        /// <inheritdoc cref="ITabUserControl.Identification"/>
        public string Identification { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalWorkspacePdfPrintPreviewUserControl" /> class.
        /// </summary>
        /// <param name="owner">The owner of this control.</param>
        /// <param name="dataCollection">An instance of <see cref="DataCollection"/>.</param>
        /// <param name="threadUtilities">An instance of <see cref="ThreadUtilities"/>.</param>
        /// <param name="identification">The unique identification of this instance.</param>
        public AdditionalWorkspacePdfPrintPreviewUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            Initialize(owner, dataCollection, threadUtilities, identification);
        }

        #endregion

        #region Methods
        #region Private

        /// <summary>
        /// Initializes component.
        /// </summary>
        /// <param name="owner">Owner of this control.</param>
        /// <param name="dataCollection">An instance of <see cref="DataCollection"/>.</param>
        /// <param name="threadUtilities">An instance of <see cref="ThreadUtilities"/>.</param>
        /// <param name="identification">The unique identification of this instance.</param>
        private void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _threadUtilities = threadUtilities;
            this.Identification = identification;

            this.TranslateControls();
            this.CheckBoxActivateAutomaticCalculation.IsChecked = _dataCollection.Configuration.AdditionalWorkspacePdfPrintPreviewUserControl_ActivateAutomaticCalculation.GetValueOrDefault();
            this.PdfPrintUserControl.Initialize(dataCollection, owner);
            this.ClearAll();

            // These settings come after ClearAll, so the initial no-data render runs without them.
            this.PdfPrintUserControl.ValidateProcessExport = true;
            this.PdfPrintUserControl.ForceLivePreviewCheckedChanged += PdfPrintUserControl_ForceLivePreviewCheckedChanged;
        }

        /// <summary>
        /// Translates controls.
        /// </summary>
        private void TranslateControls()
        {
            this.CheckBoxActivateAutomaticCalculation.Content = _dataCollection.GetTranslation("CheckBoxActivateAutomaticCalculation");
        }

        #endregion

        #region Public

        /// <summary>
        /// Augments fields with information from lover parts of the software.
        /// </summary>
        /// <param name="process">The currently processed process.</param>
        /// <param name="language">The language.</param>
        /// <param name="applyExecuting">True if the process export was triggered by applying. False if the triggering action does not require to execute the process.</param>
        /// <param name="onValidationError">The action performed on validation error.</param>
        public void AugmentForm(Process process, LanguageItem language, bool applyExecuting, RoutedEventHandler onValidationError)
        {
            // With automatic update switched off, nothing is rendered and CurrentProcess stays as
            // it was.
            if (this.CheckBoxActivateAutomaticCalculation.IsChecked == true)
            {
                this.CurrentProcess = process;

                this._applyExecuting = applyExecuting;

                // IsChecked.Value throws if the live preview checkbox is ever in the indeterminate
                // state.
                var forceLivePreview = this.PdfPrintUserControl.CheckBoxForceLivePreview.IsChecked.Value;

                var receiptDocumentVariations = new[]
                {
                    ProcessVariation.IncomingInvoice,
                    ProcessVariation.IncomingCreditNote
                };

                var offerVariations = new[]
                {
                    ProcessVariation.Inquiry,
                };

                var orderConfirmationVariations = new[]
                {
                    ProcessVariation.Order,
                };
                // Unless live preview is forced, incoming invoices and incoming credit notes show
                // their stored receipt document, inquiries show the offer, and orders show the
                // order confirmation. Every other variation is rendered live from the process.
                if (!forceLivePreview && process.ProcessVariation.In(receiptDocumentVariations))
                {
                    // The translated text is used as a format string, and the process identifier
                    // is inserted into it.
                    this.PdfPrintUserControl.Render(process.ReceiptDocument, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewIncomingReceipt"), process.Identifier));
                }
                else if (!forceLivePreview && process.ProcessVariation.In(offerVariations))
                {
                    this.PdfPrintUserControl.Render(process.Offer, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOffer"), process.Identifier));
                }
                else if (!forceLivePreview && process.ProcessVariation.In(orderConfirmationVariations))
                {
                    this.PdfPrintUserControl.Render(process.OrderConfirmation, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOrder"), process.Identifier));
                }
                else
                {
                    // Language and validation callback are set before RenderDispatched, because
                    // the render runs with these values.
                    this.PdfPrintUserControl.DocumentLanguageComboBox.SelectedItem = language;
                    this.PdfPrintUserControl.OnValidationError = onValidationError;
                    this.PdfPrintUserControl.RenderDispatched(new List<IExportable> { process }, false, true, true, applyExecuting);
                }
            }
        }

        /// <summary>
        /// Clears all tabs.
        /// </summary>
        public void ClearAll()
        {
            // The live preview checkbox is hidden again, so it only appears after a later render.
            this.PdfPrintUserControl.RenderNoDataPdf();
            this.PdfPrintUserControl.LabelPreviewInformation.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataToDisplay");
            this.PdfPrintUserControl.CheckBoxForceLivePreview.Visibility = Visibility.Collapsed;
            this.CurrentProcess = null;
        }
        #endregion
        #endregion

        #region EventTriggered
        /// <summary>
        /// Handles the ForceLivePreviewCheckedChanged event of the PdfPrintUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PdfPrintUserControl_ForceLivePreviewCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The last inputs are replayed; the language is read back from the combo box. If
                // CurrentProcess is null, the resulting exception is only logged.
                this.AugmentForm(this.CurrentProcess, this.PdfPrintUserControl.DocumentLanguageComboBox.SelectedItem as LanguageItem, this._applyExecuting, this.PdfPrintUserControl.OnValidationError);                
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxActivateAutomaticCalculation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxActivateAutomaticCalculation_CheckedChangd(object sender, RoutedEventArgs e)
        {
            try
            {
                // Null is saved as false. ClearAll runs in both directions, so a preview from
                // before the change is not kept.
                _dataCollection.Configuration.AdditionalWorkspacePdfPrintPreviewUserControl_ActivateAutomaticCalculation = this.CheckBoxActivateAutomaticCalculation.IsChecked.GetValueOrDefault();
                this.ClearAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
