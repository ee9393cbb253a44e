/*
 * Binds the generic CRUD base to inventory article DTOs through the inventory article API client;
 * the base class supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class InventoryArticleClient: BaseCrudClient<InventoryArticleDto>, IInventoryArticleClient
{
    public InventoryArticleClient(IInventoryArticleApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
