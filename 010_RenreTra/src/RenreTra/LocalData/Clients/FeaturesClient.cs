/*
 * Fetches the feature list without sending any token and never returns null, because a null
 * response or body gives an empty list.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class FeaturesClient
{
    private readonly IFeaturesApiClient _featuresApiClient;

    public FeaturesClient(IFeaturesApiClient featuresApiClient)
    {
        _featuresApiClient = featuresApiClient;
    }

    public async Task<List<FeatureDto>> GetAllAsync()
    {
        var response = await _featuresApiClient.GetAllAsync();
        return response?.Content ?? new List<FeatureDto>();
    }
}
