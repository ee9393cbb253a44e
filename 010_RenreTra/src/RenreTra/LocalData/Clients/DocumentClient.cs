/*
 * Adds file download and a per-owner listing to the generic document CRUD client. Each call sends
 * the token from the base class's provider.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class DocumentClient : BaseCrudClient<DocumentDto>, IDocumentClient
{
    private readonly IDocumentApiClient _apiClient;

    public DocumentClient(IDocumentApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        _apiClient = apiClient;
    }

    public async Task<byte[]> GetFileAsync(string hashcode, CancellationToken cancellationToken = default)
    {
        // No status check is made here, so the response's byte content is returned whatever the
        // outcome of the call.
        return (await _apiClient.GetFileAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken)
            .ConfigureAwait(false)).Content;
    }

    public async Task<IEnumerable<DocumentDto>> GetByOwnerHashcodeAsync(string ownerHashcode,
        CancellationToken cancellationToken = default)
    {
        var result = new List<DocumentDto>();
        // The owner is passed as a hashcode, and the server returns the documents linked to it.
        var response = await _apiClient.GetByOwnerHashcodeAsync(ownerHashcode,
            await tokenProvider.GetTokenAsync(), cancellationToken);
        // A failure status gives an empty list rather than null, so callers can enumerate the
        // result without a check.
        if (response.IsSuccessStatusCode) result.AddRange(response.Content);
        return result;
    }
}
