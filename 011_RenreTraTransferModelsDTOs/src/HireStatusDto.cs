/*
 * Named entity that CrewDto references through HireStatusHashcode.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class HireStatusDto : EntityDto
{
	public string Name { get; set; }
}
