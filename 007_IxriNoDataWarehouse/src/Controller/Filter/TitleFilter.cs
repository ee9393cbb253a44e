/*
 * Keeps a case-insensitive filter on title names, held in memory. The constructor calls Reset, so
 * the result list starts out holding every title. FilterByText rebuilds the list from the full
 * Titles collection each time. FinalFilteredList exposes the list itself.
 */
namespace IxriNo.DataWarehouse.Controller.Filter
{

    public class TitleFilter
    {
        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result by text
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Title> _filteredByText;

        // constructor
        public TitleFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Title>();
            // Reset is called after the list is created, so an unfiltered list of all titles is
            // ready straight away.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.Titles);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // The old result is cleared, so a new search never narrows the previous one.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Title title in _dataCollection.Titles)
                {
                    // Only Name is searched, and both sides are lowercased. A null or empty Name
                    // never matches. The Contains check stops a title from being added twice if it
                    // appears twice in the collection.
                    if (!string.IsNullOrEmpty(title.Name) && title.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(title))
                    {
                        _filteredByText.Add(title);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.Titles);
            }
        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Title> FinalFilteredList()
        {
            // The same list instance is returned on every call, so it changes whenever the filter
            // changes.
            return _filteredByText;
        }

    }
}
