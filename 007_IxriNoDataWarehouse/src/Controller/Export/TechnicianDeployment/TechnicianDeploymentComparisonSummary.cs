namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    /// <summary>
    /// Compares two revision states. The Type1 and Type2 lists hold each state's production types,
    /// and Diff holds their difference, laid out as three side by side blocks.
    /// </summary>
    public class TechnicianDeploymentComparisonSummary
    {
        public TechnicianDeploymentComparisonSummary()
        {
            // All three lists start empty, so a summary without data renders as empty blocks
            // instead of failing on null.
            TechnicianDeploymentComparisonSummaryProductionTypesType1 = new System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType>();

            TechnicianDeploymentComparisonSummaryProductionTypesType2 = new System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType>();

            TechnicianDeploymentComparisonSummaryProductionTypesDiff = new System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType>();
        }

        /// <summary>
        /// The first list of production types (groups) will appear on the right-hand side next
        /// to the normal "title rows" of the report
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType> TechnicianDeploymentComparisonSummaryProductionTypesType1 { get; set; }

        /// <summary>
        /// The second list of production types (groups) will appear on the far right side of the report
        /// after the "title rows".
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType> TechnicianDeploymentComparisonSummaryProductionTypesType2 { get; set; }

        /// <summary>
        /// The third list of production types (groups) will appear shortly right after the second block on the Exceledocument and needs to be counted towards the whole.
        /// </summary>
        public System.Collections.Generic.List<TechnicianDeploymentComparisonSummaryProductionType> TechnicianDeploymentComparisonSummaryProductionTypesDiff { get; set; }
    }
}
