/*
 * Gives warehouse storage places the inherited CRUD, patch and search calls, forwarding the
 * specialised API client and token provider to the base constructor.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class WarehouseStoragePlaceClient : BaseCrudClient<WarehouseStoragePlaceDto>, IWarehouseStoragePlaceClient
{
    public WarehouseStoragePlaceClient(IWarehouseStoragePlaceApiClient apiClient, ITokenProvider tokenProvider) 
        : base(apiClient, tokenProvider)
    {
    }
}
