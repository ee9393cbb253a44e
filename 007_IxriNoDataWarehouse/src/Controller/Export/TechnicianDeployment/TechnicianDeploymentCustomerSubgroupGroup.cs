namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Groups subgroups that share a template hashcode, with ordering and a summarize flag.
    /// </summary>
    public class TechnicianDeploymentCustomerSubgroupGroup
    {
        public TechnicianDeploymentCustomerSubgroupGroup()
        {
            // Starts empty so subgroups can be added without a null check.
            TechnicianDeploymentCustomerSubgroups = new System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroup>();
        }

        /// <summary>
        /// Optional; the element should be filled if summarized
        /// </summary>
        public string TemplateParentHashcode { get; set; }

        /// <summary>
        /// Optional; the element should be filled if summarized
        /// (Usually hidden)
        /// </summary>
        public string ParentName { get; set; }

        public string TemplateHashcode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Order is a plain int, so two groups with the same value give no defined order on their
        /// own.
        /// </summary>
        public int Order { get; set; }
        /// <summary>
        /// When true, the parent fields above are expected to be filled and the subgroup list below
        /// is partial.
        /// </summary>
        public bool Summarize { get; set; }

        /// <summary>
        /// If Summarize is true, then this only contains processes that
        /// have a parent (not an exhaustive list)
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroup> TechnicianDeploymentCustomerSubgroups { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
