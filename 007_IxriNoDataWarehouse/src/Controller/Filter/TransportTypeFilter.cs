/*
 * Keeps a case-insensitive name filter over the loaded transport types, held in memory. The
 * constructor calls Reset, so the result list starts out holding every transport type.
 * FilterByText rebuilds the list from the full TransportTypeCollection on each call.
 * FinalFilteredList exposes that same list.
 */
namespace IxriNo.DataWarehouse.Controller.Filter
{

    public class TransportTypeFilter
    {

        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result by text
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TransportType> _filteredByText;

        // constructor
        public TransportTypeFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TransportType>();
            // Reset runs once the list exists, so the unfiltered result holds every transport
            // type.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.TransportTypeCollection);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // Clearing first means each search replaces the previous one instead of narrowing it.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.TransportType transportType in _dataCollection.TransportTypeCollection)
                {
                    // Only Name is compared, with both sides lowercased, e.g. "lkw" matches "LKW
                    // 7.5t". A null or empty Name is skipped, and Contains prevents double entries
                    // when the collection holds a type twice.
                    if (!string.IsNullOrEmpty(transportType.Name) && transportType.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(transportType))
                    {
                        _filteredByText.Add(transportType);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.TransportTypeCollection);
            }
        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TransportType> FinalFilteredList()
        {
            // The list is returned by reference, so later filter calls change what callers see.
            return _filteredByText;
        }

    }
}
