/*
 * Defines two flat records for the deployment export: an article line with amount, unit, article
 * and person, and a wide row that repeats the process, agent, customer, delivery, comment and
 * position fields for each article. The row's three comparison properties give the keys for the
 * day, group and process levels, and match the ComparisonProperty keys of the day and group
 * classes.
 */
using System;

namespace IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment
{
    public class TechnicianArticleDeploymentArticle
    {
        /// <summary>
        /// Amount is decimal here but double on the export row, so copying from the row to this
        /// class needs a conversion.
        /// </summary>
        public decimal Amount { get; set; }
        public string Unit { get; set; }
        public string Article { get; set; }
        public string Person { get; set; }
    }
    public class TechnicianArticleDeploymentExportDatabaseModel
    {
        public string ProcessProductionType { get; set; }
        public string ProcessEventName { get; set; }
        public string ProcessIdentifier { get; set; }
        public DateTime ProcessFirstWorkingDay { get; set; }
        public DateTime ProcessLastWorkingDay { get; set; }
        public string AgentFirstname { get; set; }
        public string AgentLastname { get; set; }

        public string CustomerCompany { get; set; }
        public string CustomerName2 { get; set; }
        public string CustomerTel { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerZipcode { get; set; }
        public string CustomerCity { get; set; }

        public string DeliveryCompany { get; set; }
        public string DeliveryName2 { get; set; }
        public string DeliveryTel { get; set; }
        public string DeliveryStreet { get; set; }
        public string DeliveryZipcode { get; set; }
        public string DeliveryCity { get; set; }

        public string Comment { get; set; }
        public string Comment2 { get; set; }
        public string Comment3 { get; set; }

        public double Amount { get; set; }
        public string Unit { get; set; }
        public string Article { get; set; }
        public string ArticleParentHashcode { get; set; }
        public string ReferenceParentPositionHashcode { get; set; }
        public int ArticleType { get; set; }
        public int ArticleVariation { get; set; }
        public string AssignedPersons { get; set; }

        public DateTime PositionFirstWorkingDay { get; set; }
        public DateTime PositionLastWorkingDay { get; set; }
        public string DeliveryInformation { get; set; }


        /// <summary>
        /// Uses .Date before formatting, so all rows whose first working day falls on the same
        /// calendar day share one eight-digit key.
        /// </summary>
        public string ComparisonPropertyDayObject => ProcessFirstWorkingDay.Date.ToString("yyyyMMdd");
        /// <summary>
        /// A null production type gives a null group key.
        /// </summary>
        public string ComparisonPropertyGroupObject => ProcessProductionType;
        /// <summary>
        /// The process key is the raw identifier string, so rows sharing an identifier fall into
        /// the same process.
        /// </summary>
        public string ComparisonPropertyProcessObject => ProcessIdentifier;
    }
}
