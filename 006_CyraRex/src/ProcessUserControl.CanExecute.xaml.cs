/*
 * Decides whether each routed command on the process tab is enabled, using the selected processes,
 * their variation, type and state, and the current user's rights. Most CanExecute handlers build a
 * command-specific result from _selectedItems, _selectedItem and a UserRightsController right
 * check. They then pass that result through CanExecuteGeneral, which also requires the user to be
 * authorised for each selected process. Some handlers delegate the decision to ProcessCommands,
 * and the two SEPA Executed handlers forward the Process-filtered selection there. Handlers that
 * skip CanExecuteGeneral apply no per-process authorisation, so adding or removing that call
 * changes who can run the command.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Shared final gate for most handlers: a false input short-circuits to false, otherwise
        /// every selected Process must pass. A Process passes if AuthorisedForProcess accepts it,
        /// or, failing that, if the current user has at least one warehouse and that list contains
        /// the process's source or target warehouse. Non-Process items leave the running result
        /// unchanged. With an empty selection the loop does nothing and the input (true) is
        /// returned.
        /// </summary>
        private bool CanExecuteGeneral(bool canExecuteInput)
        {
            if (!canExecuteInput) return false;
            bool canExecute = true;
            List<IxriNo.DataWarehouse.Models.Storable.Warehouse> warehouses = _dataCollection.CurrentUser.Warehouses;
            foreach (object obj in _selectedItems)
            {
                // The assignment inside the condition runs only for a Process, and
                // short-circuiting stops evaluation as soon as the user is authorised. Example:
                // the user is not a process user but owns the target warehouse. canExecute is set
                // to false by the assignment, the warehouse test succeeds, and the next line
                // resets it to true.
                if (obj is IxriNo.DataWarehouse.Models.Storable.Process proc && !(canExecute = AuthorisedForProcess(proc)) && warehouses.Count > 0 && (warehouses.Contains(proc.SourceWarehouse) || warehouses.Contains(proc.TargetWarehouse)))
                {
                    canExecute = true;
                }
                // The first unauthorised process ends the loop, so the method returns false
                // without looking at the rest of the selection.
                if (!canExecute) break;
            }
            return canExecute;
        }

        /// <summary>
        /// A null process is never authorised. A non-null one is authorised when it has no
        /// ProcessUser entries (null or empty), when any entry's User has the current user's
        /// Hashcode, or when the user holds the PROCESS/IGNOREPROCESSUSER right. Identity is
        /// compared by Hashcode, not by reference.
        /// </summary>
        private bool AuthorisedForProcess(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            bool value = false;
            if (process != null && ((process.ProcessUser == null || process.ProcessUser.Count == 0) || (process.ProcessUser.Count > 0 && (process.ProcessUser.Any(pu => pu.User != null && pu.User.Hashcode == _dataCollection.CurrentUser.Hashcode) || IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "IGNOREPROCESSUSER")))))
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// The SEPA checks first ask ProcessCommands using only the Process items of the selection,
        /// or null when SelectedItems is null, and then apply the per-process gate.
        /// </summary>
        private void SEPAExportCreditTransfer_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProcessCommands.SEPAExportCreditTransfer_CanExecute(SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }
        private void SEPAExportDirectDebit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ProcessCommands.SEPAExportDirectDebit_CanExecute(SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Executed handlers pass this control and the event args along with the filtered
        /// selection, so ProcessCommands performs the actual export.
        /// </summary>
        private void SEPAExportCreditTransfer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProcessCommands.SEPAExportCreditTransfer_Executed(this, e, SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
        }
        private void SEPAExportDirectDebit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ProcessCommands.SEPAExportDirectDebit_Executed(this, e, SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
        }

        /// <summary>
        /// ProcessCommands sets e.CanExecute itself here, and no CanExecuteGeneral gate is applied
        /// afterwards.
        /// </summary>
        private void CanCopyProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.Copy_CanExecute(this, e, SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
        }

        /// <summary>
        /// Only requires exactly one selected item; no right or process-user check applies.
        /// </summary>
        private void CanCopyProcessIdentifier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1;
        }

        private void CanShowFollowUps(object sender, CanExecuteRoutedEventArgs e)
        {
            ProcessCommands.ShowFollowUps_CanExecute(this, e, SelectedItems?.OfType<IxriNo.DataWarehouse.Models.Storable.Process>());
        }

        /// <summary>
        /// Uses 'as', so a non-Process selection yields null and the condition becomes false.
        /// Invoice is accepted for every process type. ReceiptNote is rejected only in a
        /// CharterProcess, and DeliveryNote and ReLi only in a ManufacturingProcess. For example, a
        /// DeliveryNote in a ManufacturingProcess cannot be cancelled, while an Invoice there can.
        /// </summary>
        private void CanCancelProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Process process = _selectedItem as IxriNo.DataWarehouse.Models.Storable.Process;
            e.CanExecute =
                _selectedItems != null &&
                _selectedItems.Count == 1 && process != null &&
                !process.IsCancelled && !process.IsCancelProcess && !process.IsArchived &&
                process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess &&
                (process.ProcessVariation.In(IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ProformaInvoice,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.CreditNote,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Reminder,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Reminder2,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Reminder3,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingInvoice,
                                             IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingCreditNote) ||
                 (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Invoice) ||
                 (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ReceiptNote && process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess) ||
                 (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.DeliveryNote && process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.ManufacturingProcess) ||
                 (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ReLi && process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.ManufacturingProcess)) &&
                IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");

            // Evaluated separately from the condition above, even when process is null, and then
            // ANDed in before the general gate.
            bool confirmationRevisionCanBeFurtherHandled = ProcessCommands.ContextConfirmationRevisionCanBeFurtherHandled(process);

            e.CanExecute = CanExecuteGeneral(e.CanExecute && confirmationRevisionCanBeFurtherHandled);
        }


        /// <summary>
        /// Invoice, CreditNote and ReLi pass for any process type. The PaymentReleased and
        /// non-AbsenceProcess conditions sit inside the IncomingInvoice branch only, so they apply
        /// to that variation alone.
        /// </summary>
        private void CanPayProcessRibbon(object sender, CanExecuteRoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Process process = (IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem;
            e.CanExecute =
                _selectedItems != null && _selectedItems.Count == 1 &&
                (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Invoice ||
                 process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.CreditNote ||
                 process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ReLi ||
                 (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingInvoice && process.PaymentReleased &&
                 process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess)) &&
            IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Every selected item is treated as a Process. Because &amp;&amp; binds tighter than ||,
        /// the AbsenceProcess exclusion belongs to the released-IncomingInvoice branch only. An
        /// Invoice or ReLi inside an AbsenceProcess still passes. Selecting one Invoice and one
        /// unreleased IncomingInvoice makes All return false.
        /// </summary>
        private void CanCollectivePayProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            bool ret = _selectedItems != null && _selectedItems.Count >= 1 && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            if(ret)
            {
                ret = _selectedItems.Cast<IxriNo.DataWarehouse.Models.Storable.Process>().All(p =>
                        p.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Invoice ||
                        p.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ReLi ||
                        (p.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingInvoice && p.PaymentReleased) &&
                                   p.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess);
            }
            e.CanExecute = CanExecuteGeneral(ret);
        }

        /// <summary>
        /// Unlike the ribbon variant, the AbsenceProcess exclusion here applies to both accepted
        /// variations, and CreditNote and IncomingInvoice are not accepted.
        /// </summary>
        private void CanPayProcessContextMenu(object sender, CanExecuteRoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Process process = (IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem;
            e.CanExecute =
                _selectedItems != null && _selectedItems.Count == 1 &&
                (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Invoice ||
                 process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ReLi) &&
                process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess &&
            IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Payment of an incoming invoice needs the payment to be released and the process not to
        /// be archived, which the other pay checks do not test.
        /// </summary>
        private void CanPayOutgoingProcessContextMenu(object sender, CanExecuteRoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Process process = (IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem;
            e.CanExecute =
                _selectedItems != null && _selectedItems.Count == 1 &&
                process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.IncomingInvoice &&
                process.PaymentReleased &&
                !process.IsArchived &&
                process.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess &&
                IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Requires no user right; only the single selection's variation and type matter before the
        /// general gate.
        /// </summary>
        private void CanShowProcessStatus(object sender, CanExecuteRoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Process process = (IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem;
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1 &&
                (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation ||
                 process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order) &&
                !(process.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess);
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// One selected item plus the PROCESS/EDIT right; CanExecuteGeneral is not applied, so
        /// process-user and warehouse restrictions do not limit this command.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1 &&
                IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Positions can be edited only on an Offer or Confirmation outside an AbsenceProcess.
        /// </summary>
        private void CanEditProcessPositions(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1 && ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess &&
                (((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer ||
                (((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation)) &&
                IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Restricted to a Confirmation whose type is SellingProcess.
        /// </summary>
        private void CanEditProcessAlternateHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1 &&
                    IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT") &&
                    (((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.SellingProcess) &&
                    (((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation);
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Each selected process must be outside an AbsenceProcess and be an Inquiry, Order, Offer
        /// or Confirmation. The first one that fails sets the result to false and ends the loop.
        /// </summary>
        private void CanAssignExchangeRate(object sender, CanExecuteRoutedEventArgs e)
        {
            bool ret = false;
            if (_selectedItems != null && _selectedItems.Count > 0 && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"))
            {
                ret = true;
                foreach (IxriNo.DataWarehouse.Models.Storable.Process process in _selectedItems)
                {
                    if (process.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess ||
                        (process.ProcessVariation != IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Inquiry &&
                         process.ProcessVariation != IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order &&
                         process.ProcessVariation != IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer &&
                         process.ProcessVariation != IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation))
            
                    {
                        ret = false;
                        break;
                    }
                }
            }
            e.CanExecute = CanExecuteGeneral(ret);
        }

        /// <summary>
        /// Needs three rights together: PROCESS/EDIT, PROCESS/READ_PRICES and
        /// ARTICLE/READ_SELLING_PRICES. The selection size has no upper limit, and process contents
        /// are checked only by the general gate.
        /// </summary>
        private void CanSyncPricesProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count > 0 && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT") &&
                                                    IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES") &&
                                                    IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Depends only on the process chosen in the main grid, not on _selectedItems.
        /// </summary>
        private void CanSelectProcessInMainGrid(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedMainGridProcess != null;
        }

        /// <summary>
        /// The general gate still iterates _selectedItems, not _selectedMainGridProcess, so
        /// authorisation is checked against the list selection.
        /// </summary>
        private void CanEditProcessInMainGrid(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedMainGridProcess != null && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Enabled whenever a root process for connected processes is set, with no right check.
        /// </summary>
        private void CanSelectProcessInChildrenGrid(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _rootProcessForConnectedProcesses != null;
        }

        /// <summary>
        /// As with the main grid, the general gate checks _selectedItems rather than the root
        /// process.
        /// </summary>
        private void CanEditProcessInChildrenGrid(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _rootProcessForConnectedProcesses != null && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Limited to one selected Confirmation outside an AbsenceProcess, with the PROCESS/EDIT
        /// right.
        /// </summary>
        private void CanUseTargetStorage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count == 1 && _selectedItem != null && (_selectedItem as IxriNo.DataWarehouse.Models.Storable.Process).ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation &&
                    IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT") &&
                    ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess;
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }


        /// <summary>
        /// Every selected process must be neither cancelled, a cancel process, archived nor an
        /// AbsenceProcess. One such item disables the command for the whole selection.
        /// </summary>
        private void CanChangeProcessStatus(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedItems != null && _selectedItems.Count > 0 && _selectedItems.Cast<IxriNo.DataWarehouse.Models.Storable.Process>().All(p => !p.IsCancelled && !p.IsCancelProcess && !p.IsArchived && p.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess) && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Returns early for anything but exactly one item; the result is false, so skipping the
        /// general gate does not change it.
        /// </summary>
        private void CanEditProcessInstances(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_selectedItems == null || _selectedItems.Count != 1)
            {
                e.CanExecute = false;
                return;
            }
            IxriNo.DataWarehouse.Models.Storable.Process selectedProcess = (IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem;
            // When the UseReleaseProcessForDispo setting is off, the ReleasedForDispo flag is
            // ignored. When it is on, the process must be released for dispo.
            e.CanExecute = !selectedProcess.IsArchived && (!_dataCollection.IxriNoSettings.UseReleaseProcessForDispo || (selectedProcess.ReleasedForDispo))
                && (selectedProcess.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer || selectedProcess.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation)
                && selectedProcess.ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess
                && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanFinishProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The flag becomes true when any selected process is already archived, which disables
            // finishing for the whole selection.
            bool startWithOne = false;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                for (int i = 0; i < _selectedItems.Count; i++)
                {
                    if (((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItems[i]).IsArchived)
                    {
                        startWithOne = true;
                        break;
                    }
                }
            }
            // Finishing also needs the PROCESS/ARCHIVE right.
            e.CanExecute = _selectedItems != null && _selectedItems.Count > 0 && !startWithOne && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanUnfinishProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The mirror of CanFinishProcess: any non-archived item sets the flag, so the command
            // is enabled only when every selected process is archived.
            bool startWithOne = false;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                for (int i = 0; i < _selectedItems.Count; i++)
                {
                    if (!((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItems[i]).IsArchived)
                    {
                        startWithOne = true;
                        break;
                    }
                }
            }
            e.CanExecute = _selectedItems != null && _selectedItems.Count > 0 && !startWithOne && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "UNARCHIVE");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanAuthorizeForEditing(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts true and turns false at the first process that is not exported, so the
            // command needs every selected process to be exported. The starting value has no
            // effect on an empty selection because the count is checked again below.
            bool startWithOne = true;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                for (int i = 0; i < _selectedItems.Count; i++)
                {
                    if (!((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItems[i]).IsExported)
                    {
                        startWithOne = false;
                        break;
                    }
                }
            }

            e.CanExecute = (_selectedItems != null && _selectedItems.Count > 0) && startWithOne && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "AUTHORIZEFOREDITING");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanDeleteProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The loop does not break, so every process is checked; any rule below that fails for
            // any process makes the result false.
            bool allowed = true;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Process processToDelete in this._selectedItems)
                {
                    // Only Confirmation, Offer, Inquiry, Order, Letter and Template processes may
                    // be deleted.
                    if (!(processToDelete.ProcessVariation.In(IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation, IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer, IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Inquiry, IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order, IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Letter, IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Template)))
                    {
                        allowed = false;
                    }

                    // A process whose precalculated progress includes a credit note, invoice,
                    // delivery note, partial invoice or partial delivery note flag cannot be
                    // deleted.
                    if(processToDelete.ProgressPrecalculated.HasFlag(IxriNo.DataWarehouse.Models.Enum.ProcessProgress.CreditNote) ||
                       processToDelete.ProgressPrecalculated.HasFlag(IxriNo.DataWarehouse.Models.Enum.ProcessProgress.Invoice) ||
                       processToDelete.ProgressPrecalculated.HasFlag(IxriNo.DataWarehouse.Models.Enum.ProcessProgress.DeliveryNote) ||
                       processToDelete.ProgressPrecalculated.HasFlag(IxriNo.DataWarehouse.Models.Enum.ProcessProgress.PartialInvoice) ||
                       processToDelete.ProgressPrecalculated.HasFlag(IxriNo.DataWarehouse.Models.Enum.ProcessProgress.PartialDeliveryNote)
                      )
                    {
                        allowed = false;
                    }

                    if(processToDelete.BelvidorPartnerExport)
                    {
                        allowed = false;
                    }
                    
                    // This setting is read through DataCollection.CurrentInstance rather than
                    // _dataCollection. When it is on, an exported Confirmation cannot be deleted.
                    if (IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.LockDeleteExportedConfirmations && processToDelete.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation && processToDelete.IsExported)
                    {
                        allowed = false;
                    }
                }
            }

            // allowed can only be false after the loop ran, so _selectedItems is non-null here.
            // The exception needs exactly one selected item and overrides every earlier blocking
            // rule for it. Example: a lone DeliveryNote fails the variation rule, but it becomes
            // deletable if the setting is on and ConfirmationCheckComplete is false.
            if(!allowed && _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && _selectedItems.Count == 1)
            {
                if (_selectedItems[0] is IxriNo.DataWarehouse.Models.Storable.Process p && p.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.DeliveryNote && !p.ConfirmationCheckComplete)
                {
                    allowed = true; // lockdelete gets lifted if incomplete delivery note may be deleted.
                }
            }

            // The PROCESS/DELETE right and a non-empty selection are still required after the
            // exception.
            e.CanExecute = (_selectedItems != null && _selectedItems.Count > 0) && allowed && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "DELETE");
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanExportProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both export handlers share CanExportProcess and differ only in the packlist flag.
            e.CanExecute = CanExportProcess(false);
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        private void CanExportPacklist(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExportProcess(true);
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Returns false for a null or empty selection. Any ExportLocked process blocks the export,
        /// and in packlist mode so does any process that ProcessController.CanExportPacklist
        /// rejects. The AbsenceProcess test looks only at _selectedItem, not at each selected
        /// process.
        /// </summary>
        private bool CanExportProcess(bool isPacklistExport)
        {
            bool containsLock = false;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Process process in _selectedItems)
                {
                    if (process.ExportLocked)
                        containsLock = true;
                    if(isPacklistExport && !IxriNo.DataWarehouse.Controller.ProcessController.CanExportPacklist(process))
                        containsLock = true;
                }
                return (!containsLock) && IxriNo.DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT")
                    && ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess;
            }
            return false;
        }

        /// <summary>
        /// No user right is checked here. With a null or empty selection, e.CanExecute keeps
        /// whatever value the event args carried in before reaching the general gate.
        /// </summary>
        private void CanExportOpenClaims(object sender, CanExecuteRoutedEventArgs e)
        {
            bool containsLock = false;
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                foreach (var process in _selectedItems)
                {
                    if (((IxriNo.DataWarehouse.Models.Storable.Process)process).ExportLocked)
                        containsLock = true;
                }
                // As in CanExportProcess, only _selectedItem is tested for AbsenceProcess.
                e.CanExecute = !containsLock && ((IxriNo.DataWarehouse.Models.Storable.Process)_selectedItem).ProcessType != IxriNo.DataWarehouse.Models.Enum.ProcessType.AbsenceProcess;
            }
            e.CanExecute = CanExecuteGeneral(e.CanExecute);
        }

        /// <summary>
        /// Always enabled, independent of selection and rights.
        /// </summary>
        private void CanExportTechnicianDeploymentReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Reuses the non-packlist export check but skips the general gate, so process-user and
        /// warehouse restrictions do not apply.
        /// </summary>
        private void CanExportUploadedDocument(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExportProcess(false);
        }
    }
}
