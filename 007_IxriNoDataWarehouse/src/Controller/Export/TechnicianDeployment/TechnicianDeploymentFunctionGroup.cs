/*
 * Groups deployments that share one function, with summed hours, an average rate and net and gross
 * totals.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    internal class TechnicianDeploymentFunctionGroup
    {
        public TechnicianDeploymentFunctionGroup()
        {
            TechnicianDeployments = new System.Collections.Generic.List<TechnicianDeployment>();
        }

        public System.Collections.Generic.List<TechnicianDeployment> TechnicianDeployments { get; set; }

        public string Function { get; set; }
        public decimal TotalHoursSummed { get; set; }
        /// <summary>
        /// A stored value; nothing here averages the rates of TechnicianDeployments, and an empty
        /// list leaves it at zero.
        /// </summary>
        public decimal RateAverage { get; set; }
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
