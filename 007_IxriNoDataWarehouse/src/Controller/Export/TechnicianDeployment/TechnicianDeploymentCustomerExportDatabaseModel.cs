namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// One flat row as read for the customer export. Its fields feed every level of the customer
    /// grouping.
    /// </summary>
    public class TechnicianDeploymentCustomerExportDatabaseModel
    {
        /// <summary>
        /// The hierarchy between subgroups comes from matching ParentSubgroupHashcode against
        /// SubgroupHashcode.
        /// </summary>
        public string SubgroupHashcode { get; set; }
        public string ParentSubgroupHashcode { get; set; }
        public string Customer { get; set; }
        public string CustomerNumber { get; set; }
        public string ProcessRuntime { get; set; }
        public string Commission { get; set; }
        public string ProcessVariation { get; set; }
        public string ProcessIdentifier { get; set; }
        public string ExternalProjectNumber { get; set; }
        public string ProductionType { get; set; }

        /// <summary>
        /// Only used for SummerviewOnlyCustomerHeadersAndTotals which will create two customer
        /// objects so we need to distinguish the source of this data
        /// </summary>
        public string ConfirmationRevisionStatus { get; set; }

        /// <summary>
        /// Only used for SummerviewOnlyCustomerHeadersAndTotals which will create two customer
        /// objects so we need to distinguish the source of this data.
        /// It only contains a short abbreviation for display on the Customer Headers
        /// Table Row
        /// </summary>
        public string ConfirmationRevisionStatusShort { get; set; }

        public string SubgroupName { get; set; }
        public int SubgroupOrder { get; set; }
        public bool SubgroupSummarize { get; set; }
        public string PositionName { get; set; }
        /// <summary>
        /// Start and end are kept both as DateTime and as preformatted text, and the two are not
        /// kept in step here.
        /// </summary>
        public System.DateTime StartTime { get; set; }
        public string StartTimeFormatted { get; set; }
        public System.DateTime EndTime { get; set; }
        public string EndTimeFormatted { get; set; }
        /// <summary>
        /// Hours is a double while the money fields are decimal, so mixing them in arithmetic needs
        /// an explicit cast.
        /// </summary>
        public double Hours { get; set; }
        public decimal TotalNet { get; set; }
        /// <summary>
        /// TaxRate, TotalNet and TotalGross are stored separately, so gross is never recomputed
        /// from net and rate in this class.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal TotalGross { get; set; }
    }
}
