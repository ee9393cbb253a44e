/*
 * Named holiday rule held as plain ints: calculation type, day offset, day and month.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class HolidayDto : EntityDto
{
	public string Name { get; set; }

	public int CalculationType { get; set; }
	public int OffsetDays { get; set; }
	public int Day { get; set; }
	public int Month { get; set; }
}
