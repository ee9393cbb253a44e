/*
 * Shared CRUD client for processes, plus calls that create processes from dedicated requests,
 * convert them, query them by customer or article summary, and produce identifiers.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessClient : IBaseCrudClient<ProcessDto>
{
  Task<ProcessDto> CreateFastDeliveryNoteAsync(FastDeliveryNoteRequest request, CancellationToken cancellationToken = default);
  Task<ProcessDto> ConvertAsync(ConvertProcessRequest request, CancellationToken cancellationToken = default);
  Task<ProcessDto> CreateNewAsync(CreateNewProcessRequest request, CancellationToken cancellationToken = default);
  Task<List<ProcessDto>> GetForCustomerAsync(string personHashcode, CancellationToken cancellationToken = default);
  Task<List<ProcessDto>> GetForArticleSummaryAsync(string articleHashcode, CancellationToken cancellationToken = default);
  /// <summary>
  /// The identifier is requested for a combination of process type and variation, and neither enum
  /// has a default, so both must be given.
  /// </summary>
  Task<string> GetIdentifierAsync(ProcessType processType, ProcessVariation processVariation, CancellationToken cancellationToken = default);
  /// <summary>
  /// Takes no selection argument, so which processes are converted is left to the implementing
  /// class.
  /// </summary>
  Task<List<ProcessDto>> BulkConvertToInvoice(CancellationToken cancellationToken = default);
}
