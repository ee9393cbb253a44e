using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Same shape as PersonChangedEventArgs, but for the project manager selection.
    /// </summary>
    public class ProjectManagerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// SelectedProjectManager: Die neue ausgewählte Person
        /// </summary>
        public Person SelectedProjectManager;
        /// <summary>
        /// PreviousProjectManager: Die Person, die VORHER gesetzt war.
        /// Wichtig: Daran kann geprüft werden, ob eine Änderung im Cockpit vorgenommen wurde.
        /// </summary>
        public Person PreviousProjectManager;

        public ProjectManagerChangedEventArgs()
        {
            
        }

        /// <summary>
        /// PreviousProjectManager stays at its default here; detecting a change needs the
        /// two-argument constructor.
        /// </summary>
        public ProjectManagerChangedEventArgs(Person projectManager)
        {
            SelectedProjectManager = projectManager;
        }
        public ProjectManagerChangedEventArgs(Person projectManager, Person previousProjectManager)
        {
            SelectedProjectManager = projectManager;
            PreviousProjectManager = previousProjectManager;
        }
    }
}
