/*
 * Snapshot of person data with a SourceHashcode back to its origin. It holds address data, two
 * bank blocks, contact fields, a Title string and hashcodes for tax, payment, terms and shipping.
 * It stands on EntityDto alone and overlaps PersonDto by name but not by type. Here PersonType and
 * PersonVariation are ints, gender is held as a hashcode, and title is plain text instead of a
 * hashcode.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class ProcessPersonCopyDto : EntityDto
{
	public string GenderHashcode { get; set; }

	public string SourceHashcode { get; set; }

	public string Firstname { get; set; }
	public string Lastname { get; set; }
	public string CustomerNumber { get; set; }
	/// <summary>
	/// Ints here, while PersonDto uses enums, so copying between them needs an explicit cast.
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

	//Bank/Payment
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
	/// The fields ending in 2 repeat the bank block above as a second set.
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
	public string Tel2 { get; set; }
	public string Mobile { get; set; }
	public string Fax { get; set; }
	public string WebAddress { get; set; }
	public string InvoiceEmail { get; set; }
	public string Vat { get; set; }
	public string AddressAddition3 { get; set; }
	public DateTime? CustomerSince { get; set; }


	public bool AdvertisingAllowed { get; set; }

	public string DeliveryInformation { get; set; }

	public string Title { get; set; }

	public string TaxHashcode { get; set; }
	public string PaymentHashcode { get; set; }
	public string PurchasePaymentHashcode { get; set; }
	public string SellingPaymentHashcode { get; set; }
	public string TermsHashcode { get; set; }
	public string PurchaseTermsHashcode { get; set; }
	public string SellingTermsHashcode { get; set; }
	/// <summary>
	/// ShippingHashcode has no counterpart in PersonDto.
	/// </summary>
	public string ShippingHashcode { get; set; }
}
