/*
 * Shared CRUD client for positions, plus creating a position from a dedicated request and
 * returning the created DTO.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IPositionsClient : IBaseCrudClient<PositionDto>
{
  Task<PositionDto> CreateNewAsync(CreateNewPositionRequest request, CancellationToken cancellationToken = default);
}
