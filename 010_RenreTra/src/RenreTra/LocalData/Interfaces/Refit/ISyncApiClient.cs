/*
 * Refit client for sync locks. One call reads an entity's lock status by hashcode. The other posts
 * to the base address with no body and no entity identifier, passing only the token.
 */
using RenreTra.TransferModels.Responses;
using Refit;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface ISyncApiClient {

    [Get("/status/{hashcode}")]
    Task<ApiResponse<SyncLogStatusResponse>> GetLockStatusForEntityAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Post("")]
    Task<ApiResponse<HttpResponseMessage>> LockObjectAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
