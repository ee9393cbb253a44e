/*
 * Event arguments that carry a list of working days and, optionally, a list of removed days. A
 * list that no constructor argument supplies stays null.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models 
{
    public class WorkingDaysChangedEventArgs : EventArgs
    {
        /// <summary>
        /// WorkingDays: Die Liste der Arbeitstage
        /// </summary>
        public List<WorkingDay> WorkingDays;

        /// <summary>
        /// removedWorkingDays: Die Liste der entfernten Arbeitstage
        /// </summary>
        public List<WorkingDay> RemovedWorkingDays;

        public WorkingDaysChangedEventArgs()
        {
            
        }

        public WorkingDaysChangedEventArgs(List<WorkingDay> workingDays)            
        {
            WorkingDays = workingDays;
        }
        /// <summary>
        /// Both lists are stored by reference, so handlers see any later changes the sender makes
        /// to them.
        /// </summary>
        public WorkingDaysChangedEventArgs(List<WorkingDay> workingDays, List<WorkingDay> removedWorkingDays)
        {
            WorkingDays = workingDays;
            RemovedWorkingDays = removedWorkingDays;
        }
    }
}
