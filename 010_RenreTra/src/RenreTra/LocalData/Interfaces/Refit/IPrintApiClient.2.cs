/*
 * Refit client for print servers. Its added call posts a print queue request to /enqueue and reads
 * the reply body as a plain string.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IPrintApiClient : IGenericCrudApiClient<PrintServerDto> {

    [Post("/enqueue")]
    Task<ApiResponse<string>> EnqueuePrintAsync(
      [Body] PrintQueueRequest printQueueRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
