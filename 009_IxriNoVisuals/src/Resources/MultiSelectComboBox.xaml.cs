using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A combo box whose items are checked on and off in a drop-down list; the box shows the
    /// checked items, or DefaultText while none is checked.
    /// </summary>
    public partial class MultiSelectComboBox : UserControl
    {
        private string _defaultText;
        private List<object> _disabledItems = new List<object>();
        private bool _isUpdating;

        /// <summary>
        /// Raised when items are checked or unchecked, by the user or through SelectedItems.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        public MultiSelectComboBox()
        {
            InitializeComponent();
            ListBox.ItemContainerGenerator.StatusChanged += (s, e) => ApplyDisabledItems();
        }

        /// <summary>
        /// Shown while no item is checked.
        /// </summary>
        public string DefaultText
        {
            get => _defaultText;
            set
            {
                _defaultText = value;
                UpdateText();
            }
        }

        /// <summary>
        /// Setting new items clears the checked items.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => ListBox.ItemsSource;
            set => ListBox.ItemsSource = value;
        }

        /// <summary>
        /// The checked items in list order. Setting checks those of the given items that are in the
        /// list and unchecks all others; null unchecks all.
        /// </summary>
        public IEnumerable<object> SelectedItems
        {
            get => ListBox.SelectedItems.Cast<object>().ToList();
            set
            {
                var removed = ListBox.SelectedItems.Cast<object>().ToList();
                _isUpdating = true;
                try
                {
                    ListBox.SelectedItems.Clear();
                    if (value != null)
                    {
                        foreach (var item in value)
                        {
                            if (ListBox.Items.Contains(item) && !ListBox.SelectedItems.Contains(item))
                                ListBox.SelectedItems.Add(item);
                        }
                    }
                }
                finally
                {
                    _isUpdating = false;
                }

                var added = ListBox.SelectedItems.Cast<object>().ToList();
                OnSelectionChanged(removed.Except(added).ToList(), added.Except(removed).ToList());
            }
        }

        /// <summary>
        /// Items shown greyed out that cannot be checked or unchecked; null enables all items.
        /// </summary>
        public IEnumerable DisabledItems
        {
            get => _disabledItems;
            set
            {
                _disabledItems = value?.Cast<object>().ToList() ?? new List<object>();
                ApplyDisabledItems();
            }
        }

        private void ApplyDisabledItems()
        {
            if (ListBox.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;

            foreach (var item in ListBox.Items)
            {
                if (ListBox.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem container)
                    container.IsEnabled = !_disabledItems.Contains(item);
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The inner list's routed event stops here; callers get this control's own event.
            e.Handled = true;
            if (!_isUpdating)
                OnSelectionChanged(e.RemovedItems, e.AddedItems);
        }

        private void OnSelectionChanged(IList removedItems, IList addedItems)
        {
            UpdateText();
            if (removedItems.Count > 0 || addedItems.Count > 0)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removedItems, addedItems));
        }

        private void UpdateText()
        {
            TextBlockSelection.Text = ListBox.SelectedItems.Count == 0
                ? _defaultText
                : string.Join(", ", ListBox.SelectedItems.Cast<object>().Select(ItemText));
        }

        private static string ItemText(object item)
        {
            return item is ContentControl contentControl ? contentControl.Content?.ToString() : item?.ToString();
        }
    }
}
