/*
 * Filters crew members from dataCollection.PersonCrew by several independent criteria and combines
 * them. Each criterion keeps its own list of passing crew members, and a FilterBy call rebuilds
 * only that list. FinalFilteredList returns the crew members found in all four lists, in
 * PersonCrew order. The constructor calls Reset, so every list starts with every crew member and a
 * criterion not yet applied lets everyone through. The lists hold the crew members present when
 * they were built, while FinalFilteredList walks the current PersonCrew, so crew members added
 * since then are dropped until each list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CrewFilter
    {
        DataCollection _dataCollection;
        List<Crew> _filteredByText;
        /// <summary>
        /// Reset fills this list with every crew member, and FinalFilteredList tests membership in
        /// it like the other lists.
        /// </summary>
        List<Crew> _filteredByDate;
        List<Crew> _filteredByCrewSkill;
        List<Crew> _filteredByCrewStatus;

        public CrewFilter(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            _filteredByText = new List<Crew>();
            _filteredByDate = new List<Crew>();
            _filteredByCrewSkill = new List<Crew>();
            _filteredByCrewStatus = new List<Crew>();

            this.Reset();
        }


        /// <summary>
        /// Restores every criterion list to the full crew, undoing all earlier filter calls.
        /// </summary>
        public void Reset()
        {

            _filteredByText.Clear();
            _filteredByDate.Clear();
            _filteredByCrewSkill.Clear();
            _filteredByCrewStatus.Clear();

            _filteredByText.AddRange(_dataCollection.PersonCrew);
            _filteredByDate.AddRange(_dataCollection.PersonCrew);
            _filteredByCrewSkill.AddRange(_dataCollection.PersonCrew);
            _filteredByCrewStatus.AddRange(_dataCollection.PersonCrew);
        }

        /// <summary>
        /// Keeps crew members whose company, first or last name, phone, fax, mobile, email, web
        /// address, street, zip code or city contains the text, comparing lowercase copies. An
        /// empty or null text lets every crew member pass.
        /// </summary>
        public void FilterByText(String filterText)
        {
            _filteredByText.Clear();

            if (!String.IsNullOrEmpty(filterText))
            {
                foreach (Crew inventory in _dataCollection.PersonCrew)
                {
                    // The Contains check stops a crew member who matches several fields from being
                    // added more than once. Example: text ber matching Firstname Bernd and City
                    // Berlin adds that crew member once.
                    if (!String.IsNullOrEmpty(inventory.Company) && inventory.Company.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Firstname) && inventory.Firstname.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Lastname) && inventory.Lastname.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Tel) && inventory.Tel.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Fax) && inventory.Fax.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Mobile) && inventory.Mobile.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Email) && inventory.Email.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.WebAddress) && inventory.WebAddress.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Street) && inventory.Street.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.Zipcode) && inventory.Zipcode.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                    if (!String.IsNullOrEmpty(inventory.City) && inventory.City.ToLower().Contains(filterText.ToLower()) && !_filteredByText.Contains(inventory))
                    {
                        _filteredByText.Add(inventory);
                    }
                }
            }
            else
            {
                _filteredByText.AddRange(_dataCollection.PersonCrew);
            }
        }

        /// <summary>
        /// Keeps crew members with at least one skill that resolves, through SkillsCollection by
        /// hashcode, to an entry equal to skill under ==. A null skill appends every crew member.
        /// </summary>
        public void FilterByCrewSkill(CrewSkill skill)
        {
            if (skill != null)
            {
                _filteredByCrewSkill.Clear();
                foreach (Crew crew in _dataCollection.PersonCrew)
                {
                    foreach (ISkill crewSkill in crew.Skills)
                    {
                        // Each crew member is added at most once, however many of their skills
                        // match.
                        if (_dataCollection.SkillsCollection[crewSkill.Hashcode] == skill && !_filteredByCrewSkill.Contains(crew))
                        {
                            _filteredByCrewSkill.Add(crew);
                        }
                    }
                }
                    
            }
            else
            {
                _filteredByCrewSkill.AddRange(_dataCollection.PersonCrew);
            }
        }

        /// <summary>
        /// Keeps crew members whose HireStatus equals status under ==. A null status appends every
        /// crew member.
        /// </summary>
        public void FilterByCrewStatus(HireStatus status)
        {
            if (status != null)
            {
                _filteredByCrewStatus.Clear();
                foreach (Crew crew in _dataCollection.PersonCrew)
                {
                    if (crew.HireStatus == status)
                    {
                        _filteredByCrewStatus.Add(crew);
                    }
                }
            }
            else
            {
                _filteredByCrewStatus.AddRange(_dataCollection.PersonCrew);
            }
        }

        /// <summary>
        /// Starts from a copy of PersonCrew and removes each crew member missing from any criterion
        /// list. Example: a crew member who passes text, date and skill but not status is removed.
        /// A new list is returned on each call.
        /// </summary>
        public List<Crew> FinalFilteredList()
        {
            List<Crew> final = new List<Crew>();

            final.AddRange(_dataCollection.PersonCrew);

            foreach (Crew crew in _dataCollection.PersonCrew)
            {
                if (!_filteredByText.Contains(crew))
                {
                    final.Remove(crew);
                }
                if (!_filteredByDate.Contains(crew))
                {
                    final.Remove(crew);
                }
                if (!_filteredByCrewSkill.Contains(crew))
                {
                    final.Remove(crew);
                }
                if (!_filteredByCrewStatus.Contains(crew))
                {
                    final.Remove(crew);
                }

            }

            return final;
        }

    }

}
