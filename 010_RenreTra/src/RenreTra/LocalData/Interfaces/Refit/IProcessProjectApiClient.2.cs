/*
 * Refit client for process projects. It adds fetching a number as a plain string and creating a
 * confirmation for a project; the confirmation call returns a ProcessDto rather than a project
 * DTO.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IProcessProjectApiClient
    : IGenericCrudApiClient<ProcessProjectDto> {

    [Get("/number")]
    Task<ApiResponse<string>> GetNumberAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Get("/createconfirmation/{processProjectHashcode}")]
    Task<ApiResponse<ProcessDto>> CreateConfirmationAsync(
      string processProjectHashcode,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
