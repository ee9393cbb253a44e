/*
 * Implements the article tab's command handlers for unarchiving, editing, sorting numbers, device
 * checks, transfers, conversion, scan-code assignment, making an article own, and deletion. Each
 * handler reads the grid's current selection, filters or casts it to article instances or
 * summaries, and opens a dialog or changes the objects directly, logging any exception. Handlers
 * that change data call ReRenderDataGrid afterwards, in most cases only when the dialog reports
 * that it saved. Deletion and archiving pass through confirmation helpers that ask about container
 * membership and remaining stock, and these helpers may write history entries themselves.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Handler for the Article
    /// </summary>
    public partial class ArticleUserControl : System.Windows.Controls.UserControl, INotifyPropertyChanged, ITabUserControl
    {
        #region Handler

        /// <summary>
        /// Unarchives the article
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandUnarchiveArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The handler is gated on the ribbon's Archive button being enabled and on at
                // least one selected row. Both instance rows and summary rows are unarchived here.
                if (this.Ribbon.ArchiveButton.IsEnabled && this.DataGridArticle.SelectedItems != null && this.DataGridArticle.SelectedItems.Count > 0)
                {
                    #region Unarchive
                    // Nothing changes unless the user confirms with OK. A cancel skips straight to
                    // the finally block.
                    if (PopupControls.OkCancelDialogue(this._owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchiveArticle"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                    {
                        // The splash screen stays up for the whole loop. It is closed in the
                        // finally block, which also runs on cancel or error.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
                        SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUnarchive"));

                        // SummarizeArticles decides what the grid rows are. When it is false every
                        // selected row is cast to ArticleInstance, and when it is true every row
                        // is cast to ArticleSummary.
                        if (!SummarizeArticles)
                        {
                            foreach (ArticleInstance instance in DataGridArticle.SelectedItems)
                            {
                                // Rows that are not archived are skipped. A mixed selection
                                // therefore only touches the archived rows.
                                if (instance.IsArchived)
                                {
                                    // Each instance is wrapped in a one-element list and handed to
                                    // the controller separately, once per archived row.
                                    ArticleController.UnarchiveArticleInstances(instance.SingleObjectToList());
                                }
                            }
                            
                        }
                        else
                        {
                            foreach (ArticleSummary summary in DataGridArticle.SelectedItems)
                            {
                                if (summary.IsArchived)
                                {
                                    // Summaries are unarchived in place. The flags and the cleared
                                    // reason are set before HandleStorable so that the storage
                                    // step sees the changed state and the HasChanged marker.
                                    summary.IsArchived = false;
                                    summary.ArchivedReason = null;
                                    summary.HasChanged = true;

                                    StoringProcessor.HandleStorable(summary);
                                    // An "edited" history entry is recorded for each summary after
                                    // it is stored.
                                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.ArticleSummary, summary);
                                }
                            }
                        }
                        // The grid is redrawn after all rows are processed, so every row shows its
                        // new archived state.
                        ReRenderDataGrid();
                    }
                    #endregion Unarchive
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged. Rows processed before the failure keep their changes.
                exception.Log();
            }
            finally
            {
                // Runs on every path, including when the dialog was cancelled and no splash screen
                // was shown.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Executes the edit command, to open the handler for an article instance for editing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Requires the ribbon's Edit button to be enabled. Only the single focused
                // SelectedItem is opened, not the whole selection.
                if (this.Ribbon.EditButton.IsEnabled && this.DataGridArticle.SelectedItem != null)
                {
                    // The row is passed as StorableBase. A row of another type becomes null
                    // through the as-cast.
                    ArticleHandlerManager.Instance.OpenArticle(this._owner, this._dataCollection, this.DataGridArticle.SelectedItem as StorableBase);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the edit command, to open the handler for an article summary for editing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditSummaryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // For an instance row, the editor is opened on its parent summary. Any other row
                // is opened as itself, so a summary row edits that summary.
                if (this.DataGridArticle.SelectedItem is ArticleInstance instance)
                {
                    ArticleHandlerManager.Instance.OpenArticle(this._owner, this._dataCollection, instance.Summary);
                }
                else
                {
                    ArticleHandlerManager.Instance.OpenArticle(this._owner, this._dataCollection, this.DataGridArticle.SelectedItem as StorableBase);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the edit command, to open the multi handler for an article summaries for editing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandOpenArticleMultiEditor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Gated like EditExecuted on the Edit button and a focused item. The full
                // SelectedItems list is then forwarded.
                if (this.Ribbon.EditButton.IsEnabled && this.DataGridArticle.SelectedItem != null)
                {
                    OpenMultiArticle(this._owner, this._dataCollection, this.DataGridArticle.SelectedItems);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the sorting number editor window.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandSortingnumberEditor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With nothing selected no dialog is shown.
                if (DataGridArticle.SelectedItem != null)
                {
                    var handler = new SortingNumberHandler(_dataCollection);
                    handler.Owner = _owner;

                    // if sortingnumber is for summary, augment with summary
                    if (SummarizeArticles)
                    {
                        handler.AugmentForm(DataGridArticle.SelectedItem as ArticleSummary);
                    }

                    handler.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the start check for articles command, to open the handler to pass articles to the device check.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandStartDeviceCheckExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both checks are needed. The focused item must be an instance, while the loop
                // below still filters the rest of the selection with OfType, so summary rows mixed
                // into the selection are ignored.
                if (this.DataGridArticle.SelectedItems.Count > 0 && this.DataGridArticle.SelectedItem is ArticleInstance)
                {
                    var deviceChecks = new List<DeviceCheckArticle>();
                    foreach (ArticleInstance item in this.DataGridArticle.SelectedItems.OfType<ArticleInstance>().ToList())
                    {
                        // Each check article is built from the instance together with the
                        // device-check templates defined on its summary.
                        DeviceCheckArticle checkArticle = DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, item, item.Summary.ArticleSummaryDeviceCheckTemplates);
                        deviceChecks.Add(checkArticle);
                    }
                    var deviceCheck = new DeviceCheckProtocolHandler(_dataCollection, deviceChecks)
                    {
                        Owner = _owner
                    };
                    // The protocol dialog is modal. The grid is not redrawn afterwards.
                    deviceCheck.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the transfer command, to open the handler for a cross transfer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransferExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Every selected row is cast to StorableBase. The grid is redrawn only when the
                // controller returns true.
                if (ArticleUIController.TransferArticles(this._owner, this.DataGridArticle.SelectedItems.Cast<StorableBase>().ToList()))
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the transfer command for a specific process (Pick, Pack, OnSite, Transit and DropOff), to open the handler for a cross transfer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransferProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is flattened into instances. Instance rows are added directly, and
                // summary rows contribute all of their ArticleInstances.
                List<ArticleInstance> articles = new List<ArticleInstance>();
                foreach (object o in this.DataGridArticle.SelectedItems)
                {
                    if (o is ArticleInstance ins)
                    {
                        // Stockless and Crew articles are excluded, judged by the summary's type.
                        // For example, a Crew instance is never passed to the process transfer.
                        if(!ins.Summary.ArticleType.In(ArticleType.Stockless, ArticleType.Crew))
                            articles.Add(ins);
                    }

                    if (o is ArticleSummary s)
                    {
                        if (!s.ArticleType.In(ArticleType.Stockless, ArticleType.Crew))
                            articles.AddRange(s.ArticleInstances);
                    }
                }
                // The handler is opened in Process mode with the flattened list, which may be
                // empty if every selected row was excluded.
                var handler = new ArticleTransferHandler(_dataCollection, articles, ArticleTransferHandler.TransferType.Process)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                // Only a saved transfer triggers a redraw, and a cancelled dialog leaves the grid
                // as it is.
                if (handler.Saved)
                    ReRenderDataGrid();

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void AssignScanCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Uses the focused item only. The as-cast yields null for a summary row, and that
                // null is what the handler receives.
                ArticleInstance s = this.DataGridArticle.SelectedItem as ArticleInstance;
                var handler = new ArticleScanCodeAssignmentHandler(ArticleChooseManager.Instance, s)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the convert article command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConvertExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The focused row is cast directly to ArticleSummary. Any other row type throws
                // here and ends in the catch block, so no dialog opens.
                var summaryConverter = new ConvertArticleHandler(_dataCollection, (ArticleSummary)this.DataGridArticle.SelectedItem)
                {
                    Owner = _owner
                };
                summaryConverter.ShowDialog();
                // On save the grid is rebuilt first and then the converted article is selected, so
                // the selection applies to the refreshed rows.
                if(summaryConverter.Saved)
                {
                    ReRenderDataGrid();
                    DataGridArticle.SelectedItem = summaryConverter.ConvertedArticle;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        
        /// <summary>
        /// Executes the free convert article command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FreeConvertExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var articles = new List<ArticleInstance>();
                // Builds the instance list the same way as TransferProcessExecuted. Stockless and
                // Crew rows are left out, and summaries are expanded into their instances.
                foreach (var selectedItem in this.DataGridArticle.SelectedItems)
                {
                    if (selectedItem is ArticleInstance && !(selectedItem as ArticleInstance).Summary.ArticleType.In(ArticleType.Stockless, ArticleType.Crew))
                    {
                        articles.Add((ArticleInstance)selectedItem);
                    }

                    if (selectedItem is ArticleSummary && !(selectedItem as ArticleSummary).ArticleType.In(ArticleType.Stockless, ArticleType.Crew))
                    {
                        articles.AddRange((selectedItem as ArticleSummary).ArticleInstances);
                    }
                }

                var freeConvertHandler = new ArticleConversionHandler(_dataCollection);
                // The form is augmented before it is shown, so the dialog opens with the collected
                // instances.
                freeConvertHandler.AugmentForm(articles);
                freeConvertHandler.Owner = _owner;
                freeConvertHandler.ShowDialog();
                // The grid is redrawn only when the conversion was saved.
                if (freeConvertHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executes the make own article command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MakeOwnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A Yes/No question guards the change. Any answer other than Yes leaves the
                // article untouched.
                if (PopupControls.YesNoDialogue(this._owner, this._dataCollection.Configuration, 
                    this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionMakeOwn"), 
                    this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionMakeOwnHeadline")) == MessageBoxResult.Yes)
                {
                    // Only the focused row is changed, and it must be an ArticleInstance or the
                    // cast throws into the catch block.
                    var ownArticle = (ArticleInstance)this.DataGridArticle.SelectedItem;

                    // Clearing IsExternal and setting HasChanged marks the instance as own and
                    // dirty.
                    ownArticle.IsExternal = false;
                    ownArticle.HasChanged = true;

                    // Unlike unarchiving, which calls HandleStorable, the instance is placed on
                    // the collection's Storables queue for later storing.
                    _dataCollection.Storables.Enqueue(ownArticle);
                    this.ReRenderDataGrid();
                }

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion Handler

        #region Article Extensions

        /// <summary>
        /// Opens a multi-editor for the given articles.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="selectedItems"></param>
        public static void OpenMultiArticle(Window owner, DataCollection dataCollection, System.Collections.IList selectedItems)
        {
            try
            {
                var context = new SynchronizingLogDataAccessObject(dataCollection);

                var summaries = new List<ArticleSummary>();

                // Every selected row is mapped to a summary. Summary rows are taken as they are,
                // and every other row is treated as an ArticleInstance and replaced by its
                // Summary.
                foreach (var item in selectedItems)
                {
                    // The exact type is compared with GetType, so a subclass of ArticleSummary
                    // would fall into the instance branch.
                    if (item != null && item.GetType() == typeof(ArticleSummary))
                    {
                        summaries.Add((ArticleSummary)item);
                    }
                    else
                    {
                        summaries.Add(((ArticleInstance)item).Summary);
                    }
                }

                // Several instances of one article map to the same summary, and Distinct collapses
                // them. Three selected instances of one summary therefore give a single entry.
                summaries = summaries.Distinct().ToList();

                // The multi-selection handler is opened non-modally with Show, so this method
                // returns while the window is still open.
                var handler = new ArticleMultiSelectionHandler(dataCollection, summaries)
                {
                    Owner = owner
                };
                handler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gets a handler for an article summary.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="summary"></param>
        /// <returns></returns>
        public static Window GetArticleSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            // Picks an editor window by ArticleType, and for Rental and Selling also by
            // ManagementType. The handler stays null when no branch matches.
            IStorableHandlerUserControl handler = null;
            if (summary.ArticleType == ArticleType.Rental)
            {
                // Example: a Rental summary managed as MassArticle gets the rental full multi
                // handler, while any other Rental management type gets the general summary
                // handler.
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    handler = new ArticleRentalFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    handler = new ArticleSummaryHandler(dataCollection, summary);
                }
            }
            else if (summary.ArticleType == ArticleType.Selling)
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    handler = new ArticleSellingFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    handler = new ArticleSummaryHandler(dataCollection, summary);
                }
            }
            else if (summary.ArticleType == ArticleType.Crew)
            {
                handler = new ArticleCrewSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType == ArticleType.Transport)
            {
                handler = new ArticleTransportSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType == ArticleType.Consumable)
            {
                // Consumables always use the selling full multi handler, whatever their management
                // type.
                handler = new ArticleSellingFullMultiHandler(dataCollection, summary);
            }
            else if (summary.ArticleType == ArticleType.Stockless)
            {
                handler = new ArticleStocklessSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType == ArticleType.Service)
            {
                // Service articles are edited through an instance handler on the first instance.
                // FirstOrDefault yields null when the summary has no instances.
                handler = new ArticleServiceInstanceHandler(dataCollection, summary.ArticleInstances.FirstOrDefault());
            }
            else if (summary.ArticleType == ArticleType.Facilities)
            {
                handler = new ArticleFacilitySummaryHandler(dataCollection, summary);
            }

            // The handler is returned through an as-cast. A null handler, or one that is not a
            // Window, gives null to the caller.
            return handler as Window;
        }
        #endregion Article Extensions

        /// <summary>
        /// Executes the delete command and marks the selected articles for deletion.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Requires the ribbon's Delete button to be enabled and a focused item. The loop
                // below then processes every selected row.
                if (this.Ribbon.DeleteButton.IsEnabled && this.DataGridArticle.SelectedItem != null)
                {
                    // One OK confirmation covers the whole selection. Per-row questions from the
                    // CanDelete helpers may follow.
                    if (PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.ArticleInstance.DisplayName) == MessageBoxResult.OK)
                    {
                        // History entries from all deletions are collected here and added in one
                        // call after the loop.
                        List<History> histories = new List<History>();

                        for (int i = 0; i < this.DataGridArticle.SelectedItems.Count; i++)
                        {
                            // The configuration flag is checked first. Because of the
                            // short-circuit, rows are only cast to ArticleSummary when summarizing
                            // is on, and otherwise the instance branch is tried.
                            if (_dataCollection.Configuration.SummarizeArticle && CanDeleteArticleSummary((ArticleSummary)this.DataGridArticle.SelectedItems[i]))
                            {
                                DeleteArticleSummary((ArticleSummary)this.DataGridArticle.SelectedItems[i], histories);
                            }
                            else if ((this.DataGridArticle.SelectedItems[i] is ArticleInstance) && CanDeleteArticle((ArticleInstance)this.DataGridArticle.SelectedItems[i]))
                            {
                                DeleteArticle((ArticleInstance)this.DataGridArticle.SelectedItems[i], histories);
                            }
                        }

                        // Histories are added and the grid is redrawn once, after every row has
                        // been handled.
                        HistoryHandlerController.AddHistories(_dataCollection, histories);
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Determines whether the article summary can still be deleted or not.
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        private bool CanDeleteArticleSummary(ArticleSummary summary)
        {
            #region Container
            // Looks up the containers that hold this summary, using the shared current data
            // collection.
            List<ContainerArticleChild> articleParents = ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, summary);
            // The container question and the stock question below are evaluated as separate
            // statements. Both dialogs can appear before their results are combined.
            bool inContainerPopup = ArticleInContainerPopup(articleParents, summary);
            #endregion Container

            #region Confirmation
            bool popUp = ArticleHasStockPopUpDelete(summary);
            #endregion Confirmation

            // Deletion proceeds only if both answers allow it. A No to either question keeps the
            // summary.
            return inContainerPopup && popUp;
        }

        /// <summary>
        /// Determines whether the article can still be archived or not.
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        private bool CanArchiveArticleSummary(ArticleSummary summary)
        {
            #region Container
            List<ContainerArticleChild> articleParents = ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, summary);
            bool inContainerPopup = ArticleInContainerPopup(articleParents, summary);
            #endregion Container

            #region Confirmation
            // Mirrors CanDeleteArticleSummary but uses the archive wording and the archive history
            // code for the stock question.
            bool popUp = ArticleHasStockPopUpArchive(summary);
            #endregion Confirmation

            return inContainerPopup && popUp;
        }

        /// <summary>
        /// Determines whether the article instance can still be deleted or not.
        /// </summary>
        /// <param name="article"></param>
        /// <returns></returns>
        private bool CanDeleteArticle(ArticleInstance article)
        {
            #region Container
            // Instances are only checked for container membership. There is no stock question for
            // them.
            List<ContainerArticleChild> articleParents = ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, article);
            return ArticleInContainerPopup(articleParents, article);
            #endregion Container
        }


        /// <summary>
        /// Determines whether the article instance can still be archived or not.
        /// </summary>
        /// <param name="article"></param>
        /// <returns></returns>
        private bool CanArchiveArticle(ArticleInstance article)
        {
            #region Container
            // Same container-only check as CanDeleteArticle, used for archiving instances.
            List<ContainerArticleChild> articleParents = ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, article);
            return ArticleInContainerPopup(articleParents, article);
            #endregion Container
        }

        /// <summary>
        /// Checks for the article summary if the article is containter and asks for deletion if so.
        /// </summary>
        /// <param name="articleParents"></param>
        /// <param name="article"></param>
        /// <returns>Returns true if the article can be deleted.</returns>
        private bool ArticleInContainerPopup(List<ContainerArticleChild> articleParents, ArticleSummary article)
        {
            bool answer = false;

            // A null or empty parent list means the summary is in no container, and the result is
            // true without asking.
            if (articleParents != null && articleParents.Count > 0)
            {
                // The warning text has the summary name appended on a new line. Only a Yes answer
                // allows the operation.
                if (PopupControls.YesNoDialogue(_owner, Configuration.Instance, _dataCollection.GetTranslation("ErrorArticleInContainer") + "\r\n" + article.Name, this._dataCollection.GetTranslation("TitleWarning")) == MessageBoxResult.Yes)
                {
                    answer = true;
                }
            }
            else
            {
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Checks if the article summary has stock and asks for deletion if so.
        /// </summary>
        /// <param name="summary"></param>
        /// <returns>Returns true if the article can be deleted.</returns>
        private bool ArticleHasStockPopUpDelete(ArticleSummary summary)
        {
            bool answer = false;

            // Stockless articles never hold stock, so they pass without a question.
            if (summary.ArticleType == ArticleType.Stockless)
            {
                answer = true;
            }
            else if ((summary.ManagementType == ArticleManagementType.Instance || summary.ManagementType == ArticleManagementType.MassArticle) &&
                (summary.ArticleInstances.Count != 0 || summary.Amount != 0))
            {
                string text = this._dataCollection.GetTranslation("ArticleStillHasStockText");
                // The translated text is a format string that receives the summary name as
                // argument 0.
                text = string.Format(text, summary.Name);

                string title = this._dataCollection.GetTranslation("ArticleStillHasStock");
                string confirmationPhrase = this._dataCollection.GetTranslation("ArticleStillHasStockConfirmation");
                // The three-way dialog defaults to No and passes a confirmation phrase. Only Yes
                // allows deletion, so No and Cancel both block it.
                if (PopupControls.YesNoCancelDialogue(_owner, _dataCollection.Configuration, text, title, MessageBoxResult.No, 700, confirmationPhrase) == MessageBoxResult.Yes)
                {
                    string historyDetail = this._dataCollection.GetTranslation("HistoryArticleStillHasStockDeletedDetail");
                    historyDetail += ": " + summary.Name;
                    // A DELETED_WITH_STOCK history entry is prepared for the summary. Its source
                    // name is replaced by the translated detail plus the summary name.
                    var history = HistoryHandlerController.PrepareHistory(_dataCollection, "DELETED_WITH_STOCK", HistoryParticipatorType.ArticleSummary, summary);
                    history.Source.OverrideName = historyDetail;
                    // This entry is written as soon as the user confirms, separately from the
                    // histories list in RemoveExecuted, and before the deletion itself runs.
                    HistoryHandlerController.AddHistory(_dataCollection, history, true);
                    answer = true;
                }
            }
            else
            {
                // Summaries with another management type, or with no instances and zero Amount,
                // pass without a question.
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Checks if the article summary has stock and asks for archiving if so.
        /// </summary>
        /// <param name="summary"></param>
        /// <returns>Returns true if the article can be archived.</returns>
        private bool ArticleHasStockPopUpArchive(ArticleSummary summary)
        {
            bool answer = false;

            if (summary.ArticleType == ArticleType.Stockless)
            {
                answer = true;
            }
            else if ((summary.ManagementType == ArticleManagementType.Instance || summary.ManagementType == ArticleManagementType.MassArticle) &&
                (summary.ArticleInstances.Count != 0 || summary.Amount != 0))
            {
                string text = this._dataCollection.GetTranslation("ArticleArchivedStillHasStockText");
                text = string.Format(text, summary.Name);

                string title = this._dataCollection.GetTranslation("ArticleStillHasStock");
                string confirmationPhrase = this._dataCollection.GetTranslation("ArticleArchivedStillHasStockConfirmation");
                // As with deletion, only Yes allows archiving, and No is the default answer.
                if (PopupControls.YesNoCancelDialogue(_owner, _dataCollection.Configuration, text, title, MessageBoxResult.No, 700, confirmationPhrase) == MessageBoxResult.Yes)
                {
                    string historyDetail = this._dataCollection.GetTranslation("HistoryArticleStillHasStockArchivedDetail");
                    historyDetail += ": " + summary.Name;
                    // Records ARCHIVED_WITH_STOCK immediately on confirmation, with the source
                    // name overridden by the translated archive detail and the summary name.
                    var history = HistoryHandlerController.PrepareHistory(_dataCollection, "ARCHIVED_WITH_STOCK", HistoryParticipatorType.ArticleSummary, summary);
                    history.Source.OverrideName = historyDetail;
                    HistoryHandlerController.AddHistory(_dataCollection, history, true);
                    answer = true;
                }
            }
            else
            {
                answer = true;
            }
            return answer;
        }

        /// <summary>
        /// Checks if the article is containter and asks for deletion if so.
        /// </summary>
        /// <param name="containers"></param>
        /// <param name="article"></param>
        /// <returns>Returns true if the article can be deleted.</returns>
        private bool ArticleInContainerPopup(List<ContainerArticleChild> containers, ArticleInstance article)
        {
            bool answer = false;

            // The same rule applies as in the summary overload: with no containers the answer is
            // true without a dialog.
            if (containers != null && containers.Count > 0)
            {
                // Unlike the summary overload, the warning text here does not include the
                // article's name.
                if (PopupControls.YesNoDialogue(_owner, Configuration.Instance, _dataCollection.GetTranslation("ErrorArticleInContainer"), this._dataCollection.GetTranslation("TitleWarning")) == MessageBoxResult.Yes)
                {
                    answer = true;
                }
            }
            else
            {
                answer = true;
            }
            return answer;
        }
    }
}
