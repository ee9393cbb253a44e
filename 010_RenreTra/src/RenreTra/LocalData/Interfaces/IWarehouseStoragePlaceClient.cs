/*
 * Local CRUD client for WarehouseStoragePlaceDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IWarehouseStoragePlaceClient : IBaseCrudClient<WarehouseStoragePlaceDto>
{
}
