/*
 * Filters a fixed list of supplies by text and by supplier, keeping two separate result lists that
 * FinalFilteredList intersects in the original order. Before any filtering, Reset writes the price
 * display and the discount, shipping and skonto flags onto every supply, so the Supply objects
 * themselves are changed. FilterByText and FilterBySupplier may be called in any order, and each
 * replaces only its own list.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class SupplyFilter
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// The list given to the constructor; both filters and FinalFilteredList scan this one.
        /// </summary>
        private List<Supply> _supplies;

        private List<Supply> _filteredByText;

        private List<Supply> _filteredBySupplier;

        public SupplyFilter(DataCollection dataCollection, List<Supply> supplies, PricePresentation pricePresentation, bool considerDiscount, bool considerShipping, bool considerSkonto)
        {
            _dataCollection = dataCollection;
            _supplies = supplies;
            _filteredByText = new List<Supply>();
            _filteredBySupplier = new List<Supply>();
            Reset(_supplies, pricePresentation, considerDiscount, considerShipping, considerSkonto);
        }

        /// <summary>
        /// Both result lists receive the given supplies, so before any filter call every supply
        /// passes.
        /// </summary>
        public void Reset(List<Supply> supplies, PricePresentation pricePresentation, bool considerDiscount, bool considerShipping, bool considerSkonto)
        {
            _filteredByText.Clear();
            for (int i = 0; i < supplies.Count; i++)
            {
                supplies[i].ShownPricePresentation = pricePresentation;
                supplies[i].ConsiderDiscount = considerDiscount;
                supplies[i].ConsiderShipping = considerShipping;
                supplies[i].ConsiderSkonto = considerSkonto;
            }
            _filteredByText.AddRange(supplies);
            _filteredBySupplier.AddRange(supplies);
        }

        public void FilterByText(string filterText)
        {
            if (!String.IsNullOrEmpty(filterText))
            {
                _filteredByText.Clear();
                for (int i = 0; i < _supplies.Count; i++)
                {
                    // Matching is case-insensitive on ExternalName or ExternalArticleNumber, and
                    // the Contains guards keep a supply that matches both in the list only once.
                    if (!String.IsNullOrEmpty(_supplies[i].ExternalName))
                    {
                        if (_supplies[i].ExternalName.ToLower().Contains(filterText.ToLower()))
                        {
                            if (!_filteredByText.Contains(_supplies[i]))
                            {
                                _filteredByText.Add(_supplies[i]);
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(_supplies[i].ExternalArticleNumber))
                    {
                        if (_supplies[i].ExternalArticleNumber.ToLower().Contains(filterText.ToLower()))
                        {
                            if (!_filteredByText.Contains(_supplies[i]))
                            {
                                _filteredByText.Add(_supplies[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                // Empty text restores the full list.
                _filteredByText.Clear();
                _filteredByText.AddRange(_supplies);
            }
        }

        public void FilterBySupplier(Supplier supplier)
        {
            // A null supplier changes nothing, leaving the previous supplier selection in force.
            if (supplier != null)
            {
                _filteredBySupplier.Clear();
                for (int i = 0; i < _supplies.Count; i++)
                {
                    // Suppliers are compared with ==, which is reference equality unless Supplier
                    // overloads the operator.
                    if (_supplies[i].Supplier == supplier)
                    {
                        if (!_filteredBySupplier.Contains(_supplies[i]))
                        {
                            _filteredBySupplier.Add(_supplies[i]);
                        }
                    }
                }
            }
        }
       
        public List<Supply> FinalFilteredList()
        {
            // Starts from a copy of all supplies and removes each one missing from either list;
            // with supplies [a, b, c], text result [a, b] and supplier result [b, c], only [b]
            // remains.
            List<Supply> filteredSupplies = new List<Supply>();
            filteredSupplies.AddRange(_supplies);
            for (int i = 0; i < _supplies.Count; i++)
            {
                if (!_filteredByText.Contains(_supplies[i]))
                {
                    filteredSupplies.Remove(_supplies[i]);
                }

                if (!_filteredBySupplier.Contains(_supplies[i]))
                {
                    filteredSupplies.Remove(_supplies[i]);
                }
            }
            // A new list is returned each time, so callers may change it without touching the
            // filter's state.
            return filteredSupplies;
        }
    }
}
