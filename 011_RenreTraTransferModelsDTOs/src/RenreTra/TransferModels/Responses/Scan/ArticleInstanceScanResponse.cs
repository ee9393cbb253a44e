using RenreTra.TransferModels.Interfaces;

namespace RenreTra.TransferModels.Responses.Scan
{
    /// <summary>
    /// Answer to a scan of a single article: the summary it belongs to and whether it is a container.
    /// </summary>
    public class ArticleInstanceScanResponse : ScanResponse, ISingleArticleScanResponse
    {
        public string SummaryHashcode { get; set; }

        public bool IsContainer { get; set; }
    }
}
