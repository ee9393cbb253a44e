/*
 * Loads one Settings object into the export, validation, process, customer, inventory, SEPA and
 * invoicing controls of the settings window. RenderFormExportValidation copies the stored values
 * into their controls in one pass: booleans go into IsChecked, numbers into Value, strings into
 * Text, and enum-backed choices into combo boxes. Most combo boxes get their ItemsSource filled
 * just before SelectedItem is set. The copy runs only one way, and nothing here reads the controls
 * back into the settings. Apart from the argument, the code depends on the window's _proMode
 * field, which decides whether the partial runtime invoice box stays editable and, through
 * SetProModeVisibility at the end, whether two options are shown.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing;
using RenreTra.TransferModels.Enum;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für SettingsHandler.xaml
    /// </summary>
    public partial class SettingsHandler : Window
    {
        #region View
        /// <summary>
        /// Renders the window components
        /// </summary>
        private void RenderFormExportValidation(Settings settings)
        {
            // Every line in this method writes to a named control, so it can only run once those
            // controls exist. In this first block each box mirrors exactly one boolean of the same
            // name on settings.
            CheckBoxAllowProcessExportDespiteValidationErrors.IsChecked = settings.AllowProcessExportDespiteValidationErrors;
            CheckBoxAllowProcessExportDespiteValidationErrorsOffersInquiries.IsChecked = settings.AllowProcessExportDespiteValidationErrorsOffersInquiries;
            CheckBoxAllowProcessExportDespiteValidationErrorsConfirmationsOrders.IsChecked = settings.AllowProcessExportDespiteValidationErrorsConfirmationsOrders;
            CheckBoxShowValidationMessageOnExport.IsChecked = settings.ShowValidationMessageOnExport;
            CheckBoxLockDeleteExportedConfirmations.IsChecked = settings.LockDeleteExportedConfirmations;
            CheckBoxReminderEscalationWorkflow.IsChecked = settings.ReminderEscalationWorkflow;
            // The control names copy the property spelling, including "Postion", so searching for
            // either name finds both ends of the mapping.
            CheckBoxValidatePostionHasAccount.IsChecked = settings.ValidatePostionHasAccount;
            CheckBoxValidatePostionHasCostCenter.IsChecked = settings.ValidatePostionHasCostCenter;
            CheckBoxValidateDrivers.IsChecked = settings.ValidateDrivers;
            CheckBoxValidatePersonInstances.IsChecked = settings.ValidatePersonInstances;
            CheckBoxValidatePaymentTerms.IsChecked = settings.ValidatePaymentTerms;
            CheckBoxValidateIsBlocked.IsChecked = settings.ValidateIsBlocked;
            CheckBoxValidateReminder.IsChecked = settings.ValidateReminder;
            CheckBoxTemporaryLockCustomer.IsChecked = settings.TemporaryLockCustomer;
            CheckBoxValidateCreditLimit.IsChecked = settings.ValidateCreditLimit;
            CheckBoxValidateSummariesForOverbooking.IsChecked = settings.ValidateSummariesForOverbooking;
            CheckBoxValidateInstancesAssignmentForOverbooking.IsChecked = settings.ValidateInstancesAssignmentForOverbooking;
            CheckBoxValidateInstancesAssignmentForOverreservation.IsChecked = settings.ValidateInstancesAssignmentForOverreservation;
            CheckBoxValidateInstancesAssignmentForUnderbooking.IsChecked = settings.ValidateInstancesAssignmentForUnderbooking;
            CheckBoxValidateSuppliesMinimumOrderAmountForSellingRental.IsChecked = settings.ValidateSuppliesMinimumOrderAmountForSellingRental;
            CheckBoxValidateSuppliesMinimumOrderAmountForPurchaseCharter.IsChecked = settings.ValidateSuppliesMinimumOrderAmountForPurchaseCharter;
            CheckBoxValidateSuppliesMaximumOrderAmount.IsChecked = settings.ValidateSuppliesMaximumOrderAmount;

            // The day count and the day factor are separate numbers, and the commission text
            // belongs to the same group of settings.
            NumericUpDownLackQuantitiesProcessDays.Value = settings.LackQuantitiesProcessDays;
            // The precision comes from the shared DefaultDecimals setting and is assigned before
            // the value. The transport package buffers further down use the same setting in the
            // same order.
            NumericUpDownLackQuantitiesProcessDayFactor.Decimals = settings.DefaultDecimals;
            NumericUpDownLackQuantitiesProcessDayFactor.Value = settings.LackQuantitiesProcessDayFactor;
            // The text is copied as stored, without trimming or checking.
            TextBoxLackQuantitiesProcessCommission.Text = settings.LackQuantitiesProcessCommission;

            CheckBoxValidateDimensionsWeight.IsChecked = settings.ValidateDimensionsWeight;
            CheckBoxValidateDimensionsLength.IsChecked = settings.ValidateDimensionsLength;
            CheckBoxValidateDimensionsVolume.IsChecked = settings.ValidateDimensionsVolume;
            CheckBoxValidateInstancesDeviceCheckDuringRuntime.IsChecked = settings.ValidateInstancesDeviceCheckDuringRuntime;
            CheckBoxValidateInstancesBroken.IsChecked = settings.ValidateInstancesBroken;
            CheckBoxValidateInstancesRentalFullyReturned.IsChecked = settings.ValidateInstancesRentalFullyReturned;
            CheckBoxValidateInstancesMultipleArticleBooking.IsChecked = settings.ValidateInstancesMultipleArticleBooking;
            CheckBoxValidateInstancesTemporaryArticles.IsChecked = settings.ValidateInstancesTemporaryArticles;
            CheckBoxValidateInstancesExternalArticles.IsChecked = settings.ValidateInstancesExternalArticles;
            CheckBoxValidateInstancesArchivedArticles.IsChecked = settings.ValidateInstancesArchivedArticles;
            CheckBoxValidateFullyTranslatedArticles.IsChecked = settings.ValidateFullyTranslatedArticles;
            CheckBoxValidateMinimumMargin.IsChecked = settings.ValidateMinimumMargin;
            CheckBoxValidatePersonUserLimits.IsChecked = settings.ValidatePersonUserLimits;
            CheckBoxCrewConfirmationStatusChanged.IsChecked = settings.CrewConfirmationStatusChanged;

            //Process settings
            CheckBoxValidateIncludeOfferAmount.IsChecked = settings.ValidateIncludeOfferAmount;
            CheckBoxDoNotValidateSellingAmount.IsChecked = settings.DoNotValidateSellingAmount;
            CheckBoxEnableHistory.IsChecked = settings.EnableHistory;
            CheckBoxProcessProjectNumberEditable.IsChecked = settings.ProcessProjectNumberEditable;
            // The list is rebuilt from CalculateArticleAvailabilityType.GetTypes() each time the
            // form renders, and index 0 is selected first as the fallback.
            ComboBoxCalculateArticleAvailabilityType.ItemsSource = CalculateArticleAvailabilityType.GetTypes();
            ComboBoxCalculateArticleAvailabilityType.SelectedIndex = 0;

            // The stored type replaces the fallback only when it is non-null and equal to an entry
            // of the list just loaded. For example, a null value or one missing from GetTypes()
            // leaves the first entry selected rather than an empty selection.
            if (settings.CalculateArticleAvailabilityType is not null &&
                ComboBoxCalculateArticleAvailabilityType.Items.Contains(settings.CalculateArticleAvailabilityType))
            {
                ComboBoxCalculateArticleAvailabilityType.SelectedItem = settings.CalculateArticleAvailabilityType;
            }

            CheckBoxUniqueSellingSerialReservation.IsChecked = settings.UniqueSellingSerialReservation;
            CheckBoxIgnoreSerialsValidationForInvoices.IsChecked = settings.IgnoreSerialsValidationForInvoices;
            CheckBoxAdvancedPersonValidation.IsChecked = settings.AdvancedPersonValidation;

            //Customer settings
            CheckBoxFillEmptyPersonNumber.IsChecked = settings.FillEmptyPersonNumber;
            CheckBoxCheckPersonNumberDuplication.IsChecked = settings.CheckPersonNumberDuplication;
            CheckBoxOnlyNextPersonNumberButton.IsChecked = settings.OnlyNextPersonNumberButton;
            CheckBoxAskForPersonSplit.IsChecked = settings.AskForPersonSplit;
            CheckBoxReminderToNotice.IsChecked = settings.ReminderToNotice;
            CheckBoxBlockPersonNumberChange.IsChecked = settings.BlockPersonNumberChange;
            CheckBoxShowPersonPopUps.IsChecked = settings.ShowPersonPopUps;
            CheckBoxRequireAccountNumber.IsChecked = settings.RequireAccountNumber;
            CheckBoxValidateBillingInformationForOrders.IsChecked = settings.ValidateBillingInformationForOrders;
            CheckBoxSetAccountNumberEqualToCustomerNumber.IsChecked = settings.SetAccountNumberEqualToCustomerNumber;
            CheckBoxUseGenericAccountNumber.IsChecked = settings.UseGenericAccountNumber;
            CheckBoxCheckAccountNumberDuplication.IsChecked = settings.CheckAccountNumberDuplication;

            CheckBoxWriteObjectChangesHistory.IsChecked = settings.WriteObjectChangesHistory;
            CheckBoxWriteDeliveryDateWithSupplyArticleDeliveryTime.IsChecked = settings.WriteDeliveryDateWithSupplyArticleDeliveryTime;

            // The automation switches for process validation and for collision calculation on
            // confirmations and offers are three independent booleans.
            CheckBoxAutomateProcessValidation.IsChecked = settings.AutomateProcessValidation;
            CheckBoxAutomateCalculateCollisionsConfirmation.IsChecked = settings.AutomateCalculateCollisionsConfirmation;
            CheckBoxAutomateCalculateCollisionsOffer.IsChecked = settings.AutomateCalculateCollisionsOffer;

            CheckBoxEnableTemporaryWarehouseAvailabilityCalculation.IsChecked = settings.EnableTemporaryWarehouseAvailabilityCalculation;
            CheckBoxCalculateTemporaryWarehouseAvailability.IsChecked = settings.CalculateTemporaryWarehouseAvailability;

            // This numeric value is copied directly, and no range is checked here.
            NumericUpDownAvailabilityOverviewIncludeOffersWithProbability.Value = settings.AvailabilityOverviewIncludeOffersWithProbability;
            CheckBoxUseSerialAddendum.IsChecked = settings.UseSerialAddendum;
            // The maximum length is loaded even when UseSerialAddendum is off, so switching the
            // box on later shows the stored length again.
            NumericUpDownSerialAddendumMaxLength.Value = settings.SerialAddendumMaxLength;

            NumericUpDownDefaultConfigurablePositionDayFactor.Value = settings.DefaultConfigurablePositionDayFactor;
            CheckBoxAllowEditPositionAccount.IsChecked = settings.AllowEditPositionAccount;
            CheckBoxAllowOrderingOffer.IsChecked = settings.AllowOrderingOffer;
            CheckBoxAllowDeliveryNotesWithoutAssigningDevices.IsChecked = settings.AllowDeliveryNotesWithoutAssigningDevices;
            // Unlike most combo boxes in this method, this one gets no ItemsSource here. The
            // selection therefore only takes effect if the combo box already holds an item equal
            // to settings.DefaultProcessVariation.
            ComboBoxDefaultProcessVariation.SelectedItem = settings.DefaultProcessVariation;
            // The control name differs from the property name: this box shows
            // AutoAddDaysDeliveryDate.
            NumericAutoSetDeliveryDate.Value = settings.AutoAddDaysDeliveryDate;
            // This box and the delivery note box above are hidden again or shown by
            // SetProModeVisibility at the end of this method.
            CheckBoxRentalWithoutWorkingDays.IsChecked = settings.RentalWithoutWorkingDays;

            #region SEPA
            CheckBoxGroupSEPAData.IsChecked = settings.GroupSEPAData;
            CheckBoxSEPABatchBooking.IsChecked = settings.SEPABatchBooking;
            // The SEPA reason format is shown as raw text, without checking it.
            TextBoxSEPAReasonFormat.Text = settings.SEPAReasonFormat;
            CheckBoxSEPABlockWarnings.IsChecked = settings.SEPABlockWarnings;
            #endregion

            CheckBoxInstallationdatesAcceptionWorkflow.IsChecked = settings.InstallationdatesAcceptionWorkflow;
            CheckBoxPreventDirectOrder.IsChecked = settings.PreventDirectOrder;
            // These controls are spelled Checkbox with a lowercase b, unlike the rest of the form.
            CheckboxEnableOrderRelease.IsChecked = settings.EnableOrderRelease;
            CheckboxEnableSupplyPositionFurtherDataRequired.IsChecked = settings.EnableSupplyPositionFurtherDataRequired;
            CheckboxEnableOrderChange.IsChecked = settings.EnableOrderChange;
            CheckBoxRestrictPositionsToSubGroupEndPoint.IsChecked = settings.RestrictPositionsToSubGroupEndPoint;
            CheckBoxRestrictCrewPositionsToSinglePerson.IsChecked = settings.RestrictCrewPositionsToSinglePerson;
            // The weight and volume buffers both take their decimal places from DefaultDecimals
            // before their values are assigned.
            NumericUpDownTransportPackageWeightBuffer.Decimals = settings.DefaultDecimals;
            NumericUpDownTransportPackageWeightBuffer.Value = settings.TransportPackageWeightBuffer;
            NumericUpDownTransportPackageVolumeBuffer.Decimals = settings.DefaultDecimals;
            NumericUpDownTransportPackageVolumeBuffer.Value = settings.TransportPackageVolumeBuffer;
            CheckBoxValidateRequiredDocumentAtArticleSave.IsChecked = settings.ValidateRequiredDocumentAtArticleSave;
            CheckBoxValidateRequiredDocumentDuringProcessValidation.IsChecked = settings.ValidateRequiredDocumentDuringProcessValidation;
            CheckBoxValidateRequiredDocumentProcess.IsChecked = settings.ValidateRequiredDocumentProcess;
            CheckBoxValidateRequiredDocumentProcessProject.IsChecked = settings.ValidateRequiredDocumentProcessProject;
            CheckBoxValidateRequiredDocumentPerson.IsChecked = settings.ValidateRequiredDocumentPerson;
            // These five boxes are fed from the Article...Default properties, so the control names
            // drop the Article prefix and the Default suffix, except for the kickbackable box.
            CheckBoxScanRequired.IsChecked = settings.ArticleScanRequiredDefault;
            CheckBoxIsDiscountable.IsChecked = settings.ArticleIsDiscountableDefault;
            CheckBoxIsSkontoable.IsChecked = settings.ArticleIsSkontoableDefault;
            CheckBoxArticleIsGeneralKickbackableByDefault.IsChecked= settings.ArticleIsGeneralKickbackableDefault;
            CheckBoxIsInsured.IsChecked = settings.ArticleIsInsuredDefault;
            CheckBoxShowArticleTranslations.IsChecked = settings.ShowArticleTranslations;
            CheckBoxMarkArticleDefectOnReturn.IsChecked = settings.MarkArticleDefectOnReturn;
            CheckBoxWorkingDayReductionEarlyAcceptedArticles.IsChecked = settings.WorkingDayReductionEarlyAcceptedArticles;

            // The inventory options are thirteen independent booleans, copied in the order they
            // appear here.
            CheckBoxInventoryInstanceScanRequired.IsChecked = settings.InventoryInstanceScanRequired;
            CheckBoxInventoryInstanceScanDirectTransfer.IsChecked = settings.InventoryInstanceScanDirectTransfer;
            CheckBoxInventorySingleTransfer.IsChecked = settings.InventorySingleTransfer;
            CheckBoxInventoryTransferOnlyPossibleAfterFinish.IsChecked = settings.InventoryTransferOnlyPossibleAfterFinish;
            CheckBoxInventoryForceUniformManagementType.IsChecked = settings.InventoryForceUniformManagementType;
            CheckBoxInventoryCheckBarcodeInputTimer.IsChecked= settings.InventoryCheckBarcodeInputTimer;
            CheckBoxInventoryAutomaticSave.IsChecked = settings.InventoryAutomaticSave;
            CheckBoxInventoryLockArticleMovement.IsChecked = settings.InventoryLockArticleMovement;
            CheckBoxInventoryArticleNotAvailable.IsChecked = settings.InventoryArticleNotAvailable;
            CheckBoxInventoryCreateEmptyEntries.IsChecked = settings.InventoryCreateEmptyEntries;
            CheckBoxInventoryEnforceInstanceView.IsChecked = settings.InventoryEnforceInstanceView;
            CheckBoxInventoryDisableInstanceSummarySearch.IsChecked = settings.InventoryDisableInstanceSummarySearch;
            CheckBoxInventoryGreenOnAny.IsChecked = settings.InventoryGreenOnAny;

            // The two options for optional references and container parts are copied without any
            // dependency between them.
            CheckBoxConnectOptionalReferenceWithParent.IsChecked = settings.ConnectOptionalReferenceWithParent;
            CheckBoxOptionalContainerPartsRemainOptional.IsChecked = settings.OptionalContainerPartsRemainOptional;

            CheckBoxClientSpecificArticleSeparation.IsChecked = settings.ClientSpecificArticleSeparation;
            CheckBoxEnforceSinglePersonClient.IsChecked = settings.EnforceSinglePersonClient;
            CheckBoxResetOrderPositionPricesForQuickIncomingInvoice.IsChecked = settings.ResetOrderPositionPricesForQuickIncomingInvoice;

            CheckBoxOverwriteAgentOnConversion.IsChecked = settings.OverwriteAgentOnConversion;

            CheckBoxArchiveExternalArticles.IsChecked = settings.ArchiveExternalArticles;

            CheckBoxUseAutomaticLackQuantityStockMovement.IsChecked = settings.UseAutomaticLackQuantityStockMovement;

            CheckBoxAdditionalInstancesSelectable.IsChecked = settings.AdditionalInstancesSelectable;

            CheckBoxRemoveEmptyPositionSubGroupsInDeliveryNote.IsChecked = settings.RemoveEmptyPositionSubGroupsInDeliveryNote;

            // The receipt, sync, reservation and commission options below are plain one-to-one
            // copies.
            CheckBoxReceiptWithMultipleUser.IsChecked = settings.ReceiptWithMultipleUser;
            CheckBoxReceiptInfoOnPosition.IsChecked = settings.ReceiptInfoOnPosition;
            CheckBoxPositionSyncDataIncludePrices.IsChecked = settings.PositionSyncDataIncludePrices;
            CheckBoxPurchasingPriceSyncToOrderDefaultValue.IsChecked = settings.PurchasingPriceSyncToOrderDefaultValue;
            CheckBoxAutomaticReservingOfPositions.IsChecked = settings.AutomaticReservingOfPositions;
            CheckBoxAutomaticCommissionCalculation.IsChecked = settings.AutomaticCommissionCalculation;
            CheckBoxReturnArticlesOnCommission.IsChecked = settings.ReturnArticlesOnCommission;
            CheckBoxAutomaticSetCustomerInvoiceEmailOnProcess.IsChecked = settings.AutomaticSetCustomerInvoiceEmailOnProcess;

            CheckBoxDownPaymentsReduceInvoiceAmount.IsChecked= settings.DownPaymentsReduceInvoiceAmount;

            // The combo box is filled from the translatable collection of ForceEInvoiceSetting
            // values. The stored value is then selected by matching it against those objects.
            ComboBoxForceEInvoice.ItemsSource = StaticTranslatableEnumCollection<ForceEInvoiceSetting>.GetObjects();
            ComboBoxForceEInvoice.SelectedItem = settings.ForceEInvoice;

            CheckBoxMAPIHTMLExport.IsChecked = settings.MAPIHTMLExport;
            // Like the default process variation, this combo box gets no ItemsSource in this
            // method, so it relies on items that are already present.
            ComboBoxExportHighlightMode.SelectedItem = settings.ExportHighlightMode;

            CheckBoxShowPopupOnConversion.IsChecked = settings.ShowPopupOnConversion;

            // The serial validation mode is chosen from the ValidateSerialsType collection, and
            // the items are set before the selection.
            ComboBoxValidateSerialsType.ItemsSource = StaticTranslatableEnumCollection<ValidateSerialsType>.GetObjects();
            ComboBoxValidateSerialsType.SelectedItem = settings.ValidateSerialsType;

            // The technical and financial checks are kept separately for conversion and for the
            // overview, which gives four independent booleans.
            CheckBoxRequireTechnicalCheckInConversion.IsChecked = settings.RequireTechnicalCheckInConversion;
            CheckBoxRequireFinancialCheckInConversion.IsChecked = settings.RequireFinancialCheckInConversion;
            CheckBoxRequireTechnicalCheckInOverview.IsChecked = settings.RequireTechnicalCheckInOverview;
            CheckBoxRequireFinancialCheckInOverview.IsChecked = settings.RequireFinancialCheckInOverview;

            CheckBoxPreventMoreToOrderThanUsed.IsChecked = settings.PreventMoreToOrderThanUsed;
            CheckBoxSetDefaultUserOnProcessCreation.IsChecked = settings.SetDefaultUserOnProcessCreation;
            CheckBoxHideBlockedCustomers.IsChecked = settings.HideBlockedCustomers;
            // Each release process switch covers one area, and checking one has no effect on the
            // others here.
            CheckBoxUseReleaseProcessForConfirmation.IsChecked = settings.UseReleaseProcessForConfirmation;
            CheckBoxUseReleaseProcessForOrder.IsChecked = settings.UseReleaseProcessForOrder;
            CheckBoxUseReleaseProcessForInvoice.IsChecked = settings.UseReleaseProcessForInvoice;
            CheckBoxUseReleaseProcessForFAExport.IsChecked = settings.UseReleaseProcessForFAExport;
            CheckBoxUseReleaseProcessForDispo.IsChecked = settings.UseReleaseProcessForDispo;

            CheckBoxSupplierArticlePositionAutoUpdate.IsChecked = settings.UseSupplierArticlePositionAutoUpdate;
            CheckBoxArchiveSourceProcessAutomatically.IsChecked = settings.ArchiveSourceProcessAutomatically;

            // These two controls carry no CheckBox prefix but are set through IsChecked like the
            // others.
            UseShortHandlerSellingProcesses.IsChecked = settings.UseShortHandlerSellingProcesses;

            IncomingInvoiceAutomaticlyRelease.IsChecked= settings.IncomingInvoiceAutomaticlyRelease;

            CheckBoxEnableDispositionFiFo.IsChecked = settings.EnableDispositionFiFo;
            CheckBoxReservationsIgnoreOverbookings.IsChecked = settings.ReservationsIgnoreOverbookings;
            CheckBoxCancellationReasonOffer.IsChecked = settings.CancellationReasonOffer;

            // The box always shows the stored value. The next step may also lock it.
            CheckBoxPartialRuntimeInvoices.IsChecked = settings.PartialRuntimeInvoices;
            // Outside pro mode, a stored true value makes the box read-only, so it stays checked
            // and cannot be cleared. A stored false value leaves it editable. This method only
            // ever disables the box and never enables it again.
            if(settings.PartialRuntimeInvoices && !_proMode)
            {
                CheckBoxPartialRuntimeInvoices.IsEnabled = false;
            }

            // The invoice date and delivery date combo boxes both list ExpectedInvoiceDate values,
            // and each one gets its own GetObjects() result. The delivery box is selected from
            // DeliveryDateEqualsWorkingDay.
            ComboboxWorkingDaysInvoiceDate.ItemsSource = StaticTranslatableEnumCollection<ExpectedInvoiceDate>.GetObjects();
            ComboboxWorkingDaysInvoiceDate.SelectedItem = settings.ExpectedInvoiceDate;

            ComboboxWorkingDaysDeliveryDate.ItemsSource = StaticTranslatableEnumCollection<ExpectedInvoiceDate>.GetObjects();
            ComboboxWorkingDaysDeliveryDate.SelectedItem = settings.DeliveryDateEqualsWorkingDay;
         
            // The collective invoice delivery date is picked from the
            // SpecialDateRelativeDayOfMonth collection.
            ComboBoxCollectiveInvoiceDeliveryDate.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects();
            ComboBoxCollectiveInvoiceDeliveryDate.SelectedItem = settings.CollectiveInvoiceDeliveryDate;

            CheckBoxGroupCollectiveInvoice.IsChecked = settings.GroupCollectiveInvoice;
            CheckBoxProjectManagerAsCommissionPartner.IsChecked = settings.ProjectManagerAsCommissionPartner;
            CheckBoxShowColorBarInProcessHandler.IsChecked = settings.ShowColorBarInProcessHandler;
            // The control name is singular while the property name is plural
            // (UseReleaseProcessForDeviceChecks).
            CheckBoxUseReleaseProcessForDeviceCheck.IsChecked = settings.UseReleaseProcessForDeviceChecks;
            CheckBoxProcessAutoCommission.IsChecked = settings.ProcessAutoCommission;

            CheckBoxKeepNonOverwrittenBaseDataOnContactChange.IsChecked = settings.KeepNonOverwrittenBaseDataOnContactChange;
            CheckBoxKeepNonOverwrittenBaseDataOnAddressChange.IsChecked = settings.KeepNonOverwrittenBaseDataOnAddressChange;
            CheckBoxProcessShowCustomerBalance.IsChecked = settings.ProcessShowCustomerBalance;
            // This box shows ActivateClientOrder.
            CheckBoxClientOrder.IsChecked = settings.ActivateClientOrder;

            // The control shows the number of allowed failed login attempts, taken from
            // AllowedFailedLoginAttempts.
            NumericAllowedLoginAttempts.Value = settings.AllowedFailedLoginAttempts;
            // The default billing type list is filled from the BillingType collection before the
            // stored value is selected.
            ComboBoxDefaultBillingType.ItemsSource = StaticTranslatableEnumCollection<BillingType>.GetObjects();
            ComboBoxDefaultBillingType.SelectedItem = settings.DefaultBillingType;

            // The stored backdating date is both the selected date and the earliest date the
            // calendar displays, while today is the latest. For example, with a stored date ten
            // days back, the calendar offers only those ten days up to the current day.
            DateInvoiceBackdating.SelectedDate = settings.InvoiceBackdatingDate;
            DateInvoiceBackdating.DisplayDateStart = settings.InvoiceBackdatingDate;
            // DateTime.Now.Date cuts off the time, so the end of the range is the start of the
            // current local day.
            DateInvoiceBackdating.DisplayDateEnd = DateTime.Now.Date;
            CheckBoxTimeTrackingRoundToQuarterHours.IsChecked= settings.TimeTrackingRoundToQuarterHours;
            CheckBoxTimeTrackingAutoGenerateTtps.IsChecked = settings.TimeTrackingAutoGenerateTtps;

            CheckBoxEnableReservationForOffers.IsChecked = settings.EnableReservationForOffers;
            CheckBoxEnablePacklistExportForOffers.IsChecked = settings.EnablePacklistExportForOffers;

            // The folder list for new offers is stored as one text value and shown unchanged.
            TextBoxAutoGenerateFoldersOnOfferCreation.Text = settings.AutoGenerateFoldersOnOfferCreation;

            // This call runs last, after every value has been loaded. It decides visibility from
            // settings itself, not from what the checkboxes now show.
            SetProModeVisibility(settings);
        }

        /// <summary>
        /// Sets the visibility of various UI elements based on the value of the _proMode field and the given settings.
        /// </summary>
        private void SetProModeVisibility(Settings settings)
        {
            // Collapse the pro mode options and their labels by default.
            CheckBoxAllowDeliveryNotesWithoutAssigningDevices.Visibility = Visibility.Collapsed;
            // Each option is collapsed together with its label. Collapsed removes both from the
            // layout instead of leaving an empty gap, and resetting them first makes repeated
            // calls reflect only the current _proMode and settings.
            LabelAllowDeliveryNotesWithoutAssigningDevices.Visibility = Visibility.Collapsed;
            CheckBoxRentalWithoutWorkingDays.Visibility = Visibility.Collapsed;
            LabelRentalWithoutWorkingDays.Visibility = Visibility.Collapsed;

            // Show an option if the application is in pro mode or the option is already enabled.
            if (_proMode || settings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                CheckBoxAllowDeliveryNotesWithoutAssigningDevices.Visibility = Visibility.Visible;
                LabelAllowDeliveryNotesWithoutAssigningDevices.Visibility = Visibility.Visible;
            }
            // The rental option follows the same rule on its own: pro mode or a stored true
            // RentalWithoutWorkingDays shows it, and otherwise it stays collapsed.
            if (_proMode || settings.RentalWithoutWorkingDays)
            {
                CheckBoxRentalWithoutWorkingDays.Visibility = Visibility.Visible;
                LabelRentalWithoutWorkingDays.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
