/*
 * Client for ArticleInstanceDto records that keeps the base class behavior and adds two reads
 * through IArticleInstanceApiClient: instances for a summary hashcode, and booking status checks.
 * Each call first awaits a token from the inherited tokenProvider and sends it with the request.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Clients
{
    public class ArticleInstanceClient : BaseCrudClient<ArticleInstanceDto>, IArticleInstanceClient
    {
        /// <summary>
        /// This is the same object given to the base constructor, kept under its specific interface
        /// so the extra endpoints on IArticleInstanceApiClient can be called.
        /// </summary>
        private IArticleInstanceApiClient _articleInstanceApiClient;
        public ArticleInstanceClient(IArticleInstanceApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
            _articleInstanceApiClient = apiClient;
        }

        public async Task<List<ArticleInstanceDto>> GetAllForSummary(string summaryHashcode, CancellationToken cancellationToken = default)
        {           
           
            // The token is awaited before the request is sent, so a slow or failing token provider
            // delays or fails the whole call.
            var response = await _articleInstanceApiClient.GetForSummaryAsync(summaryHashcode, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                // A non-success status yields a new empty list, so callers get the same result for
                // no instances and for a failed request.
                return new List<ArticleInstanceDto>();
            }

            return response.Content;
        }

        public async Task<List<ArticleBookingStatusDto>> CheckBookingStatusAsync(CheckArticleBookingStatusRequest request, CancellationToken cancellationToken = default)
        {
            // As with the other calls, any non-success status gives an empty list.
            var response = await _articleInstanceApiClient.CheckBookingStatusAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return new List<ArticleBookingStatusDto>();
            }

            return response.Content;
        }
    }
}
