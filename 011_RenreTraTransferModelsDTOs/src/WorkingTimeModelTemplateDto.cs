/*
 * Template for working time models; weekday hours are double, while wage, vacation days and target
 * rate stay decimal.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WorkingTimeModelTemplateDto : EntityDto
    {
        public string Name { get; set; }
        /// <summary>
        /// Moving these into WorkingTimeModelDto's decimal hours needs an explicit cast, and a
        /// double such as 7.1 is not exactly representable in binary.
        /// </summary>
        public double WorkHoursMonday { get; set; }
        public double WorkHoursTuesday { get; set; }
        public double WorkHoursWednesday { get; set; }
        public double WorkHoursThursday { get; set; }
        public double WorkHoursFriday { get; set; }
        public double WorkHoursSaturday { get; set; }
        public double WorkHoursSunday { get; set; }
        public decimal WagePerHour { get; set; }
        public decimal VacationDays { get; set; }
        public decimal TargetRatePaidTime { get; set; }
    }
}
