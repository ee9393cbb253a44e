/*
 * Holds minute totals for a reporting period and turns them into completion percentages;
 * TimeTrackingReportWeekly groups one total report with one report per weekday.
 */
using IxriNo.Core.Models.Transfer.Storable;

namespace IxriNo.Core.Models.Transfer
{
    public class TimeTrackingReportWeekly
    {
        public TimeTrackingReport WeeklyTotalReport { get; set; }
        public TimeTrackingReport MondayReport { get; set; }
        public TimeTrackingReport TuesdayReport { get; set; }
        public TimeTrackingReport WednesdayReport { get; set; }
        public TimeTrackingReport ThursdayReport { get; set; }
        public TimeTrackingReport FridayReport { get; set; }
        public TimeTrackingReport SaturdayReport { get; set; }
        public TimeTrackingReport SundayReportReport { get; set; }
    }

    public class TimeTrackingReport
    {
        public decimal TotalMinutes { get; set; }
        public decimal PaidMinutes { get; set; }
        public decimal ContractMinutes { get; set; }
        public decimal ContractMinutesPaid { get; set; }
        /// <summary>
        /// TotalMinutes as a share of ContractMinutes: 390 of 480 gives 81.25; zero contract
        /// minutes gives 0 instead of a division error, and more minutes than contracted gives over
        /// 100.
        /// </summary>
        public decimal PercentDone
        {
            get
            {
                var percentDone = default(decimal);
                if (ContractMinutes != 0)
                {
                    percentDone = ((TotalMinutes / ContractMinutes) * 100);
                }

                return percentDone;
            }
        }
        /// <summary>
        /// Same calculation on the paid figures, e.g. 240 paid of 300 contracted gives 80.
        /// </summary>
        public decimal PercentDonePaid
        {
            get
            {
                var percentDone = default(decimal);
                if (ContractMinutesPaid != 0)
                {
                    percentDone = ((PaidMinutes / ContractMinutesPaid) * 100);
                }

                return percentDone;
            }
        }
    }
}
