/*
 * Picks a storage place in two linked combo boxes: the warehouses come from the places supplied,
 * and choosing a warehouse narrows the place list. _isUpdating is set while the lists are rebuilt
 * in code, so only user-driven or property-driven changes are passed on. Both inner
 * SelectionChanged events are marked handled and re-raised as this control's own SelectionChanged.
 * Setting ItemsSource or SelectedItem can therefore raise that event.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Chooses a storage place in two steps: the warehouse first, then one of its storage places.
    /// </summary>
    public partial class WarehouseStoragePlaceComboBox : UserControl
    {
        private List<WarehouseStoragePlace> _storagePlaces = new List<WarehouseStoragePlace>();
        /// <summary>
        /// True while the lists are rebuilt in code; the selection handlers then raise nothing.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Raised when the warehouse or the storage place changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        public WarehouseStoragePlaceComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The storage places to choose from; the warehouses offered are theirs.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => _storagePlaces;
            set
            {
                // The old choice is kept so it can be restored if it is still among the new
                // places.
                var selected = SelectedItem;
                _storagePlaces = value?.OfType<WarehouseStoragePlace>().ToList() ?? new List<WarehouseStoragePlace>();
                _isUpdating = true;
                try
                {
                    // Places without a warehouse appear only while no warehouse is chosen.
                    // Warehouses are listed once each, ordered by their text.
                    ComboBoxWarehouses.ItemsSource = _storagePlaces.Where(wsp => wsp.Warehouse != null).Select(wsp => wsp.Warehouse).Distinct().OrderBy(w => w.ToString()).ToList();
                    RefreshStoragePlaces();
                }
                finally
                {
                    _isUpdating = false;
                }
                // Runs after _isUpdating is cleared, so restoring or clearing the choice is
                // reported to listeners when it changes the selection.
                SelectedItem = _storagePlaces.Contains(selected) ? selected : null;
            }
        }

        /// <summary>
        /// The chosen storage place; setting one also chooses its warehouse.
        /// </summary>
        public WarehouseStoragePlace SelectedItem
        {
            get => ComboBoxStoragePlaces.SelectedItem as WarehouseStoragePlace;
            set
            {
                // Choosing the warehouse first runs RefreshStoragePlaces through its handler, so
                // the place is in the filtered list when it is selected next. A null value keeps
                // the warehouse and clears the place.
                if (value?.Warehouse != null)
                    ComboBoxWarehouses.SelectedItem = value.Warehouse;
                ComboBoxStoragePlaces.SelectedItem = value;
            }
        }

        public Warehouse SelectedWarehouse => ComboBoxWarehouses.SelectedItem as Warehouse;

        private void RefreshStoragePlaces()
        {
            var selected = ComboBoxStoragePlaces.SelectedItem;
            var warehouse = SelectedWarehouse;
            // No warehouse means every place is offered.
            var storagePlaces = warehouse == null ? _storagePlaces : _storagePlaces.Where(wsp => wsp.Warehouse == warehouse).ToList();
            ComboBoxStoragePlaces.ItemsSource = storagePlaces;
            // Example: place A of warehouse W1 is chosen and the user picks W2; A is not in W2's
            // list, so the place becomes empty.
            ComboBoxStoragePlaces.SelectedItem = storagePlaces.Contains(selected) ? selected : null;
        }

        private void ComboBoxWarehouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops the inner combo box's routed event from bubbling up; listeners get this
            // control's own event instead.
            e.Handled = true;
            if (_isUpdating)
                return;

            _isUpdating = true;
            try
            {
                RefreshStoragePlaces();
            }
            finally
            {
                _isUpdating = false;
            }
            // For a warehouse change, the removed and added items in the raised event are
            // warehouses, not storage places.
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, e.RemovedItems, e.AddedItems));
        }

        private void ComboBoxStoragePlaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (!_isUpdating)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, e.RemovedItems, e.AddedItems));
        }
    }
}
