/*
 * Holds the discount figures for one position: the undiscounted value, the maximum and original
 * maximum discount, the applied discount, and their values. ToString returns Identifier, so it
 * yields null when no identifier is set.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionDiscountCalculationHelper
    {
        public Position Position { get; set; }
        public string Identifier { get; set; }
        public decimal UndiscountedValue { get; set; }
        public decimal MaxDiscount { get; set; }
        public decimal MaxDiscountValue { get; set; }
        public decimal OriginalMaxDiscount { get; set; }
        public decimal Discount { get; set; }
        public decimal DiscountValue { get; set; }
        public override string ToString()
        {
            return this.Identifier;
        }
    }
}
