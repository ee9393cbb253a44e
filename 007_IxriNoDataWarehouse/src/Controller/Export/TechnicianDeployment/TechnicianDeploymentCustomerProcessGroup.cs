/*
 * Holds the processes that belong to one production type group, with their net and gross totals.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class TechnicianDeploymentCustomerProcessGroup
    {
        public TechnicianDeploymentCustomerProcessGroup()
        {
            // Starts with an empty list, so it can be enumerated or appended to without a null
            // check.
            TechnicianDeploymentCustomerProcesses = new System.Collections.Generic.List<TechnicianDeploymentCustomerProcess>();
        }

        public System.Collections.Generic.List<TechnicianDeploymentCustomerProcess> TechnicianDeploymentCustomerProcesses { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
