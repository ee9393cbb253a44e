/*
 * Generic Refit contract for entity DTOs, reused per entity type through the EntityDto constraint.
 * Each method maps to a fixed relative route and wraps its result in ApiResponse, so HTTP error
 * statuses arrive as data for the caller to check. Refit's Authorize attribute sends the caller's
 * token as a Bearer Authorization header.
 */
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit
{
    public interface IGenericCrudApiClient<T> where T : EntityDto
    {
        /// <summary>
        /// The route has no placeholder, so Refit sends hashcode as a query string parameter.
        /// </summary>
        [Get("/GetById")]
        Task<ApiResponse<T>> GetByIdAsync(string hashcode, [Authorize("Bearer")] string bearerToken, CancellationToken cancellationToken = default);

        [Post("/Create")]
        Task<ApiResponse<T>> CreateAsync(T body, [Authorize("Bearer")] string bearerToken, CancellationToken cancellationToken = default);

        [Put("/Update")]
        Task<ApiResponse<HttpResponseMessage>> UpdateAsync(T body, [Authorize("Bearer")] string bearerToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Partial update uses the PUT verb and sends a property-name-to-value dictionary for the
        /// entity identified by hashcode.
        /// </summary>
        [Put("/Patch")]
        Task<ApiResponse<HttpResponseMessage>> PatchAsync(string hashcode, Dictionary<string, object> body, [Authorize("Bearer")] string bearerToken, CancellationToken cancellationToken = default);

        [Delete("/Delete")]
        Task<ApiResponse<HttpResponseMessage>> DeleteAsync(string hashcode, [Authorize("Bearer")] string bearerToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// start and limit page the results, and limit defaults to DefaultMaxDisplayRecords. Refit
        /// leaves a null filter or orderBy out of the query string.
        /// </summary>
        [Get("/Search")]
        Task<ApiResponse<List<T>>> SearchAsync(
            [Authorize("Bearer")] string bearerToken,
            int start = 0,
            int? limit = Constants.Constants.DefaultMaxDisplayRecords,
            List<SearchParameter>? filter = null,
            string? orderBy = null,
            bool desc = false,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same query options as SearchAsync, but wraps the page in
        /// PaginatedSearchResponse instead of a bare list.
        /// </summary>
        [Get("/PaginatedSearch")]
        Task<ApiResponse<PaginatedSearchResponse<T>>> PaginatedSearchAsync(
            [Authorize("Bearer")] string bearerToken,
            int start = 0,
            int? limit = Constants.Constants.DefaultMaxDisplayRecords,
            List<SearchParameter>? filter = null,
            string? orderBy = null,
            bool desc = false,
            CancellationToken cancellationToken = default);
    }
}
