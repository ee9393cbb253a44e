/*
 * Narrows the payments of a DataCollection by a case-insensitive search in their names, keeping a
 * single list of matches that FinalFilteredList hands out.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PaymentFilter
    {
        private DataCollection _dataCollection;
        private List<Payment> _filteredByText;

        public PaymentFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByText = new List<Payment>();
            Reset();
        }

        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.PaymentCollection);
        }

        public void FilterByText(string filterText)
        {
            // Always clears first; an empty or null text refills the list with every payment, so
            // this call also works as a reset.
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (Payment payment in _dataCollection.PaymentCollection)
                {
                    // Payments with an empty or null name never match.
                    if (!string.IsNullOrEmpty(payment.Name) && payment.Name.ToLower().Contains(filterText.ToLower()))
                    {
                        if (!_filteredByText.Contains(payment))
                        {
                            _filteredByText.Add(payment);
                        }
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.PaymentCollection);
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so the next FilterByText or Reset changes
        /// what the caller holds.
        /// </summary>
        public List<Payment> FinalFilteredList()
        {
            return _filteredByText;
        }
    }
}
