/*
 * Adds two calls to the generic CRUD client for time tracking presets: one marks a preset as
 * favourite, the other creates a preset from a dedicated request object. Both use the same API
 * client instance under its specialised interface.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Clients;

public class TimeTrackingPresetClient : BaseCrudClient<TimeTrackingPresetDto>, ITimeTrackingPresetClient
{
    private readonly ITimeTrackingPresetApiClient _apiClient;

    public TimeTrackingPresetClient(ITimeTrackingPresetApiClient apiClient, ITokenProvider tokenProvider)
        : base(apiClient, tokenProvider)
    {
        _apiClient = apiClient;
    }

    public async Task<bool> SetFavoriteAsync(string hashcode, CancellationToken cancellationToken = default)
    {
        // Returns only whether the server answered with a success status.
        var result = await _apiClient.SetFavoriteAsync(hashcode, await tokenProvider.GetTokenAsync(), cancellationToken);

        return result.IsSuccessStatusCode;
    }

    public async Task<TimeTrackingPresetDto?> CreateNewTimeTrackingPreset(
        CreateNewTimeTrackingPresetRequest request)
    {
        // Sends the request object rather than a TimeTrackingPresetDto, unlike the inherited
        // CreateAsync.
        var result = await _apiClient.CreateNewAsync(request, await tokenProvider.GetTokenAsync()).ConfigureAwait(false);

        _ = result.IsSuccessStatusCode;

        return result.Content;
    }
}
