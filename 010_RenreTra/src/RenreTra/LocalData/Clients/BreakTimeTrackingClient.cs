/*
 * Extends the generic CRUD client for break time trackings with two queries for one person, either
 * for a single day or over a time span. Both read the token from the base class's provider on each
 * call. Both return null rather than an empty list when the call fails or the body is missing.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Clients;

public class BreakTimeTrackingClient : BaseCrudClient<BreakTimeTrackingDto>, IBreakTimeTrackingClient
{
    /// <summary>
    /// Same instance as the one handed to the base, kept with its specific type so the person
    /// queries can be called.
    /// </summary>
    private readonly IBreakTimeTrackingApiClient _breakTimeTrackingApiClient;

    public BreakTimeTrackingClient(IBreakTimeTrackingApiClient apiClient, ITokenProvider tokenProvider)
        : base(apiClient, tokenProvider)
    {
        _breakTimeTrackingApiClient = apiClient;
    }

    public async Task<List<BreakTimeTrackingDto>?> GetForDayPersonAsync(
        PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest,
        CancellationToken cancellationToken = default)
    {
        List<BreakTimeTrackingDto>? result = null;
        var response = await _breakTimeTrackingApiClient.GetPersonDayBreakTimeTrackingsAsync(
            personDayTimeTrackingsRequest, await tokenProvider.GetTokenAsync(), cancellationToken);
        // A null result means either a non-success status or a missing body; the caller cannot
        // tell which of the two happened.
        if (response.IsSuccessStatusCode && response.Content is not null)
            result = response.Content;

        return result;
    }

    public async Task<List<BreakTimeTrackingDto>?> GetForTimeSpanPersonAsync(
        PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest,
        CancellationToken cancellationToken = default)
    {
        List<BreakTimeTrackingDto>? result = null;
        var response = await _breakTimeTrackingApiClient.GetPersonTimeSpanBreakTimeTrackingsAsync(
            personTimeSpanTimeTrackingsRequest, await tokenProvider.GetTokenAsync(), cancellationToken);
        if (response.IsSuccessStatusCode && response.Content is not null)
            result = response.Content;

        return result;
    }
}
