using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.ViewModels.Warehouse
{
    /// <summary>
    /// One article disposed on a position, with whether it is out on delivery and the delivery
    /// status entry that says so.
    /// </summary>
    public class PositionDisposalArticleViewModel
    {
        public ArticleInstance Article { get; set; }
        public bool ArticleIsDelivered { get; set; }
        public ArticleDeliveryStatusHelper LastDeliveryADSH { get; set; }
    }
}
