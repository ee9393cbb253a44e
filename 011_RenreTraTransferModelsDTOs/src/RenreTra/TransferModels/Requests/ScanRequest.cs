namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body of every scan endpoint. Only its type is known here: no caller sets a member.
    /// </summary>
    public class ScanRequest
    {
    }
}
