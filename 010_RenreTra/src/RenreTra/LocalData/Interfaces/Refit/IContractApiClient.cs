using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ContractDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IContractApiClient : IGenericCrudApiClient<ContractDto>
{
}
