using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class PersonChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedPerson: Die neue ausgewählte Person
        /// </summary>
        public Person SelectedPerson;
        /// <summary>
        /// PreviousPerson: Die Person, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public Person PreviousPerson;

        /// <summary>
        /// Both fields stay at their defaults until assigned.
        /// </summary>
        public PersonChangedEventArgs()
        {
            
        }

        /// <summary>
        /// PreviousPerson stays at its default here; use the two-argument constructor when handlers
        /// need to detect a change.
        /// </summary>
        public PersonChangedEventArgs(Person person)
        {
            SelectedPerson = person;
        }
        public PersonChangedEventArgs(Person person, Person previousPerson)
        {
            SelectedPerson = person;
            PreviousPerson = previousPerson;
        }
    }
}
