/*
 * Enqueues a print request and returns a string for the queued job.
 */
using RenreTra.TransferModels.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IPrintClient
{
  Task<string> EnqueuePrintAsync(PrintQueueRequest request, CancellationToken cancellationToken = default);
}
