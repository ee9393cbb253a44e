/*
 * Full person record that serves as the base of CrewDto. It types PersonType and PersonVariation
 * as enums and holds address data, two bank blocks, and contact and newsletter data. It also
 * carries hashcode references to related settings and three attached documents. CustomerDto,
 * PersonUserDto and ProcessPersonCopyDto repeat many of these fields under the same names but do
 * not inherit from this class.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class PersonDto : EntityDto
{
	public string Firstname { get; set; }
	public string Lastname { get; set; }
	public string CustomerNumber { get; set; }
	/// <summary>
	/// CrewDto hides this property with its own CrewMember default, so the value read depends on
	/// whether the reference is typed as PersonDto or CrewDto.
	/// </summary>
	public PersonType PersonType { get; set; }
	public PersonVariation PersonVariation { get; set; }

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
	public string AddressAddition { get; set; }

	public string AddressAddition3 { get; set; }
	public DateTime? CustomerSince { get; set; }

	public bool AdvertisingAllowed { get; set; }

	/// <summary>
	/// Three nullable timestamps kept apart from the AdvertisingAllowed flag; the class derives
	/// neither from the other.
	/// </summary>
	public DateTime? NewsletterAdvertisingAllowedOptInSent { get; set; }
	public DateTime? NewsletterAdvertisingAllowedOptInConfirmed { get; set; }
	public DateTime? NewsletterAdvertisingAllowedOptOut { get; set; }


	public string DeliveryInformation { get; set; }
	/// <summary>
	/// Kept separately from DateArchived; nothing in this class keeps the flag and the date in
	/// agreement.
	/// </summary>
	public bool IsArchived { get; set; }
	public string Addition { get; set; }
	public string Details { get; set; }
	public string Gender { get; set; }
	/// <summary>
	/// Related records are referenced here as hashcode strings, unlike the nested DocumentDto
	/// properties below.
	/// </summary>
	public string TitleHashcode { get; set; }
	public string PaymentHashcode { get; set; }
	public string PurchasePaymentHashcode { get; set; }
	public string SellingPaymentHashcode { get; set; }
	public string TermsHashcode { get; set; }
	public string PurchaseTermsHashcode { get; set; }
	public string SellingTermsHashcode { get; set; }
	public string TaxHashcode { get; set; }
	public string ContactParentHashcode { get; set; }
	public string AddressParentHashcode { get; set; }
	public string PersonGroupHashcode { get; set; }
	public DateTime? Birthday { get; set; }
	/// <summary>
	/// The three documents have no initializer, so each is null until assigned and carries its own
	/// file bytes when set.
	/// </summary>
	public DocumentDto RegisterExtract { get; set; }
	public DocumentDto TaxIDCertificate { get; set; }
	public DocumentDto IdentificationCertificate { get; set; }
}
