/*
 * Represents one day of the deployment export, holding its date, a display name and the
 * production-type groups under it; the list starts empty, so callers can add groups without a null
 * check.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment
{
    public class TechnicianArticleDeploymentDay
    {
        public TechnicianArticleDeploymentDay()
        {
            TechnicianArticleDeploymentGroups = new List<TechnicianArticleDeploymentGroup>();
        }
        public DateTime Date { get; set; }
        public string DateFullName { get; set; }
        public List<TechnicianArticleDeploymentGroup> TechnicianArticleDeploymentGroups { get; set; }
        /// <summary>
        /// Keys the day by calendar date alone in yyyyMMdd form, so two dates that differ only in
        /// time of day give the same key.
        /// </summary>
        public string ComparisonProperty => Date.ToString("yyyyMMdd");
    }
}
