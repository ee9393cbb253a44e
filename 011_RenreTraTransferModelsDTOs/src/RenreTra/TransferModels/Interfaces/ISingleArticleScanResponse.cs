/*
 * Contract for an article scan result, exposing a summary hashcode and whether the scanned article
 * is a container.
 */
namespace RenreTra.TransferModels.Interfaces
{
    public interface ISingleArticleScanResponse
    {
        string SummaryHashcode { get; }
        bool IsContainer { get; }
    }
}
