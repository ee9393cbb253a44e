/*
 * Fills the settings window's captions, page headings, tab headers, form labels, buttons and
 * tooltips with text looked up by translation key. TranslateControls first sets up the culture and
 * gets one translator object, then goes through the window section by section in a fixed order:
 * overview, general settings, object settings, reminders, data warehouse, templates, telephony,
 * scheduled tasks, cash register, monitors, required fields, interfaces and the dialog buttons.
 * Text is fetched in two ways: straight from the configuration's translation collection, or
 * through the translator's helpers, which take the control and the key. One try block covers the
 * whole run, so a failing step stops everything after it, and the error is logged rather than
 * thrown.
 */
#region

using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using GoogleMaps.LocationServices;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;

#endregion

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for SettingsHandler.xaml
    /// </summary>
    public partial class SettingsHandler : Window
    {
        #region Function region

        /// <summary>
        /// Sets display text only: none of the statements below read or write a setting's value.
        /// Most statements fetch the text for one key and put it on one control, so they are
        /// independent of each other. The order matters in three places: culture setup comes first,
        /// the welcome text is finished before it is shown, and a statement further down can
        /// overwrite text set earlier for the same control. Any text this method never reaches
        /// keeps whatever it had before the call.
        /// </summary>
        private void TranslateControls()
        {
            // A single try spans every step. If any step throws, for example a failed cast on a
            // navigation button's content, control jumps straight to the catch at the end.
            // Controls handled before that point show their new text. Controls after it keep their
            // earlier text, and no error reaches the caller.
            try
            {
                // Runs before any lookup and gets the same data collection that every later lookup
                // reads from. Moving a translation call above this line would make that call run
                // before the culture is set up.
                CultureControls.InitializeCulture(_dataCollection);
                // The translator is fetched once here and reused for every TranslateLabel,
                // TranslateButton, TranslateToolTip and TranslateCode call below. It is also
                // handed to the generic-number assignment user control, so that control's text
                // comes from the same translator instance.
                var ct = ControlTranslator.Instance(_dataCollection);

                // The window title is set directly through the translation collection's
                // GetTranslation, not through the translator helper. This is the first of many
                // direct lookups that sit next to the helper calls throughout the method.
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleSettings");

                #region Overview
                ((TextBlock)((Grid)ButtonWelcome.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonWelcomeToIxrino");
                // Each navigation button's caption is written with the cast pattern just above.
                // The button's Content is cast to a Grid, and the child at index 1 of that Grid is
                // cast to a TextBlock. If the button's layout changes so the content is not a
                // Grid, or index 1 is missing or is not a TextBlock, the cast or the index throws
                // and ends the whole method. The section heading here uses the same key as its
                // button, so the button and the page it opens read the same.
                TextBlockWelcomeHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonWelcomeToIxrino");
                // The welcome intro comes back as raw text with placeholders in it. It is kept in
                // a local variable so the placeholders can be filled in before anything is shown.
                var welcomeIntro = _dataCollection.Configuration.TranslationCollection.GetTranslation("IntroWelcomeToIxrino");

                // The String.Replace calls are ordinal and case-sensitive, and each replaces every
                // occurrence of its token. Example: if the translated text is "See @supportWeb or
                // call @supportPhone", the first and last calls swap in DISTRIBUTOR_WEB_HELP and
                // DISTRIBUTOR_PHONENUMBER, and the two middle calls change nothing. A token
                // spelled differently in the translation, such as "@SupportWeb", stays in the text
                // as written.
                welcomeIntro = welcomeIntro.Replace("@supportWeb", AppDataFiles.DISTRIBUTOR_WEB_HELP);
                welcomeIntro = welcomeIntro.Replace("@newsletterWeb", AppDataFiles.DISTRIBUTOR_WEB_NEWSLETTER);
                welcomeIntro = welcomeIntro.Replace("@supportEmail", AppDataFiles.DISTRIBUTOR_EMAIL);
                // None of the four tokens is a prefix of another, so the order of these Replace
                // calls does not change the result. If the lookup on the welcome-intro key
                // returned null, the first Replace would throw, and the catch at the end would
                // skip all the translation below it.
                welcomeIntro = welcomeIntro.Replace("@supportPhone", AppDataFiles.DISTRIBUTOR_PHONENUMBER);

                // The text is set only after all four replacements, so the TextBlock never shows
                // the placeholder tokens.
                TextBlockWelcomeIntro.Text = welcomeIntro;
                #endregion

                #region General Settings
                ((TextBlock)((Grid)ButtonGeneralSettings.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonLocalization");

                // The localization page heading reuses the key of the general-settings button
                // caption just above, so the button and the page read the same.
                TextBlockLocalizationHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonLocalization");
                // From here on, most labels go through ct.TranslateLabel with the label control
                // and its key. The translator looks up the text for the key and writes it to the
                // label. Two labels that share a key show the same text wherever they sit.
                ct.TranslateLabel(LabelLanguage, "FormLanguage");
                ct.TranslateLabel(LabelUILanguage, "FormUILanguage");
                ct.TranslateLabel(LabelDateFormat, "FormDateFormat");
                ct.TranslateLabel(LabelUnitFormat, "FormUnitFormat");
                ct.TranslateLabel(LabelDecimals, "FormDecimals");
                ct.TranslateLabel(LabelCurrency, "FormCurrency");
                ct.TranslateLabel(LabelCountry, "FormCountry");
                ct.TranslateLabel(LabelPricePresentation, "FormPricePresentation");
                ct.TranslateLabel(LabelGlobalScanTimeout, "FormGlobalScanTimeout");
                ct.TranslateLabel(LabelTranslationUseDefaultValueFallback, "FormTranslationUseDefaultValueFallback");
                ct.TranslateLabel(LabelRestrictTransportPlanning, "FormRestrictTransportPlanning");
                ct.TranslateLabel(LabelOfferValidity, "FormLabelOfferValidity");
                ct.TranslateLabel(LabelAutomateOfferReminder, "FormAutomateOfferReminder");
                ct.TranslateLabel(LabelUpdateProcessDateOnCopy, "FormUpdateProcessDateOnCopy");
                ct.TranslateLabel(LabelSupplierArticlePositionAutoUpdate, "FormSupplierArticlePositionAutoUpdate");
                // TranslateCode returns the text for the key as a value, which is then set as the
                // info image's ToolTip property. This is the pattern for controls that the helpers
                // do not handle directly.
                ImageSupplierArticlePositionAutoUpdate.ToolTip = ct.TranslateCode("ToolTipSupplierArticlePositionAutoUpdate");
                ct.TranslateLabel(LabelArchiveSourceProcessAutomatically, "FormArchiveSourceProcessAutomatically");
                ImageArchiveSourceProcessAutomatically.ToolTip = ct.TranslateCode("ToolTipArchiveSourceProcessAutomatically");
                ct.TranslateLabel(LabelDefaultHandlerForSellingProcesses, "FormDefaultHandlerForSellingProcesses");
                ct.TranslateLabel(LabelIncomingInvoiceAutomaticlyRelease, "FormIncomingInvoiceAutomaticlyRelease");
                ct.TranslateLabel(LabelEnableDispositionFiFo, "FormEnableDispositionFiFo");
                // Info images for the FIFO-disposition and overbooking labels get their tooltip
                // text here, right after their labels, through TranslateCode rather than a direct
                // lookup.
                ImageEnableDispositionFiFo.ToolTip = ct.TranslateCode("ToolTipEnableDispositionFiFo");
                ct.TranslateLabel(LabelReservationsIgnoreOverbookings, "FormReservationsIgnoreOverbookings");
                ImageReservationsIgnoreOverbookings.ToolTip = ct.TranslateCode("ToolTipReservationsIgnoreOverbookings");
                ct.TranslateLabel(LabelGroupCollectiveInvoice, "FormGroupCollectiveInvoice");
                ct.TranslateLabel(LabelProjectManagerAsCommissionPartner, "FormProjectManagerAsCommissionPartner");
                ct.TranslateLabel(LabelDefaultBillingType, "FormDefaultBillingType");
                ct.TranslateLabel(LabelInvoiceBackdating, "FormInvoiceBackdating");
                ct.TranslateLabel(LabelCollectiveInvoiceDelivery, "FromCollectiveInvoiceDelivery");

                //Time Tracking
                ct.TranslateLabel(LabelTimeTrackingRoundToQuarterHours, "FormTimeTrackingRoundToQuarterHours");
                // The check box and the info image beside it get the same key, so hovering over
                // either one shows the same hint.
                ct.TranslateToolTip(CheckBoxTimeTrackingRoundToQuarterHours, "InfoTimeTrackingRoundToQuarterHours");
                ct.TranslateToolTip(ImageInfoTimeTrackingRoundToQuarterHours, "InfoTimeTrackingRoundToQuarterHours");

                // Same pairing as the quarter-hour rounding option: the label has its own Form
                // key, and the check box and info image share one Info key.
                ct.TranslateLabel(LabelTimeTrackingAutoGenerateTtps, "FormTimeTrackingAutoGenerateTtps");
                ct.TranslateToolTip(CheckBoxTimeTrackingAutoGenerateTtps, "InfoTimeTrackingAutoGenerateTtps");
                ct.TranslateToolTip(ImageInfoTimeTrackingAutoGenerateTtps, "InfoTimeTrackingAutoGenerateTtps");

                // There is one edit-note label for each of seven process kinds: service, selling,
                // rental, charter, purchase, installation and manufacturing. Each has its own key,
                // so each can be worded on its own.
                ct.TranslateLabel(LabelForceEditNoteForServiceProcesses, "FormForceEditNoteForServiceProcesses");
                ct.TranslateLabel(LabelForceEditNoteForSellingProcesses, "FormForceEditNoteForSellingProcesses");
                ct.TranslateLabel(LabelForceEditNoteForRentalProcesses, "FormForceEditNoteForRentalProcesses");
                ct.TranslateLabel(LabelForceEditNoteForCharterProcesses, "FormForceEditNoteForCharterProcesses");
                ct.TranslateLabel(LabelForceEditNoteForPurchaseProcesses, "FormForceEditNoteForPurchaseProcesses");
                ct.TranslateLabel(LabelForceEditNoteForInstallationProcesses, "FormForceEditNoteForInstallationProcesses");
                ct.TranslateLabel(LabelForceEditNoteForManufacturingProcesses, "FormForceEditNoteForManufacturingProcesses");

                ct.TranslateLabel(LabelEnableHistory, "FormEnableHistory");

                ct.TranslateLabel(LabelAutomaticOfferRevisioning, "FormAutomaticOfferRevisioning");
                ct.TranslateLabel(LabelRevisionSuffix, "FormRevisionSuffix");

                // The weeks unit key is used twice: here, and again for the credit-limit-check
                // unit two lines down. Changing that one entry changes both unit labels.
                ct.TranslateLabel(LabelWeeks, "FormLabelWeeks");

                ct.TranslateLabel(LabelCreditLimitCheckWeeks, "FormCreditLimitCheckWeeks");
                // LabelCreditLimitCheckWeeksWeeks is the unit label after the credit-limit-check
                // input, not the label before it. That is why it uses the shared weeks key rather
                // than a key of its own.
                ct.TranslateLabel(LabelCreditLimitCheckWeeksWeeks, "FormLabelWeeks");

                ct.TranslateLabel(LabelBusinessYearStart, "FormBusinessYearStart");
                // The business-year start date picker gets its tooltip as a string from
                // TranslateCode, set on the picker itself because there is no separate info image.
                DatePickerBusinessYearStart.ToolTip = ct.TranslateCode("ToolTipInfoOnlyDatevExport");

                // The start/end time labels and the start/end packing-day labels each come in
                // pairs with separate keys, one key per label.
                ct.TranslateLabel(LabelWorkingDaysDefaultStartTime, "FormWorkingDaysDefaultStartTime");
                ct.TranslateLabel(LabelWorkingDaysDefaultEndTime, "FormWorkingDaysDefaultEndTime");

                ct.TranslateLabel(LabelWorkingDaysDefaultStartPackingDays, "FormWorkingDaysDefaultStartPackingDays");
                ct.TranslateLabel(LabelWorkingDaysDefaultEndPackingDays, "FormWorkingDaysDefaultEndPackingDays");

                // This label's key differs from the others in the working-days group and is
                // translated on its own. It sits here with the working-day defaults.
                ct.TranslateLabel(LabelAskWorkingDaysOnProcessCopy, "FormAskWorkingDaysOnProcessCopy");

                ((TextBlock)((Grid)ButtonClients.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Clients");
                // The clients page heading goes through TranslateTextBlock with the same key that
                // was just looked up directly for the clients button. Both routes get the
                // "Clients" key, and the button and heading end up with text for that key.
                ct.TranslateTextBlock(TextBlockClients, "Clients");

                //Banks bank accounts
                ((TextBlock)((Grid)ButtonBankAccounts.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonBankAccounts");
                // The bank-accounts heading shares its key with the navigation button above, as
                // the other sections do.
                TextBlockBankAccountsHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonBankAccounts");
                // The four bank-account buttons get generic captions (new, edit, delete, copy)
                // that the template buttons further down also use. Their tooltips get keys
                // specific to bank accounts, so the captions match across pages while the hints
                // stay specific.
                ct.TranslateButton(ButtonBankAccountNew, "ButtonNew");
                ButtonBankAccountNew.ToolTip = ct.TranslateCode("ToolTipNewBankAccount");
                ct.TranslateButton(ButtonBankAccountEdit, "ButtonEdit");
                ButtonBankAccountEdit.ToolTip = ct.TranslateCode("ToolTipEditBankAccount");
                ct.TranslateButton(ButtonBankAccountDelete, "ButtonDelete");
                ButtonBankAccountDelete.ToolTip = ct.TranslateCode("ToolTipDeleteBankAccount");
                ct.TranslateButton(ButtonBankAccountCopy, "ButtonCopy");
                ButtonBankAccountCopy.ToolTip = ct.TranslateCode("ToolTipCopyBankAccount");
                #endregion
                #region Object Settings

                //Generic Numbers
                ((TextBlock)((Grid)ButtonGenericNumbers.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonGenericNumbers");
                // The generic-numbers section starts here. The page heading and the button caption
                // share one key, and the five tab headers below each have their own key.
                TextBlockGenericNumberHeadline.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonGenericNumbers");

                // Tab headers are set by assigning the Header property directly with a looked-up
                // string. The translator offers no tab helper in this method.
                TabItemGenericNumbersGeneral.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGenericNumberGeneral");
                TabItemGenericNumbersProcess.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGenericNumberProcess");
                TabItemGenericNumbersArticleNumber.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGenericNumberArticleIdentifier");
                TabItemGenericNumbersArticleBarcode.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGenericNumberArticleBarcode");
                TabItemGenericNumbersStorageBarcode.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemGenericNumberStorageBarcode");
                // Four sub-headings, one for each tab's content (general, article identifier,
                // article barcode, storage-place barcode), each with its own key, separate from
                // the tab header keys above.
                TextBlockGenericNumberHeadlineGeneral.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineGeneralGenericNumbers");
                TextBlockGenericNumberHeadlineArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineArticleIdentifierNumbers");
                TextBlockGenericNumberHeadlineArticleBarcodeGenericNumbers.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineArticleBarcodeNumbers");
                TextBlockGenericNumberHeadlineStorageBarcodeGenericNumbers.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineStoragePlaceBarcodeNumbers");

                // Number-range labels reuse plain form keys where one exists. The customer,
                // supplier and employee labels use FormCustomer, FormSupplier and FormCrew, so
                // they read like the same words elsewhere in the program, not as phrases specific
                // to number ranges.
                ct.TranslateLabel(LabelGenericNumberRentalArticle, "FormRentalArticle");
                ct.TranslateLabel(LabelGenericNumberSellingArticle, "FormSellingArticle");
                ct.TranslateLabel(LabelGenericNumberCrewArticle, "FormCrewArticle");
                ct.TranslateLabel(LabelGenericNumberTransportArticle, "FormTransportArticle");
                ct.TranslateLabel(LabelGenericNumberConsumableArticle, "FormConsumableArticle");
                ct.TranslateLabel(LabelGenericNumberInventoryArticle, "FormInventoryArticle");
                ct.TranslateLabel(LabelGenericNumberServiceArticle, "FormServiceArticle");
                ct.TranslateLabel(LabelGenericNumberStocklessArticle, "FormStocklessArticle");
                ct.TranslateLabel(LabelGenericNumberCustomerNumber, "FormCustomer");
                ct.TranslateLabel(LabelGenericNumberSupplierNumber, "FormSupplier");
                ct.TranslateLabel(LabelGenericNumberEmployeeNumber, "FormCrew");
                ct.TranslateLabel(LabelGenericNumberDebtorNumber, "FormDebtorsNumber");
                ct.TranslateLabel(LabelGenericNumberCreditorNumber, "FormVendorNumber");
                ct.TranslateLabel(LabelGenericNumberProject, "FormProject");
                ct.TranslateLabel(LabelGenericNumberDeviceCheckProtocol, "FormDeviceCheckProtocols");
                ct.TranslateLabel(LabelGenericNumberTransportProcess, "FormTransportProcess");
                ct.TranslateLabel(LabelGenericNumberTransportShipment, "FormTransportShipment");
                ct.TranslateLabel(LabelGenericNumberTransportPackage, "FormTransportPackage");
                ct.TranslateLabel(LabelGenericNumberCashBook, "FormCashBook");
                ct.TranslateLabel(LabelGenericNumberArticleLocationProtocol, "FormArticleLocationProtocol");

                // The process-assignment user control translates itself. It gets the translator
                // built above instead of fetching its own, so its text uses the culture set up at
                // the top of this method.
                GenericNumberProcessAssignmentsUserControl.TranslateControls(ct);

                // Every edit button listed here gets the same generic edit tooltip, and
                // TranslateCode is called once per button. The edit buttons covered are the
                // article kinds, the person-related numbers, project and device check protocol.
                ButtonEditGenericNumberRentalArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberSellingArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberCrewArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberTransportArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberConsumableArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberInventoryArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberStocklessArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberServiceArticle.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberCustomerNumber.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberSupplierNumber.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberEmployeeNumber.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberDebtorNumber.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberCreditorNumber.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberProject.ToolTip = ct.TranslateCode("ToolTipEdit");
                ButtonEditGenericNumberDeviceCheckProtocol.ToolTip = ct.TranslateCode("ToolTipEdit");

                //Workflows
                ((TextBlock)((Grid)ButtonWorkflow.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Workflow");
                // The workflow section's page heading is the control named
                // TextBlockExportValidationHeadline, and it gets the Workflow key, the same key as
                // the navigation button above.
                TextBlockExportValidationHeadline.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Workflow");

                // The search user control gets the data collection itself with null as its second
                // argument, not the translator object, so it does its own lookups.
                TextBoxSearchUserControl.TranslateControls(_dataCollection, null);
                // The next statements set the sub-headings of the workflow page. Each sub-heading
                // has its own key, set through GetTranslation.
                TextBlockArticleHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticle");
                TextBlockEditNotesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridEditNotes");
                TextBlockHistoryHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridHistory");
                TextBlockPersonHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridPerson");
                TextBlockProcessesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridProcesses");
                TextBlockProcessReleaseProcessesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessReleaseProcess");
                TextBlockProcessDefaultsHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessDefaults");
                TextBlockProcessTimetrackingHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTracking");
                TextBlockProcessMiscHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessMisc");
                TextBlockRevisionHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridRevision");
                TextBlockPersonValidationHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("PersonValidation");
                TextBlockDimensions.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DimensionValidation");
                TextBlockInstances.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InstanceValidation");
                TextBlockInstancesAssignment.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("AssignmentValidation");
                TextBlockValidateSupplies.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SupplyValidation");
                TextBlockProcessAutomationHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessStatus");
                TextBlockCostCenterHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CostCenterProcessStandards");
                // LabelCostCenter and LabelCounterCostCenter are set through Text, not through
                // TranslateLabel. These two column headings over the cost-center defaults are text
                // controls, not Label controls.
                LabelCostCenter.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCostCenter");
                LabelCounterCostCenter.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCounterCostCenter");
                TextBlockProcessAvailabilityValidation.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessAvailabilityValidation");
                TextBlockLackQuantities.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineLackQuantities");
                TextBlockAccountsHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemAccounts");
                TextBlockSpecialWorkflows.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SpecialWorkflows");
                TextBlockProcessProjectHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridProcessProject");
                TextBlockProcessAutomateHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessAutomation");
                TextBlockProcessConversionHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcessConversion");
                TextBlockProcessPositionsHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositions");
                TextBlockProcessInvoicesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormInvoices");
                TextBlockProcessOrdersHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormOrders");
                TextBlockProcessReceiptNotesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReceiptNotes");
                TextBlockProcessOfferHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormOffers");

                // The three allow-export-despite-errors labels, for all processes,
                // offers/inquiries and confirmations/orders, match the three info-image tooltips
                // set further down with ToolTip keys that follow the same pattern.
                ct.TranslateLabel(LabelAllowProcessExportDespiteValidationErrors, "FormAllowProcessExportDespiteValidationErrors");

                ct.TranslateLabel(LabelAllowProcessExportDespiteValidationErrorsOffersInquiries, "FormAllowProcessExportDespiteValidationErrorsOffersInquiries");

                ct.TranslateLabel(LabelAllowProcessExportDespiteValidationErrorsConfirmationsOrders, "FormAllowProcessExportDespiteValidationErrorsConfirmationsOrders");

                // The validation labels follow one pattern: the control name after "Label" matches
                // the key after "Form". Their info-image tooltips are set further down with the
                // same suffix after "ToolTip". Keeping the three names in step makes it easy to
                // match a label to its hint.
                ct.TranslateLabel(LabelValidatePostionHasAccount, "FormValidatePositionHasAccount");
                ct.TranslateLabel(LabelValidatePostionHasCostCenter, "FormValidatePositionHasCostCenter");
                ct.TranslateLabel(LabelValidateDrivers, "FormValidateDrivers");
                ct.TranslateLabel(LabelValidatePaymentTerms, "FormValidatePaymentTerms");
                ct.TranslateLabel(LabelValidateIsBlocked, "FormValidateIsBlocked");
                ct.TranslateLabel(LabelValidateReminder, "FormValidateReminder");
                ct.TranslateLabel(LabelTemporaryLockCustomer, "FormTemporaryLockCustomer");
                ct.TranslateLabel(LabelValidateCreditLimit, "FormValidateCreditLimit");
                ct.TranslateLabel(LabelValidatePersonInstances, "FormValidatePersonInstances");
                ct.TranslateLabel(LabelValidateSummariesForOverbooking, "FormValidateSummariesForOverbooking");
                ct.TranslateLabel(LabelValidateInstancesAssignmentForOverbooking, "FormValidateInstancesAssignmentForOverbooking");
                ct.TranslateLabel(LabelValidateInstancesAssignmentForOverreservation, "FormValidateInstancesAssignmentForOverreservation");
                ct.TranslateLabel(LabelValidateInstancesAssignmentForUnderbooking, "FormValidateInstancesAssignmentForUnderbooking");
                ct.TranslateLabel(LabelValidateSuppliesMinimumOrderAmountForSellingRental, "FormValidateSuppliesMinimumOrderAmountForSellingRental");
                ct.TranslateLabel(LabelValidateSuppliesMinimumOrderAmountForPurchaseCharter, "FormValidateSuppliesMinimumOrderAmountForPurchaseCharter");
                ct.TranslateLabel(LabelValidateSuppliesMaximumOrderAmount, "FormValidateSuppliesMaximumOrderAmount");
                // The three lack-quantity labels use keys that start with FormLabel, not the plain
                // Form prefix used by the labels around them.
                ct.TranslateLabel(LabelLackQuantitiesProcessDays, "FormLabelLackQuantitiesProcessDays");
                ct.TranslateLabel(LabelLackQuantitiesProcessDayFactor, "FormLabelLackQuantitiesProcessDayFactor");
                ct.TranslateLabel(LabelLackQuantitiesProcessCommission, "FormLabelLackQuantitiesProcessCommission");
                ct.TranslateLabel(LabelValidateDimensionsWeight, "FormValidateDimensionsWeight");
                ct.TranslateLabel(LabelValidateDimensionsLength, "FormValidateDimensionsLength");
                ct.TranslateLabel(LabelValidateDimensionsVolume, "FormValidateDimensionsVolume");
                ct.TranslateLabel(LabelValidateMinimumMargin, "FormValidateMinimumMargin");
                ct.TranslateLabel(LabelValidatePersonUserLimits, "FormValidatePersonUserLimits");
                ct.TranslateLabel(LabelCrewConfirmationStatusChanged, "FormCrewConfirmationStatusChanged");
                ct.TranslateLabel(LabelValidateInstancesDeviceCheckDuringRuntime, "FormValidateInstancesDeviceCheckDuringRuntime");
                ct.TranslateLabel(LabelValidateInstancesBroken, "FormValidateInstancesBroken");
                ct.TranslateLabel(LabelValidateInstancesRentalFullyReturned, "FormValidateInstancesRentalFullyReturned");
                ct.TranslateLabel(LabelValidateInstancesMultipleArticleBooking, "FormValidateInstancesMultipleArticleBooking");
                ct.TranslateLabel(LabelValidateInstancesTemporaryArticles, "FormValidateInstancesTemporaryArticles");
                ct.TranslateLabel(LabelValidateInstancesExternalArticles, "FormValidateInstancesExternalArticles");
                ct.TranslateLabel(LabelValidateInstancesArchivedArticles, "FormValidateInstancesArchivedArticles");
                ct.TranslateLabel(LabelValidateFullyTranslatedArticles, "FormValidateFullyTranslatedArticles");
                ct.TranslateLabel(LabelValidateIncludeOfferAmount, "FormValidateIncludeOfferAmount");
                ct.TranslateLabel(LabelDoNotValidateSellingAmount, "FormDoNotValidateSellingAmount");
                ct.TranslateLabel(LabelEnableHistory, "FormEnableHistory");

                // The export-message and lock-deletion labels have matching info images further
                // down. The lock-deletion image uses an Info key, not a ToolTip key.
                ct.TranslateLabel(LabelShowValidationMessageOnExport, "FormShowValidationMessageOnExport");
                ct.TranslateLabel(LabelLockDeleteExportedConfirmations, "FormLockDeleteExportedConfirmations");

                ct.TranslateLabel(LabelInstallationdatesAcceptionWorkflow, "FormInstallationdatesAcceptionWorkflow");

                // The serial-addendum switch and its maximum-length label sit next to each other
                // with separate keys.
                ct.TranslateLabel(LabelUseSerialAddendum, "FormUseSerialAddendum");
                ct.TranslateLabel(LabelSerialAddendumMaxLength, "FormSerialAddendumMaxLength");

                ct.TranslateLabel(LabelDefaultConfigurablePositionDayFactor, "FormDefaultConfigurablePositionDayFactor");
                // From here on, many TranslateLabel calls are given the text returned by
                // ct.TranslateCode(key), not the key itself. So the value TranslateLabel receives
                // is already the looked-up text for that key.
                ct.TranslateLabel(LabelAllowEditPositionAccount, ct.TranslateCode("FormAllowEditPositionAccount"));
                ct.TranslateLabel(LabelAllowOrderingOffer, ct.TranslateCode("FormAllowOrderingOffer"));
                ct.TranslateLabel(LabelAllowDeliveryNotesWithoutAssigningDevices, ct.TranslateCode("FormDeliveryNotesWithoutAssigningDevices"));
                ct.TranslateLabel(LabelDefaultProcessVariation, ct.TranslateCode("FormDefaultProcessVariation"));
                ct.TranslateLabel(LabelAutoSetDeliveryDate, ct.TranslateCode("FormAutoSetDeliveryDate"));
                // The unit label after the auto-set delivery date input uses GridAmountTotalDays,
                // so it reads the same as that grid column heading.
                ct.TranslateLabel(LabelAutoSetDeliveryDateDays, ct.TranslateCode("GridAmountTotalDays"));
                ct.TranslateLabel(LabelRentalWithoutWorkingDays, ct.TranslateCode("FormRentalWithoutWorkingDays"));

                // The four SEPA labels are followed by seven tooltip assignments. The group-data
                // and block-warnings keys each go on both a check box and an info image, and the
                // reason-format key goes on both its info image and its text box, so each hint
                // shows in two places.
                ct.TranslateLabel(LabelGroupSEPAData, ct.TranslateCode("FormGroupSEPAData"));
                ct.TranslateLabel(LabelSEPAReasonFormat, ct.TranslateCode("FormSEPAReasonFormat"));
                ct.TranslateLabel(LabelSEPABatchBooking, ct.TranslateCode("FormSEPABatchBooking"));
                ct.TranslateLabel(LabelSEPABlockWarnings, ct.TranslateCode("FormSEPABlockWarnings"));
                ImageInfoNoticeGroupSEPAData.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGroupSEPAData");
                ImageInfoNoticeSEPAReasonFormat.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSEPAReasonFormat");
                CheckBoxGroupSEPAData.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGroupSEPAData");
                CheckBoxSEPABatchBooking.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSEPABatchBooking");
                TextBoxSEPAReasonFormat.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSEPAReasonFormat");
                CheckBoxSEPABlockWarnings.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSEPABlockWarnings");
                ImageInfoNoticeSEPABlockWarnings.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSEPABlockWarnings");

                // This key starts with "Label", not "Form". It labels the process-status area
                // whose info image gets the ProcessStatus tooltip on the next line.
                ct.TranslateLabel(LabelSetProcessStatus, "LabelSetProcessStatus");
                ImageInfoNoticeProcessAutomation.ToolTip = ct.TranslateCode("ToolTipProcessStatus");
                // There is one status label for each event after which a process status can be
                // set: archive, cancel, partial delivery note, delivery note, partial invoice and
                // invoice.
                ct.TranslateLabel(LabelProcessStatusAfterArchive, "FormProcessStatusAfterArchive");
                ct.TranslateLabel(LabelProcessStatusAfterCancel, "FormProcessStatusAfterCancel");
                ct.TranslateLabel(LabelProcessStatusAfterPartialDeliveryNote, "FormProcessStatusAfterPartialDeliveryNote");
                ct.TranslateLabel(LabelProcessStatusAfterDeliveryNote, "FormProcessStatusAfterDeliveryNote");
                ct.TranslateLabel(LabelProcessStatusAfterPartialInvoice, "FormProcessStatusAfterPartialInvoice");
                ct.TranslateLabel(LabelProcessStatusAfterInvoice, "FormProcessStatusAfterInvoice");

                // From here to the end of the account options, labels go through TranslateCode.
                // The keys follow the Form + control-name pattern, except that
                // LabelOnlyNextPersonNumberButton uses FormOnlyNextPersonNumber.
                ct.TranslateLabel(LabelCalculateArticleAvailabilityType, ct.TranslateCode("FormCalculateArticleAvailabilityType"));
                // This label gets its key directly. Its info image tooltip comes from a direct
                // GetTranslation on the matching ToolTip key.
                ct.TranslateLabel(LabelAvailabilityOverviewIncludeOffersWithProbability, "FormAvailabilityOverviewIncludeOffersWithProbability");
                ImageInfoAvailabilityOverviewIncludeOffersWithProbability.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAvailabilityOverviewIncludeOffersWithProbability");
                ct.TranslateLabel(LabelUniqueSellingSerialReservation, ct.TranslateCode("FormUniqueSellingSerialReservation"));
                ct.TranslateLabel(LabelIgnoreSerialsValidationForInvoices, ct.TranslateCode("FormIgnoreSerialsValidationForInvoices"));
                ct.TranslateLabel(LabelAdvancedPersonValidation, ct.TranslateCode("FormAdvancedPersonValidation"));
                ct.TranslateLabel(LabelFillEmptyPersonNumber, ct.TranslateCode("FormFillEmptyPersonNumber"));
                ct.TranslateLabel(LabelCheckPersonNumberDuplication, ct.TranslateCode("FormCheckPersonNumberDuplication"));
                ct.TranslateLabel(LabelOnlyNextPersonNumberButton, ct.TranslateCode("FormOnlyNextPersonNumber"));
                ct.TranslateLabel(LabelAskForPersonSplit, ct.TranslateCode("FormAskForPersonSplit"));
                ct.TranslateLabel(LabelShowPersonPopUps, ct.TranslateCode("FormShowPersonPopUps"));
                ct.TranslateLabel(LabelReminderToNotice, ct.TranslateCode("FormRemindersToNotice"));
                ct.TranslateLabel(LabelRequireAccountNumber, ct.TranslateCode("FormRequireAccountNumber"));
                ct.TranslateLabel(LabelValidateBillingInformationForOrders, ct.TranslateCode("FormValidateBillingInformationForOrders"));
                ct.TranslateLabel(LabelSetAccountNumberEqualToCustomerNumber, ct.TranslateCode("FormSetAccountNumberEqualToCustomerNumber"));
                // The check box's tooltip uses the same Form key as its label, so hovering shows
                // the label text again, not a separate explanation.
                CheckBoxSetAccountNumberEqualToCustomerNumber.ToolTip = ct.TranslateCode("FormSetAccountNumberEqualToCustomerNumber");
                ct.TranslateLabel(LabelUseGenericAccountNumber, ct.TranslateCode("FormUseGenericAccountNumber"));
                ct.TranslateLabel(LabelCheckAccountNumberDuplication, ct.TranslateCode("FormCheckAccountNumberDuplication"));
                ct.TranslateLabel(LabelWriteObjectChangesHistory, ct.TranslateCode("FormWriteObjectChangesHistory"));
                ct.TranslateLabel(LabelAutomateProcessValidation, ct.TranslateCode("FormAutomateProcessValidation"));
                ct.TranslateLabel(LabelAutomateCalculateCollisionsConfirmation, ct.TranslateCode("FormAutomateCalculateCollisionsConfirmation"));
                ct.TranslateLabel(LabelAutomateCalculateCollisionsOffer, ct.TranslateCode("FormAutomateCalculateCollisionsOffer"));
                ct.TranslateLabel(LabelEnableTemporaryWarehouseAvailabilityCalculation, ct.TranslateCode("FormEnableTemporaryWarehouseAvailabilityCalculation"));
                ct.TranslateLabel(LabelCalculateTemporaryWarehouseAvailability, ct.TranslateCode("FormCalculateTemporaryWarehouseAvailability"));
                ct.TranslateLabel(LabelPreventDirectOrder, ct.TranslateCode("FormPreventDirectOrder"));
                ct.TranslateLabel(LabelEnableOrderRelease, ct.TranslateCode("FormEnableOrderRelease"));
                ct.TranslateLabel(LabelSupplyPositionFurtherDataRequired, ct.TranslateCode("FormSupplyPositionFurtherDataRequired"));
                // Unlike the lines around it, this label gets the key itself, not a TranslateCode
                // result.
                ct.TranslateLabel(LabelEnableOrderChange, "FormEnableOrderChange");
                ct.TranslateLabel(LabelRestrictPositionsToSubGroupEndPoint, ct.TranslateCode("FormRestrictPositionsToSubGroupEndPoint"));
                ct.TranslateLabel(LabelRestrictCrewPositionsToSinglePerson, ct.TranslateCode("FormRestrictCrewPositionsToSinglePerson"));
                ct.TranslateLabel(LabelTransportPackageVolumeBuffer, ct.TranslateCode("FormTransportPackageVolumeBuffer"));
                ct.TranslateLabel(LabelTransportPackageWeightBuffer, ct.TranslateCode("FormTransportPackageWeightBuffer"));
                ct.TranslateLabel(LabelWriteDeliveryDateWithSupplyArticleDeliverytime, ct.TranslateCode("WriteDeliveryDateWithSupplyArticleDeliverytime"));
                ImageInfoNoticeWriteDeliveryDateWithSupplyArticleDeliverytime.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipWriteDeliveryDateWithSupplyArticleDeliverytime");
                ct.TranslateLabel(LabelWriteDeliveryDateWithSupplyArticleDeliverytime, ct.TranslateCode("WriteDeliveryDateWithSupplyArticleDeliverytime"));
                ImageInfoNoticeWriteDeliveryDateWithSupplyArticleDeliverytime.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipWriteDeliveryDateWithSupplyArticleDeliverytime");
                // The order-checking heading goes through TranslateTextBlock with a TranslateCode
                // result, which is the same approach as the labels around it.
                ct.TranslateTextBlock(TextBlockOrderChecking, ct.TranslateCode("GridOrderChecking"));
                // There are four check labels: technical and financial checks, each for conversion
                // and for the overview. Their info-image tooltips follow in the same order further
                // down.
                ct.TranslateLabel(LabelRequireTechnicalCheckInConversion, ct.TranslateCode("FormRequireTechnicalCheckInConversion"));
                ct.TranslateLabel(LabelRequireFinancialCheckInConversion, ct.TranslateCode("FormRequireFinancialCheckInConversion"));
                ct.TranslateLabel(LabelRequireTechnicalCheckInOverview, ct.TranslateCode("FormRequireTechnicalCheckInOverview"));
                ct.TranslateLabel(LabelRequireFinancialCheckInOverview, ct.TranslateCode("FormRequireFinancialCheckInOverview"));
                ct.TranslateLabel(LabelPreventMoreToOrderThanUsed, ct.TranslateCode("FormPreventMoreToOrderThanUsed"));
                ct.TranslateLabel(LabelSetDefaultUserOnProcessCreation, ct.TranslateCode("FormSetDefaultUserOnProcessCreation"));
                // This block sets the info-image tooltips for the validation and workflow labels
                // above. They are set through direct GetTranslation lookups, except the
                // supply-position image, which uses TranslateCode. Each image takes the key whose
                // suffix matches its label.
                ImageInfoNoticeAllowProcessExportDespiteValidationErrors.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAllowProcessExportDespiteValidationErrors");
                ImageInfoNoticeAllowProcessExportDespiteValidationErrorsOffersInquiries.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAllowProcessExportDespiteValidationErrorsOffersInquiries");
                ImageInfoNoticeAllowProcessExportDespiteValidationErrorsConfirmationsOrders.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAllowProcessExportDespiteValidationErrorsConfirmationsOrders");
                ImageInfoNoticeAutomateProcessValidation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutomateProcessValidation");
                ImageInfoEnableSupplyPositionFurtherDataRequired.ToolTip = ct.TranslateCode("ToolTipEnableSupplyPositionFurtherDataRequired");
                ImageInfoNoticeEnableTemporaryWarehouseAvailabilityCalculation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEnableTemporaryWarehouseAvailabilityCalculation");
                ImageInfoNoticeCalculateTemporaryWarehouseAvailability.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCalculateTemporaryWarehouseAvailability");
                ImageInfoPreventDirectOrder.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipPreventDirectOrder");
                ImageInfoNoticeValidateDrivers.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateDrivers");
                ImageInfoNoticeValidatePersonInstances.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidatePersonInstances");
                ImageInfoNoticeValidatePaymentTerms.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidatePaymentTerms");
                ImageInfoNoticeValidateIsBlocked.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateIsBlocked");
                ImageInfoNoticeValidateReminder.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateReminder");
                ImageInfoNoticeTemporaryLockCustomer.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTemporaryLockCustomer");
                ImageInfoNoticeValidateCreditLimit.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateCreditLimit");
                ImageInfoNoticeValidateSummariesForOverbooking.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateSummariesForOverbooking");
                ImageInfoNoticeValidateInstancesAssignmentForOverbooking.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesAssignmentForOverbooking");
                ImageInfoNoticeValidateInstancesAssignmentForOverreservation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesAssignmentForOverreservation");
                ImageInfoNoticeValidateInstancesAssignmentForUnderbooking.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesAssignmentForUnderbooking");
                ImageInfoNoticeValidateSuppliesMinimumOrderAmountForSellingRental.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateSuppliesMinimumOrderAmountForSellingRental");
                ImageInfoNoticeValidateSuppliesMinimumOrderAmountForPurchaseCharter.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateSuppliesMinimumOrderAmountForPurchaseCharter");
                ImageInfoNoticeValidateSuppliesMaximumOrderAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateSuppliesMaximumOrderAmount");
                ImageInfoNoticeValidateDimensionsWeight.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateDimensionsWeight");
                ImageInfoNoticeValidateDimensionsLength.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateDimensionsLength");
                ImageInfoNoticeValidateDimensionsVolume.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateDimensionsVolume");
                ImageInfoNoticeValidateInstancesDeviceCheckDuringRuntime.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesDeviceCheckDuringRuntime");
                ImageInfoNoticeValidateInstancesBroken.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesBroken");
                ImageInfoNoticeValidateInstancesRentalFullyReturned.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesRentalFullyReturned");
                ImageInfoNoticeValidateInstancesMultipleArticleBooking.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesMultipleArticleBooking");
                ImageInfoNoticeValidateInstancesTemporaryArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesTemporaryArticles");
                ImageInfoNoticeValidateInstancesExternalArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesExternalArticles");
                ImageInfoNoticeValidateInstancesArchivedArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateInstancesArchivedArticles");
                ImageInfoNoticeValidateFullyTranslatedArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateFullyTranslatedArticles");
                ImageInfoNoticeValidateMinimumMargin.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateMinimumMargin");
                ImageInfoNoticeValidatePersonUserLimits.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidatePersonUserLimits");
                // The crew-confirmation image uses a key starting with InfoNotice, not ToolTip.
                // Its label has the same suffix.
                ImageInfoNoticeCrewConfirmationStatusChanged.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeCrewConfirmationStatusChanged");
                ImageInfoNoticeValidateIncludeOfferAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateIncludeOfferAmount");
                ImageInfoNoticeDoNotValidateSellingAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipDoNotValidateSellingAmount");
                ImageInfoNoticeShowValidationMessageOnExport.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowValidationMessageOnExport");
                ImageInfoNoticeLockDeleteExportedConfirmations.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoLockDeleteExportedConfirmations");
                ImageInfoNoticeRevisionSuffix.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRevisionSuffix");
                // These two images get tooltips here from direct lookups. The additional-instances
                // image is set again later from the same key, so the text it ends up with is the
                // same.
                ImageOverwriteAgentOnConversion.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipOverwriteAgentOnConversion");
                ImageAdditionalInstancesSelectable.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAdditionalInstancesSelectable");
                ImageInfoNoticeRequireTechnicalCheckInConversion.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRequireTechnicalCheckInConversion");
                ImageInfoNoticeRequireFinancialCheckInConversion.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRequireFinancialCheckInConversion");
                ImageInfoNoticeRequireTechnicalCheckInOverview.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRequireTechnicalCheckInOverview");
                ImageInfoNoticeRequireFinancialCheckInOverview.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRequireFinancialCheckInOverview");
                ImageInfoNoticePreventMoreToOrderThanUsed.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipPreventMoreToOrderThanUsed");
                ImageInfoNoticeInstallationdatesAcceptionWorkflow.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipInstallationdatesAcceptionWorkflow");
                ImageInfoNoticeCancellationReasonOffer.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCancellationReasonOffer");
                ImageInfoPartialRuntimeInvoices.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipPartialRuntimeInvoices");
                // Check boxes that have no info image get their hint set directly on the box
                // through TranslateCode.
                ImageInfoNoticeProjectManagerAsCommissionPartner.ToolTip = ct.TranslateCode("ToolTipProjectManagerAsCommissionPartner");
                CheckBoxWorkingDayReductionEarlyAcceptedArticles.ToolTip = ct.TranslateCode("ToolTipPartialRuntimeInvoicesEnabled");
                CheckBoxInventoryInstanceScanRequired.ToolTip = ct.TranslateCode("ToolTipInventoryInstanceScanRequired");
                CheckBoxConnectOptionalReferenceWithParent.ToolTip = ct.TranslateCode("ToolTipConnectOptionalReferenceWithParent");
                CheckBoxOverwriteAgentOnConversion.ToolTip = ct.TranslateCode("ToolTipOverwriteAgentOnConversion");
                CheckBoxOptionalContainerPartsRemainOptional.ToolTip = ct.TranslateCode("ToolTipOptionalContainerPartsRemainOptional");
                CheckBoxClientSpecificArticleSeparation.ToolTip = ct.TranslateCode("InfoClientSpecificArticleSeparation");

                // These are the article default and inventory labels. The labels for discountable,
                // skonto-able, kickback-able and insured use short keys shared with the article
                // form, not keys specific to settings.
                ct.TranslateLabel(LabelValidateRequiredDocumentAtArticleSave, "FormValidateRequiredDocumentsArticle");
                ct.TranslateLabel(LabelScanRequired, "FormScanRequired");
                ct.TranslateLabel(LabelIsDiscountable, "FormDiscountable");
                ct.TranslateLabel(LabelIsSkontoable, "FormSkontoAble");
                ct.TranslateLabel(LabelArticleIsGeneralKickbackableByDefault, "FormIsKickbackable");
                ct.TranslateLabel(LabelIsInsured, "FormTransportInsurance");
                ct.TranslateLabel(LabelShowArticleTranslations, "FormShowArticleTranslations");
                ct.TranslateLabel(LabelValidateRequiredDocumentDuringProcessValidation, "FormValidateRequiredDocumentPosition");
                ct.TranslateLabel(LabelValidateRequiredDocumentProcess, "FormValidateRequiredDocumentProcess");
                ct.TranslateLabel(LabelValidateRequiredDocumentProcessProject, "FormValidateRequiredDocumentProcessProject");
                ct.TranslateLabel(LabelValidateRequiredDocumentPerson, "FormValidateRequiredDocumentPerson");
                ct.TranslateLabel(LabelMarkArticleDefectOnReturn, "FormMarkArticleDefectOnReturn");
                ct.TranslateLabel(LabelWorkingDayReductionEarlyAcceptedArticles, "FormWorkingDayReductionEarlyAcceptedArticles");
                ct.TranslateLabel(LabelInventoryInstanceScanRequired, "FormInventoryInstanceScanRequired");
                ct.TranslateLabel(LabelInventoryInstanceScanDirectTransfer, "FormInventoryInstanceScanDirectTransfer");
                ct.TranslateLabel(LabelInventorySingleTransfer, "FormInventorySingleTransfer");
                ct.TranslateLabel(LabelInventoryTransferOnlyPossibleAfterFinish, "FormInventoryTransferOnlyPossibleAfterFinish");
                ct.TranslateLabel(LabelInventoryForceUniformManagementType, "FormInventoryForceUniformManagementType");
                // The inventory labels each have their own key and no tooltip. The inventory
                // heading below them is set with a direct lookup.
                ct.TranslateLabel(LabelInventoryCheckBarcodeInputTimer, "FormInventoryCheckBarcodeInputTimer");
                ct.TranslateLabel(LabelInventoryArticleNotAvailable, "FormInventoryArticleNotAvailable");
                ct.TranslateLabel(LabelInventoryAutomaticSave, "FormInventoryAutomaticSave");
                ct.TranslateLabel(LabelInventoryLockArticleMovement, "FormInventoryLockArticleMovement");
                ct.TranslateLabel(LabelInventoryCreateEmptyEntries, "FormInventoryCreateEmptyEntries");
                ct.TranslateLabel(LabelInventoryEnforceInstanceView, "FormInventoryEnforceInstanceView");
                ct.TranslateLabel(LabelInventoryDisableInstanceSummarySearch, "FormInventoryDisableInstanceSummarySearch");
                ct.TranslateLabel(LabelInventoryGreenOnAny, "FormInventoryGreenOnAny");
                TextBlockInventoryHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Inventory");
                ct.TranslateLabel(LabelConnectOptionalReferenceWithParent, "FormConnectOptionalReferenceWithParent");
                ct.TranslateLabel(LabelOptionalContainerPartsRemainOptional, "FormOptionalContainerPartsRemainOptional");
                ct.TranslateLabel(LabelClientSpecificArticleSeparation, "FormClientSpecificArticleSeparation");
                ct.TranslateLabel(LabelEnforceSinglePersonClient, "FormEnforceSinglePersonClient");
                ct.TranslateLabel(LabelResetOrderPositionPricesForQuickIncomingInvoice, "FormResetOrderPositionPricesForQuickIncomingInvoice");
                ct.TranslateLabel(LabelOverwriteAgentOnConversion, "FormOverwriteAgentOnConversion");

                // This TranslateLabel call takes a third key for the label's tooltip. The next
                // line puts that same tooltip key on the matching check box, so hovering over the
                // label or the box gives the same hint.
                ct.TranslateLabel(LabelArchiveExternalArticles, "FormArchiveExternalArticles", "ToolTipArchiveExternalArticles");
                ct.TranslateCheckBoxToolTip(CheckBoxArchiveExternalArticles, "ToolTipArchiveExternalArticles");

                // Same three-key pattern for the automatic lack-quantity stock-movement option:
                // the label gets a Form key plus a ToolTip key, and the check box gets that same
                // ToolTip key.
                ct.TranslateLabel(LabelUseAutomaticLackQuantityStockMovement, "FormUseAutomaticLackQuantityStockMovement", "ToolTipUseAutomaticLackQuantityStockMovement");
                ct.TranslateCheckBoxToolTip(CheckBoxUseAutomaticLackQuantityStockMovement, "ToolTipUseAutomaticLackQuantityStockMovement");

                //Additional Instance
                ct.TranslateLabel(LabelAdditionalInstancesSelectable, "FormAdditionalInstancesSelectable", "ToolTipAdditionalInstancesSelectable");
                // The additional-instances hint is set on the label through the three-argument
                // call, on the check box here, and on the info image on the next line, all from
                // one key. It was also set on the image earlier, so this repeats it with the same
                // text.
                ct.TranslateCheckBoxToolTip(CheckBoxAdditionalInstancesSelectable, "ToolTipAdditionalInstancesSelectable");
                ImageAdditionalInstancesSelectable.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAdditionalInstancesSelectable");

                //Delivery Note
                ct.TranslateLabel(LabelRemoveEmptyPositionSubGroupsInDeliveryNote, "FormRemoveEmptyPositionSubGroupsInDeliveryNote", "ToolTipRemoveEmptyPositionSubGroupsInDeliveryNote");

                //Receipt Note
                ct.TranslateLabel(LabelReceiptWithMultipleUser, "FormReceiptWithMultipleUser");
                // The two receipt-note labels have plain Form keys and no tooltip.
                ct.TranslateLabel(LabelReceiptInfoOnPosition, "FormReceiptInfoOnPosition");

                //Invoice
                ct.TranslateLabel(LabelPositionSyncDataIncludePrices, "FormPositionSyncDataIncludePrices");

                //Order Sync
                ct.TranslateLabel(LabelPurchasingPriceSyncToOrderDefaultValue, "FormPurchasingPriceSyncToOrderDefaultValue");

                // This label sits with the order-sync option above. Its key follows the usual Form
                // + name pattern.
                ct.TranslateLabel(LabelAutomaticReservingOfPositions, "FormAutomaticReservingOfPositions");

                // Automatic commission
                ct.TranslateLabel(LabelAutomaticCommissionCalculation, "FormAutomaticCommissionCalculation", "ToolTipAutomaticCommissionCalculation");
                // As with other three-key labels, the info image next to this label gets the same
                // ToolTip key, so the label and the image carry the same hint.
                ImageInfoNoticeAutomaticCommissionCalculation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutomaticCommissionCalculation");

                //Automatic ReturnOnCommission
                ct.TranslateLabel(LabelReturnArticlesOnCommission, "FormReturnArticlesOnCommission", "ToolTipReturnArticlesOnCommission");
                // Return-on-commission follows the same pattern: a three-argument TranslateLabel,
                // then the info image set from the same ToolTip key.
                ImageInfoReturnArticlesOnCommission.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipReturnArticlesOnCommission");

                // Automatic InvoiceEmalsending
                ct.TranslateLabel(LabelAutomaticSetCustomerInvoiceEmailOnProcess, "FormAutomaticSetCustomerInvoiceEmailOnProcess", "ToolTipAutomaticSetCustomerInvoiceEmailOnProcess");
                // The info image for setting the customer invoice e-mail on processes shows the
                // same hint as its label's tooltip.
                ImageInfoAutomaticSetCustomerInvoiceEmailOnProcess.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutomaticSetCustomerInvoiceEmailOnProcess");

                ct.TranslateLabel(LabelDownPaymentsReduceInvoiceAmount, "FormDownPaymentsReduceInvoiceAmount");

                ct.TranslateLabel(LabelForceEInvoice, "FormForceEInvoice");

                //MAPI
                ct.TranslateLabel(LabelMAPIHTMLExport, "FormMAPIHTMLExport");

                //Export Highlight Mode
                ct.TranslateLabel(LabelExportHighlightMode, "FormExportHighlightMode");
                // The export-highlight info image goes through TranslateToolTip with a key that
                // starts with "ImageInfo", the same as the control name.
                ct.TranslateToolTip(ImageInfoExportHighlightMode, "ImageInfoExportHighlightMode");

                ct.TranslateLabel(LabelValidateSerialsType, "FormValidateSerialsType");

                #region HACK
                // The check box and info image for the empty-subgroup option get the tooltip key
                // that the delivery-note label already got above. This gives the label, box and
                // image one hint.
                ct.TranslateCheckBoxToolTip(CheckBoxRemoveEmptyPositionSubGroupsInDeliveryNote, "ToolTipRemoveEmptyPositionSubGroupsInDeliveryNote");
                ImageInfoNoticeRemoveEmptyPositionSubGroupsInDeliveryNote.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipRemoveEmptyPositionSubGroupsInDeliveryNote");

                #endregion
                ct.TranslateLabel(LabelShowPopupOnConversion, "FormShowPopupOnConversion");

                ImageInfoNoticeValidateRequiredDocumentDuringProcessValidation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipValidateRequiredDocumentDuringProcessValidation");

                // This button takes its caption through a Text property, set directly, not through
                // TranslateButton.
                ButtonDefaultExportValidationProperties.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonDefaultExportValidationProperties");

                //Cost Centers
                ct.TranslateLabel(LabelCostCenterStandardRentalProcess, "FormRentalProcess");
                ct.TranslateLabel(LabelCostCenterStandardSellingProcess, "FormSalesProcess");
                ct.TranslateLabel(LabelCostCenterStandardCharterProcess, "FormCharterProcess");
                ct.TranslateLabel(LabelCostCenterStandardPurchaseProcess, "FormPurchaseProcess");
                ct.TranslateLabel(LabelCostCenterStandardServiceProcess, "FormServiceProcess");
                ct.TranslateLabel(LabelCostCenterStandardInstallationProcess, "FormInstallationProcess");
                ct.TranslateLabel(LabelCostCenterStandardManufacturingProcess, "FormManufacturingProcess");

                // This counter-cost-center column repeats the seven keys above in the same order,
                // so its rows line up with the cost-center rows.
                ct.TranslateLabel(LabelCounterCostCenterStandardRentalProcess, "FormRentalProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardSellingProcess, "FormSalesProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardCharterProcess, "FormCharterProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardPurchaseProcess, "FormPurchaseProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardServiceProcess, "FormServiceProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardInstallationProcess, "FormInstallationProcess");
                ct.TranslateLabel(LabelCounterCostCenterStandardManufacturingProcess, "FormManufacturingProcess");

                //Customer
                ct.TranslateLabel(LabelHideBlockedCustomers, "FormHideBlockedCustomers");

                //Release Processes
                ct.TranslateLabel(LabelUseReleaseProcessForConfirmation, "FormUseReleaseProcessForConfirmation");
                ct.TranslateLabel(LabelUseReleaseProcessForOrder, "FormUseReleaseProcessForOrder");
                ct.TranslateLabel(LabelUseReleaseProcessForFAExport, "FormUseReleaseProcessForFAExport");
                ct.TranslateLabel(LabelUseReleaseProcessForInvoice, "FormUseReleaseProcessForInvoice", "ToolTipUseReleaseProcessForInvoice");
                ct.TranslateLabel(LabelUseReleaseProcessForDispo, "FormUseReleaseProcessForDispo", "ToolTipUseReleaseProcessForDispo");
                // These four labels follow the release-process group but have separate keys for
                // collective payment, the two configurators and data-warehouse export.
                ct.TranslateLabel(LabelAccountStandardCollectivePayment, "FormCollectivePayment");
                ct.TranslateLabel(LabelCaseConfigurator, "FormCaseConfigurator");
                ct.TranslateLabel(LabelTentConfigurator, "FormTentConfigurator");
                ct.TranslateLabel(LabelDataWarehouseExport, "FormDataWarehouseExport");

                //Project
                ct.TranslateLabel(LabelProcessProjectNumberEditable, "FormProcessProjectNumberEditable");

                //Miscellaneous
                ct.TranslateLabel(LabelCancellationReasonOffer, "FormCancellationReasonOffer");
                // These miscellaneous labels take plain keys. The matching info images for
                // cancellation reason and partial runtime invoices got their tooltips earlier in
                // the method.
                ct.TranslateLabel(LabelPartialRuntimeInvoices, "FormPartialRuntimeInvoices");
                ct.TranslateLabel(LabelShowColorBarInProcessHandler, "FormShowColorBarInProcessHandler");
                ct.TranslateLabel(LabelUseReleaseProcessForDeviceChecks, "FormUseReleaseProcessForDeviceChecks");

                //Day Workflow
                ct.TranslateLabel(LabelWorkingDaysEqualsExpectedInvoiceDate, "LabelExpectedInvoiceDateEqualsWorkingDays");
                ct.TranslateLabel(LabelWorkingDaysEqualsDeliveryDate, "LabelDeliveryDateEqualsWorkingDays");

                //Reminder
                ct.TranslateLabel(LabelReminderEscalationWorkflow, "FormReminderEscalationWorkflow");
                // The reminder-escalation and auto-commission info images are set right after
                // their labels with direct lookups on matching ToolTip keys.
                ImageInfoNoticeReminderEscalationWorkflow.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipReminderEscalationWorkflow");

                //ProcessAutomation
                ct.TranslateLabel(LabelProcessAutoCommission, "FormProcessAutoCommission");
                ImageInfoNoticeProcessAutoCommission.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipProcessAutoCommission");

                //Import
                ct.TranslateLabel(LabelKeepNonOverwrittenBaseDataOnContactChange, "FormKeepNonOverwrittenBaseDataOnContactChange");
                // The contact-change and address-change import labels are a pair with parallel
                // keys.
                ct.TranslateLabel(LabelKeepNonOverwrittenBaseDataOnAddressChange, "FormKeepNonOverwrittenBaseDataOnAddressChange");

                //Client Order
                ct.TranslateLabel(LabelProcessShowCustomerBalance, "FormProcessShowCustomerBalance");
                // The client-order label's key adds "Activate" to the control name,
                // FormActivateClientOrder.
                ct.TranslateLabel(LabelClientOrder, "FormActivateClientOrder");
                // ImageInfoClientOrderTextBlock shows the ToolTip key's text as its own Text, not
                // as a hover tooltip, so the hint is visible on the page.
                ImageInfoClientOrderTextBlock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipActivateClientOrder");

                // WebClient
                ct.TranslateLabel(LabelAllowedLoginAttemps, "FormAllowedLoginAttempts");
                // The allowed-login-attempts hint goes on the numeric input, not on a separate
                // info image.
                NumericAllowedLoginAttempts.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAllowedLoginAttempts");

                //Others
                ct.TranslateLabel(LabelBlockPersonNumberChange, "FormBlockPersonNumberChange");
                // The person-number-change image uses the key spelled
                // ToolTopBlockPersonNumberChange, which does not match the ToolTip spelling used
                // elsewhere.
                ImageInfoNoticeBlockPersonNumberChange.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTopBlockPersonNumberChange");

                // The offer reservation, packlist export and folder-creation labels have no
                // tooltip and each takes its own key.
                ct.TranslateLabel(LabelEnableReservationForOffers, "FormEnableReservationForOffers");

                ct.TranslateLabel(LabelEnablePacklistExportForOffers, "FormEnablePacklistExportForOffers");

                ct.TranslateLabel(LabelAutoGenerateFoldersOnOfferCreation, "FormAutoGenerateFoldersOnOfferCreation");

                #endregion
                #region Reminders
                ((TextBlock)((Grid)ButtonReminders.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Reminders");

                // The reminders heading shares its key with the navigation button above.
                TextBlockRemindersHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Reminders");
                // This label's Content is set directly to the FormArticle text, not through
                // TranslateLabel.
                LabelArticleUsedAsPosition.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticle");

                #endregion
                #region DataWareHouse

                //Export
                ((TextBlock)((Grid)ButtonExportSettings.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExportSettings");

                //NetworkPath

                ((TextBlock)((Grid)ButtonNetworkPathSettings.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNetworkPathSettings");

                //SharePoint
                ((TextBlock)((Grid)ButtonSharepoint.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("SharePoint");

                // The next section's heading is first set directly here and then set again through
                // TranslateTextBlock with the same key on the next line. The text for that one key
                // ends up in place either way.
                TextBlockSharepointHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("SharePoint");
                ct.TranslateTextBlock(TextBlockSharepointHeadline, "SharePoint");
                // The section's five sub-headings (articles, suppliers, logistic documents,
                // construction reports, exports) go through TranslateTextBlock with short keys.
                ct.TranslateTextBlock(TextBlockSharepointArticleHeadline, "Articles");
                ct.TranslateTextBlock(TextBlockSupplierHeadline, "Suppliers");
                ct.TranslateTextBlock(TextBlockLogisticDocumentsHeadline, "LogisticDocuments");
                ct.TranslateTextBlock(TextBlockConstructionReportsHeadline, "ConstructionReports");
                ct.TranslateTextBlock(TextBlockExportsHeadline, "Exports");

                // The labels that follow are for path and folder fields, grouped by the
                // sub-heading they sit under: article, supplier, logistic documents, construction
                // reports, then the position-list and project paths.
                ct.TranslateLabel(LabelSharepointActivate, "SharepointActivate");
                ct.TranslateLabel(LabelSharepointArticleRequiredDocumentsPath, "FormSharepointArticleRequiredDocumentsPath");
                ct.TranslateLabel(LabelSharepointSiteArticle, "FormSharepointSiteArticle");
                ct.TranslateLabel(LabelSharepointUrl, "FormSharepointUrl");
                ct.TranslateLabel(LabelSharepointSupplierPath, "FormSharepointSupplierPath");
                ct.TranslateLabel(LabelSharepointSupplierInquiryFolder, "FormSharepointSupplierInquiryFolder");
                ct.TranslateLabel(LabelSharepointSupplierOfferFolder, "FormSharepointSupplierOfferFolder");
                ct.TranslateLabel(LabelSharepointSupplierOrderFolder, "FormSharepointSupplierOrderFolder");
                ct.TranslateLabel(LabelSharepointSupplierOrderConfirmationFolder, "FormSharepointSupplierOrderConfirmationFolder");
                ct.TranslateLabel(LabelSharepointLogisticDocumentsPath, "FormSharepointLogisticDocumentsPath");
                ct.TranslateLabel(LabelSharepointDeliveryNoteFolder, "FormSharepointDeliveryNoteFolder");
                ct.TranslateLabel(LabelSharepointProformaFolder, "FormSharepointProformaFolder");
                ct.TranslateLabel(LabelSharepointRequiredDocumentsFolder, "FormSharepointRequiredDocumentsFolder");
                ct.TranslateLabel(LabelSharepointConstructionReportsPath, "FormSharepointConstructionReportsPath");
                ct.TranslateLabel(LabelSharepointConstructionReportDailyFolder, "FormSharepointConstructionReportDailyFolder");
                ct.TranslateLabel(LabelSharepointConstructionReportWeeklyFolder, "FormSharepointConstructionReportWeeklyFolder");
                ct.TranslateLabel(LabelSharepointConstructionReportMonthlyFolder, "FormSharepointConstructionReportMonthlyFolder");
                ct.TranslateLabel(LabelSharepointConstructionReportDelayFolder, "FormSharepointConstructionReportDelayFolder");
                ct.TranslateLabel(LabelSharepointPositionlistPath, "FormSharepointPositionlistPath");
                ct.TranslateLabel(LabelSharepointMsProjectPath, "FormSharepointMsProjectPath");

                #endregion
                #region Templates
                //Time Requests
                ((TextBlock)((Grid)ButtonTimeRequests.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTimeRequests");

                ((TextBlock)((Grid)ButtonTemplates.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTemplates");

                // The templates section's button and heading share one key. The time-requests
                // button above only has its caption set here.
                TextBlockTemplateHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTemplates");

                // The three font labels and the empty-row settings for headlines and subtotals
                // have separate keys, start and end each.
                ct.TranslateLabel(LabelGeneralFont, "FormGeneralFont");
                ct.TranslateLabel(LabelSubtotalFont, "FormSubtotalFont");
                ct.TranslateLabel(LabelHeadlineFont, "FormHeadlineFont");
                ct.TranslateLabel(LabelDefaultHeadlineCreateEmptyRowStart, "FormDefaultHeadlineCreateEmptyRowStart");
                ct.TranslateLabel(LabelDefaultHeadlineCreateEmptyRowEnd, "FormDefaultHeadlineCreateEmptyRowEnd");

                ct.TranslateLabel(LabelDefaultSubtotalCreateEmptyRowStart, "FormDefaultSubtotalCreateEmptyRowStart");
                ct.TranslateLabel(LabelDefaultSubtotalCreateEmptyRowEnd, "FormDefaultSubtotalCreateEmptyRowEnd");
                // These labels cover the subtotal defaults: bold value, reset, line after and page
                // break after. The subgroup position label follows.
                ct.TranslateLabel(LabelDefaultSubtotalValueIsBold, "FormDefaultSubtotalValueIsBold");
                ct.TranslateLabel(LabelDefaultResetSubtotal, "FormDefaultResetSubtotal");
                ct.TranslateLabel(LabelDefaultSubtotalCreateLineAfter, "FormDefaultSubtotalCreateLineAfter");
                ct.TranslateLabel(LabelDefaultSubtotalCreatePagebreakAfter, "FormDefaultSubtotalCreatePagebreakAfter");
                ct.TranslateLabel(LabelDefaultSubGroupCreatePosition, "FormDefaultSubGroupCreatePosition");

                ct.TranslateLabel(LabelEmbedFontsInPdf, "FormEmbedFontsInPdf");

                // Template buttons reuse the generic new/edit/delete/copy keys shared with the
                // bank-account buttons, with tooltip keys specific to templates.
                ct.TranslateButton(ButtonTemplateNew, "ButtonNew");
                ButtonTemplateNew.ToolTip = ct.TranslateCode("ToolTipNewTemplate");
                ct.TranslateButton(ButtonTemplateEdit, "ButtonEdit");
                ButtonTemplateEdit.ToolTip = ct.TranslateCode("ToolTipEditTemplate");
                ct.TranslateButton(ButtonTemplateDelete, "ButtonDelete");
                ButtonTemplateDelete.ToolTip = ct.TranslateCode("ToolTipDeleteTemplate");
                ct.TranslateButton(ButtonTemplateCopy, "ButtonCopy");
                ButtonTemplateCopy.ToolTip = ct.TranslateCode("ToolTipCopyTemplate");
                // Archive and unarchive take the Grid keys used for the same actions elsewhere.
                ct.TranslateButton(ButtonTemplateArchive, "GridArchive");
                ct.TranslateButton(ButtonTemplateUnArchive, "GridUnarchive");
                // TranslateCheckbox is called here with an explicit null third argument. Further
                // down it is called with two arguments for the dialing-code and screen-automation
                // check boxes.
                ct.TranslateCheckbox(CheckBoxHideArchivedTemplates, "FilterHideClosed", null);

                #endregion
                #region Telephony

                ((TextBlock)((Grid)ButtonTelephony.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTelephony");

                // The telephony heading and button share one key. The pause check box below gets
                // its own tooltip, set through TranslateCode.
                TextBlockTelephonyHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTelephony");
                ct.TranslateLabel(LabelUseTapi, "FormActivateTapi");
                ct.TranslateLabel(LabelPauseCallingHandler, "FormPauseCallingHandler");
                CheckBoxPauseCallManager.ToolTip = ct.TranslateCode("ToolTipPauseCallingHandler");
                // The key spelling FormCloseCallingHandlerIntervall matches the control name.
                ct.TranslateLabel(LabelCloseCallingHandlerIntervall, "FormCloseCallingHandlerIntervall");
                ct.TranslateLabel(LabelInternationalDialingCodeLabel, "FormInternationalDialingCode");
                ct.TranslateCheckbox(CheckBoxAheadInternationalDialingCode, "CheckBoxAheadInternationalDialCode");
                ct.TranslateLabel(LabelPhoneSystemIpAddress, "FormPhoneSystemIpAddress");
                ct.TranslateLabel(LabelLine, "FormLine");
                // The incoming- and outgoing-prefix labels use keys that say what is done: remove
                // the prefix on incoming numbers, add it on outgoing numbers.
                ct.TranslateLabel(LabelPrefixIncomingNumbers, "FormRemovePrefixForIncomingNumbers");
                ct.TranslateLabel(LabelPrefixOutgoingNumbers, "FormAddPrefixForOutgoingNumbers");
                ct.TranslateLabel(LabelExtensionNumber, "FormExtensionNumber");


                #endregion
                #region Scheduled Tasks
                ((TextBlock)((Grid)ButtonSTM.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ScheduledTasks");

                // The scheduled-tasks heading and button share one key. Three labels follow for
                // the mail server, the run switch and the error mail.
                TextBlockSTMHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ScheduledTasks");
                ct.TranslateLabel(LabelStmSmtp, "FormSmtp");
                ct.TranslateLabel(LabelRunSTM, "FormRunSTM");
                ct.TranslateLabel(LabelStmErrorMail, "FormStmErrorMail");

                #endregion
                #region Cash REgister
                ((TextBlock)((Grid)ButtonCashRegister.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCashRegisterATrust");

                // The cash-register heading shares its key with the button. The info image above
                // the activate label gets its tooltip first.
                TextBlockCashRegisterHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCashRegisterATrust");

                InfoCashRegisterActivate.ToolTip = ct.TranslateCode("InfoCashRegisterActivate");
                ct.TranslateLabel(LabelCashRegisterActivate, "FormCashRegisterActivate");
                // The password, URL and username labels here use the same generic keys that the
                // interfaces section uses for its own login fields. Editing one of those entries
                // changes both pages.
                ct.TranslateLabel(LabelCashRegisterPassword, "FormPassword");
                ct.TranslateLabel(LabelCashRegisterURL, "FormURL");
                ct.TranslateLabel(LabelCashRegisterId, "FormCashRegisterId");
                ct.TranslateLabel(LabelCashRegisterUsername, "FormUsername");
                ct.TranslateLabel(LabelCashRegisterAesKey, "FormAesKey");
                // The turnover and invoice counter labels close the cash-register section.
                ct.TranslateLabel(LabelCashRegisterTurnoverCounter, "FormTurnoverCounter");
                ct.TranslateLabel(LabelCashRegisterInvoiceCounter, "FormInvoiceCounter");
                #endregion
                #region Monitors Displays
                //Process screens
                ((TextBlock)((Grid)ButtonProcessScreens.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreens");

                // The process-screens heading and button share a key. Each screen block below
                // pairs a headline with labels built from the shared FormAmountItemsToShow and
                // FormRefreshTickSeconds keys, so every items-to-show label and every refresh
                // label reads alike.
                TextBlockProcessScreensHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreens");

                //Rental 
                TextBlockProcessScreensRentalHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensRentalHeadline");
                ct.TranslateLabel(LabelProcessScreensRentalAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensRentalSecondsTick, "FormRefreshTickSeconds");
                // Only the rental block adds a next-working-day label.
                ct.TranslateLabel(LabelProcessScreensDisplayNextWorkingDay, "FormProcessScreensDisplayNextWorkingDay");

                //Rental Article Return
                TextBlockProcessScreensRentalArticleReturnHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensRentalArticleReturnHeadline");
                ct.TranslateLabel(LabelProcessScreensRentalArticleReturnAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensRentalArticleReturnSecondsTick, "FormRefreshTickSeconds");


                //Selling
                TextBlockProcessScreensSellingHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensSellingHeadline");
                ct.TranslateLabel(LabelProcessScreensSellingAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensSellingSecondsTick, "FormRefreshTickSeconds");

                //Service
                TextBlockProcessScreensServiceHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensServiceHeadline");
                ct.TranslateLabel(LabelProcessScreensServiceAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensServiceSecondsTick, "FormRefreshTickSeconds");
                // The service block adds two day-count labels. Their info-image tooltips are set
                // further down, after the transport block, through TranslateCode.
                ct.TranslateLabel(LabelProcessScreensServiceToDoDays, "FormServiceScreenToDoDays");
                ct.TranslateLabel(LabelProcessScreensServiceOfferNoChangeDays, "FormServiceScreenOfferNoChangeDays");

                //Device Check
                TextBlockProcessScreensDeviceCheckHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensDeviceCheckHeadline");
                ct.TranslateLabel(LabelProcessScreensDeviceCheckAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensDeviceCheckSecondsTick, "FormRefreshTickSeconds");

                //Production
                TextBlockProcessScreensProductionHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenProduction");
                ct.TranslateLabel(LabelProcessScreensProductionAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensProductionSecondsTick, "FormRefreshTickSeconds");

                //Employment
                TextBlockProcessScreensEmploymentHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensEmploymentHeadline");
                // The employment and transport blocks get only a refresh-tick label, with no
                // items-to-show label.
                ct.TranslateLabel(LabelProcessScreensEmploymentSecondsTick, "FormRefreshTickSeconds");

                //Installation
                TextBlockProcessScreensInstallationHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensInstallationHeadline");
                ct.TranslateLabel(LabelProcessScreensInstallationAmountItems, "FormAmountItemsToShow");
                ct.TranslateLabel(LabelProcessScreensInstallationSecondsTick, "FormRefreshTickSeconds");
                // The installation block also has a cost-center label with its own key.
                ct.TranslateLabel(LabelProcessScreensInstallationCostCenter, "FormProcessScreenInstallationCostCenter");

                //Transport
                TextBlockProcessScreensTransportHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreensTransportHeadline");
                ct.TranslateLabel(LabelProcessScreensTransportSecondsTick, "FormRefreshTickSeconds");
                // These two tooltips belong to the service block's day-count info images, even
                // though they come after the transport label.
                InfoImageServiceToDoDays.ToolTip = ct.TranslateCode("InfoServiceToDoDays");
                InfoImageServiceOfferNoChangeDays.ToolTip = ct.TranslateCode("InfoServiceOfferNoChangeDays");

                //OfficeScreen
                ((TextBlock)((Grid)ButtonOfficeScreens.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("OfficeScreens");

                // The office-screens heading and button share one key. The controlling block
                // reuses the refresh-tick key and adds an offer-probability label.
                TextBlockOfficeScreensHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("OfficeScreens");

                //OfficeScreen Controlling
                TextBlockOfficeScreensControllingHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("OfficeScreensControllingHeadline");
                ct.TranslateLabel(LabelOfficeScreensControllingSecondsTick, "FormRefreshTickSeconds");
                ct.TranslateLabel(LabelOfficeScreensControllingOfferProbability, "FormConsiderOfferWithProbability");


                //OfficeScreen Browser
                TextBlockOfficeScreensBrowserHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("OfficeScreensBrowserHeadline");
                // The browser-path label gets its text through TranslateLabel and its tooltip
                // through a direct lookup on the next line, set on the label itself.
                ct.TranslateLabel(LabelOfficeScreensBrowserPath, "FormBrowserPath");
                LabelOfficeScreensBrowserPath.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipBrowserPath");
                ct.TranslateLabel(LabelOfficeScreensBrowserSecondsTick, "FormRefreshTickSeconds");

                //Screen Automation
                ((TextBlock)((Grid)ButtonScreenAutomation.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ScreenAutomation");

                // The screen-automation heading shares its key with the button. It is set on the
                // control named TextBlocScreenAutomationHeadline.
                TextBlocScreenAutomationHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ScreenAutomation");
                ct.TranslateLabel(LabelScreenAutomationSecondsTick, "FormRefreshTickSeconds");

                //Process Screen Automation
                TextBlockScreenAutomationProcessScreens.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ScreenAutomationProcessScreensHeadline");
                // The process-screen check boxes go through the two-argument TranslateCheckbox.
                // Their keys name the screens, without the Form prefix.
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensSelling, "ProcessScreenSelling");
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensRentalShort, "ProcessScreenRentalShort");
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensRental, "ProcessScreenRental");
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensService, "ProcessScreenService");
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensDeviceCheck, "ProcessScreenDeviceCheck");
                ct.TranslateCheckbox(CheckBoxScreenAutomationProcessScreensProduction, "ProcessScreenProduction");


                //Office Screen Automation
                TextBlockScreenAutomationOfficeScreens.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ScreenAutomationOfficeScreensHeadline");
                // The office-screen check boxes use the same two-argument TranslateCheckbox call
                // and keys as the process-screen ones.
                ct.TranslateCheckbox(CheckBoxScreenAutomationOfficeScreensControlling, "OfficeScreenControlling");
                ct.TranslateCheckbox(CheckBoxScreenAutomationOfficeScreensBrowser, "OfficeScreenBrowser");

                #endregion
                #region Required Fields

                ((TextBlock)((Grid)ButtonRequiredFields.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonRequiredFields");

                #endregion
                #region Interfaces
                #region Google

                ((TextBlock)((Grid)ButtonInterfaces.Content).Children[1]).Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("Interfaces");
                // The interfaces heading shares its key with the button. The first tab's header
                // and its headline share one key, and the webservice tab uses HeadlineWebservice.
                TextBlockInterfacesHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Interfaces");
                TextBlockHeadlineGoogle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("Google");
                TabItemGoogle.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Google");
                TabItemWebservice.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineWebservice");
                // The API key label is the only label translated on this tab.
                ct.TranslateLabel(LabelGoogleMapsApiKey, "FormGoogleMapsApiKey");

                #endregion

                #region CrewBrain

                // The headline and tab header for the second interface share one key. Its
                // activation, URL, username and password labels reuse generic keys, with the
                // activation label using the CheckBoxActivated key.
                TextBlockHeadlineCrewBrain.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CrewBrain");
                TabItemCrewBrain.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CrewBrain");

                ct.TranslateLabel(LabelCrewBrainActive, "CheckBoxActivated");
                ct.TranslateLabel(LabelCrewBrainUrl, "FormURL");
                ct.TranslateLabel(LabelCrewBrainUsername, "FormUsername");
                ct.TranslateLabel(LabelCrewBrainPassword, "FormPassword");

                // The project-type-id label has its own key. The info image below gets its tooltip
                // through a direct lookup.
                ct.TranslateLabel(LabelCrewBrainProjectTypeId, "FormCrewBrainProjectTypeId");


                ImageInfoCrewBrain.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("CrewBrainInfoToolTip");

                #endregion
                #endregion
                #region Buttons

                // The previous and next buttons for moving between pages get their captions here.
                ct.TranslateButton(ButtonPrev, "ButtonPrevious");
                ct.TranslateButton(ButtonNext, "ButtonNext");

                // Both save buttons get the ButtonSave key, so both show the same caption.
                ct.TranslateButton(ButtonSave2, "ButtonSave");
                ct.TranslateButton(ButtonSave, "ButtonSave");
                ct.TranslateButton(ButtonCancel, "ButtonCancel");
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends up here. It is handed to the Log
                // extension with null as its argument and is not thrown again, so the window opens
                // even if translation stops partway through.
                ex.Log(null);
            }
        }

        #endregion
    }
}
