/*
 * Declares the Refit client for article instances. On top of the inherited CRUD and search calls,
 * it posts a booking-status check and lists the instances that belong to one summary hashcode.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IArticleInstanceApiClient: IGenericCrudApiClient<ArticleInstanceDto> {

    [Post("/checkbookingstatus")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<List<ArticleBookingStatusDto>>> CheckBookingStatusAsync(
      [Body]CheckArticleBookingStatusRequest checkArticleBookingStatusRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// The hashcode fills the path, so a summary hashcode ab12 gives GET /summary/ab12. Here the
    /// cancellation token is optional, while the booking check requires one.
    /// </summary>
    [Get("/summary/{articleSummaryHashcode}")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<List<ArticleInstanceDto>>> GetForSummaryAsync(
      string articleSummaryHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
