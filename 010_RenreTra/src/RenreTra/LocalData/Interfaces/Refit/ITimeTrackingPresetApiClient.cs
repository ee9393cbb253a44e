/*
 * Refit client for time tracking presets. It adds marking a preset as favorite and creating a
 * preset from a dedicated request.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface ITimeTrackingPresetApiClient : IGenericCrudApiClient<TimeTrackingPresetDto> {

    /// <summary>
    /// The hashcode fills the segment before /fav, and the POST carries no body.
    /// </summary>
    [Post("/{hashcode}/fav")]
    Task<ApiResponse<HttpResponseMessage>> SetFavoriteAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// This method takes no cancellation token, so callers cannot cancel it through this signature.
    /// </summary>
    [Post("/new")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<TimeTrackingPresetDto>> CreateNewAsync(
      [Body] CreateNewTimeTrackingPresetRequest newTimeTrackingPresetRequest,
      [Property("BearerToken")] string bearerToken);
  }
}
