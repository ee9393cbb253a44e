/*
 * Routed-command handlers that turn one selected process into a partial runtime invoice, proforma
 * invoice, down-payment invoice, progress-billing invoice or credit note. Each command has a
 * private CanExecute/Executed pair that reads the selection from e.Parameter through GetData and
 * forwards it to a public overload taking an explicit owner window and process list. The
 * CanExecute overloads combine PROCESS user rights, rules on variation, archive state, process
 * type and project type, and the IxriNo settings, then hand the combined flag to
 * CanExecuteGeneral. The Executed overloads act only when exactly one process is selected: they
 * show a loading splash, run a dialog or ConvertProcess, and report through
 * ProcessCreatedCallBack. Any exception is logged, and the splash is stopped in finally on every
 * path.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace IxriNo.Visuals.Commands
{
    public partial class ProcessCommands : BaseCommands
    {
        /// <summary>
        /// Unlike the other conversions, this opens a BillingHandler dialog for the selected
        /// process instead of calling ConvertProcess, and its result is whether that dialog was
        /// saved.
        /// </summary>
        public static void ConvertToPartialRuntimeInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                // Stays false for null, empty or multi-item selections, so the callback still runs
                // on those paths but reports that nothing was created.
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        // The splash is only shown for a single selection, but StopSplashScreen in
                        // finally runs whether or not it was shown.
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        var selectedProcess = data.FirstOrDefault();
                        if (selectedProcess != null)
                        {
                            var dialog = new BillingHandler { Owner = owner };
                            dialog.Initialize(DataCollection.CurrentInstance);
                            dialog.AugmentForm(selectedProcess.ToList());
                            // ShowDialog blocks until the dialog closes, and IsSaved is read
                            // afterwards, so closing without saving leaves processCreated false.
                            dialog.ShowDialog();
                            processCreated = dialog.IsSaved;
                        }
                        else
                        {
                            // Reached only when the single element is null; it shows the
                            // translated root-process-missing message and headline and leaves
                            // processCreated false.
                            PopupControls.ErrorDialogue(owner, 
                                DataCollection.CurrentInstance.Configuration,
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "ErrorMessageRootProcessNotExisting"), 
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "HeadlineRootProcessNotExisting"), 
                                false);
                        }
                    }
                }

                // Passes null as the new process because the dialog exposes only a saved flag. The
                // call sits outside the selection checks, so it runs on every path that does not
                // throw.
                ProcessCreatedCallBack(ConvertToPartialRuntimeInvoice, sender, null, processCreated);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Takes the Process selection from the command parameter and delegates, so code that
        /// already holds a selection can call the public overload directly.
        /// </summary>
        private static void ConvertToProformaInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToProformaInvoice_CanExecute(sender, e, data);
        }

        public static void ConvertToProformaInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // The current user's combined rights mask must grant CONVERT in the PROCESS area.
            bool userRightOk = UserRightsController.ProoveUserRight(
                DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                "PROCESS",
                "CONVERT");

            // Exactly one process is required, and it must be an unarchived Confirmation that is
            // not an absence process.
            bool selectionOk = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && 
                data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation &&
                (data.FirstOrDefault().ProcessType != ProcessType.AbsenceProcess);

            // selectionOk already demands a Confirmation, so in the final AND the first
            // alternative never decides the result. In effect, a release for invoice is required
            // while UseReleaseProcessForInvoice is on. Example: setting on and ReleasedForInvoice
            // false gives false, and setting off gives true.
            bool canExecute =
                data != null &&
                data.Count() == 1 && (
                data.FirstOrDefault().ProcessVariation != ProcessVariation.Confirmation ||
                !DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForInvoice ||
                data.FirstOrDefault().ReleasedForInvoice);

            // Null is passed when there is no selection; the result is false then anyway, because
            // selectionOk fails.
            bool canBeFurtherHandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            
            // All four conditions must hold, and CanExecuteGeneral receives both the data and the
            // combined flag to decide the final value.
            e.CanExecute = CanExecuteGeneral(data, userRightOk && selectionOk && canExecute && canBeFurtherHandled);
        }

        /// <summary>
        /// Resolves the owner window from the sender, and logs any exception instead of letting it
        /// reach the command system.
        /// </summary>
        private static void ConvertToProformaInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToProformaInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToProformaInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        var selectedProcess = data.FirstOrDefault();

                        // Converts the selection to ProformaInvoice with the short ConvertProcess
                        // argument list; the created process comes back through newProcess and is
                        // passed on to the callback.
                        processCreated = ConvertProcess(owner, DataCollection.CurrentInstance, selectedProcess, ProcessVariation.ProformaInvoice, out newProcess, false);
                    }
                }

                ProcessCreatedCallBack(ConvertToProformaInvoice, sender, newProcess, processCreated);
                
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToDownPaymentInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToDownPaymentInvoice_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Down-payment invoices need both the CONVERT and the CREATE_INVOICE rights in the PROCESS
        /// area.
        /// </summary>
        public static void ConvertToDownPaymentInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool userRightOk =
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CONVERT")
                &&
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CREATE_INVOICE");

            bool processSelectionOk = data != null && data.Count() == 1 &&
                (data.FirstOrDefault().ProcessType != ProcessType.AbsenceProcess);

            // Unlike processSelectionOk, this condition also rejects a null element before it
            // reads the element's properties.
            bool confirmationSelectionOk = data != null && data.Count() == 1 && data.FirstOrDefault() != null &&
                !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation;

            // True for a confirmation that belongs to a Delivery project. It is negated below, so
            // such confirmations never get a down-payment invoice.
            bool deliverySelectionOk = data != null && data.Count() == 1 &&
                data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation &&
                data.FirstOrDefault().Project != null && data.FirstOrDefault().Project.ProjectType == ProjectType.Delivery;

            bool canBeFurtherHandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);

            // Example: an unarchived Confirmation of a Delivery project with both rights still
            // gives false, because deliverySelectionOk is true and it is negated.
            e.CanExecute = CanExecuteGeneral(data, userRightOk && confirmationSelectionOk && processSelectionOk && !deliverySelectionOk && canBeFurtherHandled);
        }

        /// <summary>
        /// Same wrapper pattern as the other commands: the selection and owner are resolved here,
        /// and failures are logged.
        /// </summary>
        private static void ConvertToDownPaymentInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToDownPaymentInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToDownPaymentInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        var selectedProcess = data.FirstOrDefault();
                        if (selectedProcess != null)
                        {
                            // The target variation is Invoice, as for other invoice conversions;
                            // the down-payment case differs only in the trailing arguments passed
                            // to ConvertProcess.
                            processCreated = ConvertProcess(owner, DataCollection.CurrentInstance, selectedProcess, ProcessVariation.Invoice, out newProcess, false, false, true, null, false);
                        }
                        else
                        {
                            PopupControls.ErrorDialogue(
                                owner,
                                DataCollection.CurrentInstance.Configuration,
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "ErrorMessageRootProcessNotExisting"),
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "HeadlineRootProcessNotExisting"),
                                false);
                        }
                    }
                }

                ProcessCreatedCallBack(ConvertToDownPaymentInvoice, sender, newProcess, processCreated);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToProgressBillingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToProgressBillingInvoice_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Same rights and selection rules as the down-payment check, except that
        /// ContextConfirmationRevisionCanBeFurtherHandled is not consulted here.
        /// </summary>
        public static void ConvertToProgressBillingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool userRightOk =
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CONVERT")
                &&
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS",
                    "CREATE_INVOICE");

            bool processSelectionOk = data != null && data.Count() == 1 &&
                (data.FirstOrDefault().ProcessType != ProcessType.AbsenceProcess);

            bool confirmationSelectionOk = data != null && data.Count() == 1 && data.FirstOrDefault() != null &&
                !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation;

            bool deliverySelectionOk = data != null && data.Count() == 1 &&
                data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation &&
                data.FirstOrDefault().Project != null && data.FirstOrDefault().Project.ProjectType == ProjectType.Delivery;

            e.CanExecute = CanExecuteGeneral(data, userRightOk && confirmationSelectionOk && processSelectionOk && !deliverySelectionOk);
        }

        private static void ConvertToProgressBillingInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToProgressBillingInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToProgressBillingInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        var selectedProcess = data.FirstOrDefault();

                        if (selectedProcess != null)
                        {
                            // The next progress number is the highest ProgressBillingInvoiceCount
                            // among the root's non-cancelled connected invoices, or 0 if there are
                            // none. Example: live invoices numbered 1 and 2 plus a cancelled 3
                            // give count 2, so the new invoice becomes 3. A missing list or only
                            // cancelled invoices give count 0, so the new invoice becomes 1.
                            var count = selectedProcess.RootConnectedInvoices == null || selectedProcess.RootConnectedInvoices.Where(pr => !pr.IsCancelled).Count() == 0 ?
                                0 :
                               selectedProcess.RootConnectedInvoices.Where(pr => !pr.IsCancelled).Max(iv => iv.ProgressBillingInvoiceCount);

                            // isProgressBilling is passed by name. The count was read before this
                            // call, from the invoices that existed beforehand.
                            processCreated = ConvertProcess(owner, DataCollection.CurrentInstance, selectedProcess, ProcessVariation.Invoice, out newProcess, false, false, true, null, isProgressBilling: true);

                            if (processCreated)
                            {
                                // newProcess is only touched after a successful conversion;
                                // otherwise it stays null and goes to the callback as such.
                                newProcess.ProgressBillingInvoiceCount = count + 1;

                                // If the root is fully billed once this invoice exists, the new
                                // invoice is marked as the final progress-billing invoice.
                                if (ProcessController.CheckRootProcessFullyBilled(DataCollection.CurrentInstance, newProcess))
                                {
                                    newProcess.ProgressBillingIsFinalInvoice = true;
                                }

                                // The number and the final flag are set after ConvertProcess has
                                // returned, so the process is handed to the storing processor
                                // again to keep these changes.
                                StoringProcessor.HandleStorable(newProcess);
                            }
                        }
                        else
                        {
                            PopupControls.ErrorDialogue(
                                owner,
                                DataCollection.CurrentInstance.Configuration,
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "ErrorMessageRootProcessNotExisting"),
                                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                                "HeadlineRootProcessNotExisting"),
                                false);
                        }
                    }
                }

                ProcessCreatedCallBack(ConvertToProgressBillingInvoice, sender, newProcess, processCreated);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Decides whether a single process may be converted to a regular invoice, combining the
        /// PROCESS rights with state, payment-plan, release and project checks.
        /// </summary>
        private static bool CanConvertToInvoiceBase(Process process, bool partialRuntimeCanExecute = false)
        {
            // While the PartialRuntimeInvoices setting is on, this returns false unless the caller
            // passes partialRuntimeCanExecute as true; a null process is always rejected.
            if (process == null || 
                (!partialRuntimeCanExecute && DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices)
                )
            {
                return false;
            }

            var userRightOk =
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS", "CONVERT") &&
                UserRightsController.ProoveUserRight(
                    DataCollection.CurrentInstance.Configuration,
                    DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                    "PROCESS", "CREATE_INVOICE");

            // Both confirmations and existing invoices qualify here; ConvertToInvoice handles the
            // invoice case by going back to the root.
            bool processSelectionOk =
                !process.IsArchived &&
                (process.ProcessVariation == ProcessVariation.Confirmation ||
                process.ProcessVariation == ProcessVariation.Invoice) &&
                (process.ProcessType != ProcessType.AbsenceProcess);

            // A payment plan in any state other than Unconfirmed blocks conversion; no plan, or an
            // unconfirmed one, lets it through.
            bool processHasSinglePaymentPlan = process.PaymentPlan != null && process.PaymentPlan.State != PaymentPlanState.Unconfirmed;

            // Invoices always pass this check. Confirmations need ReleasedForInvoice only while
            // UseReleaseProcessForInvoice is on.
            bool canExecute =
                process.ProcessVariation != ProcessVariation.Confirmation ||
                !DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForInvoice ||
                process.ReleasedForInvoice;

            bool deliverySelectionOk = process.ProcessVariation == ProcessVariation.Confirmation &&
                process.Project != null && process.Project.ProjectType == ProjectType.Delivery;

            bool canBeFurtherHandled = ContextConfirmationRevisionCanBeFurtherHandled(process);

            // Every positive condition must hold and neither blocking condition may, so a payment
            // plan past Unconfirmed or a delivery confirmation rejects the process.
            return userRightOk && processSelectionOk && !processHasSinglePaymentPlan && canExecute && canBeFurtherHandled && !deliverySelectionOk;
        }

        /// <summary>
        /// Converts a confirmation, or re-issues an invoice from its root, into a new Invoice. It
        /// returns whether ConvertProcess succeeded and yields the created process through
        /// targetProcess, which is null on any other path.
        /// </summary>
        private static bool ConvertToInvoice(Window owner, Process selectedProcess, out Process targetProcess, bool fullConversion = false, bool silentConversion = false)
        {
            targetProcess = null;
            bool convertOk = false;
            bool goOnConversion = true;

            var targetProcessRoot = selectedProcess;
            // For an existing invoice, the root is looked up by RootProcessHashcode and the
            // invoice is cancelled first. If CancelProcess returns false, nothing is converted and
            // false is returned.
            if (selectedProcess.ProcessVariation == ProcessVariation.Invoice)
            {
                targetProcessRoot = DataCollection.CurrentInstance.GetProcess(selectedProcess.RootProcessHashcode);
                goOnConversion = ProcessUIController.CancelProcess(owner, DataCollection.CurrentInstance, selectedProcess);
            }

            // Conversion always starts from the root process, never from the selected invoice
            // itself.
            if (goOnConversion && targetProcessRoot != null)
            {
                convertOk = ConvertProcess(owner, DataCollection.CurrentInstance, targetProcessRoot, ProcessVariation.Invoice, out targetProcess, fullConversion, silentConversion);
            }
            else if (goOnConversion && targetProcessRoot == null && !silentConversion)
            {
                // Reached when the cancellation step went ahead but no root was found.
                // silentConversion suppresses this dialog, and false is returned either way.
                PopupControls.ErrorDialogue(
                        owner,
                        DataCollection.CurrentInstance.Configuration,
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessageRootProcessNotExisting"),
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "HeadlineRootProcessNotExisting"),
                        false);
            }

            return convertOk;
        }

        private static void ConvertToCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToCreditNote_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Plain credit notes are disabled entirely while PartialRuntimeInvoices is on; otherwise
        /// the shared CanConvertToCreditNoteBase sets e.CanExecute.
        /// </summary>
        public static void ConvertToCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            if (DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices)
            {
                e.CanExecute = false;
                return;
            }

            CanConvertToCreditNoteBase(e, data);
            
        }

        private static void ConvertToCreditNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToCreditNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToCreditNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        // Converts the single selection to CreditNote with the short
                        // ConvertProcess argument list, the same form used for proforma invoices.
                        processCreated = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.CreditNote, out newProcess, false);
                    }
                }

                ProcessCreatedCallBack(ConvertToCreditNote, sender, newProcess, processCreated);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToConfigurableCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToConfigurableCreditNote_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Unlike the plain credit-note check, this one ignores the PartialRuntimeInvoices setting,
        /// so the command stays available while that setting is on.
        /// </summary>
        public static void ConvertToConfigurableCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            CanConvertToCreditNoteBase(e, data);
        }

        private static void ConvertToConfigurableCreditNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToConfigurableCreditNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToConfigurableCreditNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool processCreated = false;
                if (data != null)
                {
                    if (data.Count() == 1)
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        // Same target variation as the plain credit note, but passes the same
                        // trailing argument set that the down-payment invoice uses.
                        processCreated = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.CreditNote, out newProcess, false, false, true, null, false);
                    }
                }

                ProcessCreatedCallBack(ConvertToConfigurableCreditNote, sender, newProcess, processCreated);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Extracts the Process selection from the command parameter and forwards it to the
        /// three-argument partial runtime credit-note check.
        /// </summary>
        private static void ConvertToPartialRuntimeCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToPartialRuntimeCreditNote_CanExecute(sender, e, data);
        }

    }
}
