using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Drag and drop between lists and trees. A drag source hands its selected items to the drop
    /// targets; each registration names the callbacks told about the drag. Dragging moves the
    /// items, with Ctrl held it copies them.
    /// </summary>
    public static class DragDropController
    {
        private class DragSource
        {
            public Action<DragDropData> DragStart;
            public Action<DragDropData> DragEnd;
            public Point? StartPoint;
        }

        private class DropTarget
        {
            public Action<DragDropData> Drop;
            public Func<DragDropData, bool> CanDrop;
        }

        private static readonly Dictionary<FrameworkElement, DragSource> _dragSources = new Dictionary<FrameworkElement, DragSource>();
        private static readonly Dictionary<FrameworkElement, DropTarget> _dropTargets = new Dictionary<FrameworkElement, DropTarget>();

        /// <summary>
        /// Lets the selected items of the element be dragged. dragStart is called before the drag,
        /// dragEnd after it with the action the drop target took.
        /// </summary>
        public static void SetDragSource(FrameworkElement element, Action<DragDropData> dragStart, Action<DragDropData> dragEnd)
        {
            if (!_dragSources.ContainsKey(element))
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
            }
            _dragSources[element] = new DragSource { DragStart = dragStart, DragEnd = dragEnd };
        }

        /// <summary>
        /// Ends what SetDragSource with the same callbacks started.
        /// </summary>
        public static void RemoveDragSource(FrameworkElement element, Action<DragDropData> dragStart, Action<DragDropData> dragEnd)
        {
            if (_dragSources.TryGetValue(element, out var source) && source.DragStart == dragStart && source.DragEnd == dragEnd)
            {
                _dragSources.Remove(element);
                element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            }
        }

        /// <summary>
        /// Lets items be dropped on the element: canDrop decides whether the dragged items are
        /// taken, drop takes them.
        /// </summary>
        public static void SetDropTarget(FrameworkElement element, Action<DragDropData> drop, Func<DragDropData, bool> canDrop)
        {
            if (!_dropTargets.ContainsKey(element))
            {
                element.AllowDrop = true;
                element.DragEnter += DropTarget_DragOver;
                element.DragOver += DropTarget_DragOver;
                element.Drop += DropTarget_Drop;
            }
            _dropTargets[element] = new DropTarget { Drop = drop, CanDrop = canDrop };
        }

        /// <summary>
        /// Ends what SetDropTarget with the same callbacks started.
        /// </summary>
        public static void RemoveDropTarget(FrameworkElement element, Action<DragDropData> drop, Func<DragDropData, bool> canDrop)
        {
            if (_dropTargets.TryGetValue(element, out var target) && target.Drop == drop && target.CanDrop == canDrop)
            {
                _dropTargets.Remove(element);
                element.AllowDrop = false;
                element.DragEnter -= DropTarget_DragOver;
                element.DragOver -= DropTarget_DragOver;
                element.Drop -= DropTarget_Drop;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // A press on a scroll bar scrolls and never starts a drag.
            var onScrollBar = (e.OriginalSource as DependencyObject).FindAncestor<ScrollBar>() != null;
            _dragSources[element].StartPoint = onScrollBar ? null : e.GetPosition(element);
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var source = _dragSources[element];
            if (e.LeftButton != MouseButtonState.Pressed || source.StartPoint == null)
            {
                return;
            }

            var distance = e.GetPosition(element) - source.StartPoint.Value;
            if (Math.Abs(distance.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(distance.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            source.StartPoint = null;

            var items = GetSelectedItems(element);
            if (items.Count == 0)
            {
                return;
            }

            var data = new DragDropData { Data = items, CurrentAction = DragDropEffects.None };
            source.DragStart(data);
            data.CurrentAction = DragDrop.DoDragDrop(element, new DataObject(typeof(DragDropData), data), DragDropEffects.Move | DragDropEffects.Copy);
            source.DragEnd(data);
        }

        private static void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var data = GetDropData(element, e);
            e.Effects = data != null && _dropTargets[element].CanDrop(data) ? data.CurrentAction : DragDropEffects.None;
            e.Handled = true;
        }

        private static void DropTarget_Drop(object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var target = _dropTargets[element];
            var data = GetDropData(element, e);
            e.Effects = DragDropEffects.None;
            if (data != null && target.CanDrop(data))
            {
                target.Drop(data);
                e.Effects = data.CurrentAction;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The dragged data with target, row and action filled in, or null when something else
        /// (for example a file) is dragged.
        /// </summary>
        private static DragDropData GetDropData(FrameworkElement element, DragEventArgs e)
        {
            var data = e.Data.GetData(typeof(DragDropData)) as DragDropData;
            if (data != null)
            {
                data.Target = element;
                data.TargetRowIndex = GetRowIndex(element, e.OriginalSource as DependencyObject);
                data.CurrentAction = (e.KeyStates & DragDropKeyStates.ControlKey) != 0
                    ? DragDropEffects.Copy & e.AllowedEffects
                    : DragDropEffects.Move & e.AllowedEffects;
            }
            return data;
        }

        private static int GetRowIndex(FrameworkElement element, DependencyObject source)
        {
            if (element is ItemsControl itemsControl && source != null)
            {
                var container = ItemsControl.ContainerFromElement(itemsControl, source);
                if (container != null)
                {
                    return itemsControl.ItemContainerGenerator.IndexFromContainer(container);
                }
            }
            return -1;
        }

        /// <summary>
        /// The items behind the element's selection; a selected container (like a TreeViewItem)
        /// stands for its DataContext.
        /// </summary>
        private static List<object> GetSelectedItems(FrameworkElement element)
        {
            IEnumerable selected = null;
            if (element is MultiSelector multiSelector)
            {
                selected = multiSelector.SelectedItems;
            }
            else if (element is ListBox listBox)
            {
                selected = listBox.SelectedItems;
            }
            else if (element is TreeViewEx treeViewEx)
            {
                selected = treeViewEx.SelectedItems;
            }
            else if (element is TreeView treeView && treeView.SelectedItem != null)
            {
                selected = new[] { treeView.SelectedItem };
            }

            if (selected == null)
            {
                return new List<object>();
            }
            return selected.Cast<object>().Select(i => i is FrameworkElement container ? container.DataContext : i).Where(i => i != null).ToList();
        }
    }
}
