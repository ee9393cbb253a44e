/*
 * Plain record of an event's identifier, name and project, one article number, and a start and end
 * time.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class EmploymentAuxiliary
    {
       public string EventIdentifier { get; set; }
        public string Project { get; set; }
        public string EventName { get; set; }
        public string ArticleNumber { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }


    }
}
