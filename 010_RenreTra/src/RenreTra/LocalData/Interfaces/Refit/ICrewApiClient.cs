/*
 * Refit client for crew records. It adds a listing of all crew for one article summary, with the
 * summary hashcode passed as a path segment.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface ICrewApiClient : IGenericCrudApiClient<CrewDto> {

    [Get("/article/{summaryHashcode}")]
    Task<ApiResponse<List<CrewDto>>> GetAllForArticleAsync(
      string summaryHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
