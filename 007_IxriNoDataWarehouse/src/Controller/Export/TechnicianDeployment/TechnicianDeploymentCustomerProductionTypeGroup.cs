namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// One production type inside a customer, holding both a back reference to its customer and one
    /// process group.
    /// </summary>
    public class TechnicianDeploymentCustomerProductionTypeGroup
    {
        public TechnicianDeploymentCustomerProductionTypeGroup()
        {
            // The process group is created eagerly so callers can add processes straight away. The
            // back reference to the customer is not set here and stays null until assigned.
            TechnicianDeploymentCustomerProcessGroup = new TechnicianDeploymentCustomerProcessGroup();
        }

        public TechnicianDeploymentCustomerGroup TechnicianDeploymentCustomerGroup { get; set; }
        public TechnicianDeploymentCustomerProcessGroup TechnicianDeploymentCustomerProcessGroup { get; set; }
        public string ProductionType { get; set; }

        /// <summary>
        /// Optional value, depending on the comparison mode, that the method
        /// TechnicianDeploymentExport of TechnicianDeploymentExportController is called with
        /// </summary>
        public string ConfirmationRevisionStatus { get; set; }

        /// <summary>
        /// Will usually be empty except for SummerviewOnlyCustomerHeadersAndTotals exports
        /// </summary>
        public string ConfirmationRevisionStatusShort { get; set; } 
        /// <summary>
        /// These totals are plain stored values and are never derived from the process group by
        /// this class.
        /// </summary>
        public decimal TotalNetSummed { get; set; }
        public decimal TotalGrossSummed { get; set; }
    }
}
