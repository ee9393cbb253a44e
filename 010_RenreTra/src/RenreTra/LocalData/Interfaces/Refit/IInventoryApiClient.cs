/*
 * Refit client for inventory records. Its added scan call posts a scan request and gets back a
 * list, so one scan can yield several result entries or none.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IInventoryApiClient: IGenericCrudApiClient<InventoryDto> {

    [Post("/scan")]
    Task<ApiResponse<List<InventoryScanResponse>>> ScanAsync(
      [Body] InventoryScanRequest scanRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
