/*
 * Carries, with no behaviour of its own, an article summary and instance, a warehouse storage
 * place, an order process, several hashcodes and a decimal quantity as one bundle.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleQuantityAssignHelper
    {
        public ArticleSummary Summary;
        public ArticleInstance Article;
        public WarehouseStoragePlace WarehouseStoragePlace;
        public string ProcessHashcode;
        public string RentalConfirmationHashcode;
        public Process Order;
        public string SupplyHashcode;
        public decimal Quantity;
    }
}
