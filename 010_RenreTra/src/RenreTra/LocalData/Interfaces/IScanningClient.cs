using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Client for scans. Each kind of scan has its own call and response type, even though they all
/// take the same ScanRequest.
/// </summary>
public interface IScanningClient
{
  /// <summary>
  /// Scans an Article instance
  /// </summary>
  Task<ArticleInstanceScanResponse> SendArticleInstanceScanAsync(ScanRequest scanRequest, CancellationToken token = default);

  /// <summary>
  /// Scans an article
  /// </summary>
  Task<ArticleInstanceScanResponse> SendArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default);

  /// <summary>
  /// Scans a mass article
  /// </summary>
  Task<MassArticleScanResponse> SendMassArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default);

  /// <summary>
  /// Scans an article without management
  /// </summary>
  Task<MassArticleScanResponse> SendNoManagementArticleScanAsync(ScanRequest scanRequest, CancellationToken token = default);

  /// <summary>
  /// Scans a process
  /// </summary>
  Task<ScanResponse<ProcessDto>> SendProcessScanAsync(ScanRequest scanRequest, CancellationToken token = default);
}
