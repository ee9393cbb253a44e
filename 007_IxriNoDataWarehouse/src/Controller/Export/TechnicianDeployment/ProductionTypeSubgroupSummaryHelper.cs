/*
 * Flat record holding net and gross totals for one subgroup under a production type and
 * confirmation revision status, with the subgroup's order, summarize flag and whether it has a
 * parent.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class ProductionTypeSubgroupSummaryHelper
    {
        public string ConfirmationRevisionStatus { get; set; }
        public string ProductionType { get; set; }
        public string SubgroupName { get; set; }
        public bool HasParent { get; set; }
        public int SubgroupOrder { get; set; }
        public bool SubgroupSummarize { get; set; }
        public decimal TotalNet { get; set; }
        public decimal TotalGross { get; set; }
    }
}
