/*
 * Adds to the generic CRUD client a query for the crews linked to one article summary hashcode,
 * returned as a new list built on each call.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class CrewClient : BaseCrudClient<CrewDto>, ICrewClient
{
    private readonly ICrewApiClient _apiClient;

    public CrewClient(ICrewApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        _apiClient = apiClient;
    }

    public async Task<List<CrewDto>> GetAllForArticleAsync(string summaryHashcode)
    {
        var result = new List<CrewDto>();
        var response = await _apiClient.GetAllForArticleAsync(summaryHashcode, await tokenProvider.GetTokenAsync());
        // On a failure status the list stays empty, and on success the body's items are copied
        // into it.
        if (response.IsSuccessStatusCode) result.AddRange(response.Content!);
        return result;
    }
}
