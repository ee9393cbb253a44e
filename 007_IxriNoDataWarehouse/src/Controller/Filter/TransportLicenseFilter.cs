/*
 * Keeps a case-insensitive name filter over the loaded driver licences, held in memory. The
 * constructor calls Reset, so the result list starts out holding every licence. Each FilterByText
 * call rebuilds the list from the whole DriverLicenceCollection. FinalFilteredList returns that
 * same list.
 */
namespace IxriNo.DataWarehouse.Controller.Filter
{

    public class TransportLicenseFilter
    {

        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result by text
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.DriverLicence> _filteredByText;

        // constructor
        public TransportLicenseFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.DriverLicence>();
            // Reset is called after the list exists, so before any search the result holds every
            // driver licence.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.DriverLicenceCollection);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // The previous result is discarded; searches do not build on one another.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.DriverLicence driverLicence in _dataCollection.DriverLicenceCollection)
                {
                    // Only Name is compared, with both sides lowercased, e.g. "cl" matches "CLASS
                    // B". A null or empty Name never matches, and Contains stops an entry that
                    // appears twice in the collection from being added twice.
                    if (!string.IsNullOrEmpty(driverLicence.Name) && driverLicence.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(driverLicence))
                    {
                        _filteredByText.Add(driverLicence);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.DriverLicenceCollection);
            }
        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.DriverLicence> FinalFilteredList()
        {
            // The internal list is handed out as is, so it changes with later Reset or
            // FilterByText calls.
            return _filteredByText;
        }

    }
}
