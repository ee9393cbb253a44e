/*
 * Typed client for ArticleSummaryTextDto records with no members of its own. Its constructor just
 * forwards the API client and token provider to BaseCrudClient.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients
{
    public class ArticleSummaryTextClient : BaseCrudClient<ArticleSummaryTextDto>
    {
        public ArticleSummaryTextClient(IArticleSummaryTextApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {

        }
    }
}
