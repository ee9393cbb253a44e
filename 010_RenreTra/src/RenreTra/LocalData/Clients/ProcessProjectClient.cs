using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

/// <summary>
/// Client for projects. It adds number lookup and confirmation creation on top of the CRUD
/// operations.
/// </summary>
public class ProcessProjectClient: BaseCrudClient<ProcessProjectDto>, IProcessProjectClient
{
    private readonly IProcessProjectApiClient _processProjectApiClient;

    public ProcessProjectClient(IProcessProjectApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        // Kept typed as IProcessProjectApiClient so the project-specific endpoints are reachable.
        _processProjectApiClient = apiClient;
    }

    /// <summary>
    /// Asynchronously retrieves the number value from the server and returns it as a string.
    /// </summary>
    /// <param name="cancellationToken">A token to monitor for cancellation requests. If cancellation is requested, the operation will be
    /// terminated as soon as possible.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the number value as a string if
    /// the request succeeds; otherwise, returns the raw response content.</returns>
    public async Task<string?> GetNumberAsync(CancellationToken cancellationToken = default)
    {
        // The token is awaited before the call starts.
        var response = await _processProjectApiClient.GetNumberAsync(
            await tokenProvider.GetTokenAsync(),
            cancellationToken
        ).ConfigureAwait(false);

        // As with the other number endpoints, the quotes are stripped only on success, and the
        // error content is returned unchanged otherwise.
        return response.IsSuccessStatusCode ? response.Content.Replace("\"", "") : response.Content;
    }

    /// <summary>
    /// The cancellation token has no default value here, so callers must always pass one.
    /// </summary>
    public async Task<ProcessDto> CreateConfirmationAsync(string processProjectHashcode, CancellationToken cancellationToken)
    {
        // Returns the content of the confirmation response, throwing when the status code is not
        // successful.
        var response = await _processProjectApiClient.CreateConfirmationAsync(processProjectHashcode, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"Confirmation request failed with status {response.StatusCode}.");
        return response.Content;
    }

}
