/*
 * Keeps an in-memory list of production types narrowed by a case-insensitive substring match on
 * Name against the data collection's ProductionTypeCollection. The constructor fills the list with
 * every item, FilterByText rebuilds it from the collection, and FinalFilteredList hands back that
 * same list object.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ProductionTypeFilter
    {
        private DataCollection _dataCollection;

        private List<ProductionType> _filteredByText;

        public ProductionTypeFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<ProductionType>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.ProductionTypeCollection);
        }

        public void FilterByText(string filterText)
        {
            // Clearing first means each call starts over from the full collection instead of
            // narrowing the previous result.
            _filteredByText.Clear();
            if (!String.IsNullOrEmpty(filterText))
            {
                foreach (ProductionType item in _dataCollection.ProductionTypeCollection)
                {
                    // Items with a null or empty Name never match a non-empty filter.
                    if (!String.IsNullOrEmpty(item.Name))
                    {
                        // Both sides are lowered, so the name "Steel" matches the filter "STE".
                        if (item.Name.ToLower().Contains(filterText.ToLower()))
                        {
                            if (!_filteredByText.Contains(item))
                            {
                                _filteredByText.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.ProductionTypeCollection);
            }
        }
       
        public List<ProductionType> FinalFilteredList()
        {
            // The live field is returned, not a copy, so the next Reset or FilterByText call
            // clears and refills the list the caller holds.
            return _filteredByText;
        }
    }
}
