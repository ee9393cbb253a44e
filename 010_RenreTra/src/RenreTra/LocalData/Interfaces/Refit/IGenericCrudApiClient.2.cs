/*
 * Refit contract for CRUD and search calls on one entity DTO type, with the bearer token passed on
 * every call. The generated client implements each method by packing its arguments into an object
 * array and asking the request builder for a function looked up by method name and parameter type
 * list, so renaming a method or changing its parameters changes that lookup.
 */
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit;
public interface IGenericCrudApiClient<T> where T : EntityDto
{
  /// <summary>
  /// The doubled braces in the interpolated string leave a literal {hashcode} placeholder, which
  /// Refit fills from the hashcode parameter.
  /// </summary>
  [Get($"/{nameof(T)}/{{hashcode}}")]
  Task<ApiResponse<T>> GetByIdAsync(string hashcode, [Authorize] string bearerToken, CancellationToken cancellationToken);

  [Post($"/{nameof(T)}/create")]
  Task<ApiResponse<T>> CreateAsync([Body] T body, [Authorize] string bearerToken, CancellationToken cancellationToken);

  [Put($"/{nameof(T)}/update")]
  Task<ApiResponse<HttpResponseMessage>> UpdateAsync([Body] T body, [Authorize] string bearerToken, CancellationToken cancellationToken);

  [Patch($"/{nameof(T)}/patch/{{hashcode}}")]
  Task<ApiResponse<HttpResponseMessage>> PatchAsync(string hashcode, [Body] Dictionary<string, object> body, [Authorize] string bearerToken, CancellationToken cancellationToken);

  /// <summary>
  /// As in the other methods, bearerToken carries [Authorize]; Refit turns it into an
  /// Authorization header.
  /// </summary>
  [Delete($"/{nameof(T)}/delete/{{hashcode}}")]
  Task<ApiResponse<HttpResponseMessage>> DeleteAsync(string hashcode, [Authorize] string bearerToken, CancellationToken cancellationToken);

  /// <summary>
  /// Parameters that carry no attribute and match no route placeholder are sent by Refit as query
  /// parameters, not in a body.
  /// </summary>
  [Post($"/{nameof(T)}/search")]
  Task<ApiResponse<List<T>>> SearchAsync(
    [Authorize] string bearerToken,
    int start = 0,
    int? limit = null,
    List<SearchParameter> filter = null,
    string orderBy = null,
    bool desc = false, CancellationToken cancellationToken = default);

  [Post($"/{nameof(T)}/paginated-search")]
  Task<ApiResponse<PaginatedSearchResponse<T>>> PaginatedSearchAsync(
  [Authorize] string bearerToken,
  int start = 0,
  int? limit = null,
  List<SearchParameter> filter = null,
  string orderBy = null,
  bool desc = false, CancellationToken cancellationToken = default);
}
