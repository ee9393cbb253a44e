/*
 * Holds one process's usage figures for a position: hashcodes, process variation, an amount, a
 * text of positions, disposed and external sums, and the helper's original text.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessEmploymentHelper
    {
        public string Hashcode { get; set; }
        public string PositionHashcode { get; set; }
        public ProcessVariation ProcessVariation { get; set; }
        public decimal Amount { get; set; }
        public string Positions { get; set; }
        public decimal SumDisposed { get; set; }
        public decimal SumExternal { get; set; }
        public string HelperOriginalText { get; set; }
    }
}
