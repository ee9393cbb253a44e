/*
 * Filters a process's positions and rebuilds every view of them in the positions tab.
 * RefreshDataGridPositions is the entry point: it prepares subgroups and generated fee and
 * insurance positions, then narrows the list through FilterPositions and, when there is no text
 * search, by the selected subgroup. After that it rebinds the subgroup panel, the data grid and
 * the totals. Sort order and selection are saved by GetSelection before the rebuild and restored
 * by SetSelection after it. PropertyChanged handlers are moved from all positions onto the visible
 * ones, so only displayed positions reach Position_PropertyChanged.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Storable = IxriNo.DataWarehouse.Models.Storable;

namespace CyraRex.Resources
{
        public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        /// <summary>
        /// Applies the text search first, then each ticked PositionFilter in turn to the remaining
        /// list, so all ticked filters must hold at once.
        /// </summary>
        private List<Position> FilterPositions(IEnumerable<Position> positions, string input)
        {
            List<Position> filteredPositions = new List<Position>();
            // An empty or null search keeps every position, including null entries, which only the
            // wildcard branch drops.
            if (!string.IsNullOrEmpty(input))
            {
                Wildcard wildcard = new Wildcard(input);
                List<Position> matchingPositions = positions.Where(p => p != null && p.PositionContainValue(wildcard)).ToList();
                filteredPositions = matchingPositions;
            }
            else
            {
                filteredPositions = positions.ToList();
            }

            // The warning icon and label are updated only here, so while SelectedItems is null
            // they keep their previous visibility.
            if (this.MultiComboBoxPositionsFilter.SelectedItems != null)
            {                
                var filterEnumCollection = this.MultiComboBoxPositionsFilter.SelectedItems.Cast<PositionFilter>();

                if(filterEnumCollection.Any())
                {
                    this.FilterWarningImage.Visibility = Visibility.Visible;
                    this.FilterWarningLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    this.FilterWarningImage.Visibility = Visibility.Collapsed;
                    this.FilterWarningLabel.Visibility = Visibility.Collapsed;
                }

                if (filterEnumCollection.Contains(PositionFilter.HideChildren))
                {
                    // Keeps top-level positions that have neither a parent nor a reference parent,
                    // plus any position whose disposition status is red or yellow, so children
                    // with problems stay visible.
                    filteredPositions = filteredPositions.Where(p =>
                        (string.IsNullOrEmpty(p.ReferenceParentPositionHashcode) && string.IsNullOrEmpty(p.ParentPositionHashcode)) || p.DispositionStatus.In(StatusColor.Red, StatusColor.Yellow)
                    ).ToList();
                }

                // This option is inverted: unless old revisions are explicitly requested, only the
                // last revision of each position survives.
                if (!filterEnumCollection.Contains(PositionFilter.ShowOldRevisions))
                {
                    filteredPositions = filteredPositions.Where(p => p.IsLastRevision).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideCrewPositions))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsCrewPosition).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideTransportPositions))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsTransportPosition).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideMaterialPositions))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsMaterialPosition).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideHelperPositions))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsHelperPosition).ToList();
                }

                // Acts as a restriction rather than a hiding rule: once ticked, non-critical
                // positions disappear.
                if (filterEnumCollection.Contains(PositionFilter.ShowCriticalPosition))
                {
                    filteredPositions = filteredPositions.Where(p => p.IsCriticalPosition).ToList();
                }

                // If both this and ShowOnlyNotFullyOrdered are ticked, the two opposite conditions
                // leave an empty list.
                if (filterEnumCollection.Contains(PositionFilter.ShowOnlyFullyOrdered))
                {
                    filteredPositions = filteredPositions.Where(p => p.IsFullyOrdered).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.ShowOnlyNotFullyOrdered))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsFullyOrdered).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideHiddenPrintout))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsHidden).ToList();
                }
                if (filterEnumCollection.Contains(PositionFilter.HidePricesHiddenPrintout))
                {
                    filteredPositions = filteredPositions.Where(p => !p.PricesAreHidden).ToList();
                }
                if (filterEnumCollection.Contains(PositionFilter.HidePackingListHiddenPrintout))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsHiddenOnPacklist).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideUnincluded))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IgnoreForDispo).ToList();
                }


                if(filterEnumCollection.Contains(PositionFilter.HideOptional))
                {
                    filteredPositions = filteredPositions.Where(p => !p.OptionalPosition).ToList();
                }


                // Only dates are compared, so a start at 08:00 on the same day as the first
                // working day does not count as differing.
                if (filterEnumCollection.Contains(PositionFilter.ShowOnlyDifferingPlannedRuntime))
                {
                    // A position with a planned runtime but no matching working day counts as
                    // differing.
                    filteredPositions = filteredPositions.Where(p => (p.PlannedRuntimeStart.HasValue && p.PlannedRuntimeStart.Value.Date != p.FirstWorkingDay?.Date) || (p.PlannedRuntimeEnd.HasValue && p.PlannedRuntimeEnd.Value.Date != p.LastWorkingDay?.Date)).ToList();
                }

                if (filterEnumCollection.Contains(PositionFilter.HideFullyDisposed))
                {
                    filteredPositions = filteredPositions.Where(p => p.DeviceAssignmentStatus != DeviceAssignmentStatus.Full).ToList();
                }

                // Keeps only positions that are neither helpers nor excluded from disposition and
                // whose source warehouse status is not OK.
                if (filterEnumCollection.Contains(PositionFilter.StatusSourceWarehouseNotOk))
                {
                    filteredPositions = filteredPositions.Where(p => !p.IsHelperPosition && !p.IgnoreForDispo && !p.StatusSourceWarehouseOK).ToList();
                }
            }
            return filteredPositions;
        }

        /// <summary>
        /// Builds a root-first path by walking ParentPositionSubGroup upward from the single
        /// selected subgroup and then reversing the list. With zero or several selected subgroups,
        /// the path is empty.
        /// </summary>
        private List<PositionSubGroup> GetPathToSubGroup(List<PositionSubGroup> positionSubGroup, PositionSubGroup target)
        {

            List<PositionSubGroup> path = new List<PositionSubGroup>();
            for (var curItem = SelectedSubGroups.Count == 1 ? SelectedSubGroups[0]: null; curItem != null; curItem = curItem.ParentPositionSubGroup)
            {
                path.Add(curItem);
            }
            path.Reverse();
            return path;
        }

        /// <summary>
        /// Stores the grid's sort order and selection before the grid is rebound. The sort
        /// descriptions are copied into new values, and the selection is kept as position hashcodes
        /// rather than Position objects.
        /// </summary>
        private void GetSelection()
        {
            this._sortCollection.Clear();
            var currentSortDescriptions = this.DataGridArticles.Items.SortDescriptions;
            foreach(var sd in currentSortDescriptions)
            {
                this._sortCollection.Add(new SortDescription(sd.PropertyName, sd.Direction));
            }

            _selectedItems = this.DataGridArticles.SelectedItems.Cast<Position>().Select(p => p.Hashcode).ToList();
        }

        private void SetSelection()
        {
            // When nothing was sorted, the grid is left in the order in which it was assigned.
            if (this._sortCollection.Count > 0)
            {
                DataGridFactory.SortDataGrid(this.DataGridArticles, this._sortCollection);
            }


            SetSelectedItems();
        }

        private void GenerateContextMenu()
        {
            // The planning UI gets its own grid menu, which is built without the process variation
            // and the grid. The quick-add panel and text box always get a menu, differing only by
            // the boolean flag.
            if (!IsPlanningUI)
            {
                this.DataGridArticles.ContextMenu = this._contextMenu.GetContextMenuPositions(this, CurrentProcessType, PositionSubGroups, CurrentProcessVariation, this.DataGridArticles);
            }
            else
            {
                this.DataGridArticles.ContextMenu = this._contextMenu.GetContextMenuPositionsPlanning(this, CurrentProcessType, PositionSubGroups);
            }
            this.PanelQuickAdd.ContextMenu = this._contextMenu.GetContextMenuQuickAdd(this, false);
            this.TextBoxQuickAdd.ContextMenu = this._contextMenu.GetContextMenuQuickAdd(this, true);
        }

        /// <summary>
        /// Rebuilds the whole tab. Unless forceUpdate is set, it returns early when the page has
        /// not been seen yet or when RefreshController refuses this control's hash code. It always
        /// returns when there is no current process, even when forceUpdate is set. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        public void RefreshDataGridPositions(string textSearch = null, bool forceUpdate = false)
        {
            try
            {
                //Check and abort if user hasn't seen this page yet, so we avoid unnecessary refresh calls.
                if ((!forceUpdate) && ((!_seen) || !RefreshController.CanExecute(this.GetHashCode())) || CurrentProcess == null)
                    return;

                _generalGroup.Process = CurrentProcess;

                // Set inside the try block so that the finally block resets it even when a step
                // throws.
                _isRefreshing = true;

                // Hide the refresh button
                ButtonRefresh.Visibility = Visibility.Collapsed;

                // Save selection settings
                GetSelection();

                // The subgroup form is read-only when subgroups are turned off or the whole tab is
                // read-only.
                if ((!_useSubGroups) || (IsReadOnly))
                {
                    PositionSubGroupItemUserControl.EnableReadOnlyForm(true);
                }
                else
                {
                    PositionSubGroupItemUserControl.EnableReadOnlyForm(false);
                }
                if (_useSubGroups)
                {
                    PositionSubGroups.ForEach(psg =>
                    {
                        // Links subgroups that have a process hashcode but no Process object to
                        // the current process when the hashcodes match. Other subgroups are left
                        // untouched.
                        if ((psg is not null) && (psg.Process is null) && (!string.IsNullOrEmpty(psg.ProcessHashcode)))
                            if (psg.ProcessHashcode == CurrentProcess?.Hashcode)
                                psg.Process = CurrentProcess;
                    });


                    PositionController.CheckPositionForSubGroup(_positions, PositionSubGroups);
                    PositionController.CleanUpSubGroupOrderNumbers(PositionSubGroups.Cast<SubGroupBase>().ToList());
                }
                else
                {
                    // Without subgroups, all positions are checked against the single general
                    // group, which was bound to the current process above.
                    PositionController.CheckPositionForSubGroup(_positions, new List<PositionSubGroup>() {_generalGroup } );
                }

                // Generated fee and insurance positions go into the full list before display
                // indexes are calculated, so they are numbered and filtered like the others.
                Storable.Position calcProjectFee = ProcessController.CalculateProjectFee(this.CurrentProcess);
                if (calcProjectFee != null)
                    _positions.AddUnique(calcProjectFee);

                Storable.Position calcInsurance = ProcessController.CalculateInsurance(this.CurrentProcess);
                if (calcInsurance != null)
                    _positions.AddUnique(calcInsurance);


                Storable.Position.CalculatePositionDisplayIndex(this._dataCollection.Configuration, this._positions, this.PositionSubGroups);
                // Re-calculate positions

                RemoveEventHandler(_positions);
                // Handlers were removed from every position above but are added back only to
                // filtered positions further down, so hidden positions stop reporting changes.
                List<Position> filteredPositions = FilterPositions(_positions, textSearch);


                List<PositionSubGroupItem> positionSubGroupItems = new List<PositionSubGroupItem>();
                List<PositionSubGroupItemLevel> positionSubGroupItemLevels = new List<PositionSubGroupItemLevel>();
                // The subgroup levels are built from the filtered list before the subgroup filter
                // below narrows it, so the subgroup panel still shows every group.
                CreatePositionSubGroupLevels(filteredPositions, positionSubGroupItems, positionSubGroupItemLevels);

             
                // A text search skips the subgroup filter, so search results span all subgroups.
                if (string.IsNullOrEmpty(textSearch))
                    filteredPositions = FilterPositionsBySubGroup(filteredPositions);

                OrderConnectionController.CalculatePositionOrderedQuantity(this._dataCollection, this.CurrentProcess, filteredPositions);
                // Update Details Tab
                RefreshPositionSubGroupDetails();

                // Clearing ItemsSource first forces the control to rebuild its items even when the
                // new list holds the same content.
                PositionGroupItemsControl.ItemsSource = null;  // Reset binding to force full refresh
                PositionGroupItemsControl.ItemsSource = positionSubGroupItemLevels;
                PositionGroupItemsControl.Items.Refresh(); // And refresh all (full refresh)
                PositionGroupItemsControl.UpdateLayout(); // And update the layout (if needed)

                // Depths are written onto each position and its descendants, with the hierarchy
                // built only from filtered positions.
                var hierarchy = filteredPositions.BuildHierarchyFromFlatList(p => p.Hashcode, 
                    p => p.ParentPositionHashcode, p => p.ReferenceParentPositionHashcode, 
                    p => p.AlternativeParentPositionHashcode, 
                    p => p.ParentPlanningPositionHashcode);
                foreach (var item in hierarchy)
                {
                    item.Item.TmpHierarchyDepth = item.Depth;
                    item.RecursionLoopChilds((t) => {
                        t.Item.TmpHierarchyDepth = t.Depth;
                    });
                }

                // The totals cover only the visible positions. Prices, weight, down payments and
                // the ADR sum below use the full list.
                RenderSums(filteredPositions);


                CalculateAndRenderPrices(_positions,_processDiscount);

                RenderWeight(_positions);

                HandleSourceWarehouseTargetWarehouseLabelTranslationVisibility();


               this.DownPaymentsUserControl.Positions = _positions.ToList();
               this.DownPaymentsUserControl.ProcessDiscount = _processDiscount;

                RefreshDispositionProgress();

                AddEventHandler(filteredPositions);

                // Positions are bound in ascending Pos order, and SetSelection then reapplies any
                // saved user sort on top of this order.
                DataGridControls.AssignDataToDataGrid(this.DataGridArticles, filteredPositions.OrderBy(pos => pos.Pos));


                GenerateContextMenu();


                SetSelection();

                this.LabelADRSumText.Content = ProcessController.CalculateADRSum(_dataCollection, _positions);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        /// <summary>
        /// Helper positions are left out. For example, charged amounts of 2 and 3 plus a helper
        /// with 5 give SumAmount 5.
        /// </summary>
        private void RenderSums(IEnumerable<Position> filteredPositions)
        {
            var relevantPositions = filteredPositions.Where(p => !p.IsHelperPosition).ToList();
            SumAmount = relevantPositions.Sum(p => p.ChargedAmount);
            SumInquired = relevantPositions.Sum(p => p.InquiredQuantity);
            SumOrdered = relevantPositions.Sum(p => p.OrderedQuantity);
        }

        private List<Position> FilterPositionsBySubGroup(IEnumerable<Position> filteredPositions)
        {
            return PositionController.GetPositionsBySubGroup(filteredPositions, PositionSubGroups, this.SelectedSubGroups);
        }

        /// <summary>
        /// Removing before adding keeps each position subscribed once. Unsubscribing a handler that
        /// is not attached does nothing, while a second += would run the handler twice.
        /// </summary>
        private void ReplaceEventHandler(List<Position> filteredPositions)
        {
            RemoveEventHandler(filteredPositions);
            AddEventHandler(filteredPositions);
        }

        public void RemoveEventHandler(IEnumerable<Position> filteredPositions)
        {
            foreach (Position position in filteredPositions)
            {
                position.PropertyChanged -= Position_PropertyChanged;
            }
        }

        public void AddEventHandler(List<Position> filteredPositions)
        {
            foreach (Position position in filteredPositions)
            {
                position.PropertyChanged += Position_PropertyChanged;
            }
        }

        /// <summary>
        /// Only a change to IsRequestable while position-only editing is enabled is acted on: the
        /// position is marked as changed and passed to StoringProcessor. All other property changes
        /// are ignored here.
        /// </summary>
        private void Position_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PositionOnlyEditingEnabled && (e.PropertyName == "IsRequestable"))
            {
                (sender as Position).HasChanged = true;
                StoringProcessor.HandleStorable((sender as Position));
            }
        }
    }
}
