/*
 * Adds a lookup of the current client to the generic CRUD client; the request carries only the
 * token, with no id.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class ClientClient : BaseCrudClient<ClientDto>, IClientClient
{
    private readonly IClientApiClient _apiClient;

    public ClientClient(IClientApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        _apiClient = apiClient;
    }

    public async Task<ClientDto?> GetCurrentClientAsync(CancellationToken cancellationToken = default)
    {
        var response = await _apiClient.GetCurrentClientAsync(await tokenProvider.GetTokenAsync(), default)
            .ConfigureAwait(false);
        // A success may still return null when the body is empty, while any failure status raises
        // a plain Exception instead of returning null.
        if (response.IsSuccessStatusCode) return response.Content;
        throw new Exception("Failed to retrieve current client.");
    }
}
