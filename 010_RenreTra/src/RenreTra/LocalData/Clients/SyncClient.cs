/*
 * Holds the sync Refit client and a token provider, and it exposes no methods beyond its
 * constructor.
 */
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using Microsoft.Extensions.Logging;

namespace RenreTra.LocalData.Clients;

public class SyncClient
{
    private readonly ISyncApiClient _apiClient;
    private readonly ITokenProvider _tokenProvider;
    /// <summary>
    /// Resolved through ApiClientLogger on each access instead of being stored in a field.
    /// </summary>
    private ILogger Logger => ApiClientLogger.GetStaticLogger<SyncClient>();

    public SyncClient(ISyncApiClient apiClient, ITokenProvider tokenProvider)
    {
        _apiClient = apiClient;
        _tokenProvider = tokenProvider;
    }
}
