namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body that has the service build a new position. Only its type is known here: no caller sets a member.
    /// </summary>
    public class CreateNewPositionRequest
    {
    }
}
