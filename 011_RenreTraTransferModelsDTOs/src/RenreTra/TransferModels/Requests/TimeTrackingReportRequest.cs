namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body asking for one time tracking report. Only its type is known here: no caller sets a member.
    /// </summary>
    public class TimeTrackingReportRequest
    {
    }
}
