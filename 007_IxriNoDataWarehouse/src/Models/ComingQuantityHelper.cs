/*
 * Holds a summary, position and process hashcode together with charged and delivered amounts, with
 * no logic of its own.
 */
namespace IxriNo.DataWarehouse.Models
{
    public class ComingQuantityHelper
    {
        public string SummaryHashcode { get; set; }
        public decimal ChargedAmount { get; set; }
        public decimal DeliveredAmount { get; set; }
        public string PositionHashcode { get; set; }
        public string ProcessHashcode { get; set; }
    }
}
