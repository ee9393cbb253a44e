using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Client for article instances, with booking-status checks and lookup by summary on top of the
/// shared CRUD calls.
/// </summary>
public interface IArticleInstanceClient : IBaseCrudClient<ArticleInstanceDto>
{
  /// <summary>
  /// Check if article instances are free
  /// </summary>
  /// <returns>A list of article bookings with the status</returns>
  Task<List<ArticleBookingStatusDto>> CheckBookingStatusAsync(CheckArticleBookingStatusRequest request, CancellationToken cancellationToken);

  /// <summary>
  /// Get all Instances of the ArticleSummary
  /// </summary>
  /// <param name="summaryHashcode">Reference to ArticleSummary</param>
  /// <returns>A list of article instances</returns>
  Task<List<ArticleInstanceDto>> GetAllForSummary(string summaryHashcode, CancellationToken cancellationToken = default);
}
