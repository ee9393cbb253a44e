/*
 * Refit client for positions. It adds a POST to /new that takes a dedicated creation request
 * instead of a full PositionDto and returns a PositionDto.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IPositionsApiClient : IGenericCrudApiClient<PositionDto> {

    [Post("/new")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<PositionDto>> CreateNewAsync(
      [Body] CreateNewPositionRequest newProcessRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
