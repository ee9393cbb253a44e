/*
 * Extends the generic CRUD client for time tracking entries with report queries, per-person
 * listings and controls for the running tracking. The same API client instance is passed to the
 * base class for the CRUD and search calls and is kept here under its specialised interface for
 * the other endpoints. Each method awaits a token from the inherited provider, sends one request
 * and returns the response content on success. On failure the report and listing methods return
 * null, the active-tracking lookup returns an empty list and the stop and pause methods return
 * false.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Enum;
using RenreTra.TransferModels.Requests;
using Microsoft.Extensions.Logging;

namespace RenreTra.LocalData.Clients;

public class TimeTrackingClient : BaseCrudClient<TimeTrackingDto>, ITimeTrackingClient
{
    /// <summary>
    /// Same object as the base class's API client, held with its specialised type so the time
    /// tracking endpoints are reachable.
    /// </summary>
    private readonly ITimeTrackingApiClient _timeTrackingApiClient;

    private ILogger? Logger => ApiClientLogger.GetStaticLogger<TimeTrackingClient>();

    public TimeTrackingClient(
        ITimeTrackingApiClient apiClient,
        ITokenProvider tokenProvider)
        : base(apiClient, tokenProvider)
    {
        _timeTrackingApiClient = apiClient;
    }

    public async Task<TimeTrackingReportDto?> GetReportAsync(TimeTrackingReportRequest trackingReportRequest,
        CancellationToken cancellationToken = default)
    {
        // Stays null both for a non-success status and for a successful response without content.
        TimeTrackingReportDto? result = null;
        var response = await _timeTrackingApiClient.GetTimeTrackingReportAsync(trackingReportRequest, await tokenProvider.GetTokenAsync(), cancellationToken)
            .ConfigureAwait(false);
        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    public async Task<TimeTrackingReportListDto?> GetReportsAsync(TimeTrackingReportListRequest trackingReportsRequest,
        CancellationToken cancellationToken = default)
    {
        // Same pattern as GetReportAsync: the report list is returned only when the request
        // succeeded and carried content.
        TimeTrackingReportListDto? result = null;
        var response = await _timeTrackingApiClient.GetTimeTrackingReportsAsync(trackingReportsRequest, await tokenProvider.GetTokenAsync(), cancellationToken)
            .ConfigureAwait(false);

        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    public async Task<TimeTrackingReportMonthlyDto?> GetMonthlyReportAsync(
        TimeTrackingReportMonthlyRequest trackingReportMonthlyRequest, CancellationToken cancellationToken = default)
    {
        TimeTrackingReportMonthlyDto? result = null;
        // The monthly request object is sent unchanged; the result follows the same
        // success-and-content check and is null otherwise.
        var response = await _timeTrackingApiClient.GetTimeTrackingReportMonthlyAsync(trackingReportMonthlyRequest,
            await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);

        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    // <summary>
    // Returns all ACTIVE timetrackings of a person
    // </summary>
    // <param name="personHashcode"></param>
    // <param name="cancellationToken"></param>
    // <returns>List of active timetrackings</returns>
    public async Task<List<TimeTrackingDto>> GetActiveForPersonAsync(string personHashcode,
        CancellationToken cancellationToken = default)
    {
        // Both filters are sent in one search; property names and the boolean value are plain
        // strings, so the compiler does not check them against the DTO.
        List<SearchParameter> searchParameter = new()
        {
            new SearchParameter
            {
                // The hashcode becomes the property value; for example personHashcode "abc" gives
                // the filter PersonHashcode Equals "abc".
                PropertyName = "PersonHashcode",
                PropertyValue = personHashcode,
                SearchOperator = SearchOperator.Equals
            },
            new SearchParameter
            {
                PropertyName = "IsRunning",
                PropertyValue = "true",
                SearchOperator = SearchOperator.Equals
            }
        };
        // Calls the API client's search directly with named arguments, so start, limit, orderBy
        // and desc keep the API interface's defaults instead of going through the base
        // SearchAsync.
        var result = await _timeTrackingApiClient.SearchAsync(await tokenProvider.GetTokenAsync(), filter: searchParameter, cancellationToken: cancellationToken)
            .ConfigureAwait(false);

        // On a non-success status an empty list is returned rather than null.
        if (result.IsSuccessStatusCode)
        {
            return result.Content!;
        }

        return new List<TimeTrackingDto>();
    }

    // <summary>
    // Returns all timetrackings of a person
    // </summary>
    // <param name="crewHashcode"></param>
    // <param name="cancellationToken"></param>
    // <returns>List of timetrackings</returns>
    public async Task<List<TimeTrackingDto>?> GetForPersonAsync(string crewHashcode,
        CancellationToken cancellationToken = default)
    {
        List<TimeTrackingDto>? result = null;
        // crewHashcode is sent as the identifier for this person endpoint; the result is null on
        // failure or missing content.
        var response = await _timeTrackingApiClient.GetPersonTimeTrackingsAsync(crewHashcode, await tokenProvider.GetTokenAsync(), cancellationToken);

        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    // <summary>
    // Returns all timetrackings of a person for the given day
    // </summary>
    // <param name="personDayTimeTrackingsRequest"></param>
    // <param name="cancellationToken"></param>
    // <returns>List of timetrackings</returns>
    public async Task<List<TimeTrackingDto>?> GetForDayPersonAsync(
        PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, CancellationToken cancellationToken = default)
    {
        List<TimeTrackingDto>? result = null;
        // Day and person are carried in the request object and sent unchanged.
        var response = await _timeTrackingApiClient.GetPersonDayTimeTrackingsAsync(personDayTimeTrackingsRequest, await tokenProvider.GetTokenAsync(), cancellationToken);

        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    // <summary>
    // Returns all timetrackings of a person for the given time span
    // </summary>
    // <param name="personTimeSpanTimeTrackingsRequest"></param>
    // <param name="cancellationToken"></param>
    // <returns>List of timetrackings</returns>
    public async Task<List<TimeTrackingDto>?> GetForTimeSpanPersonAsync(
        PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest,
        CancellationToken cancellationToken = default)
    {
        List<TimeTrackingDto>? result = null;
        // The time span is defined by the request object; the result is null unless the call
        // succeeded with content.
        var response = await _timeTrackingApiClient.GetPersonTimeSpanTimeTrackingsAsync(personTimeSpanTimeTrackingsRequest,
            await tokenProvider.GetTokenAsync(), cancellationToken);

        if (response.IsSuccessStatusCode && response.Content != null)
        {
            result = response.Content;
        }

        return result;
    }

    public async Task<bool> StopTrackingAsync(CancellationToken cancellationToken = default)
    {
        // Only the token is sent, with no tracking identifier; the result is the success flag.
        var result = await _timeTrackingApiClient.StopTimeTrackingAsync(await tokenProvider.GetTokenAsync(), cancellationToken);

        return result.IsSuccessStatusCode;
    }

    public async Task<bool> PauseTrackingAsync(CancellationToken cancellationToken = default)
    {
        // Like StopTrackingAsync, the pause request carries only the token and reports only
        // whether the status was successful.
        var result = await _timeTrackingApiClient.PauseTimeTrackingAsync(await tokenProvider.GetTokenAsync(), cancellationToken);

        return result.IsSuccessStatusCode;
    }
}
