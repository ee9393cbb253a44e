using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Booking account, mapped by name from the Account storable.
/// </summary>
public class AccountDto : EntityDto
{
	public string Number { get; set; }

	public string Name { get; set; }

	public DateTime? LastBookingDate { get; set; }
}
