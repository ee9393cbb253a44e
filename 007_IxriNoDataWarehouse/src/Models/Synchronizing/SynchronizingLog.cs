/*
 * A plain data holder pairing a hashcode and numeric id with a runtime Type, an action string and
 * a duplicate flag.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Synchronizing
{
    public class SynchronizingLog
    {
        public string Hashcode { get; set; }

        public int Id { get; set; }

        public Type Object { get; set; }

        public string Action { get; set; }

        public bool IsDuplicate { get; set; }
    }
}
