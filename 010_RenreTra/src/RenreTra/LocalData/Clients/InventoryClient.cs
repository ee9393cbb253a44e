/*
 * Adds an inventory scan call to the generic inventory CRUD client. The scan request is sent with
 * the current token, and the scan responses come back as a list.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;

namespace RenreTra.LocalData.Clients;

public class InventoryClient : BaseCrudClient<InventoryDto>, IInventoryClient
{
    private readonly IInventoryApiClient _apiClient;

    public InventoryClient(IInventoryApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient,
        tokenProvider)
    {
        _apiClient = apiClient;
    }

    public async Task<List<InventoryScanResponse>> ScanAsync(InventoryScanRequest scanRequest,
        CancellationToken cancellationToken = default)
    {
        var result = await _apiClient.ScanAsync(scanRequest, await tokenProvider.GetTokenAsync(), cancellationToken)
            .ConfigureAwait(false);
        // A failure status returns an empty list, so callers see no scan results instead of an
        // error or null.
        if (result.IsSuccessStatusCode) return result.Content;
        return new List<InventoryScanResponse>();
    }
}
