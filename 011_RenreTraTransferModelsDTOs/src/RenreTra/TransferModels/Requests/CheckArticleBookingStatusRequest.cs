namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body of a booking-status check of articles. Only its type is known here: no caller sets a member.
    /// </summary>
    public class CheckArticleBookingStatusRequest
    {
    }
}
