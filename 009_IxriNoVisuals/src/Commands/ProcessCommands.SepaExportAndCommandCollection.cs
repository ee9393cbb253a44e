/*
 * Exports selected processes to SEPA credit-transfer or direct-debit XML files, and supplies the
 * process command tables and an authorization check. A routed command handler turns its parameter
 * into processes via GetData, then the three-argument overload decides. It asks for a file path
 * and hands it to SEPAController only when no process carries the SEPA export flag, both SEPA data
 * checks pass and warnings are not blocked in the settings. In every other case a
 * SEPAExportHandler dialog takes over. Afterwards a sender that implements ICommandPostProcessor
 * is notified.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export.SEPA;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using IxriNo.Core.Storing;

namespace IxriNo.Visuals.Commands
{
    public partial class ProcessCommands : BaseCommands
    {
        #region CommandLogic

        /// <summary>
        /// Shows a save dialog limited to .xml files, and passes the chosen path to SEPAController
        /// only when the user confirms, so cancelling writes nothing. OverwritePrompt makes the
        /// dialog ask before an existing file is replaced.
        /// </summary>
        public static void ExportSEPACreditTransferFile(IEnumerable<Process> processes)
        {
            var dlg = new SaveFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Filter = "XML (*.xml)|*.xml";
            dlg.AddExtension = true;
            dlg.OverwritePrompt = true;

            // ShowDialog returns a nullable bool, and GetValueOrDefault treats a null result the
            // same as a cancel.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                SEPAController.CreateSEPACreditTransferExportFile(dlg.FileName, processes);
            }
        }

        /// <summary>
        /// Uses the same dialog flow as the credit-transfer export; only the SEPAController method
        /// that writes the file differs.
        /// </summary>
        public static void ExportSEPADirectDebitFile(IEnumerable<Process> processes)
        {
            var dlg = new SaveFileDialog();
            dlg.DefaultExt = ".xml";
            dlg.Filter = "XML (*.xml)|*.xml";
            dlg.AddExtension = true;
            dlg.OverwritePrompt = true;

            if (dlg.ShowDialog().GetValueOrDefault())
            {
                SEPAController.CreateSEPADirectDebitExportFile(dlg.FileName, processes);
            }
        }

        /// <summary>
        /// Converts the command parameter into processes and delegates with a null sender. As a
        /// result, GetOwner receives null and the sender is ICommandPostProcessor test in the
        /// overload is false.
        /// </summary>
        public static void SEPAExportCreditTransfer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            SEPAExportCreditTransfer_Executed(null, e, data);
        }

        public static void SEPAExportDirectDebit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            SEPAExportDirectDebit_Executed(null, e, data);
        }

        /// <summary>
        /// The flags are fetched once for the whole set. The same object serves both the check
        /// below and the handler dialog.
        /// </summary>
        public static void SEPAExportCreditTransfer_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            var flags = FlagsController.GetFlags(data, FlagType.SEPAExport);
            // All returns true for an empty sequence, so an empty selection passes this check.
            bool flagsAreNotSet = data.All(process => !flags.IsSet(process));
            bool blz = SEPAController.HasSEPAData(data);
            bool userHasData = SEPAController.UserHasSEPAData(data);

            // Direct export needs all four conditions at once. If any one fails, for example a
            // single process that is already flagged, the whole set goes to the dialog instead.
            if (flagsAreNotSet && blz && userHasData && !DataCollection.CurrentInstance.IxriNoSettings.SEPABlockWarnings)
            {
                ExportSEPACreditTransferFile(data);
            }
            else
            {
                var handler = new SEPAExportHandler(DataCollection.CurrentInstance, flags, data)
                {
                    Owner = GetOwner(sender)
                };
                handler.ShowDialog();
            }

            // This runs after either branch. The sender is therefore notified whether the file was
            // written, the dialog was shown, or the save dialog was cancelled.
            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(SEPAExportCreditTransfer, e);
            }
        }

        /// <summary>
        /// Mirrors the credit-transfer overload, but calls the direct-debit export and reports the
        /// SEPAExportDirectDebit command.
        /// </summary>
        public static void SEPAExportDirectDebit_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            var flags = FlagsController.GetFlags(data, FlagType.SEPAExport);
            bool flagsAreNotSet = data.All(process => !flags.IsSet(process));
            bool blz = SEPAController.HasSEPAData(data);
            bool userHasData = SEPAController.UserHasSEPAData(data);

            // As with the credit transfer, the direct-debit path checks the user's own SEPA data
            // before exporting directly.
            if (flagsAreNotSet && blz && userHasData && !DataCollection.CurrentInstance.IxriNoSettings.SEPABlockWarnings)
            {
                ExportSEPADirectDebitFile(data);
            }
            else
            {
                var handler = new SEPAExportHandler(DataCollection.CurrentInstance, flags, data)
                {
                    Owner = GetOwner(sender)
                };
                handler.ShowDialog();
            }

            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(SEPAExportDirectDebit, e);
            }
        }

        /// <summary>
        /// Returns false at once when the caller's own check fails. Otherwise it checks each
        /// non-null process in turn and stops at the first refusal, so the result is the verdict
        /// for the last process examined. When there is no non-null process, the result falls back
        /// to whether both billings and summaries have finished loading.
        /// </summary>
        private static bool CanExecuteGeneral(IEnumerable<Process> processes, bool canExecuteInput)
        {
            if (!canExecuteInput)
            {
                return false;
            }
            bool isAuthorized = (InitialLoading.BillingsLoaded && InitialLoading.SummariesLoaded);
            List<Warehouse> warehouses = DataCollection.CurrentInstance.CurrentUser.Warehouses;
            foreach (Process process in processes)
            {
                if (process != null)
                {
                    var p = process;
                    // For every non-null process, this assignment replaces the loading-state value
                    // set above.
                    isAuthorized = AuthorisedForProcess(p);

                    if (!isAuthorized)
                    {
                        // A process the user is not assigned to is still allowed when its source
                        // or target warehouse is among the user's warehouses. A user with an empty
                        // warehouse list gets no such fallback.
                        if (warehouses.Count > 0)
                        {
                            if (warehouses.Contains(p.SourceWarehouse) || warehouses.Contains(p.TargetWarehouse))
                            {
                                isAuthorized = true;
                            }
                            
                        }
                    }
                    if (!isAuthorized)
                    {
                        break;
                    }
                }
            }
            return isAuthorized;
        }

        /// <summary>
        /// A non-null process passes in three cases. It may have a null or empty ProcessUser list.
        /// One of its assigned users may have a Hashcode equal to the current user's. Or the
        /// configuration may grant the PROCESS/IGNOREPROCESSUSER right to the current user's
        /// combined rights mask. A null process yields false.
        /// </summary>
        private static bool AuthorisedForProcess(Process process)
        {
            bool auth = false;
            if (process != null)
            {
                if ((process.ProcessUser == null || process.ProcessUser.Count == 0) || (process.ProcessUser.Count > 0 && (process.ProcessUser.Any(pu => pu.User != null && pu.User.Hashcode == DataCollection.CurrentInstance.CurrentUser.Hashcode) || UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "IGNOREPROCESSUSER"))))
                {
                    auth = true;
                }
            }
            return auth;
        }


        /// <summary>
        /// Reports the outcome of a process-creating command to a sender that implements
        /// ICommandPostProcessor. It passes the success flag and the resulting process as
        /// DataContext. Any other sender receives no notification.
        /// </summary>
        private static void ProcessCreatedCallBack(ICommand executedCommand, object sender, Process targetProcess, bool successfull)
        {
            if (sender is ICommandPostProcessor)
            {
                var commandPostProcessorArgs = new CommandPostProcessorArgs();
                commandPostProcessorArgs.Successfull = successfull;
                commandPostProcessorArgs.DataContext = targetProcess;
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(executedCommand, commandPostProcessorArgs);
            }
        }

        #endregion CommandLogic

        #region CommandCollection

        /// <summary>
        /// Builds a new dictionary on every call, mapping string keys to the routed commands, so a
        /// caller can change its copy without affecting others. A duplicate key would make the
        /// collection initializer throw an ArgumentException when the method runs.
        /// </summary>
        public static Dictionary<string, RoutedCommand> GetCommandCollection()
        {
            return new Dictionary<string, RoutedCommand>()
            {
                {"CommandCopyProcess", Copy},
                {"CommandConvertToOffer", ConvertToOffer},
                {"CommandConvertToConfirmation", ConvertToConfirmation},
                {"CommandConvertToFullInvoice", ConvertToFullInvoice},
                {"CommandConvertToPartialInvoice", ConvertToPartialInvoice},
                {"CommandConvertToPartialRuntimeInvoice", ConvertToPartialRuntimeInvoice},
                {"CommandConvertToDownPaymentInvoice", ConvertToDownPaymentInvoice},
                {"CommandConvertToFullDeliveryNote", ConvertToFullDeliveryNote},
                {"CommandConvertToPartialDeliveryNote", ConvertToPartialDeliveryNote},
                {"CommandConvertToReminder", ConvertToReminder},
                {"CommandConvertToProformaInvoice", ConvertToProformaInvoice},
                {"CommandConvertToCreditNote", ConvertToCreditNote},
                {"CommandConvertToConfigurableCreditNote", ConvertToConfigurableCreditNote},
                {"CommandConvertToPartialRuntimeCreditNote", ConvertToPartialRuntimeCreditNote},
                {"CommandConvertToReLi", ConvertToReLi},
                {"CommandConvertToInquiry", ConvertToInquiry},
                {"CommandConvertToOrder", ConvertToOrder},
                {"CommandConvertToFullIncomingInvoice", ConvertToFullIncomingInvoice},
                {"CommandConvertToPartialIncomingInvoice", ConvertToPartialIncomingInvoice},
                {"CommandConvertToDownPaymentIncomingInvoice", ConvertToDownPaymentIncomingInvoice},
                {"CommandConvertToReceiptNote", ConvertToReceiptNote},
                {"CommandConvertToReturnDelivery", ConvertToReturnDelivery},
                {"CommandConvertToIncomingCreditNote", ConvertToIncomingCreditNote},
                {"CommandConvertToConfigurableIncomingCreditNote", ConvertToConfigurableIncomingCreditNote},
                {"CommandCreateRevision", CreateRevision},
                {"CommandConvertSellingToInstallation", ConvertSellingToInstallation},
                {"CommandConvertToCollectiveInvoice", ConvertToCollectiveInvoice},
                {"CommandConvertToLetter", ConvertToLetter},
                {"CommandConvertToProgressBillingInvoice", ConvertToProgressBillingInvoice},
                {"CommandLackQuantitiesCreateNewRentalProcess", LackQuantitiesCreateNewRentalProcess },
                {"CommandLackQuantitiesCreateNewSellingProcess", LackQuantitiesCreateNewSellingProcess },
                {"CommandShowFollowUps", ShowFollowUps },
                {"CommandSEPAExportCreditTransfer", SEPAExportCreditTransfer },
                {"CommandSEPAExportDirectDebit", SEPAExportDirectDebit }
            };
        }

        /// <summary>
        /// Returns a new list of the command binding fields on every call, so callers can add the
        /// bindings to their own collection.
        /// </summary>
        public static List<CommandBinding> GetCommandBindings()
        {
            return new List<CommandBinding>()
            {
                CopyBinding,
                ConvertToOfferBinding,
                ConvertToConfirmationBinding,
                ConvertToFullInvoiceBinding,
                ConvertToPartialInvoiceBinding,
                ConvertToPartialRuntimeInvoiceBinding,
                ConvertToDownPaymentInvoiceBinding,
                ConvertToFullDeliveryNoteBinding,
                ConvertToPartialDeliveryNoteBinding,
                ConvertToReminderBinding,
                ConvertToProformaInvoiceBinding,
                ConvertToCreditNoteBinding,
                ConvertToConfigurableCreditNoteBinding,
                ConvertToReLiBinding,
                ConvertToInquiryBinding,
                ConvertToOrderBinding,
                ConvertToFullIncomingInvoiceBinding,
                ConvertToPartialIncomingInvoiceBinding,
                ConvertToDownPaymentIncomingInvoiceBinding,
                ConvertToReceiptNoteBinding,
                ConvertToReturnDeliveryBinding,
                ConvertToIncomingCreditNoteBinding,
                ConvertToConfigurableIncomingCreditNoteBinding,
                CreateRevisionBinding,
                ConvertSellingToInstallationBinding,
                ConvertToCollectiveInvoiceBinding,
                LackQuantitiesCreateNewRentalProcessBinding,
                LackQuantitiesCreateNewSellingProcessBinding,
                ShowFollowUpsBinding,
                SEPAExportCreditTransferBinding,
                SEPAExportDirectDebitBinding
            };
        }

        #endregion CommandCollection
    }
}
