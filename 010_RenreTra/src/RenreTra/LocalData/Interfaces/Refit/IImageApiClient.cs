/*
 * Image client extending the generic CRUD contract with endpoints that return raw bytes: a full
 * file, a preview, and all previews for an owner hashcode.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit
{
    public interface IImageApiClient : IGenericCrudApiClient<ImageDto>
    {
        /// <summary>
        /// Here bearerToken has no Authorize attribute, so Refit sends it as a query parameter
        /// rather than an Authorization header.
        /// </summary>
        [Get("/GetFile")]
        Task<ApiResponse<byte[]>> GetFileAsync(string hashcode, string bearerToken, CancellationToken cancellationToken = default);

        [Get("/GetPreview")]
        Task<ApiResponse<byte[]>> GetPreviewAsync(string hashcode, string bearerToken, CancellationToken cancellationToken = default);

        [Get("/GetPreviewsByOwnerHashcode")]
        Task<ApiResponse<IEnumerable<byte[]>>> GetPreviewsByOwnerHashcodeAsync(string ownerHashcode, string bearerToken, CancellationToken cancellationToken = default);
    }
}
