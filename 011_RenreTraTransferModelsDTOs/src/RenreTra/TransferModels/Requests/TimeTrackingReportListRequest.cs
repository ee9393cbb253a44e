namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body asking for a list of time tracking reports. Only its type is known here: no caller sets a member.
    /// </summary>
    public class TimeTrackingReportListRequest
    {
    }
}
