/*
 * Keeps an in-memory list of accounts, narrowed by a case-insensitive search on their names in
 * dataCollection.Accounts. The constructor fills the list through Reset. Each FilterByText call
 * rebuilds it from the full account set instead of narrowing the previous result, and
 * FinalFilteredList hands out that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class AccountFilter
    {
        DataCollection _dataCollection;

        /// <summary>
        /// Single list instance reused for every result; it is cleared and refilled, never
        /// replaced.
        /// </summary>
        List<Account> _filteredByText;

        public AccountFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            _filteredByText = new List<Models.Storable.Account>();

            Reset();
        }

        /// <summary>
        /// Im Datacollection die gesamte Menge der Konten
        /// </summary>
        public void Reset()
        {
            _filteredByText.Clear();
            _filteredByText.AddRange(_dataCollection.Accounts);
        }

        /// <summary>
        /// Aus den im Datacollection gefilterten Konten die, die den filterText enthalten
        /// </summary>
        public void FilterByText(string filterText)
        {
            _filteredByText.Clear();

            if (!string.IsNullOrEmpty(filterText))
            {
                foreach (var account in _dataCollection.Accounts)
                {
                    if (!string.IsNullOrEmpty(account.Name))
                    {
                        // Both sides are lowered, so the filter "bank" matches an account named
                        // "Hausbank Giro"; accounts with a null or empty name never match.
                        if (account.Name.ToLower().Contains(filterText.ToLower()))
                        {
                            // Keeps an account already in the list from being added a second time.
                            if (!_filteredByText.Contains(account))
                            {
                                _filteredByText.Add(account);
                            }
                        }
                    }

                }
            }
            else
            {
                // A null or empty filter shows every account, the same as Reset.
                _filteredByText.AddRange(_dataCollection.Accounts);
            }
        }

        /// <summary>
        /// Die gefilterte Liste
        /// </summary>
        public List<Account> FinalFilteredList()
        {
            // Returns the internal list itself, so a later Reset or FilterByText call changes what
            // the caller holds.
            return _filteredByText;
        }
    }
}
