// Stand-in for TreeViewEx (multi-select tree view), written for CyraRex.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Told before the selection changes; setting Cancel keeps the old selection.</summary>
    public class SelectionChangedCancelEventArgs : CancelEventArgs
    {
        public SelectionChangedCancelEventArgs(IEnumerable<object> itemsToSelect, IEnumerable<object> itemsToUnSelect)
        {
            ItemsToSelect = itemsToSelect.ToList();
            ItemsToUnSelect = itemsToUnSelect.ToList();
        }

        public IList ItemsToSelect { get; }
        public IList ItemsToUnSelect { get; }
    }

    /// <summary>
    /// A tree of TreeViewItems in which several items can be selected: a click selects one item,
    /// Ctrl+click adds or removes one.
    /// </summary>
    public class TreeViewEx : ItemsControl
    {
        public TreeViewEx()
        {
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public event EventHandler<SelectionChangedCancelEventArgs> OnSelecting;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var clicked = ItemAt(e.OriginalSource as DependencyObject);
            if (clicked == null)
                return;

            List<object> toSelect;
            List<object> toUnSelect;
            // Only Ctrl+click and plain click are handled here. The library's TreeViewEx also
            // selects a range with Shift+click and moves the selection by keyboard, and this stub
            // does neither.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                bool selected = SelectedItems.Contains(clicked);
                toSelect = selected ? new List<object>() : new List<object> { clicked };
                toUnSelect = selected ? new List<object> { clicked } : new List<object>();
            }
            else
            {
                toSelect = SelectedItems.Contains(clicked) ? new List<object>() : new List<object> { clicked };
                toUnSelect = SelectedItems.Where(i => i != clicked).ToList();
            }
            if (toSelect.Count == 0 && toUnSelect.Count == 0)
                return;

            var args = new SelectionChangedCancelEventArgs(toSelect, toUnSelect);
            OnSelecting?.Invoke(this, args);
            if (args.Cancel)
                return;
            foreach (var item in toUnSelect)
                SelectedItems.Remove(item);
            foreach (var item in toSelect)
                SelectedItems.Add(item);
        }

        /// <summary>The nearest TreeViewItem of this tree around the clicked element.</summary>
        private TreeViewItem ItemAt(DependencyObject element)
        {
            while (element != null && element != this)
            {
                if (element is TreeViewItem item)
                    return item;
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only items that are TreeViewItem objects themselves get IsSelected changed. Data
            // items added through ItemsSource leave their generated containers untouched, whereas
            // the library marks the container of each selected item.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in AllItems(Items))
                    item.IsSelected = false;
                return;
            }
            if (e.OldItems != null)
                foreach (var item in e.OldItems.OfType<TreeViewItem>())
                    item.IsSelected = false;
            if (e.NewItems != null)
                foreach (var item in e.NewItems.OfType<TreeViewItem>())
                    item.IsSelected = true;
        }

        private static IEnumerable<TreeViewItem> AllItems(ItemCollection items)
        {
            foreach (var item in items.OfType<TreeViewItem>())
            {
                yield return item;
                foreach (var child in AllItems(item.Items))
                    yield return child;
            }
        }
    }
}
