using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for HireStatusDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IHireStatusApiClient : IGenericCrudApiClient<HireStatusDto>
{
}
