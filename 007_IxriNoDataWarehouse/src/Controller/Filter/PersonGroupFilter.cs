/*
 * Narrows the person groups of a DataCollection by a case-insensitive search in their names,
 * keeping one list of matches. FinalFilteredList hands this list out directly.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PersonGroupFilter
    {
        private DataCollection _dataCollection;
        private List<PersonGroup> _filteredByText;

        public PersonGroupFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<PersonGroup>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.PersonGroups);
        }

        public void FilterByText(string filterText)
        {
            // Always clears first; an empty or null text refills the list with every group, so
            // this call also works as a reset.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (PersonGroup personGroup in _dataCollection.PersonGroups)
                {
                    // Groups with an empty or null name never match.
                    if (!string.IsNullOrEmpty(personGroup.Name) && personGroup.Name.ToLower().Contains(filterText.ToLower()))
                    {
                        if (!_filteredByText.Contains(personGroup))
                        {
                            _filteredByText.Add(personGroup);
                        }
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.PersonGroups);
            }
        }

        public List<PersonGroup> FinalFilteredList()
        {
            // Returns the internal list itself, not a copy, so later filter calls change what the
            // caller holds.
            return _filteredByText;
        }
    }
}
