/*
 * Decides whether a selection of processes can be converted or revised, and carries out the
 * conversion or revision: receipt notes, return deliveries, letters, supplier orders from service
 * processes, offer revisions and two kinds of confirmation revision. Each command has private
 * handlers that take the processes from the command parameter with GetData and the owner window
 * with GetOwner, then pass them to public overloads that take the data directly. Every CanExecute
 * checks the "PROCESS"/"CONVERT" user right and a state rule on the first process, and passes its
 * result through CanExecuteGeneral. Most Executed handlers report the created process and a
 * success flag to ProcessCreatedCallBack, and exceptions end in ex.Log().
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace IxriNo.Visuals.Commands
{
    /// <summary>
    /// Holds commands, that are directly related to processes.
    /// </summary>
    public partial class ProcessCommands : BaseCommands
    {
        /// <summary>
        /// Enables receipt-note conversion only when the user has the convert right, the first
        /// selected process qualifies, and that process is not a type 1 or type 2 confirmation
        /// revision. Only the first process is checked here; the Executed handler checks that the
        /// rest of the selection matches it.
        /// </summary>
        public static void ConvertToReceiptNote_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool hasuserRights = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
            bool canBeAugmented = false;
            // When data is null or empty, the else branch runs instead.
            if (data != null && data.Count() > 0 && data != null && data.Count() > 0)
            {
                var process = data.FirstOrDefault();
                // A process qualifies if it is not archived, has no CounterProcess, and is one of
                // these: an Order; a non-manufacturing DeliveryNote; a ReLi of any type; or a
                // non-manufacturing Confirmation with at least one of the NonConformInPlan,
                // PolicyConformSchedule or PlaningDone progress flags. Even then, absence
                // processes are excluded.
                if (process != null && !process.IsArchived && process.CounterProcess == null && (process.ProcessVariation == ProcessVariation.Order
                    || (process.ProcessVariation == ProcessVariation.DeliveryNote && process.ProcessType != ProcessType.ManufacturingProcess)
                    || (process.ProcessVariation == ProcessVariation.ReLi || (process.ProcessVariation == ProcessVariation.Confirmation && process.ProcessType != ProcessType.ManufacturingProcess && (process.ProgressPrecalculated.HasFlag(ProcessProgress.NonConformInPlan) || process.ProgressPrecalculated.HasFlag(ProcessProgress.PolicyConformSchedule) || process.ProgressPrecalculated.HasFlag(ProcessProgress.PlaningDone))))))
                    canBeAugmented = process.ProcessType != ProcessType.AbsenceProcess;
            }
            else
            {
                // This true does not enable the command by itself: with no first process, the
                // check below returns false, so null or empty data always disables the command.
                canBeAugmented = true;
            }
            bool canBeFurtherhandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, hasuserRights & canBeAugmented & canBeFurtherhandled);
        }
        /// <summary>
        /// Executes the Convert to receipt note command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ConvertToReceiptNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Exceptions are logged here so that a failure does not escape the routed command
                // handler.
                var data = GetData<Process>(e.Parameter);
                ConvertToReceiptNote_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Converts the selection into one receipt note: the first process is the main source and
        /// the others become additional sources.
        /// </summary>
        public static void ConvertToReceiptNote_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process newProcess = null;
                bool saved = false;
                // The splash screen opens before validation, so the finally block must close it
                // even after the early return on a mixed selection.
                SplashScreenFactory.ShowSplashScreen();
                var selectedProcess = data.FirstOrDefault();
                // Every selected process must have the same variation and CustomerHashcode as the
                // first. For example, an Order together with a DeliveryNote, or two Orders for
                // different customers, is rejected with an error dialog.
                if (data.Any(d => d.ProcessVariation != selectedProcess.ProcessVariation || d.CustomerHashcode != selectedProcess.CustomerHashcode))
                {
                    IxriNo.Visuals.Controller.PopupControls.ErrorDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.GetTranslation("InfoCollectAcceptance"));
                    return;
                }
                // For a delivery note, the receipt is based on its SourceProcessBiased process,
                // not on the note itself.
                if (selectedProcess != null && selectedProcess.ProcessVariation == ProcessVariation.DeliveryNote)
                    selectedProcess = selectedProcess.SourceProcessBiased;
                List<Process> processes = null;
                // With a single selection, processes stays null, so ConvertProcess gets no
                // additional sources.
                if (data.Count() > 1)
                {
                    processes = new List<Process>();

                    foreach (var process in data)
                    {
                        // Delivery notes add their source process, and orders, confirmations and
                        // ReLi processes add themselves. The main source and duplicates are
                        // skipped. Example: three delivery notes whose sources are A, A and B give
                        // selectedProcess A and processes [B].
                        if (process.ProcessVariation == ProcessVariation.DeliveryNote && process.SourceProcessBiased != selectedProcess && !processes.Contains(process.SourceProcessBiased))
                        {
                            processes.Add(process.SourceProcessBiased);
                        }
                        else if (process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order, ProcessVariation.ReLi) && process != selectedProcess && !processes.Contains(process))
                        {
                            processes.Add(process);
                        }
                    }
                }
                // The receipt is prepared over the receiving session's temporary data, with the
                // merged list of additional processes.
                saved = ConvertProcess(owner, DataCollection.CurrentInstance, selectedProcess, ProcessVariation.ReceiptNote, out newProcess, additionalSourceProcesses: processes, useReceivingSession: true);

                // The callback runs even when nothing was saved, with saved false.
                ProcessCreatedCallBack(ConvertToReceiptNote, sender, newProcess, saved);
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


        private static void ConvertToReturnDelivery_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Takes the processes from the command parameter and passes them to the public
            // overload.
            var data = GetData<Process>(e.Parameter);
            ConvertToReturnDelivery_CanExecute(sender, e, data);
        }
        public static void ConvertToReturnDelivery_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            Process selectedProcess = data != null ? data.FirstOrDefault() : null;
            bool hasuserRights = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
            // Allowed only for exactly one process that is a non-archived receipt note. Rental,
            // selling and manufacturing process types are excluded.
            bool isCorrectProcess = (data != null && data.Count() == 1 && selectedProcess != null && !selectedProcess.IsArchived && !selectedProcess.ProcessType.In(new ProcessType[] { ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessType.ManufacturingProcess }) && selectedProcess.ProcessVariation == ProcessVariation.ReceiptNote);

            bool canBeFurtherhandled = ContextConfirmationRevisionCanBeFurtherHandled(selectedProcess);
            e.CanExecute = CanExecuteGeneral(data, hasuserRights & isCorrectProcess & canBeFurtherhandled);
        }
        /// <summary>
        /// Executes the Convert to RD command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ConvertToReturnDelivery_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToReturnDelivery_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public static void ConvertToReturnDelivery_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {

            try
            {
                Process newProcess = null;
                var saved = false;
                // Any selection other than exactly one process skips the conversion. The callback
                // then gets a null process and false.
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    saved = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.ReturnDelivery, out newProcess);
                }
                ProcessCreatedCallBack(ConvertToReturnDelivery, sender, newProcess, saved);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // This runs even when the splash screen was never shown, because the selection did
                // not have exactly one process.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private static void ConvertServiceToOrder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertServiceToOrder_CanExecute(sender, e, data);
        }
        /// <summary>
        /// The user right is checked only when there is exactly one non-null process; otherwise
        /// both flags stay false.
        /// </summary>
        public static void ConvertServiceToOrder_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool hasuserRights = false;
            bool isCorrectProcess = false;
            if (data != null && data.Count() == 1)
            {
                var process = data.FirstOrDefault();
                if (process != null)
                {
                    hasuserRights = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
                    // Only a non-archived service process in the Offer or Confirmation variation
                    // can become an order.
                    isCorrectProcess = (!process.IsArchived && process.ProcessType == ProcessType.ServiceProcess && (process.ProcessVariation == ProcessVariation.Offer || process.ProcessVariation == ProcessVariation.Confirmation));
                }
            }
            bool canBeFurtherhandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, hasuserRights & isCorrectProcess & canBeFurtherhandled);
        }
        /// <summary>
        /// Executes the Convert service to order command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ConvertServiceToOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertServiceToOrder_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Builds a supplier order from a single service process. First the user picks a supplier,
        /// then a number is taken, the order is created and stored, it is added to the in-memory
        /// process list, and finally it opens in the process editor. No splash screen is used here
        /// because a dialog is shown.
        /// </summary>
        public static void ConvertServiceToOrder_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {

            try
            {
                Process newProcess = null;
                bool created = false;
                if (data != null && data.Count() == 1)
                {
                    var process = data.FirstOrDefault();
                    // AugmentAll is called on the source process with the current instance before
                    // the order is built from it.
                    process.AugmentAll(DataCollection.CurrentInstance);
                    IPersonChooseHandler chooser = Di.Get<IPersonChooseManager>().CreateNewPersonChooseHandler(DataCollection.CurrentInstance, PersonType.Supplier);
                    chooser.Owner = owner;
                    chooser.ShowDialog();
                    // If the supplier dialog is cancelled, created stays false and the callback
                    // gets a null process.
                    if (chooser.Saved)
                    {
                        // The supplier is composed from the chosen person together with the
                        // alternate contact and address picked in the dialog.
                        var supplier = PersonSynchronizeController.ComposePerson(chooser.CurrentPerson, chooser.AlternateContact, chooser.AlternateAddress);
                        // The order number comes from the generic number assignments for the
                        // process's client, for service-process orders.
                        var orderIdentifier = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, process.Client, ProcessType.ServiceProcess, ProcessVariation.Order);
                        try
                        {
                            //Creating a new order based on service process confirmation.
                            newProcess = ProcessController.CreateServiceProcessOrderForServiceProcessConfirmation(DataCollection.CurrentInstance, process, supplier, orderIdentifier);
                            // The order is stored through StoringProcessor with a synchronizing
                            // log before it is added to DataCollection.CurrentInstance.Processes.
                            StoringProcessor.HandleStorable(DataCollection.CurrentInstance, new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance), newProcess);
                            DataCollection.CurrentInstance.Processes.Add(newProcess);
                        }
                        catch (Exception)
                        {
                            // If creating or storing fails, the taken identifier is logged and the
                            // exception is rethrown. The outer catch logs it again, and
                            // ProcessCreatedCallBack is not reached.
                            ExceptionLog.Log("Identifier " + orderIdentifier.ToPatternString() + "reserved but process not saved.", DataCollection.CurrentInstance.Configuration.LogPath);
                            throw;
                        }
                        created = true;
                        // The new order opens with the main window as owner, not the window passed
                        // in as owner.
                        Di.Get<IProcessHandlerManager>().OpenProcess(GetMainWindow(), DataCollection.CurrentInstance, newProcess);
                    }
                }
                ProcessCreatedCallBack(ConvertServiceToOrder, sender, newProcess, created);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private static void ConvertToLetter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            ConvertToLetter_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Besides the convert right on a single non-null process and the revision-status rule, no
        /// variation or type is required.
        /// </summary>
        public static void ConvertToLetter_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            bool hasuserRights = false;
            if (data != null && data.Count() == 1)
            {
                var process = data.FirstOrDefault();
                if (process != null)
                {
                    hasuserRights = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT");
                }
            }

            bool canBeFurtherhandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            e.CanExecute = CanExecuteGeneral(data, hasuserRights & canBeFurtherhandled);
        }
        /// <summary>
        /// Executes the Convert to Letter command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ConvertToLetter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                ConvertToLetter_Executed(GetOwner(sender), sender, e, data);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public static void ConvertToLetter_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {

            try
            {
                Process newProcess = null;
                bool saved = false;
                // Like the return delivery conversion: only a selection of exactly one process is
                // converted, here into a Letter.
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    saved = ConvertProcess(owner, DataCollection.CurrentInstance, data.FirstOrDefault(), ProcessVariation.Letter, out newProcess);
                }
                ProcessCreatedCallBack(ConvertToLetter, sender, newProcess, saved);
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



        private static void CreateRevision_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            CreateRevision_CanExecute(sender, e, data);
        }
        public static void CreateRevision_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // The && chain stops after a failed Count() check, so FirstOrDefault() is read only
            // when exactly one process exists. Only Offers can get a revision.
            e.CanExecute = data != null &&
                           data.Count() == 1 &&
                           UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration,
                               DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS",
                               "CONVERT")
                           && data.FirstOrDefault().ProcessVariation == ProcessVariation.Offer;
            bool canBeFurtherhandled = ContextConfirmationRevisionCanBeFurtherHandled(data != null ? data.FirstOrDefault() : null);
            // Reading the value just computed lets the revision-status rule and CanExecuteGeneral
            // refine it.
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute && canBeFurtherhandled);
        }


        private static void CreateRevision_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                CreateRevision_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Creates a revision of a single offer, then asks whether the older revisions should be
        /// archived.
        /// </summary>
        public static void CreateRevision_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process createdRevision = null;
                bool saved = false;
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    var process = data.FirstOrDefault();
                    // The revision is created before the question is asked, so answering No keeps
                    // the older revisions but not the new one from being created.
                    createdRevision = ProcessController.CreateProcessRevision(DataCollection.CurrentInstance, process);
                    var result =
                        IxriNo.Visuals.Controller.PopupControls.YesNoDialogue(owner, DataCollection.CurrentInstance.Configuration,
                            DataCollection.CurrentInstance.Configuration.TranslationCollection
                                .GetTranslation("QuestionArchiveOldRevisions"),
                            DataCollection.CurrentInstance.Configuration.TranslationCollection
                                .GetTranslation("QuestionArchiveHeadline"));
                    if (result == MessageBoxResult.Yes)
                    {
                        // ArchiveOldRevisions gets the process the revision was made from, not the
                        // new revision.
                        ProcessController.ArchiveOldRevisions(DataCollection.CurrentInstance, process);
                    }
                    // Success depends only on a revision being returned, not on the archive
                    // answer.
                    if (createdRevision != null)
                    {
                        saved = true;
                    }
                }
                ProcessCreatedCallBack(CreateRevision, sender, createdRevision, saved);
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
        /// Returns false for a null process and for a confirmation whose status is RevisionType1 or
        /// RevisionType2. It returns true otherwise, including when the status is null. For
        /// example, a Regular confirmation returns true.
        /// </summary>
        public static bool ContextConfirmationRevisionCanBeFurtherHandled(Process sourceProcess)
        {
           bool retval = true;
            if (sourceProcess == null)
            {
                retval = false;
            }
            else if (sourceProcess != null && sourceProcess.ConfirmationRevisionStatus != null && (sourceProcess.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType1 || sourceProcess.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType2))
            {
                retval = false;
            }

            return retval;
        }

        private static void CreateConfirmationRevisionType1_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            CreateConfirmationRevisionType1_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Type 1 is offered only for a single Confirmation with status Regular at
        /// ConfirmationRevisionStatusTreeStep 0. The revision-status rule is not applied in either
        /// confirmation-revision CanExecute.
        /// </summary>
        public static void CreateConfirmationRevisionType1_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            e.CanExecute = false;
            if (data != null &&
               data.Count() == 1 && data != null)
            {
                var process = data.FirstOrDefault();
                e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                                                && data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation
                                                && data.FirstOrDefault().ConfirmationRevisionStatus == ConfirmationRevisionStatus.Regular
                                                && data.FirstOrDefault().ConfirmationRevisionStatusTreeStep == 0;
            }

            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }
        private static void CreateConfirmationRevisionType2_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);
            CreateConfirmationRevisionType2_CanExecute(sender, e, data);
        }
        /// <summary>
        /// Type 2 needs status RevisionType1 at tree step 1.
        /// ContextConfirmationRevisionCanBeFurtherHandled would return false for that status, so it
        /// cannot be combined in here.
        /// </summary>
        public static void CreateConfirmationRevisionType2_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            e.CanExecute = false;
            if (data != null &&
               data.Count() == 1 && data != null)
            {
                var process = data.FirstOrDefault();
                e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT")
                                                && data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation
                                                && data.FirstOrDefault().ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType1
                                                && data.FirstOrDefault().ConfirmationRevisionStatusTreeStep == 1;
            }

            e.CanExecute = CanExecuteGeneral(data, e.CanExecute);
        }


        private static void CreateConfirmationRevisionType1_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                CreateConfirmationRevisionType1_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// There is no try block or splash screen here. Creating the confirmation revision happens
        /// in CreateConfirmationRevision, which gets the sender, the data and the RevisionType1
        /// status.
        /// </summary>
        public static void CreateConfirmationRevisionType1_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            
            CreateConfirmationRevision(sender, data, ConfirmationRevisionStatus.RevisionType1);

        }

        private static void CreateConfirmationRevisionType2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Process>(e.Parameter);
                CreateConfirmationRevisionType2_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public static void CreateConfirmationRevisionType2_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            // Same as type 1 but with the RevisionType2 status. Exceptions from the private
            // handler are caught and logged there.
            CreateConfirmationRevision(sender, data, ConfirmationRevisionStatus.RevisionType2);
        }
    }
}
