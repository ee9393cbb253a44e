/*
 * Keeps a text-filtered list of hire statuses from the data collection. The constructor fills it
 * with every status, and FilterByText rebuilds it from a case-insensitive name match.
 * FinalFilteredList hands back the list instance itself, so later Reset or FilterByText calls
 * change what an earlier caller holds.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CrewStatusFilter
    {
        DataCollection _dataCollection;

        List<HireStatus> _filteredByText;
        public CrewStatusFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<HireStatus>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.HireStatusCollection);
        }

        public void FilterByText(string filterText)
        {
            _filteredByText.Clear();
            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (HireStatus p in _dataCollection.HireStatusCollection)
                {
                    // Names are compared after ToLower, so "Open" matches the filter "pen".
                    // Statuses with no name never match.
                    if (p.Name != null && p.Name.ToLower().Contains(filterText.ToLower()))
                    {
                        if (!_filteredByText.Contains(p))
                        {
                            _filteredByText.Add(p);
                        }
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.HireStatusCollection);
            }
        }

        public List<HireStatus> FinalFilteredList()
        {
            return _filteredByText;
        }
    }
}
