using RenreTra.Common.Enums;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

/// <summary>
/// Client for sales documents such as quotes, delivery notes and invoices. It adds lookup,
/// creation, conversion and numbering calls on top of the inherited CRUD operations.
/// </summary>
public class ProcessClient : BaseCrudClient<ProcessDto>, IProcessClient
{
    private readonly IProcessApiClient _processApiClient;

    public ProcessClient(IProcessApiClient processClient, ITokenProvider tokenProvider) : base(processClient, tokenProvider)
    {
        // Kept typed as IProcessApiClient so the process-specific endpoints are reachable.
        _processApiClient = processClient;
    }

    /// <summary>
    /// Gets the processes of the specified customer
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the Processes</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<List<ProcessDto>?> GetForCustomerAsync(string personHashcode, CancellationToken cancellationToken = default)
    {
        // The customer is identified by its hashcode string. The content may be null and is
        // returned without a status check.
        var response = await _processApiClient.GetForCustomerAsync(personHashcode, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Creates a new process
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the created Process</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<ProcessDto?> CreateNewAsync(CreateNewProcessRequest request, CancellationToken cancellationToken = default)
    {
        // The token is resolved before the request is sent. The result is null when the response
        // has no content.
        var response = await _processApiClient.CreateNewAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Creates a fast delivery note
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the created Process</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<ProcessDto?> CreateFastDeliveryNoteAsync(FastDeliveryNoteRequest request, CancellationToken cancellationToken = default)
    {
        // Same pattern as CreateNewAsync: the content is returned without checking the status
        // code.
        var response = await _processApiClient.CreateFastDeliveryNoteAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Converts a process
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the converted Process</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<ProcessDto?> ConvertAsync(ConvertProcessRequest request, CancellationToken cancellationToken = default)
    {
        // The content is returned as is, and may be null if the conversion response has no body.
        var response = await _processApiClient.ConvertAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Returns the processes linked to one article summary, identified by its hashcode. The content
    /// is returned without a status check.
    /// </summary>
    public async Task<List<ProcessDto>?> GetForArticleSummaryAsync(string articleSummaryHashcode, CancellationToken cancellationToken = default)
    {
        // The token is awaited inline before the request is sent.
        var response = await _processApiClient.GetForArticleSummaryAsync(articleSummaryHashcode, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Obtains an identifier for the specified process type and variation asynchronously.
    /// </summary>
    /// <remarks>Use this method to retrieve a unique identifier associated with a specific process type and
    /// variation. The operation supports cancellation via the provided cancellationToken.</remarks>
    /// <param name="processType">The type of process for which to retrieve the identifier. Must be a valid ProcessType enumeration value.</param>
    /// <param name="processVariation">The variation of the process to use when obtaining the identifier. Must be a valid ProcessVariation
    /// enumeration value.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests. The default value is None.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the process identifier as a
    /// string if the request succeeds; otherwise, returns the raw response content.</returns>
    public async Task<string?> GetIdentifierAsync(ProcessType processType, ProcessVariation processVariation, CancellationToken cancellationToken = default)
    {
        // The enum values are sent by their names via ToString, so renaming an enum member changes
        // the value sent to the API.
        var response = await _processApiClient.GetIdentifierAsync(processType.ToString(), processVariation.ToString(), await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        // On success the JSON string quotes are removed. On failure the raw body is returned, so
        // an error text can look like an identifier.
        return response.IsSuccessStatusCode ? response.Content.Replace("\"", "") : response.Content;
    }

    /// <summary>
    /// Asynchronously requests the bulk conversion of processes to invoices.
    /// </summary>
    /// <param name="cancellationToken">A token to monitor for cancellation requests. The default value is None.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the list of ProcessDto objects
    /// returned by the server.</returns>
    public async Task<List<ProcessDto>?> BulkConvertToInvoice(CancellationToken cancellationToken = default)
    {
        // The request sends only the token, so which processes get converted is decided by the
        // server.
        var response = await _processApiClient.BulkConvertToInvoiceAsync(await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }
}
