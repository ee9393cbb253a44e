/*
 * A plain data holder for a vacation entry, with no storage attributes or change tracking. It
 * refers to a person and a process by hashcode strings, and stores Deleted as an int, not a bool.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class Vacation
    {

        public string Hashcode { get; set; }
        public string PersonHashcode { get; set; }
        public string ProcessHashcode { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public decimal VacationDays { get; set; }
        public bool IsApproved { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public int Deleted { get; set; }
    }
}
