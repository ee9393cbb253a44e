/*
 * Time tracking totals for a person or a period, with two percentages derived from the stored
 * minutes.
 */
namespace RenreTra.TransferModels.DTOs
{
    public class TimeTrackingReportDto
    {
        public string PersonHashcode { get; set; }
        public decimal TotalMinutes { get; set; }
        public decimal PaidMinutes { get; set; }
        public decimal BreakMinutes { get; set; }
        public decimal ContractMinutes { get; set; }
        public decimal ContractMinutesPaid { get; set; }
        public decimal ContractVacationDays { get; set; }
        public decimal TotalVacationDays { get; set; }
        public decimal WorkingTimeBalance { get; set; }
        public decimal OvertimeBalance { get; set; }

        public decimal PercentDone
        {
            get
            {
                // Starts at 0, so a zero ContractMinutes yields 0 rather than a
                // DivideByZeroException from decimal division. For example, TotalMinutes 450 and
                // ContractMinutes 600 give 450 / 600 = 0.75, and times 100 that is 75; results
                // above 100 or below 0 are not clamped.
                decimal percentDone = 0;
                if (ContractMinutes != 0)
                    percentDone = TotalMinutes / ContractMinutes * 100;
                return percentDone;
            }
        }

        public decimal PercentDonePaid
        {
            get
            {
                // Paid time follows the same rule: PaidMinutes 300 over ContractMinutesPaid 400
                // gives 75, and a ContractMinutesPaid of 0 gives 0.
                decimal percentDone = 0;
                if (ContractMinutesPaid != 0)
                    percentDone = PaidMinutes / ContractMinutesPaid * 100;
                return percentDone;
            }
        }
    }
}
