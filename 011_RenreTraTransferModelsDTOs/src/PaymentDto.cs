/*
 * Named payment setting with a numeric Value, discount figures and a direct debit flag.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class PaymentDto : EntityDto
{
	public string Name { get; set; }
	public string GenericNumberPrefix { get; set; }
	public string Description { get; set; }

	public int Value { get; set; }

	/// <summary>
	/// Derived from Value and has no setter: 0 gives true, any other number gives false.
	/// </summary>
	public bool IsAdvancePayment {
		get => Value == 0;
	}

	public decimal Discount { get; set; }
	public int DiscountValue { get; set; }
	public bool DirectDebit { get; set; }
}
