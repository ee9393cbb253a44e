/*
 * Person-to-skill link by hashcodes, listed in CrewDto.Skills.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class PersonCrewSkillDto : EntityDto
{
	public string PersonHashcode { get; set; }
	public string SkillHashcode { get; set; }
}
