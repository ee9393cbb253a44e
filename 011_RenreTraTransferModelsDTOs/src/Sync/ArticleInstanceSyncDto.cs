/*
 * Single article instance for sync, tied to its summary by ArticleSummaryHashcode; IsArchived and
 * IsBroken are kept apart from the inherited IsDeleted.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs.Sync
{
    public class ArticleInstanceSyncDto : EntityDto
    {
        public string ArticleSummaryHashcode { get; set; }
        public string ArticleNumber { get; set; }
        public string SerialNumber { get; set; }
        public bool IsBroken { get; set; }
        public bool IsArchived { get; set; }
    }
}
