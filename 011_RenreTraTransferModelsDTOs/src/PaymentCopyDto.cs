/*
 * Repeats PaymentDto's fields and adds SourceHashcode, without inheriting from PaymentDto.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class PaymentCopyDto : EntityDto
{
	public string SourceHashcode { get; set; }
	public string Name { get; set; }
	public string GenericNumberPrefix { get; set; }
	public string Description { get; set; }

	public int Value { get; set; }

	/// <summary>
	/// Read-only; true only when Value is exactly 0.
	/// </summary>
	public bool IsAdvancePayment {
		get => Value == 0;
	}

	public decimal Discount { get; set; }
	public int DiscountValue { get; set; }
	public bool DirectDebit { get; set; }
}
