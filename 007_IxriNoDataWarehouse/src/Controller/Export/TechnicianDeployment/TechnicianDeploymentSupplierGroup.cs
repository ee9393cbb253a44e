/*
 * Groups one supplier's deployments, keeping them both as a flat list and split by function, with
 * the supplier's net and gross totals.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    internal class TechnicianDeploymentSupplierGroup
    {
        public TechnicianDeploymentSupplierGroup()
        {
            TechnicianDeployments = new System.Collections.Generic.List<TechnicianDeployment>();
            // Both lists start empty. Nothing here keeps the flat list and the function groups in
            // step, so filling one does not fill the other.
            TechnicianDeploymentFunctionGroups = new System.Collections.Generic.List<TechnicianDeploymentFunctionGroup>();
        }

        public string Supplier { get; set; }
        public string SupplierNumber { get; set; }
        public System.Collections.Generic.List<TechnicianDeployment> TechnicianDeployments { get; set; }
        public System.Collections.Generic.List<TechnicianDeploymentFunctionGroup> TechnicianDeploymentFunctionGroups { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
