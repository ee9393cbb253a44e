using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Client for the users linked to persons.
/// </summary>
public interface IPersonUserClient : IBaseCrudClient<PersonUserDto>
{
  /// <summary>
  /// Tries to create a new user and prooves rights for a username
  /// </summary>
  Task<bool> ProoveUserRightsAsync(ProoveUserRightsRequest request);
}
