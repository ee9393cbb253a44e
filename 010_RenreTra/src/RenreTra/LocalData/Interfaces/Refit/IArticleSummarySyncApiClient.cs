/*
 * Refit client for article summary sync records. Its one added call lists records for transfer,
 * filtered by a change date.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs.Sync;
using Refit;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface IArticleSummarySyncApiClient
    : IGenericCrudApiClient<ArticleSummarySyncDto>
  {
    /// <summary>
    /// dateChangedFilter matches no route placeholder and has no attribute, so Refit appends it to
    /// the query string.
    /// </summary>
    [Get("/TransferToBelvidorOthers")]
    Task<ApiResponse<List<ArticleSummarySyncDto>>> GetAllTransferToBelvidorOthersAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken,
      DateTime dateChangedFilter);
  }
}
