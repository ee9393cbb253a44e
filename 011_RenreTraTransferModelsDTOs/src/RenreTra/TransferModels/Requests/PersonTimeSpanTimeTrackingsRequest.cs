namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body asking for one person's time trackings of a time span. Only its type is known here: no caller sets a member.
    /// </summary>
    public class PersonTimeSpanTimeTrackingsRequest
    {
    }
}
