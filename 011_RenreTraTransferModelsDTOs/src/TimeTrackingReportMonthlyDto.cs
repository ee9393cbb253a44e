/*
 * Monthly report holding a total plus day reports; DayReports starts as an empty list, and
 * MonthlyTotalReport starts as null.
 */
using System.Collections.Generic;

namespace RenreTra.TransferModels.DTOs
{
    public class TimeTrackingReportMonthlyDto
    {
        public TimeTrackingReportDto MonthlyTotalReport { get; set; }
        public List<TimeTrackingReportDto> DayReports { get; set; } = new List<TimeTrackingReportDto>();
    }
}
