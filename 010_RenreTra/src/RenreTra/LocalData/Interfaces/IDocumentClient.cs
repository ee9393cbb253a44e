/*
 * Shared CRUD client for documents, plus listing an owner's document records by its hashcode and
 * downloading one document's file content as raw bytes.
 */
using RenreTra.TransferModels.DTOs;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IDocumentClient : IBaseCrudClient<DocumentDto>
{
  Task<IEnumerable<DocumentDto>> GetByOwnerHashcodeAsync(string ownerHashcode, CancellationToken cancellationToken = default);
  Task<byte[]> GetFileAsync(string hashcode, CancellationToken cancellationToken = default);
}
