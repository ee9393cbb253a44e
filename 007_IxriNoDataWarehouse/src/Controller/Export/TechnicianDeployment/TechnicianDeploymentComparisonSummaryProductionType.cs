/*
 * Holds one production type, optionally tied to a confirmation revision status, for a comparison
 * summary. It carries that type's subgroups and its summed net and gross totals.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class TechnicianDeploymentComparisonSummaryProductionType
    {
        public TechnicianDeploymentComparisonSummaryProductionType()
        {
            // The subgroup list starts empty rather than null, so callers can add to it right
            // away.
            TechnicianDeploymentComparisonSummaryProductionTypeSubgroups = new System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionTypeSubgroup>();
        }

        public string ProductionType { get; set; }

        /// <summary>
        /// Optional, can be left empty to add a generic summary instead
        /// One of <see cref="ConfirmationRevisionStatuses"/>
        /// </summary>
        public string ConfirmationRevisionStatus { get; set; }

        public System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionTypeSubgroup> TechnicianDeploymentComparisonSummaryProductionTypeSubgroups { get; set; }
        /// <summary>
        /// Stored totals only; nothing here sums them from the subgroup list, so they stay zero
        /// until set.
        /// </summary>
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
