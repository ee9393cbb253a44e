/*
 * These are event handlers and UI permission setup for a WPF editor of a Process record. Each
 * handler relays changes between child controls: a finished PDF upload updates the receipt
 * document, time tracking changes refresh expenditures, and the positions tab and the subgroup
 * tree keep their selections in step. Every handler catches any exception and logs it instead of
 * letting it reach the caller. EnableRestrictionChecks first registers tabs, flag grids, convert
 * entries and buttons with RestrictionController under OwnerType.Process and a key string. It then
 * collapses tabs that the current user's rights bitmask does not allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using diagram = nGantt;
using IxriNo.Core.Storing;
using IxriNo.Visuals.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Models;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;
using DrawingImage = System.Drawing.Image;
using Button = System.Windows.Controls.Button;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace CyraRex.Handler
{
    public partial class ProcessHandler : IStorableHandlerUserControl<Process>
    {
        /// <summary>
        /// Runs when a PDF print control finishes uploading its output. The sender is expected to
        /// be the identifier string of that upload rather than a control.
        /// </summary>
        private void PdfPrintUserControl_UploadOutputToSourceCompleted(object sender, StorableEventArgs args)
        {
            try
            {
                // The `as` cast gives null when the sender is not a string, so the comparison
                // below is false and nothing happens.
                var identifier = sender as string;

                // Only the receipt upload for the four invoice and credit note variations updates
                // the general tab; any other identifier or variation is ignored.
                if (identifier == "ReceiptDocument" && CurrentStorable.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.CancelledCreditNote))
                {
                    // If the event's storable is null or not a Process, the null-conditional
                    // yields null and the selected receipt document is cleared rather than left as
                    // it was.
                    var receiptDocument = (args.Storable as Process)?.ReceiptDocument;

                    ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument = receiptDocument;
                }
            }
            catch (Exception ex)
            {
                // Logged without CurrentStorable, unlike the positions handlers further down,
                // which pass the current record along with the exception.
                ex.Log();
            }
        }

        private void GridTimeTracking_TimeTrackingsChanged(object sender, EventArgs e)
        {
            try
            {
                // Recalculates the expenditures whenever the time tracking grid reports a change,
                // passing the grid as sender together with the handler's current process discount.
                RefreshExpenditures(sender, _processDiscount);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PositionsTab_SelectedGroupChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The tree view may not exist when the positions tab raises this event; in that
                // case the selection is simply not mirrored.
                if (SubGroupTreeViewUserControl != null)
                {
                    // Cast throws InvalidCastException if any selected subgroup is not a
                    // SubGroupBase; the catch below logs it and the tree keeps its old selection.
                    SubGroupTreeViewUserControl.SelectSubGroups(ProcessHandlerPositionsTabUserControl.SelectedSubGroups.Cast<SubGroupBase>().ToList());
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void SubGroupTreeViewUserControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Mirror of the handler above, syncing from the tree to the positions tab. Because
                // each side pushes its selection to the other, a change made in one control
                // updates the other's selection.
                if (ProcessHandlerPositionsTabUserControl != null)
                {
                    // Saving comes first, while the item control still holds the previously
                    // selected subgroup, so pending edits are stored before the selection is
                    // replaced and the grid reloads.
                    ProcessHandlerPositionsTabUserControl.PositionSubGroupItemUserControl.Save();
                    // The list is cleared and refilled in place rather than replaced, so anything
                    // holding a reference to SelectedSubGroups sees the new contents.
                    ProcessHandlerPositionsTabUserControl.SelectedSubGroups.Clear();
                    // OfType silently drops tree entries that are not PositionSubGroup, so
                    // selecting only other group kinds leaves the list empty instead of failing.
                    ProcessHandlerPositionsTabUserControl.SelectedSubGroups.AddRange(SubGroupTreeViewUserControl.SelectedGroups.OfType<PositionSubGroup>().ToList());

                    // Reloads the positions grid for the new selection, which may be empty after
                    // the filter above.
                    ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void SubGroupsChanged(object sender, IxriNo.DataWarehouse.Models.IndexedStorableDictionary<Position> positions)
        {
            try
            {
                // Counts are recalculated first so the tree, the calculation control and the
                // general tab below all receive subgroups whose position counts match the tab's
                // current Positions collection.
                PositionController.CalculatePositionCountForSubGroups(ProcessHandlerPositionsTabUserControl.PositionSubGroups, ProcessHandlerPositionsTabUserControl.Positions);

                // All three consumers are given the PositionSubGroups of the positions tab.
                SubGroupTreeViewUserControl.AugmentForm(ProcessHandlerPositionsTabUserControl.PositionSubGroups, false);
                PositionCalculationUserControl.AugmentPositionSubGroups(ProcessHandlerPositionsTabUserControl.PositionSubGroups);
                ProcessHandlerGeneralTabUserControl.PositionSubGroups = ProcessHandlerPositionsTabUserControl.PositionSubGroups;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void EnableRestrictionChecks()
        {
            // Each tab is registered under a key string, in most cases the same text as the tab's
            // own name, so a restriction on that key applies to that tab.
            RestrictionController.EnableRestrictionChecks(TabItemCollision, OwnerType.Process, "TabItemCollision");
            RestrictionController.EnableRestrictionChecks(TabItemConnectedOrders, OwnerType.Process, "TabItemConnectedOrders");
            RestrictionController.EnableRestrictionChecks(TabItemSharepoint, OwnerType.Process, "TabItemSharepoint");
            RestrictionController.EnableRestrictionChecks(TabItemExchangeRates, OwnerType.Process, "TabItemExchangeRates");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.Process, "TabItemDirectoryDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.Process, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemEmployment, OwnerType.Process, "TabItemEmployment");
            RestrictionController.EnableRestrictionChecks(TabItemEvent, OwnerType.Process, "TabItemEvent");
            RestrictionController.EnableRestrictionChecks(TabItemTimeTable, OwnerType.Process, "TabItemTimeTable");
            RestrictionController.EnableRestrictionChecks(TabItemExpenditures, OwnerType.Process, "TabItemExpenditures");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.Process, "TabItemHistory");
            RestrictionController.EnableRestrictionChecks(TabItemLinkedProcessesHistoryTabUserControl, OwnerType.Process, "TabItemLinkedProcessesHistoryTabUserControl");
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.Process, "TabItemImages");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.Process, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(TabItemReminders, OwnerType.Process, "TabItemReminders");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.Process, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemPositionCalculation, OwnerType.Process, "TabItemPositionCalculation");
            RestrictionController.EnableRestrictionChecks(TabItemProcessStatus, OwnerType.Process, "TabItemProcessStatus");
            RestrictionController.EnableRestrictionChecks(TabItemPaymentPlan, OwnerType.Process, "TabItemPaymentPlan");
            RestrictionController.EnableRestrictionChecks(TabItemPositions, OwnerType.Process, "TabItemPositions");
            RestrictionController.EnableRestrictionChecks(TabItemProcess, OwnerType.Process, "TabItemProcess");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.Process, "TabItemProcesses");
            RestrictionController.EnableRestrictionChecks(TabItemReview, OwnerType.Process, "TabItemReview");
            RestrictionController.EnableRestrictionChecks(TabItemTrackingNumbers, OwnerType.Process, "TabItemTrackingNumbers");
            RestrictionController.EnableRestrictionChecks(TabItemControlling, OwnerType.Process, "TabItemControlling");
            RestrictionController.EnableRestrictionChecks(TabItemTimeTracking, OwnerType.Process, "TabItemTimeTracking");
            RestrictionController.EnableRestrictionChecks(TabItemTimeTrackingPresets, OwnerType.Process, "TimeTrackingPresets");
            RestrictionController.EnableRestrictionChecks(TabItemProcessUser, OwnerType.Process, "TabItemProcessUser");
            RestrictionController.EnableRestrictionChecks(TabItemProcessTemplates, OwnerType.Process, "TabItemProcessTemplates");
            RestrictionController.EnableRestrictionChecks(TabItemProcessTargetWarehouses, OwnerType.Process, "TabItemProcessTargetWarehouses");
            RestrictionController.EnableRestrictionChecks(TabItemProcessRequiredDocumentDefinitionGroup, OwnerType.Process, "TabItemProcessRequiredDocumentDefinitionGroup");

            //restrictions user controls
            RestrictionController.EnableRestrictionChecks(LabelIsPrepayment, OwnerType.Process, "IsPrepayment");
            // The label, the checkbox and the grid below all use the key "IsPrepayment", so a
            // single restriction entry governs all three controls.
            RestrictionController.EnableRestrictionChecks(CheckBoxIsPrepayment, OwnerType.Process, "IsPrepayment");
            // Each release or lock flag grid gets its own key, so these flags can be restricted
            // one by one.
            RestrictionController.EnableRestrictionChecks(GridReleasedForDispo, OwnerType.Process, "ReleasedForDispo");
            RestrictionController.EnableRestrictionChecks(GridReleasedForConfirmation, OwnerType.Process, "ReleasedForConfirmation");
            RestrictionController.EnableRestrictionChecks(GridReleasedForOrder, OwnerType.Process, "ReleasedForOrder");
            RestrictionController.EnableRestrictionChecks(GridReleasedForInvoice, OwnerType.Process, "ReleasedForInvoice");
            RestrictionController.EnableRestrictionChecks(GridLimitReleased, OwnerType.Process, "LimitReleased");
            RestrictionController.EnableRestrictionChecks(GridPaymentReleased, OwnerType.Process, "PaymentReleased");
            RestrictionController.EnableRestrictionChecks(GridReleasedForFAExport, OwnerType.Process, "ReleasedForFAExport");
            RestrictionController.EnableRestrictionChecks(GridReleasedForStorageMonitors, OwnerType.Process, "ReleasedForStorageMonitors");
            RestrictionController.EnableRestrictionChecks(GridExportLocked, OwnerType.Process, "ExportLocked");
            RestrictionController.EnableRestrictionChecks(GridIsPrepayment, OwnerType.Process, "IsPrepayment");


            // The convert button and its surrounding border share the key "ButtonConvert", so one
            // restriction entry covers both the button and its frame.
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess, OwnerType.Process, "ButtonConvert");
            RestrictionController.EnableRestrictionChecks(BorderConvert, OwnerType.Process, "ButtonConvert");
            // Each convert target inside the button has its own key, so individual conversions can
            // be restricted while the button itself stays available.
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToOffer, OwnerType.Process, "ConvertToOffer");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToConfirmation, OwnerType.Process, "ConvertToConfirmation");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToProformaInvoice, OwnerType.Process, "ConvertToProformaInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToFullInvoice, OwnerType.Process, "ConvertToFullInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToPartialInvoice, OwnerType.Process, "ConvertToPartialInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToProgressBillingInvoice, OwnerType.Process, "ConvertToProgressBillingInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToPartialRuntimeInvoice, OwnerType.Process, "ConvertToPartialRuntimeInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToDownPaymentInvoice, OwnerType.Process, "ConvertToDownPaymentInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToReli, OwnerType.Process, "ConvertToReli");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToFullDeliveryNote, OwnerType.Process, "ConvertToFullDeliveryNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToPartialDeliveryNote, OwnerType.Process, "ConvertToPartialDeliveryNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToReminder, OwnerType.Process, "ConvertToReminder");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToCreditNote, OwnerType.Process, "ConvertToCreditNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToConfigurableCreditNote, OwnerType.Process, "ConvertToConfigurableCreditNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToPartialRuntimeCreditNote, OwnerType.Process, "ConvertToPartialRuntimeCreditNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToInquiry, OwnerType.Process, "ConvertToInquiry");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToOrder, OwnerType.Process, "ConvertToOrder");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToFullIncomingInvoice, OwnerType.Process, "ConvertToFullIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToPartialIncomingInvoice, OwnerType.Process, "ConvertToPartialIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToDownPaymentIncomingInvoice, OwnerType.Process, "ConvertToDownPaymentIncomingInvoice");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToReceiptNote, OwnerType.Process, "ConvertToReceiptNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToReturnDelivery, OwnerType.Process, "ConvertToReturnDelivery");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToIncomingCreditNote, OwnerType.Process, "ConvertToIncomingCreditNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToConfigurableIncomingCreditNote, OwnerType.Process, "ConvertToConfigurableIncomingCreditNote");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertServiceToOrder, OwnerType.Process, "ConvertServiceToOrder");
            RestrictionController.EnableRestrictionChecks(ButtonConvertProcess.ConvertToLetter, OwnerType.Process, "ConvertToLetter");
            // The two partial runtime entries are registered above in every case and are only
            // hidden here when the setting is off. Visibility is set after registration, so these
            // entries are registered even when the setting hides them.
            if (!_dataCollection.IxriNoSettings.PartialRuntimeInvoices)
            {
                ButtonConvertProcess.ConvertToPartialRuntimeInvoice.Visibility = System.Windows.Visibility.Collapsed;
                ButtonConvertProcess.ConvertToPartialRuntimeCreditNote.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The reminder button and its border share one key, in the same way as the convert
            // button.
            RestrictionController.EnableRestrictionChecks(ButtonCreateReminder, OwnerType.Process, "ButtonCreateReminder");
            RestrictionController.EnableRestrictionChecks(BorderCreateReminder, OwnerType.Process, "ButtonCreateReminder");
            // The export border is registered with a list of four keys rather than a single key,
            // one for each export action it contains.
            RestrictionController.EnableRestrictionChecks(BorderExport, OwnerType.Process, new List<string> { "ButtonExportPrint", "ButtonExportPdf", "ButtonExportPdfMapi", "ButtonExportPdfDirectMail" });
            // Registration depends on visibility at the moment this method runs. A button that is
            // collapsed now and shown later gets no restriction registered here, so this method
            // should run after visibility has been set up.
            if (ButtonEmployment.Visibility == Visibility.Visible)
            {
                RestrictionController.EnableRestrictionChecks(ButtonEmployment, OwnerType.Process, "ButtonEmployment");
            }
            if (ButtonOrderProposal.Visibility == Visibility.Visible)
            {
                RestrictionController.EnableRestrictionChecks(ButtonOrderProposal, OwnerType.Process, "ButtonOrderProposal");
            }

            if (ButtonOrderProposalAll.Visibility == Visibility.Visible)
            {
                RestrictionController.EnableRestrictionChecks(ButtonOrderProposalAll, OwnerType.Process, "ButtonOrderProposalAll");
            }

            if (TabItemPositionCalculation.Visibility == Visibility.Visible)
            {
                RestrictionController.EnableRestrictionChecks(ButtonOrderProposalAll, OwnerType.Process, "TabItemPositionCalculation");
            }

            // History is hidden unless the user has READ_ALL in the History container. Like the
            // checks below, this only collapses tabs that are visible now and never shows a hidden
            // tab again.
            if (TabItemHistory.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.History, "READ_ALL"))
            {
                TabItemHistory.Visibility = Visibility.Collapsed;
            }

            // The process user and process template tabs each require their own edit right in the
            // Process container.
            if (TabItemProcessUser.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSUSER"))
            {
                TabItemProcessUser.Visibility = Visibility.Collapsed;
            }

            if (TabItemProcessTemplates.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSTEMPLATES"))
            {
                TabItemProcessTemplates.Visibility = Visibility.Collapsed;
            }

            // This tab is governed by the EDIT right of the required document definition group
            // container, not by a Process right.
            if (TabItemProcessRequiredDocumentDefinitionGroup.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.RequiredDocumentDefinitionGroup, "EDIT"))
            {
                TabItemProcessRequiredDocumentDefinitionGroup.Visibility = Visibility.Collapsed;
            }

            // This check passes the container as the plain string "TIMETRACKING" instead of a
            // UserRightContainer member.
            if (TabItemTimeTracking.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TIMETRACKING", "READ"))
            {
                TabItemTimeTracking.Visibility = Visibility.Collapsed;
            }

            // The expenditures and controlling tabs need all three price rights. Because the
            // checks are joined with OR on the negations, missing any one right collapses both
            // tabs. For example, a user holding READ_PRICES and READ_SELLING_PRICES but not
            // READ_PURCHASING_PRICES loses both tabs.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES")
                || !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES")
                || !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
            {
                if (TabItemExpenditures.Visibility == Visibility.Visible)
                {
                    TabItemExpenditures.Visibility = Visibility.Collapsed;
                }
                if (TabItemControlling.Visibility == Visibility.Visible)
                {
                    TabItemControlling.Visibility = Visibility.Collapsed;
                }
            }
            // Unlike the checks above, this one collapses the position calculation tab without
            // first testing whether it is visible. It needs only READ_PRICES in the Process
            // container, so a user without that right never sees calculated prices in this editor.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "READ_PRICES"))
            {
                TabItemPositionCalculation.Visibility = Visibility.Collapsed;
            }
        }

        public void SetRequiredFields()
        {

        }
    }
}
