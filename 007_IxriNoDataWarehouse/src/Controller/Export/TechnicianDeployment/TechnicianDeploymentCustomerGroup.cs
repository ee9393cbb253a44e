namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Top of the customer branch of the export. The constructor always creates the production type
    /// list, so a new customer can be filled without a null check, and an empty list means a
    /// customer with no rows.
    /// </summary>
    public class TechnicianDeploymentCustomerGroup
    {
        public TechnicianDeploymentCustomerGroup()
        {
            TechnicianDeploymentCustomerProductionTypeGroups = new System.Collections.Generic.List<TechnicianDeploymentCustomerProductionTypeGroup>();
        }

        public string Customer { get; set; }
        public string CustomerNumber { get; set; }

        /// <summary>
        /// This is optional. It is only filled, if the optional second argument is used
        /// for calling the TechnicianDeploymentExport in the TechnicianDeploymentExportController.
        /// In this case, the main tables contained only the first object passed to that function
        /// and this comparison summary now contains a summary of the second object passed to the
        /// function.
        /// </summary>
        public TechnicianDeploymentComparisonSummary TechnicianDeploymentComparisonSummary { get; set; }

        public System.Collections.Generic.List<TechnicianDeploymentCustomerProductionTypeGroup> TechnicianDeploymentCustomerProductionTypeGroups { get; set; }
        /// <summary>
        /// Net and gross totals are kept apart, and neither is worked out here, so whoever fills
        /// the groups below must also set these sums.
        /// </summary>
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
