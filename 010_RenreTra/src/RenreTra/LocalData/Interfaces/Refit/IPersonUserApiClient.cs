/*
 * Refit client for person users. Its one added call sends a rights request object as the body and
 * reads the reply as a single bool; the cancellation token is optional.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IPersonUserApiClient: IGenericCrudApiClient<PersonUserDto> {

    [Get("/rights")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<bool>> ProoveUserRightsAsync(
      [Body] ProoveUserRightsRequest prooveUserRightsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
