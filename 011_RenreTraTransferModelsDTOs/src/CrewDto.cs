/*
 * Extends PersonDto with hire status, contract and skill links.
 */
using RenreTra.Common.Enums;

namespace RenreTra.TransferModels.DTOs;

public class CrewDto : PersonDto
{
	public string HireStatusHashcode { get; set; }
	public string FirstnameLastname => Firstname + " " + Lastname;
	public bool AdvertisingAllowed { get; set; }
	public ContractDto Contract { get; set; }
	/// <summary>
	/// Hides the base PersonType, so code holding a PersonDto reference reads the base value, not
	/// this default.
	/// </summary>
	public new PersonType PersonType { get; set; } = PersonType.CrewMember;
	public List<PersonCrewSkillDto> Skills { get; set; } = new();
}
