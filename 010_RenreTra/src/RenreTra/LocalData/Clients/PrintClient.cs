/*
 * Print-server client that inherits the base handling for PrintServerDto and adds one call that
 * queues a print job. That call first fetches a token from the provider.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class PrintClient : BaseCrudClient<PrintServerDto>, IPrintClient
{
    private readonly IPrintApiClient _printApiClient;
    /// <summary>
    /// The base class receives apiClient, while EnqueuePrintAsync uses the separately injected
    /// printApiClient.
    /// </summary>
    public PrintClient(IPrintApiClient apiClient, ITokenProvider tokenProvider, IPrintApiClient printApiClient) : base(apiClient, tokenProvider)
    {
        _printApiClient = printApiClient;
    }

    public async Task<string?> EnqueuePrintAsync(PrintQueueRequest request, CancellationToken cancellationToken = default)
    {
        var response = await _printApiClient.EnqueuePrintAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken);
        // A non-success status is reported as null instead of passing on the response content.
        if (!response.IsSuccessStatusCode)
        {
            return null;
        }
        return response.Content;
    }
}
