namespace IxriNo.Core.Models.Transfer
{
    /// <summary>
    /// Used for assigning an article quantity in a ProcessPosition, it allows easy quantity assignment to stocklevels for serialized or unserialized articles
    /// </summary>
    public class ArticleQuantityAssignHelper
    {
        public Storable.ArticleSummary Summary;
        /// <summary>
        /// Only for Serialized Articles
        /// </summary>
        public ArticleInstance Article;
        /// <summary>
        /// Public fields with no checks; any of them may be left null or zero by the caller.
        /// </summary>
        public Storable.WarehouseStoragePlace WarehouseStoragePlace;
        public string ProcessHashcode;
        public string RentalConfirmationHashcode;
        public Storable.Process Order;
        public string SupplyHashcode;
        public decimal Quantity;
    }
}
