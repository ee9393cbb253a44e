/*
 * Ribbon commands for the article tab: deleting, duplicating, building container articles from the
 * grid selection, and opening an employment overview. Deletion goes from a summary down to its
 * instances and to the container links that point at it. Each record is flagged IsDeleted, removed
 * from _dataCollection, passed to StoringProcessor.HandleStorable, and given a history entry in a
 * list the caller supplies. Duplication clones the selected row, stamps the current user's
 * hashcode, registers the copy and stores it, with a splash screen shown while it runs. Container
 * creation checks the selection, turns it into ContainerArticleChild entries and passes them to a
 * rental or selling handler dialog.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ArticleUserControl.xaml
    /// </summary>
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        #region Ribbon

        /// <summary>
        /// Deletes one instance. The order matters: the IsDeleted flag is set before HandleStorable
        /// runs, so the stored state carries the flag. The history entry is appended to the
        /// caller's list and not recorded here, so one caller can gather the entries of a whole
        /// cascade.
        /// </summary>
        private void DeleteArticle(ArticleInstance article, List<History> allHistory)
        {
            article.IsDeleted = true;

            _dataCollection.Remove(article);

            // Scan codes are kept in their own collection on _dataCollection, so they are removed
            // separately from the instance.
            _dataCollection.ScanCodes.Remove(article.ScanCodes);

            StoringProcessor.HandleStorable(article);

            allHistory.Add(HistoryHandlerController.PrepareHistoryDeleted(_dataCollection, HistoryParticipatorType.Article, article));
        }

        /// <summary>
        /// Deletes a summary together with everything under it. Every instance goes through
        /// DeleteArticle and adds its own history entry, so a summary with three instances adds
        /// four entries to allHistory.
        /// </summary>
        private void DeleteArticleSummary(ArticleSummary summary, List<History> allHistory)
        {
            // Iterates a ToList copy, so the loop does not walk a live collection while
            // DeleteArticle removes entries.
            foreach (ArticleInstance article in summary.ArticleInstances.ToList())
            {
                DeleteArticle(article, allHistory);
            }

            summary.IsDeleted = true;

            // Selects only the container links where this summary is the child. The links where it
            // is the parent are not touched here.
            foreach (ContainerArticleChild cac in _dataCollection.ContainerArticleChildren.Where(cac => cac.ChildSummary?.Hashcode == summary?.Hashcode))
            {
                cac.IsDeleted = true;

                _dataCollection.ContainerArticleChildren.Remove(cac);

                // Also detaches the link from its parent summary's own list. The null-conditionals
                // skip links that have no parent or no list.
                cac.ParentSummary?.ContainerArticleChildren?.Remove(cac);

                StoringProcessor.HandleStorable(cac);
            }

            // The summary itself is removed and stored last, after its instances and links have
            // been handled.
            _dataCollection.ArticleSummaries.Remove(summary);
            StoringProcessor.HandleStorable(summary);

            allHistory.Add(HistoryHandlerController.PrepareHistoryDeleted(_dataCollection, HistoryParticipatorType.Article, summary));
        }

        /// <summary>
        /// Duplicates the single focused row (SelectedItem). A summary is cloned, and for a Service
        /// summary its first instance is copied with it. An instance is cloned under a new article
        /// number and a duplication history entry is written. When nothing is focused, copying is
        /// enabled and summarize mode is on, a validation popup is shown instead.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.CopyButton.IsEnabled)
                    if (DataGridArticle.SelectedItem != null)
                    {
                        // StopSplashScreen in the finally block runs on every path, including
                        // paths where the splash was never shown or where an exception was logged.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WindowDesign_3IL);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                        if (DataGridArticle.SelectedItem is ArticleSummary summary)
                        {
                            var result = new ArticleSummary();
                            result.IsLoaded = true;

                            summary.Clone(result, true, true, true, true);

                            GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, result.ArticleType);

                            result.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                            result.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                            // Add Supplies first to keep order
                            _dataCollection.Supplies.AddUniqueRange(result.Supplies);

                            _dataCollection.AddUnique(result);

                            // For a container copy, the offset of every child summary it
                            // references is recomputed through
                            // ArticleController.CalculateArticleOffset. Links without a
                            // ChildSummary are skipped.
                            if (result.ArticleVariation == ArticleVariation.Container)
                                foreach (ContainerArticleChild cac in result.ContainerArticleChildren)
                                    if (cac.ChildSummary != null)
                                        ArticleController.CalculateArticleOffset(_dataCollection, cac.ChildSummary);

                            StoringProcessor.HandleStorable(result);

                            // The test uses the source summary's type. Only the first instance is
                            // duplicated, and a service summary with no instances gets none.
                            if (summary.ArticleType == ArticleType.Service)
                            {
                                var instance = summary.ArticleInstances.FirstOrDefault();

                                if (instance != null)
                                {
                                    var resultInstance = new ArticleInstance();
                                    resultInstance.IsLoaded = true;

                                    instance.Clone(resultInstance, true, true, true);

                                    // resultInstance.Summary here is whatever Clone assigned,
                                    // because the following lines have not yet pointed it at the
                                    // new summary.
                                    var number = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, resultInstance.Summary.ArticleType);

                                    resultInstance.ArticleNumber =
                                        number.ReserveNumber();

                                    // Links both directions, so the copy holds the instance and
                                    // the instance refers back to the copy.
                                    resultInstance.Summary = result;
                                    result.ArticleInstances.Add(resultInstance);

                                    resultInstance.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                    resultInstance.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                                    _dataCollection.AddUnique(resultInstance);

                                    StoringProcessor.HandleStorable(resultInstance);
                                }
                            }
                        }
                        else if (DataGridArticle.SelectedItem is ArticleInstance instance)
                        {
                            // Instance branch. The copy stays under the summary that Clone gives
                            // it.
                            var result = new ArticleInstance();
                            result.IsLoaded = true;

                            instance.Clone(result, true, true, true);

                            GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, result.Summary.ArticleType);
                            // ReserveNumber draws the next number from the generic number
                            // assignment for the article type. This keeps the copy from sharing
                            // the source's article number.
                            result.ArticleNumber = genericNumber.ReserveNumber();

                            result.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                            result.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                            _dataCollection.AddUnique(result);

                            StoringProcessor.HandleStorable(result);

                            // The history entry is recorded against the source and the copy under
                            // the ArticleInstance participator type.
                            HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ArticleInstance, instance, result);
                        }

                        // Refreshes the grid so that the new row appears.
                        ReRenderDataGrid();
                    }
                    else if (this.Ribbon.CopyButton.IsEnabled && _dataCollection.Configuration.SummarizeArticle)
                        if (DataGridArticle.SelectedItems != null)
                            PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageUnableToCopySummary"));
#pragma warning disable CS0168 // Variable is declared but never used
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        /// <summary>
        /// Only works in instance mode, when SummarizeArticle is false. Every selected row is cast
        /// to ArticleInstance, so any other item type throws, and the catch logs it. Each item gets
        /// a new instance with its own reserved number, which is registered, then filled by Clone,
        /// queued, and recorded in history.
        /// </summary>
        private void DuplicateToContainerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection.Configuration.SummarizeArticle is false && DataGridArticle.SelectedItems != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WindowDesign_3IL);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    for (int i = 0; i < DataGridArticle.SelectedItems.Count; i++)
                    {
                        // Indexes SelectedItems instead of enumerating it, so that each row is
                        // read by position.
                        ArticleInstance instance = (ArticleInstance)DataGridArticle.SelectedItems[i];

                        ArticleInstance result = null;

                        result = new ArticleInstance();
                        result.IsLoaded = true;

                        // Marks the record as new and unchanged until it is enqueued for storing
                        // further down.
                        result.IsStored = false;
                        result.HasChanged = false;

                        // result is brand new here, and Summary is only set later by
                        // Clone. So result.Summary must already be non-null on a
                        // fresh ArticleInstance, or this line throws.
                        GenericNumber genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, result.Summary.ArticleType);
                        result.ArticleNumber = genericNumber.ReserveNumber();

                        result.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        result.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                        // The summary's supplies are registered before the instance, following the
                        // same order as the summary branch of DuplicateExecuted.
                        _dataCollection.Supplies.AddUniqueRange(result.Summary.Supplies);

                        _dataCollection.AddUnique(result);

                        // This copies the data of the source instance onto the new one after it
                        // has been registered, and puts it under the source's summary.
                        instance.Clone(result);

                        // Queued on _dataCollection.Storables, not handed straight to
                        // StoringProcessor as in DuplicateExecuted.
                        _dataCollection.Storables.Enqueue(result);

                        HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Article, instance, result);
                    }

                    ReRenderDataGrid();
                }
                else if (this.Ribbon.CopyButton.IsEnabled && _dataCollection.Configuration.SummarizeArticle)
                    if (DataGridArticle.SelectedItems != null)
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageUnableToCopySummary"));
#pragma warning disable CS0168 // Variable is declared but never used
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        /// <summary>
        /// Creates a rental container from the selection if the New button is enabled and no
        /// selected instance already belongs to a container.
        /// </summary>
        private void CommandCreateNewRentalContainer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!Ribbon.NewButton.IsEnabled || !SelectedArticlesAvailableForContainer())
                    return;

                GenerateContainer(ArticleType.Rental);
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
            {
                ex.Log();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        /// <summary>
        /// Same guard as the rental command, but builds a selling container.
        /// </summary>
        private void CommandCreateNewSellingContainer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!Ribbon.NewButton.IsEnabled || !SelectedArticlesAvailableForContainer())
                    return;

                GenerateContainer(ArticleType.Selling);
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
            {
                ex.Log();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        /// <summary>
        /// Same guard as the rental command, but builds a consumable container.
        /// </summary>
        private void CommandCreateNewConsumableContainer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!Ribbon.NewButton.IsEnabled || !SelectedArticlesAvailableForContainer())
                    return;

                GenerateContainer(ArticleType.Consumable);
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
            {
                ex.Log();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        /// <summary>
        /// In summary mode this always returns true. In instance mode it fails if any selected
        /// instance already has a parent container. For example, with three instances selected and
        /// one of them already in a container, one popup is shown and false is returned. The lookup
        /// uses DataCollection.CurrentInstance, not _dataCollection.
        /// </summary>
        private bool SelectedArticlesAvailableForContainer()
        {
            bool available = true;

            if (!Ribbon.CheckBoxFilterSummarizeArticle.IsChecked.Value)
            {
                var selectedInstances = DataGridArticle.SelectedItems.Cast<ArticleInstance>().ToList();
                List<ArticleInstance> notAvailableSelectedInstances = new List<ArticleInstance>();

                foreach (ArticleInstance instance in selectedInstances)
                    if (ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, instance).Any())
                        notAvailableSelectedInstances.Add(instance);

                if (notAvailableSelectedInstances.Count > 0)
                {
                    PopupControls.OkDialogue(_owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.GetTranslation("PopupArticleNotAvailableForContainer"), DataCollection.CurrentInstance.GetTranslation("Container"));
                    available = false;
                }
            }

            return available;
        }

        /// <summary>
        /// Builds the child links for the new container. In summary mode the selected summaries are
        /// used and instances stays null. In instance mode the instances' summaries are collected,
        /// and one link per instance is added after the summary links. Rental types open the rental
        /// handler. Selling and Consumable open the selling handler. Any other type opens nothing.
        /// </summary>
        private void GenerateContainer(ArticleType articleType)
        {
            var summaries = new List<ArticleSummary>();
            List<ArticleInstance> instances = null;
            var childrens = new List<ContainerArticleChild>();

            if (Ribbon.CheckBoxFilterSummarizeArticle.IsChecked.Value)
                summaries.AddRange(DataGridArticle.SelectedItems.Cast<ArticleSummary>().ToList());
            else
            {
                instances = DataGridArticle.SelectedItems.Cast<ArticleInstance>().ToList();
                // Each summary is collected from a selected instance through AddUniqueRange.
                summaries.AddUniqueRange(instances.Select(s => s.Summary).ToList());
            }

            childrens.AddRange(GenerateSummaryContainerArticleChilds(summaries, instances));
            if (instances != null && instances.Count > 0)
                childrens.AddRange(GenerateInstanceContainerArticleChilds(instances));

            if (articleType == ArticleType.Rental)
            {
                var handler = new CyraRex.Handler.ArticleRentalChooseInstanceMultiHandler(_dataCollection);
                handler.Owner = _owner;
                // The second argument is true only in summary mode, when instances is null.
                handler.ForContainer(childrens, instances == null);
                handler.ShowDialog();
            }
            else if (articleType.In(ArticleType.Selling, ArticleType.Consumable))
                ArticleSellingFullMultiHandlerForShortCutContainer(articleType, childrens);
        }

        /// <summary>
        /// Creates one summary link for each summary. In summary mode the quantity stays 1. In
        /// instance mode it is the count of selected instances whose SummaryHashcode matches. For
        /// example, A1, A2 and B1 give link A with quantity 2 and link B with quantity 1.
        /// </summary>
        private List<ContainerArticleChild> GenerateSummaryContainerArticleChilds(List<ArticleSummary> summaries, List<ArticleInstance> instances)
        {
            var childrens = new List<ContainerArticleChild>();

            foreach (var summary in summaries)
            {
                var children = new ContainerArticleChild();
                children.ChildSummary = summary;

                children.Quantity = 1;
                if (instances != null && instances.Count > 0)
                    children.Quantity = instances.Where(i => i.SummaryHashcode == summary.Hashcode).Count();

                childrens.Add(children);
            }

            return childrens;
        }

        /// <summary>
        /// Creates a link per instance with quantity 1, carrying both the instance and its summary.
        /// </summary>
        private List<ContainerArticleChild> GenerateInstanceContainerArticleChilds(List<ArticleInstance> instances)
        {
            var childrens = new List<ContainerArticleChild>();

            foreach (var instance in instances)
                childrens.Add(new ContainerArticleChild() { ChildArticle = instance, ChildSummary = instance.Summary, Quantity = 1 });

            return childrens;
        }

        /// <summary>
        /// Opens the selling handler already set up as a container for the given type. Each child
        /// is linked both ways to the handler's new summary before AugmentForm runs, so the pieces
        /// control sees the full child list.
        /// </summary>
        private void ArticleSellingFullMultiHandlerForShortCutContainer(ArticleType type, List<ContainerArticleChild> containerChildren)
        {
            var handler = new CyraRex.Handler.ArticleSellingFullMultiHandler(_dataCollection, type);
            handler.Owner = _owner;
            // The variation is set to Container before any children are attached.
            handler.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem = ArticleVariation.Container;

            containerChildren.ForEach(cc =>
            {
                cc.ParentSummary = handler.CurrentStorable;
                handler.CurrentStorable.ContainerArticleChildren.Add(cc);
            });

            handler.ArticleHandlerPiecesUserControl.AugmentForm(handler.CurrentStorable);
            handler.ShowDialog();
        }

        /// <summary>
        /// Opens a non-modal employment overview for the selected rows. Only types with value
        /// RENTAL, CREW or TRANSPORT are kept. The type of the focused SelectedItem decides whether
        /// all selected rows are cast as instances or as summaries. Summaries are expanded to their
        /// instances that are visible for the current client.
        /// </summary>
        private void CommandShowEmploymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!Ribbon.ButtonEmployment.IsEnabled || DataGridArticle.SelectedItems == null || DataGridArticle.SelectedItems.Count <= 0)
                    return;

                // Assigned only inside the inner try. If building it throws, the inner finally
                // stops the splash and the outer catch logs the error.
                CyraRex.Handler.EmploymentOverviewHandler handler;

                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WindowDesign_3IL);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    List<ArticleInstance> filtered = new List<ArticleInstance>();

                    if (DataGridArticle.SelectedItem is ArticleInstance)
                    {
                        filtered = DataGridArticle.SelectedItems.Cast<ArticleInstance>().ToList()
                            .Where(a => a.Summary.ArticleType.Value == "RENTAL" ||
                                        a.Summary.ArticleType.Value == "CREW" ||
                                        a.Summary.ArticleType.Value == "TRANSPORT").ToList();
                    }
                    else if (DataGridArticle.SelectedItem is ArticleSummary)
                    {
                        var summaries = DataGridArticle.SelectedItems.Cast<ArticleSummary>().ToList()
                            .Where(s => s.ArticleType.Value == "RENTAL" ||
                                        s.ArticleType.Value == "CREW" ||
                                        s.ArticleType.Value == "TRANSPORT").ToList();

                        for (int s = 0; s < summaries.Count; s++)
                            filtered.AddRange(summaries[s].ArticleInstances.Where(a => a.IsVisibleForCurrentClient));
                    }

                    // The handler is built while the splash is still showing, and the splash is
                    // stopped before the window is shown.
                    handler = new CyraRex.Handler.EmploymentOverviewHandler(_dataCollection, filtered);
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }

                if (handler != null)
                {
                    handler.Owner = _owner;
                    handler.Show();
                }
            }
#pragma warning disable CS0168 // Variable is declared but never used
            catch (Exception ex)
            {
                ex.Log();
            }
#pragma warning restore CS0168 // Variable is declared but never used
        }

        #endregion
    }
}
