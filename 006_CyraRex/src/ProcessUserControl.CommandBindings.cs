/*
 * Decides whether the process-related routed commands of this WPF process list can run, through
 * CanExecute handlers that WPF calls to enable or disable the matching buttons and menu entries.
 * Each handler reads the current selection from _selectedItems, _selectedItem or
 * DataGridProcesses.SelectedItems, and reads the user's rights and settings from _dataCollection.
 * Many handlers hand the event args and the Process entries of SelectedItems to ProcessCommands,
 * which then decides. Others combine UserRightsController checks with selection tests and usually
 * pass the result through CanExecuteGeneral. The quick-invoice handlers need no selection and
 * combine a shared rights helper with ProcessTypeRights flags.
 */
using IxriNo;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using nGantt;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Models = IxriNo.DataWarehouse.Models;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex
{
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {

        /// <summary>
        /// Can Execute events (Commands) definitions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        #region CommandDunningBlock

        private void CanDunningBlock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected item is required. Because && short-circuits, the count is
            // tested only after the null check, and _selectedItems[0] below is read only when that
            // one entry exists.
            var canExecute = _selectedItems != null && _selectedItems.Count == 1;
            if (canExecute)
            {
                // The as-cast gives null for an entry that is not a Process, and the next test
                // turns that into false instead of an exception.
                var process = _selectedItems[0] as Process;
                // Only a process whose variation is given to In with Invoice or ReLi keeps
                // canExecute true. For example, a single selected Offer ends up false.
                if (process!=null && (process.ProcessVariation).In(ProcessVariation.Invoice, ProcessVariation.ReLi))
                    canExecute = true;
                else
                    canExecute = false;
            }

            // The selection result is not written to e directly but passed through
            // CanExecuteGeneral, as most hand-written handlers below do.
            e.CanExecute = CanExecuteGeneral(canExecute);
        }
        #endregion

        #region CommandImportProcess

        private void CanImportProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs the PROCESS/CREATE right first. The cast of _selectedItem to Process runs only
            // when that right is granted, and an AbsenceProcess selection then disables the
            // command. This result is set directly, without CanExecuteGeneral.
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "CREATE") &&
                            ((Process) _selectedItem).ProcessType != ProcessType.AbsenceProcess);

        }

        #endregion

        #region CommandCreateEmployment

        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends on the PROCESS/READ right alone, with no selection test and no
            // CanExecuteGeneral step.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "READ");
        }
        #endregion
        #region CommandConvertToOffer

        private void CanConvertToOffer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Passes this control, the event args and the Process entries of SelectedItems to
            // ProcessCommands. OfType drops entries that are not Process, including nulls, so an
            // empty or foreign selection reaches the helper as an empty sequence. The Convert,
            // Create and LackQuantities handlers that follow use the same form, each with its own
            // ProcessCommands method.
            ProcessCommands.ConvertToOffer_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToConfirmation

        private void CanConvertToConfirmation(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfirmation_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToInvoice

        private void CanConvertToInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            // The handler is named CanConvertToInvoice but calls ConvertToFullInvoice_CanExecute.
            // A full-invoice rule change belongs in that helper.
            ProcessCommands.ConvertToFullInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToPartialInvoice

        private void CanConvertToPartialInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToPartialRuntimeInvoice

        private void CanConvertToPartialRuntimeInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialRuntimeInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToProformaInvoice

        private void CanConvertToProformaInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToProformaInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToDownPaymentInvoice

        private void CanConvertToDownPaymentInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToDownPaymentInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToProgressBillingInvoice

        private void CanConvertToProgressBillingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToProgressBillingInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToCreditNote

        private void CanConvertToCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToCreditNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToConfigurableCreditNote

        private void CanConvertToConfigurableCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfigurableCreditNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToPartialRuntimeCreditNote

        private void CanConvertToPartialRuntimeCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialRuntimeCreditNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToFullDeliveryNote

        private void CanConvertToFullDeliveryNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToFullDeliveryNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToPartialDeliveryNote

        private void CanConvertToPartialDeliveryNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialDeliveryNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToReLi

        private void CanConvertToReLi(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReLi_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToReminder

        private void CanConvertToReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReminder_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToInquiry

        private void CanConvertToInquiry(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToInquiry_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToOrder

        private void CanConvertToOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToOrder_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertToFullIncomingInvoice

        private void CanConvertToFullIncomingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToFullIncomingInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToPartialIncomingInvoice

        private void CanConvertToPartialIncomingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToPartialIncomingInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToDownPaymentIncomingInvoice
        private void CanConvertToDownPaymentIncomingInvoice(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToDownPaymentIncomingInvoice_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToIncomingCreditNote

        private void CanConvertToIncomingCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToIncomingCreditNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToConfigurableIncomingCreditNote

        private void CanConvertToConfigurableIncomingCreditNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToConfigurableIncomingCreditNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToReceiptNote

        private void CanConvertToReceiptNote(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReceiptNote_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToReturnDelivery

        private void CanConvertToReturnDelivery(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToReturnDelivery_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandConvertServiceToOrder

        private void CanConvertServiceToOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertServiceToOrder_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToLetter

        private void CanConvertToLetter(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertToLetter_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandCreateRevision
        /// <summary>
        /// Revision and confirmation-revision checks go through the same ProcessCommands form as
        /// the conversions above.
        /// </summary>
        private void CanCreateRevision(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.CreateRevision_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion
        #region CommandCreateConfirmationRevisionType1
        private void CanCreateConfirmationRevisionType1(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.CreateConfirmationRevisionType1_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandCreateConfirmationRevisionType2
        private void CanCreateConfirmationRevisionType2(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.CreateConfirmationRevisionType2_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        #endregion

        #region CommandConvertToInstallation

        /// <summary>
        /// The handler and helper names say SellingToInstallation while the region is named
        /// CommandConvertToInstallation. Match on the method name when wiring bindings.
        /// </summary>
        private void CanConvertSellingToInstallation(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ConvertSellingToInstallation_CanExecute(this, e, SelectedItems.OfType<Process>());
        }

        #endregion
        #region CommandCallTel1

        private void CanCallTel1(object sender, CanExecuteRoutedEventArgs e)
        {
            // All three call handlers check PROCESS/READ rather than a call-specific right.
            var canTelOne = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "READ");
            // The count check comes before the casts, so _selectedItem is cast and its Person read
            // only with exactly one selection. A Person whose Tel is null or "" disables the
            // command, as does a missing Person.
            var canExecute = _selectedItems != null && _selectedItems.Count == 1 && ((Process)_selectedItem).Person != null && !String.IsNullOrEmpty(((Process)_selectedItem).Person.Tel);
            e.CanExecute = CanExecuteGeneral(canTelOne && canExecute);
        }
        #endregion
        #region CommandCallTel2

        private void CanCallTel2(object sender, CanExecuteRoutedEventArgs e)
        {
            var canTelTwo = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "READ");
            // Same rule as the Tel1 handler, applied to Person.Tel2. The right and the selection
            // result are both needed before CanExecuteGeneral sees true.
            var canExecute = _selectedItems != null && _selectedItems.Count == 1 && ((Process)_selectedItem).Person != null && !String.IsNullOrEmpty(((Process)_selectedItem).Person.Tel2);
            e.CanExecute = CanExecuteGeneral(canTelTwo && canExecute);
        }
        #endregion
        #region CommandCallMobile

        private void CanCallMobile(object sender, CanExecuteRoutedEventArgs e)
        {
            var canMobile = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "READ");
            // Same rule again, for Person.Mobile.
            var canExecute = _selectedItems != null && _selectedItems.Count == 1 && ((Process)_selectedItem).Person != null && !String.IsNullOrEmpty(((Process)_selectedItem).Person.Mobile);
            e.CanExecute = CanExecuteGeneral(canMobile && canExecute);
        }
        #endregion
        #region CommandTransferArticles

        private void CanTransferArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike most handlers here, the right is read from the Article container
            // (UserRightContainer.Article) with TRANSFER, not from PROCESS.
            var canShowContent = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                      UserRightContainer.Article,
                                                                      "TRANSFER");
            // Casting null to Process yields null, so no selected item makes canExecute false.
            // Only a selected item that is not an AbsenceProcess enables the command. No selection
            // count is checked here.
            var canExecute = ((Process) _selectedItem != null &&
                              ((Process) _selectedItem).ProcessType != ProcessType.AbsenceProcess);
            e.CanExecute = CanExecuteGeneral(canShowContent && canExecute);
        }
        #endregion

        #region CommandShowEmploymentForProcess

        private void CanShowEmploymentForProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            var canReadProcess = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                      "PROCESS",
                                                                      "READ");
            // hasOne and hasProcess are kept apart because the count comes from _selectedItems
            // while the cast below reads _selectedItem. Both must hold before the cast in the next
            // line is reached.
            var hasOne = (_selectedItems != null && _selectedItems.Count == 1);
            var hasProcess = _selectedItem != null;
            // Short-circuit order matters here: the right, the single selection and a non-null
            // item are all tested before the ProcessType cast.
            var ok = canReadProcess && hasOne && hasProcess && ((Process) _selectedItem).ProcessType != ProcessType.AbsenceProcess;
            
            e.CanExecute = CanExecuteGeneral(ok);  
        }

        private void CanChangeCrewEmployment(object sender, CanExecuteRoutedEventArgs e)
        {
            // The check runs on the grid's own SelectedItems. Count >= 1 is needed because All
            // returns true for an empty sequence and would otherwise enable the command with
            // nothing selected. Every selected process must be a Rental, Installation or
            // Manufacturing process in the Offer or Confirmation variation, and must be neither
            // archived nor deleted. One archived entry in a mixed selection disables the command,
            // and Cast<Process> expects every selected row to be a Process.
            bool hasRight = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "EDIT")
                && (DataGridProcesses.SelectedItems.Count >= 1)
                && DataGridProcesses.SelectedItems.Cast<Process>().All(p =>
                      (p.ProcessType == ProcessType.RentalProcess ||
                       p.ProcessType == ProcessType.InstallationProcess ||
                       p.ProcessType == ProcessType.ManufacturingProcess) &&
                       p.ProcessType != ProcessType.AbsenceProcess &&
                       (p.ProcessVariation == ProcessVariation.Offer ||
                        p.ProcessVariation == ProcessVariation.Confirmation) &&
                       !p.IsArchived
                    && !p.IsDeleted);

            e.CanExecute = CanExecuteGeneral(hasRight);
        }

        private void CanShowOrderProposals(object sender, CanExecuteRoutedEventArgs e)
        {
            // Since && binds tighter than ||, each process passes when it is a non-absence
            // Confirmation, or when it is an Offer and AllowOrderingOffer is set. Traced: a
            // Confirmation passes whatever the setting; an Offer with AllowOrderingOffer false
            // fails and makes All false. The AbsenceProcess test applies only to the Confirmation
            // side.
            bool hasRight = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "CREATE")
                && (DataGridProcesses.SelectedItems.Count >= 1)
                && DataGridProcesses.SelectedItems.Cast<Process>().All(p =>
                     p.ProcessType != ProcessType.AbsenceProcess &&
                     p.ProcessVariation == ProcessVariation.Confirmation ||
                     p.ProcessVariation == ProcessVariation.Offer &&
                     _dataCollection.IxriNoSettings.AllowOrderingOffer);

            e.CanExecute = CanExecuteGeneral(hasRight);
        }
        private void CanCreateWarrantyServiceForSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs PROCESS/CREATE and a non-empty grid selection, for the same empty-All reason
            // as above. Every selected process must be a ServiceProcess in the Confirmation
            // variation, so one Offer in the selection disables the command.
            bool hasRight = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                 _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                 "PROCESS",
                                                                 "CREATE")
                && (DataGridProcesses.SelectedItems.Count >= 1)
                && DataGridProcesses.SelectedItems.Cast<Process>().All(p =>
                     p.ProcessType == ProcessType.ServiceProcess &&
                     p.ProcessVariation == ProcessVariation.Confirmation);

            e.CanExecute = CanExecuteGeneral(hasRight);
        }

        private void CanCreateNewRentalProcessForLackQuantities(object sender, CanExecuteRoutedEventArgs e)
        {
            // The lack-quantities handlers for rental and selling hand over to ProcessCommands in
            // the same form as the conversions.
            ProcessCommands.LackQuantitiesCreateNewRentalProcess_CanExecute(this, e, SelectedItems.OfType<Process>());
        }
        private void CanCreateNewSellingProcessForLackQuantities(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.LackQuantitiesCreateNewSellingProcess_CanExecute(this, e, SelectedItems.OfType<Process>());
        }

        private void CanCalculateSkontoContextMenu(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selection is required, and the cast runs only after the count test
            // passes. AbsenceProcess items are excluded. No right is checked here.
            bool canExecute = _selectedItems != null && _selectedItems.Count == 1 && ((Process)_selectedItem).ProcessType!=ProcessType.AbsenceProcess;
            e.CanExecute = CanExecuteGeneral(canExecute);
        }
        #endregion

        private void CanReleaseForFAExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Four conditions must hold, in order: a non-empty selection, the
            // UseReleaseProcessForFAExport setting, the PROCESS/RELEASED_FOR_FA_EXPORT right, and
            // then each selected process. For each process, ReleasedForFAExport must still be
            // false and its variation must be one of the eight invoice, credit-note and cancelled
            // variants given to In. For example, selecting two invoices where one is already
            // released makes All false and disables the command.
            bool canExecute = _selectedItems != null
                              && _selectedItems.Count >= 1
                              && _dataCollection.IxriNoSettings.UseReleaseProcessForFAExport
                              && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                      _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                      "PROCESS",
                                                                      "RELEASED_FOR_FA_EXPORT")
                              && _selectedItems.Cast<Process>()
                                               .All(p => !p.ReleasedForFAExport
                                                         && p.ProcessVariation.In(ProcessVariation.Invoice,
                                                                                  ProcessVariation.CreditNote,
                                                                                  ProcessVariation.IncomingInvoice,
                                                                                  ProcessVariation.IncomingCreditNote,
                                                                                  ProcessVariation.CancelledInvoice,
                                                                                  ProcessVariation.CancelledIncomingInvoice,
                                                                                  ProcessVariation.CancelledCreditNote,
                                                                                  ProcessVariation.CancelledIncomingCreditNote));
            e.CanExecute = this.CanExecuteGeneral(canExecute);
        }

        private void CanEditCancellationDetails(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs exactly one selected item that is an Offer and is archived. With a selected
            // item that is not a Process, the as-cast yields null before ProcessVariation is read.
            bool canExecute = this._selectedItems != null && _selectedItems.Count == 1
                && (this._selectedItem as Process).ProcessVariation == ProcessVariation.Offer
                && (this._selectedItem as Process).IsArchived;
            e.CanExecute = CanExecuteGeneral(canExecute);
        }

        private void CanExportOpenPayments(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same selection test as CanEditCancellationDetails: exactly one archived
            // Offer.
            bool canExecute = this._selectedItems != null && _selectedItems.Count == 1
                && (this._selectedItem as Process).ProcessVariation == ProcessVariation.Offer
                && (this._selectedItem as Process).IsArchived;
            e.CanExecute = CanExecuteGeneral(canExecute);
        }
        private void CanResetFlagDATEV2(object sender, CanExecuteRoutedEventArgs e)
        {
            // Count > 0 is tested on the whole selection, but only _selectedItem's variation is
            // checked against Invoice, CreditNote and their cancelled forms. Other selected items
            // are not inspected.
            bool canExecute = _selectedItems != null && _selectedItems.Count > 0 &&
                              (_selectedItem as Process).ProcessVariation.In(ProcessVariation.Invoice,
                                                                                              ProcessVariation.CreditNote,
                                                                                              ProcessVariation.CancelledInvoice,
                                                                                              ProcessVariation.CancelledCreditNote);
            e.CanExecute = CanExecuteGeneral(canExecute);
        }

        private void CanCreateProcessReminder(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only requires exactly one selected item. There is no rights check, no type test and
            // no CanExecuteGeneral step.
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1;
        }

        /// <summary>
        /// Public method of the control that selects the given process by calling SelectProcess.
        /// </summary>
        public void SelectProcessInGrid(Process process)
        {
            SelectProcess(process);
        }

        /// <summary>
        /// Shared rights gate for the quick outgoing-invoice handlers. PROCESS/CREATE, CONVERT and
        /// CREATE_INVOICE must all be granted, and &amp;&amp; skips the later lookups as soon as
        /// one fails. It reads no selection, so quick invoices do not depend on what the grid
        /// shows.
        /// </summary>
        private bool CanCreateQuickInvoice()
        {
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                        _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                        "PROCESS",
                                                        "CREATE")
                   && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                           "PROCESS",
                                                           "CONVERT")
                   && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                           "PROCESS",
                                                           "CREATE_INVOICE");
        }
        /// <summary>
        /// Each quick-invoice handler adds one ProcessTypeRights flag of the current user to the
        /// shared gate. Here it is Rental, and below it is Selling, Service, RentFromSupplier and
        /// PurchaseFromSupplier. These results are set without CanExecuteGeneral.
        /// </summary>
        private void CanCreateQuickInvoiceRental(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.Rental;
        }
        
        private void CanCreateQuickInvoiceSelling(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.Selling;
        }
        private void CanCreateQuickInvoiceService(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.Service;
        }

        private void CanCreateQuickInvoiceRent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.RentFromSupplier;
        }

        private void CanCreateQuickInvoicePurchase(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.PurchaseFromSupplier;
        }


        /// <summary>
        /// The incoming-invoice variants use CanCreateQuickIncomingInvoice and cover only Service,
        /// RentFromSupplier and PurchaseFromSupplier, with no Rental or Selling handler.
        /// </summary>
        private void CanCreateQuickIncomingInvoiceService(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickIncomingInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.Service;
        }

        private void CanCreateQuickIncomingInvoiceRent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickIncomingInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.RentFromSupplier;
        }

        private void CanCreateQuickIncomingInvoicePurchase(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.CanCreateQuickIncomingInvoice()
                                        && _dataCollection.CurrentUser.ProcessTypeRights.PurchaseFromSupplier;
        }

        /// <summary>
        /// Differs from CanCreateQuickInvoice only by leaving out PROCESS/CONVERT. A user with
        /// CREATE and CREATE_INVOICE but without CONVERT can therefore get quick incoming invoices
        /// but not quick outgoing ones.
        /// </summary>
        private bool CanCreateQuickIncomingInvoice()
        {
            return UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                        _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                        "PROCESS",
                                                        "CREATE")
                   && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                           "PROCESS",
                                                           "CREATE_INVOICE");
        }
    }
}
