using RenreTra.TransferModels.DTOs;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IArticleSummaryClient : IBaseCrudClient<ArticleSummaryDto>
{
  /// <summary>
  /// Get child articles of container articles filtered by ArticleSummary
  /// </summary>
  /// <param name="summaryHashcode">Hashcode of the ArticleSummary/article to filter by</param>
  /// <returns>A list of container article children</returns>
  Task<List<ContainerArticleChildDto>> GetContainerChildrenForSummaryAsync(string summaryHashcode, CancellationToken cancellationToken = default);

  /// <summary>
  /// Returns the article summaries that belong to the availability group with the given hashcode.
  /// </summary>
  Task<List<ArticleSummaryDto>> GetForAvailabilityGroupAsync(string groupHashcode, CancellationToken cancellationToken = default);

  /// <summary>
  /// Asks the server for a barcode for the given article type.
  /// </summary>
  Task<string> GetBarcodeAsync(string articleType, CancellationToken cancellationToken = default);
}
