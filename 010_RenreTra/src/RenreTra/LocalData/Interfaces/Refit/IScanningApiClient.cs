/*
 * Refit client for scanning that stands apart from the generic CRUD contract. Every call posts the
 * same ScanRequest body and differs only in route and in the response type it deserializes. Each
 * method declares the Authorization header itself and has an optional cancellation token.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IScanningApiClient {

    /// <summary>
    /// An empty route posts to the client's base address itself, and the reply is read as a plain
    /// ScanResponse.
    /// </summary>
    [Post("")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ScanResponse>> ScanAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Post("/articleinstance")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ArticleInstanceScanResponse>> ScanArticleInstanceAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// The /mass and /nomanagement routes both deserialize into MassArticleScanResponse.
    /// </summary>
    [Post("/mass")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<MassArticleScanResponse>> ScanMassArticleAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Post("/nomanagement")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<MassArticleScanResponse>> ScanNoManagementArticleAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// /article shares the ArticleInstanceScanResponse type with the /articleinstance route.
    /// </summary>
    [Post("/article")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ArticleInstanceScanResponse>> ScanArticleAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// The reply is read as the generic ScanResponse with ProcessDto as its type argument.
    /// </summary>
    [Post("/process")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ScanResponse<ProcessDto>>> ScanProcessAsync(
      [Body] ScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
