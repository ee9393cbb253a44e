/*
 * Refit client for persons. It adds creating a contact or company-address person from a dedicated
 * request, fetching a number per person type, and listing persons from a parameterless route. The
 * two create calls declare the Authorization header themselves, and all four added calls need an
 * explicit cancellation token.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IPersonApiClient : IGenericCrudApiClient<PersonDto> {

    [Post("/contact")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<PersonDto>> CreateContactAsync(
      [Body] CreateContactRequest contactRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Post("/companyaddress")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<PersonDto>> CreateCompanyAddressAsync(
      [Body] CreateCompanyAddressRequest companyAddressRequest,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    /// <summary>
    /// personType fills the path, and the reply body is read as a plain string.
    /// </summary>
    [Get("/number/{personType}")]
    Task<ApiResponse<string>> GetCustomerNumberAsync(
      string personType,
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);

    [Get("/jaasotherspersons")]
    Task<ApiResponse<List<PersonDto>>> GetBelvidorOthersPersonsAsync(
      [Property("BearerToken")] string bearerToken,
      CancellationToken cancellationToken);
  }
}
