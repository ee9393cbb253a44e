using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Client (own company) of the service; a process refers to it by Number.
/// </summary>
public class ClientDto : EntityDto
{
	public string Number { get; set; }
}
