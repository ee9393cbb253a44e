/*
 * Refit client for documents. Besides CRUD, it downloads a document's file content as a byte array
 * and lists the documents attached to an owner hashcode. Both added calls require a cancellation
 * token.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IDocumentApiClient : IGenericCrudApiClient<DocumentDto> {

    [Get("/file/{hashcode}")]
    Task<ApiResponse<byte[]>> GetFileAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Get("/ownerhashcode/{hashcode}")]
    Task<ApiResponse<List<DocumentDto>>> GetByOwnerHashcodeAsync(
      string hashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

  }
}
