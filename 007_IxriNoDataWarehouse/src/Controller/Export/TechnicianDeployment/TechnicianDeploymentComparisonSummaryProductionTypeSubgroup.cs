namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// One subgroup line in the comparison. It also carries the production type so it can be
    /// grouped on its own.
    /// </summary>
    public class TechnicianDeploymentComparisonSummaryProductionTypeSubgroup
    {
        /// <summary>
        /// Optional, can be left empty to add a generic summary instead
        /// One of <see cref="ConfirmationRevisionStatuses"/>
        /// </summary>
        public string ConfirmationRevisionStatus { get; set; }

        public string ProductionType { get; set; }

        public string SubgroupName { get; set; }
        /// <summary>
        /// HasParent is a stored flag, not derived from any hashcode in this class.
        /// </summary>
        public bool HasParent { get; set; }
        public int SubgroupOrder { get; set; }
        public bool SubgroupSummarize { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
