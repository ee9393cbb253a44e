/*
 * Provides the can-execute and execute handlers for WPF routed commands that act on selected
 * processes. They cover converting a selling process into an installation process, creating
 * confirmation revisions and collective invoices, creating rental or selling processes for missing
 * quantities, showing follow-ups, and enabling SEPA exports. Each private handler reads the
 * selection from e.Parameter through GetData<Process> and passes it to a public overload that
 * takes the sequence directly, so other callers can run the same checks on their own data.
 * Can-execute checks join a user-right test, a type and variation test and
 * ContextConfirmationRevisionCanBeFurtherHandled. Execute handlers do the work through
 * controllers, log exceptions, stop the splash screen in finally and report through
 * ProcessCreatedCallBack.
 */
namespace IxriNo.Visuals.Commands
{
    #region Using Directives

    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.Synchronizing;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Resources;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using XS = Xceed.Wpf.Toolkit;

    #endregion Using Directives

    public partial class ProcessCommands : BaseCommands
    {
        #region private static void CreateConfirmationRevision(object sender, IEnumerable<Process> data, ConfirmationRevisionStatus targetConfirmationRevision)

        /// <summary>
        /// Creates a revision with the given target status for a single selected process and
        /// reports the outcome through ProcessCreatedCallBack.
        /// </summary>
        private static void CreateConfirmationRevision(object sender, IEnumerable<Process> data, ConfirmationRevisionStatus targetConfirmationRevision)
        {
            try
            {
                Process newRevision = null;
                bool updateModel = false;

                // Only a selection of exactly one process does any work. With zero or several
                // items, newRevision stays null and updateModel stays false, but the callback
                // below still runs with those values.
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    var process = data.FirstOrDefault();

                    // A null result from the controller leaves updateModel false, so the callback
                    // is told that nothing needs refreshing.
                    newRevision = ProcessController.CreateConfirmationRevision(DataCollection.CurrentInstance, process, targetConfirmationRevision);

                    if (newRevision != null)
                    {
                        updateModel = true;
                    }
                }

                // Reached on every path that does not throw, including an empty or multi-item
                // selection. CreateRevision is passed as the command reference for the callback.
                ProcessCreatedCallBack(CreateRevision, sender, newRevision, updateModel);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs even when no splash screen was shown (wrong selection count) or after an
                // exception was logged, so the loading indicator cannot stay open.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion private static void CreateConfirmationRevision(object sender, IEnumerable<Process> data)

        #region public static void TokenConvertToInstallationProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)

        /// <summary>
        /// Resolves the command parameter into processes and defers to the public overload, which
        /// holds the actual rule.
        /// </summary>
        private static void ConvertSellingToInstallation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ConvertSellingToInstallation_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Convertiert einen Verkaufsprozess in einen Einsatzprozess (ohne ' ausrücken' zu berechnen)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ConvertSellingToInstallation_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // Stays false for any selection that is not exactly one item, so the combined result
            // below is false in that case.
            bool activeRights = false;
            if (data != null && data.Count() == 1)
            {
                Process sourceProcess = data.FirstOrDefault();
                // Requires the PROCESS/CONVERT right and a selling process in the Offer or
                // Confirmation variation. For example, a selling confirmation passes, a selling
                // invoice fails and a rental confirmation fails.
                activeRights = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT") &&
                                            sourceProcess != null &&
                                            sourceProcess.ProcessType == ProcessType.SellingProcess &&
                                            (sourceProcess.ProcessVariation == ProcessVariation.Offer || sourceProcess.ProcessVariation == ProcessVariation.Confirmation);
            }

            // The null-conditional access keeps a null selection from throwing here.
            // CanExecuteGeneral receives both the data and the combined flag and gives the final
            // result.
            bool contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data?.FirstOrDefault());
            e.CanExecute = CanExecuteGeneral(data, activeRights && contextualActive);
        }

