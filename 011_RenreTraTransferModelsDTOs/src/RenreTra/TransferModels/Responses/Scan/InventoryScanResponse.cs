namespace RenreTra.TransferModels.Responses.Scan
{
    /// <summary>
    /// One answer to an inventory scan; the service may send several.
    /// </summary>
    public class InventoryScanResponse : ScanResponse
    {
    }
}
