namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body asking whether the user holds the rights named. Only its type is known here: no caller sets a member.
    /// </summary>
    public class ProoveUserRightsRequest
    {
    }
}
