/*
 * Keeps a case-insensitive text filter over the loaded terms, held in memory. The constructor
 * calls Reset, so the result list starts out holding every term. Each FilterByText call rebuilds
 * that one list from the full collection, so searches do not stack on one another.
 * FinalFilteredList hands out that same list.
 */
namespace IxriNo.DataWarehouse.Controller.Filter
{

    public class TermsFilter
    {

        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result by text
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Terms> _filteredByText;

        // constructor
        public TermsFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Terms>();
            // Reset has to run after the list is created. Before any FilterByText call, the result
            // is the whole terms collection.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.TermsCollection);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // The previous result is thrown away, so each search starts from the whole collection
            // instead of narrowing the last result.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Terms terms in _dataCollection.TermsCollection)
                {
                    // Both sides are lowercased, so "Ab" matches a Name of "CABLE". A null or
                    // empty Name is skipped before it is lowercased.
                    if(!string.IsNullOrEmpty(terms.Name) && terms.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(terms))
                    {
                        _filteredByText.Add(terms);
                    }
                    // A term whose Name and Text both match would be added twice without the
                    // Contains check. With the check it appears once, in collection order.
                    if (!string.IsNullOrEmpty(terms.Text) && terms.Text.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(terms))
                    {
                        _filteredByText.Add(terms);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.TermsCollection);
            }
        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Terms> FinalFilteredList()
        {
            // This returns the internal list itself, not a copy, so a caller holding it sees it
            // change on the next Reset or FilterByText.
            return _filteredByText;
        }

    }
}
