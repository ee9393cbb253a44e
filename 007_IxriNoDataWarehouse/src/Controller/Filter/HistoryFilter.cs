/*
 * Narrows the history entries of a DataCollection by day, action, creating user and participator
 * type, one criterion at a time. Each criterion keeps its own list of matching entries. The
 * constructor and Reset fill all four lists with every entry, so a criterion that is not set lets
 * everything through. Each FilterBy call rebuilds only its own list from the full history and
 * leaves the others as they were. FinalFilteredList then keeps the entries present in all four
 * lists, in the collection's order.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class HistoryFilter
    {
        /// <summary>
        /// Source whose History every method reads anew on each call.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Per-criterion match lists: an entry passes a criterion when it is contained in that
        /// criterion's list.
        /// </summary>
        private List<History> _filteredByDate;
        private List<History> _filteredByAction;
        private List<History> _filteredByAgent;
        private List<History> _filteredByParticipatorType;

        public HistoryFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _filteredByDate = new List<History>();
            _filteredByAction = new List<History>();
            _filteredByAgent = new List<History>();
            _filteredByParticipatorType = new List<History>();
            // Starts with every list full, so FinalFilteredList returns the whole history until a
            // filter is applied.
            Reset();
        }

        public void Reset()
        {
            //Alle Filter Zurücksetzen
            _filteredByDate.Clear();
            _filteredByDate.AddRange(_dataCollection.History);

            _filteredByAction.Clear();
            _filteredByAction.AddRange(_dataCollection.History);

            _filteredByAgent.Clear();
            _filteredByAgent.AddRange(_dataCollection.History);

            _filteredByParticipatorType.Clear();
            _filteredByParticipatorType.AddRange(_dataCollection.History);
        }

        /// <summary>
        /// Keeps entries whose DateTime falls on the same calendar day as date, ignoring the time
        /// of day; entries without a DateTime never match.
        /// </summary>
        public void FilterByDate(DateTime date)
        {
            _filteredByDate.Clear();

            foreach (History history in _dataCollection.History)
            {
                if (history.DateTime.HasValue)
                {
                    DateTime dateCurrent = history.DateTime.Value;

                    // Year plus DayOfYear identifies one day. Entries at 00:01 and at 23:59 of
                    // that day both match, but the same day number in another year does not.
                    if (dateCurrent.Year == date.Year && dateCurrent.DayOfYear == date.DayOfYear)
                    {
                        // The Contains guard keeps each entry at most once, even if History lists
                        // it twice.
                        if (!_filteredByDate.Contains(history))
                        {
                            _filteredByDate.Add(history);
                        }
                    } 
                }
            }
        }

        public void FilterByAction(HistoryAction action)
        {
            // The list is cleared before the null check, so a null action leaves it empty and
            // FinalFilteredList returns nothing until Reset or another call.
            _filteredByAction.Clear();

            if (action != null)
            {
                foreach (History history in _dataCollection.History)
                {
                    if (action == history.Action)
                    {
                        if (!_filteredByAction.Contains(history))
                        {
                            _filteredByAction.Add(history);
                        }
                    }
                }
            }
        }

        public void FilterByPersonUser(PersonUser personUser)
        {
            _filteredByAgent.Clear();

            if (personUser != null)
            {
                foreach (History history in _dataCollection.History)
                {
                    // Hash codes are compared ignoring case (third argument true); Compare returns
                    // 0 when they are equal.
                    if (string.Compare(personUser.Hashcode, history.CreatedByHashcode, true) == 0)
                    {
                        if (!_filteredByAgent.Contains(history))
                        {
                            _filteredByAgent.Add(history);
                        }
                    }
                }
            }
        }

        public void FilterByParticipatorType(HistoryParticipatorType type)
        {
            _filteredByParticipatorType.Clear();

            if (type != null)
            {
                foreach (History history in _dataCollection.History)
                {
                    // An entry matches when either its Source or its Target has the type; a
                    // missing participator counts as no match on that side.
                    bool isSource = history.Source != null && history.Source.Type == type;
                    bool isTarget = history.Target != null && history.Target.Type == type;

                    if (isSource || isTarget)
                    {
                        if (!_filteredByParticipatorType.Contains(history))
                        {
                            _filteredByParticipatorType.Add(history);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from a copy of the full history and removes each entry missing from any of the
        /// four lists. The result is their intersection in History order, and the internal lists
        /// stay unchanged.
        /// </summary>
        public List<History> FinalFilteredList()
        {
            List<History> result = new List<History>();
            result.AddRange(_dataCollection.History);

            foreach (History history in _dataCollection.History)
            {
                if (!_filteredByAction.Contains(history))
                {
                    // Remove on an item that is already gone just returns false, so an entry that
                    // fails several criteria can be removed more than once without harm.
                    result.Remove(history);
                }
                if (!_filteredByAgent.Contains(history))
                {
                    result.Remove(history);
                }
                if (!_filteredByDate.Contains(history))
                {
                    result.Remove(history);
                }
                if (!_filteredByParticipatorType.Contains(history))
                {
                    result.Remove(history);
                }
            }

            return result;
        }
    }
}
