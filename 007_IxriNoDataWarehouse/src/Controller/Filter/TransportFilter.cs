/*
 * Narrows the loaded transports in memory by several independent criteria and combines them on
 * demand. Each criterion has its own result list: Reset refills it from the full transport
 * collection, and its own Filter method rebuilds it. Changing one criterion therefore leaves the
 * others in place, and the filter calls may come in any order. FinalFilteredList keeps only the
 * transports found in every list, in collection order.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TransportFilter
    {

        // the data collection to filter
        private DataCollection _dataCollection;

        // list with filter result per filter type
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> _filteredByText;
        /// <summary>
        /// Reset fills this list with every transport, and FinalFilteredList checks it just like
        /// the other criterion lists.
        /// </summary>
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> _filteredByDate;
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> _filteredByDriverLicence;
        private System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> _filteredByTransportType;

        // constructor
        public TransportFilter(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new System.Collections.Generic.List<Transport>();
            _filteredByDate = new System.Collections.Generic.List<Transport>();
            _filteredByDriverLicence = new System.Collections.Generic.List<Transport>();
            _filteredByTransportType = new System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport>();
            // Reset runs after all four lists exist, so FinalFilteredList returns every transport
            // until some criterion is set.
            Reset();
        }

        // reset filter to unfiltered values
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByDate.Clear();
            _filteredByDriverLicence.Clear();
            _filteredByTransportType.Clear();

            _filteredByText.AddRange(_dataCollection.TransportCollection);
            _filteredByDate.AddRange(_dataCollection.TransportCollection);
            _filteredByDriverLicence.AddRange(_dataCollection.TransportCollection);
            _filteredByTransportType.AddRange(_dataCollection.TransportCollection);
        }

        // filter by text
        // will filter all elements that contain the filterText
        public void FilterByText(string filterText)
        {
            // Only the text list is rebuilt; the licence and type results stay as they were.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                // A transport matches when its Name or its LicenceNumber contains the text, with
                // both sides lowercased, e.g. "ab" matches licence number "AB-123".
                foreach (IxriNo.DataWarehouse.Models.Storable.Transport transport in _dataCollection.TransportCollection)
                {
                    // filterText found
                    if (transport.Name.ToLower().Contains(filterText.ToLower()) || transport.LicenceNumber.ToLower().Contains(filterText.ToLower()))
                    {
                        // This check keeps a transport that appears twice in the collection from
                        // being added twice.
                        if (!_filteredByText.Contains(transport))
                        {
                            _filteredByText.Add(transport);
                        }

                    }

                }

            }
            else
            {
                _filteredByText.AddRange(_dataCollection.TransportCollection);
            }

        }

        // filter by driverlicence
        public void FilterByDriverLicence(IxriNo.DataWarehouse.Models.Storable.DriverLicence driverLicence)
        {
            // Each call replaces the earlier licence choice.
            _filteredByDriverLicence.Clear();

            if (driverLicence != null)
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Transport transport in _dataCollection.TransportCollection)
                {
                    // equal driverlicence
                    if (transport.RequiredDriverLicence == driverLicence)
                    {
                        _filteredByDriverLicence.Add(transport);
                    }

                }

            }
            else
            {
                // A null licence means no restriction on this criterion, so every transport passes
                // it.
                _filteredByDriverLicence.AddRange(_dataCollection.TransportCollection);
            }

        }

        // filter by transporttype
        public void FilterByTransportType(IxriNo.DataWarehouse.Models.Storable.TransportType transportType)
        {
            // Each call replaces the earlier transport type choice.
            _filteredByTransportType.Clear();

            if (transportType != null)
            {
                foreach (IxriNo.DataWarehouse.Models.Storable.Transport transport in _dataCollection.TransportCollection)
                {
                    // equal transporttype
                    if (transport.TransportType == transportType)
                    {
                        _filteredByTransportType.Add(transport);
                    }

                }

            }
            else
            {
                // A null type lifts this criterion, so every transport passes it.
                _filteredByTransportType.AddRange(_dataCollection.TransportCollection);
            }

        }

        // get filtered list
        public System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> FinalFilteredList()
        {
            // Starts from a copy of the full collection and removes each transport that is missing
            // from any criterion list. For example, a transport that is in the text, date and
            // licence lists but not in the type list is removed by the fourth check.
            System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Transport> allTransports = new System.Collections.Generic.List<Transport>();
            allTransports.AddRange(_dataCollection.TransportCollection);

            foreach (IxriNo.DataWarehouse.Models.Storable.Transport transport in _dataCollection.TransportCollection)
            {
                // removes transport if not found in every filter
                if (!_filteredByText.Contains(transport))
                {
                    // Remove only drops the first occurrence, and it does nothing once an earlier
                    // check has already removed the transport. Several misses for the same
                    // transport are therefore harmless.
                    allTransports.Remove(transport);
                }

                if (!_filteredByDate.Contains(transport))
                {
                    allTransports.Remove(transport);
                }

                if (!_filteredByDriverLicence.Contains(transport))
                {
                    allTransports.Remove(transport);
                }

                if (!_filteredByTransportType.Contains(transport))
                {
                    allTransports.Remove(transport);
                }

            }

            // A new list is built on every call, so callers can change it without affecting the
            // filter's state.
            return allTransports;
        }

    }
}
