/*
 * Shared CRUD client for time-tracking entries, plus person-scoped queries (active, by day, by
 * time span), single, monthly and list reports built from request objects, and pause and stop
 * calls.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface ITimeTrackingClient : IBaseCrudClient<TimeTrackingDto>
{
  /// <summary>
  /// Returns a list rather than one entry, so callers must handle several active trackings for one
  /// person.
  /// </summary>
  Task<List<TimeTrackingDto>> GetActiveForPersonAsync(string personHashcode, CancellationToken cancellationToken = default);
  Task<List<TimeTrackingDto>> GetForDayPersonAsync(PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, CancellationToken cancellationToken = default);
  Task<List<TimeTrackingDto>> GetForPersonAsync(string crewHashcode, CancellationToken cancellationToken = default);
  Task<List<TimeTrackingDto>> GetForTimeSpanPersonAsync(PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest, CancellationToken cancellationToken = default);
  Task<TimeTrackingReportMonthlyDto> GetMonthlyReportAsync(TimeTrackingReportMonthlyRequest trackingReportMonthlyRequest, CancellationToken cancellationToken = default);
  Task<TimeTrackingReportDto> GetReportAsync(TimeTrackingReportRequest trackingReportRequest, CancellationToken cancellationToken = default);
  Task<TimeTrackingReportListDto> GetReportsAsync(TimeTrackingReportListRequest trackingReportsRequest, CancellationToken cancellationToken = default);
  /// <summary>
  /// Pause and stop take no person or tracking argument and report success only as a bool.
  /// </summary>
  Task<bool> PauseTrackingAsync(CancellationToken cancellationToken = default);
  Task<bool> StopTrackingAsync(CancellationToken cancellationToken = default);
}
