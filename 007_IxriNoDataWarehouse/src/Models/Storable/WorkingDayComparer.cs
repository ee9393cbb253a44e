using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Two working days count as equal when their Date values match exactly, time included.
    /// </summary>
    public class WorkingDayComparer : IEqualityComparer<WorkingDay>
    {
        public bool Equals(WorkingDay x, WorkingDay y)
        {
            return x == null && y == null || x != null && y != null && x.Date == y.Date;
        }

        public int GetHashCode(WorkingDay obj)
        {
            return obj == null ? 0 : obj.Date.GetHashCode();
        }
    }
}
