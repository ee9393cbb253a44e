/*
 * Carries one process position as a mutable record with no logic: hashcodes tying it to an article
 * summary, its process, root process and customer, along with names, numbers, a date, prices with
 * their currency, and the customer, ship-to and invoice-to parties.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    internal class ProcessPositionModel

    {
        public string ArticleSummaryHashcode { get; set; }
        public string ProcessHashcode { get; set; }
        public string RootProcessHashcode { get; set; }
        public ProcessType ProcessType { get; set; }
        public string Name { get; set; }
        public string SupplyExternalArticleNumber { get; set; }
        public string ArticleNumber { get; set; }
        public string ProjectNumber { get; set; }
        public string Identifier { get; set; }
        public DateTime Date { get; set; }
        public decimal SinglePrice { get; set; }
        public decimal TotalNetPrecalculated { get; set; }
        public Currency Currency { get; set; }
        public decimal ChargedAmount { get; set; }
        /// <summary>
        /// The hashcode and the Customer object are set independently, and nothing here keeps them
        /// in agreement.
        /// </summary>
        public string CustomerHashcode { get;  set; }
        public Customer Customer { get; set; }
        public Customer ShippedTo { get; set; }
        public Customer InvoicedTo { get; set; }
        public bool NoExport { get; set; }
    }
}