        /// <summary>
        /// Convertiert einen Verkaufsprozess in einen Einsatzprozess (ohne ' ausrücken' zu berechnen)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ConvertSellingToInstallation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The owner window is resolved from the sender so the confirmation dialog in the
            // public overload has a parent.
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ConvertSellingToInstallation_Executed(GetOwner(sender), sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Convertiert einen Verkaufsprozess in einen Einsatzprozess (ohne ' ausrücken' zu berechnen)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ConvertSellingToInstallation_Executed(Window owner, object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process pCreated = null;
                bool created = false;

                // Because && short-circuits, the OK/Cancel dialog appears only for a single
                // selected process. Cancel leaves pCreated null and created false.
                if (data != null && data.Count() == 1 && PopupControls.OkCancelDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("PopupDialogMessageConvertSellingToInstallation"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("PopupDialogHeadlineConvertSellingToInstallation")) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    // The conversion happens in place: the selected process object itself is
                    // changed, and no new process is created.
                    Process sourceProcess = data.FirstOrDefault();

                    //*Modifcation Type*//
                    sourceProcess.ProcessType = ProcessType.InstallationProcess;
                    // Called after the type is set so that anything derived from ProcessType is
                    // brought in line with InstallationProcess.
                    sourceProcess.UpdateProcessType();

                    //*Synchronizing*//
                    new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance).CreateSynchronizingLog(sourceProcess, "EDIT", null);

                    //*Update History*//
                    HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.Process, sourceProcess);

                    // Export runs only after the type change, the "EDIT" synchronizing log and the
                    // edited-history entry have been recorded for the process.
                    ProcessController.ExportProcessToTarget(DataCollection.CurrentInstance, sourceProcess);

                    var processInstance = Di.Get<IProcessHandlerManager>().OpenProcess(GetMainWindow(), DataCollection.CurrentInstance, sourceProcess);
                    // The converted source is reported as the created process, because it is the
                    // same object that was just opened.
                    pCreated = sourceProcess;

                    created = true;
                }

                // Reports either the converted process with created true, or null and false when
                // the dialog was cancelled or the selection count was wrong.
                ProcessCreatedCallBack(ConvertSellingToInstallation, sender, pCreated, created);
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

        #endregion public static void TokenConvertToInstallationProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)

        #region public static void ConvertToCollectiveInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)

