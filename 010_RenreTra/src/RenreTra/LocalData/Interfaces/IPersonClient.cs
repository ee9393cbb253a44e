using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Client for persons, including company addresses, contacts and person numbers.
/// </summary>
public interface IPersonClient : IBaseCrudClient<PersonDto>
{
  /// <summary>
  /// Creates a company address from the request and returns it as a person.
  /// </summary>
  Task<PersonDto> CreateCompanyAddressAsync(CreateCompanyAddressRequest request, CancellationToken cancellationToken = default);
  /// <summary>
  /// Creates a contact from the request and returns it as a person.
  /// </summary>
  Task<PersonDto> CreateContactAsync(CreateContactRequest request, CancellationToken cancellationToken = default);

  /// <summary>
  /// Gets an increased person number for a specific person type
  /// </summary>
  /// <param name="personType">Person type to increase the number of</param>
  /// <returns>Next person number for the person</returns>
  Task<string> GetPersonNumberAsync(string personType, CancellationToken cancellationToken = default);
}
