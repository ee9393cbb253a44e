/*
 * PersonUserDto with a SourceHashcode added for copies.
 */
namespace RenreTra.TransferModels.DTOs;

public class PersonUserCopyDto : PersonUserDto
{
	public string SourceHashcode { get; set; }
}
