/*
 * Returns a new empty Process for an approved vacation and null otherwise.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class VacationController
    {
        public Process CreateProcessForVacation(DataCollection dataCollection, Vacation vacation)
        {
            Process process = null;

            if (vacation.IsApproved)
            {
                process = new Process();
            }

            return process;
        }
    }
}
