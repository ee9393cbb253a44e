/*
 * Read-only image access that is not built on the shared CRUD client: image records are listed by
 * owner hashcode, and files and previews come back as raw byte arrays.
 */
using RenreTra.TransferModels.DTOs;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IImageClient
{
  Task<IEnumerable<ImageDto>> GetByOwnerHashcodeAsync(string ownerHashcode, CancellationToken cancellationToken = default);
  Task<byte[]> GetFileAsync(string hashcode, CancellationToken cancellationToken = default);
  Task<byte[]> GetPreviewAsync(string hashcode, CancellationToken cancellationToken = default);
  Task<IEnumerable<byte[]>> GetPreviewsAsync(string ownerHashcode, CancellationToken cancellationToken = default);
}
