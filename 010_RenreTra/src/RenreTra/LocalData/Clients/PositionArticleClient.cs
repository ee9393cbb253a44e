/*
 * Binds BaseCrudClient to PositionArticleDto over the position-article Refit API client and token
 * provider, adding no members of its own.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class PositionArticleClient : BaseCrudClient<PositionArticleDto>, IPositionArticleClient
{
    public PositionArticleClient(IPositionArticleApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
