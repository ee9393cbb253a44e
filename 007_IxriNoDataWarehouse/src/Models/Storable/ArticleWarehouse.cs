/*
 * Plain holder pairing a warehouse with a total amount, with no storage attributes.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
    public class ArticleWarehouse
    {
        public Warehouse Warehouse { get; set; }
        public decimal AmountTotal { get; set; }
    }
}
