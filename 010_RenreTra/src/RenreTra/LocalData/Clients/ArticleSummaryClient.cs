/*
 * Client for ArticleSummaryDto records that adds three reads on top of BaseCrudClient: summaries
 * for an availability group hashcode, container children for a summary hashcode, and a barcode for
 * an article type. Each method awaits a token from the inherited tokenProvider and passes it with
 * its argument to IArticleSummaryApiClient.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Clients
{
    public class ArticleSummaryClient : BaseCrudClient<ArticleSummaryDto>, IArticleSummaryClient
    {
        /// <summary>
        /// Typed handle to the same API client given to the base, needed for the endpoints specific
        /// to summaries.
        /// </summary>
        private readonly IArticleSummaryApiClient _apiClient;
        public ArticleSummaryClient(IArticleSummaryApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
            _apiClient = apiClient;
        }

        public async Task<List<ArticleSummaryDto>> GetForAvailabilityGroupAsync(string groupHashcode, CancellationToken cancellationToken = default)
        {
            // The list starts empty and is filled from the response only on success, so a failed
            // request returns an empty list rather than null.
            var result = new List<ArticleSummaryDto>();
            var response = await _apiClient.GetForAvailabilityGroupAsync(groupHashcode, await tokenProvider.GetTokenAsync(), cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                result.AddRange(response.Content);
            }

            return result;
        }

        public async Task<List<ContainerArticleChildDto>> GetContainerChildrenForSummaryAsync(string summaryHashcode, CancellationToken cancellationToken = default)
        {
            // This follows the same pattern as above: the list stays empty unless the status is a
            // success.
            var result = new List<ContainerArticleChildDto>();
            var response = await _apiClient.GetContainerChildrenForSummaryAsync(summaryHashcode, await tokenProvider.GetTokenAsync(), cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                result.AddRange(response.Content);
            }

            return result;
        }

        /// <summary>
        /// Asynchronously retrieves the barcode for a specific article type.
        /// </summary>
        /// <param name="articleType">The article type for which the barcode is requested.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Returns the newly generated barcode as a string.</returns>
        public async Task<string> GetBarcodeAsync(string articleType, CancellationToken cancellationToken = default)
        {           
            var response = await _apiClient.GetBarcodeAsync(articleType, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                // Every double-quote character is removed from the body, not just an outer pair,
                // so a JSON-quoted string such as "A1" comes back as A1.
                return response.Content.Replace("\"", "");
            }

            // On a non-success status the content is returned as received, without the quote
            // stripping.
            return response.Content;
        }
    }
}
