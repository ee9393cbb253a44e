/*
 * Named entity that implements ISkillDto, so it can be handled as a skill.
 */
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Interfaces;

namespace RenreTra.TransferModels.DTOs;

public class DriverLicenceDto : EntityDto, ISkillDto
{
	public string Name { get; set; }
}
