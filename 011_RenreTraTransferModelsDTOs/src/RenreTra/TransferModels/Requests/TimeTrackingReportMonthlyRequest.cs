namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// Body asking for a monthly time tracking report. Only its type is known here: no caller sets a member.
    /// </summary>
    public class TimeTrackingReportMonthlyRequest
    {
    }
}
