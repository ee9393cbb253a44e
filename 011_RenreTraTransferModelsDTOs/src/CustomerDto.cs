/*
 * Flat customer record linked to its person by PersonHashcode, holding address, two bank blocks,
 * contact fields and warehouse hashcodes. It declares the same properties as PersonUserDto, name
 * for name, and repeats many PersonDto names, but the classes share no base beyond EntityDto. A
 * field added to one of them is therefore not added to the others.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class CustomerDto : EntityDto
{
	public string PersonHashcode { get; set; }
	public string Firstname { get; set; }
	public string Lastname { get; set; }
	public string CustomerNumber { get; set; }
	/// <summary>
	/// Held as int here, while PersonDto types PersonType and PersonVariation as enums, so moving
	/// values between the two goes by their numbers.
	/// </summary>
	public int PersonType { get; set; }

	public int PersonVariation { get; set; }

	//Address
	public string Company { get; set; }
	public string Zipcode { get; set; }
	public string City { get; set; }
	public string Street { get; set; }
	public string Country { get; set; }


	public DateTime? DateArchived { get; set; }

	//Bank / Payment
	public string AccountNumber { get; set; }
	public string BankCode { get; set; }
	public string BankName { get; set; }
	public string BankAccountNumber { get; set; }
	public string BankIban { get; set; }
	public string BankBic { get; set; }
	public string BankAccountHolder { get; set; }
	public string BankStreet { get; set; }
	public string BankZipcode { get; set; }
	public string BankCity { get; set; }
	public string BankPayPal { get; set; }
	public string BankSEPAMandateNumber { get; set; }
	public DateTime? BankSEPAMandateDate { get; set; }
	/// <summary>
	/// The fields ending in 2 form a second bank block parallel to the first.
	/// </summary>
	public string BankCode2 { get; set; }
	public string BankName2 { get; set; }
	public string BankAccountNumber2 { get; set; }
	public string BankIban2 { get; set; }
	public string BankBic2 { get; set; }
	public string BankAccountHolder2 { get; set; }
	public string BankStreet2 { get; set; }
	public string BankZipcode2 { get; set; }
	public string BankCity2 { get; set; }
	public string BankPayPal2 { get; set; }
	public string Email { get; set; }
	public string Tel { get; set; }
	public string InvoiceEmail { get; set; }
	public string Vat { get; set; }
	public string AddressAddition3 { get; set; }
	public DateTime? CustomerSince { get; set; }

	public bool AdvertisingAllowed { get; set; }

	/// <summary>
	/// Starts as an empty list, so readers need not null-check it unless a sender assigns null.
	/// </summary>
	public List<string> WarehouseHashcodes { get; set; } = new();
}
