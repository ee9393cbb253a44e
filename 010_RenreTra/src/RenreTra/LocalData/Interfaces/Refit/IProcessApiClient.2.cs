/*
 * Refit client for processes. It adds creation from a dedicated request, lookups by customer or
 * article summary, fast delivery notes, conversion, identifier generation and a bulk conversion to
 * invoices. Every added call returns ProcessDto results, except identifier generation, which
 * returns a plain string.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IProcessApiClient : IGenericCrudApiClient<ProcessDto> {

    [Post("/new")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ProcessDto>> CreateNewAsync(
      [Body] CreateNewProcessRequest newProcessRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// personHashcode matches no route placeholder, so Refit sends it as a query-string value; a
    /// hashcode p1 gives GET /customer?personHashcode=p1.
    /// </summary>
    [Get("/customer")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<List<ProcessDto>>> GetForCustomerAsync(
      string personHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// Uses the same query-string mapping, giving GET /article?articleSummaryHashcode=followed by
    /// the hashcode.
    /// </summary>
    [Get("/article")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<List<ProcessDto>>> GetForArticleSummaryAsync(
      string articleSummaryHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Post("/fastdelivery")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ProcessDto>> CreateFastDeliveryNoteAsync(
      [Body] FastDeliveryNoteRequest request,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Post("/convert")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<ProcessDto>> ConvertAsync(
      [Body] ConvertProcessRequest request,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Both values fill the path segments in order, so x and y give /identifier/x/y. The reply is
    /// read as a plain string.
    /// </summary>
    [Get("/identifier/{processType}/{processVariation}")]
    Task<ApiResponse<string>> GetIdentifierAsync(
      string processType,
      string processVariation,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// Takes no criteria besides the token and returns a list of processes.
    /// </summary>
    [Get("/bulkconverttoinvoice")]
    Task<ApiResponse<List<ProcessDto>>>
      BulkConvertToInvoiceAsync(
        [Property("BearerToken")] string bearerToken,
        CancellationToken cancellationToken);
  }
}
