/*
 * Generic Refit contract for CRUD and search over any EntityDto type, extended by the other client
 * interfaces. Each method hands its token to Refit as a request property named BearerToken rather
 * than as a URL or body value. The Authorization header is declared on the interface. Results come
 * back as ApiResponse, which reports a non-success status code instead of throwing.
 */
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface IGenericCrudApiClient<T> where T: EntityDto {

    [Get("/{hashCode}")]
    Task<ApiResponse<T>> GetByIdAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Post("")]
    Task<ApiResponse<T>> CreateAsync(
      [Body] T body,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Put("")]
    Task<ApiResponse<HttpResponseMessage>> UpdateAsync(
      [Body] T body,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// The body is a dictionary of field names to values, so only the listed fields are sent.
    /// </summary>
    [Patch("/{hashCode}")]
    Task<ApiResponse<HttpResponseMessage>> PatchAsync(
      string hashcode,
      [Body] Dictionary<string, object> body,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Delete("/{hashcode}")]
    Task<ApiResponse<HttpResponseMessage>> DeleteAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// start, limit, orderBy and desc go into the query string, and the filter list goes into the
    /// body. For example, start 20 with limit 10 puts start=20 and limit=10 in the query.
    /// </summary>
    [Post("/search")]
    Task<ApiResponse<List<T>>> SearchAsync(
      [Property("BearerToken")] string bearerToken,
      [Query] int start = 0,
      [Query] int? limit = null,
      [Body] List<SearchParameter>? filter = null,
      [Query] string? orderBy = null,
      [Query] bool desc = false,
      CancellationToken cancellationToken = default);


    /// <summary>
    /// Takes the same parameters as SearchAsync, but deserializes the reply into a
    /// PaginatedSearchResponse instead of a bare list.
    /// </summary>
    [Post("/search/paginated")]
    Task<ApiResponse<PaginatedSearchResponse<T>>> PaginatedSearchAsync(
      [Property("BearerToken")] string bearerToken,
      [Query] int start = 0,
      [Query] int? limit = null,
      [Body] List<SearchParameter>? filter = null,
      [Query] string? orderBy = null,
      [Query] bool desc = false,
      CancellationToken cancellationToken = default);
  }
}
