/*
 * Drag-and-drop in this control moves billing positions into a billing basket grid, where
 * positions can be combined under flat rates, and it also saves basket changes and generates a
 * partial runtime bill. A left press on the billing grid records the rows to drag and a start
 * point. Once the mouse moves far enough, a drag starts and a drop zone is shown.
 * UserControl_PreviewMouseMove hides the zone again after the button is released. Drops on the
 * basket grid or on one of its rows create, detach or regroup basket positions. All of these
 * handlers share _draggedBillingPositions, _startPoint and the basket position lists, and every
 * handler logs and swallows its exceptions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PositionsCalculationUserControl.xaml
    /// </summary>
    public partial class PositionsCalculationUserControl : UserControl
    {
        /// <summary>
        /// Returns null when validation stops the run, when the controller produces no process, or
        /// when an exception is thrown before the controller result is assigned; otherwise it
        /// returns the generated process. The loading splash screen covers the whole run.
        /// </summary>
        public Process GeneratePartialRuntimeProcess(List<Process> processes, ProcessVariation variation,
            bool isInvoicePreview, bool showError)
        {
            Process partialRuntimeBill = null;
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                List<Position> partialRuntimePositions = new List<Position>();
                foreach (BillingBasketPosition currentBillingBasketPosition in _currentBillingBasketPositions)
                {
                    // A failed validation only aborts the run when showError is true; with
                    // showError false the loop just continues to the next basket position.
                    if (!currentBillingBasketPosition.ValidateBillability() && showError)
                    {
                        PopupControls.ErrorDialogue(_owner,
                            _dataCollection.Configuration,
                            _dataCollection.GetTranslation("GridValidationErrorMessage"),
                            "");
                        // partialRuntimeBill is still null here, and the finally block still
                        // closes the splash screen.
                        return partialRuntimeBill;
                    }
                    // FirstOrDefault yields null unless a created down-payment position equals
                    // this basket entry's Position and the entry is billable; AddIfNotNull skips
                    // the nulls. For example, three basket entries of which one matches and is
                    // billable give a one-element list.
                    partialRuntimePositions.AddIfNotNull(_createdDownPaymentPositions.FirstOrDefault(p => p == currentBillingBasketPosition.Position && currentBillingBasketPosition.IsBillable));
                }
                // A preview stores nothing; otherwise all pending basket changes are written
                // before the controller builds the process.
                if (!isInvoicePreview) Save();
                // SelectedDate may be null when no date is picked; it is passed on unchanged
                // together with the factor from the numeric field.
                var bDate = DatePickerPlanBillingDate.SelectedDate;
                decimal dayFactor = NumericUpDownPlanBillingFactor.Value;
                partialRuntimeBill = PartialRuntimeController.GeneratePartialRuntimeProcess(_dataCollection, processes, variation,
                    _selectedBillingBasket, isInvoicePreview, null, bDate,
                    dayFactor, partialRuntimePositions);
                // Only a real (non-preview) bill is opened in a process handler; a preview result
                // is just returned to the caller.
                if (partialRuntimeBill != null && !isInvoicePreview)
                {
                    Di.Get<IProcessHandlerManager>().OpenProcess(_owner, _dataCollection, partialRuntimeBill);
                }
                else if (partialRuntimeBill == null && showError)
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("NoPositionsToBill"), _dataCollection.GetTranslation("GridValidationError"));
                }
            }
            catch (Exception ex)
            {
                // Because the exception is swallowed, a failure after the controller call (for
                // example while opening the process) still returns the generated process.
                ex.Log();
            }
            finally
            {
                // Runs on every exit path, including the early return after a validation error.
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }

            
            return partialRuntimeBill;
        }

        /// <summary>
        /// Always returns true; exceptions from the collection calls or the storing processor are
        /// not caught here.
        /// </summary>
        public bool Save()
        {
            // Only items that are neither stored yet nor deleted are added, so items already in
            // the data collection are not added a second time.
            _dataCollection.BillingBaskets.AddRange(_billingBaskets.Where(b => !b.IsStored && !b.IsDeleted));
            _dataCollection.BillingBasketPositions.AddRange(_billingBasketPositions.Where(b => !b.IsStored && !b.IsDeleted));

            // Deleted baskets and basket positions are removed from the shared data collection;
            // each list is copied with ToList before its items are removed.
            _billingBaskets.Where(b => b.IsDeleted).ToList().ForEach(b => _dataCollection.BillingBaskets.Remove(b));
            _billingBasketPositions.Where(b => b.IsDeleted).ToList().ForEach(b => _dataCollection.BillingBasketPositions.Remove(b));


            // Order numbers are cleaned up separately within each basket, so numbering in one
            // basket does not affect another.
            foreach (var g in _billingBasketPositions.GroupBy(bbp => bbp.BillingBasket))
                OrderableController.CleanUpOrderNumbers(g.ToList());
            // Processes, then baskets, then basket positions are handed to the storing processor,
            // in that order.
            StoringProcessor.HandleStorable(_processes);
            StoringProcessor.HandleStorable(_billingBaskets);
            StoringProcessor.HandleStorable(_billingBasketPositions);
            return true;
        }

        /// <summary>
        /// Reverts pending edits on positions, baskets and basket positions; anything Save already
        /// put into the data collection is not touched.
        /// </summary>
        public void ResetUnsavedChanges()
        {
            foreach (var position in _positions) position.ResetChanges();
            foreach (var b in _billingBaskets) b.ResetChanges();
            foreach (var b in _billingBasketPositions) b.ResetChanges();
        }
        /// <summary>
        /// Works out what a later drag will carry. A press on a selected row drags the whole
        /// selection, a press on an unselected row drags only that row's item, and a press outside
        /// any row clears the drag list.
        /// </summary>
        private void DataGridBillingPositions_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    var dgr = ((DependencyObject)e.OriginalSource).FindAncestor<DataGridRow>();

                    if (dgr != null)
                    {
                        if (dgr.IsSelected)
                        {
                            _draggedBillingPositions = dataGrid.SelectedItems.OfType<BillingPosition>().ToList();
                        }
                        else
                        {
                            BillingPosition billingPosition = (BillingPosition)dataGrid.ItemContainerGenerator.ItemFromContainer(dgr);
                            _draggedBillingPositions = billingPosition.SingleObjectToList();
                        }
                    }
                    else
                    {
                        _draggedBillingPositions = null;
                    }
                }
                // The point is taken relative to the root element (null argument) so that later
                // moves can be compared to it in the same coordinate space.
                _startPoint = e.GetPosition(null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBillingPositions_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Without a recorded press, or after a finished drag, moving the mouse never
                // starts a drag.
                if (!_startPoint.HasValue)
                    return;

                DataGrid dataGrid = sender as DataGrid;

                if (dataGrid == null)
                    return;

                Point position = e.GetPosition(null);
                Vector diff = _startPoint.Value - position;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The comparison is strict and checked per axis, so a move of exactly the
                    // system minimum distance in both directions does not yet start a drag.
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        var dgr = ((DependencyObject)e.OriginalSource).FindAncestor<DataGridRow>();
                        if (dgr == null)
                            return;
                        BillingPosition billingPosition = (BillingPosition)dataGrid.ItemContainerGenerator.ItemFromContainer(dgr);
                        if (billingPosition == null)
                            return;

                        // If the current column's cell for this item holds an enabled TextBox, the
                        // move is left to the text box instead of starting a drag.
                        var cell = DataGridBillingPositions.CurrentColumn?.GetCellContent(billingPosition);
                        if (cell != null)
                        {
                            var textBox = cell.FindChild<TextBox>();
                            if (textBox != null && textBox.IsEnabled)
                                return;
                        }
                        if (_draggedBillingPositions != null && _draggedBillingPositions.Count > 0)
                        {
                            // Marking the event handled stops the grid's own mouse-move handling,
                            // such as extending the selection, while dragging.
                            e.Handled = true;

                            // Puts every dragged item into the grid selection; for example, when
                            // an unselected row was pressed, that row is added so the selection
                            // shows what is being dragged.
                            foreach (var pos in _draggedBillingPositions)
                            {
                                if (!dataGrid.SelectedItems.Contains(pos))
                                    dataGrid.SelectedItems.Add(pos);
                            }

                            // The drop zone must be shown before DoDragDrop, because DoDragDrop
                            // blocks until the drop or cancel completes.
                            RenderUiForDropBillingBasketPositionEvent();

                            // The DataObject is keyed by the list's runtime type, which is the
                            // format the drop handlers check with
                            // GetDataPresent(typeof(List<BillingPosition>)). The sending grid is
                            // stored as an extra "DragSource" entry.
                            DataObject dragData = new DataObject(_draggedBillingPositions);
                            dragData.SetData("DragSource", sender);
                            DragDrop.DoDragDrop(dataGrid, dragData, DragDropEffects.Copy);
                            // Cleared after the blocking drag returns, so the next drag needs a
                            // fresh button press.
                            _startPoint = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Acts only while the zone is collapsed, so repeated calls during one drag leave the state
        /// unchanged. The basket grid's horizontal scrollbar stays hidden while the zone is
        /// visible.
        /// </summary>
        private void RenderUiForDropBillingBasketPositionEvent()
        {
            if (GridDropBottom.Visibility == Visibility.Collapsed)
            {
                GridDropBottom.Visibility = Visibility.Visible;

                BorderDrop.BorderBrush = new SolidColorBrush(Colors.Green);

                DataGridBasketPositions.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }


        /// <summary>
        /// Undoes RenderUiForDropBillingBasketPositionEvent: the first mouse move inside the
        /// control without a pressed left button collapses the drop zone, greys the border and
        /// restores the scrollbar.
        /// </summary>
        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed &&
                    GridDropBottom.Visibility == Visibility.Visible)
                {
                    GridDropBottom.Visibility = Visibility.Collapsed;
                    BorderDrop.BorderBrush = new SolidColorBrush(Colors.LightGray);

                    DataGridBasketPositions.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridBillingPositions_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without this reset, moving the mouse after a click could still compare against
                // the old start point.
                _startPoint = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles a drop on the basket grid itself. Billing positions become new basket positions,
        /// and dragged flat-rate children are taken out of their flat rate. Any other data is
        /// ignored.
        /// </summary>
        private void DataGridBasketPositions_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(List<BillingPosition>)))
                {
                    // Sorting by process identifier and then by Pos fixes the order in which
                    // basket positions are created; for example, Pos 2 and Pos 1 of the same
                    // process are created as Pos 1, then Pos 2.
                    var positions = (e.Data.GetData(typeof(List<BillingPosition>)) as List<BillingPosition>).OrderBy(x => x.Position.Process?.Identifier).ThenBy(y => y.Position.Pos).ToList();
                    foreach (BillingPosition position in positions)
                    {
                        CreateBillingBasketPosition(position);
                    }
                    RerenderGridBasketPositions();
                }
                else if (e.Data.GetDataPresent(typeof(List<BillingBasketPosition>)))
                {
                    var billingBasketPositions = (e.Data.GetData(typeof(List<BillingBasketPosition>)) as List<BillingBasketPosition>);
                    foreach (var billingBasketPosition in billingBasketPositions)
                    {
                        // Only flat-rate children change here. Each one is removed from its parent
                        // (looked up by hashcode), its parent link is cleared, and it is moved to
                        // the last index of the current list. Top-level entries stay where they
                        // are.
                        if (billingBasketPosition.IsFlatRateChild)
                        {
                            var parent = _currentBillingBasketPositions.FirstOrDefault(bbp => bbp.Hashcode == billingBasketPosition.ParentBillingBasketPositionHashcode);
                            parent?.ChildBasketPositions.Remove(billingBasketPosition);
                            billingBasketPosition.ParentBillingBasketPositionHashcode = null;
                            OrderableController.MoveToPosition(_currentBillingBasketPositions, billingBasketPosition, _currentBillingBasketPositions.Count);
                        }
                    }
                    RerenderGridBasketPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Every drag-over highlight is cleared whatever the outcome, including after an
                // exception.
                _billingBasketPositions?.ForEach(bbp => bbp.IsDragOver = false);
            }
        }


        /// <summary>
        /// Handles a drop on a specific basket row, depending on both the dragged data and the
        /// target row. Billing positions dropped on a flat rate become its children. Dropped on a
        /// plain, non-child position, they prompt to combine into a new flat rate. Flat-rate
        /// children as targets are left unchanged.
        /// </summary>
        private void Row_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is DataGridRow dgr)
                {
                    if (dgr.DataContext is BillingBasketPosition bbp)
                    {
                        if (e.Data.GetDataPresent(typeof(List<BillingPosition>)))
                        {
                            foreach (BillingPosition position in e.Data.GetData(typeof(List<BillingPosition>)) as List<BillingPosition>)
                            {
                                // After a "Yes" below, bbp refers to the new flat rate, so every
                                // later position in this loop takes this branch and joins that
                                // flat rate without asking again. For example, dropping three
                                // positions on a plain row and answering Yes once yields one flat
                                // rate with four children.
                                if (bbp.BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                                {
                                    var createdBillingBasketPosition = CreateBillingBasketPosition(position);
                                    AddChildBillingBasketPositionToFlatRate(bbp, createdBillingBasketPosition.SingleObjectToList());
                                    e.Handled = true;
                                }
                                else if (bbp.BillingBasketPositionType == BillingBasketPositionType.BillingPosition && !bbp.IsFlatRateChild)
                                {
                                    var messageBoxResult = PopupControls.YesNoCancelDialogue(_owner,
                                        _dataCollection.Configuration,
                                        _dataCollection.GetTranslation("QuestionCombinePositionToFlatRate"),
                                        _dataCollection.GetTranslation(
                                            "QuestionCombinePositionToFlatRateHeadline"));
                                    if (messageBoxResult == MessageBoxResult.Yes)
                                    {
                                        var createdBillingBasketPosition = CreateBillingBasketPosition(position);
                                        bbp = CombineBillingBasketPositionsInNewFlatRate(bbp, createdBillingBasketPosition);
                                        e.Handled = true;
                                    }
                                    else if (messageBoxResult == MessageBoxResult.Cancel)
                                    {
                                        e.Handled = true;
                                        break;
                                    }
                                    else if (messageBoxResult == MessageBoxResult.No)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The grid is re-rendered only when at least one change was made.
                            if (e.Handled) RerenderGridBasketPositions();
                        }
                        else if (e.Data.GetDataPresent(typeof(List<BillingBasketPosition>)))
                        {
                            List<BillingBasketPosition> billingBasketPositions = (e.Data.GetData(typeof(List<BillingBasketPosition>)) as List<BillingBasketPosition>);

                            // Dropping basket positions onto one of the dragged rows does nothing.
                            if (!billingBasketPositions.Contains(bbp))
                            {

                                foreach (var billingBasketPosition in billingBasketPositions)
                                {
                                    // A plain billing position dropped on a flat rate is detached
                                    // from any current parent and added as a child; dropped on a
                                    // plain, non-child row, it asks Yes/No before combining. No
                                    // ends the loop, and a Yes again retargets bbp to the new flat
                                    // rate.
                                    if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.BillingPosition)
                                    {
                                        if (bbp.BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                                        {
                                            AddChildBillingBasketPositionToFlatRate(bbp, billingBasketPosition.SingleObjectToList());
                                            e.Handled = true;
                                        }
                                        else if (bbp.BillingBasketPositionType == BillingBasketPositionType.BillingPosition && !bbp.IsFlatRateChild)
                                        {
                                            var messageBoxResult = PopupControls.YesNoDialogue(_owner,
                                                _dataCollection.Configuration,
                                                _dataCollection.GetTranslation("QuestionCombinePositionToFlatRate"),
                                                _dataCollection.GetTranslation(
                                                    "QuestionCombinePositionToFlatRateHeadline"));
                                            if (messageBoxResult == MessageBoxResult.Yes)
                                            {
                                                bbp = CombineBillingBasketPositionsInNewFlatRate(bbp, billingBasketPosition);
                                                e.Handled = true;
                                            }
                                            else break;
                                        }

                                    }
                                    else if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                                    {
                                        // A flat rate dropped on a flat rate hands all of its
                                        // children to the target and is then marked deleted with
                                        // an empty child list. Dropped on any other row, nothing
                                        // changes, but the drop is still marked handled.
                                        if (bbp.BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                                        {
                                            bbp.AddChildBillingBasketPosition(billingBasketPosition.ChildBasketPositions);
                                            billingBasketPosition.IsDeleted = true;
                                            billingBasketPosition.ChildBasketPositions.Clear();
                                            RerenderGridBasketPositions();
                                        }

                                        e.Handled = true;
                                    }
                                }
                            }

                            if (e.Handled) RerenderGridBasketPositions();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Same highlight cleanup as in the grid drop handler.
                _billingBasketPositions?.ForEach(bbp => bbp.IsDragOver = false);
            }
        }

        /// <summary>
        /// Creates a new flat rate and adds pos1, then pos2 as its children. If creation returns
        /// null, nothing is added and null is returned to the caller.
        /// </summary>
        private BillingBasketPosition CombineBillingBasketPositionsInNewFlatRate(BillingBasketPosition pos1, BillingBasketPosition pos2)
        {
            var flatRate = CreateFlatRateBillingBasketPosition(null, true);
            if (flatRate != null)
            {
                flatRate.AddChildBillingBasketPosition(pos1);
                flatRate.AddChildBillingBasketPosition(pos2);
            }
            return flatRate;
        }

        private void AddChildBillingBasketPositionToFlatRate(BillingBasketPosition flatRate, List<BillingBasketPosition> billingBasketPositions)
        {
            // Each position is first removed from the flat rate it currently belongs to, so it is
            // never a child of two flat rates. Grouping by parent hashcode looks each parent up
            // once, and a null or empty key means the position has no parent.
            foreach (var group in billingBasketPositions.GroupBy(bbp => bbp.ParentBillingBasketPositionHashcode))
            {
                if (!string.IsNullOrEmpty(group.Key))
                {
                    var parent = _currentBillingBasketPositions.FirstOrDefault(bbPos => bbPos.Hashcode == group.Key);
                    parent?.ChildBasketPositions.RemoveAll(bbPos => group.Contains(bbPos));
                }
            }

            flatRate.AddChildBillingBasketPosition(billingBasketPositions);
        }

        /// <summary>
        /// Row-level drag handlers are attached when each basket row is loaded, because drops on a
        /// row need that row's DataContext.
        /// </summary>
        private void DataGridBasketPositions_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                e.Row.DragEnter += Row_DragEnter;
                e.Row.DragLeave += Row_DragLeave;
                e.Row.DragOver += Row_DragOver;
                e.Row.Drop += Row_Drop;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Row_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is DataGridRow dgr)
                {
                    // Flat-rate children are never highlighted as drop targets, matching Row_Drop,
                    // which does not regroup onto them.
                    if (dgr.DataContext is BillingBasketPosition b && !b.IsFlatRateChild)
                    {
                        b.IsDragOver = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Row_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is DataGridRow dgr)
                {
                    // Leaving clears the highlight on any basket position, child or not, so no
                    // highlight is left stale.
                    if (dgr.DataContext is BillingBasketPosition b)
                    {
                        b.IsDragOver = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
