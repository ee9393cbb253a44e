/*
 * Holds, per process hashcode, a text of positions, an odd flag, and total, disposed and external
 * sums, with no logic.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessEmploymentIsOddHelper
    {
        public string Hashcode { get; set; }
        public string Positions { get; set; }
        public bool IsOdd { get; set; }
        public decimal SumTotal { get; set; }
        public decimal SumDisposed { get; set; }
        public decimal SumExternal { get; set; }
    }
}
