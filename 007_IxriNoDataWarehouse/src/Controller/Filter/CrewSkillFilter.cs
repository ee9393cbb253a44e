/*
 * Filters dataCollection.CrewSkillsCollection by a case-insensitive substring of the skill name,
 * holding the result in one list that Reset refills with every skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CrewSkillFilter
    {
        DataCollection _dataCollection;
        List<CrewSkill> _filteredByText;

        public CrewSkillFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            _filteredByText = new List<CrewSkill>();

            this.Reset();
        }


        public void Reset()
        {

            _filteredByText.Clear();

            _filteredByText.AddRange(_dataCollection.CrewSkillsCollection);
        }

        /// <summary>
        /// An empty or null text lets every skill pass; skills with an empty name never match a
        /// non-empty text.
        /// </summary>
        public void FilterByText(String filterText)
        {
            _filteredByText.Clear();

            if (!String.IsNullOrEmpty(filterText))
            {
                foreach (CrewSkill inventory in _dataCollection.CrewSkillsCollection)
                {
                    if (!String.IsNullOrEmpty(inventory.Name) && inventory.Name.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.CrewSkillsCollection);
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a later Reset or FilterByText changes the list the
        /// caller holds.
        /// </summary>
        public List<CrewSkill> FinalFilteredList()
        {
            return _filteredByText;
        }
    }
}
