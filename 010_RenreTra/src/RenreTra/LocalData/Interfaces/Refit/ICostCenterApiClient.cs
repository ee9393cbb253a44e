using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for CostCenterDto; every call comes from the generic CRUD contract.
/// </summary>
public interface ICostCenterApiClient : IGenericCrudApiClient<CostCenterDto>
{
}
