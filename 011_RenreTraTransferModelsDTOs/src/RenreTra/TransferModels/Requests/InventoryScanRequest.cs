namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body of an inventory scan. Only its type is known here: no caller sets a member.
    /// </summary>
    public class InventoryScanRequest
    {
    }
}
