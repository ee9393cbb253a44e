/*
 * Shared CRUD client for client entities, plus a call fetching the current client.
 */
using RenreTra.TransferModels.DTOs;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IClientClient : IBaseCrudClient<ClientDto>
{
  Task<ClientDto> GetCurrentClientAsync(CancellationToken cancellationToken = default);
}
