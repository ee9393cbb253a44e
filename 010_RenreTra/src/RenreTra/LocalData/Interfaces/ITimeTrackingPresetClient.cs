/*
 * Shared CRUD client for time-tracking presets, plus creating one from a request and marking one
 * as favourite by hashcode.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;
public interface ITimeTrackingPresetClient : IBaseCrudClient<TimeTrackingPresetDto>
{
  Task<TimeTrackingPresetDto> CreateNewTimeTrackingPreset(CreateNewTimeTrackingPresetRequest request);

  Task<bool> SetFavoriteAsync(string hashcode, CancellationToken cancellationToken = default);
}
