/*
 * Drives a billing basket position grid: dragging positions out of it, renaming text and subtotal
 * rows, the selected basket's auto-invoice settings, and the collapsible process and subgroup
 * panel. Mouse down stores the positions to drag and a start point in shared fields. Mouse move
 * reads both to decide when to start a drag, and mouse up or a finished drag clears the start
 * point. Changing the interval rebuilds the grid columns, switches between manual billing and
 * auto-invoicing controls and can recompute the next invoice date. Load and unload attach and
 * detach property-changed handling.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PositionsCalculationUserControl.xaml
    /// </summary>
    public partial class PositionsCalculationUserControl : UserControl
    {
        /// <summary>
        /// Allows a copy drop only over rows bound to a BillingBasketPosition that is not a
        /// flat-rate child. Rows with other data, and flat-rate children, show the no-drop cursor.
        /// </summary>
        private void Row_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is DataGridRow row && row.DataContext is BillingBasketPosition item && !item.IsFlatRateChild)
                    e.Effects = DragDropEffects.Copy;
                else
                    e.Effects = DragDropEffects.None;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Captures what a drag started here would carry, before the grid handles the click.
        /// Pressing on an already selected row takes the whole current selection, so several rows
        /// can be dragged together. Pressing on an unselected row takes only that row's position,
        /// and pressing outside any row clears the list.
        /// </summary>
        private void DataGridBillingBasketPositions_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is DataGrid dataGrid)
                {
                    // Walks up from the element actually hit, such as a text block inside a cell,
                    // to the row that contains it.
                    DataGridRow row = ((DependencyObject)e.OriginalSource).FindAncestor<DataGridRow>();
                    if (row != null)
                    {
                        if (row.IsSelected)
                        {
                            _draggedBillingBasketPositions = dataGrid.SelectedItems.OfType<BillingBasketPosition>().ToList();
                        }
                        else
                        {
                            BillingBasketPosition draggedItem = (BillingBasketPosition)dataGrid.ItemContainerGenerator.ItemFromContainer(row);
                            _draggedBillingBasketPositions = draggedItem.SingleObjectToList();
                        }
                    }
                    else
                    {
                        _draggedBillingBasketPositions = null;
                    }
                }

                // Recorded even when no row was hit. PreviewMouseMove measures drag distance from
                // this point and treats null as no pending drag.
                _startPointBillingBasketPosition = e.GetPosition(null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Turns a press-and-move into a drag once the pointer passes the system drag threshold
        /// with the left button still held.
        /// </summary>
        private void DataGridBillingBasketPositions_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A missing start point means the button was released or a drag already ran, so
                // moves are ignored until the next press.
                if (!_startPointBillingBasketPosition.HasValue)
                    return;

                if (!(sender is DataGrid))
                    return;
                Point currentPosition = e.GetPosition(null);
                // Example: press at (100,50) and move to (103,58) gives diff (-3,-8). If the
                // vertical minimum is 4, the Y distance of 8 exceeds it and a drag starts even
                // though X moved only 3.
                Vector diff = _startPointBillingBasketPosition.Value - currentPosition;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        DataGridRow row = ((DependencyObject)e.OriginalSource).FindAncestor<DataGridRow>();
                        if (row == null)
                            return;
                        BillingBasketPosition element = (BillingBasketPosition)((DataGrid)sender).ItemContainerGenerator.ItemFromContainer(row);
                        if (element == null)
                            return;

                        // If the current column's cell for this item holds an enabled TextBox, the
                        // move is left to that text box rather than starting a drag.
                        FrameworkElement cell = DataGridBasketPositions.CurrentColumn?.GetCellContent(element);
                        if (cell is not null)
                        {
                            TextBox textBox = cell.FindChild<TextBox>();
                            if (textBox is not null && textBox.IsEnabled)
                            {
                                return;
                            }
                        }

                        // An empty or null list, from a press outside any row, never starts a
                        // drag.
                        if (_draggedBillingBasketPositions != null && _draggedBillingBasketPositions.Count > 0)
                        {
                            // Marks the move handled so the grid does not process it further once
                            // a drag begins.
                            e.Handled = true;
                            // Puts the captured positions back into the selection, because the
                            // grid's own click handling may have narrowed it after the list was
                            // captured.
                            foreach (var item in _draggedBillingBasketPositions)
                            {
                                if (!((DataGrid)sender).SelectedItems.Contains(item))
                                {
                                    ((DataGrid)sender).SelectedItems.Add(item);
                                }
                            }
                            // The drop targets are prepared before DoDragDrop, because that call
                            // does not return until the drop or cancel.
                            RenderUiForDropBillingBasketPositionEvent();
                            DataObject data = new(_draggedBillingBasketPositions);
                            // The extra DragSource entry lets a drop handler tell which grid the
                            // positions came from.
                            data.SetData("DragSource", sender);
                            DragDrop.DoDragDrop((DataGrid)sender, data, DragDropEffects.Copy);
                            // Cleared after the drag ends so further moves with the button held do
                            // not start a second drag.
                            _startPointBillingBasketPosition = null;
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
        /// Releasing the button cancels any pending drag, so a later move without a new press does
        /// nothing.
        /// </summary>
        private void DataGridBillingBasketPositions_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                _startPointBillingBasketPosition = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only Text and Subtotal positions can be renamed by double click; other position types
        /// ignore it. The getter and setter lambdas give the dialog the current name and write the
        /// edited name straight back to the position.
        /// </summary>
        private void DataGridBasketPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.OriginalSource is FrameworkElement element && element.DataContext is BillingBasketPosition bbp)
                    if (bbp.BillingBasketPositionType.In(BillingBasketPositionType.Text, BillingBasketPositionType.Subtotal))
                    {
                        // Setting Owner makes the rename dialog modal over the owning window.
                        new SimpleTextHandler(_dataCollection.GetTranslation("WindowTitleRename"), _dataCollection.GetTranslation("Name"), () => bbp.Name, s => bbp.Name = s){Owner = _owner}.ShowDialog();
                    }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Copies the picked date, including null when the picker is cleared, into the selected
        /// basket.
        /// </summary>
        private void DatePickerNextAutoInvoice_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_selectedBillingBasket != null)
                    _selectedBillingBasket.NextAutoInvoice = DatePickerNextAutoInvoice.SelectedDate;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxIntervalAutoInvoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A missing selection is treated as Deactivated so the code below always compares
                // against a real interval.
                if (ComboBoxIntervalAutoInvoice.SelectedItem is null)
                    ComboBoxIntervalAutoInvoice.SelectedItem = PaymentInterval.Deactivated;
                // Disabled first. Only the active-interval branch enables it again.
                DatePickerNextAutoInvoice.IsEnabled = false;

                if (_selectedBillingBasket != null)
                {
                    ComboBoxIntervalAutoInvoice.IsEnabled = true;
                    _selectedBillingBasket.IntervalAutoInvoice = ComboBoxIntervalAutoInvoice.SelectedItem as PaymentInterval;

                    // Columns are cleared and rebuilt on each interval change. The additional
                    // position columns are added only when auto-invoicing is deactivated.
                    DataGridBasketPositions.Columns.Clear();
                    DataGridControls.RenderDataGridColumns(DataGridBasketPositions, _dataCollection.Configuration.BillingBasketPositionColumns, true);
                    if (ComboBoxIntervalAutoInvoice.SelectedItem == PaymentInterval.Deactivated)
                    {
                        DataGridControls.RenderDataGridColumns(DataGridBasketPositions, _dataCollection.Configuration.AdditionalBillingBasketPositionColumns, true);
                    }
                    // Manual planning and invoicing are enabled only while auto-invoicing is
                    // deactivated, and the next-invoice date is cleared. An active interval
                    // disables them and enables the date instead, so the two modes are never both
                    // editable.
                    if (ComboBoxIntervalAutoInvoice.SelectedItem == PaymentInterval.Deactivated)
                    {
                        DatePickerNextAutoInvoice.SelectedDate = null;
                        DatePickerPlanBillingDate.IsEnabled = true;
                        ButtonPlanBillingSetDate.IsEnabled = true;
                        NumericUpDownPlanBillingFactor.IsEnabled = true;
                        ButtonPlanBillingSetDayFactor.IsEnabled = true;
                        ButtonPlanBillingMaxValues.IsEnabled = true;
                        ButtonInvoice.IsEnabled = true;
                        ButtonProformaInvoice.IsEnabled = true;
                    }
                    else
                    {
                        DatePickerNextAutoInvoice.IsEnabled = true;
                        DatePickerPlanBillingDate.IsEnabled = false;
                        ButtonPlanBillingSetDate.IsEnabled = false;
                        NumericUpDownPlanBillingFactor.IsEnabled = false;
                        ButtonPlanBillingSetDayFactor.IsEnabled = false;
                        ButtonPlanBillingMaxValues.IsEnabled = false;
                        ButtonInvoice.IsEnabled = false;
                        ButtonProformaInvoice.IsEnabled = false;
                    }
                    // Before _isInitialized is set, the stored next date is left unchanged.
                    // Afterwards each interval change recomputes it.
                    if (_isInitialized)
                    {
                        DateTime maxDate = DateTime.Now;
                        // The base date is the latest LastBilledDay among the current positions.
                        // With no billed position, Max yields null and the current time is used.
                        // Example: positions last billed on day A and a later day B give B as the
                        // base.
                        if (_currentBillingBasketPositions.Where(p => p.BillingPosition.LastBilledDay.HasValue).ToList().Max(p => p.BillingPosition.LastBilledDay) is { } lastBilledDay)
                            maxDate = lastBilledDay;
                        // Setting SelectedDate raises
                        // DatePickerNextAutoInvoice_SelectedDateChanged, which writes the computed
                        // date into the basket.
                        DatePickerNextAutoInvoice.SelectedDate = PaymentIntervalController.CalculateNextOccurrence(maxDate, _selectedBillingBasket.IntervalAutoInvoice);
                    }
                }
                else
                {
                    // With no basket selected, the interval is forced to Deactivated and locked.
                    ComboBoxIntervalAutoInvoice.SelectedItem = PaymentInterval.Deactivated;
                    ComboBoxIntervalAutoInvoice.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxPauseAutoInvoice_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null IsChecked, from an indeterminate check box, is stored as not paused.
                if (_selectedBillingBasket != null)
                    _selectedBillingBasket.PauseAutoInvoice = CheckBoxPauseAutoInvoice.IsChecked ?? false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Toggles the process and subgroup panel, using the visibility of
        /// GridSplitterTreeViewProcesses as the current state. The choice is saved in the
        /// configuration so InitializeExpander can restore it.
        /// </summary>
        private void ExpanderButtonTreeViews_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (GridSplitterTreeViewProcesses.Visibility == Visibility.Visible)
                {
                    GridSplitterTreeViewProcesses.Visibility = Visibility.Collapsed;
                    GridSubgroups.Visibility = Visibility.Collapsed;
                    TreeViewProcesses.Visibility = Visibility.Collapsed;
                    GridSplitterTreeViewProcessesAndSubGroups.Visibility = Visibility.Collapsed;

                    var currentWidth = ColumnTreeViewProcessesAndSubGroups.Width;
                    // Collapsing takes back the 200 added to MinWidth on expand, so the column can
                    // shrink again. The two branches must stay paired so MinWidth returns to its
                    // base value.
                    ColumnTreeViewProcessesAndSubGroups.MinWidth -= 200;
                    ColumnTreeViewProcessesAndSubGroups.Width = new GridLength(currentWidth.Value - 200, GridUnitType.Auto);
                    _dataCollection.Configuration.PositionsCalculationUserControlProcessAndSubGroupsAreExpanded = false;
                }
                else
                {
                    GridSplitterTreeViewProcesses.Visibility = Visibility.Visible;
                    GridSubgroups.Visibility = Visibility.Visible;
                    TreeViewProcesses.Visibility = Visibility.Visible;
                    GridSplitterTreeViewProcessesAndSubGroups.Visibility = Visibility.Visible;

                    var currentWidth = ColumnTreeViewProcessesAndSubGroups.Width.Value;
                    ColumnTreeViewProcessesAndSubGroups.MinWidth += 200;
                    ColumnTreeViewProcessesAndSubGroups.Width = new GridLength(currentWidth + 200, GridUnitType.Auto);
                    _dataCollection.Configuration.PositionsCalculationUserControlProcessAndSubGroupsAreExpanded = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Restores the panel state saved by the toggle handler and syncs the expander button with
        /// it. MinWidth is raised by 200 only in the expanded case, matching the amount the toggle
        /// subtracts on collapse. Calling this again while expanded would add another 200.
        /// </summary>
        private void InitializeExpander()
        {
            ColumnTreeViewProcessesAndSubGroups.Width = new GridLength(200, GridUnitType.Auto);
            if (_dataCollection.Configuration.PositionsCalculationUserControlProcessAndSubGroupsAreExpanded)
            {
                GridSplitterTreeViewProcesses.Visibility = Visibility.Visible;
                GridSubgroups.Visibility = Visibility.Visible;
                TreeViewProcesses.Visibility = Visibility.Visible;
                GridSplitterTreeViewProcessesAndSubGroups.Visibility = Visibility.Visible;
                ExpanderButtonTreeViews.IsActive = true;
                ColumnTreeViewProcessesAndSubGroups.MinWidth += 200;
            }
            else
            {
                GridSplitterTreeViewProcesses.Visibility = Visibility.Collapsed;
                GridSubgroups.Visibility = Visibility.Collapsed;
                TreeViewProcesses.Visibility = Visibility.Collapsed;
                GridSplitterTreeViewProcessesAndSubGroups.Visibility = Visibility.Collapsed;
                ExpanderButtonTreeViews.IsActive = false;
            }
        }

        /// <summary>
        /// Detaching on unload stops a control that has left the visual tree from reacting to
        /// property changes.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RemovePropertyChangedEvent();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Loaded can fire again when the control is reattached, so handlers are added here rather
        /// than once in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                AddPropertyChangedEvent();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
