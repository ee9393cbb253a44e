/*
 * Binds the generic CRUD and search operations to warehouse DTOs and also keeps the API client
 * under its warehouse-specific interface.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class WarehouseClient : BaseCrudClient<WarehouseDto>, IWarehouseClient
{
    private readonly IWarehouseApiClient _warehouseApiClient;

    public WarehouseClient(IWarehouseApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        _warehouseApiClient = apiClient;
    }
}
