/*
 * Builds the purchasing conversion commands that turn a selected process into an inquiry, an
 * order, an incoming invoice (full, partial or down payment) or an incoming credit note. Each
 * command comes as a CanExecute/Executed pair. The private handlers pull the selected Process
 * items out of e.Parameter with GetData and resolve the owner window, then delegate to public
 * overloads that take the data explicitly. CanExecute combines a user-rights check, a single
 * non-archived selection of a fitting ProcessVariation and
 * ContextConfirmationRevisionCanBeFurtherHandled, and CanExecuteGeneral gets the final say.
 * Executed shows a loading splash, runs ConvertProcess or ConvertToIncomingInvoice against
 * DataCollection.CurrentInstance, and reports through ProcessCreatedCallBack. Exceptions are
 * logged, and the splash is stopped in finally.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    /// <summary>
    /// Contains all commands referrerd in this application.
    /// Commands can be executed throughout the application as well triggered from context menu.
    /// </summary>
    public partial class ProcessCommands : BaseCommands
    {
        #region ConvertToInquiry
        public static void ConvertToInquiry_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // The "PROCESS"/"CONVERT" right is tested against the current user's combined rights
            // bitmask within the active configuration; without it the command is disabled whatever
            // is selected.
            bool isFunctionAvailable = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
            // Only a single, non-archived process qualifies. It must be an inquiry, or an offer or
            // confirmation when BelvidorOthersConfigured is set. The count check runs before any
            // FirstOrDefault access, so an empty selection yields false without dereferencing.
            bool selectionValid = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && (data.FirstOrDefault().ProcessVariation == ProcessVariation.Inquiry || (DataCollection.CurrentInstance.BelvidorOthersConfigured && data.FirstOrDefault().ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation)));
            // A process that already has a CounterProcess cannot be converted again; the same
            // count guard as above keeps FirstOrDefault from being dereferenced on an empty or
            // null selection.
            bool isNoCounterProcess = data != null && data.Count() == 1 && data.FirstOrDefault().CounterProcess == null;
            // A null selection is passed on as null rather than skipped, so the revision check
            // must accept null; its result is simply ANDed with the other flags.
            bool isRevisionExisting = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            // The combined flag is not assigned directly but routed through CanExecuteGeneral
            // together with the data, which can still veto or adjust the outcome.
            e.CanExecute = CanExecuteGeneral(data, isFunctionAvailable && selectionValid && isNoCounterProcess && isRevisionExisting);
        }
        /// <summary>
        /// Command binding entry point: converts the routed parameter into a Process sequence and
        /// finds the owner window from the sender, so the public overload can also be called from
        /// code that already has both.
        /// </summary>
        private static void ConvertToInquiry_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Failures in GetData or GetOwner are logged and swallowed, so the public overload is
            // then never reached and no callback fires.
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToInquiry_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToInquiry_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                // These defaults are what ProcessCreatedCallBack receives when the selection is
                // not exactly one process: no new process and no result.
                Process newInquiryProcess = null;
                bool isResultAvailable = false;
                // The single-item check is repeated here because the public overload can be
                // invoked without CanExecute having run first.
                if (data != null && data.Count() == 1)
                {
                    // The splash is only shown when a conversion actually starts, but the finally
                    // block stops it on every path.
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // ConvertProcess reports success as its return value and hands the created
                    // inquiry back through the out parameter; the selected process is the source.
                    isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.Inquiry, out newInquiryProcess, false);
                }
                // The callback is invoked even when nothing was converted, passing null and false,
                // so the command always produces a completion notification.
                ProcessCreatedCallBack(ConvertToInquiry, sender, newInquiryProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // Placing the stop call in finally closes the indicator even after an exception
                // was logged above, and it is also called when the splash was never shown.
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region ConvertToOrder
        /// <summary>
        /// Wrapper used by the command binding; it only extracts the data and forwards to the
        /// public overload.
        /// </summary>
        private static void ConvertToOrder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToOrder_CanExecute(sender, e, data);
        }
        public static void ConvertToOrder_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // Only the first item is inspected; unlike the inquiry check, the number of selected
            // items is not tested in this method.
            Process selectedProcess = data != null ? data.FirstOrDefault() : null;

            bool isFunctionAvailable = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
            // All three flags start as false, so a null selection leaves the command disabled
            // without touching any property.
            bool isSelectionValid = false;
            bool isNoCounterProcess = false;
            bool isReleasedForOrder = false;
            if (selectedProcess != null)
            {
                // Both inquiries and orders qualify as source, but absence processes are excluded
                // regardless of their variation.
                isSelectionValid = (selectedProcess.ProcessVariation == ProcessVariation.Inquiry || selectedProcess.ProcessVariation == ProcessVariation.Order) && !(selectedProcess.ProcessType == ProcessType.AbsenceProcess);
                isNoCounterProcess = selectedProcess.CounterProcess == null;
                // The release rule applies only to inquiries. For example, an Order gives true; an
                // Inquiry with UseReleaseProcessForOrder off gives true; an Inquiry with the
                // setting on and ReleasedForOrder false gives false.
                isReleasedForOrder = selectedProcess.ProcessVariation != ProcessVariation.Inquiry || (!DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForOrder || selectedProcess.ReleasedForOrder);
            }
            bool isRevisionExisting = ContextConfirmationRevisionCanBeFurtherHandled(selectedProcess);
            // The null test comes first so that short-circuiting prevents IsArchived being read on
            // a missing selection.
            e.CanExecute = selectedProcess != null && !selectedProcess.IsArchived && isFunctionAvailable && isSelectionValid && isNoCounterProcess && isReleasedForOrder && isRevisionExisting;
            // The locally computed result is fed back through CanExecuteGeneral, which decides the
            // final value.
            e.CanExecute =  CanExecuteGeneral(data, e.CanExecute);
        }
        private static void ConvertToOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToOrder_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToOrder_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process orderProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Same flow as the inquiry conversion, but the target variation is Order and
                    // the created process is returned in orderProcess.
                    isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.Order, out orderProcess, false);
                }
                ProcessCreatedCallBack(ConvertToOrder, sender, orderProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region ConvertToFullIncomingInvoice
        private static void ConvertToFullIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToFullIncomingInvoice_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Full and partial incoming invoices share one availability rule; they differ only in how
        /// ConvertToIncomingInvoice is called.
        /// </summary>
        public static void ConvertToFullIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            CanConvertToIncomingInvoiceBase(e, data);
        }
        private static void ConvertToFullIncomingInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToFullIncomingInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToFullIncomingInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process incomingInvoiceProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // The detailed-conversion flag is left at its default false here, which makes
                    // ConvertToIncomingInvoice pass true as the fifth ConvertProcess argument.
                    isResultAvailable = ConvertToIncomingInvoice(owner, data.FirstOrDefault(), out incomingInvoiceProcess);
                }
                ProcessCreatedCallBack(ConvertToFullIncomingInvoice, sender, incomingInvoiceProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region ConvertToPartialIncomingInvoice
        private static void ConvertToPartialIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToPartialIncomingInvoice_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Uses the same base check as the full invoice, so both commands are enabled or disabled
        /// together.
        /// </summary>
        public static void ConvertToPartialIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            CanConvertToIncomingInvoiceBase(e, data);
        }
        private static void ConvertToPartialIncomingInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToPartialIncomingInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToPartialIncomingInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process partialIncomingInvoiceProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Passing true requests the detailed conversion, so ConvertProcess receives
                    // false as its fifth argument instead.
                    isResultAvailable = ConvertToIncomingInvoice(owner, data.FirstOrDefault(), out partialIncomingInvoiceProcess, true);
                }
                ProcessCreatedCallBack(ConvertToPartialIncomingInvoice, sender, partialIncomingInvoiceProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region ConvertToDownPaymentIncomingInvoice
        private static void ConvertToDownPaymentIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToDownPaymentIncomingInvoice_CanExecute(sender, e, data);
        }
        public static void ConvertToDownPaymentIncomingInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            Process selectedProcess = data != null ? data.FirstOrDefault() : null;
            // Both the CONVERT and the CREATE_INVOICE rights are required; missing either one
            // disables the command.
            bool isFunctionAvailable = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT") &&
                UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");

            // The selection must be exactly one non-archived Order; the explicit null test on
            // selectedProcess guards the IsArchived access.
            bool selectionValid = data != null && data.Count() == 1 && selectedProcess != null && !selectedProcess.IsArchived && selectedProcess.ProcessVariation == ProcessVariation.Order; 
            bool isRevisionExisting = ContextConfirmationRevisionCanBeFurtherHandled(selectedProcess);
            e.CanExecute = CanExecuteGeneral(data, isFunctionAvailable && selectionValid && isRevisionExisting);
        }
        private static void ConvertToDownPaymentIncomingInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToDownPaymentIncomingInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToDownPaymentIncomingInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process downPaymentIncomingInvoiceProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    // The first element is used directly as root process; unlike
                    // ConvertToIncomingInvoice, no root lookup or cancellation happens for the
                    // down payment.
                    Process rootProcess = data.FirstOrDefault();
                    if (rootProcess != null)
                    {
                        // Unlike the full and partial invoice path, the down payment converts with
                        // the extended argument list, the same list the configurable credit note
                        // uses.
                        isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, rootProcess, ProcessVariation.IncomingInvoice, out downPaymentIncomingInvoiceProcess, false, false, true, null, false);
                    }
                    else
                    {
                        // A null first element is reported to the user with translated error text
                        // and headline, and isResultAvailable stays false.
                        PopupControls.ErrorDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageRootProcessNotExisting"),
                            DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineRootProcessNotExisting"));
                    }
                }
                ProcessCreatedCallBack(ConvertToDownPaymentIncomingInvoice, sender, downPaymentIncomingInvoiceProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region Base Methods
        /// <summary>
        /// Availability rule shared by full and partial incoming invoices: both rights, exactly one
        /// non-archived Order, and a revision that can be handled further.
        /// </summary>
        private static void CanConvertToIncomingInvoiceBase(CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            Process selectedProcess = data != null ? data.FirstOrDefault() : null;
            bool isFunctionAvailable = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT") &&
                UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");
            bool selectionValid = data != null && data.Count() == 1 && !selectedProcess.IsArchived && selectedProcess.ProcessVariation == ProcessVariation.Order;
            bool isRevisionExisting = ContextConfirmationRevisionCanBeFurtherHandled(selectedProcess);
            e.CanExecute = CanExecuteGeneral(data, isFunctionAvailable && selectionValid && isRevisionExisting);
        }
        /// <summary>
        /// Resolves the process to convert and runs the conversion to IncomingInvoice. The return
        /// value is true only if ConvertProcess ran and reported a result; targetProcess stays null
        /// otherwise.
        /// </summary>
        private static bool ConvertToIncomingInvoice(Window owner, Process selectedProcess, out Process targetProcess, bool useDetailedConversion = false)
        {
            targetProcess = null;
            bool isResultAvailable = false;

            bool okProceed = true;
            // By default the selected process itself is the conversion source; only an incoming
            // invoice selection swaps it for its root.
            Process rootProcess = selectedProcess;
            //Incoming Invoice process are root processes by default, case for partial incoming invoices, otherwise nothing is done for full incoming invoices atm
            if (selectedProcess.ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                // The root is looked up by RootProcessHashcode; if the lookup yields null, the
                // error dialog below is shown instead of converting.
                rootProcess = DataCollection.CurrentInstance.GetProcess(selectedProcess.RootProcessHashcode);
                //Cancel partial incoming invoice process where newly created invoice is still in mode IncomingInvoice and not a partial incoming invoice yet
                okProceed = ProcessUIController.CancelProcess(owner, DataCollection.CurrentInstance, selectedProcess, false);
            }
            // Three outcomes: the cancellation succeeded and a root exists, so convert; it
            // succeeded but the root is missing, so show an error; or the cancellation was
            // refused, so nothing happens and false is returned.
            if (okProceed && rootProcess != null)
            {
                // The detailed flag is inverted on purpose: a full invoice (useDetailedConversion
                // false) passes true, and a partial invoice (true) passes false as the fifth
                // argument.
                isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, rootProcess, ProcessVariation.IncomingInvoice, out targetProcess, !useDetailedConversion);
            }
            else if (okProceed && rootProcess == null)
            {
                PopupControls.ErrorDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageRootProcessNotExisting"),
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineRootProcessNotExisting"));
            }
            // Stays false when the cancellation was declined or the root was missing, and
            // otherwise carries ConvertProcess's result.
            return isResultAvailable;
        }
        #endregion

        #region ConvertToIncomingCreditNote
        private static void ConvertToIncomingCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToIncomingCreditNote_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Plain and configurable credit notes share one availability rule through
        /// CanConvertToIncomingCreditNoteBase.
        /// </summary>
        public static void ConvertToIncomingCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            CanConvertToIncomingCreditNoteBase(e, data);
        }
        private static void ConvertToIncomingCreditNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToIncomingCreditNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToIncomingCreditNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process incomingCreditNoteProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Standard conversion of the single selected incoming invoice into an
                    // IncomingCreditNote with the short argument list.
                    isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.IncomingCreditNote, out incomingCreditNoteProcess, false);
                }
                ProcessCreatedCallBack(ConvertToIncomingCreditNote, sender, incomingCreditNoteProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region ConvertToConfigurableIncomingCreditNote

        private static void ConvertToConfigurableIncomingCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToConfigurableIncomingCreditNote_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Enabled under exactly the same conditions as the plain incoming credit note command.
        /// </summary>
        public static void ConvertToConfigurableIncomingCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            CanConvertToIncomingCreditNoteBase(e, data);
        }
        private static void ConvertToConfigurableIncomingCreditNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertToConfigurableIncomingCreditNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex) { ex.Log(); }
        }
        public static void ConvertToConfigurableIncomingCreditNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process incomingCreditNoteProcess = null;
                bool isResultAvailable = false;
                if (data != null && data.Count() == 1)
                {
                    Resources.SplashScreenFactory.ShowSplashScreen(Resources.SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // The configurable variant differs from the plain credit note only by calling
                    // ConvertProcess with the extended argument list.
                    isResultAvailable = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.IncomingCreditNote, out incomingCreditNoteProcess, false, false, true, null, false);
                }
                ProcessCreatedCallBack(ConvertToConfigurableIncomingCreditNote, sender, incomingCreditNoteProcess, isResultAvailable);
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                Resources.SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        #region Base Methods
        /// <summary>
        /// Credit notes need the same two rights as invoices, but the source must be an
        /// IncomingInvoice rather than an Order.
        /// </summary>
        private static void CanConvertToIncomingCreditNoteBase(CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool isFunctionAvailable = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT") &&
                UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");
            // The count check runs before both FirstOrDefault calls, so an empty or null selection
            // gives false before any property is read.
            bool selectionValid = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation == ProcessVariation.IncomingInvoice;
            // Null data is forwarded as null so that the revision check still runs and its result
            // is combined with the others.
            bool isRevisionExisting = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, isFunctionAvailable && selectionValid && isRevisionExisting);
        }
        #endregion

        #region ConvertToReceiptNote
        /// <summary>
        /// Binding wrapper for the receipt note conversion, following the same extract-and-forward
        /// pattern as the other commands.
        /// </summary>
        private static void ConvertToReceiptNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToReceiptNote_CanExecute(sender, e, data);
        }
        #endregion
    }
}
