/*
 * Runs the tax, title, text block, article group and new-transport actions of a resource tab:
 * ribbon commands, grid and tree events, and the search filters behind them. New and edit commands
 * open a modal handler window and then reload the lists. Edits first check `_syncLogDao`; if
 * another holder has the object locked, the window opens read-only, otherwise the object is locked
 * and released in a `finally`. Deletes take the object out of `_dataCollection`, set `IsDeleted`,
 * enqueue it in `Storables` and record a history entry. Search text and combo box choices go to
 * the `*SqlFilter` classes, and their result lists feed the `RefreshDataGrid*` methods or the
 * article group tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.Handler;
using Ribbon = CyraRex.Ribbon;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace CyraRex
{
    public partial class RessourcesUserControl : ITabUserControl, IInactiveCommandHolder
    {
        #region Steuerelemente

        /// <summary>
        /// Applies the tax search text to the whole data collection and shows only the matches.
        /// Nothing happens until `_dataCollection` is set, so the command does nothing before the
        /// tab has its data.
        /// </summary>
        private void SearchTaxExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTax(TaxSqlFilter.Filter(_dataCollection, RibbonTax.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetButton_Tax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // `_lockFilter` is true only while the search box is cleared. It is set back to
                // false before the full refresh runs.
                _lockFilter = true;
                RibbonTax.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                _lockFilter = false;
                // Reloads every grid, not just the tax grid, so all lists go back to their
                // unfiltered contents.
                RefreshDataGridAll();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        // Titles

        private void CommandNewTitleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon button's enabled state is used as the permission check, so keyboard
                // shortcuts bound to this command are blocked whenever the button is disabled.
                if (RibbonTitles.NewButton.IsEnabled)
                {
                    // The handler window is modal with `_owner` as its owner, so the refresh below
                    // only runs after the dialog closes.
                    var window = new TitleHandler(_dataCollection) { Owner = _owner };
                    window.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditTitleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen starts before the `try`, and the `finally` stops it on every path,
            // including when nothing is selected or the window throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Other);

            // Read before the `try` so that the `finally` block can still reach the same object to
            // release its lock.
            var title = (Title)DataGridTitles.SelectedItem;

            // Set to true only when this call takes the lock itself. It stops the `finally` from
            // releasing a lock held by someone else or one that was never acquired.
            var editLocked = false;

            try
            {
                if (RibbonTitles.EditButton.IsEnabled && title != null)
                {
                    var window = new TitleHandler(_dataCollection, title) { Owner = _owner };

                    // If another holder already has the lock, the title is shown read-only with a
                    // translated notice, and no lock is taken or released here.
                    if (_syncLogDao.ObjectIsLocked(title))
                    {
                        window.EnableReadOnlyForm(true,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(title);
                        editLocked = true;
                    }

                    window.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                if (editLocked)
                {
                    // Runs even if the dialog or the refresh throws, so the title does not stay
                    // locked after an error.
                    _syncLogDao.ReleaseObject(title);
                }

                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandCopyTitleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTitles.CopyButton.IsEnabled && DataGridTitles.SelectedItem != null)
                {
                    var title = (Title)DataGridTitles.SelectedItem;

                    // The copy happens through a handler that is never shown, so no dialog
                    // appears; the grid refresh then picks up the new title.
                    new TitleHandler(_dataCollection).Copy(title);
                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandDeleteTitleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is evaluated last, so the user is only asked when the
                // button is enabled and at least one row is selected.
                if (RibbonTitles.DeleteButton.IsEnabled && DataGridTitles.SelectedItem != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Title.DisplayName) == MessageBoxResult.OK)
                {
                    // Walks the grid's selected items by index. `ItemsSource` is a list copied by
                    // `ToList` in `RefreshDataGridTitle`, so removing titles from
                    // `_dataCollection.Titles` does not shrink `SelectedItems` during the loop.
                    for (int i = 0; i < DataGridTitles.SelectedItems.Count; i++)
                    {
                        var title = (Title)DataGridTitles.SelectedItems[i];

                        _dataCollection.Titles.Remove(title);
                        // The title is not discarded: it is flagged as deleted and queued in
                        // `Storables`, and that queued object carries the deletion onward.
                        title.IsDeleted = true;
                        _dataCollection.Storables.Enqueue(title);
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Title, title);
                    }

                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Updates the "selected amount" text with the number of selected rows, for example 3 after
        /// a multi-select of three titles. An empty selection, or no loaded data, resets the text.
        /// </summary>
        private void DataGridTitles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTitles.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountTitle, DataGridTitles.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountTitle);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridTitles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // `DirectlyOver` is the element under the pointer. Only a double click whose
                // element sits inside a `DataGridRow` opens the editor, so double clicks outside
                // any row do nothing.
                var d = e.MouseDevice.DirectlyOver;
                if (d is FrameworkElement)
                {
                    if (((FrameworkElement)d).FindAncestor<DataGridRow>() != null)
                    {
                        // Routes through the same command as the ribbon's edit button, so the
                        // enabled check, locking and splash screen all apply.
                        CommandEditTitle.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Replaces the grid contents while keeping the user's sort and selection. Passing `null`
        /// shows every title in `_dataCollection`; passing a filter result shows only that list.
        /// </summary>
        private void RefreshDataGridTitle(List<Title> list = null)
        {
            // Sort column and direction are read before `ItemsSource` is replaced, because the new
            // source arrives unsorted.
            string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridTitles);
            ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGridTitles);
            var item = DataGridTitles.SelectedItem;
            DataGridTitles.ItemsSource = list ?? _dataCollection.Titles.ToList();
            DataGridTitles.Items.Refresh();
            // Reapplies the captured sort to the new items.
            DataGridFactory.SortDataGrid(DataGridTitles, sortColumn, direction);
            // The old selection is restored only if the same item is still present. For example,
            // if a search hides the selected title, the grid is left with no selection.
            if (DataGridTitles.Items.Contains(item))
            {
                DataGridTitles.SelectedItem = item;
            }

        }

        #region Title Filter

        /// <summary>
        /// Handlers are added with `+=` and never removed, so each call adds another subscription
        /// to the search box and the reset button.
        /// </summary>
        void InitializeTitleFilter()
        {
            RibbonTitles.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchTitles_KeyDown;
            RibbonTitles.ResetButton.Button.Click += ResetButton_Title_Click;
        }

        private void TextBoxSearchTitles_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {

                    // Only Return starts the search; other keys just edit the text.
                    if (e.Key == Key.Return)
                    {
                        // Uses the same filter call as `SearchTitleExecuted`, so pressing Return
                        // and running the ribbon search command give identical results.
                        RefreshDataGridTitle(TitleSqlFilter.Filter(_dataCollection, RibbonTitles.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchTitleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTitle(TitleSqlFilter.Filter(_dataCollection, RibbonTitles.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetButton_Title_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTitles.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #endregion


        // TextBlocks

        private void CommandNewTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTextBlock.NewButton.IsEnabled)
                {
                    // The `true` argument is also passed in the edit and copy paths for text
                    // blocks; its meaning comes from `TextBlockHandler`.
                    var window = new TextBlockHandler(_dataCollection, true) { Owner = _owner };
                    window.ShowDialog();

                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Follows the same lock, read-only and release pattern as the title edit, applied to the
        /// selected text block.
        /// </summary>
        private void CommandEditTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Other);

            var textBlock = (TextBlock)DataGridTextBlocks.SelectedItem;

            var editLocked = false;

            try
            {
                if (RibbonTextBlock.EditButton.IsEnabled && textBlock != null)
                {
                    var window = new TextBlockHandler(_dataCollection, textBlock, true) { Owner = _owner };

                    if (_syncLogDao.ObjectIsLocked(textBlock))
                    {
                        window.EnableReadOnlyForm(true,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(textBlock);
                        editLocked = true;
                    }

                    window.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                if (editLocked)
                {
                    _syncLogDao.ReleaseObject(textBlock);
                }

                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandCopyTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTextBlock.CopyButton.IsEnabled && DataGridTextBlocks.SelectedItem != null)
                {
                    var textBlock = (TextBlock)DataGridTextBlocks.SelectedItem;
                    // Creates a handler that is never shown, only to run `Copy`. After the copy,
                    // `window.TextBlock` refers to the new text block.
                    var window = new TextBlockHandler(_dataCollection, true);
                    window.Copy(textBlock);

                    // Translations are copied from the source block to the new copy as a separate
                    // step after `Copy`.
                    TranslationController.CopyTranslations(textBlock, window.TextBlock);

                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandDeleteTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTextBlock.DeleteButton.IsEnabled && DataGridTextBlocks.SelectedItem != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.TextBlock.DisplayName) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGridTextBlocks.SelectedItems.Count; i++)
                    {
                        var textBlock = (TextBlock)DataGridTextBlocks.SelectedItems[i];

                        // Same soft-delete sequence as for titles: remove from the live
                        // collection, flag as deleted, queue for storage, write history.
                        _dataCollection.TextBlocks.Remove(textBlock);
                        textBlock.IsDeleted = true;
                        _dataCollection.Storables.Enqueue(textBlock);
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TextBlock, textBlock);
                    }

                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridTextBlocks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTextBlocks.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountTextBlock, DataGridTextBlocks.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountTextBlock);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGridTextBlocks_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var d = e.MouseDevice.DirectlyOver;
                if (d is FrameworkElement)
                {
                    if (((FrameworkElement)d).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEditTextBlock.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }


        /// <summary>
        /// Reruns the text block filter each time the group selection changes, combining the
        /// current search text with the chosen `TextBlockGroup`. The selected item is cast to
        /// `TextBlockGroup`, so the combo box is expected to hold groups or nothing.
        /// </summary>
        private void ComboBoxTextBlockGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGridTextBlock(TextBlockSqlFilter.Filter(_dataCollection, RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.Text,
                    (TextBlockGroup)RibbonTextBlock.ComboBoxTextBlockGroup.GetSelectedComboBoxItem()));
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same sort- and selection-preserving reload as `RefreshDataGridTitle`, but for text
        /// blocks. `null` shows all of `_dataCollection.TextBlocks`.
        /// </summary>
        private void RefreshDataGridTextBlock(List<TextBlock> list = null)
        {
            string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridTextBlocks);
            ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGridTextBlocks);
            var item = DataGridTextBlocks.SelectedItem;
            DataGridTextBlocks.ItemsSource = list ?? _dataCollection.TextBlocks.ToList();
            DataGridTextBlocks.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridTextBlocks, sortColumn, direction);
            if (DataGridTextBlocks.Items.Contains(item))
            {
                DataGridTextBlocks.SelectedItem = item;
            }

        }

        #region TextBlock Filter

        /// <summary>
        /// Wires three triggers for the text block filter: Return in the search box, a change of
        /// group, and the reset button. Like the title version, each call adds subscriptions again.
        /// </summary>
        private void InitializeTextBlockFilter()
        {
            RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchTextBlock_KeyDown;
            RibbonTextBlock.ComboBoxTextBlockGroup.SelectionChanged += ComboBoxTextBlockGroup_SelectionChanged;
            RibbonTextBlock.ResetButton.Button.Click += ResetButton_TextBlock_Click;
        }

        private void TextBoxSearchTextBlock_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridTextBlock(TextBlockSqlFilter.Filter(_dataCollection, RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.Text,
                            (TextBlockGroup)RibbonTextBlock.ComboBoxTextBlockGroup.GetSelectedComboBoxItem()));
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchTextBlockExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTextBlock(TextBlockSqlFilter.Filter(_dataCollection, RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.Text,
                        (TextBlockGroup)RibbonTextBlock.ComboBoxTextBlockGroup.GetSelectedComboBoxItem()));
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetButton_TextBlock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTextBlock.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                // Clearing the group selection may raise
                // `ComboBoxTextBlockGroup_SelectionChanged`, which runs the filter with the
                // already emptied search text, before the full refresh below.
                RibbonTextBlock.ComboBoxTextBlockGroup.SelectedItem = null;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        // ArticleGroup

        private void CommandNewArticleGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonArticleGroup.NewButton.IsEnabled)
                {
                    // The article group dialog gets the owner through its constructor instead of
                    // an `Owner` initializer. Afterwards the tree is rebuilt with the current
                    // ribbon filter still applied.
                    var window = new ArticleGroupingHandler(_owner, _dataCollection);
                    window.ShowDialog();
                    RefreshTreeViewArticleGroup(true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditArticleGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Other);

            // Tree items are `TreeViewItem`s whose `Uid` holds the key used to look up the group.
            // If the selection is not a `TreeViewItem`, `articleGroup` stays null and the edit is
            // skipped.
            var selectedItem = TreeViewArticleGroup.SelectedItem as TreeViewItem;
            var articleGroup = selectedItem != null ? _dataCollection.GetArticleGroup(selectedItem.Uid) : null;

            var editLocked = false;

            try
            {

                // Same lock, read-only and release pattern as the grid edits, using the group
                // resolved from the tree item.
                if (RibbonArticleGroup.EditButton.IsEnabled && articleGroup != null)
                {
                    var window = new ArticleGroupingHandler(_owner, _dataCollection, articleGroup);

                    if (_syncLogDao.ObjectIsLocked(articleGroup))
                    {
                        window.EnableReadOnlyForm(true,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(articleGroup);
                        editLocked = true;
                    }

                    window.ShowDialog();
                    RefreshTreeViewArticleGroup(true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                if (editLocked)
                {
                    _syncLogDao.ReleaseObject(articleGroup);
                }

                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandDeleteArticleGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonArticleGroup.DeleteButton.IsEnabled && TreeViewArticleGroup.SelectedItem != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ArticleGroup.DisplayName) == MessageBoxResult.OK)
                {
                    // The group is looked up from the tree item's `Uid`, not taken from the item
                    // itself.
                    var articleGroup = _dataCollection.GetArticleGroup(((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid);

                    // References to the group are removed before the group leaves `ArticleGroups`,
                    // while it is still part of the collection.
                    _dataCollection.RemoveReferencesForBaseArticleGroup(articleGroup);
                    _dataCollection.ArticleGroups.Remove(articleGroup);
                    articleGroup.IsDeleted = true;
                    _dataCollection.Storables.Enqueue(articleGroup);
                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ArticleGroup, articleGroup);
                    // The tree is rebuilt with the current filter, so the deleted group disappears
                    // from the view.
                    RefreshTreeViewArticleGroup(true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TreeViewArticleGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void TreeViewArticleGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a left-button double click opens the editor. There is no row check as in
                // the grids, so the command itself decides whether a usable item is selected.
                if (e.ChangedButton == MouseButton.Left)
                {
                    CommandEditArticleGroup.Execute(null, null);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Inhalt der TreeView der ArticleGroups neu laden wenn zB ein neuer Artikel angelegt wurde oder ein Filter aktualisiert wurde.
        /// </summary>
        private void RefreshTreeViewArticleGroup(bool useSqlFilter)
        {
            // Stays null when no filter is used; the null then falls through to the full
            // `ArticleGroups` list at the end.
            List<BaseArticleGroup> elements = null;
            if (useSqlFilter)
            {
                string searchText = RibbonArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text;
                // The combo box item is cast to `ArticleType`; a cleared selection passes null
                // into the filter.
                var articleType = (ArticleType)RibbonArticleGroup.ComboBoxFilterArticleType.GetSelectedComboBoxItem();

                elements = BaseArticleGroupSqlFilter.Filter(_dataCollection, searchText, articleType,
                    ArticleGroup.TABLE_NAME, _dataCollection.ArticleGroups.ToList<BaseArticleGroup>());
            }

            // The tree is emptied before it is rebuilt, so no items from the previous view remain.
            TreeViewArticleGroup.Items.Clear();

            // With search text present, the matches are augmented with their parent groups so that
            // each match can still be placed in the hierarchy. For example, a matching subgroup
            // brings its parent along. Filtering by article type alone skips this step.
            if (elements != null && !string.IsNullOrEmpty(RibbonArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text))
            {
                elements = elements.AugmentWithParents();
            }
            // Builds the tree from the filtered list, or from every article group when no filter
            // ran.
            BaseArticleGroupHierachyController.AugmentTreeViewHierachyFromGroups(TreeViewArticleGroup, elements ?? _dataCollection.ArticleGroups.ToList<BaseArticleGroup>(), true);
        }

        #region ArticleGroup Filter

        private void FillArticleGroupFilter()
        {
            // `ItemsSource` is set to null first, so the combo box drops its current items and
            // selection before the new source is assigned.
            RibbonArticleGroup.ComboBoxFilterArticleType.ItemsSource = null;
            // The list comes from `ArticleType.GetTypes(false)` and is wrapped by
            // `CreateNullableSource` before being bound.
            RibbonArticleGroup.ComboBoxFilterArticleType.ItemsSource = ComboBoxController.CreateNullableSource(ArticleType.GetTypes(false));
        }

        private void InitializeArticleGroupFilter()
        {
            // The combo box is filled before its `SelectionChanged` handler is attached, so
            // filling it does not trigger a tree rebuild.
            FillArticleGroupFilter();

            RibbonArticleGroup.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchArticleGroup_KeyDown;
            RibbonArticleGroup.ComboBoxFilterArticleType.SelectionChanged += ComboBoxFilterArticleType_ArticleGroup_SelectionChanged;
            RibbonArticleGroup.ResetButton.Button.Click += ResetButton_ArticleGroup_Click;
        }

        private void TextBoxSearchArticleGroup_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {

                    if (e.Key == Key.Return)
                    {
                        RefreshTreeViewArticleGroup(true);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchArticleGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshTreeViewArticleGroup(true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Any change of article type rebuilds the tree immediately with the current search text,
        /// even when no search has been run.
        /// </summary>
        private void ComboBoxFilterArticleType_ArticleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshTreeViewArticleGroup(true);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetButton_ArticleGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonArticleGroup.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                // Clearing the type selection can raise
                // `ComboBoxFilterArticleType_ArticleGroup_SelectionChanged`, which runs a filtered
                // rebuild before the unfiltered one below.
                RibbonArticleGroup.ComboBoxFilterArticleType.SelectedItem = null;
                _lockFilter = false;
                // Passes `false` so that the rebuild skips the SQL filter and shows every article
                // group.
                RefreshTreeViewArticleGroup(false);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion


        /// <summary>
        /// Creates a new transport in a modal window owned by `_owner`, then reloads all grids once
        /// the dialog closes.
        /// </summary>
        private void CommandNewTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.NewButton.IsEnabled)
                {
                    var window = new TransportHandler(_dataCollection) { Owner = _owner };
                    window.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
