using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Bank account a payment is booked on. 007 maps no storable to it and no caller reads a member, so it carries the EntityDto fields only.
/// </summary>
public class BankAccountDto : EntityDto
{
}
