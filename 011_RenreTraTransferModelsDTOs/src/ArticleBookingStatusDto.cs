namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Booking status of one article, as the booking-status check answers. Only its type is known here: no caller reads a member.
/// </summary>
public class ArticleBookingStatusDto
{
}
