using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for WarehouseStoragePlaceDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IWarehouseStoragePlaceApiClient : IGenericCrudApiClient<WarehouseStoragePlaceDto>
{
}
