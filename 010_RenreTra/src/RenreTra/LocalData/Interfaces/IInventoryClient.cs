/*
 * Shared CRUD client for inventories, plus a scan call that sends one inventory scan request and
 * gets back a list of scan responses.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses.Scan;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IInventoryClient : IBaseCrudClient<InventoryDto>
{
  Task<List<InventoryScanResponse>> ScanAsync(InventoryScanRequest scanRequest, CancellationToken cancellationToken = default);

}
