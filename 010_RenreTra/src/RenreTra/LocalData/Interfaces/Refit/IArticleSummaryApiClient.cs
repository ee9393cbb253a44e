/*
 * Refit client for article summaries. To the inherited CRUD calls it adds lookups by availability
 * group, the container children of a summary, and a barcode per article type. The Authorization
 * header is declared once on the interface instead of on each method.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface IArticleSummaryApiClient: IGenericCrudApiClient<ArticleSummaryDto> {

    [Get("/AvailabilityGroup/{groupHashcode}")]
    Task<ApiResponse<List<ArticleSummaryDto>>> GetForAvailabilityGroupAsync(
      string groupHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// The summary hashcode comes before the fixed children segment, so the route reads
    /// /{summaryHashcode}/children.
    /// </summary>
    [Get("/{summaryHashcode}/children")]
    Task<ApiResponse<List<ContainerArticleChildDto>>> GetContainerChildrenForSummaryAsync(
      string summaryHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Get("/barcode/{articleType}")]
    Task<ApiResponse<string>> GetBarcodeAsync(
      string articleType,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
