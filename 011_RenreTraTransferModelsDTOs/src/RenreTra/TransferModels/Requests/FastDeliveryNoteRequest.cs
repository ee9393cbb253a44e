namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body that has the service build a fast delivery note. Only its type is known here: no caller sets a member.
    /// </summary>
    public class FastDeliveryNoteRequest
    {
    }
}
