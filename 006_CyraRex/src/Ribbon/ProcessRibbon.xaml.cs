/*
 * Drives the process ribbon. After the XAML tree is built, the constructor connects a
 * filter-template control to two callbacks that copy filter values into and out of a
 * FilterTemplate, and gives three export buttons their export type. TranslateControls is called
 * separately with a DataCollection. It fills every caption, tooltip and section heading through
 * one ControlTranslator, registers the ribbon's controls with RestrictionController, and finally
 * applies two settings flags that disable or collapse some entries. The constructor and
 * EnableRestrictionChecks read the shared DataCollection.CurrentInstance, while the translation
 * pass uses the collection passed in. The constructor dereferences CurrentInstance.Configuration,
 * so that instance must be set before the ribbon is created.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Windows.Controls;
using IxriNo.Visuals.Ribbon.Resources;

namespace CyraRex.Ribbon {
    /// <summary>
    /// Interaction logic for ProcessRibbon.xaml
    /// </summary>
    public partial class ProcessRibbon : UserControl {
        /// <summary>
        /// Runs once per ribbon instance. The filter-template control receives the process filter
        /// data from the current configuration, plus LoadFilterTemplate and SaveFilterTemplate as
        /// callbacks. Those two private methods are not called directly anywhere in this file, so
        /// they run whenever that control decides to save or apply a template.
        /// </summary>
        public ProcessRibbon() {
            // InitializeComponent must come first. It builds the XAML tree and assigns the named
            // fields such as FilterTemplateUserControl and ExportPDFButton, which are null until
            // then, so any call moved above it would throw a NullReferenceException.
            InitializeComponent();

            // Template
            FilterTemplateUserControl.Initialize(DataCollection.CurrentInstance.Configuration.ProcessFilterData, LoadFilterTemplate, SaveFilterTemplate);

            // Export
            ExportPDFButton.Initialize(ExportType.Pdf);
            // Each of these three buttons is bound to one ExportType: PDF, direct mail or MAPI
            // mail. Their captions and tooltips are set later in TranslateControls. The print, CSV
            // and Excel buttons are given no export type here.
            ExportDirectMail.Initialize(ExportType.Mail_Direct);
            ExportMapi.Initialize(ExportType.Mail_Mapi);
        }

        /// <summary>
        /// FilterTemplateUserControl calls this with the template to fill, and each SaveToTemplate
        /// call copies one control's current value into it. The list must stay in step with
        /// LoadFilterTemplate: a control added only here would be stored but never restored, and
        /// one added only there would have nothing saved for it. CheckBoxAutoSearch and the
        /// AdditionalFilter labels are not part of the template.
        /// </summary>
        private void SaveFilterTemplate(FilterTemplate template) {
            // Process
            template.SaveToTemplate(ComboBoxFilterAgent);
            template.SaveToTemplate(ComboBoxFilterDateType);
            template.SaveToTemplate(ComboBoxFilterReports);
            template.SaveToTemplate(ComboBoxFilterType);
            template.SaveToTemplate(ComboBoxFilterVariation);
            template.SaveToTemplate(ComboBoxSourceWarehouse);
            template.SaveToTemplate(ComboBoxTargetWarehouse);
            // The search field is saved as the whole user control, not as its inner TextBoxSearch,
            // so the user control decides which of its values go into the template.
            template.SaveToTemplate(TextBoxSearchUserControl);
            template.SaveToTemplate(DatePickerStartDate);
            template.SaveToTemplate(DatePickerEndDate);
            template.SaveToTemplate(CheckBoxFilterHideClosed);
            template.SaveToTemplate(CheckBoxFilterHideCancelled);
            template.SaveToTemplate(CheckBoxFilterHideExported);
            template.SaveToTemplate(CheckBoxFilterOnlyComingEvents);
            template.SaveToTemplate(ComboBoxFilterProcessStatus);
            template.SaveToTemplate(ComboBoxFilterClient);
            template.SaveToTemplate(ComboBoxFilterProcessProjects);

            // Additional Filter
            template.SaveToTemplate(AdditionalFilter.TextBoxSearchForProjectUserControl);
            // The additional-filter panel is reached through its child controls as members of
            // AdditionalFilter. These entries therefore break if that panel renames or hides one
            // of them.
            template.SaveToTemplate(AdditionalFilter.ComboBoxEventProductionType);
            template.SaveToTemplate(AdditionalFilter.ComboBoxPriority);
            template.SaveToTemplate(AdditionalFilter.ProcessProbability);
            template.SaveToTemplate(AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus);
            template.SaveToTemplate(AdditionalFilter.TextBoxCustomerName);
            template.SaveToTemplate(AdditionalFilter.ComboBoxCustomerGroup);
            template.SaveToTemplate(AdditionalFilter.ComboBoxRegion);
        }

        /// <summary>
        /// This mirrors SaveFilterTemplate. Each LoadFromTemplate call writes the stored value back
        /// into the same 25 controls, 17 process filters and then 8 additional filters, in the same
        /// order they were saved. Keep both lists identical whenever a filter control is added or
        /// removed.
        /// </summary>
        private void LoadFilterTemplate(FilterTemplate template) {
            // Process
            template.LoadFromTemplate(ComboBoxFilterAgent);
            template.LoadFromTemplate(ComboBoxFilterDateType);
            template.LoadFromTemplate(ComboBoxFilterReports);
            template.LoadFromTemplate(ComboBoxFilterType);
            template.LoadFromTemplate(ComboBoxFilterVariation);
            template.LoadFromTemplate(ComboBoxSourceWarehouse);
            template.LoadFromTemplate(ComboBoxTargetWarehouse);
            template.LoadFromTemplate(TextBoxSearchUserControl);
            template.LoadFromTemplate(DatePickerStartDate);
            template.LoadFromTemplate(DatePickerEndDate);
            template.LoadFromTemplate(CheckBoxFilterHideClosed);
            template.LoadFromTemplate(CheckBoxFilterHideCancelled);
            template.LoadFromTemplate(CheckBoxFilterHideExported);
            template.LoadFromTemplate(CheckBoxFilterOnlyComingEvents);
            template.LoadFromTemplate(ComboBoxFilterProcessStatus);
            template.LoadFromTemplate(ComboBoxFilterClient);
            template.LoadFromTemplate(ComboBoxFilterProcessProjects);

            // Additional Filter
            template.LoadFromTemplate(AdditionalFilter.TextBoxSearchForProjectUserControl);
            template.LoadFromTemplate(AdditionalFilter.ComboBoxEventProductionType);
            template.LoadFromTemplate(AdditionalFilter.ComboBoxPriority);
            template.LoadFromTemplate(AdditionalFilter.ProcessProbability);
            template.LoadFromTemplate(AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus);
            template.LoadFromTemplate(AdditionalFilter.TextBoxCustomerName);
            template.LoadFromTemplate(AdditionalFilter.ComboBoxCustomerGroup);
            template.LoadFromTemplate(AdditionalFilter.ComboBoxRegion);
        }

        /// <summary>
        /// Sets all user-visible text from the translation table of dataCollection, then applies
        /// restrictions and settings flags. Every text line is an assignment, so a second call
        /// replaces the earlier texts rather than adding to them.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection) {
            // Culture setup runs before any translation call, so every text below is produced
            // after the culture switch for this collection.
            CultureControls.InitializeCulture(dataCollection);
            // The translator comes from the same collection. TranslateCode results are assigned to
            // properties by hand, while TranslateToolTipOfButton, TranslateButton and
            // TranslateTextBlock are handed the control itself.
            var translator = ControlTranslator.Instance(dataCollection);

            // Process-Button
            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            // The drop-down entries of the large New button are reached as members of NewButton.
            // The short-selling entry gets its text even when EnableRestrictionChecks later
            // collapses it.
            NewButton.NewRentalProcessButton.Text = translator.TranslateCode("RibbonMediumRental");
            NewButton.NewInstallationProcessButton.Text = translator.TranslateCode("RibbonMediumInstallation");
            NewButton.NewManufacturingProcessButton.Text = translator.TranslateCode("RibbonMediumManufacturing");
            NewButton.NewSellingProcessButton.Text = translator.TranslateCode("RibbonMediumSelling");
            NewButton.NewShortSellingProcessButton.Text = translator.TranslateCode("RibbonMediumShortSelling");
            NewButton.NewRentFromSupplierProcessButton.Text = translator.TranslateCode("RibbonMediumRentFromSupplier");
            NewButton.NewPurchaseFromSupplierProcessButton.Text = translator.TranslateCode("RibbonMediumPurchaseFromSupplier");
            NewButton.NewServiceProcessButton.Text = translator.TranslateCode("RibbonMediumService");
            NewButton.NewAbsenceProcessButton.Text = translator.TranslateCode("RibbonMediumAbsence");
            NewButton.NewVacationInquiryProcessButton.Text = translator.TranslateCode("RibbonMediumVacationInquiry");
            NewButton.NewLetterProcessButton.Text = translator.TranslateCode("RibbonMediumLetter");

            // Quick invoice entries: three outgoing ones (rental, selling, service) and three
            // incoming ones. Only the three outgoing ones are disabled further down when the cash
            // register setting is on.
            NewQuickInvoiceButton.Text = translator.TranslateCode("RibbonLargeNewQuickInvoice");
            NewQuickInvoiceButton.NewQuickRentalInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickRentalInvoice");
            NewQuickInvoiceButton.NewQuickSellingInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickSellingInvoice");
            NewQuickInvoiceButton.NewQuickServiceInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickServiceInvoice");
            NewQuickInvoiceButton.NewQuickRentIncomingInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickRentIncomingInvoice");
            NewQuickInvoiceButton.NewQuickPurchaseIncomingInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickPurchaseIncomingInvoice");
            NewQuickInvoiceButton.NewQuickServiceIncomingInvoiceButton.Text = translator.TranslateCode("RibbonMediumQuickServiceIncomingInvoice");

            // ButtonEmployment gets a generic show caption plus its own tooltip. Its group heading
            // comes separately from HandleEmploymentTextBlock further down.
            ButtonEmployment.Text = translator.TranslateCode("RibbonLargeShow");
            translator.TranslateToolTipOfButton(ButtonEmployment, "ToolTipEmployment");

            // Edit, Delete, Copy and Cancel get captions here. Tooltips follow below for Edit,
            // Copy and Delete, but not for Cancel.
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            CancelButton.Text = translator.TranslateCode("RibbonMediumCancelProcess");

            // These tooltips attach to the large New and NewQuickInvoice buttons, not to their
            // drop-down entries.
            translator.TranslateToolTipOfButton(NewButton, "ToolTipProcessNewButton");
            translator.TranslateToolTipOfButton(NewQuickInvoiceButton, "ToolTipProcessNewQuickInvoiceButton");
            translator.TranslateToolTipOfButton(EditButton, "ToolTipProcessEditButton");
            translator.TranslateToolTipOfButton(CopyButton, "ToolTipProcessCopyButton");
            translator.TranslateToolTipOfButton(DeleteButton, "ToolTipProcessDeleteButton");
            
            // Convert
            ProcessingProcessButton.Text = translator.TranslateCode("RibbonLargeProcess");
            // Each entry of the Process drop-down gets its caption. The same 26 entries are
            // registered one by one in EnableRestrictionChecks, so a new conversion entry needs a
            // line in both places.
            ProcessingProcessButton.ConvertToOffer.Text = translator.TranslateCode("Offer");
            ProcessingProcessButton.ConvertToConfirmation.Text = translator.TranslateCode("Confirmation");
            ProcessingProcessButton.ConvertToFullInvoice.Text = translator.TranslateCode("FullInvoice");
            ProcessingProcessButton.ConvertToPartialInvoice.Text = translator.TranslateCode("PartialInvoice");
            ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Text = translator.TranslateCode("PartialRuntimeInvoice");
            ProcessingProcessButton.ConvertToDownPaymentInvoice.Text = translator.TranslateCode("DownPaymentInvoice");
            ProcessingProcessButton.ConvertToProgressBillingInvoice.Text = translator.TranslateCode("ProgressBillingInvoice");
            ProcessingProcessButton.ConvertToFullDeliveryNote.Text = translator.TranslateCode("FullDeliveryNote");
            ProcessingProcessButton.ConvertToPartialDeliveryNote.Text = translator.TranslateCode("PartialDeliveryNote");
            ProcessingProcessButton.ConvertToReminder.Text = translator.TranslateCode("Reminder");
            ProcessingProcessButton.ConvertToProformaInvoice.Text = translator.TranslateCode("ProformaInvoice");
            ProcessingProcessButton.ConvertToCreditNote.Text = translator.TranslateCode("RibbonCreditNote");
            ProcessingProcessButton.ConvertToConfigurableCreditNote.Text = translator.TranslateCode("RibbonConfigurableCreditNote");
            ProcessingProcessButton.ConvertToPartialRuntimeCreditNote.Text = translator.TranslateCode("RibbonPartialRuntimeCreditNote");
            // The translation key here is spelled ReLi, while the member name and its restriction
            // key below use Reli. The key is passed exactly as written.
            ProcessingProcessButton.ConvertToReli.Text = translator.TranslateCode("ReLi");
            ProcessingProcessButton.ConvertToInquiry.Text = translator.TranslateCode("Inquiry");
            ProcessingProcessButton.ConvertToOrder.Text = translator.TranslateCode("Order");
            ProcessingProcessButton.ConvertToFullIncomingInvoice.Text = translator.TranslateCode("FullIncomingInvoice");
            ProcessingProcessButton.ConvertToPartialIncomingInvoice.Text = translator.TranslateCode("PartialIncomingInvoice");
            ProcessingProcessButton.ConvertToDownPaymentIncomingInvoice.Text = translator.TranslateCode("DownPaymentIncomingInvoice");
            ProcessingProcessButton.ConvertToReceiptNote.Text = translator.TranslateCode("ReceiptNote");
            ProcessingProcessButton.ConvertToReturnDelivery.Text = translator.TranslateCode("ReturnDelivery");
            // This entry breaks the ConvertTo naming pattern and takes its caption from a button
            // key rather than a document-type key.
            ProcessingProcessButton.ConvertServiceToOrder.Text = translator.TranslateCode("ButtonServiceToOrder");
            ProcessingProcessButton.ConvertToLetter.Text = translator.TranslateCode("RibbonLargeLetter");
            ProcessingProcessButton.ConvertToIncomingCreditNote.Text = translator.TranslateCode("RibbonIncomingCreditNote");
            ProcessingProcessButton.ConvertToConfigurableIncomingCreditNote.Text = translator.TranslateCode("RibbonConfigurableIncomingCreditNote");
            
            // One tooltip covers the whole Process drop-down. Its entries get captions but no
            // tooltips in this method.
            translator.TranslateToolTipOfButton(ProcessingProcessButton, "ToolTipProcessProcessingButton");
            
            // FinishButton and UnfinishButton carry the archive and unarchive texts. Both are
            // registered under the same restriction key, ButtonArchive, further down.
            FinishButton.Text = translator.TranslateCode("RibbonLargeArchive");
            translator.TranslateToolTipOfButton(FinishButton, "ToolTipProcessArchiveButton");
            
            UnfinishButton.Text = translator.TranslateCode("RibbonLargeUnarchive");
            translator.TranslateToolTipOfButton(UnfinishButton, "ToolTipProcessUnarchiveButton");

            // The payment tooltip set here is the general one.
            // TranslatePaymentButtonByProcessVariation overwrites it when a process variation is
            // supplied.
            PaymentButton.Text = translator.TranslateCode("RibbonLargePayment");
            translator.TranslateToolTipOfButton(PaymentButton, "ToolTipProcessPaymentButton");

            // TranslateButton takes a caption key and, in this call, a tooltip key as well. The
            // order-proposal and warranty buttons below receive a caption key only.
            translator.TranslateButton(ButtonCreateCollectiveInvoice, "RibbonCollectiveInvoice", "ToolTipCreateCollectiveInvoiceButton");
            translator.TranslateButton(ButtonOrderProposals, "RibbonButtonLargeOrder");
            translator.TranslateButton(ButtonBillServiceWarranty, "RibbonButtonLargeBillServiceWarranty");


            
            // Export
            ExportPrintButton.Text = translator.TranslateCode("RibbonLargePrint");
            // The print button and each of its drop-down entries are set as caption and tooltip
            // pairs.
            translator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipProcessExportPrintButton");
            
            ExportPrintButton.ExportPrintProcessButton.Text = translator.TranslateCode("RibbonLargeProcessObject");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintProcessButton, "ToolTipProcessPrintProcessButton");

            ExportPrintButton.ExportPrintProcessWithoutAttachmentsButton.Text = translator.TranslateCode("RibbonProcessPrintWithoutAttachments");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintProcessWithoutAttachmentsButton, "ToolTipProcessPrintProcessWithoutAttachmentsButton");

            // The NonGrouped entry takes the key RibbonLargePackingList, while
            // ExportPrintPackingListButton takes RibbonLargeGroupedPackingList. Field names and
            // keys do not line up one to one.
            ExportPrintButton.ExportPrintNonGroupedPackingListButton.Text = translator.TranslateCode("RibbonLargePackingList");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintNonGroupedPackingListButton, "ToolTipProcessPrintNonGroupedPackingListButton");
            
            ExportPrintButton.ExportPrintPackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedPackingList");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintPackingListButton, "ToolTipProcessPrintPackingListButton");
            
            ExportPrintButton.ExportPrintSummarizedPackingListButton.Text = translator.TranslateCode("RibbonLargeSummarizedPackingList");
            // The summarized, sub-group-and-trade and trade packing lists reuse the tooltip key
            // ToolTipProcessPrintPackingListButton, so these three entries and the grouped list
            // show the same tooltip.
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintSummarizedPackingListButton, "ToolTipProcessPrintPackingListButton");

            ExportPrintButton.ExportPrintGroupedBySubGroupAndTradePackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedBySubGroupAndTradePackingList");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintGroupedBySubGroupAndTradePackingListButton, "ToolTipProcessPrintPackingListButton");

            ExportPrintButton.ExportPrintGroupedByTradePackingListButton.Text = translator.TranslateCode("RibbonLargeGroupedByTradePackingList");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintGroupedByTradePackingListButton, "ToolTipProcessPrintPackingListButton");

            ExportPrintButton.ExportPrintRapportButton.Text = translator.TranslateCode("RibbonLargeRapport");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintRapportButton, "ToolTipProcessPrintRapportButton");

            ExportPrintButton.ExportPrintDeviceChecksButton.Text = translator.TranslateCode("RibbonLargeDeviceChecks");
            translator.TranslateToolTipOfButton(ExportPrintButton.ExportPrintDeviceChecksButton, "ToolTipProcessPrintDeviceChecksButton");

            // PDF, direct mail and MAPI are the buttons given an ExportType in the constructor.
            // Here they only receive their texts.
            ExportPDFButton.Text = translator.TranslateCode("RibbonLargePDF");
            translator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipProcessExportPdfButton");

            ExportDirectMail.Text = translator.TranslateCode("RibbonExportDirectMail");
            translator.TranslateToolTipOfButton(ExportDirectMail, "ToolTipExportDirectMail");

            ExportMapi.Text = translator.TranslateCode("RibbonExportMapi");
            translator.TranslateToolTipOfButton(ExportMapi, "ToolTipExportMapi");

            // The CSV button gets only a tooltip, and ExportExcelButton is not touched by this
            // method at all. Their captions come from elsewhere, not from TranslateControls.
            translator.TranslateToolTipOfButton(ExportCsvButton, "ToolTipProcessExportCsvButton");

            // Filter
            CheckBoxFilterOnlyComingEvents.Content = translator.TranslateCode("FilterOnlyComing");
            // Check boxes take their caption through Content and a plain string ToolTip. The
            // ribbon buttons above use Text and TranslateToolTipOfButton instead.
            CheckBoxFilterOnlyComingEvents.ToolTip = translator.TranslateCode("ToolTipProcessFilterOnlyComingCheckBox");

            CheckBoxFilterHideClosed.Content = translator.TranslateCode("FilterHideClosed");
            CheckBoxFilterHideClosed.ToolTip = translator.TranslateCode("ToolTipProcessFilterHideClosed");

            CheckBoxFilterHideCancelled.Content = translator.TranslateCode("FilterHideCancelled");
            CheckBoxFilterHideCancelled.ToolTip = translator.TranslateCode("ToolTipProcessFilterHideCancelled");

            CheckBoxFilterHideExported.Content = translator.TranslateCode("FilterHideExported");
            CheckBoxFilterHideExported.ToolTip = translator.TranslateCode("ToolTipProcessFilterHideExported");

            // CheckBoxAutoSearch is translated and restriction-checked, but it is not stored in or
            // restored from filter templates.
            CheckBoxAutoSearch.Content = translator.TranslateCode("AutoSearchProcesses");
            CheckBoxAutoSearch.ToolTip = translator.TranslateCode("ToolTipAutoSearchProcesses");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            // The search user control translates its own parts with the same collection and a null
            // second argument. The inner TextBoxSearch tooltip is set after that call, so the
            // process-specific text is the one left in place if that call also sets a tooltip.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipProcessFilterTextBox");
            
            // DefaultText is the translated column name plus three dots. If GridProcessType
            // translated to "Type", the combo box's DefaultText would be "Type...".
            ComboBoxFilterType.DefaultText = $"{translator.TranslateCode("GridProcessType")}...";
            ComboBoxFilterType.ToolTip = translator.TranslateCode("ToolTipProcessFilterTypeComboBox");
            
            ComboBoxFilterVariation.DefaultText = $"{translator.TranslateCode("GridProcessVariation")}...";
            ComboBoxFilterVariation.ToolTip = translator.TranslateCode("ToolTipProcessFilterVariationComboBox");

            // The date-type and reports combo boxes get tooltips only, with no DefaultText.
            ComboBoxFilterDateType.ToolTip = translator.TranslateCode("ToolTipProcessFilterDateTypeComboBox");

            ComboBoxFilterProcessStatus.DefaultText = $"{translator.TranslateCode("GridProcessStatus")}...";
            ComboBoxFilterProcessStatus.ToolTip = translator.TranslateCode("ToolTipProcessFilterProcessStatusComboBox");

            // The start and end date pickers receive tooltips only. Their values are saved and
            // restored through the template callbacks above.
            DatePickerStartDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterStartDate");
            DatePickerEndDate.ToolTip = translator.TranslateCode("ToolTipProcessFilterEndDate");

            ComboBoxFilterAgent.DefaultText = $"{translator.TranslateCode("GridAgent")}...";
            ComboBoxFilterAgent.ToolTip = translator.TranslateCode("ToolTipProcessFilterAgentComboBox");

            ComboBoxFilterReports.ToolTip = translator.TranslateCode("ToolTipProcessFilterReportsComboBox");
            
            // Translate TextBlocks
            translator.TranslateTextBlock(HandleEmploymentTextBlock, "RibbonHandleEmployment");
            // Section headings for the employment, process, processing, export and filter groups
            // are set through the translator rather than by direct assignment.
            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleProcess");
            translator.TranslateTextBlock(HandleProcessingTextBlock, "RibbonHandleProcessingProcess");
            translator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
            translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            


            // The warehouse filters follow the same DefaultText pattern, for example the
            // translation of GridSourceWarehouse followed by "...".
            ComboBoxSourceWarehouse.DefaultText = $"{translator.TranslateCode("GridSourceWarehouse")}...";
            ComboBoxSourceWarehouse.ToolTip = translator.TranslateCode("ToolTipProcessFilterSourceWarehouse");

            ComboBoxTargetWarehouse.DefaultText = $"{translator.TranslateCode("GridTargetWarehouse")}...";
            ComboBoxTargetWarehouse.ToolTip = translator.TranslateCode("ToolTipProcessFilterTargetWarehouse");

            
            // The client combo box gets a tooltip but no DefaultText in this method.
            ComboBoxFilterClient.ToolTip = translator.TranslateCode("ToolTipProcessFilterClient");
            
            ComboBoxFilterProcessProjects.DefaultText = $"{translator.TranslateCode("GridProcessProject")}...";
            ComboBoxFilterProcessProjects.ToolTip = translator.TranslateCode("ToolTipProcessFilterProcessProject");

            // Restrictions are registered only after all texts are set, and before the settings
            // flags below change enabled state and visibility.
            EnableRestrictionChecks();
            // With the cash register activated, the three outgoing quick invoices and the
            // collective invoice button are disabled. The incoming quick invoice entries and the
            // large NewQuickInvoiceButton stay as they are. Nothing in this method sets IsEnabled
            // back to true when the flag is off.
            if (dataCollection.IxriNoSettings.CashRegisterActivated) {
                NewQuickInvoiceButton.NewQuickRentalInvoiceButton.IsEnabled = false;
                NewQuickInvoiceButton.NewQuickSellingInvoiceButton.IsEnabled = false;
                NewQuickInvoiceButton.NewQuickServiceInvoiceButton.IsEnabled = false;
                ButtonCreateCollectiveInvoice.IsEnabled = false;
            }
            // When partial runtime invoices are switched off, both partial-runtime entries,
            // invoice and credit note, are collapsed. They were still translated above and
            // registered with RestrictionController. This method never sets them back to Visible.
            if (!dataCollection.IxriNoSettings.PartialRuntimeInvoices) {
                ProcessingProcessButton.ConvertToPartialRuntimeInvoice.Visibility = System.Windows.Visibility.Collapsed;
                ProcessingProcessButton.ConvertToPartialRuntimeCreditNote.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Picks the payment tooltip for a variation. IncomingInvoice gets the outgoing-payment
        /// text, and every other variation gets the general payment text. It reads the translation
        /// collection directly rather than through ControlTranslator, and assigns the result as a
        /// plain string ToolTip.
        /// </summary>
        public void TranslatePaymentButtonByProcessVariation(DataCollection dataCollection, ProcessVariation variation) {
            // For example, Selling or any other value except IncomingInvoice lands in this branch.
            // IncomingInvoice alone takes the else branch.
            if (variation != ProcessVariation.IncomingInvoice) {
                PaymentButton.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipProcessPaymentButton");
            } else {
                PaymentButton.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipProcessOutgoingPaymentButton");
            }
        }

        /// <summary>
        /// Registers each control with RestrictionController under owner type ProcessRibbon and a
        /// string key. Keys need not be unique: each group registers its Grid and Limiter under one
        /// key, label and control pairs in the additional filter share one, and FinishButton and
        /// UnfinishButton both use ButtonArchive. This method reads DataCollection.CurrentInstance,
        /// not the collection passed to TranslateControls.
        /// </summary>
        private void EnableRestrictionChecks() {
            // Process
            RestrictionController.EnableRestrictionChecks(GridProcess, OwnerType.ProcessRibbon, "ProcessBlock");
            // The Grid and Limiter of a group are registered as a pair under the same key, here
            // ProcessBlock. The Employment, Convert, Export and Filter groups repeat this pattern.
            RestrictionController.EnableRestrictionChecks(LimiterProcessBlock, OwnerType.ProcessRibbon, "ProcessBlock");
            // The large New button uses ButtonNew, while its entries reuse their translation keys
            // (the RibbonMedium names) as restriction keys.
            RestrictionController.EnableRestrictionChecks(NewButton, OwnerType.ProcessRibbon, "ButtonNew");
            RestrictionController.EnableRestrictionChecks(NewButton.NewRentalProcessButton, OwnerType.ProcessRibbon, "RibbonMediumRental");
            RestrictionController.EnableRestrictionChecks(NewButton.NewInstallationProcessButton, OwnerType.ProcessRibbon, "RibbonMediumInstallation");
            RestrictionController.EnableRestrictionChecks(NewButton.NewManufacturingProcessButton, OwnerType.ProcessRibbon, "RibbonMediumManufacturing");
            RestrictionController.EnableRestrictionChecks(NewButton.NewSellingProcessButton, OwnerType.ProcessRibbon, "RibbonMediumSelling");
            // When the short-handler setting is off, the short-selling entry is collapsed and
            // never registered. It goes through RestrictionController only when the setting is on.
            if (!DataCollection.CurrentInstance.IxriNoSettings.UseShortHandlerSellingProcesses) {
                NewButton.NewShortSellingProcessButton.Visibility = System.Windows.Visibility.Collapsed;
            } else {
                RestrictionController.EnableRestrictionChecks(NewButton.NewShortSellingProcessButton, OwnerType.ProcessRibbon, "RibbonMediumShortSelling");
            }

            RestrictionController.EnableRestrictionChecks(NewButton.NewRentFromSupplierProcessButton, OwnerType.ProcessRibbon, "RibbonMediumRentFromSupplier");
            RestrictionController.EnableRestrictionChecks(NewButton.NewPurchaseFromSupplierProcessButton, OwnerType.ProcessRibbon, "RibbonMediumPurchaseFromSupplier");
            RestrictionController.EnableRestrictionChecks(NewButton.NewServiceProcessButton, OwnerType.ProcessRibbon, "RibbonMediumService");
            RestrictionController.EnableRestrictionChecks(NewButton.NewAbsenceProcessButton, OwnerType.ProcessRibbon, "RibbonMediumAbsence");
            RestrictionController.EnableRestrictionChecks(NewButton.NewVacationInquiryProcessButton, OwnerType.ProcessRibbon, "RibbonMediumVacationInquiry");
            RestrictionController.EnableRestrictionChecks(NewButton.NewLetterProcessButton, OwnerType.ProcessRibbon, "RibbonMediumLetter");
            // NewQuickInvoiceButton is registered as one unit. Its six entries get no keys of
            // their own here.
            RestrictionController.EnableRestrictionChecks(NewQuickInvoiceButton, OwnerType.ProcessRibbon, "ButtonNewQuickInvoice");
            RestrictionController.EnableRestrictionChecks(EditButton, OwnerType.ProcessRibbon, "ButtonEdit");
            RestrictionController.EnableRestrictionChecks(DeleteButton, OwnerType.ProcessRibbon, "ButtonDelete");
            RestrictionController.EnableRestrictionChecks(CopyButton, OwnerType.ProcessRibbon, "ButtonCopy");

            // Employment
            RestrictionController.EnableRestrictionChecks(GridEmployment, OwnerType.ProcessRibbon, "EmploymentBlock");
            // The employment group has only its Grid and Limiter pair. ButtonEmployment gets no
            // key of its own in this method.
            RestrictionController.EnableRestrictionChecks(LimiterEmployment, OwnerType.ProcessRibbon, "EmploymentBlock");

            // Convert
            RestrictionController.EnableRestrictionChecks(GridConvert, OwnerType.ProcessRibbon, "ConvertBlock");
            RestrictionController.EnableRestrictionChecks(LimiterConvert, OwnerType.ProcessRibbon, "ConvertBlock");
            // ButtonConvert covers the Process drop-down button itself. Each entry below uses its
            // member name as its key, for example ConvertToOffer.
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton, OwnerType.ProcessRibbon, "ButtonConvert");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToOffer, OwnerType.ProcessRibbon, "ConvertToOffer");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToConfirmation, OwnerType.ProcessRibbon, "ConvertToConfirmation");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToProformaInvoice, OwnerType.ProcessRibbon, "ConvertToProformaInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToFullInvoice, OwnerType.ProcessRibbon, "ConvertToFullInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToPartialInvoice, OwnerType.ProcessRibbon, "ConvertToPartialInvoice");
            // The partial-runtime entries are registered here even though TranslateControls may
            // collapse them right after this method returns.
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToPartialRuntimeInvoice, OwnerType.ProcessRibbon, "ConvertToPartialRuntimeInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToDownPaymentInvoice, OwnerType.ProcessRibbon, "ConvertToDownPaymentInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToProgressBillingInvoice, OwnerType.ProcessRibbon, "ConvertToProgressBillingInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToReli, OwnerType.ProcessRibbon, "ConvertToReli");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToFullDeliveryNote, OwnerType.ProcessRibbon, "ConvertToFullDeliveryNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToPartialDeliveryNote, OwnerType.ProcessRibbon, "ConvertToPartialDeliveryNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToReminder, OwnerType.ProcessRibbon, "ConvertToReminder");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToCreditNote, OwnerType.ProcessRibbon, "ConvertToCreditNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToConfigurableCreditNote, OwnerType.ProcessRibbon, "ConvertToConfigurableCreditNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToPartialRuntimeCreditNote, OwnerType.ProcessRibbon, "ConvertToPartialRuntimeCreditNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToInquiry, OwnerType.ProcessRibbon, "ConvertToInquiry");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToOrder, OwnerType.ProcessRibbon, "ConvertToOrder");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToFullIncomingInvoice, OwnerType.ProcessRibbon, "ConvertToFullIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToPartialIncomingInvoice, OwnerType.ProcessRibbon, "ConvertToPartialIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToDownPaymentIncomingInvoice, OwnerType.ProcessRibbon, "ConvertToDownPaymentIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToReceiptNote, OwnerType.ProcessRibbon, "ConvertToReceiptNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToReturnDelivery, OwnerType.ProcessRibbon, "ConvertToReturnDelivery");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToIncomingCreditNote, OwnerType.ProcessRibbon, "ConvertToIncomingCreditNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToConfigurableIncomingCreditNote, OwnerType.ProcessRibbon, "ConvertToConfigurableIncomingCreditNote");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertServiceToOrder, OwnerType.ProcessRibbon, "ConvertServiceToOrder");
            RestrictionController.EnableRestrictionChecks(ProcessingProcessButton.ConvertToLetter, OwnerType.ProcessRibbon, "ConvertToLetter");
            // Archive and unarchive share the key ButtonArchive, so both buttons are looked up
            // under one key.
            RestrictionController.EnableRestrictionChecks(FinishButton, OwnerType.ProcessRibbon, "ButtonArchive");
            RestrictionController.EnableRestrictionChecks(UnfinishButton, OwnerType.ProcessRibbon, "ButtonArchive");
            RestrictionController.EnableRestrictionChecks(PaymentButton, OwnerType.ProcessRibbon, "ButtonPayments");
            RestrictionController.EnableRestrictionChecks(CancelButton, OwnerType.ProcessRibbon, "ButtonCancel");
            // The warranty billing button is registered under ButtonWarranty.
            // ButtonOrderProposals, which was translated above, gets no key here.
            RestrictionController.EnableRestrictionChecks(ButtonBillServiceWarranty, OwnerType.ProcessRibbon, "ButtonWarranty");
            RestrictionController.EnableRestrictionChecks(ButtonCreateCollectiveInvoice, OwnerType.ProcessRibbon, "ButtonCreateCollectiveInvoice");

            // Export
            RestrictionController.EnableRestrictionChecks(GridExport, OwnerType.ProcessRibbon, "ExportBlock");
            RestrictionController.EnableRestrictionChecks(LimiterExport, OwnerType.ProcessRibbon, "ExportBlock");
            // ExportPrintButton is registered as one unit. Its print entries have no keys of their
            // own.
            RestrictionController.EnableRestrictionChecks(ExportPrintButton, OwnerType.ProcessRibbon, "ButtonExportPrint");
            
            RestrictionController.EnableRestrictionChecks(ExportPDFButton, OwnerType.ProcessRibbon, "ButtonExportPdf");

            // The two mail buttons use keys built on the PDF key: ButtonExportPdfDirectMail and
            // ButtonExportPdfMapi.
            RestrictionController.EnableRestrictionChecks(ExportDirectMail, OwnerType.ProcessRibbon, "ButtonExportPdfDirectMail");
            RestrictionController.EnableRestrictionChecks(ExportMapi, OwnerType.ProcessRibbon, "ButtonExportPdfMapi");
            RestrictionController.EnableRestrictionChecks(ExportCsvButton, OwnerType.ProcessRibbon, "ButtonExportCsv");
            // ExportExcelButton is registered here although TranslateControls sets no text or
            // tooltip for it.
            RestrictionController.EnableRestrictionChecks(ExportExcelButton, OwnerType.ProcessRibbon, "ButtonExportExcel");

            // Filter
            RestrictionController.EnableRestrictionChecks(GridFilter, OwnerType.ProcessRibbon, "FilterBlock");
            RestrictionController.EnableRestrictionChecks(LimiterFilter, OwnerType.ProcessRibbon, "FilterBlock");

            RestrictionController.EnableRestrictionChecks(TextBoxSearchUserControl, OwnerType.ProcessRibbon, "TextBoxSearchUserControl");

            RestrictionController.EnableRestrictionChecks(CheckBoxFilterOnlyComingEvents, OwnerType.ProcessRibbon, "CheckBoxFilterOnlyComingEvents");
            RestrictionController.EnableRestrictionChecks(CheckBoxFilterHideClosed, OwnerType.ProcessRibbon, "CheckBoxFilterHideClosed");
            RestrictionController.EnableRestrictionChecks(CheckBoxFilterHideCancelled, OwnerType.ProcessRibbon, "CheckBoxFilterHideCancelled");
            RestrictionController.EnableRestrictionChecks(CheckBoxFilterHideExported, OwnerType.ProcessRibbon, "CheckBoxFilterHideExported");
            // CheckBoxAutoSearch uses its translation key AutoSearchProcesses rather than its
            // field name. Most other filter controls use their field name as their key.
            RestrictionController.EnableRestrictionChecks(CheckBoxAutoSearch, OwnerType.ProcessRibbon, "AutoSearchProcesses");

            RestrictionController.EnableRestrictionChecks(ComboBoxFilterType, OwnerType.ProcessRibbon, "ComboBoxFilterType");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterVariation, OwnerType.ProcessRibbon, "ComboBoxFilterVariation");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterAgent, OwnerType.ProcessRibbon, "ComboBoxFilterAgent");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterReports, OwnerType.ProcessRibbon, "ComboBoxFilterReports");

            RestrictionController.EnableRestrictionChecks(DatePickerStartDate, OwnerType.ProcessRibbon, "DatePickerStartDate");
            RestrictionController.EnableRestrictionChecks(DatePickerEndDate, OwnerType.ProcessRibbon, "DatePickerEndDate");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterDateType, OwnerType.ProcessRibbon, "ComboBoxFilterDateType");

            RestrictionController.EnableRestrictionChecks(ComboBoxSourceWarehouse, OwnerType.ProcessRibbon, "ComboBoxSourceWarehouse");
            RestrictionController.EnableRestrictionChecks(ComboBoxTargetWarehouse, OwnerType.ProcessRibbon, "ComboBoxTargetWarehouse");

            // Of the additional filters, this is the only one registered on its own, without a
            // label partner.
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ComboBoxEventProductionType, OwnerType.ProcessRibbon, "ComboBoxEventProductionType");

            RestrictionController.EnableRestrictionChecks(ComboBoxFilterProcessStatus, OwnerType.ProcessRibbon, "ComboBoxFilterProcessStatus");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterClient, OwnerType.ProcessRibbon, "ComboBoxFilterClient");
            RestrictionController.EnableRestrictionChecks(ComboBoxFilterProcessProjects, OwnerType.ProcessRibbon, "ComboBoxFilterProcessProjects");
            // The filter-template control is registered on its own, separately from the filter
            // controls it saves and loads.
            RestrictionController.EnableRestrictionChecks(FilterTemplateUserControl, OwnerType.ProcessRibbon, "FilterTemplateUserControl");
            // This combo box and its label both use the key ComboBoxFilterDeviceAssignmentStatus,
            // which differs from the combo box's field name.
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus, OwnerType.ProcessRibbon, "ComboBoxFilterDeviceAssignmentStatus");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelProcessContainsArticleTypeStatus, OwnerType.ProcessRibbon, "ComboBoxFilterDeviceAssignmentStatus");
            // From here each additional filter is registered as a control and label pair under one
            // key. For example, TextBoxSearchForProjectUserControl is the key for both the search
            // box and its label.
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.TextBoxSearchForProjectUserControl, OwnerType.ProcessRibbon, "TextBoxSearchForProjectUserControl");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelSearchForProjectUserControl, OwnerType.ProcessRibbon, "TextBoxSearchForProjectUserControl");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ComboBoxPriority, OwnerType.ProcessRibbon, "ComboBoxPriority");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelPriority, OwnerType.ProcessRibbon, "ComboBoxPriority");
            // ProcessProbability and its label share the key NumericUpDownProbability, which does
            // not match either field name.
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ProcessProbability, OwnerType.ProcessRibbon, "NumericUpDownProbability");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelProcessProbability, OwnerType.ProcessRibbon, "NumericUpDownProbability");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelCustomerName, OwnerType.ProcessRibbon, "TextBoxCustomerName");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.TextBoxCustomerName, OwnerType.ProcessRibbon, "TextBoxCustomerName");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelCustomerGroup, OwnerType.ProcessRibbon, "ComboBoxCustomerGroup");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ComboBoxCustomerGroup, OwnerType.ProcessRibbon, "ComboBoxCustomerGroup");
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.LabelRegion, OwnerType.ProcessRibbon, "ComboBoxRegion");
            // The region pair closes the list. A new additional filter needs to be registered here
            // and also saved and loaded in the two template callbacks above.
            RestrictionController.EnableRestrictionChecks(AdditionalFilter.ComboBoxRegion, OwnerType.ProcessRibbon, "ComboBoxRegion");
        }
    }
}
