/*
 * Extends the generic ProcessProjectDto CRUD client with a number lookup and a confirmation call.
 * The generated client resolves each call by method name and parameter types through
 * IRequestBuilder.
 */
using Refit;
using System.Threading;
using System.Threading.Tasks;
using RenreTra.Common.Attributes;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;

namespace RenreTra.LocalData.Interfaces.Refit
{
    /// <summary>
    /// Interface in the data layer for communication with the <see cref="ProcessProjectDto"/> API
    /// </summary>
    [RefitClient]
    [RefitPostsharpAspect]
    public interface IProcessProjectApiClient : IGenericCrudApiClient<ProcessProjectDto>
    {
        public Task<ApiResponse<string>> GetNumberAsync(string bearerToken, CancellationToken cancellationToken);
        
        /// <summary>
        /// Returns a ProcessDto rather than a ProcessProjectDto, and the payload may be null.
        /// </summary>
        public Task<ApiResponse<ProcessDto?>> CreateConfirmationAsync(string processProjectHashcode, string bearerToken, CancellationToken cancellationToken);
    }
}
