/*
 * Data holders describing an article's use over a period. The shared base carries the article, its
 * summary, an optional first and last working day, a charged amount and a name. One subclass adds
 * a process project for reservations; the other adds a process with position hashcode and name.
 */
using IxriNo.DataWarehouse.Models.Storable;

using System;

namespace IxriNo.DataWarehouse.Models
{
    public abstract class ArticleAvailabilityHelperBase
    {
        public ArticleSummary ArticleSummary { get; set; }
        public ArticleInstance Article { get; set; }
        public DateTime? FirstWorkingDay { get; set; }
        public DateTime? LastWorkingDay { get; set; }
        public decimal ChargedAmount { get; set; }
        /// <summary>
        /// Artikelbezeichnung
        /// </summary>
        public string Name { get; set; }
    }

    

    public class ArticleReservationHelper : ArticleAvailabilityHelperBase
    {
        public ProcessProject ProcessProject { get; set; }
    }

    public class ArticlePositionHelper : ArticleAvailabilityHelperBase
    {
        public Process Process { get; set; }
        public string PositionHashcode { get; set; }
        public string PositionName { get; set; }
    }
}
