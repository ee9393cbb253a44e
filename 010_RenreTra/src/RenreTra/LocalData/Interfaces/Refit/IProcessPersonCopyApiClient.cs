using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ProcessPersonCopyDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IProcessPersonCopyApiClient : IGenericCrudApiClient<ProcessPersonCopyDto>
{
}
