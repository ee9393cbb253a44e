/*
 * Reassigns both key account managers on every customer of an assignment and stores each customer
 * as soon as it has changed.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class AssignmentController
    {
        public static void ChangeKeyAccountManagerForAssignment(
            DataCollection dataCollection,
            Assignment assignment,
            Person keyAccountManagerIndoorService,
            Person keyAccountManagerFieldService)
        {
            if (assignment == null)
                return;

            // ToList snapshots the matching customers before any storing happens. Both managers
            // are overwritten even when a passed person is null.
            foreach (var customer in dataCollection.PersonCustomer.Where(c => c.AssignmentHashcode == assignment.Hashcode).ToList())
            {
                customer.Load(true, false, false, false, false);
                customer.HasChanged = true;
                customer.KeyAccountManagerIndoorService = keyAccountManagerIndoorService;
                customer.KeyAccountManagerFieldService = keyAccountManagerFieldService;
                StoringProcessor.HandleStorable(customer);
            }
        }
    }
}
