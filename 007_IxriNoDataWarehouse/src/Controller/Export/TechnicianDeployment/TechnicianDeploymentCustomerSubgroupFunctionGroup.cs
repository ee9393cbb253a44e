/*
 * Groups functions that share a name, with summed net, gross and hours totals.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class TechnicianDeploymentCustomerSubgroupFunctionGroup
    {
        public TechnicianDeploymentCustomerSubgroupFunctionGroup()
        {
            TechnicianDeploymentCustomerSubgroupFunctions = new System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroupFunction>();
        }

        public string Name { get; set; }
        public System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroupFunction> TechnicianDeploymentCustomerSubgroupFunctions { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
        /// <summary>
        /// Decimal, like TotalHours on each function. Nothing here sums the list, so the group's
        /// totals stay zero until assigned.
        /// </summary>
        public decimal TotalHoursSummed { get; set; }
    }
}
