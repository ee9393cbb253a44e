using Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.LocalData.Interfaces;

namespace RenreTra.LocalData.Clients;

/// <summary>
/// Client for positions. It adds a typed create call on top of the inherited CRUD operations.
/// </summary>
public class PositionsClient : BaseCrudClient<PositionDto>, IPositionsClient
{
    /// <summary>
    /// Local instance of the REST client interface for performing position-related operations.
    /// </summary>
    private IPositionsApiClient _positionsApiClient;

    /// <summary>
    /// This copy of the token provider is assigned, but the methods shown read the inherited
    /// tokenProvider instead.
    /// </summary>
    private ITokenProvider _tokenProvider;

    /// <summary>
    /// Initializes a new instance of the PositionsClient class with the specified API client.
    /// </summary>
    /// <param name="apiClient">The Refit client interface used to interact with the positions API.</param>
    /// <param name="tokenProvider">Provider for authentication tokens required for API requests.</param>
    public PositionsClient(IPositionsApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        // Kept typed as IPositionsApiClient so the create endpoint, which takes a request object,
        // is reachable.
        _positionsApiClient = apiClient;
        _tokenProvider = tokenProvider;
    }

    /// <summary>
    /// Creates a new position
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the created Position</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<PositionDto> CreateNewAsync(CreateNewPositionRequest request, CancellationToken cancellationToken = default)
    {
        // Uses the inherited tokenProvider rather than _tokenProvider. The content is returned
        // without a status check.
        var response = await _positionsApiClient.CreateNewAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }


}
