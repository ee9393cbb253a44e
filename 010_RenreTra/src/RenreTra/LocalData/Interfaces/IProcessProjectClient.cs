using RenreTra.TransferModels.DTOs;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Client for process projects.
/// </summary>
public interface IProcessProjectClient : IBaseCrudClient<ProcessProjectDto>
{
  /// <summary>
  /// Gets a number from the server for a new project.
  /// </summary>
  Task<string> GetNumberAsync(CancellationToken cancellationToken = default);
  /// <summary>
  /// Creates a confirmation from an existing project
  /// </summary>
  /// <param name="processProjectHashcode">Hashcode of the project to clone</param>
  Task<ProcessDto> CreateConfirmationAsync(string processProjectHashcode, CancellationToken cancellationToken = default);
}
