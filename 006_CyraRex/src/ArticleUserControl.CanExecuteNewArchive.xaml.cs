/*
 * Supplies the CanExecute handlers for the article commands, plus the Executed handlers that
 * create new articles of each type and archive the selected ones. Most CanExecute handlers combine
 * checks on DataGridArticle's selection (count, item type, temporary/archived/external flags) with
 * UserRightsController.ProoveUserRight. That call checks the current user's CombinedRightsBitMask
 * against a module name and a right name. Most "new" handlers open a modal dialog owned by _owner,
 * and all but the stockless and service ones first check that their ribbon button is enabled. The
 * static Open* helpers build, show and return that dialog, so callers can read its state after it
 * closes. Archiving confirms first, asks for a reason, splits the selection into summaries and
 * instances, persists the changes and re-renders the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace CyraRex
{
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        #region Command-methods

        #region CanDo

        /// <summary>
        /// Depends only on the CREATE right for ARTICLE, so the command stays available with an
        /// empty selection.
        /// </summary>
        private void CanCreateArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }
        private void CanArchiveArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // OfType filters each kind separately. Selected instances must be neither temporary
            // nor archived, and selected summaries must not be archived. Items of any other type
            // are not checked by these clauses. For example, two selected instances where one is
            // already archived disable the command.
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && DataGridArticle.SelectedItems.OfType<ArticleInstance>().All(a => !a.IsTemporary && !a.IsArchived) && DataGridArticle.SelectedItems.OfType<ArticleSummary>().All(a => !a.IsArchived) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "ARCHIVE");
        }
        private void CanUnarchiveArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirror of CanArchiveArticle: every selected instance and summary must already be
            // archived, instances must not be temporary, and the right checked is UNARCHIVE.
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && DataGridArticle.SelectedItems.OfType<ArticleInstance>().All(a => !a.IsTemporary && a.IsArchived) && DataGridArticle.SelectedItems.OfType<ArticleSummary>().All(a => a.IsArchived) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "UNARCHIVE");
        }
        /// <summary>
        /// Not tied to the selection; only the CHANGE_STOCK right decides.
        /// </summary>
        private void CanFreeConvertArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHANGE_STOCK");
        }
        private void CanConvertArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts as false, so a summary row or an empty selection leaves the command disabled.
            e.CanExecute = false;
            if (DataGridArticle.SelectedItem is ArticleInstance)
            {
                var articleinstance = (ArticleInstance)DataGridArticle.SelectedItem;
                // Needs the unsummarized view, exactly one selected, non-archived instance, and at
                // least one target type offered by its summary. The right checked is CREATE for
                // ARTICLE, not EDIT.
                e.CanExecute = !SummarizeArticles && DataGridArticle.SelectedItems.Count == 1 && !articleinstance.IsArchived && articleinstance.Summary.GetPossibleArticleTypesForConversion().Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
            }
        }
        private void CanMakeOwnArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // The as-cast yields null for summary rows; the null test comes before IsTemporary and
            // IsExternal in the && chain, so those are never read on null.
            var articleinstance = DataGridArticle.SelectedItem as ArticleInstance;
            // Only a single, non-temporary instance flagged IsExternal qualifies, and only in the
            // unsummarized view with the EDIT right.
            e.CanExecute = !SummarizeArticles && DataGridArticle.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT") && articleinstance != null && !articleinstance.IsTemporary && articleinstance.IsExternal;
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Accepts exactly one selected row of any kind, instance or summary, given the EDIT
            // right.
            e.CanExecute = DataGridArticle.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        private void CanOpenArticleMultiEditor(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reads the ribbon's summarize checkbox directly rather than SummarizeArticles; a null
            // IsChecked counts as unchecked, so the multi editor is offered only in the summarized
            // view.
            e.CanExecute = DataGridArticle.SelectedItems.Count >= 1 && (this.Ribbon.CheckBoxFilterSummarizeArticle.IsChecked ?? false) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        private void CanStartDeviceCheck(object sender, CanExecuteRoutedEventArgs e)
        {
            // The is-check comes before the three casts, so short-circuiting keeps them from
            // throwing on a summary row. The summary must be a regular rental article with at
            // least one device check template, and the right is CREATE under
            // UserRightContainer.DeviceCheckProtocol instead of ARTICLE.
            e.CanExecute = DataGridArticle.SelectedItems.Count == 1 && !SummarizeArticles && DataGridArticle.SelectedItem is ArticleInstance && ((ArticleInstance)DataGridArticle.SelectedItem).Summary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental && ((ArticleInstance)DataGridArticle.SelectedItem).Summary.ArticleVariation == IxriNo.DataWarehouse.Models.Enum.ArticleVariation.Regular && ((ArticleInstance)DataGridArticle.SelectedItem).Summary.ArticleSummaryDeviceCheckTemplates.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "CREATE");
        }

        private void CanTransferArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "TRANSFER");
        }

        /// <summary>
        /// Same condition and right as CanTransferArticle.
        /// </summary>
        private void CanTransferProcessArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "TRANSFER");
        }

        private void CanCopyArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }

        private void CanDuplicateToContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only selected summaries are type-checked, and each must be Selling, Rental or
            // Consumable. Selected instances pass this clause unchecked.
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE") && DataGridArticle.SelectedItems.OfType<ArticleSummary>().All(a => a?.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Selling || a?.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Rental || a?.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Consumable);
        }

        private void CanCreateNewContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE"); ;
        }

        private void CanDeleteArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "DELETE");
        }

        private void CanExportArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticle.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EXPORT");
        }

        private void CanReadArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ");
        }
        /// <summary>
        /// Checks the CREATE right of the PROCESS module, not ARTICLE.
        /// </summary>
        private void CanShowOrderProposals(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }
        private void CanSetNextCheckupDate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on the view mode; no selection or rights check.
            e.CanExecute = !SummarizeArticles;
        }
        private void CanEditSortingNumber(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs exactly one selected row; no rights check.
            e.CanExecute = DataGridArticle.SelectedItems.Count == 1;
        }

        #endregion CanDo

        #region New

        private void NewRentalArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Does nothing unless the ribbon's New button is enabled, so the ribbon state also
                // gates this command.
                if (this.Ribbon.NewButton.IsEnabled)
                {
                    ArticleRentalChooseInstanceMultiHandler articleFullMultiHandler = new ArticleRentalChooseInstanceMultiHandler(_dataCollection) { Owner = _owner };
                    articleFullMultiHandler.ShowDialog();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandNewSellingArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.NewButton.NewSellingArticleButton.IsEnabled)
                {
                    // The article type is looked up by its key; the dialog blocks until closed,
                    // and its result is not used here.
                    new ArticleSellingFullMultiHandler(_dataCollection, ArticleType.GetType("SELLING")) { Owner = _owner }.ShowDialog();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Creates the selling/consumable dialog, preselects the material group matching
        /// selectedGroup, and shows it modally. Returns null if construction threw, otherwise the
        /// closed handler so callers can inspect it. Exceptions are logged, not rethrown.
        /// </summary>
        public static ArticleSellingFullMultiHandler OpenNewSellingArticleFullMultiHandler(Window owner, DataCollection dataCollection, ArticleType type, ArticleGroup selectedGroup = null)
        {
            ArticleSellingFullMultiHandler handler = null;
            try
            {
                handler = new ArticleSellingFullMultiHandler(dataCollection, type);

                // Each ComboBoxItem's DataContext holds a hashcode string that is compared with
                // the group's Hashcode. There is no break, so a later match overwrites an earlier
                // one. With selectedGroup null, only items whose DataContext is null would match.
                for (int i = 0; i < handler.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.Items.Count; i++)
                {
                    // The hard casts throw InvalidCastException on a non-ComboBoxItem entry; the
                    // catch then logs it and the dialog is never shown.
                    if ((string)((ComboBoxItem)handler.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.Items[i]).DataContext == selectedGroup?.Hashcode)
                        handler.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectedIndex = i;
                }

                // Owner is assigned before ShowDialog, as the window requires it for a modal
                // child.
                handler.Owner = owner;
                handler.ShowDialog();
            }
            catch (Exception ex) { ex.Log(); }
            // After a failure this may be null or a handler that was never shown.
            return handler;
        }

        /// <summary>
        /// Same create/own/show/return pattern as the selling helper, without group preselection; a
        /// constructor failure returns null.
        /// </summary>
        public static ArticleStocklessSummaryHandler OpenNewStocklessArticleSingleHandler(Window owner, DataCollection dataCollection, ArticleType type)
        {
            ArticleStocklessSummaryHandler summarySingleHandler = null;
            try
            {
                summarySingleHandler = new ArticleStocklessSummaryHandler(dataCollection, type);
                summarySingleHandler.Owner = owner;
                summarySingleHandler.ShowDialog();
            }
            catch (Exception ex) { ex.Log(); }
            return summarySingleHandler;
        }

        /// <summary>
        /// Person is optional and passed to the dialog's constructor unchanged; a constructor
        /// failure returns null.
        /// </summary>
        public static ArticleServiceInstanceHandler OpenNewServiceArticleSingleHandler(Window owner, DataCollection dataCollection, ArticleType type, Person person = null)
        {
            ArticleServiceInstanceHandler summarySingleHandler = null;
            try
            {
                summarySingleHandler = new ArticleServiceInstanceHandler(dataCollection, type, person);
                summarySingleHandler.Owner = owner;
                summarySingleHandler.ShowDialog();
            }
            catch (Exception ex) { ex.Log(); }
            return summarySingleHandler;
        }

        private void CommandNewCrewArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.NewButton.NewCrewArticleButton.IsEnabled)
                {
                    var crewHandler = OpenNewCrewArticleSummaryHandler(_owner, _dataCollection);
                    // InfoMessage is read after the modal dialog closes and is used as a
                    // translation key; nothing is shown when it is null or empty.
                    if (!string.IsNullOrEmpty(crewHandler.InfoMessage))
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(crewHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Unlike the other Open* helpers this one has no try/catch, so exceptions reach the
        /// caller, where CommandNewCrewArticleExecuted logs them. The new summary is pre-typed as
        /// Crew.
        /// </summary>
        public static ArticleCrewSummaryHandler OpenNewCrewArticleSummaryHandler(Window owner, DataCollection dataCollection)
        {
            var handler = new ArticleCrewSummaryHandler(dataCollection, new ArticleSummary() { ArticleType = ArticleType.Crew });
            handler.Owner = owner;
            handler.ShowDialog();
            return handler;
        }

        private void CommandNewTransportArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.NewButton.NewTransportArticleButton.IsEnabled)
                {
                    var transportHandler = OpenNewTransportArticleFullHandler(_owner, _dataCollection);
                    // Same post-dialog info message handling as the crew command, using the
                    // transport handler's InfoMessage.
                    if (!string.IsNullOrEmpty(transportHandler.InfoMessage))
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(transportHandler.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Seeds the dialog with a fresh summary typed Transport; returns null if construction
        /// fails.
        /// </summary>
        public static ArticleTransportSummaryHandler OpenNewTransportArticleFullHandler(Window owner, DataCollection dataCollection)
        {
            ArticleTransportSummaryHandler summarymultiHandler = null;
            try
            {
                summarymultiHandler = new ArticleTransportSummaryHandler(dataCollection, new ArticleSummary() { ArticleType = ArticleType.Transport });
                summarymultiHandler.Owner = owner;
                summarymultiHandler.ShowDialog();
            }
            catch (Exception ex) { ex.Log(); }
            return summarymultiHandler;
        }

        private void CommandNewConsumableArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.NewButton.NewConsumableArticleButton.IsEnabled)
                {
                    // Consumables reuse the selling dialog with the CONSUMABLE type and no
                    // preselected group; the returned handler is ignored.
                    OpenNewSellingArticleFullMultiHandler(_owner, _dataCollection, ArticleType.GetType("CONSUMABLE"));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandNewFacilityArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.NewButton.NewFacilitiesArticleButton.IsEnabled)
                {
                    ArticleFacilityChooseInstanceMultiHandler articleFullMultiHandler = new ArticleFacilityChooseInstanceMultiHandler(_dataCollection) { Owner = _owner };
                    articleFullMultiHandler.ShowDialog();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandNewStocklessArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Unlike most other "new" handlers, no ribbon button state is checked before
                // opening.
                OpenNewStocklessArticleSingleHandler(_owner, _dataCollection, ArticleType.GetType("STOCKLESS"));
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void CommandNewServiceArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenNewServiceArticleSingleHandler(_owner, _dataCollection, ArticleType.GetType("SERVICE"));
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion New

        /// <summary>
        /// Archives the selected rows. It confirms first, asks for a reason, partitions the
        /// selection, and then archives either the instances or the summaries with their instances
        /// and container links. All of this happens only if the reason dialog was saved.
        /// </summary>
        private void CommandArchiveArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.ArchiveButton.IsEnabled && DataGridArticle.SelectedItems != null && DataGridArticle.SelectedItems.Count > 0)
                {
                    // Any result other than OK ends the handler without changes; finally still
                    // stops the splash screen.
                    if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                    {
                        // reason is captured by the getter/setter lambdas, so the text entered in
                        // SimpleTextHandler lands in this local.
                        string reason = "";
                        // The third lambda validates on save. It returns false and shows an error
                        // when ArchivedReason is configured as required and the text is blank.
                        var reasonHandler = new SimpleTextHandler(_dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader"), _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReason"), () => { return reason; }, s => reason = s, s =>
                        {
                            if (RequiredFieldValidationController.IsRequired(OwnerType.ArticleInstance, nameof(ArticleInstance.ArchivedReason)) && string.IsNullOrWhiteSpace(s))
                            {
                                // The colon is stripped from the translated label so the label
                                // reads cleanly inside the formatted message.
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.GetTranslation("ErrorMessageStringPropertyRequired"), _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReason").Replace(":", "")));
                                return false;
                            }
                            return true;
                        });
                        reasonHandler.Owner = _owner;
                        // Modal; the selection below is collected whether or not the dialog was
                        // saved.
                        reasonHandler.ShowDialog();

                        var articleInstances = new List<ArticleInstance>();
                        var articleSummaries = new List<ArticleSummary>();

                        for (int i = 0; i < DataGridArticle.SelectedItems.Count; i++)
                        {
                            // With SummarizeArticle configured, each selected item is hard-cast to
                            // ArticleSummary and kept when CanArchiveArticleSummary passes.
                            // Otherwise, instances that pass CanArchiveArticle are kept and others
                            // are skipped silently.
                            if (_dataCollection.Configuration.SummarizeArticle && CanArchiveArticleSummary((ArticleSummary)DataGridArticle.SelectedItems[i]))
                                articleSummaries.Add(DataGridArticle.SelectedItems[i] as ArticleSummary);
                            else if (DataGridArticle.SelectedItems[i] is ArticleInstance && CanArchiveArticle((ArticleInstance)DataGridArticle.SelectedItems[i]))
                                articleInstances.Add(DataGridArticle.SelectedItems[i] as ArticleInstance);
                        }

                        // Saved is false when the reason dialog was cancelled, and then nothing is
                        // archived.
                        if (reasonHandler.Saved)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArchive"));

                            // The instance branch wins whenever it applies. Summaries are
                            // processed only in the summarized view or when no instances were
                            // collected.
                            if (!SummarizeArticles && articleInstances.Count != 0)
                            {
                                ArticleController.ArchiveArticleInstances(articleInstances, reason);
                            }
                            else if (articleSummaries.Count != 0)
                            {
                                foreach (ArticleSummary summary in articleSummaries)
                                {
                                    // The summary is marked archived and flagged HasChanged before
                                    // storing, so the storing step sees it as modified.
                                    summary.ArchivedReason = reason;
                                    summary.IsArchived = true;
                                    summary.HasChanged = true;

                                    // Every container link where this summary is the child is
                                    // marked deleted, detached from the global list and from the
                                    // parent's list, and then stored.
                                    foreach (ContainerArticleChild cac in _dataCollection.ContainerArticleChildren.Where(cac => cac.ChildSummary?.Hashcode == summary?.Hashcode))
                                    {
                                        cac.IsDeleted = true;
                                        _dataCollection.ContainerArticleChildren.Remove(cac);
                                        cac.ParentSummary?.ContainerArticleChildren?.Remove(cac);
                                        StoringProcessor.HandleStorable(cac);
                                    }

                                    // The summary is stored after its container links.
                                    StoringProcessor.HandleStorable(summary);

                                    // Records an edit entry in the summary's history.
                                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.ArticleSummary, summary);

                                    // The summary's own instances are archived with the same
                                    // reason.
                                    ArticleController.ArchiveArticleInstances(summary.ArticleInstances, reason);
                                }
                            }

                            // Redraws the grid so the archived rows reflect their new state.
                            ReRenderDataGrid();
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // Runs on every exit path, including cancel and logged exceptions, so the splash
                // screen opened before archiving is closed.
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion
    }
}
