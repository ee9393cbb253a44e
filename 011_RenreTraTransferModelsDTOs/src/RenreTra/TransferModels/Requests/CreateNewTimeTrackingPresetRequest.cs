namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body that has the service build a time tracking preset. Only its type is known here: no caller sets a member.
    /// </summary>
    public class CreateNewTimeTrackingPresetRequest
    {
    }
}
