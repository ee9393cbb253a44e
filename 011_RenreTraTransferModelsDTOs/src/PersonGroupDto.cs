/*
 * Named group tied to one PersonType value.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class PersonGroupDto : EntityDto
{
	public string Name { get; set; }
	public PersonType PersonType { get; set; }
}
