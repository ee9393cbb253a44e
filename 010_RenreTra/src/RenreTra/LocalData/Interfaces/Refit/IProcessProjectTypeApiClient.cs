using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ProcessProjectTypeDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IProcessProjectTypeApiClient : IGenericCrudApiClient<ProcessProjectTypeDto>
{
}
