/*
 * Keeps a list of taxes narrowed by a case-insensitive substring match on Name against
 * TaxCollection. The constructor and Reset fill it with all taxes, FilterByText rebuilds it, and
 * FinalFilteredList returns that same list.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TaxFilter
    {
        private DataCollection _dataCollection;

        private List<Tax> _filteredByText;

        public TaxFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<Tax>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.TaxCollection);
        }

        public void FilterByText(string filterText)
        {
            // Each call starts over from the full TaxCollection, so successive filters do not
            // narrow one another.
            _filteredByText.Clear();
            if (!String.IsNullOrEmpty(filterText))
            {
                foreach (Tax item in _dataCollection.TaxCollection)
                {
                    // Taxes without a Name are never matched by a non-empty filter.
                    if (!String.IsNullOrEmpty(item.Name))
                    {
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
                _filteredByText.AddRange(_dataCollection.TaxCollection);
            }
        }
       
        public List<Tax> FinalFilteredList()
        {
            // The caller gets the live field, which later calls clear and refill.
            return _filteredByText;
        }
    }
}
