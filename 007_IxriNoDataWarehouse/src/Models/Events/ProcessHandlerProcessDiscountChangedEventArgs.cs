/*
 * Event data holding a single decimal process discount value.
 */
namespace IxriNo.DataWarehouse.Models.Events
{
    public class ProcessHandlerProcessDiscountChangedEventArgs
    {
        public decimal ProcessDiscount { get; set; }
    }
}
