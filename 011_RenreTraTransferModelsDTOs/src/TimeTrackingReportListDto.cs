/*
 * Pairs a total report with a list of reports; ReportList has no initializer and stays null until
 * set.
 */
using System.Collections.Generic;

namespace RenreTra.TransferModels.DTOs
{
    public class TimeTrackingReportListDto
    {
        public TimeTrackingReportDto TotalReport { get; set; }
        public List<TimeTrackingReportDto> ReportList { get; set; }
    }
}