        /// <summary>
        /// The result does not pass through CanExecuteGeneral. It needs both the CONVERT and
        /// CREATE_INVOICE rights, and every selected process must be a non-absence Confirmation.
        /// When UseReleaseProcessForInvoice is on, each process must also be ReleasedForInvoice.
        /// For example, with the setting on, two confirmations of which one is not released give
        /// false. Enumerable.All is true for an empty sequence, so an empty selection then depends
        /// only on the rights and the context check.
        /// </summary>
        private static void ConvertToCollectiveInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var data = GetData<Process>(e.Parameter);

            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data.FirstOrDefault());
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CONVERT") && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE_INVOICE") && data.All(p => p.ProcessType != ProcessType.AbsenceProcess && p.ProcessVariation == ProcessVariation.Confirmation && (!DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForInvoice || p.ReleasedForInvoice)) && contextualActive;
        }

        #endregion public static void ConvertToCollectiveInvoice_CanExecute(object sender, CanExecuteRoutedEventArgs e)

        #region public static void TokenConvertToCollectiveInvoice_Executed(object sender, ExecutedRoutedEventArgs e)

        private static void ConvertToCollectiveInvoice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing is built unless the user confirms. The whole selection, not just its
                // first item, goes to CreateCollectiveBill.
                if (PopupControls.OkCancelDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCreateCollectiveInvoice"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Info")) == MessageBoxResult.OK)
                {
                    CreateCollectiveInvoiceAction cica = ProcessConvertController.CreateCollectiveBill(GetData<Process>(e.Parameter));
                    // Validation errors take priority over results. Only errors whose LogTarget is
                    // User are shown, joined with CRLF line breaks.
                    if (cica.ValidationErrors.Count > 0)
                    {
                        PopupControls.ErrorDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, string.Join("\r\n", cica.ValidationErrors.Where(v => v.LogTarget.Equals(LogTarget.User)).Select(v => v.Message)), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Error"));
                    }
                    else if (cica.ResultSet.Count == 0)
                    {
                        PopupControls.InformationDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ProcessFullyBilledMessage"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Info"));
                    }
                    else
                    {
                        PopupControls.InformationDialogue(GetOwner(sender), DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageCollectiveInvoiceCreated"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Info"));
                    }
                }
                // The post-processor is notified whether the user confirmed or cancelled, as long
                // as nothing threw before this point.
                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(ConvertToCollectiveInvoice, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        #endregion public static void TokenConvertToCollectiveInvoice_Executed(object sender, ExecutedRoutedEventArgs e)

        #region Local Functionality

        /// <summary>
        /// Zentrale Methode für konvertierung von Prozessen.
        /// Vorhandene Entscheidungen zum Konvertiert werden von der ProcessUIController.ConvertProcess komplett
        /// außerhalb der IxriNo protect GUI entschieden.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="sourceProcess"></param>
        /// <param name="targetVariation"></param>
        /// <param name="fullConversion"></param>
        /// <param name="silentMode"></param>
        /// <param name="openAfterConversion"></param>
        /// <param name="filterWarehouse"></param>
        /// <param name="useDetailedConversion"></param>
        /// <returns></returns>
        private static bool ConvertProcess(Window owner, DataCollection dataCollection, Process source, ProcessVariation targetVariation, out Process targetProcess, bool fullConversion = false, bool silentMode = false, bool openAfterConversion = true, Warehouse filterWarehouse = null, bool useDetailedConversion = true, List<Process> additionalSourceProcesses = null, bool allowNullSourceProcess = false, bool useReceivingSession = false, bool isProgressBilling = false, IncomingInquiryConversionMode incomingInquiryConversionMode = IncomingInquiryConversionMode.Default, int? deltaMinutesForNewProcess = null)
        {
            // Folds the many optional arguments into a ConvertProcessOptions object and leaves
            // every conversion decision to ProcessUIController.ConvertProcess.
            targetProcess = null;

            // Silent mode always suppresses opening. For example, silentMode true with
            // openAfterConversion true yields OpenAfterConversion false, and only false/true
            // yields true.
            var convertOptions = new ConvertProcessOptions
            {
                UseDetailedConversion = useDetailedConversion,
                OpenAfterConversion = (!silentMode) & openAfterConversion,
                FilterWarehouse = filterWarehouse,
                FullConversion = fullConversion,
                SilentConversion = silentMode,
                AdditionalSourceProcesses = additionalSourceProcesses,
                AllowNullSourceProcess = allowNullSourceProcess,
                UseReceivingSession = useReceivingSession,
                IsProgressBilling = isProgressBilling,
                IncomingInquiryConversionMode = incomingInquiryConversionMode,
                DeltaMinutesForTargetProcess = deltaMinutesForNewProcess
            };

            // The target process comes back through the out parameter, and the returned bool is
            // the controller's own result.
            return ProcessUIController.ConvertProcess(owner, dataCollection, source, targetVariation, out targetProcess, convertOptions);
        }

        #endregion Local Functionality

        #region TokenCreateLackOfQuantityRentalProcess_CanExecute

        /// <summary>
        /// Resolves the command parameter and delegates to the public overload.
        /// </summary>
        private static void LackQuantitiesCreateNewRentalProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            LackQuantitiesCreateNewRentalProcess_CanExecute(sender, e, data);
        }

        public static void LackQuantitiesCreateNewRentalProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            // Needs the PROCESS/CREATE right and exactly one selected process that is a rental
            // confirmation. For example, a single rental offer fails on the variation test.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                           data.Count() == 1 &&
                           data.FirstOrDefault().ProcessType == ProcessType.RentalProcess &&
                           data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation &&
                           !(data.FirstOrDefault().ProcessType == ProcessType.AbsenceProcess);

            // The rights result is ANDed with the context check and then handed to
            // CanExecuteGeneral together with the data.
            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data.FirstOrDefault());
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute && contextualActive);
        }

        #endregion TokenCreateLackOfQuantityRentalProcess_CanExecute

        #region TokenCreateLackOfQuantityRentalProcess_Executed

        private static void LackQuantitiesCreateNewRentalProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                LackQuantitiesCreateNewRentalProcess_Executed(sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public static void LackQuantitiesCreateNewRentalProcess_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process pCreated = null;
                bool created = false;

                // A selection other than exactly one process skips creation, so the callback
                // reports null and false.
                if (data != null && data.Count() == 1)
                {
                    var process = data.FirstOrDefault();

                    // Opening is turned off here because this handler opens the new process itself
                    // further down, after checking and exporting it.
                    ConvertProcessOptions convertProcessOptions = new ConvertProcessOptions();
                    convertProcessOptions.OpenAfterConversion = false;
                    convertProcessOptions.UseReceivingSession = false;

                    pCreated = ProcessUIController.CreateLackOfQuantityRentalProcess(GetOwner(sender), DataCollection.CurrentInstance, process, convertProcessOptions);

                    // The dashboard grid is refreshed after the attempt, whether or not a process
                    // was actually created.
                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Dashboard);

                    // The process is exported and opened, and counted as created, only when the
                    // controller returned one that is also present in the current DataCollection's
                    // Processes.
                    if (pCreated != null && DataCollection.CurrentInstance.Processes.Contains(pCreated))
                    {
                        ProcessUIController.ExportProcessToTarget(GetOwner(sender), DataCollection.CurrentInstance, pCreated);

                        var processInstance = Di.Get<IProcessHandlerManager>().OpenProcess(GetMainWindow(), DataCollection.CurrentInstance, pCreated);
                        created = true;
                    }
                }

                // Reports the outcome with LackQuantitiesCreateNewRentalProcess as the command
                // reference.
                ProcessCreatedCallBack(LackQuantitiesCreateNewRentalProcess, sender, pCreated, created);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // The splash screen is stopped without forcing, although this path never shows one
                // itself.
                SplashScreenFactory.StopSplashScreen(force: false);
            }
        }

        #endregion TokenCreateLackOfQuantityRentalProcess_Executed

        #region TokenCreateLackOfQuantitySellingProcess_CanExecute

        private static void LackQuantitiesCreateNewSellingProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            LackQuantitiesCreateNewSellingProcess_CanExecute(sender, e, data);
        }

        /// <summary>
        /// Same gate as the rental variant, plus an explicit null check on data. The source must
        /// still be a single rental confirmation, and only the kind of process created from it
        /// differs.
        /// </summary>
        public static void LackQuantitiesCreateNewSellingProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                           data != null &&
                           data.Count() == 1 &&
                           data.FirstOrDefault().ProcessType == ProcessType.RentalProcess &&
                           data.FirstOrDefault().ProcessVariation == ProcessVariation.Confirmation &&
                           !(data.FirstOrDefault().ProcessType == ProcessType.AbsenceProcess);

            // The null-conditional access keeps a null selection from throwing before
            // CanExecuteGeneral decides.
            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data?.FirstOrDefault());
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute && contextualActive);
        }

        #endregion TokenCreateLackOfQuantitySellingProcess_CanExecute

        #region TokenCreateLackOfQuantitySellingProcess_Executed

        private static void LackQuantitiesCreateNewSellingProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                LackQuantitiesCreateNewSellingProcess_Executed(sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public static void LackQuantitiesCreateNewSellingProcess_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                Process pCreated = null;
                bool created = false;

                if (data != null && data.Count() == 1)
                {
                    var process = data.FirstOrDefault();

                    ConvertProcessOptions convertProcessOptions = new ConvertProcessOptions();
                    convertProcessOptions.OpenAfterConversion = false;
                    convertProcessOptions.UseReceivingSession = false;

                    // The selling process is created from the selected rental confirmation through
                    // its own controller call.
                    pCreated = ProcessUIController.CreateLackOfQuantitySellingProcess(GetOwner(sender), DataCollection.CurrentInstance, process);

                    // Refreshed unconditionally, as in the rental variant.
                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Dashboard);

                    // Unlike the rental variant, the new process is opened without being exported
                    // first. It still counts as created only when it is present in the current
                    // Processes.
                    if (pCreated != null && DataCollection.CurrentInstance.Processes.Contains(pCreated))
                    {
                        var processInstance = Di.Get<IProcessHandlerManager>().OpenProcess(GetMainWindow(), DataCollection.CurrentInstance, pCreated);
                        created = true;
                    }
                }

                // Reports the outcome with LackQuantitiesCreateNewSellingProcess as the command
                // reference.
                ProcessCreatedCallBack(LackQuantitiesCreateNewSellingProcess, sender, pCreated, created);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Stops the splash screen without forcing, matching the rental variant.
                SplashScreenFactory.StopSplashScreen(force: false);
            }
        }

        #endregion TokenCreateLackOfQuantitySellingProcess_Executed

        #region TokenShowFollowUps

        private static void ShowFollowUps_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Process> data = GetData<Process>(e.Parameter);
            ShowFollowUps_CanExecute(sender, e, data);
        }

        public static void ShowFollowUps_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Process> data)
        {
            Process process = data?.FirstOrDefault();
            // The count test runs before any member of process is read, so a null or empty
            // selection yields false without dereferencing the null process. Requires the
            // PROCESS/CREATE right and a single rental confirmation.
            e.CanExecute = data != null && data.Count() == 1 &&
                           UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") &&
                           process.ProcessVariation == ProcessVariation.Confirmation &&
                           process.ProcessType == ProcessType.RentalProcess;

            // Combined with the context check and passed to CanExecuteGeneral for the final
            // result.
            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data?.FirstOrDefault());
            e.CanExecute = CanExecuteGeneral(data, e.CanExecute && contextualActive);
        }

        private static void ShowFollowUps_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Process> data = GetData<Process>(e.Parameter);
                ShowFollowUps_Executed(sender, e, data);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public static void ShowFollowUps_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Process> data)
        {
            try
            {
                bool updateModel = false;

                // Only a single selected process opens the follow-up overview. Otherwise the
                // method goes straight to the callback.
                if (data != null && data.Count() == 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    var process = data.FirstOrDefault();

                    // The dialog's owner comes from the sender, and AugmentForm fills the form for
                    // this process before the modal ShowDialog call blocks.
                    var followUpOverviewHandler = new FollowUpOverviewHandler(DataCollection.CurrentInstance) { Owner = GetOwner(sender) };
                    followUpOverviewHandler.AugmentForm(process);
                    followUpOverviewHandler.ShowDialog();
                }

                // updateModel is never set to true in this method, so the callback is always told
                // that nothing was created or needs updating.
                ProcessCreatedCallBack(ShowFollowUps, sender, null, updateModel);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Stops the loading indicator once the modal dialog has closed, or after a logged
                // exception.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion TokenShowFollowUps

        #region TokenExportProcessToSEPA

        /// <summary>
        /// Bridges the routed-command event to the bool-returning check, so the same rule can be
        /// tested without event arguments.
        /// </summary>
        public static void SEPAExportCreditTransfer_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        IEnumerable<Process> data = GetData<Process>(e.Parameter);
            e.CanExecute = SEPAExportCreditTransfer_CanExecute(data);
        }

        /// <summary>
        /// Same bridge for the direct-debit check.
        /// </summary>
        public static void SEPAExportDirectDebit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        IEnumerable<Process> data = GetData<Process>(e.Parameter);
            e.CanExecute = SEPAExportDirectDebit_CanExecute(data);
        }

        /// <summary>
        /// Enabled when every selected process is an IncomingInvoice, the user holds the EXPORT
        /// right in the Process container, and the context check passes. The context check runs
        /// before the null test but is null-safe through the ?. operator. An empty non-null
        /// selection passes the All test.
        /// </summary>
        public static bool SEPAExportCreditTransfer_CanExecute(IEnumerable<Process> data)
        {
            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data?.FirstOrDefault());
            return data != null &&
                               data.All(p => p.ProcessVariation == ProcessVariation.IncomingInvoice) &&
                               UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EXPORT") && contextualActive;
        }

        /// <summary>
        /// Mirrors the credit-transfer rule, except that every selected process must be an outgoing
        /// Invoice. For example, one Invoice plus one IncomingInvoice fails both SEPA checks.
        /// </summary>
        public static bool SEPAExportDirectDebit_CanExecute(IEnumerable<Process> data)
        {
            var contextualActive = ContextConfirmationRevisionCanBeFurtherHandled(data?.FirstOrDefault());
            return data != null &&
                               data.All(p => p.ProcessVariation == ProcessVariation.Invoice) &&
                               UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EXPORT") && contextualActive;
        }

        #endregion TokenExportProcessToSEPA
    }
}
