/*
 * Shows the positions whose target storage place is one given place and lets the user drag
 * positions between such grids. Initialize builds the columns and stores the parent's re-render
 * command, and Augment binds the place and its filtered positions; a drop needs both to have run.
 * On a drop, the dragged position gets this place's hash code and is marked changed, and the
 * parent is asked to re-render. A left click finds the row under the mouse by hit-testing each
 * generated row, then starts a drag with that position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PositionTargetStorageUserControl.xaml
    /// </summary>
    public partial class PositionTargetStorageUserControl : UserControl
    {
        #region Private Fields

        private DataCollection _dataCollection;

        private WarehouseStoragePlace _storagePlace;

        private RoutedCommand _commandReRenderParent;


        #endregion

        public PositionTargetStorageUserControl()
        {
            InitializeComponent();
        }

        #region Public Methods

        /// <summary>
        /// Clears old columns first, so calling it again does not add a second set.
        /// </summary>
        public void Initialize(DataCollection dataCollection, RoutedCommand commandReRender)
        {
            _dataCollection = dataCollection;
            _commandReRenderParent = commandReRender;

            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.PositionStoragePlaceColumns);
        }

        public void Augment(List<Position> positions, WarehouseStoragePlace storagePlace)
        {
            _storagePlace = storagePlace;

            LabelStoragePlace.Content = storagePlace.StoragePlace;
            // The Where query is deferred: the grid enumerates the list as it is at that moment. A
            // null storage place matches nothing, because of the null test.
            DataGridPositions.ItemsSource = positions.Where(p => p.TargetWarehouseStoragePlace != null && p.TargetWarehouseStoragePlace == _storagePlace);
        }

        #endregion
        
        private void DataGridPositions_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // GetData returns null when the drag carries no Position, and the drop then does
                // nothing.
                var position = (Position)e.Data.GetData(typeof(Position));

                if (position != null)
                {
                    position.TargetWarehouseStoragePlaceHashcode = _storagePlace.Hashcode;
                    position.HasChanged = true;
                    // The command is raised with this control as target, so it bubbles to the
                    // handler bound on an ancestor.
                    _commandReRenderParent.Execute(null, this);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridPositions_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Without this, the grid keeps wheel input even with nothing to scroll. The event
                // is marked handled and re-raised on the parent, so an enclosing scroll area
                // receives it.
                if (!e.Handled)
                {
                    e.Handled = true;
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    eventArg.Source = sender;
                    var parent = ((Control)sender).Parent as UIElement;
                    parent.RaiseEvent(eventArg);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Matches the signature of MouseEventArgs.GetPosition, so that method can be passed as
        /// e.GetPosition.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        private void DataGridPositions_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var currentRowIndex = GetCurrentRowIndex(e.GetPosition);

                // -1 means the click was not on a generated row, such as the header or empty
                // space, and no drag starts.
                if (currentRowIndex < 0) return;

                DataGridPositions.SelectedIndex = currentRowIndex;

                var selectedPosition = DataGridPositions.Items[currentRowIndex] as Position;

                if (selectedPosition != null)
                {
                    var dragDropEffects = DragDropEffects.All;

                    // DoDragDrop blocks until the drop ends and returns the effect the target
                    // chose.
                    if (DragDrop.DoDragDrop(DataGridPositions, selectedPosition, dragDropEffects)
                        != DragDropEffects.None)
                    {
                        DataGridPositions.SelectedItem = selectedPosition;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private DataGridRow GetRowItem(int index)
        {
            // Row containers exist only after generation has finished; until then no row matches.
            if (DataGridPositions.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return DataGridPositions.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        private int GetCurrentRowIndex(GetPosition pos)
        {
            int currentRowIndex = -1;
            for (int i = 0; i < DataGridPositions.Items.Count; i++)
            {
                DataGridRow item = GetRowItem(i);
                if (item != null && GetMouseTargetRow(item, pos))
                {
                    currentRowIndex = i;
                    break;
                }
            }

            return currentRowIndex;
        }

        /// <summary>
        /// Bounds and point share the row's own coordinates. For a row 25 units high, a point at y
        /// 30 lies outside it.
        /// </summary>
        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }
    }
}
