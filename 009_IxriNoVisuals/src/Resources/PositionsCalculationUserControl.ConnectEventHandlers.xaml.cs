/*
 * Subscribes the user control and its child grids, combo boxes, checkboxes and date picker to
 * their handler methods, so that the handlers run when the user acts. Each line adds a
 * subscription and removes none.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class PositionsCalculationUserControl : UserControl
    {
        #region Control-Events

        /// <summary>
        /// Uses += throughout, so calling this more than once attaches every handler again and each
        /// event would then run its handler that many times.
        /// </summary>
        private void ConnectEventHandlers()
        {
            PreviewMouseMove += new MouseEventHandler(UserControl_PreviewMouseMove);
            Unloaded += new RoutedEventHandler(UserControl_Unloaded);
            // Loaded is raised when the control enters the visual tree, so this method must run
            // before that for UserControl_Loaded to run on the first load.
            Loaded += new RoutedEventHandler(UserControl_Loaded);

            ComboBoxBillingType.SelectionChanged += new SelectionChangedEventHandler(ComboBoxBillingType_SelectionChanged);

            // The preview (tunneling) events reach these handlers before the grid's own row
            // selection processes the same mouse input.
            DataGridBillingPositions.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DataGridBillingPositions_PreviewMouseLeftButtonDown);
            DataGridBillingPositions.PreviewMouseMove += new MouseEventHandler(DataGridBillingPositions_PreviewMouseMove);
            DataGridBillingPositions.PreviewMouseUp += new MouseButtonEventHandler(DataGridBillingPositions_PreviewMouseUp);
            DataGridBillingPositions.SelectionChanged += new SelectionChangedEventHandler(DataGridBillingPositions_SelectionChanged);

            DataGridBillingBaskets.SelectionChanged += new SelectionChangedEventHandler(DataGridBillingBaskets_SelectionChanged);

            // Checked and Unchecked share one handler, so it runs on every toggle and has to read
            // IsChecked itself to learn the new state.
            CheckBoxShowFlatRateChildPositions.Checked += new RoutedEventHandler(CheckBoxShowFlatRateChildPositions_Checked);
            CheckBoxShowFlatRateChildPositions.Unchecked += new RoutedEventHandler(CheckBoxShowFlatRateChildPositions_Checked);

            // Drops on GridMainDrop and on DataGridBasketPositions both go to the same handler.
            GridMainDrop.Drop += new DragEventHandler(DataGridBasketPositions_Drop);

            // LoadingRow fires each time the grid prepares a row for display, so the handler can
            // run more than once for the same item.
            DataGridBasketPositions.LoadingRow += new EventHandler<DataGridRowEventArgs>(DataGridBasketPositions_LoadingRow);
            DataGridBasketPositions.Drop += new DragEventHandler(DataGridBasketPositions_Drop);
            DataGridBasketPositions.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DataGridBillingBasketPositions_PreviewMouseLeftButtonDown);
            DataGridBasketPositions.PreviewMouseMove += new MouseEventHandler(DataGridBillingBasketPositions_PreviewMouseMove);
            DataGridBasketPositions.PreviewMouseUp += new MouseButtonEventHandler(DataGridBillingBasketPositions_PreviewMouseUp);
            DataGridBasketPositions.SelectionChanged += new SelectionChangedEventHandler(DataGridBillingBasketPositions_SelectionChanged);
            DataGridBasketPositions.MouseDoubleClick += new MouseButtonEventHandler(DataGridBasketPositions_MouseDoubleClick);

            ComboBoxIntervalAutoInvoice.SelectionChanged += new SelectionChangedEventHandler(ComboBoxIntervalAutoInvoice_SelectionChanged);
            DatePickerNextAutoInvoice.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(DatePickerNextAutoInvoice_SelectedDateChanged);

            // Both states again share one handler, as with the flat-rate checkbox.
            CheckBoxPauseAutoInvoice.Checked += new RoutedEventHandler(CheckBoxPauseAutoInvoice_CheckedChanged);
            CheckBoxPauseAutoInvoice.Unchecked += new RoutedEventHandler(CheckBoxPauseAutoInvoice_CheckedChanged);
        }

        #endregion
    }
}
