/*
 * Ties one article, given by its instance or summary hashcode, to a process position and a storage
 * place, and holds the quantities counted for it.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.Models.Entities;

/// <summary>
/// Delivery state of an article in a process; 007 maps it by name from ArticleDeliveryStatusHelper.
/// </summary>
public class ArticleDeliveryStatusHelperDto : EntityDto
{
	public string Name { get; set; }

	public string Barcode { get; set; }

	public string Comment { get; set; }

	/// <summary>
	/// The process comes in a direct and a root form, and the position comes in direct, source and
	/// root forms.
	/// </summary>
	public string ProcessHashcode { get; set; }

	public string RootProcessHashcode { get; set; }

	public string PositionHashcode { get; set; }

	public string SourcePositionHashcode { get; set; }

	public string RootPositionHashcode { get; set; }

	public string ArticleInstanceHashcode { get; set; }

	public string SummaryHashcode { get; set; }

	public string WarehouseStoragePlaceHashcode { get; set; }

	/// <summary>
	/// The quantities are decimal, so fractional amounts pass through without rounding.
	/// </summary>
	public decimal WantedQuantity { get; set; }

	public decimal DeliveredQuantity { get; set; }

	public decimal RetrievedQuantity { get; set; }

	public decimal BilledQuantity { get; set; }

	public decimal CreditedQuantity { get; set; }

	public decimal DisposedQuantity { get; set; }

	/// <summary>
	/// This field is not nullable, so an unset Date arrives as DateTime.MinValue rather than null.
	/// </summary>
	public DateTime Date { get; set; }
}
