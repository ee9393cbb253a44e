/*
 * Holds an in-memory list of shipping entries filtered by a case-insensitive substring match on
 * either Name or Text. The constructor and Reset copy the whole ShippingCollection into the list,
 * FilterByText rebuilds it from scratch, and FinalFilteredList returns that same list object.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ShippingFilter
    {
        private DataCollection _dataCollection;

        private List<Shipping> _filteredByText;

        public ShippingFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<Shipping>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.ShippingCollection);
        }

        public void FilterByText(string filterText)
        {
            // Clearing first makes each search independent of the previous one.
            _filteredByText.Clear();
            if (!String.IsNullOrEmpty(filterText))
            {
                foreach (Shipping item in _dataCollection.ShippingCollection)
                {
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

                    // The Text check runs even after a Name match; with Name "Express", Text
                    // "express parcel" and filter "EXP", both tests succeed, but the Contains
                    // guard lists the item once.
                    if (!String.IsNullOrEmpty(item.Text))
                    {
                        if (item.Text.ToLower().Contains(filterText.ToLower()))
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
                _filteredByText.AddRange(_dataCollection.ShippingCollection);
            }
        }
       
        public List<Shipping> FinalFilteredList()
        {
            // The live field is returned, so later filter calls change the list the caller holds.
            return _filteredByText;
        }
    }
}
