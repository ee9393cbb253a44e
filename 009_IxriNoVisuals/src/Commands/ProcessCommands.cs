/*
 * Routed command handlers for working with Process records: delete, copy, and turning one process
 * into an offer, a confirmation or an invoice. Each command has a private CanExecute/Executed pair
 * that pulls the Process items out of the command parameter with GetData. That pair then forwards
 * to a public overload taking the selection explicitly, so other callers can reuse the same checks
 * and actions on their own data. CanExecute handlers combine user-right checks, variation and
 * state rules and usually ContextConfirmationRevisionCanBeFurtherHandled, and most pass the result
 * through CanExecuteGeneral. Executed handlers show a loading splash, do the work, report through
 * ProcessCreatedCallBack, log any exception and stop the splash in a finally block.
 */
namespace IxriNo.Visuals.Commands
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Properties;
    using IxriNo.Visuals.Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    public partial class ProcessCommands : BaseCommands
    {
        /// <summary>
        /// Every selected process must pass all three checks below; one failing process disables
        /// Delete for the whole selection. For example, an Offer selected together with an Invoice
        /// gives false, because Invoice is not among the allowed variations.
        /// </summary>
        private static void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var processes = GetData<Process>(e.Parameter);
            var canExecute = true;

            foreach (var process in processes)
            {
                if (process.ProcessVariation != ProcessVariation.Confirmation && process.ProcessVariation != ProcessVariation.Offer && process.ProcessVariation != ProcessVariation.Inquiry && process.ProcessVariation != ProcessVariation.Order && process.ProcessVariation != ProcessVariation.Letter)
                {
                    canExecute = false;
                }

                // Progress is tested with HasFlag, so it is a combinable flag value: a process
                // whose progress contains InProduction blocks deletion whatever other flags are
                // set.
                if (process.ProgressPrecalculated.HasFlag(ProcessProgress.InProduction) ||
                    process.ProgressPrecalculated.HasFlag(ProcessProgress.ReadyForInvoice) || process.ProgressPrecalculated.HasFlag(ProcessProgress.InDelivery))
                {
                    canExecute = false;
                }

                // A process with the partner export flag set can never be deleted from here.
                if (process.BelvidorPartnerExport)
                {
                    canExecute = false;
                }
            }

            // With an empty selection the loop never runs and canExecute stays true, so the Any()
            // test is what disables the command. The DELETE right is checked last and only when
            // the other conditions hold.
            e.CanExecute = processes.Any() &&
                           canExecute &&
                           UserRightsController.ProoveUserRight(
                               DataCollection.CurrentInstance.Configuration,
                               DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                               "PROCESS", "DELETE");
        }

        /// <summary>
        /// The method itself removes nothing. It hands the Delete command and the converted event
        /// args to a sender that implements ICommandPostProcessor. With any other sender the
        /// command has no effect here, and the fetched processes go unused.
        /// </summary>
        private static void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var processes = GetData<Process>(e.Parameter);

            if (sender is ICommandPostProcessor processor)
            {
                processor.OnAfterCommandExecuted(Delete, (CommandPostProcessorArgs)e);
            }
        }

        /// <summary>
        /// Resolves the selection from the command parameter and defers to the public overload so
        /// both paths apply the same rules.
        /// </summary>
        private static void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            Copy_CanExecute(sender, e, data);
        }


        /// <summary>
        /// Copy needs exactly one process, the COPY right, and a variation outside the invoice,
        /// delivery, credit-note, reminder and cancelled kinds listed. Because of short-circuiting,
        /// data.First() is only reached after Count() has confirmed one element.
        /// </summary>
        public static void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {

            e.CanExecute = data != null && data.Count() == 1 &&
                           UserRightsController.ProoveUserRight(
                               DataCollection.CurrentInstance.Configuration,
                               DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                               "PROCESS", "COPY") &&
                           !data.First().ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingInvoice, ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.ProformaInvoice, ProcessVariation.Reminder, ProcessVariation.CreditNote, ProcessVariation.ReceiptNote, ProcessVariation.ReturnDelivery, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote);

            // With null data, null is passed on instead of calling FirstOrDefault on a null
            // sequence.
            var ctxConfOfferCanBeConverted = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            // The non-short-circuit & evaluates both operands but gives the same truth value as
            // &&. CanExecuteGeneral then gets the final say over the combined flag.
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute & ctxConfOfferCanBeConverted);
        }

        /// <summary>
        /// Wraps the parameter lookup as well, so a failing GetData is logged rather than escaping
        /// the routed command.
        /// </summary>
        private static void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                Copy_Executed(sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Copies the single selected process and reports the first clone. A selection that is not
        /// exactly one process skips the copy but still reaches ProcessCreatedCallBack with null
        /// and false.
        /// </summary>
        public static void Copy_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process processCreated = null;
                bool success = false;

                if (data != null && data.Count() == 1)
                {
                    Process process = data.FirstOrDefault();

                    // The splash carries the translated duplicate message and is up before the
                    // copy starts.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator,
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                            "InfoMessageDuplicate"));

                    // CopyProcesses receives the selection as a list and returns the clones. Only
                    // the first clone is passed on as the created process.
                    List<Process> processClones =
                        ProcessUIController.CopyProcesses(GetOwner(sender), DataCollection.CurrentInstance, data.ToList());
                    
                    // The dashboard grid is refreshed after the copy and before success is set.
                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Dashboard);

                    processCreated = processClones.FirstOrDefault();
                    success = true;
                }

                ProcessCreatedCallBack(Copy, sender, processCreated, success);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs on every path, including exceptions and the case where no splash was shown
                // because the selection was not a single process.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToOffer_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertToOffer_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Offers can come from Template, Offer, Confirmation, IncomingInquiry, Inquiry or Order,
        /// never from an absence process. The CONVERT right is evaluated first, then the
        /// single-item selection, then the variation.
        /// </summary>
        public static void ConvertToOffer_CanExecute(object sender, CanExecuteRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            var canConvert = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration,
                                 DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS",
                                 "CONVERT") &&
                             data != null && data.Count() == 1 &&
                             data.FirstOrDefault().ProcessVariation.In(ProcessVariation.Template, ProcessVariation.Offer,
                                 ProcessVariation.Confirmation, ProcessVariation.IncomingInquiry, ProcessVariation.Inquiry, ProcessVariation.Order)
                             && data.FirstOrDefault().ProcessType != ProcessType.AbsenceProcess;

            var ctxConfOfferCanBeConverted = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, canConvert && ctxConfOfferCanBeConverted);
        }


        private static void ConvertToOffer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToOffer_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The preparation step may swap the source process and picks the conversion mode before
        /// ConvertProcess creates the offer.
        /// </summary>
        public static void ConvertToOffer_Executed(Window owner, object sender, ExecutedRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            try
            {
                Process processCreated = null;
                int? deltaMinutesForNewProcess = null;
                var success = false;

                if (data != null && data.Count() == 1)
                {
                    var process = data.FirstOrDefault();
                    var incomingInquiryConversionMode = IncomingInquiryConversionMode.Abort;

                    // process, the time offset and the mode are passed by ref and may all be
                    // changed. A false result means the user cancelled.
                    var success1 = IncomingInquiryConversionPreperation(owner, ref deltaMinutesForNewProcess, ref process,
                        ref incomingInquiryConversionMode);

                    if (!success1)
                    {
                        // Returning inside the try still runs the finally, but
                        // ProcessCreatedCallBack is skipped, so a cancelled conversion reports
                        // nothing.
                        return;
                    }

                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    // Non-silent conversion to an Offer, forwarding the offset and mode chosen
                    // during preparation; success is whatever ConvertProcess returns.
                    success = ConvertProcess(owner, DataCollection.CurrentInstance, process, ProcessVariation.Offer,
                        out processCreated,
                        silentMode: false, deltaMinutesForNewProcess: deltaMinutesForNewProcess,
                        incomingInquiryConversionMode: incomingInquiryConversionMode);
                }

                ProcessCreatedCallBack(ConvertToOffer, sender, processCreated, success);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Decides how a conversion to an offer proceeds and returns false only when the user
        /// cancels. For an IncomingInquiry, a dialog picks the mode, and in AddPositions mode the
        /// user also chooses an existing rental offer, which replaces the source. Inquiry and Order
        /// sources get MixProjects. Any other variation keeps the mode passed in, which in
        /// ConvertToOffer_Executed is Abort.
        /// </summary>
        private static bool IncomingInquiryConversionPreperation(Window owner, ref int? deltaMinutesForNewProcess,
            ref Process sourceProcess, ref IncomingInquiryConversionMode incomingInquiryConversionMode)
        {
            if (sourceProcess.ProcessVariation == ProcessVariation.IncomingInquiry)
            {
                var incomingInquiryConversionPicker =
                    new PopupIncomingInquiryConversion(DataCollection.CurrentInstance) { Owner = owner };
                // ShowDialog blocks until the popup closes, so the mode read next is the user's
                // final choice.
                incomingInquiryConversionPicker.ShowDialog();

                incomingInquiryConversionMode = incomingInquiryConversionPicker.IncomingInquiryConversionMode;

                if (incomingInquiryConversionMode == IncomingInquiryConversionMode.Abort)
                {
                    return false;
                }

                // Modes other than Abort and AddPositions are returned as chosen, with the source
                // unchanged.
                if (incomingInquiryConversionMode == IncomingInquiryConversionMode.AddPositions)
                {
                    IProcessChooseHandler processChooseHandler = Di.Get<IProcessChooseHandler>();
                    // The chooser's filter grid is hidden, and the added lambda limits the list to
                    // offers of rental processes.
                    processChooseHandler.FilterGridProperty.Visibility = Visibility.Collapsed;
                    processChooseHandler.LambdaFilter += p => p.ProcessType == ProcessType.RentalProcess && p.ProcessVariation == ProcessVariation.Offer;

                    processChooseHandler.Owner = owner;
                    processChooseHandler.ShowDialog();

                    if (processChooseHandler.Saved)
                    {
                        Process selectedOffer = processChooseHandler.SelectedItem;
                        // The chosen offer is loaded and augmented before its data is used as the
                        // new conversion source.
                        selectedOffer.Load();
                        selectedOffer.AugmentAll(DataCollection.CurrentInstance);
                        // The offset is set only when both first working days exist; otherwise it
                        // stays as passed in, null from ConvertToOffer_Executed. For example, a
                        // source day two days after the offer's day gives 2 × 1440 = 2880 minutes.
                        // The int cast drops any fractional minutes.
                        if (sourceProcess.FirstWorkingDay != null && processChooseHandler.SelectedItem.FirstWorkingDay != null)
                        {
                            var timeSpan = sourceProcess.FirstWorkingDay.Value - processChooseHandler.SelectedItem.FirstWorkingDay.Value;
                            deltaMinutesForNewProcess = (int)timeSpan.TotalMinutes;
                        }

                        // The two partner fields of the incoming inquiry are carried over onto the
                        // chosen offer.
                        selectedOffer.BelvidorPartnerRevisionBaseNameOverwritten = sourceProcess.BelvidorPartnerRevisionBaseName;
                        selectedOffer.BelvidorPartnerClientHashcode = sourceProcess.BelvidorPartnerClientHashcode;


                        // Through the ref parameter the caller now converts the chosen offer
                        // instead of the incoming inquiry.
                        sourceProcess = selectedOffer;
                    }
                    else
                    {
                        // Closing the chooser without saving counts as cancelling the whole
                        // conversion.
                        return false;
                    }
                }
            }
            else if (sourceProcess.ProcessVariation.In(ProcessVariation.Inquiry, ProcessVariation.Order))
            {
                incomingInquiryConversionMode = IncomingInquiryConversionMode.MixProjects;
            }

            return true;
        }

        private static void ConvertToConfirmation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToConfirmation_CanExecute(sender, e, data);
        }

        /// <summary>
        /// All three flags start false, so anything other than a single process disables the
        /// command before the context check is even considered.
        /// </summary>
        public static void ConvertToConfirmation_CanExecute(object sender, CanExecuteRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            var canConvert = false;
            var processType = false;
            bool release = false;

            if ((data != null) && (data.Count() == 1))
            {
                Process process = data.FirstOrDefault();

                // Absence processes use a separate right and may only be converted from an Offer.
                // Other processes need the general CONVERT right and a Template, Offer or
                // Confirmation.
                if (process.ProcessType != ProcessType.AbsenceProcess)
                {
                    canConvert = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS",
                        "CONVERT");
                    processType = process.ProcessVariation.In(ProcessVariation.Template, ProcessVariation.Offer,
                        ProcessVariation.Confirmation);
                }
                else
                {
                    canConvert = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration,
                        DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS",
                        "CONVERT_VACATION_INQUIRY_TO_CONFIRMATION");
                    processType = process.ProcessVariation == ProcessVariation.Offer;
                }

                // Only offers are gated by release. For example, an Offer with
                // UseReleaseProcessForConfirmation on and ReleasedForConfirmation false gives
                // false, while any non-offer, or any offer with the setting off, gives true.
                release = process.ProcessVariation != ProcessVariation.Offer ||
                         (!DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForConfirmation ||
                          process.ReleasedForConfirmation);
            }

            var ctxConfOfferCanBeConverted = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, canConvert && processType && release && ctxConfOfferCanBeConverted);
        }

        private static void ConvertToConfirmation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToConfirmation_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Converts one process to a confirmation unless its customer is flagged by the reminder
        /// check.
        /// </summary>
        public static void ConvertToConfirmation_Executed(Window owner, object sender, ExecutedRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            try
            {
                Process processCreated = null;
                var success = false;

                if (data != null && data.Count() == 1)
                {
                    var process = data.FirstOrDefault();

                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    // The reminder check runs after the splash is shown. When it hits, an OK
                    // dialog explains the lock, success stays false, and the callback still runs
                    // with a null process.
                    if (ProcessController.CheckCustomerForReminders(DataCollection.CurrentInstance, process.CustomerHashcode))
                    {
                        PopupControls.OkDialogue(owner,
                            DataCollection.CurrentInstance.Configuration,
                            DataCollection.CurrentInstance.Configuration
                                .TranslationCollection.GetTranslation("PopUpCustomerLockedOfferToConfirmationConversion"),
                            DataCollection.CurrentInstance.Configuration
                                .TranslationCollection.GetTranslation("PopUpCustomerLockedOfferToConfirmationConversionHeadline"));
                    }
                    else
                    {
                        // Non-silent conversion with the target variation Confirmation.
                        success = ConvertProcess(owner, DataCollection.CurrentInstance, process,
                            ProcessVariation.Confirmation, out processCreated, silentMode: false);
                    }
                }

                ProcessCreatedCallBack(ConvertToConfirmation, sender, processCreated, success);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToFullInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToFullInvoice_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Enabled when at least one selected process passes the base invoice check; the loop stops
        /// at the first match. A null or empty selection leaves canConvert false.
        /// </summary>
        public static void ConvertToFullInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            bool canConvert = false;
            if (data != null)
            {
                foreach (Process process in data)
                {
                    canConvert = CanConvertToInvoiceBase(process);
                    if (canConvert)
                    {
                        break;
                    }
                }
            }

            e.CanExecute = CanExecuteGeneral(data, canConvert);
        }


        private static void ConvertToFullInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToFullInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Only processes that pass the base invoice check and are Confirmations are converted;
        /// null entries are skipped. A null data sequence throws at the foreach and ends in the
        /// catch that logs it.
        /// </summary>
        public static void ConvertToFullInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            try
            {
                Process processCreated = null;
                var success = false;

                var confirmations = new List<Process>();
                foreach (Process process in data)
                {
                    if (process != null)
                    {
                        var lambdaProcess = process;
                        if (CanConvertToInvoiceBase(lambdaProcess) &&
                            lambdaProcess.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            confirmations.Add(lambdaProcess);
                        }
                    }
                }

                // With no qualifying confirmation, no splash is shown and the callback receives
                // null and false.
                if (confirmations.Count == 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // A single confirmation converts interactively, unlike the silent batch below.
                    success = ConvertToInvoice(owner, confirmations.FirstOrDefault(), out processCreated, true, false);
                }
                else if (confirmations.Count > 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    // Progress is set to i of Count before each conversion and to Count of Count
                    // afterwards. Each pass overwrites processCreated and success, so the callback
                    // reports only the last conversion's result.
                    for (var i = 0; i < confirmations.Count; i++)
                    {
                        SplashScreenFactory.SetProgress(i, confirmations.Count);
                        var process = confirmations[i];
                        success = ConvertToInvoice(owner, process, out processCreated, true, silentConversion: true);
                    }


                    SplashScreenFactory.SetProgress(confirmations.Count, confirmations.Count);
                }

                ProcessCreatedCallBack(ConvertToFullInvoice, sender, processCreated, success);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertToPartialInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToPartialInvoice_CanExecute(sender, e, data);
        }

        /// <summary>
        /// ce refers to the same args object as e, so setting ce.CanExecute sets e.CanExecute. The
        /// result requires one process that passes the base check, with
        /// AllowDeliveryNotesWithoutAssigningDevices switched off.
        /// </summary>
        public static void ConvertToPartialInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            CanExecuteRoutedEventArgs ce = e;
            ce.CanExecute = data != null && data.Count() == 1 &&
                            (data != null && CanConvertToInvoiceBase(data.FirstOrDefault())) &&
                            !DataCollection.CurrentInstance.IxriNoSettings
                                .AllowDeliveryNotesWithoutAssigningDevices;
            // CanExecuteGeneral receives the value just computed and replaces it with its own
            // verdict.
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }

        private static void ConvertToPartialInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToPartialInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The single selected process goes to ConvertToInvoice with its default options, unlike
        /// the full-invoice path, which passes explicit flags.
        /// </summary>
        public static void ConvertToPartialInvoice_Executed(Window owner, object sender, ExecutedRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            try
            {
                Process processCreated = null;
                var success = false;

                if (data != null && data.Count() == 1)
                {
                    Process process = data.FirstOrDefault();
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    success = ConvertToInvoice(owner, process, out processCreated);
                }

                ProcessCreatedCallBack(ConvertToPartialInvoice, sender, processCreated, success);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }


        private static void ConvertToPartialRuntimeInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);

            ConvertToPartialRuntimeInvoice_CanExecute(sender, e, data);
        }


        /// <summary>
        /// Adds to the partial-invoice rules: the base check runs in partial-runtime mode, the
        /// PartialRuntimeInvoices setting must be on, and the process must not already be an
        /// Invoice. For example, a single Invoice with every setting allowing it still gives false.
        /// </summary>
        public static void ConvertToPartialRuntimeInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e,
            IEnumerable<Process> data)
        {
            e.CanExecute = data != null && data.Count() == 1 &&
                           (data != null && CanConvertToInvoiceBase(data.FirstOrDefault(), partialRuntimeCanExecute: true)) &&
                           !DataCollection.CurrentInstance.IxriNoSettings
                               .AllowDeliveryNotesWithoutAssigningDevices &&
                           DataCollection.CurrentInstance.IxriNoSettings.PartialRuntimeInvoices &&
                           data.FirstOrDefault().ProcessVariation != ProcessVariation.Invoice;
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }


        /// <summary>
        /// Resolves the owner window from the sender and hands the selection to the public
        /// overload, logging any exception.
        /// </summary>
        private static void ConvertToPartialRuntimeInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToPartialRuntimeInvoice_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
