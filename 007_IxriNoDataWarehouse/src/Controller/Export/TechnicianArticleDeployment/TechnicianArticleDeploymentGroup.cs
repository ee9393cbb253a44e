/*
 * Gathers deployment processes under a single production type, and that production type also
 * serves as the group's comparison key; the process list starts empty.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment
{
    public class TechnicianArticleDeploymentGroup
    {
        public TechnicianArticleDeploymentGroup()
        {
            TechnicianArticleDeploymentProcesses = new List<TechnicianArticleDeploymentProcess>();
        }
        public string ProductionType { get; set; }
        public List<TechnicianArticleDeploymentProcess> TechnicianArticleDeploymentProcesses { get; set; }
        public string ComparisonProperty => ProductionType;
    }
}
