namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body of a process conversion. Only its type is known here: no caller sets a member.
    /// </summary>
    public class ConvertProcessRequest
    {
    }
}
