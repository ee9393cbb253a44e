/*
 * Binds BaseCrudClient to ShippingDto over the shipping Refit API client and token provider,
 * adding no members of its own.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ShippingClient : BaseCrudClient<ShippingDto>, IShippingClient
{
    public ShippingClient(IShippingApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
