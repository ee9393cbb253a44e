/*
 * Refit client for break time records. Beyond the inherited CRUD calls, it fetches one person's
 * breaks for a single day or for a time span. Both queries are POSTs whose criteria travel in the
 * request body, not in the URL.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface IBreakTimeTrackingApiClient
    : IGenericCrudApiClient<BreakTimeTrackingDto> {

    [Post("/day")]
    Task<ApiResponse<List<BreakTimeTrackingDto>>> GetPersonDayBreakTimeTrackingsAsync(
      [Body] PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Follows the same POST-with-body pattern as /day, but takes a span request instead of a day
    /// request.
    /// </summary>
    [Post("/timespan")]
    Task<ApiResponse<List<BreakTimeTrackingDto>>> GetPersonTimeSpanBreakTimeTrackingsAsync(
      [Body] PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
