namespace RenreTra.TransferModels.Responses.Scan
{
    /// <summary>
    /// Answer to a scan; the scan kinds answer with the subclasses.
    /// </summary>
    public class ScanResponse
    {
    }

    /// <summary>
    /// Answer to a scan that carries the matched entity.
    /// </summary>
    public class ScanResponse<T> : ScanResponse
    {
        public T Result { get; set; }
    }
}
