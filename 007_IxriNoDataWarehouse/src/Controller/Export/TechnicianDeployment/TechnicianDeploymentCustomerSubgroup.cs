/*
 * Holds one subgroup of a customer process, identified by a hashcode and optionally linked to a
 * parent subgroup's hashcode. It carries its functions, display order, summarize flags and totals.
 * Both the parent link and SummarizedUp are plain values, so nothing here checks that the parent
 * hashcode exists.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class TechnicianDeploymentCustomerSubgroup
    {
        public string Hashcode { get; set; }

        /// <summary>
        /// Optional
        /// </summary>
        public string ParentSubGroupHashcode { get; set; }

        /// <summary>
        /// Optional, only filled when summarized
        /// </summary>
        public bool SummarizedUp { get; set; }

        public TechnicianDeploymentCustomerSubgroup()
        {
            // Each new subgroup gets its own blank process. That process's constructor creates
            // only an empty list and does not add this subgroup, so the back-link stays one-way
            // until a caller sets it.
            TechnicianDeploymentCustomerProcess = new TechnicianDeploymentCustomerProcess();

            TechnicianDeploymentCustomerSubgroupFunctions = new System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroupFunction>();
        }

        public TechnicianDeploymentCustomerProcess TechnicianDeploymentCustomerProcess { get; set; }

        /// <summary>
        /// Will be empty if summarized
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroupFunction> TechnicianDeploymentCustomerSubgroupFunctions { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public bool Summarize { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
