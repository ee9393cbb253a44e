using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment
{
    /// <summary>
    /// One order of a day's production-type group: event, times, customer and delivery address,
    /// comments, agent and the article lines to prepare.
    /// </summary>
    public class TechnicianArticleDeploymentProcess
    {
        public TechnicianArticleDeploymentProcess()
        {
            // Created empty so article lines can be added without a null check.
            TechnicianArticleDeploymentArticles = new List<TechnicianArticleDeploymentArticle>();
        }
        public string EventName { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Identifier { get; set; }
        public string Agent { get; set; }

        public string CustomerCompany { get; set; }
        public string CustomerContact { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerZipcode { get; set; }
        public string CustomerCity { get; set; }

        public string DeliveryCompany { get; set; }
        public string DeliveryContact { get; set; }
        public string DeliveryPhone { get; set; }
        public string DeliveryStreet { get; set; }
        public string DeliveryZipcode { get; set; }
        public string DeliveryCity { get; set; }
        public string DeliveryInformation { get; set; }

        public string Comment { get; set; }
        public string Comment2 { get; set; }
        public string Comment3 { get; set; }

        public List<TechnicianArticleDeploymentArticle> TechnicianArticleDeploymentArticles { get; set; }
        /// <summary>
        /// Key that matches database rows to this process by process identifier.
        /// </summary>
        public string ComparisonProperty => Identifier;
    }
}
