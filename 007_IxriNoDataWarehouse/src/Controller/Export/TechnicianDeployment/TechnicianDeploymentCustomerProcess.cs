namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// One process with its name, identifier, external project number and period.
    /// </summary>
    public class TechnicianDeploymentCustomerProcess
    {
        /// <summary>
        /// Contains all the subgroups in this process **and all their parents**
        /// that are not mentioned in the TechnicianDeploymentCustomerSubgroup list.
        ///
        /// That way, it's possible to summarize this Subgroup list on the export builder.
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroup> TechnicianDeploymentCustomerSubgroups { get; set; }

        public TechnicianDeploymentCustomerProcess()
        {
            // Starts empty. Per the summary above, parents of listed subgroups may be added here
            // as well, so the list can be longer than the set of subgroups that hold functions.
            TechnicianDeploymentCustomerSubgroups = new System.Collections.Generic.List<TechnicianDeploymentCustomerSubgroup>();
        }

        public string ProcessName { get; set; }
        public string ProcessIdentifier { get; set; }
        public string ProcessExternalProjectNumber { get; set; }
        public string ProcessPeriod { get; set; }
        /// <summary>
        /// Stored sums, not computed from the subgroups.
        /// </summary>
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
