/*
 * Holds one contract for a person, referenced by PersonHashcode, with an optional start and end,
 * hour, wage and vacation figures, and a flag per weekday. Each field is set on its own; nothing
 * in the class keeps the weekday flags in line with WorkDaysPerWeek or the hour fields in line
 * with each other.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class ContractDto : EntityDto
{
	public string PersonHashcode { get; set; }
	public string Name { get; set; }
	public string Commentary { get; set; }
	public DateTime? Start { get; set; }
	public DateTime? End { get; set; }
	public decimal HoursPerWeek { get; set; }
	public decimal HoursPerMonth { get; set; }
	public decimal WagePerHour { get; set; }
	public int WorkDaysPerWeek { get; set; }
	public decimal HoursPerDay { get; set; }
	public decimal VacationDays { get; set; }
	public bool WorkOnMonday { get; set; }
	public bool WorkOnTuesday { get; set; }
	public bool WorkOnWednesday { get; set; }
	public bool WorkOnThursday { get; set; }
	public bool WorkOnFriday { get; set; }
	public bool WorkOnSaturday { get; set; }
	public bool WorkOnSunday { get; set; }
	public string WorkingTimeModelHashcode { get; set; }
}
