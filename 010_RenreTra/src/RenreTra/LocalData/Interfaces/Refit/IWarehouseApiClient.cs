using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for WarehouseDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IWarehouseApiClient : IGenericCrudApiClient<WarehouseDto>
{
}
