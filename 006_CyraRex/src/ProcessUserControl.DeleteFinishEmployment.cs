/*
 * Handles ribbon commands of the process list: deleting the selected processes, opening the
 * employment overview, and archiving ("finishing") the selected processes. Deletion and archiving
 * both read `_selectedItems`, ask the user to confirm through `PopupControls`, persist each
 * changed object through `StoringProcessor.HandleStorable`, and redraw the grid at the end.
 * Archiving runs in stages: it filters out unpaid invoices, can widen the selection to other
 * processes that share a root hashcode, asks for cancellation details on offers, archives, and
 * then offers to release mass-article reservations. Exceptions in every handler are logged and not
 * rethrown, so anything stored before a failure stays stored.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Handler;
using CyraRex.Ribbon;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using IxriNo.DataWarehouse;
#pragma warning restore CS1591

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        #region "Executed Events"
        /// <summary>
        /// deletes Process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandDeleteProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless the ribbon's delete button is enabled and at least one
                // item is selected, so an invoked command cannot bypass the button state.
                if (Ribbon.DeleteButton.IsEnabled && _selectedItems != null && _selectedItems.Count > 0)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Process.DisplayName) == MessageBoxResult.OK)
                    {
                        // Root hashcodes are collected during the loop so that each affected
                        // process tree can be reloaded and recalculated after all deletions are
                        // finished.
                        var allRootHashcodes = new List<string>();
                        var selectedHashcodes = new List<string>();
                        // Mass articles are gathered across all selected processes; AddUnique
                        // keeps each ArticleSummary only once, even when several processes use it.
                        var massArticles = new List<ArticleSummary>();
                        foreach (Process process in _selectedItems)
                        {
                            allRootHashcodes.Add(process.RootProcessHashcode);
                            selectedHashcodes.Add(process.Hashcode);

                            // The history entry is written first, while the process is still
                            // complete and not yet flagged as deleted.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Process, process);

                            // The process is loaded with this flag set and then augmented, so that
                            // `Positions` and their `ArticleSummary` values are available for the
                            // mass-article scan below.
                            process.Load(false, true, false, false, false, false, false, false, false, false, true);
                            process.AugmentAll(_dataCollection, null);
                            foreach (Position position in process.Positions.Where(pos => pos.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle))
                            {
                                massArticles.AddUnique(position.ArticleSummary);
                            }

                            //Berlöscht temporäre Artikel im Angebot
                            if (process.ProcessVariation == ProcessVariation.Order)
                            {
                                // Only orders have their temporary articles removed; other
                                // variations skip this step.
                                ProcessController.DeleteTemporaryArticlesForProcess(_dataCollection, process);
                            }

                            ProcessUIController.CancelRentalInformation(_owner, _dataCollection, process);

                            // Entferne Liefer- und Retourbereitschaftsstatus
                            ArticleDeliveryController.RemoveArticleDeliveryStatusHelperForProcess(_dataCollection, process, true);
                            // Delivery and serial delivery status helpers are removed before the
                            // process is flagged deleted, while they can still be found through
                            // it.
                            ProcessUIController.RemoveSerialDeliveryStatusHelperForProcess(_dataCollection, process);

                            ProcessController.HandleLastRevisionFlag(_dataCollection, process);

                            //Archiv löschen
                            if (process.CounterProcess != null)
                            {
                                // The counter process is deleted the same way as the main process:
                                // flagged, taken out of the in-memory collection, then stored.
                                process.CounterProcess.IsDeleted = true;
                                _dataCollection.Processes.Remove(process.CounterProcess);
                                StoringProcessor.HandleStorable(process.CounterProcess);
                            }

                            // The deleted flag is set before the connected-position recalculation
                            // and the storing call, so both see the process as deleted.
                            process.IsDeleted = true;

                            if (process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Inquiry))
                            {
                                // For orders and inquiries, the base process values are
                                // recalculated from connected positions, which now treat this
                                // process as deleted.
                                ProcessController.CalculateAndUpdateBaseProcessValuesByChangedConnectedPositions(process);
                            }
                            ProcessUIController.DeleteProcessFromCalendars(_owner, _dataCollection, process);
                            _dataCollection.Processes.Remove(process);
                            // The process is removed from the in-memory collection before it is
                            // stored, so later lookups in `_dataCollection.Processes` no longer
                            // find it.
                            StoringProcessor.HandleStorable(process);

                            // Coming quantities are recalculated after the process is gone. The
                            // loop covers every mass article collected so far, so an article from
                            // an earlier process is recalculated and stored again on each later
                            // iteration.
                            foreach (ArticleSummary articleSummary in massArticles)
                            {
                                articleSummary.CalculatedComingQuantity();
                                StoringProcessor.HandleStorable(articleSummary);
                            }

                            if (!String.IsNullOrEmpty(process.ConfirmationRevisionHashcode))
                            {
                                // Confirmation revision handling runs only when the process
                                // carries a confirmation revision hashcode.
                                ProcessController.HandleConfirmationRevisionDeletion(_dataCollection, process);
                            }
                        }

                        // This loop runs once per deleted process, so two selected processes with
                        // the same root lead to two identical reloads of that root.
                        foreach (var rootProcessHashcode in allRootHashcodes)
                        {
                            // The hashcode is embedded in a quoted SQL literal; backslashes are
                            // doubled and single quotes are doubled, so a value like a'b becomes
                            // a''b. Only rows not marked deleted are requested, and the selected
                            // hashcodes are passed along.
                            _dataCollection.AppendProcesses($" `RootProcessHashcode`='{rootProcessHashcode?.Replace("\\", "\\\\").Replace("'", "''")}' AND `Deleted`='0'", selectedHashcodes);
                            Process rootProcess;
                            if (!String.IsNullOrEmpty(rootProcessHashcode))
                            {
                                int totalCount;
                                // The filter is restricted to this single root hashcode;
                                // `totalCount` is not read afterwards. An empty or null root skips
                                // the filter.
                                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { rootProcessHashcode }, null, null, null, out totalCount);
                            }
                            // With a null root hashcode, this picks the first process whose root
                            // hashcode is also null, or null if there is none. That value is then
                            // passed to the progress reset.
                            rootProcess = _dataCollection.Processes.FirstOrDefault(pr => pr.RootProcessHashcode == rootProcessHashcode);
                            StoringProcessor.ResetProcessProgressPrecalculated(_dataCollection, rootProcess);
                        }

                        // The dashboard tab is refreshed as well, because it shows data derived
                        // from processes.
                        TabManager.Instance(_owner, _threadUtilities, _dataCollection).RefreshDataGrid(TabManagerTabs.Dashboard);
                        // Redraws this control's own grid after all deletions and root
                        // recalculations are done.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged; processes already stored earlier in the loop stay
                // deleted.
                exception.Log();
            }
        }

        /// <summary>
        /// shows employment for all processes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandShowEmploymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The splash screen is started before the overview is built, and the finally block
                // stops it even when construction throws.
                SplashScreenFactory.ShowSplashScreen();
                new EmploymentOverviewHandler(_dataCollection) { Owner = _owner }.Show();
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
        /// shows employment for selected process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandShowEmploymentForProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                // If the selected item is not a `Process`, the `as` cast yields null, and that
                // null is passed to the handler unchanged.
                var selectedProcess = _selectedItem as Process;
                new EmploymentOverviewHandler(_dataCollection, selectedProcess) { Owner = _owner }.Show();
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
        /// archive process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandFinishProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // `isSuccessfull` and `error` are evaluated after the finally block, so the
            // information dialog appears only after the splash screen has been stopped.
            bool isSuccessfull = true;
            string error = string.Empty;
            try
            {
                if (Ribbon.FinishButton.IsEnabled && _selectedItems != null && _selectedItems.Count > 0)
                {
                    // The selection is cast to `Process` before the dialog result is checked; a
                    // non-Process item makes `Cast` throw, which lands in the catch block.
                    var messageBoxResult = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader"));
                    var selectedProcesses = _selectedItems.Cast<Process>().ToList();

                    if (messageBoxResult == MessageBoxResult.OK)
                    {
                        //anzahl der ausgewählten Rechnungen, die noch nicht vollständig bezahlt wurden ermitteln
                        if (selectedProcesses.Any(p => p.ProcessVariation == ProcessVariation.Invoice))
                        {
                            // Only invoices that are not fully paid need extra handling; every
                            // other selected process continues unchanged.
                            var unpaidInvoices = selectedProcesses.Where(pta => pta.ProcessVariation == ProcessVariation.Invoice && !pta.FullyPaid).ToList();
                            if (unpaidInvoices.Count() > 0)
                            {
                                // Users with the FORCE_ARCHIVE right decide per unpaid invoice,
                                // and answering No drops that invoice. Users without the right get
                                // one message, and all unpaid invoices are removed from the
                                // selection.
                                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE"))
                                {
                                    foreach (var process in unpaidInvoices)
                                    {
                                        if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoices"), process.Identifier), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoicesHeader")) == MessageBoxResult.No)
                                        {
                                            selectedProcesses.Remove(process);
                                        }
                                    }
                                }
                                else
                                {
                                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoicesInsufficientRights"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageMissingUserRights"));
                                    foreach (var process in unpaidInvoices)
                                    {
                                        selectedProcesses.Remove(process);
                                    }
                                }
                            }
                        }
                        // Add Appendix-Processes ...
                        if (selectedProcesses.Any(p => p.ProcessType != ProcessType.AbsenceProcess && (p.ProcessVariation == ProcessVariation.Order || p.ProcessVariation == ProcessVariation.Confirmation)))
                        {
                            // `selectedProcesses` is copied so that the loop below can iterate it
                            // while the copy grows.
                            var appendixProcessesToArchive = selectedProcesses.ToList();
                            var unpaidInvoices = new List<Process>();
                            if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveConnectedProcessesAppendix"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.Yes)
                            {

                                foreach (var process in selectedProcesses)
                                {
                                    if (process.ProcessVariation == ProcessVariation.Order || process.ProcessVariation == ProcessVariation.Confirmation)
                                    {
                                        if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                                        {
                                            int totalCount;
                                            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { process.RootProcessHashcode }, null, null, null, out totalCount);
                                        }
                                        // Collects every non-archived process with the same
                                        // non-empty root hashcode, including the selected one
                                        // itself.
                                        var allProcessesOfRoot = _dataCollection.Processes.Where(p => !p.IsArchived && !string.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList();
                                        foreach (var processToAddForProcess in allProcessesOfRoot)
                                        {
                                            // Processes already in the list, matched by hashcode,
                                            // are skipped, so each process is added only once.
                                            // Example: selecting an order with root R, where R
                                            // also has an unarchived confirmation and an unpaid
                                            // invoice; a user with the right who answers No for
                                            // the invoice ends with the order and the
                                            // confirmation.
                                            if (appendixProcessesToArchive.Count(ap => ap.Hashcode == processToAddForProcess.Hashcode) == 0)
                                            {
                                                if (processToAddForProcess.ProcessVariation == ProcessVariation.Invoice && !processToAddForProcess.FullyPaid)
                                                {
                                                    // Unpaid invoices of the root follow the same rule
                                                    // as in the first pass: a per-invoice question with
                                                    // the right, or a message and exclusion without it.
                                                    // The message appears once per such invoice.
                                                    if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE"))
                                                    {
                                                        if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoices"), processToAddForProcess.Identifier), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoicesHeader")) == MessageBoxResult.Yes)
                                                        {
                                                            appendixProcessesToArchive.Add(processToAddForProcess);
                                                        }
                                                        else
                                                        {
                                                            unpaidInvoices.Add(processToAddForProcess);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveInvoicesInsufficientRights"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageMissingUserRights"));
                                                        unpaidInvoices.Add(processToAddForProcess);
                                                    }
                                                }
                                                else
                                                {
                                                    appendixProcessesToArchive.Add(processToAddForProcess);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Every invoice that was declined or refused is taken out of the
                                // widened list, so none of them is archived.
                                unpaidInvoices.ForEach(p => appendixProcessesToArchive.Remove(p));

                                // The widened list replaces the selection only when the user
                                // answered Yes; otherwise the selection stays as filtered above.
                                selectedProcesses.Clear();
                                selectedProcesses.AddRange(appendixProcessesToArchive);
                            }
                        }

                        foreach (var process in selectedProcesses.Where(p => p.ProcessVariation == ProcessVariation.Offer))
                        {
                            // The cancellation dialog is shown only for offers when the setting is
                            // on, the offer is its last revision, it has no root hashcode, and at
                            // least one cancellation reason exists. Each dialog is modal and runs
                            // before any archiving.
                            if (_dataCollection.IxriNoSettings.CancellationReasonOffer && process.IsLastRevision && process.RootProcessHashcode == null && _dataCollection.CancellationReasons.Count > 0)
                            {
                                var handler = new CancellationDetailsHandler(_dataCollection) { Owner = _owner };
                                handler.AugmentForm(process);
                                handler.ShowDialog();
                            }
                        }

                        // The splash screen starts only after all dialogs so far have been
                        // answered; it is stopped in the finally block.
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArchive"));
                        foreach (var process in selectedProcesses)
                        {
                            var withDeliveries = false;
                            // The FORCE_ARCHIVE right short-circuits the check, so
                            // `ArchiveOfProcessIsPossible` is not called and `withDeliveries`
                            // stays false. Otherwise that check decides whether to archive,
                            // whether deliveries are included, and it writes `error`.
                            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_ARCHIVE") ||
                                ProcessController.ArchiveOfProcessIsPossible(_dataCollection, process, ref error, out withDeliveries))
                            {
                                ProcessController.ArchiveProcess(_dataCollection, process, withDeliveries);
                            }
                            else
                            {
                                // A refused process is skipped and the loop continues; `error`
                                // keeps whatever message the last refused check wrote.
                                isSuccessfull = false;
                            }

                        }
                        // This runs as a second pass, after every archive call, over the same
                        // list, including processes that could not be archived.
                        foreach (var process in selectedProcesses)
                        {
                            List<ArticleSummary> massArticles = new List<ArticleSummary>();
                            // Reloads the whole process after archiving, so the mass article
                            // list reflects current storage places.
                            process.Load();
                            // Picks the mass articles of the process's positions that have at
                            // least one storage place still reserved for this process. When
                            // `Positions` is null, the list stays empty.
                            if (process.Positions != null) massArticles = process.Positions.Select(s => s.ArticleSummary).Where(w => w != null && w.ManagementType == ArticleManagementType.MassArticle).Where(p => p.WarehouseStoragePlaces.Any(c => c.ProcessHashcode == process.Hashcode)).ToList();
                            if (massArticles != null && massArticles.Count > 0)
                            {
                                // The question is asked once per process that has such
                                // reservations, not once per article.
                                var messageBoxEndResult = PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupEndMassArticleReservation"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineTransactionRelatedStocks"));
                                if (messageBoxEndResult == MessageBoxResult.Yes)
                                {
                                    foreach (var massArticle in massArticles)
                                    {
                                        bool refresh = false;
                                        foreach (var storagePlace in massArticle.WarehouseStoragePlaces)
                                        {
                                            if (storagePlace.ProcessHashcode == process.Hashcode)
                                            {
                                                // Releasing a reservation clears both the hashcode
                                                // and the object reference and flags the storage
                                                // place as changed.
                                                storagePlace.ProcessHashcode = null;
                                                storagePlace.Process = null;
                                                storagePlace.HasChanged = true;
                                                refresh = true;
                                            }
                                            // Once a matching storage place has been found, the
                                            // article is flagged changed and handed to
                                            // `StoringProcessor`. This happens on that iteration
                                            // and on every later storage place in the loop.
                                            if (refresh)
                                            {
                                                massArticle.HasChanged = true;
                                                StoringProcessor.HandleStorable(massArticle);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Redraws this control's grid only after archiving and reservation release
                        // are both finished.
                        ReRenderDataGrid(false);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs on success, on a caught exception, and when the user cancels after the
                // splash screen was started.
                SplashScreenFactory.StopSplashScreen(false);
            }

            if (!isSuccessfull)
            {
                // Shown once, after the splash screen has closed, when any process was refused,
                // with the last error message written by the check.
                PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, error, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotAllProcessesArchivedHeadline"));
            }
        }
        #endregion
    }
}
