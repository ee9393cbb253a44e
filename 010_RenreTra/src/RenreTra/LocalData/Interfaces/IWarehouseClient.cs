/*
 * Local CRUD client for WarehouseDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IWarehouseClient : IBaseCrudClient<WarehouseDto>
{
}
