/*
 * Runs the article tab's sidebar and refreshes its grid and ribbon. It picks and plays swipe-in
 * and swipe-out storyboards for whichever expander content is current, fills the sidebar panels
 * for the grid's selected row, and rebuilds the ribbon filter combos and grid columns. Two fields
 * are the shared state: _currentExpanderButton and _currentContent. Swipe-in and ActivateSidebar
 * set both, swipe-out reads _currentContent to choose its animation, and RenderExpanderContent
 * reads _currentExpanderButton to decide which extra panel to fill. The grid holds ArticleSummary
 * or ArticleInstance rows depending on the configuration's SummarizeArticle flag, and column
 * layout, rendering and selection restore all branch on it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Sidebar;
using CyraRex.Controller;
using CyraRex.Sidebar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ArticleUserControl.xaml
    /// </summary>
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        /// <summary>
        /// Plays the regular-speed left-to-right swipe-out for the panel held in _currentContent,
        /// looking up the storyboard by a resource key that ends in that panel's name. If no
        /// content is current, or it is none of the eight known panels, no storyboard is chosen and
        /// the task completes at once without any animation.
        /// </summary>
        private async Task SwipeOutSidebarRegular()
        {
            Storyboard? storyboard = null;

            if (_currentContent is not null)
            {
                if (_currentContent == ExpanderContentDetails)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDetails");
                }
                else if (_currentContent == ExpanderContentPieces)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentPieces");
                }
                else if (_currentContent == ExpanderContentDocuments)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDocuments");
                }
                else if (_currentContent == ExpanderContentImages)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentImages");
                }
                else if (_currentContent == ExpanderContentNotices)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentNotices");
                }
                else if (_currentContent == ExpanderContentSuppliers)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentSuppliers");
                }
                else if (_currentContent == ExpanderContentStock)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentStock");
                }
                else if (_currentContent == ExpanderContentProcesses)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentProcesses");
                }
            }
            // Awaiting here means this method's task completes only when the task returned by
            // BeginAsync does, so a caller that awaits the swipe-out can start the next step after
            // it.
            if (storyboard is not null)
            {
                await storyboard.BeginAsync();
            }
        }

        /// <summary>
        /// Chooses the storyboard by exactly the same rules as SwipeOutSidebarRegular; the only
        /// difference is the set of "Fast" resource keys it looks up.
        /// </summary>
        private async Task SwipeOutSidebarFast()
        {
            Storyboard? storyboard = null;

            if (_currentContent is not null)
            {
                if (_currentContent == ExpanderContentDetails)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDetails");
                }
                else if (_currentContent == ExpanderContentPieces)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentPieces");
                }
                else if (_currentContent == ExpanderContentDocuments)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDocuments");
                }
                else if (_currentContent == ExpanderContentImages)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentImages");
                }
                else if (_currentContent == ExpanderContentNotices)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentNotices");
                }
                else if (_currentContent == ExpanderContentSuppliers)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentSuppliers");
                }
                else if (_currentContent == ExpanderContentStock)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentStock");
                }
                else if (_currentContent == ExpanderContentProcesses)
                {
                    storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentProcesses");
                }
            }
            if (storyboard is not null)
            {
                await storyboard.BeginAsync();
            }
        }

        /// <summary>
        /// Makes the given button's content current, fills the sidebar panels for the grid's
        /// selected row, and only then plays the matching right-to-left swipe-in. Because rendering
        /// comes before the animation, the panel already holds the new row's data while it slides
        /// in.
        /// </summary>
        private async Task SwipeInSidebarRegular(ExpanderButton expanderButton)
        {
            Storyboard? storyboard = null;
            // Both fields are set before rendering because RenderExpanderContent checks
            // _currentExpanderButton to decide which of the on-demand panels (documents, images,
            // notices, suppliers, stock, processes) to fill.
            _currentExpanderButton = expanderButton;
            _currentContent = expanderButton.Content;
            // An exact type check decides the row kind. A summary row is rendered directly. Any
            // other row is cast to ArticleInstance and rendered through its Summary, with the
            // instance passed as well so that documents, images and notices are read from the
            // instance rather than from the summary.
            if (DataGridArticle.SelectedItem.GetType() == typeof(ArticleSummary))
            {
                RenderExpanderContent((ArticleSummary)DataGridArticle.SelectedItem);
            }
            else
            {
                var selected = (ArticleInstance)DataGridArticle.SelectedItem;
                RenderExpanderContent(selected.Summary, selected);
            }

            // The storyboard is chosen from the button's content, which is the value just stored
            // in _currentContent. A later swipe-out therefore finds the counterpart storyboard for
            // the same panel.
            if (expanderButton.Content == ExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDetails");
            }
            else if (expanderButton.Content == ExpanderContentPieces)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentPieces");
            }
            else if (expanderButton.Content == ExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDocuments");
            }
            else if (expanderButton.Content == ExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentImages");
            }
            else if (expanderButton.Content == ExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentNotices");
            }
            else if (expanderButton.Content == ExpanderContentSuppliers)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentSuppliers");
            }
            else if (expanderButton.Content == ExpanderContentStock)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentStock");
            }
            else if (expanderButton.Content == ExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentProcesses");
            }
            if (storyboard is not null)
            {
                await storyboard.BeginAsync();
            }
        }

        /// <summary>
        /// Lock-Unlock others Buttons during animation sidebar is swiping
        /// </summary>
        /// <param name="isLocked"></param>
        private void LockButtonsEventHandler(bool isLocked)
        {
            // The same flag goes to all eight expander buttons, including the one whose click
            // started the swipe.
            ExpanderButtonDetails.IsLocked = isLocked;
            ExpanderButtonPieces.IsLocked = isLocked;
            ExpanderButtonDocuments.IsLocked = isLocked;
            ExpanderButtonImages.IsLocked = isLocked;
            ExpanderButtonNotices.IsLocked = isLocked;
            ExpanderButtonSuppliers.IsLocked = isLocked;
            ExpanderButtonStock.IsLocked = isLocked;
            ExpanderButtonProcesses.IsLocked = isLocked;
        }

        /// <summary>
        /// Shows a sidebar without any animation or content rendering. It sets the matching panel's
        /// scroll viewer to a fixed width of 360 and records the button and its content as current,
        /// just as SwipeInSidebarRegular does.
        /// </summary>
        private void ActivateSidebar(ExpanderButton expanderButton)
        {
            if (expanderButton == ExpanderButtonDetails)
            {
                ScrollViewerDetails.Width = 360;
            }
            else if (expanderButton == ExpanderButtonPieces)
            {
                ScrollViewerPieces.Width = 360;
            }
            else if (expanderButton == ExpanderButtonDocuments)
            {
                ScrollViewerDocuments.Width = 360;
            }
            else if (expanderButton == ExpanderButtonImages)
            {
                ScrollViewerImages.Width = 360;
            }
            else if (expanderButton == ExpanderButtonNotices)
            {
                ScrollViewerNotices.Width = 360;
            }
            else if (expanderButton == ExpanderButtonSuppliers)
            {
                ScrollViewerSuppliers.Width = 360;
            }
            else if (expanderButton == ExpanderButtonStock)
            {
                ScrollViewerStock.Width = 360;
            }
            else if (expanderButton == ExpanderButtonProcesses)
            {
                ScrollViewerProcesses.Width = 360;
            }
            // These two assignments happen even when the button matches none of the eight
            // branches. In that case no width changes, but the button still becomes the current
            // one.
            _currentExpanderButton = expanderButton;
            _currentContent = expanderButton.Content;
        }

        /// <summary>
        /// Clears all eight sidebar panels. No data from an earlier selection then stays in a panel
        /// that RenderExpanderContent does not refill for the new row.
        /// </summary>
        private void ResetExpander()
        {
            ArticleSidebarDetails.ResetExpanderContentDetails();
            ArticlePiecesSidebarDetails.ResetExpanderContentDetails();
            DocumentsSidebarDetails.ResetExpanderContentDetails();
            ImagesSidebarDetails.ResetExpanderContentDetails();
            SuppliersSidebarDetails.ResetExpanderContentDetails();
            ArticleStockSidebarDetails.ResetExpanderContentDetails();
            NoticesSidebarDetails.ResetExpanderContentDetails();
            ProcessesSidebarDetails.ResetExpanderContentDetails();
        }
        /// <summary>
        /// Works in a fixed order. It resets every panel, always renders Details, settles the
        /// Pieces button, and then fills only the panel that belongs to _currentExpanderButton.
        /// Changing rows therefore loads Details, possibly Pieces, and at most one more panel.
        /// </summary>
        private void RenderExpanderContent(ArticleSummary selected, ArticleInstance? selectedInstance = null)
        {
            ResetExpander();

            // Both branches render Details the same way and differ only in Pieces button
            // visibility. A Container that is an offset container gets the button collapsed here,
            // the same as a non-container.
            if (selected.ArticleVariation == ArticleVariation.Container && !selected.IsOffsetContainer)
            {
                ArticleSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected, true);
                ExpanderButtonPieces.Visibility = Visibility.Visible;
            }
            else
            {
                ArticleSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected, true);
                ExpanderButtonPieces.Visibility = Visibility.Collapsed;
            }

            // HandleSidebarPieces runs afterwards and sets the Pieces button visibility again by
            // its own test, so its outcome is the one left in place. If Pieces was the current
            // sidebar and the button is hidden, it also moves the current button to Details.
            HandleSidebarPieces(selected);

            if (_currentExpanderButton == ExpanderButtonDocuments)
            {
                if (selectedInstance is not null)
                {
                    // OnObjectLoaded is called on the same object whose Documents are read next.
                    // When an instance row was passed, the instance is used and its summary is not
                    // touched.
                    selectedInstance.OnObjectLoaded(new());
                    DocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedInstance.Documents);
                }
                else
                {
                    selected.OnObjectLoaded(new());
                    DocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Documents);
                }
            }

            // Images follow the same pattern as documents: the instance is preferred when present,
            // and OnObjectLoaded is called first on whichever object is read.
            if (_currentExpanderButton == ExpanderButtonImages)
            {
                if (selectedInstance is not null)
                {
                    selectedInstance.OnObjectLoaded(new());
                    ImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedInstance.Images);
                }
                else
                {
                    selected.OnObjectLoaded(new());
                    ImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Images);
                }
            }

            if (_currentExpanderButton == ExpanderButtonNotices)
            {
                if (selectedInstance is not null)
                {
                    selectedInstance.OnObjectLoaded(new());
                    NoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedInstance.Notices);
                }
                else
                {
                    selected.OnObjectLoaded(new());
                    NoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Notices);
                }
            }

            // Suppliers, stock and processes are always taken from the summary, even when an
            // instance row is selected.
            if (_currentExpanderButton == ExpanderButtonSuppliers)
            {
                SuppliersSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Supplies);
            }

            if (_currentExpanderButton == ExpanderButtonStock)
            {
                // HandleSidebarStock can switch the current button to Details, but the stock panel
                // is still rendered on the next line because this branch was already entered. The
                // processes check below then sees the updated button.
                HandleSidebarStock(selected);
                ArticleStockSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.ArticleInstances);
            }

            if (_currentExpanderButton == ExpanderButtonProcesses)
            {
                // Unlike the other panels, processes also receive _owner together with the whole
                // summary.
                ProcessesSidebarDetails.RenderExpanderContentDetails(_owner, _dataCollection, selected);
            }
        }

        /// <summary>
        /// The Pieces button and panel appear only for a non-null selection whose variation equals
        /// the Container variation. Otherwise the button is hidden, and if Pieces was the current
        /// sidebar, the Details button is activated.
        /// </summary>
        private void HandleSidebarPieces(ArticleSummary? selected = null)
        {
            if (selected is not null && selected.ArticleVariation == ArticleVariation.GetVariation("CONTAINER"))
            {
                ExpanderButtonPieces.Visibility = Visibility.Visible;
                ArticlePiecesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected);
            }
            else
            {
                ExpanderButtonPieces.Visibility = Visibility.Collapsed;
                // Switch expander button info to Details if pieces is the current one
                if (_currentExpanderButton == ExpanderButtonPieces)
                {
                    ExpanderButtonDetails.IsActive = true;
                    // The shared fields are passed by ref, so the helper updates
                    // _currentExpanderButton and _currentContent in place and they do not keep
                    // pointing at the hidden Pieces panel.
                    Auxiliaries.HandleExpanderContentVisibility(ExpanderButtonDetails, ref _currentExpanderButton, ref _currentContent);
                }
            }
        }

        /// <summary>
        /// The Stock button's visibility starts from the SummarizeArticle setting: visible when
        /// summarizing, collapsed otherwise. A non-offset container then forces it collapsed. For
        /// example, with summarizing on, a plain article shows Stock, while a non-offset container
        /// hides it and moves the current sidebar to Details if Stock was active.
        /// </summary>
        private void HandleSidebarStock(ArticleSummary? selected = null)
        {
            if (_dataCollection.Configuration.SummarizeArticle)
            {
                ExpanderButtonStock.Visibility = Visibility.Visible;
            }
            else
            {
                ExpanderButtonStock.Visibility = Visibility.Collapsed;
            }

            if (selected is not null && selected.ArticleVariation == ArticleVariation.Container && !selected.IsOffsetContainer)
            {
                ExpanderButtonStock.Visibility = Visibility.Collapsed;
                // Switch expander button info to Details if stock is the current one
                if (_currentExpanderButton == ExpanderButtonStock)
                {
                    ExpanderButtonDetails.IsActive = true;
                    Auxiliaries.HandleExpanderContentVisibility(ExpanderButtonDetails, ref _currentExpanderButton, ref _currentContent);
                }

            }
        }

        /// <summary>
        /// The column layout is built before the ribbon filters are refreshed. In summarized mode
        /// the layout step may be deferred until loading finishes.
        /// </summary>
        private void InitializeDataGrid()
        {
            // Load Datagrid Layout
            InitializeDataGridColumns();
            ReRenderRibbon();
        }

        /// <summary>
        /// Refreshes the filter combos first and the grid rows second.
        /// </summary>
        public void ReRenderDataGridAndRibbonBar()
        {
            ReRenderRibbon();
            ReRenderDataGrid();
        }


        /// <summary>
        /// This method is called whenever summarizeArticleChanged or ArticleStatusChanged <br/>
        /// On startup of Cyrarex
        /// </summary>
        private void ReRenderRibbon()
        {
            // Save selection for continuous rendering
            AvailableStatus? availableStatusSelection = Ribbon.ComboBoxFilterAvailable.SelectedItem as AvailableStatus;
            // Each current selection is captured before the matching ItemsSource is replaced. In
            // WPF, assigning a new items source can drop the selected item, so these saved values
            // are reapplied afterwards.
            ArticleType? articleTypeSelection = Ribbon.ComboBoxFilterArticleType.SelectedItem as ArticleType;
            Warehouse? warehouseSelection = Ribbon.ComboBoxFilterWarehouse.SelectedItem as Warehouse;
            TranslationCollection? languageMissingTranslationSelection = Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem as TranslationCollection;
            ArticleSelectionGroup? articleSelectionGroupSelection = Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem as ArticleSelectionGroup;
            Trade? tradeSelection = Ribbon.ComboBoxFilterTrade.SelectedItem as Trade;
            // The client combo supports several selections, so they are copied into a list rather
            // than read as a single item.
            List<Client>? clientSelection = Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList();

            // In summarized mode the availability and client filters are disabled and the client
            // list is cleared. The client-restore test at the end then finds a null ItemsSource
            // and is skipped.
            if (SummarizeArticles)
            {
                Ribbon.ComboBoxFilterAvailable.IsEnabled = false;
                Ribbon.ComboBoxFilterClient.IsEnabled = false;
                Ribbon.ComboBoxFilterClient.ItemsSource = null;
            }
            else
            {
                Ribbon.ComboBoxFilterAvailable.IsEnabled = true;
                Ribbon.ComboBoxFilterAvailable.ItemsSource = AvailableStatus.GetStatuses(_dataCollection.Configuration);
                Ribbon.ComboBoxFilterClient.IsEnabled = true;
                // The clients offered are those returned for the current user, sorted by Company.
                Ribbon.ComboBoxFilterClient.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy((Client c) => c.Company).ToList();
            }
            // A saved selection is reapplied only if that object is among the new items. Otherwise
            // the combo keeps whatever selection the new source leaves.
            if (availableStatusSelection is not null && Ribbon.ComboBoxFilterAvailable.Items.Contains(availableStatusSelection))
            {
                Ribbon.ComboBoxFilterAvailable.SelectedItem = availableStatusSelection;
            }

            Ribbon.ComboBoxFilterArticleType.ItemsSource = ArticleType.GetTypes(false);
            // The management-type source is refreshed, but no selection for it is saved or
            // restored.
            Ribbon.ComboBoxFilterArticleManagementType.ItemsSource = ArticleManagementType.GetTypes(false);
            if (articleTypeSelection is not null && Ribbon.ComboBoxFilterArticleType.Items.Contains(articleTypeSelection))
            {
                Ribbon.ComboBoxFilterArticleType.SelectedItem = articleTypeSelection;
            }

            Ribbon.ComboBoxFilterWarehouse.ItemsSource = _dataCollection.Warehouse;
            if (warehouseSelection is not null && Ribbon.ComboBoxFilterWarehouse.Items.Contains(warehouseSelection))
            {
                Ribbon.ComboBoxFilterWarehouse.SelectedItem = warehouseSelection;
            }

            Ribbon.ComboBoxFilterLanguageMissingTranslation.ItemsSource = _dataCollection.Languages;
            if (languageMissingTranslationSelection is not null && Ribbon.ComboBoxFilterLanguageMissingTranslation.Items.Contains(languageMissingTranslationSelection))
            {
                Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem = languageMissingTranslationSelection;
            }

            // Only selection groups whose creator hashcode equals the current user's are listed,
            // ordered by Order and then Name. For example, groups (1,"B"), (1,"A") and (2,"C")
            // appear as A, B, C.
            Ribbon.ComboBoxFilterArticleSelectionGroup.ItemsSource = _dataCollection.ArticleSelectionGroups.Where((ArticleSelectionGroup a) => a.CreatedByHashcode == _dataCollection.CurrentUser.Hashcode).OrderBy((ArticleSelectionGroup a) => a.Order).ThenBy((ArticleSelectionGroup a) => a.Name)
                .ToList();

            if (articleSelectionGroupSelection is not null && Ribbon.ComboBoxFilterArticleSelectionGroup.Items.Contains(articleSelectionGroupSelection))
            {
                Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem = articleSelectionGroupSelection;
            }

            Ribbon.ComboBoxFilterTrade.ItemsSource = _dataCollection.Trades.OrderBy((Trade t) => t.Name);
            if (tradeSelection is not null && Ribbon.ComboBoxFilterTrade.Items.Contains(tradeSelection))
            {
                Ribbon.ComboBoxFilterTrade.SelectedItem = tradeSelection;
            }


            // A client selection stored in the configuration is looked up in the Clients indexer
            // and applied. If that leaves nothing selected, a one-element list holding the default
            // client is used instead.
            if (_dataCollection.Configuration.ArticleUserControlFilterClientSelected is not null)
            {
                Ribbon.ComboBoxFilterClient.SelectedItems = _dataCollection.Clients[_dataCollection.Configuration.ArticleUserControlFilterClientSelected];
                if (Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList().Count is 0)
                {
                    Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>() {
                        _dataCollection.Clients[(_dataCollection.Configuration.DefaultClientHashcode)]};
                }
            }
            // The selection taken before the refresh is applied last, so it overrides the
            // configured one. This happens only when it is non-empty and every saved client is
            // still in the new list; for example, if one of two saved clients is gone, the
            // configured selection stays.
            if (clientSelection is not null && clientSelection.Count > 0 && Ribbon.ComboBoxFilterClient.ItemsSource is not null
                && clientSelection.All((Client sc) => Ribbon.ComboBoxFilterClient.ItemsSource.Cast<Client>().ToList().Contains(sc)))
            {
                Ribbon.ComboBoxFilterClient.SelectedItems = clientSelection;
            }
        }

        /// <summary>
        /// In summarized mode the work waits until InitialLoading.AllLoaded holds, then rebuilds
        /// the columns from ArticleSummaryColumns and sorts by "CommonName". In instance mode it
        /// rebuilds at once from ArticleColumns and sorts by "Name". Clearing the columns first
        /// keeps the previous mode's columns from staying next to the new ones.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            if (_dataCollection.Configuration.SummarizeArticle)
            {
                InitialLoading.CheckLoaded(loadCondition: () => InitialLoading.AllLoaded, dispatchOn: null, execute: delegate
                {
                    // Dispatcher.Invoke runs the column work on this control's UI thread,
                    // whichever thread the deferred callback arrives on.
                    Dispatcher.Invoke(() =>
                    {
                            DataGridArticle.Columns.Clear();
                            DataGridControls.RenderDataGridColumns(DataGridArticle, _dataCollection.Configuration.ArticleSummaryColumns, OwnerType.ArticleSummary, true, 0);
                            DataGridFactory.SortDataGrid(DataGridArticle, "CommonName");
                        
                    });
                });
            }
            else
            {
                DataGridArticle.Columns.Clear();
                DataGridControls.RenderDataGridColumns(DataGridArticle, _dataCollection.Configuration.ArticleColumns, OwnerType.ArticleInstance, true, 0);
                DataGridFactory.SortDataGrid(DataGridArticle, "Name");
            }
        }

        /// <summary>
        /// Sets the translated no-data label, filters rows for the current mode, and then tries to
        /// keep the user's selection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            if (_dataCollection is not null)
            {
                // Save current selection
                var selected = DataGridArticle.SelectedItem;
                List<ArticleSummary>? filteredArticleSummaries = null;
                List<ArticleInstance>? filteredArticleInstances = null;
                // Only one of the two lists is filled, depending on the mode. The other stays
                // null, which keeps the other mode's restore branch below from running.
                if (_dataCollection.Configuration.SummarizeArticle)
                {
                    filteredArticleSummaries = FilterArticleSummary();
                }
                else
                {
                    filteredArticleInstances = FilterArticle();
                }

                if (filteredArticleInstances is not null && filteredArticleInstances.Count > 0 && selected is not null)
                {
                    if (selected is ArticleInstance selectedIsArticleInstance && !_dataCollection.Configuration.SummarizeArticle)
                    {
                        DataGridArticle.SelectedItem = selectedIsArticleInstance.Summary;
                    }
                }

                if (filteredArticleSummaries is not null && filteredArticleSummaries.Count > 0 && selected is not null && selected is ArticleSummary && _dataCollection.Configuration.SummarizeArticle)
                {
                    // The match is made by Hashcode rather than by reference, so a summary in the
                    // filtered list that carries the same Hashcode is selected even if it is a
                    // different object. If no summary matches, FirstOrDefault yields null and the
                    // grid ends up with no selection.
                    DataGridArticle.SelectedItem = filteredArticleSummaries.Where((ArticleSummary summary) => summary.Hashcode == ((ArticleSummary)selected!).Hashcode).FirstOrDefault();
                }
            }
        }
    }
}
