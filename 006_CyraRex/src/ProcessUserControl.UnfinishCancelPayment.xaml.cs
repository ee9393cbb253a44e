/*
 * Handles the process grid's ribbon commands: unarchiving, authorizing exported processes for
 * editing, cancelling, single and collective payment, exchange-rate updates, price syncing, rental
 * article transfer and order proposals. Most handlers read the shared selection fields
 * _selectedItems and _selectedItem, then either confirm with the user or open a dialog, and change
 * the processes through controllers. Afterwards they call ReRenderDataGrid so the grid shows the
 * new state. Every handler catches any exception and logs it, so no error leaves the command.
 * Handlers that show a splash screen stop it in a finally block.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex;
using CyraRex.Handler;
using CyraRex.Ribbon;
using SD = System.Drawing;
using IxriNo.Visuals;
using Ixrino.Visuals.Handler;
using System.Windows.Documents;
using System.Text.Encodings.Web;
using IxriNo.DataWarehouse.Models;
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        #region Button functions

        /// <summary>
        /// Asks for confirmation, then unarchives each selected process whose IsArchived flag is
        /// set and leaves the others untouched.
        /// </summary>
        private void CommandUnfinishProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command follows the ribbon button state. Because this return is inside the
                // try, the finally block still calls StopSplashScreen although no splash screen
                // was shown.
                if (Ribbon.FinishButton.IsEnabled == false)
                    return;

                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchive"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) ==
                        MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUnarchive"));

                        // The foreach casts each item to Process. An item of another type throws
                        // InvalidCastException, which the catch below logs, and the rest of the
                        // loop is skipped.
                        foreach (Process process in _selectedItems)
                        {
                            if (process.IsArchived)
                            {
                                ProcessController.UnarchiveProcess(_dataCollection, process);
                            }
                        }
                        // Reached only after OK, so a cancelled dialog leaves the grid as it is.
                        ReRenderDataGrid();
                    }
                }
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
        /// Clears the exported flag on selected processes after confirmation, so they can be edited
        /// again.
        /// </summary>
        private void CommandAuthorizeForEditingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupAuthorizeForEditing"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupAuthorizeForEditingHeadline")) ==
                        MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageAuthorizeProcessForEditing"));

                        foreach (Process process in _selectedItems)
                        {
                            if (process.IsExported)
                            {
                                // The property is set to false before SetIsExported is called, so
                                // that call sees the cleared value.
                                process.IsExported = false;
                                process.SetIsExported();

                                // A history entry is written only for processes that were
                                // exported. Processes that were not exported get no entry and no
                                // change.
                                HistoryHandlerController.CreateHistory(_dataCollection, "AUTHORIZEDFOREDITING", HistoryParticipatorType.Process, process);
                            }
                        }
                        ReRenderDataGrid();
                    }
                }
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

       

        private void CommandCancelProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The guard checks that the selection list is not empty, but CancelProcess
                // receives the single _selectedItem. Because of short-circuiting, CancelProcess is
                // not called when nothing is selected, and the grid re-renders only when it
                // returns true.
                if (_selectedItems != null && _selectedItems.Count > 0 && ProcessUIController.CancelProcess(_owner, _dataCollection, (Process) _selectedItem))
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs even when this method showed no splash screen, including when the selection
                // is empty.
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens the modal payment overview for the one selected process.
        /// </summary>
        private void CommandPaymentProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Returns when the ribbon's payment button is disabled or no single item is
                // selected.
                if (Ribbon.PaymentButton.IsEnabled == false || _selectedItem == null)
                    return;

                Process process = (Process) _selectedItem;
                ProcessPaymentOverviewHandler processPaymentHandler = new ProcessPaymentOverviewHandler(_dataCollection, process) {Owner = _owner};
                processPaymentHandler.ShowDialog();

                // Nothing is refreshed when the dialog closes without saving.
                if (processPaymentHandler.Saved)
                {
                    // The refreshes below run only after WaitForQueue returns.
                    _dataCollection.WaitForQueue();
                    ReRenderDataGrid();
                    // Besides this grid, the book entry and resources tabs are refreshed through
                    // the shared tab manager instance.
                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.BookEntry);
                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Passes the whole selection as a list of processes to the collective payment dialog, then
        /// refreshes the same three grids as the single payment.
        /// </summary>
        private void CommandCollectivePaymentProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Process process = (Process) _selectedItem;
                CollectiveProcessPaymentHandler collectivePaymentHandler =
                    new CollectiveProcessPaymentHandler(_selectedItems.Cast<Process>().ToList()) {Owner = _owner};
                collectivePaymentHandler.ShowDialog();

                if (collectivePaymentHandler.Saved)
                {
                    _dataCollection.WaitForQueue();
                    ReRenderDataGrid();
                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.BookEntry);
                    TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandExchangeRateProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Runs without confirmation on every selected process. The grid re-renders
                // whenever this call does not throw.
                ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, _selectedItems.Cast<Process>().ToList());
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSyncPricesProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only offers, confirmations, inquiries and orders get their prices recalculated.
                // Other variations are dropped before any work starts.
                var processes = _selectedItems.Cast<Process>().ToList();
                processes = processes.Where(p => p.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation, ProcessVariation.Inquiry, ProcessVariation.Order)).ToList();
                int progress = 0;

                SplashScreenFactory.ShowSplashScreen();
                // The progress total reserves 10 units for loading positions plus one per process.
                // For example, with 5 processes the total is 15: progress jumps to 10 after
                // loading, then reaches 15 after the last process.
                SplashScreenFactory.SetProgress(progress, processes.Count + 10);

                // Positions for all filtered processes are loaded in one call before the loop, so
                // the loop works on processes that already have their positions.
                Position.LoadPositionsForProcesses(_dataCollection.Configuration, _dataCollection.Client, processes);

                progress = 10;
                SplashScreenFactory.SetProgress(progress, 0);
                foreach (Process process in processes)
                {
                    // Each process is recalculated and then passed to
                    // StoringProcessor.HandleStorable. Progress advances by one per process.
                    ProcessController.RecalculatePositionsPrice(_dataCollection, "RecalculatePositionsPrice-SyncPricesProcess", process,
                            null, null);

                    StoringProcessor.HandleStorable(process);
                    progress++;
                    SplashScreenFactory.SetProgress(progress, 0);
                }

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandTransferProcessArticlesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Runs only when exactly one process is selected. With none or several selected,
                // nothing happens.
                if (_selectedItems != null && _selectedItems.Count == 1)
                {
                    List<ArticleInstance> articles = new List<ArticleInstance>();

                    Process process = (Process) _selectedItem;
                    // The process is loaded before its Positions are read.
                    process.Load();

                    foreach (Position position in process.Positions)
                    {
                        // Skips position entries without an article and collects only articles
                        // whose summary type is Rental.
                        foreach (ArticleInstance article in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                        {
                            if (article.Summary.ArticleType == ArticleType.Rental)
                            {
                                articles.Add(article);
                            }
                        }
                    }

                    // The transfer dialog opens even when no rental articles were found, with an
                    // empty list.
                    ArticleTransferHandler transferHandler = new ArticleTransferHandler(_dataCollection, articles) {Owner = _owner};
                    transferHandler.ShowDialog();

                    if (transferHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reads the selection straight from DataGridProcesses instead of _selectedItems.
        /// </summary>
        private void CommandShowOrderProposalsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedProcesses = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
                OrderProcessHandler orderHandler = new OrderProcessHandler(_dataCollection, selectedProcesses, TabManager.GetInstantiatedTabManager())
                { Owner = _owner };
                // Show opens the window without blocking, so this grid is not re-rendered
                // afterwards.
                orderHandler.Show();
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
