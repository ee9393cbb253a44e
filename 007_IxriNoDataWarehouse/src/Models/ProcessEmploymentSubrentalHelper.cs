/*
 * Links a selling hashcode and a purchasing hashcode with a decimal amount, and only stores data.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessEmploymentSubrentalHelper
    {
        public string SellingHashcode { get; set; }
        public string PurchasingHashcode { get; set; }
        public decimal Amount { get; set; }
    }
}
