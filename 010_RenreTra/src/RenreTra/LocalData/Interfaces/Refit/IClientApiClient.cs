/*
 * Refit client for client records. It adds a call that returns the current client, and that call
 * passes no identifier besides the bearer token.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IClientApiClient : IGenericCrudApiClient<ClientDto> {

    [Get("/currentclient")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ClientDto>> GetCurrentClientAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
