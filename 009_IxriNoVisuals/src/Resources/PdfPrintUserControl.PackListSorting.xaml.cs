/*
 * Prepares pack list exports for the PDF print view and handles two control tasks.
 * SortPackListExport decides, for each pack list, which article list to print and whether to drop
 * page breaks or helper positions. It then orders the articles by a primary key taken from the
 * pack list type and a secondary key taken from the chosen sorting type, and it sets whether the
 * cumulate checkbox is enabled. DoContainerExportSplit cuts the first pack list's source articles
 * into one new exportable per top-level container and stores these in _listExportablesToMerge. The
 * expander handler keeps the settings panel height and its saved expanded state in step, and
 * Dispose resets the UI language and unloads the PDF preview.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für PdfPrintUserControl.xaml
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        /// <summary>
        /// Changes each exportable in place and returns the same objects in input order. Every
        /// element must be a PacklistExportable, because Cast throws on any other type.
        /// cumulateQuantities has three cases: null takes the cumulated list including container
        /// parts, true takes the cumulated list, and false takes the source articles.
        /// </summary>
        private List<PacklistExportable> SortPackListExport(List<IExportable> listExportables, bool? cumulateQuantities, PackingListSortingType packingListSortingType, bool autoPageBreak)
        {
            List<PacklistExportable> list = new List<PacklistExportable>();
            foreach (PacklistExportable item in listExportables.Cast<PacklistExportable>())
            {
                // cumulate positions (normal + container)
                if (cumulateQuantities == null)
                {
                    item.PacklistArticles = item.CumulatedPacklistArticlesIncludingContainerParts;
                }
                else if (cumulateQuantities.Value)
                {
                    item.PacklistArticles = item.CumulatedPacklistArticles;
                }
                else
                {
                    item.PacklistArticles = item.SourcePacklistArticles;
                }

                // Remove PageBreaks if autoPageBreak is false
                if (!autoPageBreak)
                {
                    // Page-break rows are dropped before sorting, so they never affect the order.
                    item.PacklistArticles = item.PacklistArticles.Where(pa => !pa.IsPageBreak).ToList();
                }

                // The checkbox is disabled for each pack list and enabled again only for Regular,
                // so after the loop its state reflects only the last pack list.
                CheckBoxCumulateQuantities.IsEnabled = false;

                // Primary sort depending on PackListType
                string primarySortProperty = string.Empty;
                if (item.PackListType == PacklistType.Regular)
                {
                    primarySortProperty = nameof(PacklistArticle.SortDummy);
                    CheckBoxCumulateQuantities.IsEnabled = true;
                }
                else if (item.PackListType == PacklistType.GroupedByArticleGroup)
                {
                    // A dotted path, read as Summary and then ArticleGroup.
                    primarySortProperty = $"{nameof(PacklistArticle.Summary)}.{nameof(ArticleSummary.ArticleGroup)}";
                }
                else if (item.PackListType == PacklistType.GroupedBySubGroupAndTrade)
                {
                    primarySortProperty = nameof(PacklistArticle.SubGroupTradeName);
                }
                else if (item.PackListType == PacklistType.GroupedBySubGroup)
                {
                    primarySortProperty = nameof(PacklistArticle.SubGroupName);
                }
                else if (item.PackListType == PacklistType.GroupedByTrade)
                {
                    primarySortProperty = $"{nameof(PacklistArticle.Summary)}.{nameof(ArticleSummary.Trade)}";
                }

                // Fall back to default sorting if there is no primary sort property
                if (string.IsNullOrEmpty(primarySortProperty))
                {
                    // This reassigns the parameter itself, so every later pack list in the loop
                    // also uses Default sorting.
                    packingListSortingType = PackingListSortingType.Default;
                }

                if (packingListSortingType == null)
                {
                    // A null sorting type ends in the SortIndex-only branch below.
                    packingListSortingType = PackingListSortingType.Default;
                }

                // secondary sort depending on packingListSortingType
                // Sortierung erfordert alle Eigenschaften anzugeben um Bereichswechsel richtig festzustellen
                if (packingListSortingType == PackingListSortingType.Trade)
                {
                    // Each branch orders by the primary path first, so the articles of one group
                    // stay together. It then orders by the branch's own key, then SortIndex, name
                    // and the two follow-up flags. OrderBy and ThenBy are stable, so fully equal
                    // articles keep their incoming order. false sorts before true, and null keys
                    // come before non-null ones under the default comparer.
                    item.PacklistArticles = item.PacklistArticles.OrderBy(pa => pa.GetPropertyByPath(primarySortProperty))
                        .ThenBy(pa => pa.Summary?.Trade)
                        .ThenBy(pa => pa.SortIndex)
                        .ThenBy(pa => pa.Summary?.Name) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasForwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasBackwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ToList();
                }
                else if (packingListSortingType == PackingListSortingType.WarehouseStoragePlace)
                {
                    item.PacklistArticles = item.PacklistArticles.OrderBy(pa => pa.GetPropertyByPath(primarySortProperty))
                        .ThenBy(pa => pa.Summary?.DefaultWarehouseStoragePlace)
                        .ThenBy(pa => pa.SortIndex)
                        .ThenBy(pa => pa.Summary?.Name) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasForwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasBackwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ToList();
                }                
                else if (packingListSortingType == PackingListSortingType.ArticleGroup)
                {
                    item.PacklistArticles = item.PacklistArticles.OrderBy(pa => pa.GetPropertyByPath(primarySortProperty))
                        .ThenBy(pa => pa.Summary?.ArticleGroup)
                        .ThenBy(pa => pa.SortIndex)
                        .ThenBy(pa => pa.Summary?.Name) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasForwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasBackwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ToList();
                }
                else if (packingListSortingType == PackingListSortingType.SubGroup)
                {
                    // In this branch the secondary key is SubGroupTradeName, not a field of
                    // Summary.
                    item.PacklistArticles = item.PacklistArticles.OrderBy(pa => pa.GetPropertyByPath(primarySortProperty))
                        .ThenBy(pa => pa.SubGroupTradeName)
                        .ThenBy(pa => pa.SortIndex)
                        .ThenBy(pa => pa.Summary?.Name) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasForwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasBackwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ToList();
                }
                else // sort by SortIndex 
                {
                    // Reached for Default, for an empty primary path, and for any sorting type not
                    // named above. No grouping key is applied here.
                    item.PacklistArticles = item.PacklistArticles.OrderBy(pa => pa.SortIndex)
                        .ThenBy(pa => pa.Summary?.Name) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasForwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ThenBy(pa => pa.HasBackwardFollowUpConnection) // Fallback sorting for articles created as "overview"
                        .ToList();
                }

                // Helper positions are filtered after sorting, so they take no part in deciding
                // the order. Articles without a Position are kept.
                if (CheckBoxHideHelperPositions.IsChecked == true)
                {
                    item.PacklistArticles = item.PacklistArticles.Where(pa => pa.Position?.IsHelperPosition != true).ToList();
                }

                // The item was changed in place, so the caller's exportables already carry the new
                // article lists.
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Merges those PacklistArticles together that are in the SAME container!
        /// </summary>
        private void DoContainerExportSplit()
        {
            // When the template flag is not true, or the first exportable is missing or not a
            // PacklistExportable, _listExportablesToMerge is left as it was.
            if (_exportTemplate.ContainerExportSplit == true)
            {
                // Only the first exportable is split; any further ones are not read here.
                PacklistExportable firstPacklistExportable = _listExportables.FirstOrDefault() as PacklistExportable;

                if (firstPacklistExportable != null)
                {
                    _listExportablesToMerge = new List<IExportable>();
                    PacklistExportable currentPacklistExportable = null;

                    // Walks the articles by SortIndex and opens a new exportable at every
                    // top-level container. Example: A, C1, x, y, C2, where C1 and C2 are
                    // containers, gives the groups [A], [C1, x, y] and [C2]. x and y are flagged
                    // as children; the first article of each group is not.
                    foreach (PacklistArticle packlistArticle in firstPacklistExportable.SourcePacklistArticles.OrderBy(s => s.SortIndex))
                    {
                        // Container start (not inclusive so only to the container - see next if ... containter child)
                        if (packlistArticle.Position != null 
                            && packlistArticle.Position.ArticleSummary != null 
                            && packlistArticle.Position.IsContainerChild == false 
                            && packlistArticle.Position.ArticleSummary.ArticleVariation == ArticleVariation.Container
                            )
                        {
                            // Clearing the current group makes the next step open a new one headed
                            // by this container. Articles marked IsContainerChild never start a
                            // group.
                            currentPacklistExportable = null;
                        }

                        //PacklistArticle Container childs start 
                        if (currentPacklistExportable == null)
                        {
                            // The new exportable copies Process and PackListType from the first
                            // exportable but starts with an empty article list.
                            currentPacklistExportable = new PacklistExportable();
                            currentPacklistExportable.Process = firstPacklistExportable.Process;
                            currentPacklistExportable.PackListType = firstPacklistExportable.PackListType;
                            currentPacklistExportable.SourcePacklistArticles = new List<PacklistArticle>();
                            _listExportablesToMerge.Add(currentPacklistExportable);
                        }
                        else
                        {
                            // Every article after the first in a group is marked, including
                            // non-container articles that come before the first container.
                            packlistArticle.IsChildrenForCaseSplitExport = true;
                        }

                        //clear marker characters from prefix
                        if (!String.IsNullOrEmpty(packlistArticle.OverrideArticleNamePrefix))
                        {
                            // Removes every '-', '<' and '>' from the prefix. These edits and the
                            // flag set above change the shared article objects, so they also show
                            // in the first exportable's SourcePacklistArticles.
                            packlistArticle.OverrideArticleNamePrefix = packlistArticle.OverrideArticleNamePrefix.Replace("-", "");
                            packlistArticle.OverrideArticleNamePrefix = packlistArticle.OverrideArticleNamePrefix.Replace("<", "");
                            packlistArticle.OverrideArticleNamePrefix = packlistArticle.OverrideArticleNamePrefix.Replace(">", "");
                        }


                        currentPacklistExportable.SourcePacklistArticles.Add(packlistArticle);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the settings panel height from IsExpanded, so the same code gives the right result
        /// for both expanding and collapsing. It then saves the state in the configuration.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Any exception here is caught and dropped, and the steps after the failing one are
            // skipped.
            try
            {
                if (ExpanderSettings.IsExpanded)
                {
                    ExpanderSettings.Height = EXPANDER_SETTINGS_EXPANDED;
                }
                else
                {
                    ExpanderSettings.Height = EXPANDER_SETTINGS_COLLAPSED;
                }
                _dataCollection.Configuration.PdfHandlerSettingsIsExpanded = ExpanderSettings.IsExpanded;
            }
            catch
            {

            }
        }        
        /// <summary>
        /// Restores the default UI language, then loads a blank page into the preview before
        /// disposing it. _isDisposing is set only after both calls return.
        /// </summary>
        public void Dispose()
        {

            TranslationController.CurrentUILanguage = TranslationController.DefaultUILanguage;
            PdfPreviewWindow.Source = new System.Uri("about:blank");
            PdfPreviewWindow.Dispose();
            _isDisposing = true;
        }
    }
}
