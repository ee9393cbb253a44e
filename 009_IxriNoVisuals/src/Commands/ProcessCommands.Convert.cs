/*
 * Decides whether each process-conversion command may run, and carries out the conversion of a
 * selected process into a partial runtime credit note, delivery note, recredited invoice (ReLi) or
 * reminder. Each CanExecute check combines user rights, application settings and the state of the
 * selected process, then passes the result through CanExecuteGeneral, whose answer is final.
 * Private Executed handlers turn the command parameter into processes and find the owner window,
 * then call public overloads that do the work through ConvertProcess, a billing dialog or a
 * reminder dialog. Every public Executed overload reports through ProcessCreatedCallBack, logs
 * exceptions instead of throwing them, and closes the loading indicator in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Commands
{
   public partial class ProcessCommands : BaseCommands
   {
        #region ConvertToPartialRuntimeCreditNote
        /// <summary>
        /// Requires the CONVERT and CREATE_INVOICE rights and exactly one unarchived process whose
        /// variation is Invoice or Confirmation.
        /// </summary>
        public static void ConvertToPartialRuntimeCreditNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // When partial runtime invoices are switched off, the method returns at once with
            // CanExecute false, so neither the rights check nor CanExecuteGeneral runs.
            if (!DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices)
            {
                e.CanExecute = false;
                return;
            }
            var userRightIsGiven = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");
            // Count() == 1 is tested before FirstOrDefault is dereferenced, so && short-circuiting
            // keeps an empty or null selection away from the IsArchived and ProcessVariation
            // reads.
            var canCreate = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.Confirmation);
            // A null selection passes null here; otherwise only the first process is checked, even
            // when several are selected.
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, userRightIsGiven && canCreate && canConvertContextConfirmation);
        }

        /// <summary>
        /// Turns the command parameter into processes and resolves the owner window, so exceptions
        /// from either step are logged here instead of reaching the command system.
        /// </summary>
        private static void ConvertToPartialRuntimeCreditNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToPartialRuntimeCreditNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the billing dialog for the single selected process instead of calling
        /// ConvertProcess; the dialog's IsSaved flag becomes the saved result.
        /// </summary>
        public static void ConvertToPartialRuntimeCreditNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                // targetProcess is not assigned anywhere in this method, so the callback always
                // receives null together with the saved flag.
                Process targetProcess = null;
                bool saved = false;
                if (data != null && data.Count() == 1)
                {
                    try
                    {
                        if (data != null && data.Count() == 1)
                        {
                            // The indicator is shown before the dialog is built and opened, and
                            // the inner finally closes it once the dialog has returned.
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                            Process sourceProcess = data.FirstOrDefault();
                            if (sourceProcess != null)
                            {
                                var handler = new Handler.BillingHandler();
                                handler.Owner = owner;
                                // Initialize runs before AugmentForm, so the handler has the
                                // current data collection before it is filled with the source
                                // process, passed as a one-item list.
                                handler.Initialize(DataCollection.CurrentInstance, true);
                                handler.AugmentForm(sourceProcess.ToList());
                                handler.ShowDialog();
                                saved = handler.IsSaved;

                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        // An exception raised before IsSaved is read leaves saved false, and the
                        // callback below still runs because the exception is caught here.
                        ex.Log();
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen(true);
                    }
                }
                // Runs even when the selection was not a single process, in which case it receives
                // null and false.
                ProcessCreatedCallBack(ConvertToPartialRuntimeCreditNote, sender, targetProcess, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        /// <summary>
        /// Like the partial runtime check but with Invoice or ReLi as the allowed variations and
        /// without the settings switch; it needs the same two rights and a single unarchived
        /// process.
        /// </summary>
        private static void CanConvertToCreditNoteBase(CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            var userRightIsGiven = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");
            var canConvert = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi);
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, userRightIsGiven && canConvert && canConvertContextConfirmation);
        }

        #region ConvertToFullDeliveryNote

        /// <summary>
        /// Turns the command parameter into processes and forwards to the public overload.
        /// </summary>
        private static void ConvertToFullDeliveryNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToFullDeliveryNote_CanExecute(sender, e, data);
        }
        
        /// <summary>
        /// Enabled as soon as any selected process passes CanConvertToDeliveryNoteBase; the loop
        /// stops at the first success. For example, with two selected processes and
        /// AllowDeliveryNotesWithoutAssigningDevices off, every item fails the multi-selection
        /// rule, canExecute stays false and the command is disabled.
        /// </summary>
        public static void ConvertToFullDeliveryNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {

            var canExecute = false;
            if (data != null)
            {
                foreach (var item in data)
                {
                    canExecute = CanConvertToDeliveryNoteBase(data, item);
                    if (canExecute)
                    {
                        break;
                    }
                }
            }
            e.CanExecute = CanExecuteGeneral(data, canExecute);
        }

        /// <summary>
        /// Exceptions from GetData, GetOwner or the conversion are logged rather than propagated.
        /// </summary>
        private static void ConvertToFullDeliveryNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToFullDeliveryNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Filters the selection down to eligible processes, then converts one directly or several
        /// in a loop with progress shown.
        /// </summary>
        public static void ConvertToFullDeliveryNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process process = null;
                bool saved = false;
                var processes = new List<Process>();

                // Each non-null item is checked against the whole selection, so the same rules as
                // the CanExecute check remove ineligible processes before anything is converted.
                foreach (var item in data)
                {
                    if (item != null)
                    {
                        var processItem = item;
                        if (CanConvertToDeliveryNoteBase(data, processItem))
                        {
                            processes.Add(processItem);
                        }
                    }
                }

                if (processes.Count == 1)
                {
                    var processA = processes.FirstOrDefault();
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // The single-process path passes the flags true, false, true to
                    // ConvertProcess, while the bulk path below passes true, true, false.
                    saved = ConvertProcess(owner, DataCollection.CurrentInstance, processA, ProcessVariation.DeliveryNote, out process, true, false, true);
                }
                else if (processes.Count > 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // saved and process are overwritten on each pass, so the callback receives the
                    // outcome and created process of the last conversion only.
                    for (int i = 0; i < processes.Count; i++)
                    {
                        // Progress is set before each conversion; with three processes it reads
                        // 0/3, 1/3 and 2/3, and the call after the loop sets 3/3.
                        SplashScreenFactory.SetProgress(i, processes.Count);
                        var processItem = processes[i];
                        saved = ConvertProcess(owner, DataCollection.CurrentInstance, processItem, ProcessVariation.DeliveryNote, out process, true, true, false);

                    }
                    SplashScreenFactory.SetProgress(processes.Count, processes.Count);
                }
                // When no process passed the filter, the callback receives null and false and no
                // indicator was shown.
                ProcessCreatedCallBack(ConvertToFullDeliveryNote, sender, process, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion
        #region ConvertToPartialDeliveryNote
        private static void ConvertToPartialDeliveryNote_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToPartialDeliveryNote_CanExecute(sender, e, data);
        }
        
        /// <summary>
        /// Requires exactly one process that passes the delivery note rules, is not a manufacturing
        /// process and has no counter process, with AllowDeliveryNotesWithoutAssigningDevices
        /// switched off.
        /// </summary>
        public static void ConvertToPartialDeliveryNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            // The single-item test comes first, so FirstOrDefault is only dereferenced when
            // exactly one process is selected.
            e.CanExecute = (data != null && data.Count() == 1 && CanConvertToDeliveryNoteBase(data, data.FirstOrDefault())
                && !DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && data.FirstOrDefault().ProcessType != ProcessType.ManufacturingProcess
                && data.FirstOrDefault().CounterProcess == null) && canConvertContextConfirmation;
            // The combined flag is reassigned through CanExecuteGeneral, which gives the final
            // answer.
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }

        private static void ConvertToPartialDeliveryNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToPartialDeliveryNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static void ConvertToPartialDeliveryNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process process = null;
                bool saved = false;
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Converts only the single selected process to a delivery note, with false as
                    // the flag argument.
                    saved = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.DeliveryNote, out process, false);
                }
                ProcessCreatedCallBack(ConvertToPartialDeliveryNote, sender, process, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion
        #region ConvertToRecreditedInvoice
        private static void ConvertToReLi_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToReLi_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Requires CONVERT and CREATEPROCESSINVOICEDELIVERYNOTE rights and a single unarchived
        /// Confirmation that is neither an absence nor a manufacturing process and has no counter
        /// process.
        /// </summary>
        public static void ConvertToReLi_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            var userRightIsGiven = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATEPROCESSINVOICEDELIVERYNOTE");
            var canCreate = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived && data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation && !(data.FirstOrDefault().ProcessType == ProcessType.AbsenceProcess);
            var notManuNotTransport = data != null && data.Count() == 1 && !(data.FirstOrDefault().ProcessType == ProcessType.ManufacturingProcess);
            var noCounterProcess = data != null && data.Count() == 1 && data.FirstOrDefault().CounterProcess == null;
            // True only when a payment plan exists in a state other than Unconfirmed; the combined
            // check negates it, so the command is enabled only when the process has no payment
            // plan or an Unconfirmed one.
            var isNoInvoiceBlock = data != null && data.Count() == 1 && data.FirstOrDefault().PaymentPlan != null && !(data.FirstOrDefault().PaymentPlan.State == PaymentPlanState.Unconfirmed);
            // Because canCreate already demands a Confirmation, this passes only when the release
            // setting is off or the process has been released for invoicing.
            var isNoReleaseProcessRequired = data != null && data.Count() == 1 && (data.FirstOrDefault().ProcessVariation != ProcessVariation.Confirmation || !DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForInvoice || data.FirstOrDefault().ReleasedForInvoice);
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            // Both AllowDeliveryNotesWithoutAssigningDevices and PartialRuntimeInvoices must be
            // off, which is the opposite switch state to the partial runtime credit note command.
            e.CanExecute = userRightIsGiven && canCreate && notManuNotTransport && noCounterProcess && !isNoInvoiceBlock && isNoReleaseProcessRequired
                && !DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && !DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices && canConvertContextConfirmation;
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }

        private static void ConvertToReLi_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToReLi_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Converts the single selected process into a ReLi process through ConvertProcess and
        /// reports the created process and saved flag.
        /// </summary>
        public static void ConvertToReLi_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process process = null;
                bool saved = false;
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    saved = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(),  ProcessVariation.ReLi, out process, false);
                }
                ProcessCreatedCallBack(ConvertToReLi, sender, process, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        /// <summary>
        /// Shared eligibility test for both delivery note commands; it receives the whole selection
        /// so it can apply the multi-selection rule.
        /// </summary>
        private static bool CanConvertToDeliveryNoteBase(IEnumerable<Process> data, Process process)
        {
            // A selection of more than one process is refused unless
            // AllowDeliveryNotesWithoutAssigningDevices is on; a null process is always refused.
            if (process == null || (data.Count() > 1 && !DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices))
            {
                return false;
            }

            var userRightIsGiven = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
            // Only an unarchived Confirmation without a transport process that is not an absence
            // process qualifies.
            var canCreate = !process.IsArchived && process.ProcessVariation == ProcessVariation.Confirmation && !process.HasTransportProcess && !(process.ProcessType == ProcessType.AbsenceProcess);
            // True when the Confirmation belongs to a Billing-type project; the result requires it
            // false, so such processes are excluded.
            var isNoProjectbilling = process.ProcessVariation == ProcessVariation.Confirmation && process.Project != null && process.Project.ProjectType == ProjectType.Billing;
            var noWorkingDays = false;
            // A rental process without working days is refused; other process types skip this
            // test.
            if (process.ProcessType == ProcessType.RentalProcess && !process.HasWorkingDays)
            {
                noWorkingDays = true;
            }
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(process);
            return userRightIsGiven && canCreate && !isNoProjectbilling && !noWorkingDays && canConvertContextConfirmation;
        }
        #region ConvertToReminder
        /// <summary>
        /// Turns the command parameter into processes and forwards to the public overload.
        /// </summary>
        private static void ConvertToReminder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToReminder_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Needs CONVERT and CREATE_INVOICE rights and a single unarchived process.
        /// </summary>
        public static void ConvertToReminder_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            var userRightIsGiven = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE");
            // Allowed variations are Invoice, ReLi and the three reminder levels, so an existing
            // reminder can itself be converted again.
            var canCreate = data != null && data.Count() == 1 && !data.FirstOrDefault().IsArchived
                && (data.FirstOrDefault().ProcessVariation == ProcessVariation.Invoice || data.FirstOrDefault().ProcessVariation == ProcessVariation.ReLi
                || data.FirstOrDefault().ProcessVariation == ProcessVariation.Reminder    
                || data.FirstOrDefault().ProcessVariation == ProcessVariation.Reminder2
                || data.FirstOrDefault().ProcessVariation == ProcessVariation.Reminder3);
            var canConvertContextConfirmation = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, userRightIsGiven && canCreate && canConvertContextConfirmation);
        }

        private static void ConvertToReminder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToReminder_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Either shows the dunning block dialog or runs the reminder dialog and, when that is
        /// saved with a valid identifier, finishes and opens the new reminder process.
        /// </summary>
        public static void ConvertToReminder_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process targetProcess = null;
                bool saved = false;
                if (data != null && data.Count() == 1)
                {
                    var sourceProcess = data.FirstOrDefault();
                    // The process is loaded before its dunning block flag and the reminder dialog
                    // use it.
                    sourceProcess.Load(true, true, false, false, false, false, true, false, false, false, true);
                    // When a dunning block is active, only the block dialog is shown; saved stays
                    // false and targetProcess stays null.
                    if(sourceProcess.IsDunningBlockActive)
                    {
                        var dunningBlockHandler = new Handler.DunningBlockHandler(DataCollection.CurrentInstance, sourceProcess) { Owner = GetOwner(sender) };
                        dunningBlockHandler.ShowDialog();
                    }
                    else
                    {
                        // The handler is resolved through Di and initialised with the source
                        // process before its owner is set and the dialog is shown.
                        var handler = Di.Get<Models.IReminderConverterHandler>();
                        handler.Initialize(DataCollection.CurrentInstance, sourceProcess);
                        handler.Owner = GetOwner(sender);
                        handler.ShowDialog();
                        if (handler.Saved)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            // A target process without an identifier shows a validation popup and
                            // leaves saved false, so nothing is finished or opened.
                            if (string.IsNullOrEmpty(handler.TargetProcess.Identifier))
                            {
                                var message = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorCreatingIdentifier");
                                Controller.PopupControls.ShowValidationErrorPopup(owner, DataCollection.CurrentInstance, message);
                            }
                            else
                            {
                                // The source and new process are passed to
                                // FinishTargetProcessPart2, and the process it returns is opened
                                // in the main window and reported to the callback.
                                targetProcess = DunningController.FinishTargetProcessPart2(sourceProcess, handler.TargetProcess);
                                Di.Get<Models.IProcessHandlerManager>().OpenProcess(GetMainWindow(), DataCollection.CurrentInstance, targetProcess);
                                saved = true;
                            }
                        }
                    }
                }
                ProcessCreatedCallBack(ConvertToReminder, sender, targetProcess, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }
        #endregion

        /// <summary>
        /// Turns the command parameter into processes and forwards to the public overload.
        /// </summary>
        private static void ConvertToInquiry_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToInquiry_CanExecute(sender, e, data);
        }
    }
}
