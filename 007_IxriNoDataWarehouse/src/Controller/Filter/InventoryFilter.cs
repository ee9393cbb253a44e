/*
 * Narrows a list of inventories by a case-insensitive search in their names. The match list holds
 * every inventory after construction or Reset. FilterByText rebuilds it only for non-empty text,
 * and FinalFilteredList returns the inventories still in it, in their original order.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class InventoryFilter
    {
        private List<Inventory> _inventories;
        private List<Inventory> _filteredByText;

        public InventoryFilter(List<Inventory> inventories)
        {
            //Verwendete Werte des parameter übernehmen
            _inventories = inventories;
            _filteredByText = new List<Inventory>();

            Reset();
        }

        public void Reset()
        {
            //Initialisieren der Listen
            _filteredByText.Clear();
            _filteredByText.AddRange(_inventories);
        }

        public void FilterByText(string filterText)
        {
            if (!string.IsNullOrEmpty(filterText))
            {
                _filteredByText.Clear();

                //forschleife für Inventories, ergebnisliste wird generiert
                for (int i = 0; i < _inventories.Count; i++)
                {
                    // Substring test after lower-casing both sides, so an inventory named "Lager"
                    // matches the text "AG".
                    if (_inventories[i].Name.ToLower().Contains(filterText.ToLower()))
                    {
                        if (!_filteredByText.Contains(_inventories[i]))
                        {
                            _filteredByText.Add(_inventories[i]);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Builds a new list, so callers can change it without affecting the filter's state.
        /// </summary>
        public List<Inventory> FinalFilteredList()
        {
            List<Inventory> result = new List<Inventory>();

            result.AddRange(_inventories);

            for (int i = 0; i < _inventories.Count; i++)
            {
                if (!_filteredByText.Contains(_inventories[i]))
                {
                    result.Remove(_inventories[i]);
                }
            }

            return result;
        }
    }
}
