using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// One break of a person, linked to its time tracking by hashcode; mapped by name from BreakTimeTracking.
/// </summary>
public class BreakTimeTrackingDto : EntityDto
{
	public string PersonHashcode { get; set; }

	public string TimeTrackingHashcode { get; set; }

	public DateTime? Start { get; set; }

	public DateTime? End { get; set; }

	public decimal TotalMinutes { get; set; }
}
