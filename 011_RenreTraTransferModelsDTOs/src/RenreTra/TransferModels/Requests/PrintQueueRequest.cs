namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body of a print job put in the print queue. Only its type is known here: no caller sets a member.
    /// </summary>
    public class PrintQueueRequest
    {
    }
}
