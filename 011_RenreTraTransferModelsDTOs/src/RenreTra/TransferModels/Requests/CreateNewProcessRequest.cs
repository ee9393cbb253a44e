namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body that has the service build a new process. Only its type is known here: no caller sets a member.
    /// </summary>
    public class CreateNewProcessRequest
    {
    }
}
