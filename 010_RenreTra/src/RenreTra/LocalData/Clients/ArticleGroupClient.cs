/*
 * Typed client for ArticleGroupDto records with no members of its own. Its constructor sends the
 * injected API client and token provider straight to BaseCrudClient.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients
{
    public class ArticleGroupClient : BaseCrudClient<ArticleGroupDto>, IArticleGroupClient    {
        public ArticleGroupClient(IArticleGroupApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
        }
    }
}
