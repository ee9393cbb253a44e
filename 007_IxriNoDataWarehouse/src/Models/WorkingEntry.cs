using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// One working day of a crew member, a vehicle or an unassigned slot of a position, collected
    /// to build the crew and transport tables of a process. Entries with the same GroupOverride
    /// end up in one table row.
    /// </summary>
    public class WorkingEntry
    {
        public ArticleInstance Article { get; set; }
        public ArticleSummary ArticleSummary { get; set; }
        public WorkingDay WorkingDay { get; set; }
        public Person Person { get; set; }
        public Transport Transport { get; set; }
        public string GroupOverride { get; set; }
    }
}
