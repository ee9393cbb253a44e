/*
 * Client for ArticleSummarySyncDto records that adds one call on top of BaseCrudClient.
 * GetAllTransferToBelvidorOthersAsync fetches those records with a token and a change-date filter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs.Sync;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Clients
{
    public class ArticleSummarySyncClient : BaseCrudClient<ArticleSummarySyncDto>
    {
        private readonly IArticleSummarySyncApiClient _apiClient;
        public ArticleSummarySyncClient(IArticleSummarySyncApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
            _apiClient = apiClient;
        }

        /// <summary>
        /// The cancellation token comes before the date filter, so a caller passing a filter by
        /// position must also pass a token, or else use a named argument.
        /// </summary>
        public async Task<List<ArticleSummarySyncDto>> GetAllTransferToBelvidorOthersAsync(CancellationToken cancellationToken = default, DateTime? dateChangedFilter = default)
        {
            var result = new List<ArticleSummarySyncDto>();

            // When no filter is given it becomes DateTime.MinValue, the earliest date, so the
            // value is non-null when the cast below runs.
            dateChangedFilter ??= DateTime.MinValue;
            var response = await _apiClient.GetAllTransferToBelvidorOthersAsync(await tokenProvider.GetTokenAsync(), cancellationToken, (DateTime)dateChangedFilter);
            if (response.IsSuccessStatusCode)
            {
                result.AddRange(response.Content);
            }

            return result;
        }
    }
}
