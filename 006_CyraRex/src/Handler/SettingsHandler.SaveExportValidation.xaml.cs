/*
 * Manages the process, export-validation and workflow part of the settings window. A command
 * handler asks for confirmation and then puts a fixed group of validation checkboxes back to
 * preset states. SaveExportValidationSettings copies the current state of checkboxes, numeric
 * fields, text boxes, combo boxes and a date field into the given Settings object.
 * SaveRequiredFields hands saving to a user control. InitializeWorkflowSettings fills combo boxes
 * that the save method later reads by casting SelectedItem, so it has to run, and each combo box
 * needs a matching selection, before saving.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class SettingsHandler : Window
    {
        #region Process Settings

        /// <summary>
        /// Command handler that resets the export-validation checkboxes to a preset state after the
        /// user confirms. It only changes controls on screen and writes nothing to Settings; the
        /// new states reach Settings only when SaveExportValidationSettings runs later. Controls
        /// that are not listed below keep whatever the user set.
        /// </summary>
        private void ButtonDefaultExportValidationPropertiesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Any exception from the dialog or the checkbox updates is caught and logged below, so
            // a failure here never escapes the command and never ends the window.
            try
            {
                // The dialog receives this window as owner, then the configuration, then the
                // translated message text, then the translated headline. Only an OK result applies
                // the reset; Cancel or closing the dialog leaves every checkbox as it was.
                if (PopupControls.OkCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "InfoMessageDefaultExportValidationPropeties"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "HeadlineMessageDefaultExportValidationPropeties")) == MessageBoxResult.OK)
                {
                    // Thirty-three checkboxes are set here. All are set to true except
                    // LockDeleteExportedConfirmations, which is set to false, so after a reset
                    // exports are allowed despite validation errors and every listed validation is
                    // switched on.
                    CheckBoxAllowProcessExportDespiteValidationErrors.IsChecked = true;
                    CheckBoxAllowProcessExportDespiteValidationErrorsOffersInquiries.IsChecked = true;
                    CheckBoxAllowProcessExportDespiteValidationErrorsConfirmationsOrders.IsChecked = true;
                    CheckBoxShowValidationMessageOnExport.IsChecked = true;
                    // The only checkbox that the reset turns off. If the dialog is confirmed, this
                    // control ends unchecked even when it was checked before.
                    CheckBoxLockDeleteExportedConfirmations.IsChecked = false;
                    CheckBoxValidateDrivers.IsChecked = true;
                    CheckBoxValidatePersonInstances.IsChecked = true;
                    CheckBoxValidatePaymentTerms.IsChecked = true;
                    CheckBoxValidateIsBlocked.IsChecked = true;
                    CheckBoxValidateReminder.IsChecked = true;
                    CheckBoxTemporaryLockCustomer.IsChecked = true;
                    CheckBoxValidateCreditLimit.IsChecked = true;
                    CheckBoxValidateSummariesForOverbooking.IsChecked = true;
                    CheckBoxValidateInstancesAssignmentForOverbooking.IsChecked = true;
                    CheckBoxValidateInstancesAssignmentForOverreservation.IsChecked = true;
                    CheckBoxValidateInstancesAssignmentForUnderbooking.IsChecked = true;
                    CheckBoxValidateSuppliesMinimumOrderAmountForSellingRental.IsChecked = true;
                    CheckBoxValidateSuppliesMinimumOrderAmountForPurchaseCharter.IsChecked = true;
                    CheckBoxValidateSuppliesMaximumOrderAmount.IsChecked = true;
                    CheckBoxValidateDimensionsWeight.IsChecked = true;
                    CheckBoxValidateDimensionsLength.IsChecked = true;
                    CheckBoxValidateDimensionsVolume.IsChecked = true;
                    CheckBoxValidateInstancesDeviceCheckDuringRuntime.IsChecked = true;
                    CheckBoxValidateInstancesBroken.IsChecked = true;
                    CheckBoxValidateInstancesRentalFullyReturned.IsChecked = true;
                    CheckBoxValidateInstancesMultipleArticleBooking.IsChecked = true;
                    CheckBoxValidateInstancesTemporaryArticles.IsChecked = true;
                    CheckBoxValidateInstancesExternalArticles.IsChecked = true;
                    CheckBoxValidateInstancesArchivedArticles.IsChecked = true;
                    CheckBoxValidateFullyTranslatedArticles.IsChecked = true;
                    CheckBoxValidateIncludeOfferAmount.IsChecked = true;
                    CheckBoxValidateMinimumMargin.IsChecked = true;
                    CheckBoxValidatePersonUserLimits.IsChecked = true;
                }
            }
            catch (Exception exception)
            {
                // Log is an extension called on the exception. The exception is not rethrown, so
                // the caller sees the command as finished.
                exception.Log();
            }
        }

        /// <summary>
        /// Saves export validation settings
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="settings"></param>
        private void SaveExportValidationSettings(Configuration configuration, Settings settings)
        {
            // Each IsChecked is a nullable bool read through Value, which throws
            // InvalidOperationException when it holds null. These checkboxes must therefore be in
            // a definite checked or unchecked state at save time. The configuration parameter is
            // not read anywhere in this method; all values come from controls on this window.
            settings.AllowProcessExportDespiteValidationErrors =
                CheckBoxAllowProcessExportDespiteValidationErrors.IsChecked.Value;
            settings.AllowProcessExportDespiteValidationErrorsOffersInquiries =
                CheckBoxAllowProcessExportDespiteValidationErrorsOffersInquiries.IsChecked.Value;
            settings.AllowProcessExportDespiteValidationErrorsConfirmationsOrders =
                CheckBoxAllowProcessExportDespiteValidationErrorsConfirmationsOrders.IsChecked.Value;
            // Settings properties are overwritten one by one in the order listed. If one read
            // throws partway through, the properties assigned before it already hold the new
            // values and the ones after it keep their old values.
            settings.ShowValidationMessageOnExport = CheckBoxShowValidationMessageOnExport.IsChecked.Value;
            settings.LockDeleteExportedConfirmations = CheckBoxLockDeleteExportedConfirmations.IsChecked.Value;
            settings.ReminderEscalationWorkflow = CheckBoxReminderEscalationWorkflow.IsChecked.Value;
            settings.ValidatePostionHasAccount = CheckBoxValidatePostionHasAccount.IsChecked.Value;
            settings.ValidatePostionHasCostCenter = CheckBoxValidatePostionHasCostCenter.IsChecked.Value;
            settings.ValidateDrivers = CheckBoxValidateDrivers.IsChecked.Value;
            settings.ValidatePersonInstances = CheckBoxValidatePersonInstances.IsChecked.Value;
            settings.ValidatePaymentTerms = CheckBoxValidatePaymentTerms.IsChecked.Value;
            settings.ValidateIsBlocked = CheckBoxValidateIsBlocked.IsChecked.Value;
            settings.ValidateReminder = CheckBoxValidateReminder.IsChecked.Value;
            settings.TemporaryLockCustomer = CheckBoxTemporaryLockCustomer.IsChecked.Value;
            settings.ValidateCreditLimit = CheckBoxValidateCreditLimit.IsChecked.Value;
            settings.ValidateSummariesForOverbooking = CheckBoxValidateSummariesForOverbooking.IsChecked.Value;
            settings.ValidateInstancesAssignmentForOverbooking =
                CheckBoxValidateInstancesAssignmentForOverbooking.IsChecked.Value;
            settings.ValidateInstancesAssignmentForOverreservation =
                CheckBoxValidateInstancesAssignmentForOverreservation.IsChecked.Value;
            settings.ValidateInstancesAssignmentForUnderbooking =
                CheckBoxValidateInstancesAssignmentForUnderbooking.IsChecked.Value;
            settings.ValidateSuppliesMinimumOrderAmountForSellingRental =
                CheckBoxValidateSuppliesMinimumOrderAmountForSellingRental.IsChecked.Value;
            settings.ValidateSuppliesMinimumOrderAmountForPurchaseCharter =
                CheckBoxValidateSuppliesMinimumOrderAmountForPurchaseCharter.IsChecked.Value;
            settings.ValidateSuppliesMaximumOrderAmount = CheckBoxValidateSuppliesMaximumOrderAmount.IsChecked.Value;
            // Numeric up-down values are copied directly without any range check here, so whatever
            // limits the controls enforce are the only bounds on these settings.
            settings.LackQuantitiesProcessDays = NumericUpDownLackQuantitiesProcessDays.Value;
            settings.LackQuantitiesProcessDayFactor = NumericUpDownLackQuantitiesProcessDayFactor.Value;
            // The commission text is stored exactly as typed, with no trimming or format check, so
            // an empty box saves an empty string.
            settings.LackQuantitiesProcessCommission = TextBoxLackQuantitiesProcessCommission.Text;
            settings.ValidateDimensionsWeight = CheckBoxValidateDimensionsWeight.IsChecked.Value;
            settings.ValidateDimensionsLength = CheckBoxValidateDimensionsLength.IsChecked.Value;
            settings.ValidateDimensionsVolume = CheckBoxValidateDimensionsVolume.IsChecked.Value;
            settings.ValidateInstancesDeviceCheckDuringRuntime =
                CheckBoxValidateInstancesDeviceCheckDuringRuntime.IsChecked.Value;
            settings.ValidateInstancesBroken = CheckBoxValidateInstancesBroken.IsChecked.Value;
            settings.ValidateInstancesRentalFullyReturned =
                CheckBoxValidateInstancesRentalFullyReturned.IsChecked.Value;
            settings.ValidateInstancesMultipleArticleBooking =
                CheckBoxValidateInstancesMultipleArticleBooking.IsChecked.Value;
            settings.ValidateInstancesTemporaryArticles = CheckBoxValidateInstancesTemporaryArticles.IsChecked.Value;
            settings.ValidateInstancesExternalArticles = CheckBoxValidateInstancesExternalArticles.IsChecked.Value;
            settings.ValidateInstancesArchivedArticles = CheckBoxValidateInstancesArchivedArticles.IsChecked.Value;
            settings.ValidateFullyTranslatedArticles = CheckBoxValidateFullyTranslatedArticles.IsChecked.Value;
            settings.ValidateMinimumMargin = CheckBoxValidateMinimumMargin.IsChecked.Value;
            settings.ValidatePersonUserLimits = CheckBoxValidatePersonUserLimits.IsChecked.Value;
            settings.CrewConfirmationStatusChanged = CheckBoxCrewConfirmationStatusChanged.IsChecked.Value;
            settings.ValidateIncludeOfferAmount = CheckBoxValidateIncludeOfferAmount.IsChecked.Value;
            settings.DoNotValidateSellingAmount = CheckBoxDoNotValidateSellingAmount.IsChecked.Value;
            settings.EnableHistory = CheckBoxEnableHistory.IsChecked.Value;
            settings.ProcessProjectNumberEditable = CheckBoxProcessProjectNumberEditable.IsChecked.Value;
            // The explicit cast expects the selected item to be of exactly this type. An item of
            // any other type makes the cast throw, unlike the as conversion used for the export
            // highlight mode further down.
            settings.CalculateArticleAvailabilityType =
                (CalculateArticleAvailabilityType)ComboBoxCalculateArticleAvailabilityType.SelectedItem;
            settings.UniqueSellingSerialReservation = CheckBoxUniqueSellingSerialReservation.IsChecked.Value;
            settings.IgnoreSerialsValidationForInvoices = CheckBoxIgnoreSerialsValidationForInvoices.IsChecked.Value;
            settings.AdvancedPersonValidation = CheckBoxAdvancedPersonValidation.IsChecked.Value;
            settings.FillEmptyPersonNumber = CheckBoxFillEmptyPersonNumber.IsChecked.Value;
            settings.CheckPersonNumberDuplication = CheckBoxCheckPersonNumberDuplication.IsChecked.Value;
            settings.OnlyNextPersonNumberButton = CheckBoxOnlyNextPersonNumberButton.IsChecked.Value;
            settings.AskForPersonSplit = CheckBoxAskForPersonSplit.IsChecked.Value;
            settings.ReminderToNotice = CheckBoxReminderToNotice.IsChecked.Value;
            settings.BlockPersonNumberChange = CheckBoxBlockPersonNumberChange.IsChecked.Value;
            settings.ShowPersonPopUps = CheckBoxShowPersonPopUps.IsChecked.Value;
            settings.RequireAccountNumber = CheckBoxRequireAccountNumber.IsChecked.Value;
            settings.ValidateBillingInformationForOrders = CheckBoxValidateBillingInformationForOrders.IsChecked.Value;
            settings.SetAccountNumberEqualToCustomerNumber =
                CheckBoxSetAccountNumberEqualToCustomerNumber.IsChecked.Value;
            settings.UseGenericAccountNumber = CheckBoxUseGenericAccountNumber.IsChecked.Value;
            settings.CheckAccountNumberDuplication = CheckBoxCheckAccountNumberDuplication.IsChecked.Value;
            settings.WriteObjectChangesHistory = CheckBoxWriteObjectChangesHistory.IsChecked.Value;
            settings.WriteDeliveryDateWithSupplyArticleDeliveryTime =
                CheckBoxWriteDeliveryDateWithSupplyArticleDeliveryTime.IsChecked.Value;
            settings.AutomateProcessValidation = CheckBoxAutomateProcessValidation.IsChecked.Value;
            settings.AutomateCalculateCollisionsConfirmation =
                CheckBoxAutomateCalculateCollisionsConfirmation.IsChecked.Value;
            settings.AutomateCalculateCollisionsOffer = CheckBoxAutomateCalculateCollisionsOffer.IsChecked.Value;
            settings.EnableTemporaryWarehouseAvailabilityCalculation =
                CheckBoxEnableTemporaryWarehouseAvailabilityCalculation.IsChecked.Value;
            settings.CalculateTemporaryWarehouseAvailability =
                CheckBoxCalculateTemporaryWarehouseAvailability.IsChecked.Value;
            settings.AvailabilityOverviewIncludeOffersWithProbability =
                NumericUpDownAvailabilityOverviewIncludeOffersWithProbability.Value;
            settings.UseSerialAddendum = CheckBoxUseSerialAddendum.IsChecked.Value;
            settings.SerialAddendumMaxLength = NumericUpDownSerialAddendumMaxLength.Value;
            settings.DefaultConfigurablePositionDayFactor = NumericUpDownDefaultConfigurablePositionDayFactor.Value;
            settings.AllowEditPositionAccount = CheckBoxAllowEditPositionAccount.IsChecked.Value;
            settings.AllowOrderingOffer = CheckBoxAllowOrderingOffer.IsChecked.Value;
            settings.AllowDeliveryNotesWithoutAssigningDevices =
                CheckBoxAllowDeliveryNotesWithoutAssigningDevices.IsChecked.Value;
            // InitializeWorkflowSettings fills this combo box with only Offer and Confirmation, so
            // a selected item is always one of those two values when this cast runs.
            settings.DefaultProcessVariation = (ProcessVariation)ComboBoxDefaultProcessVariation.SelectedItem;
            // The numeric control and the setting carry different names. Anyone tracing the
            // delivery-date days has to follow this pairing and not match by name.
            settings.AutoAddDaysDeliveryDate = NumericAutoSetDeliveryDate.Value;
            settings.RentalWithoutWorkingDays = CheckBoxRentalWithoutWorkingDays.IsChecked.Value;
            settings.GroupSEPAData = CheckBoxGroupSEPAData.IsChecked.Value;
            settings.SEPABatchBooking = CheckBoxSEPABatchBooking.IsChecked.Value;
            // The SEPA reason format is saved as raw text, and no placeholder or syntax check
            // happens at this point.
            settings.SEPAReasonFormat = TextBoxSEPAReasonFormat.Text;
            settings.SEPABlockWarnings = CheckBoxSEPABlockWarnings.IsChecked.Value;
            settings.InstallationdatesAcceptionWorkflow = CheckBoxInstallationdatesAcceptionWorkflow.IsChecked.Value;
            settings.PreventDirectOrder = CheckBoxPreventDirectOrder.IsChecked.Value;
            settings.EnableOrderRelease = CheckboxEnableOrderRelease.IsChecked.Value;
            settings.EnableSupplyPositionFurtherDataRequired = CheckboxEnableSupplyPositionFurtherDataRequired.IsChecked.Value;
            settings.EnableOrderChange = CheckboxEnableOrderChange.IsChecked.Value;
            settings.RestrictPositionsToSubGroupEndPoint = CheckBoxRestrictPositionsToSubGroupEndPoint.IsChecked.Value;
            settings.RestrictCrewPositionsToSinglePerson = CheckBoxRestrictCrewPositionsToSinglePerson.IsChecked.Value;
            settings.TransportPackageVolumeBuffer = NumericUpDownTransportPackageVolumeBuffer.Value;
            settings.TransportPackageWeightBuffer = NumericUpDownTransportPackageWeightBuffer.Value;

            //Required Document
            settings.ValidateRequiredDocumentAtArticleSave = CheckBoxValidateRequiredDocumentAtArticleSave.IsChecked.Value;
            // Together with the line above, five flags control required-document checks on article
            // save, during process validation, and for processes, process projects and persons.
            settings.ValidateRequiredDocumentDuringProcessValidation = CheckBoxValidateRequiredDocumentDuringProcessValidation.IsChecked.Value;
            settings.ValidateRequiredDocumentProcess = CheckBoxValidateRequiredDocumentProcess.IsChecked.Value;
            settings.ValidateRequiredDocumentProcessProject = CheckBoxValidateRequiredDocumentProcessProject.IsChecked.Value;
            settings.ValidateRequiredDocumentPerson = CheckBoxValidateRequiredDocumentPerson.IsChecked.Value;

            // defaults
            settings.ArticleScanRequiredDefault = CheckBoxScanRequired.IsChecked.Value;
            // These flags become defaults for articles, along with the translation display and the
            // mark-defect-on-return flag, and are saved independently of each other.
            settings.ArticleIsDiscountableDefault = CheckBoxIsDiscountable.IsChecked.Value;
            settings.ArticleIsSkontoableDefault = CheckBoxIsSkontoable.IsChecked.Value;
            settings.ArticleIsGeneralKickbackableDefault = CheckBoxArticleIsGeneralKickbackableByDefault.IsChecked.Value;
            settings.ArticleIsInsuredDefault = CheckBoxIsInsured.IsChecked.Value;
            settings.ShowArticleTranslations = CheckBoxShowArticleTranslations.IsChecked.Value;
            settings.MarkArticleDefectOnReturn = CheckBoxMarkArticleDefectOnReturn.IsChecked.Value;

            #region inventory

            //Work on Working Days
            settings.WorkingDayReductionEarlyAcceptedArticles =
                CheckBoxWorkingDayReductionEarlyAcceptedArticles.IsChecked.Value;
            // Inventory-related flags follow. Like the earlier flags they use Value, so an
            // indeterminate checkbox here throws before the remaining settings are assigned.
            settings.InventoryInstanceScanRequired =
                CheckBoxInventoryInstanceScanRequired.IsChecked.Value;
            settings.InventoryInstanceScanDirectTransfer =
                CheckBoxInventoryInstanceScanDirectTransfer.IsChecked.Value;
            settings.InventorySingleTransfer =
                CheckBoxInventorySingleTransfer.IsChecked.Value;
            settings.InventoryTransferOnlyPossibleAfterFinish =
                CheckBoxInventoryTransferOnlyPossibleAfterFinish.IsChecked.Value;
            settings.InventoryForceUniformManagementType =
                CheckBoxInventoryForceUniformManagementType.IsChecked.Value;
            settings.InventoryCheckBarcodeInputTimer =
                CheckBoxInventoryCheckBarcodeInputTimer.IsChecked.Value;
            settings.InventoryAutomaticSave =
                CheckBoxInventoryAutomaticSave.IsChecked.Value;
            settings.InventoryLockArticleMovement =
                CheckBoxInventoryLockArticleMovement.IsChecked.Value;
            settings.InventoryArticleNotAvailable =
                CheckBoxInventoryArticleNotAvailable.IsChecked.Value;
            settings.InventoryCreateEmptyEntries =
                CheckBoxInventoryCreateEmptyEntries.IsChecked.Value;
            settings.InventoryEnforceInstanceView =
                CheckBoxInventoryEnforceInstanceView.IsChecked.Value;
            settings.InventoryDisableInstanceSummarySearch =
                CheckBoxInventoryDisableInstanceSummarySearch.IsChecked.Value;
            settings.InventoryGreenOnAny =
                CheckBoxInventoryGreenOnAny.IsChecked.Value;
            settings.ConnectOptionalReferenceWithParent =
                CheckBoxConnectOptionalReferenceWithParent.IsChecked.Value;
            settings.OptionalContainerPartsRemainOptional =
                CheckBoxOptionalContainerPartsRemainOptional.IsChecked.Value;
            settings.ClientSpecificArticleSeparation =
                CheckBoxClientSpecificArticleSeparation.IsChecked.Value;
            settings.EnforceSinglePersonClient =
                CheckBoxEnforceSinglePersonClient.IsChecked.Value;
            settings.ResetOrderPositionPricesForQuickIncomingInvoice =
                CheckBoxResetOrderPositionPricesForQuickIncomingInvoice.IsChecked.Value;
            settings.OverwriteAgentOnConversion =
                CheckBoxOverwriteAgentOnConversion.IsChecked.Value;
            // From here on, several checkboxes are read with GetValueOrDefault(false). An
            // indeterminate (null) state saves as false instead of throwing, so these controls
            // tolerate a third state while the Value reads do not.
            settings.ArchiveExternalArticles =
                CheckBoxArchiveExternalArticles.IsChecked.GetValueOrDefault(false);
            settings.UseAutomaticLackQuantityStockMovement =
                CheckBoxUseAutomaticLackQuantityStockMovement.IsChecked.GetValueOrDefault(false);
            settings.AdditionalInstancesSelectable =
                CheckBoxAdditionalInstancesSelectable.IsChecked.GetValueOrDefault(false);
            settings.RemoveEmptyPositionSubGroupsInDeliveryNote =
                CheckBoxRemoveEmptyPositionSubGroupsInDeliveryNote.IsChecked.GetValueOrDefault(false);
            settings.ReceiptWithMultipleUser =
                CheckBoxReceiptWithMultipleUser.IsChecked.GetValueOrDefault(false);
            settings.ReceiptInfoOnPosition =
                CheckBoxReceiptInfoOnPosition.IsChecked.GetValueOrDefault(false);
            settings.PositionSyncDataIncludePrices =
                CheckBoxPositionSyncDataIncludePrices.IsChecked.GetValueOrDefault(false);
            settings.AutomaticReservingOfPositions =
                CheckBoxAutomaticReservingOfPositions.IsChecked.GetValueOrDefault(false);
            settings.AutomaticCommissionCalculation = CheckBoxAutomaticCommissionCalculation.IsChecked.GetValueOrDefault(false);
            settings.ReturnArticlesOnCommission = CheckBoxReturnArticlesOnCommission.IsChecked.GetValueOrDefault(false);
            settings.AutomaticSetCustomerInvoiceEmailOnProcess = CheckBoxAutomaticSetCustomerInvoiceEmailOnProcess.IsChecked.GetValueOrDefault(false);
            settings.DownPaymentsReduceInvoiceAmount = CheckBoxDownPaymentsReduceInvoiceAmount.IsChecked.GetValueOrDefault(false);
            // ForceEInvoice is cast directly from the selected item, so this combo box needs an
            // item of ForceEInvoiceSetting type selected when saving.
            settings.ForceEInvoice = (ForceEInvoiceSetting)ComboBoxForceEInvoice.SelectedItem;
            settings.MAPIHTMLExport = CheckBoxMAPIHTMLExport.IsChecked.GetValueOrDefault(false);
            // The "as" conversion yields null when nothing is selected or the
            // item is not an ExportHighlightMode, so the setting can be stored as "no mode".
            settings.ExportHighlightMode = ComboBoxExportHighlightMode.SelectedItem as ExportHighlightMode;
            // Serial validation type is cast directly as well. Unlike the export highlight mode
            // just above, a mismatched item throws here and is not stored as null.
            settings.ValidateSerialsType = (ValidateSerialsType)ComboBoxValidateSerialsType.SelectedItem;
            settings.ShowPopupOnConversion = CheckBoxShowPopupOnConversion.IsChecked.GetValueOrDefault(false);
            settings.PurchasingPriceSyncToOrderDefaultValue =
                CheckBoxPurchasingPriceSyncToOrderDefaultValue.IsChecked.GetValueOrDefault(false);
            // These four flags use Value again, so the technical and financial check requirements
            // for conversion and overview need definite checkbox states.
            settings.RequireTechnicalCheckInConversion = CheckBoxRequireTechnicalCheckInConversion.IsChecked.Value;
            settings.RequireFinancialCheckInConversion = CheckBoxRequireFinancialCheckInConversion.IsChecked.Value;
            settings.RequireTechnicalCheckInOverview = CheckBoxRequireTechnicalCheckInOverview.IsChecked.Value;
            settings.RequireFinancialCheckInOverview = CheckBoxRequireFinancialCheckInOverview.IsChecked.Value;
            settings.PreventMoreToOrderThanUsed = CheckBoxPreventMoreToOrderThanUsed.IsChecked.Value;
            settings.SetDefaultUserOnProcessCreation = CheckBoxSetDefaultUserOnProcessCreation.IsChecked.Value;
            settings.HideBlockedCustomers = CheckBoxHideBlockedCustomers.IsChecked.Value;

            // Five release-process flags cover confirmation, order, invoice, FA export and dispo.
            // Each comes from its own checkbox and has no dependency on the others in this method.
            settings.UseReleaseProcessForConfirmation = CheckBoxUseReleaseProcessForConfirmation.IsChecked.Value; 
            settings.UseReleaseProcessForOrder = CheckBoxUseReleaseProcessForOrder.IsChecked.Value; 
            settings.UseReleaseProcessForInvoice = CheckBoxUseReleaseProcessForInvoice.IsChecked.Value; 
            settings.UseReleaseProcessForFAExport = CheckBoxUseReleaseProcessForFAExport.IsChecked.Value; 
            settings.UseReleaseProcessForDispo = CheckBoxUseReleaseProcessForDispo.IsChecked.Value;
            settings.UseSupplierArticlePositionAutoUpdate = CheckBoxSupplierArticlePositionAutoUpdate.IsChecked.Value;
            settings.ArchiveSourceProcessAutomatically = CheckBoxArchiveSourceProcessAutomatically.IsChecked.Value;

            // These two controls are read by bare names without the CheckBox prefix, but they are
            // still read through IsChecked.Value the same way.
            settings.UseShortHandlerSellingProcesses = UseShortHandlerSellingProcesses.IsChecked.Value;
            settings.IncomingInvoiceAutomaticlyRelease = IncomingInvoiceAutomaticlyRelease.IsChecked.Value;

            #endregion

            // These flags follow the inventory region yet are saved in the same pass. Region
            // markers group code only and do not change the order of assignments.
            settings.EnableDispositionFiFo = CheckBoxEnableDispositionFiFo.IsChecked.Value;
            settings.ReservationsIgnoreOverbookings = CheckBoxReservationsIgnoreOverbookings.IsChecked.Value;
            settings.CancellationReasonOffer = CheckBoxCancellationReasonOffer.IsChecked.Value;
            settings.PartialRuntimeInvoices = CheckBoxPartialRuntimeInvoices.IsChecked.Value;
            // Both this line and the next cast to ExpectedInvoiceDate, so the invoice-date and
            // delivery-date combo boxes must each hold items of that same type.
            settings.ExpectedInvoiceDate = (ExpectedInvoiceDate)ComboboxWorkingDaysInvoiceDate.SelectedItem;
            settings.DeliveryDateEqualsWorkingDay = (ExpectedInvoiceDate)ComboboxWorkingDaysDeliveryDate.SelectedItem;

            // The collective invoice delivery date is cast to SpecialDateRelativeDayOfMonth, so
            // this combo box's items must be of that type for the save to get past this point.
            settings.CollectiveInvoiceDeliveryDate = (SpecialDateRelativeDayOfMonth)ComboBoxCollectiveInvoiceDeliveryDate.SelectedItem;
            settings.GroupCollectiveInvoice = CheckBoxGroupCollectiveInvoice.IsChecked.Value;

            settings.ProjectManagerAsCommissionPartner = CheckBoxProjectManagerAsCommissionPartner.IsChecked.Value;
            settings.ShowColorBarInProcessHandler = CheckBoxShowColorBarInProcessHandler.IsChecked.Value;
            settings.UseReleaseProcessForDeviceChecks = CheckBoxUseReleaseProcessForDeviceCheck.IsChecked.Value;
            settings.ProcessAutoCommission = CheckBoxProcessAutoCommission.IsChecked.Value;
            settings.KeepNonOverwrittenBaseDataOnContactChange = CheckBoxKeepNonOverwrittenBaseDataOnContactChange.IsChecked.Value;
            settings.KeepNonOverwrittenBaseDataOnAddressChange = CheckBoxKeepNonOverwrittenBaseDataOnAddressChange.IsChecked.Value;

            settings.ProcessShowCustomerBalance = CheckBoxProcessShowCustomerBalance.IsChecked.Value;
            settings.ActivateClientOrder = CheckBoxClientOrder.IsChecked.Value;

            // The allowed failed login attempts come from a numeric control and are stored without
            // a bound check here. A zero or any other value the control allows is kept as entered.
            settings.AllowedFailedLoginAttempts = NumericAllowedLoginAttempts.Value;

            // The default billing type is cast from the selected item, with the same rule that the
            // selection must exist and match the type.
            settings.DefaultBillingType = (BillingType) ComboBoxDefaultBillingType.SelectedItem;

            // SelectedDate is read through Value, so a backdating date has to be picked before
            // saving. An empty date field throws here and leaves every setting after this line
            // unassigned.
            settings.InvoiceBackdatingDate = DateInvoiceBackdating.SelectedDate.Value;

            // These two time-tracking flags are independent checkboxes: rounding to quarter hours
            // and auto-generating time-tracking entries are each stored as their own boolean.
            settings.TimeTrackingRoundToQuarterHours = CheckBoxTimeTrackingRoundToQuarterHours.IsChecked.Value;
            settings.TimeTrackingAutoGenerateTtps = CheckBoxTimeTrackingAutoGenerateTtps.IsChecked.Value;


            // These two offer-related flags decide reservation and packlist export for offers,
            // each copied straight from its checkbox.
            settings.EnableReservationForOffers = CheckBoxEnableReservationForOffers.IsChecked.Value;
            settings.EnablePacklistExportForOffers = CheckBoxEnablePacklistExportForOffers.IsChecked.Value;

            // The folder list for offer creation is taken as raw text and is not split or checked
            // here, so its format is whatever the user typed.
            settings.AutoGenerateFoldersOnOfferCreation = TextBoxAutoGenerateFoldersOnOfferCreation.Text;
        }

        /// <summary>
        /// Saving of required fields is left to the user control's own Save method. This method
        /// passes no Settings or Configuration and does not touch any value set by
        /// SaveExportValidationSettings.
        /// </summary>
        private void SaveRequiredFields()
        {
            // Whatever Save does with its own data happens fully inside the control. This call
            // adds no exception handling, so an exception from it reaches the caller.
            RequiredObjectPropertiesUserControl.Save();
        }

        /// <summary>
        /// Fills the workflow-related combo boxes. Only the process variation and export highlight
        /// combo boxes are read back in SaveExportValidationSettings; the six process-status combo
        /// boxes filled here are not read by that method.
        /// </summary>
        private void InitializeWorkflowSettings()
        {
            // Clearing first keeps repeated calls from stacking duplicate Offer and Confirmation
            // entries. Adding through Items works only while ItemsSource is unset on this control,
            // because WPF refuses direct item edits on a bound ItemsControl.
            ComboBoxDefaultProcessVariation.Items.Clear();
            ComboBoxDefaultProcessVariation.Items.Add(ProcessVariation.Offer);
            ComboBoxDefaultProcessVariation.Items.Add(ProcessVariation.Confirmation);
            // The export highlight combo box is bound to the translatable enum objects directly,
            // without the CreateNullableSource wrapper used for the status combo boxes below. The
            // save method reads it with the as conversion.
            ComboBoxExportHighlightMode.ItemsSource = StaticTranslatableEnumCollection<ExportHighlightMode>.GetObjects();
            // Each of the six process-status combo boxes gets its own call to GetObjects wrapped
            // by ComboBoxController.CreateNullableSource, all built the same way. This one is for
            // the status after archive.
            ComboBoxProcessStatusAfterArchive.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
            // Same source construction as above, here for the status applied after cancel.
            ComboBoxProcessStatusAfterCancel.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
            // Same source construction, for the status after a partial delivery note.
            ComboBoxProcessStatusAfterPartialDeliveryNote.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
            // Same source construction, for the status after a full delivery note.
            ComboBoxProcessStatusAfterDeliveryNote.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
            // Same source construction, for the status after a partial invoice.
            ComboBoxProcessStatusAfterPartialInvoice.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
            // Same source construction, for the status after an invoice. This is the last of the
            // six status combo boxes filled here.
            ComboBoxProcessStatusAfterInvoice.ItemsSource =
                ComboBoxController.CreateNullableSource(
                    StaticTranslatableEnumCollection<ProcessStatus>.GetObjects());
        }

        #endregion
    }
}
