/*
 * Handles the user actions on the position tab: the last-used-positions grid, article selection
 * groups and their numbered shortcuts, callbacks from the instance-choose sub-control, expander
 * coordination, and bulk edits of the positions selected in the articles grid. Every event handler
 * wraps its work in try/catch and logs the exception instead of passing it on. The handlers share
 * the control's state: _dataCollection for lookups, _owner as the owner of each dialog,
 * _articleSelectionGroups for shortcuts, and the Positions and PositionSubGroups collections.
 * Edits to positions mostly follow one sequence: change the positions, store them at once only
 * when PositionOnlyEditingEnabled is set, then call RefreshDataGridPositions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using Microsoft.Win32;
using IxriNo.Visuals.Models;
using CyraRex.Handler;
using CyraRex.Resources;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTab.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region Events

        #region InstanceChooseUserControl

        /// <summary>
        /// Unchecking only writes false to the configuration flag. A failure is logged against
        /// CurrentProcess, unlike most handlers here.
        /// </summary>
        private void CheckBoxAutoChooseInstance_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.ProcessHandlerPositionsTabUserControlAutoChooseInstance = false;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentProcess);
            }
        }

        #endregion

        #region DataGridLastUsedPositions

        /// <summary>
        /// Acts only when the grid becomes visible (NewValue true). Hiding the grid does nothing.
        /// </summary>
        private void GridLastUsedPositions_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if ((bool)e.NewValue)
                {
                    // Columns are built from the configured MiniPositionColumns only while the
                    // grid has none, so they are rendered once and reused on later shows.
                    if (DataGridLastUsedPositions.Columns.Count == 0)
                    {
                        DataGridLastUsedPositions.Columns.Clear();
                        DataGridControls.RenderDataGridColumns(DataGridLastUsedPositions,
                            _dataCollection.Configuration.MiniPositionColumns);
                    }

                    // Data is loaded only while the last-used tab is selected. An unstored process
                    // is saved before the list is built.
                    if (TabItemLastUsedPositions.IsSelected)
                    {
                        if (!_process.IsStored)
                        {
                            SaveProcess();
                        }

                        RenderDataGridLastUsedPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Copies the double-clicked last-used position into the current process together with its
        /// whole tree. The root comes from GetTopPosition, GetChildPositionsRecursive collects it
        /// and all descendants, and PastePosition inserts copies by hashcode. Nothing happens when
        /// CanAddArticles is false or no row is selected.
        /// </summary>
        private void DataGridLastUsedPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (CanAddArticles())
                {
                    var positionHashcodesToCopy = new List<string>();

                    var position = (Position)DataGridLastUsedPositions.SelectedItem;

                    if (position != null)
                    {
                        //Get all articles recursively
                        var childDictionary = GetChildPositionsRecursive(new List<Position> { GetTopPosition(position) }, false);

                        // Keeps the first occurrence of each hashcode in its original order. For
                        // example, hashcodes A, B, A become A, B, so no position is pasted twice.
                        foreach (var posHashcode in childDictionary.Select(pos => pos.Hashcode))
                        {
                            if (!positionHashcodesToCopy.Contains(posHashcode))
                            {
                                positionHashcodesToCopy.Add(posHashcode);
                            }
                        }

                        //Insert copied positions
                        var copiedPositions = PastePosition(positionHashcodesToCopy.ToArray(), false);

                        //Clear linked data
                        foreach (var copiedPosition in copiedPositions)
                        {
                            // The three true flags are passed for every pasted copy, before any
                            // reference articles are added.
                            PositionController.CopySummaryDataToPosition(copiedPosition, true, true, true);
                        }

                        // Reference articles are added only when exactly one position was pasted.
                        // A pasted tree of two or more positions is kept as it is.
                        if (copiedPositions.Count == 1)
                        {
                            //Augment articles from reference positions
                            AugmentPositionsToAddByReferenceArticles(out var positionsToAdd, out var positionsToDelete, copiedPositions.First(), false);

                            // Positions returned as to-delete are merged into the add list, so
                            // both sets are added in the loop below.
                            positionsToAdd.AddRange(positionsToDelete);

                            // Each added position is tied to the current process and the sub group
                            // of the pasted position. Its precalculated serials are cleared and
                            // the serials are hidden.
                            foreach (var positionCreated in positionsToAdd)
                            {
                                positionCreated.Process = CurrentProcess;
                                PositionSetSubGroup(positionCreated, copiedPositions.First().PositionSubGroup);
                                positionCreated.SerialsPrecalculated = null;
                                positionCreated.SerialsVisibility = false;
                            }

                            AddNewPositionsToExistingsPositions(positionsToAdd, false);
                        }

                        // Saves the process after the paste if it is still unstored, so the
                        // inserted positions belong to a stored process.
                        if (!CurrentProcess.IsStored)
                        {
                            SaveProcess();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Checking or unchecking the customer filter rebuilds the last-used list at once.
        /// </summary>
        private void CheckBoxLastUsedPositionsCustomerFilter_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                RenderDataGridLastUsedPositions();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Fills the last-used grid from PositionController.GetLastUsedPositions. Does nothing when
        /// _dataCollection is null.
        /// </summary>
        private void RenderDataGridLastUsedPositions()
        {
            if (_dataCollection != null)
            {
                // Stays an empty string when the filter is unchecked or there is no current
                // customer, and that value is passed on as the customer hashcode.
                var customerHashcode = "";

                if (CheckBoxLastUsedPositionsCustomerFilter.IsChecked == true && CurrentCustomer != null)
                {
                    // For an archive copy, SourceHashcode is used instead of the copy's own
                    // Hashcode.
                    customerHashcode = CurrentCustomer is IArchiveCopy ? ((IArchiveCopy)CurrentCustomer).SourceHashcode : CurrentCustomer.Hashcode;
                }

                // Setting ItemsSource to null first makes the grid rebind, even when the new
                // source is the same instance as before.
                DataGridLastUsedPositions.ItemsSource = null;
                DataGridLastUsedPositions.ItemsSource = PositionController.GetLastUsedPositions(_dataCollection, customerHashcode);
            }
        }
        #endregion

        #region DataGridArticleSelectionGroups
        
        /// <summary>
        /// Opens the group editor as a modal dialog owned by _owner. The groups are reloaded only
        /// if the dialog reports Saved.
        /// </summary>
        private void CommandNewArticleSelectionGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var articleSelectionGroupHandler = new ArticleSelectionGroupHandler(_dataCollection) { Owner = _owner };
                articleSelectionGroupHandler.ShowDialog();

                if (articleSelectionGroupHandler.Saved)
                {
                    InitializeArticleSelectionGroups(_dataCollection);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Edits the selected group in the same dialog. Does nothing when no group is selected.
        /// </summary>
        private void CommandEditArticleSelectionGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var articleSelectionGroup = DataGridArticleSelectionGroups.SelectedItem as ArticleSelectionGroup;

                if (articleSelectionGroup != null)
                {
                    var articleSelectionGroupHandler = new ArticleSelectionGroupHandler(_dataCollection, articleSelectionGroup) { Owner = _owner };
                    articleSelectionGroupHandler.ShowDialog();

                    if (articleSelectionGroupHandler.Saved)
                    {
                        InitializeArticleSelectionGroups(_dataCollection);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Deletes the selected group after the delete confirmation returns OK. The group is
        /// flagged IsDeleted before StoringProcessor.HandleStorable receives it, and it is also
        /// removed from the in-memory collection before the list is reloaded.
        /// </summary>
        private void CommandRemoveArticleSelectionGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var articleSelectionGroup = DataGridArticleSelectionGroups.SelectedItem as ArticleSelectionGroup;

                if (articleSelectionGroup != null)
                {
                    var result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ArticleSelectionGroup");

                    if (result == MessageBoxResult.OK)
                    {
                        articleSelectionGroup.IsDeleted = true;
                        _dataCollection.ArticleSelectionGroups.Remove(articleSelectionGroup);
                        StoringProcessor.HandleStorable(articleSelectionGroup);

                        InitializeArticleSelectionGroups(_dataCollection);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Commands 1 to 9 map to indices 0 to 8, and command 0 maps to index 9, so there are ten
        /// shortcut slots in that order.
        /// </summary>
        private void CommandArticleSelectionGroup1_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(0);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(1);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup3_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(2);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup4_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(3);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup5_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(4);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup6_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(5);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup7_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(6);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup8_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(7);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup9_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(8);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandArticleSelectionGroup0_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSelectionGroupShortcut_Executed(9);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds the articles of the group at the given index. The check requires index + 1 groups,
        /// so index 9 needs at least 10 groups. A missing list or a list that is too short is
        /// ignored.
        /// </summary>
        private void ArticleSelectionGroupShortcut_Executed(int index)
        {
            if(_articleSelectionGroups != null && _articleSelectionGroups.Count >= index + 1)
            {
                AddArticles(_articleSelectionGroups[index], null);
            }
        }

        #endregion

        #region DataGridArticles
        /// <summary>
        /// Double-clicking a selection group adds its articles only if a group is selected and
        /// CommandAddArticles can execute with this control as target.
        /// </summary>
        private void DataGridItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var articleSelectionGroup = DataGridArticleSelectionGroups.SelectedItem as ArticleSelectionGroup;

                if (articleSelectionGroup != null && CommandAddArticles.CanExecute(null, this))
                {
                    AddArticles(articleSelectionGroup, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Builds new positions for a single article summary, which is wrapped as a one-item list,
        /// in the given sub group. Prices, tax, currency, dates and cost centers come from the
        /// current process context. The rental scale is looked up from the process person's
        /// RentalScaleHashcode, and a null hashcode is passed when there is no person.
        /// </summary>
        private List<Position> InstanceChooseUserControl_CreateNewPosition(ArticleSummary summary, PositionSubGroup subGroup)
        {
            List<Position> newPositions = null;

            try
            {
                // When CurrentCustomer is null, no customer discounts are passed. Any exception
                // is logged and null is returned to the caller.
                newPositions = ProcessController.CreatePositions(_dataCollection, CurrentProcessType, WorkingDays, CurrentDayFactorType,
                    CurrentOverwrittenDayFactor, CurrentTax, CurrentPriceGroup, CurrentPricePresentation, CurrentDate, CurrentCustomer,
                    CurrentProcess.Client, CurrentCurrency, CurrencyExchangeFactor, CurrentCustomer?.Discounts, summary.SingleObjectToList(), null,
                    CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, subGroup, CurrentDefaultDiscountForFlatRates, CurrentBillingType, false, false, _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return newPositions;
        }

        /// <summary>
        /// Takes over positions created by the instance-choose control.
        /// </summary>
        private void InstanceChooseUserControl_NewPositionsCreated(object sender, List<Position> newPositions)
        {
            try
            {
                // Only non-null sub groups that are not yet stored count as new. Sub groups
                // already stored are assumed to be in place.
                var newSubGroups = newPositions.Select(p => p.PositionSubGroup)
                    .Where(sub => sub != null && !sub.IsStored).ToList();

                // AddUniqueRange is used, so positions and sub groups that are already present are
                // not added a second time.
                PositionSubGroups.AddUniqueRange(newSubGroups);
                Positions.AddUniqueRange(newPositions);

                // With position-only editing, new sub groups are stored before their positions.
                if (PositionOnlyEditingEnabled)
                {
                    StoringProcessor.HandleStorable(newSubGroups);
                    StoringProcessor.HandleStorable(newPositions);
                }

                // SubGroupsChanged passes the full position list, not only the new positions.
                SubGroupsChanged?.Invoke(this, _positions);

                RefreshDataGridPositions();

                // Selects the first new position. FirstOrDefault gives null for an empty list,
                // which clears the selection.
                DataGridArticles.SelectedItem = newPositions.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// After an article is added to a position, the position is stored and its lock released
        /// under position-only editing.
        /// </summary>
        private void InstanceChooseUserControl_ArticleAddedToPosition(object sender, Position position, ArticleInstance articleInstance)
        {
            try
            {
                if (PositionOnlyEditingEnabled)
                {
                    StoringProcessor.HandleStorable(position);
                    _positionLockHelper.ReleaseObject(position);
                }

                //Select same position index
                _fallbackSelectedIndex = DataGridArticles.Items.IndexOf(position);

                // IndexOf returns -1 when the position is not in the grid, and this clamps it to
                // 0. For example, -1 becomes 0, while 0 and higher indices are kept as they are.
                if (_fallbackSelectedIndex <= 0)
                {
                    _fallbackSelectedIndex = 0;
                }

                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Same store-and-release as for an added article, but the grid is refreshed without
        /// keeping a fallback index.
        /// </summary>
        private void InstanceChooseUserControl_ArticleRemovedFromPosition(object sender, Position position)
        {
            try
            {
                if (PositionOnlyEditingEnabled)
                {
                    StoringProcessor.HandleStorable(position);
                    _positionLockHelper.ReleaseObject(position);
                }

                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Appends each message as a new line to the error box, so messages accumulate; nothing
        /// here clears them. The view scrolls to the newest message and the no-error label is
        /// hidden.
        /// </summary>
        private void InstanceChooseUserControl_NotificationMessageSent(object sender, string e)
        {
            try
            {
                var message = new StringBuilder(TextBoxInstanceChooseErrors.Text);
                message.AppendLine(e);

                TextBoxInstanceChooseErrors.Text = message.ToString();
                TextBoxInstanceChooseErrors.ScrollToEnd();
                NoErrorLabelTextBoxInstanceChooseErrors.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Recomputes disposition progress from all Positions and animates the progress bar to it.
        /// The spare-parts assignment control is then reloaded with the same positions.
        /// </summary>
        private void RefreshDispositionProgress()
        {
            //Disposition progress
            var dispositionProgress = ProcessController.CalculateDispositionProgress(Positions);

            ProgressBarDisposalProgress.SetValueAnimated((double?)dispositionProgress, 200);

            //ServicePositionsSparePartsAssignmentUserControl
            ServicePositionsSparePartsAssignmentUserControl.AugmentForm(CurrentProcess, Positions);
        }

        #endregion

        #region Expander

        /// <summary>
        /// Ignored until the control is initialized. The instance-choose control is loaded with the
        /// current project, process, sub groups and warehouse only when a position is selected. The
        /// positions and info expanders are then closed, so the instance-choose panel is shown
        /// alone.
        /// </summary>
        private void ExpanderButtonInstanceChoose_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var selectedPosition = DataGridArticles.SelectedItem as Position;

                    if (selectedPosition != null)
                    {
                        InstanceChooseUserControl.AugmentForm(CurrentProcessProject, CurrentProcess, UseSubGroups, PositionSubGroups, WorkingDays, Positions, CurrentSourceWarehouse, selectedPosition);
                    }

                    ExpanderButtonPositions.IsExpanded = false;
                    ExpanderInfos.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Opening the positions expander closes the instance-choose expander, which is the reverse
        /// of the handler above.
        /// </summary>
        private void ExpanderButtonPositions_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    ExpanderButtonInstanceChoose.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Position Grid Commands

        /// <summary>
        /// Opens the linked-order dialog for all selected positions. Unlike the cost center and
        /// account edits, this runs even when nothing is selected. Storing and refreshing happen
        /// only when the dialog reports Saved.
        /// </summary>
        private void CommandEditPositionLinkedProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                var selectPositionHandler = new SelectLinkedOrderPositionChooseHandler(_dataCollection, selectedPositions, ProcessHandlerManager.Instance) { Owner = _owner };
                selectPositionHandler.ShowDialog();

                if (selectPositionHandler.Saved)
                {
                    if (PositionOnlyEditingEnabled)
                    {
                        StoringProcessor.HandleStorable(selectedPositions);
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Requires at least one selected position. The single cost center chosen in the dialog is
        /// assigned to every selected position.
        /// </summary>
        private void CommandEditPositionCostCenter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                if (selectedPositions?.Count > 0)
                {
                    var chooseHandler = new CostCenterChooseHandler(_dataCollection) { Owner = _owner };
                    chooseHandler.ShowDialog();

                    if (chooseHandler.Saved)
                    {
                        selectedPositions.ForEach(p => { p.CostCenter = chooseHandler.SelectedObject; });

                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(selectedPositions);
                        }

                        RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Works like the cost center edit but sets CounterCostCenter. Both edits use the same
        /// CostCenterChooseHandler.
        /// </summary>
        private void CommandEditPositionCounterCostCenter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                if (selectedPositions?.Count > 0)
                {
                    var chooseHandler = new CostCenterChooseHandler(_dataCollection) { Owner = _owner };
                    chooseHandler.ShowDialog();

                    if (chooseHandler.Saved)
                    {
                        selectedPositions.ForEach(p => { p.CounterCostCenter = chooseHandler.SelectedObject; });

                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(selectedPositions);
                        }

                        RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the chosen account on every selected position. The position's tax is overwritten
        /// only when the account has a tax; otherwise each position keeps its current tax.
        /// </summary>
        private void CommandEditPositionAccount_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                if (selectedPositions?.Count > 0)
                {
                    var chooseHandler = new AccountChooseHandler(_dataCollection) { Owner = _owner };
                    chooseHandler.ShowDialog();

                    if (chooseHandler.Saved)
                    {
                        selectedPositions.ForEach(p =>
                        {
                            p.SetAccount(chooseHandler.SelectedObject);

                            if (chooseHandler.SelectedObject.Tax != null)
                            {
                                p.SetTax(chooseHandler.SelectedObject.Tax);
                            }
                        });

                        if (PositionOnlyEditingEnabled)
                        {
                            StoringProcessor.HandleStorable(selectedPositions);
                        }

                        RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The bulk dialog receives the selected positions and applies the day factors to them
        /// itself. This handler only stores the positions and refreshes the grid when the dialog
        /// reports Saved.
        /// </summary>
        private void CommandEditPositionDayFactor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                var dayFactorHandler = new DayFactorBulkEditHandler(_dataCollection, selectedPositions) { Owner = _owner };
                dayFactorHandler.ShowDialog();

                if (dayFactorHandler.Saved)
                {
                    if (PositionOnlyEditingEnabled)
                    {
                        StoringProcessor.HandleStorable(selectedPositions);
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }



        #endregion
    }
}
