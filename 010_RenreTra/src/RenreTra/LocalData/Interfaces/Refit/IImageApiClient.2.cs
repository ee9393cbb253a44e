/*
 * Refit client for images. On top of CRUD, it downloads either the full file or a preview of one
 * image as raw bytes. It also fetches all previews for an owner as a sequence of byte arrays.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IImageApiClient : IGenericCrudApiClient<ImageDto> {

    [Get("/file/{hashCode}")]
    Task<ApiResponse<byte[]>> GetFileAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    [Get("/preview/{hashCode}")]
    Task<ApiResponse<byte[]>> GetPreviewAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// This route is filled with the owner hashcode, not with an image hashcode.
    /// </summary>
    [Get("/previews/{ownerHashCode}")]
    Task<ApiResponse<IEnumerable<byte[]>>> GetPreviewsByOwnerHashcodeAsync(
      string ownerHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken = default);
  }
}
