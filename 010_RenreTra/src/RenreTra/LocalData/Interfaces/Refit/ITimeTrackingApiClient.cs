/*
 * Refit client for time tracking records. It adds single, list and monthly reports, per-person
 * lookups by day, span or crew hashcode, and stop and pause commands. Every added call requires a
 * cancellation token, and the Authorization header is declared once on the interface.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  [Headers("Authorization: Bearer")]
  public interface ITimeTrackingApiClient: IGenericCrudApiClient<TimeTrackingDto> {

    /// <summary>
    /// Each of the three report calls POSTs its own request type as the body and reads back a
    /// matching report DTO.
    /// </summary>
    [Post("/report")]
    Task<ApiResponse<TimeTrackingReportDto>> GetTimeTrackingReportAsync(
      [Body] TimeTrackingReportRequest trackingReportRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Post("/reports")]
    Task<ApiResponse<TimeTrackingReportListDto>> GetTimeTrackingReportsAsync(
      [Body] TimeTrackingReportListRequest trackingReportsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Post("/monthlyreport")]
    Task<ApiResponse<TimeTrackingReportMonthlyDto>> GetTimeTrackingReportMonthlyAsync(
      [Body] TimeTrackingReportMonthlyRequest trackingReportMontlyRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Uses the same /day route and request type as the break time client, but reads
    /// TimeTrackingDto entries.
    /// </summary>
    [Post("/day")]
    Task<ApiResponse<List<TimeTrackingDto>>> GetPersonDayTimeTrackingsAsync(
      [Body] PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Unlike the day and span queries, this one identifies the person by a crew hashcode placed in
    /// the path.
    /// </summary>
    [Get("/person/{crewHashcode}")]
    Task<ApiResponse<List<TimeTrackingDto>>> GetPersonTimeTrackingsAsync(
      string crewHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Post("/timespan")]
    Task<ApiResponse<List<TimeTrackingDto>>> GetPersonTimeSpanTimeTrackingsAsync(
      [Body] PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Stop and pause send no body or identifier, only the token, and return the raw response.
    /// </summary>
    [Get("/stop")]
    Task<ApiResponse<HttpResponseMessage>> StopTimeTrackingAsync(
    [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Get("/pause")]
    Task<ApiResponse<HttpResponseMessage>> PauseTimeTrackingAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
