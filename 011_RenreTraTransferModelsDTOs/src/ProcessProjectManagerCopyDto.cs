/*
 * Copy of address and contact data, with SourceHashcode pointing back to the origin. It carries no
 * person type, bank data or hashcode references, only company, a second name line, address
 * additions and contact channels.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class ProcessProjectManagerCopyDto : EntityDto
{
	public string SourceHashcode { get; set; }

	public string Company { get; set; }
	public string Name2 { get; set; }
	public string Street { get; set; }
	public string Zipcode { get; set; }
	public string City { get; set; }
	public string AddressAddition { get; set; }
	public string AddressAddition2 { get; set; }
	public string AddressAddition3 { get; set; }
	public string WebAddress { get; set; }

	//Contact
	public string Firstname { get; set; }
	public string Lastname { get; set; }
	public string Tel { get; set; }
	public string Tel2 { get; set; }
	public string Mobile { get; set; }
	public string Fax { get; set; }
	public string Email { get; set; }
}
