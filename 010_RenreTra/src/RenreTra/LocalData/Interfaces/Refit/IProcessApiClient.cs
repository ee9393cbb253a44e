/*
 * Extends the generic ProcessDto CRUD client with process-specific calls. The generated client
 * packs each call's arguments into an array in declared order. It looks up a request function by
 * method name and parameter-type list through IRequestBuilder, so signatures must match its type
 * arrays.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenreTra.Common.Attributes;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Interface in the data layer for communication with the <see cref="ProcessDto"/> API
/// </summary>
[RefitClient]
[RefitPostsharpAspect]
public interface IProcessApiClient : IGenericCrudApiClient<ProcessDto>
{
    public Task<ApiResponse<ProcessDto>> CreateNewAsync(CreateNewProcessRequest newProcessRequest, string bearerToken, CancellationToken cancellationToken);

    /// <summary>
    /// The list is declared nullable, so a successful response may still carry no list.
    /// </summary>
    public Task<ApiResponse<List<ProcessDto>?>> GetForCustomerAsync(string personHashcode, string bearerToken, CancellationToken cancellationToken);
    
    public Task<ApiResponse<List<ProcessDto>?>> GetForArticleSummaryAsync(string articleSummaryHashcode, string bearerToken, CancellationToken cancellationToken);
    
    public Task<ApiResponse<ProcessDto>> CreateFastDeliveryNoteAsync(FastDeliveryNoteRequest request, string bearerToken, CancellationToken cancellationToken);
    
    public Task<ApiResponse<ProcessDto>> ConvertAsync(ConvertProcessRequest request, string bearerToken, CancellationToken cancellationToken);
    
    /// <summary>
    /// Both selector strings come before the token, giving the lookup exactly three strings and
    /// then a CancellationToken.
    /// </summary>
    public Task<ApiResponse<string>> GetIdentifierAsync(string processType, string processVariation, string bearerToken, CancellationToken cancellationToken);
    
    /// <summary>
    /// Takes no selector at all, only the bearer token and the cancellation token.
    /// </summary>
    public Task<ApiResponse<List<ProcessDto>?>> BulkConvertToInvoiceAsync(string bearerToken, CancellationToken cancellationToken);
}
