/*
 * Runs the billing-basket tab: it creates, renames and soft-deletes baskets, adds billing
 * positions, text lines and flat-rate groups to the selected basket, and deletes or reorders
 * basket positions. The handlers share the partial class's lists (_billingBaskets,
 * _billingBasketPositions, _billingPositions) and the selection in _selectedBillingBasket.
 * RerenderGridBasketPositions rebuilds _currentBillingBasketPositions from those lists. The
 * process helpers read _currentBillingBasketPositions to skip positions already in the basket, so
 * it must be re-rendered after every change. Every command handler catches its exceptions and
 * passes them to ex.Log instead of letting them reach WPF.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using LiveCharts.Wpf;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für PositionsCalculation.xaml
    /// </summary>
    public partial class PositionsCalculationUserControl : UserControl
    {
        #region PositionCalculationTabContent
        /// <summary>
        /// Rebuilds the basket-positions grid for _selectedBillingBasket as a flat list: each
        /// top-level position is followed by its children. It renumbers Order, refreshes the
        /// auto-invoice controls and the billable date range, and restores the previous row
        /// selection if that item is still shown.
        /// </summary>
        public void RerenderGridBasketPositions()
        {
            // The selection is saved before ItemsSource is cleared, because clearing it drops the
            // selection.
            var selectedItem = DataGridBasketPositions.SelectedItem;
            DataGridBasketPositions.ItemsSource = null;
            // Every "used" flag is reset first, so billing positions that were removed from the
            // basket or belong to another basket show as unused again.
            _billingPositions.ForEach(b => b.PositionIsUsedInBillingBasketPosition = false);
            if (_selectedBillingBasket != null)
            {
                //apply ordering in datasource, otherwise items can dissapeare from list
                _currentBillingBasketPositions = _billingBasketPositions.Where(b => b.BillingBasket == _selectedBillingBasket && b.IsDeleted == false).OrderBy(bbPos => bbPos.Order).ToList();
                // Only positions that carry a BillingPosition are flagged; text and flat-rate
                // group rows have nothing to mark.
                _currentBillingBasketPositions.Where(bbp => bbp.BillingPosition != null).ToList().ForEach(b => b.BillingPosition.PositionIsUsedInBillingBasketPosition = true);
                //Flachpreispositionen am ende anfügen
                var billingBasketPositions = new List<BillingBasketPosition>();
                // The lookup is keyed by parent hashcode. Key null gives the top-level rows, and a
                // row's own Hashcode gives its children, each group in Order sequence.
                var childPositionLookup = _currentBillingBasketPositions.OrderBy(bbPos => bbPos.Order).ToLookup(bbp => bbp.ParentBillingBasketPositionHashcode);
                // Only top-level rows and their direct children are added. A row whose parent is
                // not a top-level row of this basket does not appear in the grid.
                foreach (var billingBasketPosition in childPositionLookup[null]) // top level first
                {
                    billingBasketPositions.Add(billingBasketPosition);
                    billingBasketPositions.AddRange(childPositionLookup[billingBasketPosition.Hashcode]);
                }
                // Order is renumbered to match the displayed sequence. For example, top A (Order
                // 0), child a1 of A (Order 5) and top B (Order 1) become A=0, a1=1, B=2.
                for (int i = 0; i < billingBasketPositions.Count; i++)
                {
                    billingBasketPositions[i].Order = i;
                }

                //Positions die untergeordnet sind filtern falls Checkbox nicht markiert ist
                if (!(this.CheckBoxShowFlatRateChildPositions.IsChecked ?? false))
                {
                    // Hiding the children happens after renumbering, so their Order values stay in
                    // the sequence even when the checkbox is unchecked.
                    billingBasketPositions = billingBasketPositions.Where(bbp => String.IsNullOrEmpty(bbp.ParentBillingBasketPositionHashcode)).ToList();
                }

                DataGridBasketPositions.ItemsSource = billingBasketPositions;
                //Init AutoInvoice-Tab
                var wasInitialized = _isInitialized;
                // _isInitialized is cleared while the combo box is set and its handler is called
                // directly, then restored. This lets the handler tell a programmatic load apart
                // from a user change.
                _isInitialized = false;
                ComboBoxIntervalAutoInvoice.SelectedItem = _selectedBillingBasket.IntervalAutoInvoice;
                ComboBoxIntervalAutoInvoice_SelectionChanged(null, null);
                _isInitialized = wasInitialized;
                DatePickerLastAutoInvoice.SelectedDate = _selectedBillingBasket.LastAutoInvoice;
                DatePickerNextAutoInvoice.SelectedDate = _selectedBillingBasket.NextAutoInvoice;
                CheckBoxPauseAutoInvoice.IsChecked = _selectedBillingBasket.PauseAutoInvoice;
                //=========== End Init
                //calculate billable days in basket
                this._firstBillableDateSelectedBillingBasket = billingBasketPositions.Where(sl => sl.FirstBillableDate.HasValue).Min(sl => sl.FirstBillableDate);
                this._lastBillableDateSelectedBillingBasket = billingBasketPositions.Where(sl => sl.LastBillableDate.HasValue).Max(sl => sl.LastBillableDate);
                CalculateSummaryValues();
            }
            else
            {
                _currentBillingBasketPositions = new List<BillingBasketPosition>();
                this._firstBillableDateSelectedBillingBasket = null;
                this._lastBillableDateSelectedBillingBasket = null;
            }
            // The plan-billing date picker can only show dates within the basket's billable range.
            // A null bound leaves that side open.
            DatePickerPlanBillingDate.DisplayDateStart = _firstBillableDateSelectedBillingBasket;
            DatePickerPlanBillingDate.DisplayDateEnd = _lastBillableDateSelectedBillingBasket;

            _currentBillingBasketPositions.CleanUpOrderNumbers();
            // Selection is restored only if the same object is still in the grid. Deleted rows and
            // hidden children stay unselected.
            if (DataGridBasketPositions.Items.Contains(selectedItem))
                DataGridBasketPositions.SelectedItem = selectedItem; //Important for editing and changing order
        }

        /// <summary>
        /// Sets MarkedAsCalculated on every entry of _positions. Nothing is re-rendered afterwards.
        /// </summary>
        private void ButtonMarkAsCalculated_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (Position position in _positions)
	            {
                    position.MarkedAsCalculated = true;       
	            }
             
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a basket in the current credit-note mode. It is linked to the project if one is
        /// set, otherwise to the first process, which may be null.
        /// </summary>
        private void CommandAddBillingBasket_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var billingBasket = new BillingBasket() { IsLoaded = true, IsCreditNote = this._isCreditNoteMode };
                if (this._processProject == null)
                {
                    billingBasket.Process = this._processes.FirstOrDefault();
                }
                else
                {
                    billingBasket.ProcessProject = this._processProject;
                }

                // The dialog reads and writes the name through these two lambdas, so it edits the
                // new basket directly.
                var handler = new SimpleTextHandler(_dataCollection.GetTranslation("WindowBillingBasketTitle"),
                               _dataCollection.GetTranslation("FormName"),
                               () => { return billingBasket.Name; },
                               s => { billingBasket.Name = s; })
                { Owner = _owner };
                handler.ShowDialog();
                // The basket is added to the list and selected only if the dialog was saved.
                // Otherwise the new object is discarded.
                if (handler.Saved)
                {
                    _billingBaskets.Add(billingBasket);
                    _selectedBillingBasket = billingBasket;
                    RenderGridBillingBaskets();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Renames the basket selected in the grid, which can differ from _selectedBillingBasket.
        /// The grid is redrawn only after a save.
        /// </summary>
        private void CommandEditBillingBasket_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var billingBasket = DataGridBillingBaskets.SelectedItem as BillingBasket;
                if (billingBasket != null)
                {
                    var handler = new SimpleTextHandler(_dataCollection.GetTranslation("WindowBillingBasketTitle"),
                                   _dataCollection.GetTranslation("FormName"),
                                   () => { return billingBasket.Name; },
                                   s => { billingBasket.Name = s; })
                    { Owner = _owner };
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        RenderGridBillingBaskets();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Soft-deletes the selected basket and all of its positions by setting IsDeleted. It acts
        /// only when exactly one grid row is selected.
        /// </summary>
        private void CommandDeleteBillingBasket_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var billingBasket = _selectedBillingBasket;
                if (DataGridBillingBaskets.SelectedItems.Count == 1 && billingBasket != null)
                {
                    //1. Positionen löschen
                    foreach (var billingBasketPosition in _billingBasketPositions.Where(b => b.BillingBasket == billingBasket))
                    {
                        billingBasketPosition.IsDeleted = true;
                    }
                    //2. BillingBasket löschen
                    billingBasket.IsDeleted = true;
                    // All three grids are redrawn. This clears the basket view and marks the freed
                    // billing positions as unused in the positions grid.
                    RenderGridBillingBaskets();
                    RerenderGridBasketPositions();
                    RerenderDataGridBillingPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds every billing position sorted by process and then by Pos. The insert index goes up
        /// by one each time, so the new rows keep that sequence.
        /// </summary>
        private void CommandAddAllPositionsToBasket_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                // Already-used positions are not filtered out here, so running this twice adds
                // duplicates.
                foreach (var billingPosition in _billingPositions.OrderBy(x => x.Position.Process).ThenBy(y => y.Position.Pos).ToList())
                {
                    CreateBillingBasketPosition(billingPosition, addAtPosition++);
                }
                RerenderGridBasketPositions();
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Adds only the billing positions the grid currently shows, in display order. Each item is
        /// cast to BillingPosition.
        /// </summary>
        private void CommandAddAllVisiblePositionsToBasket_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                foreach (BillingPosition billingPosition in DataGridBillingPositions.ItemsSource)
                {
                    CreateBillingBasketPosition(billingPosition, addAtPosition++);
                }
                RerenderGridBasketPositions();
            }
            catch (System.Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Erstellt wird eine neue Fixpreisgruppe mit einem übergebenen Namen. Der Name ist identisch
        /// der parentProcess.Identifier:parentProcess.EventName konkateniert wurde.
        /// Die Fixpreisgruppen werden nur erstellt falls es sich um eine flatrate-child-Positionen handelt.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandAddProcessFlatRateToBasket_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                // Acts only when the command comes from a context menu item on a TreeViewItem
                // bound to a Process. Any other sender does nothing.
                if (sender is MenuItem menuItem && menuItem.DataContext is TreeViewItem treeViewItem2 && treeViewItem2.DataContext is Process parentProcess)
                {
                    // The group is named "Identifier - EventName" of the clicked process.
                    CreateProcessFlatRateBasketPosition(parentProcess, parentProcess.Identifier + " - " + parentProcess.EventName, addAtPosition++);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds a process as three parts in this order: a text header with the process name, a
        /// flat-rate group, then its normal positions. Each helper skips positions already in the
        /// basket.
        /// </summary>
        private void CommandAddProcessToBasket_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                if (sender is MenuItem menuItem && menuItem.DataContext is TreeViewItem treeViewItem2 && treeViewItem2.DataContext is Process parentProcess)
                {
                    // Each helper is given the next index, yet the flat-rate helper can fill
                    // several slots. The final sequence comes from the Order renumbering in
                    // RerenderGridBasketPositions.
                    CreateProcessTextBasketPosition(parentProcess, addAtPosition++);
                    CreateProcessFlatRateBasketPosition(parentProcess, _dataCollection.GetTranslation("FlatRate"), addAtPosition++);
                    CreateProcessNormalPositions(parentProcess, addAtPosition++);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// The header text is "Identifier - EventName" of the process.
        /// </summary>
        private void CreateProcessTextBasketPosition(Process process, int addAtPosition = int.MaxValue)
        {
            CreateTextBillingBasketPosition(process.Identifier + " - " + process.EventName, false, addAtPosition);
        }

        /// <summary>
        /// Collects the process's flat-rate billing positions that are not yet in the current
        /// basket, sorted by Position.Order. It places them as children under a new flat-rate group
        /// row. If none remain, no group is created.
        /// </summary>
        private void CreateProcessFlatRateBasketPosition(Process process, string defaultFlatRateName, int addAtPosition = int.MaxValue)
        {
            var processFlatRatesToBasket = _billingPositions.Where(bp =>
                   (bp.Position?.ProcessHashcode == process.Hashcode)
                   && (bp.Position?.BillingType == BillingType.FlatRate
                   && !this._currentBillingBasketPositions.Any(bbp => bbp.PositionHashcode == bp.Position?.Hashcode))
                   ).OrderBy(bbPos => bbPos.Position?.Order)
                   .ToList();

            if (processFlatRatesToBasket.Count > 0)
            {
                var childBasketPositions = new List<BillingBasketPosition>();

                // create a new group position
                var flatRateBasketPosition = CreateFlatRateBillingBasketPosition(defaultFlatRateName, false, (addAtPosition++));
                foreach (var billingPosition in processFlatRatesToBasket)
                {
                    var billingBasketPosition = CreateBillingBasketPosition(billingPosition, (addAtPosition++));
                    // The parent hashcode is what RerenderGridBasketPositions uses to place the
                    // child under this group and what the child filter hides.
                    billingBasketPosition.ParentBillingBasketPositionHashcode = flatRateBasketPosition.Hashcode;
                    childBasketPositions.Add(billingBasketPosition);
                }
                //at first group position
                OrderableController.AddAtPosition(flatRateBasketPosition.ChildBasketPositions, childBasketPositions, 0);
                RerenderGridBasketPositions();
            }
        }

        /// <summary>
        /// Adds the process's normal-type billing positions that are not yet in the basket. They
        /// keep their order in _billingPositions, and a re-render runs only if any were added.
        /// </summary>
        private void CreateProcessNormalPositions(Process process, int addAtPosition = int.MaxValue)
        {
            var processNormalPositionsToBasket = _billingPositions.Where(bp =>
                   (bp.Position?.ProcessHashcode == process.Hashcode) 
                   && (bp.Position?.BillingType == BillingType.Normal
                   && !this._currentBillingBasketPositions.Any(bbp => bbp.PositionHashcode == bp.Position?.Hashcode))
                   ).ToList();
            if (processNormalPositionsToBasket.Count() > 0)
            {
                foreach (var billingPosition in processNormalPositionsToBasket)
                {
                    CreateBillingBasketPosition(billingPosition, (addAtPosition++));
                }
                RerenderGridBasketPositions();
            }
        }

        

        private void CommandAddBillingBasketTextPosition_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                // A re-render runs only if a row was actually created. A null result, for example
                // from a cancelled entry, leaves the grid unchanged.
                if (this.CreateTextBillingBasketPosition(null, true, addAtPosition) != null)
                {
                    RerenderGridBasketPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandAddBillingBasketFlatRatePosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                int addAtPosition = GetBillingBasketPositionAddAtPosition();

                if (this.CreateFlatRateBillingBasketPosition(null, true, addAtPosition) != null)
                {
                    RerenderGridBasketPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteBillingBasketPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deletion runs only after the user confirms the dialog.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "BillingBasketPosition") == MessageBoxResult.OK)
                {
                    //iterate list copy, because list can be modified during foreach
                    foreach (var bbp in DataGridBasketPositions.SelectedItems.Cast<BillingBasketPosition>().ToList())
                    {
                        DeleteSingleBillingBasketPosition(bbp);
                    }
                    RerenderGridBasketPositions();
                    RerenderDataGridBillingPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Soft-deletes one row. A flat-rate group also deletes all of its children, so no orphaned
        /// children are left; deleting a single child leaves its group in place.
        /// </summary>
        private void DeleteSingleBillingBasketPosition(BillingBasketPosition billingBasketPosition)
        {
            if (billingBasketPosition != null)
            {
                billingBasketPosition.IsDeleted = true;
                if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.FlatRateGroup)
                {
                    billingBasketPosition.ChildBasketPositions.ForEach(cbbp => cbbp.IsDeleted = true);
                }
            }
        }

        /// <summary>
        /// Moves the selected rows up by one within their own level: either among the top-level
        /// rows or inside their parent group's children.
        /// </summary>
        private void CommandMoveBillingBasketPositionUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Convert to list, because the order in selected list not be ascending
                var selectedItems = DataGridBasketPositions.SelectedItems.OfType<BillingBasketPosition>().ToList();
                if (selectedItems?.Count > 0)
                {
                    // The level is taken from the first selected row only. A selection that mixes
                    // top-level rows and children is treated as that first row's level.
                    var parentHashcode = selectedItems.FirstOrDefault().ParentBillingBasketPositionHashcode;

                    //move is a top level item
                    if (String.IsNullOrEmpty(parentHashcode))
                    {
                        //Find all top level items
                        var collection = _currentBillingBasketPositions.Where(bbp => bbp.IsFlatRateChild == false).ToList();
                        //DataSource Collection with selectedItems (within second paramter)
                        OrderableController.MoveUp(collection, selectedItems);
                    }
                    else //moved Item is a child item
                    {
                        //get parent item
                        var parent = _currentBillingBasketPositions.FirstOrDefault(bbpos => bbpos.Hashcode == parentHashcode);
                        // If the parent is not in the current basket, nothing moves, but the grid
                        // is still re-rendered.
                        if (parent != null) //if no parent item exists then expand crashes
                        {
                            OrderableController.MoveUp(parent.ChildBasketPositions, selectedItems);
                        }
                    }
                    // The re-render turns the new sequence into fresh Order values and restores
                    // the selection, so repeated moves keep working.
                    RerenderGridBasketPositions();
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
