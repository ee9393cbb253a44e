/*
 * Holds one function inside a subgroup, with its hours and net and gross totals, plus a reference
 * back to the owning subgroup.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class TechnicianDeploymentCustomerSubgroupFunction
    {
        public TechnicianDeploymentCustomerSubgroupFunction()
        {
            // Construction chains function, then new subgroup, then new process. It stops there
            // because the process builds only an empty list.
            TechnicianDeploymentCustomerSubgroup = new TechnicianDeploymentCustomerSubgroup();
        }

        public TechnicianDeploymentCustomerSubgroup TechnicianDeploymentCustomerSubgroup { get; set; }
        public string Name { get; set; }
        public decimal TotalHours { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
