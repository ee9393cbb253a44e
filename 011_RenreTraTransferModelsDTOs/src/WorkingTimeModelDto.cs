/*
 * Working time model with decimal hours per weekday, an hourly wage, vacation days and a target
 * rate for paid time.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WorkingTimeModelDto : EntityDto
    {
        public string Name { get; set; }
        /// <summary>
        /// Hours are decimal here, but WorkingTimeModelTemplateDto stores weekday hours as double,
        /// so copying between the two needs an explicit conversion.
        /// </summary>
        public decimal WorkHoursMonday { get; set; }
        public decimal WorkHoursTuesday { get; set; }
        public decimal WorkHoursWednesday { get; set; }
        public decimal WorkHoursThursday { get; set; }
        public decimal WorkHoursFriday { get; set; }
        public decimal WorkHoursSaturday { get; set; }
        public decimal WorkHoursSunday { get; set; }
        public decimal WagePerHour { get; set; }
        public decimal VacationDays { get; set; }
        public decimal TargetRatePaidTime { get; set; }
    }
}
